/// <summary>
/// Plot categories. Count equals 4, the number of categories before it.
/// </summary>
public enum SimPlotCategory {
	STEAL,
	MURDER,
	KIDNAP,
	REBELLION_TO_DEPOSE,
	Count
}
