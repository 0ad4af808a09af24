/// <summary>
/// Any has value 3, after the three concrete lengths 0 to 2; VeryShort and ImmediatelyAfterCombat follow it.
/// </summary>
public enum DungeonLength
{
	Short,
	Medium,
	Long,
	Any,
	VeryShort,
	ImmediatelyAfterCombat
}
