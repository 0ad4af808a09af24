/// <summary>
/// Four ways to sort quests, with Newest as the zero default.
/// </summary>
public enum QuestSorting {
    Newest,
    Oldest,
    Proximity,
    Expiring
}
