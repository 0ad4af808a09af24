/// <summary>
/// Roster sort orders. COUNT equals 6, the number of orders before it.
/// </summary>
public enum RosterSortEnum {
    Available,
    Level,
    Age,
    CostHigh,
    CostLow,
    Loyalty,
    COUNT
}
