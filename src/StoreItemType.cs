/// <summary>
/// Names store item groups; ShopManager keys its store lists by them.
/// </summary>
public enum StoreItemType
{
    Gem,
    Unit,
    TechFragment
}
