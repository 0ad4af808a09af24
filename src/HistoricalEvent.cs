/// <summary>
/// One entry of the world's history: the city it happened in and how widely it matters.
/// </summary>
public class HistoricalEvent
{
	public string City = "";
	public HistoricalImportance Importance = HistoricalImportance.LOCAL;
}
