/// <summary>
/// The row of a character's place in the battle formation; TOTAL is the count (and "no row").
/// </summary>
public enum CombatPositionRow
{
	TOP,
	MIDDLE,
	BOTTOM,
	TOTAL
}
