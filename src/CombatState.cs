/// <summary>
/// What the combat engine is doing: waiting (input ignored), waiting for an action (from the start of a turn), or waiting for the target of the chosen action.
/// </summary>
public enum CombatState
{
	WAITING,
	CHOOSE_ACTION,
	START_OF_TURN = CHOOSE_ACTION,
	CHOOSE_TARGET
}
