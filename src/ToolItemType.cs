/// <summary>
/// Names two tools; Builder is the zero value.
/// </summary>
public enum ToolItemType
{
    Builder,
    Location
}
