/// <summary>
/// Rarity tiers. TOTAL equals 6, the number of tiers before it.
/// </summary>
public enum RarityTier {
    Common,
    Rare,
    Epic,
    Legendary,
    Masterwork,
    Unique,
    TOTAL
}
