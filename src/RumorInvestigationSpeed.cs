/// <summary>
/// Rumor investigation speeds, ordered from Slow (0) to Fastest (3).
/// </summary>
public enum RumorInvestigationSpeed {
    Slow,
    Medium,
    Faster,
    Fastest
}
