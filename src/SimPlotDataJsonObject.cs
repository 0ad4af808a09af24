/// <summary>
/// Holds a plot's category, its days to complete and its success chance.
/// </summary>
public class SimPlotDataJsonObject
{
	public string Category = "";
	public int DaysToComplete = 30;
	public int SuccessChance = 50;
}
