/// <summary>
/// Five sizes in declaration order, from TINY at 0 to HUMONGOUS at 4.
/// </summary>
public enum DungeonSize
{
	TINY,
	SMALL,
	MEDIUM,
	LARGE,
	HUMONGOUS
}
