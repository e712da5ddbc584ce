/// <summary>
/// Names six item categories; Consumable is the zero value.
/// </summary>
public enum ItemType
{
    Consumable,
    Turret,
    Chest,
    Hero,
    Technology,
    Tool
}
