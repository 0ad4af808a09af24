/// <summary>
/// What the combat engine is doing: waiting (input ignored), at the start of a turn, waiting for an action, or waiting for the target of the chosen action.
/// </summary>
public enum CombatState
{
	WAITING,
	START_OF_TURN,
	CHOOSE_ACTION,
	CHOOSE_TARGET
}
