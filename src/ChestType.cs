/// <summary>
/// Names the kinds of chest; StoreFreeChest looks up the Builder one.
/// </summary>
public enum ChestType
{
    Level15,
    Level20,
    Boss1,
    Builder,
    King
}
