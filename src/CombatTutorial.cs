/// <summary>
/// The combat tutorial a dungeon tile's fight runs, if any.
/// </summary>
public enum CombatTutorial
{
	None
}
