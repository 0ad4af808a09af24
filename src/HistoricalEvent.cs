/// <summary>
/// Records a city and an importance, which default to an empty city and LOCAL.
/// </summary>
public class HistoricalEvent
{
	public string City = "";
	public HistoricalImportance Importance = HistoricalImportance.LOCAL;
}
