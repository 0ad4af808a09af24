/// <summary>
/// Win condition of an encounter: Defeat, the zero default, or Escape.
/// </summary>
public enum CombatEncounterGoal
{
	Defeat,
	Escape
}
