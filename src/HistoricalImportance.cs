/// <summary>
/// Holds one importance level, LOCAL, which is the default of HistoricalEvent.
/// </summary>
public enum HistoricalImportance
{
	LOCAL
}
