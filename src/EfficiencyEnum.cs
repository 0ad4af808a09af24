/// <summary>
/// Levels run from NONE at 0 to PEAK at 4, so default is NONE.
/// </summary>
public enum EfficiencyEnum
{
	NONE,
	POOR,
	REDUCED,
	NORMAL,
	PEAK
}
