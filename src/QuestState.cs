/// <summary>
/// Quest states, from AVAILABLE (0) to CLOSED (3).
/// </summary>
public enum QuestState { AVAILABLE, ACTIVE, COMPLETE_BUT_STILL_ACTIVE, CLOSED }
