/// <summary>
/// Reputation filters: houses, cities or factions.
/// </summary>
public enum RepFilter {
    Houses,
    Cities,
    Factions
}
