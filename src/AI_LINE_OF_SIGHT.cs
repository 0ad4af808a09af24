/// <summary>
/// What lies between an AI combatant and its target: a clear line, a partly blocked one, or a blocked one.
/// </summary>
public enum AI_LINE_OF_SIGHT
{
	CLEAR,
	PARTIAL,
	BLOCKED
}
