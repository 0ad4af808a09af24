/// <summary>
/// Per-category plot settings built from JSON, with the category name parsed into its enum.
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
