/// <summary>
/// Perk categories. COUNT equals 5, the number of categories before it.
/// </summary>
public enum PerkCategory {
    General,
    Expeditions,
    Council,
    Alchemy,
    Training,
    COUNT
}
