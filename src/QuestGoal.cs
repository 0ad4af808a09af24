/// <summary>
/// Quest goals, with NO_GOAL as the last value, 6.
/// </summary>
public enum QuestGoal { KILL_BOSS, SINGLE_FIGHT, CLEAR_COMBAT, OPEN, CITY_HIGH_REP, COMPANY_TIER5, NO_GOAL }
