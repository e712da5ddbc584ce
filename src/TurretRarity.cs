/// <summary>
/// Rarity tiers Common through Legendary take implicit values 0 to 3 in declaration order.
/// </summary>
public enum TurretRarity {
    Common,
    Rare,
    Epic,
    Legendary,
}
