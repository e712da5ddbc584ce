/// <summary>
/// Names four kinds of consumable item; Gem is the zero value.
/// </summary>
public enum ConsumableItemType
{
    Gem,
    Unit,
    Coin,
    TechFragment
}
