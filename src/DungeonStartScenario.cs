/// <summary>
/// NORMAL has value 0 and START_WITH_FIGHT value 1, so a default value is NORMAL.
/// </summary>
public enum DungeonStartScenario
{
	NORMAL,
	START_WITH_FIGHT
}
