/// <summary>
/// Quest giver locations. Total equals 7, which counts None among the members before it.
/// </summary>
public enum QuestGiverLoc {
    None,
    Citizen,
    Noble,
    Battlemaster,
    Rumor,
    Vanguard,
    VanguardCity,
    Total
}
