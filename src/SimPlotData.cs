/// <summary>
/// One kind of plot a house can hatch against another: how long it takes and how likely it is to
/// succeed (percent).
/// </summary>
public class SimPlotData
{
	public SimPlotCategory Category;
	public int DaysToComplete;
	public int SuccessChance;

	public SimPlotData(SimPlotDataJsonObject json)
	{
		Category = json.Category.GetEnumFromString<SimPlotCategory>();
		DaysToComplete = json.DaysToComplete;
		SuccessChance = json.SuccessChance;
	}
}
