/// <summary>
/// What the party must do to win a fight: defeat the enemies, or escape through the exit cells.
/// </summary>
public enum CombatEncounterGoal
{
	Defeat,
	Escape
}
