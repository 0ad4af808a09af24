/// <summary>
/// How widely a historical event is remembered.
/// </summary>
public enum HistoricalImportance
{
	LOCAL
}
