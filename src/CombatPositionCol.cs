/// <summary>
/// The column of a character's place in the battle formation, counted from the front; TOTAL is the count (and "no column").
/// </summary>
public enum CombatPositionCol
{
	FRONT,
	MIDDLE,
	BACK,
	TOTAL
}
