/// <summary>
/// Any is last with value 3, after the three concrete lengths 0 to 2.
/// </summary>
public enum DungeonLength
{
	Short,
	Medium,
	Long,
	Any
}
