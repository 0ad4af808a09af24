/// <summary>
/// Objective status: active (0), succeeded (1) or failed (2).
/// </summary>
public enum QuestObjectiveStatus { ACTIVE, SUCCESS, FAILED }
