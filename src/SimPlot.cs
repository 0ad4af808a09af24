/*
 * A scheme by one house against another that waits out its category's DaysToComplete, then rolls
 * against SuccessChance and records the result as the target's opinion of the plotter. Category
 * data and the active plot lists come from DynamicDataManager. Outcome is not saved: only the
 * category, both house ids and the start day are written and read.
 */
using UnityEngine;

public class SimPlot
{
	public SimPlotCategory Category;
	public string PlotterHouseId = "";
	public string TargetHouseId = "";
	public int StartDay;
	public SimPlotOutcome Outcome = SimPlotOutcome.IN_PROGRESS;

	/// <summary>
	/// Returns true when the plot has finished and removed itself from the active list.
	/// </summary>
	public bool RunLogic()
	{
		var data = DynamicDataManager.Instance.SimPlots[Category];
		if (WorldInfo.Instance.CurrentDaySinceStartOfTime - StartDay < data.DaysToComplete)
			return false;

		// The integer Range excludes 100, so a SuccessChance of 30 succeeds on rolls 0 to 29,
		// which is 30 rolls in 100.
		Outcome = Random.Range(0, 100) < data.SuccessChance ? SimPlotOutcome.SUCCESS : SimPlotOutcome.FAILURE;
		var success = Outcome == SimPlotOutcome.SUCCESS;
		// HouseRep[target][plotter] is the victim's opinion of the plotter.
		var rep = SimHouseDataManager.Instance.HouseRep[TargetHouseId][PlotterHouseId];
		switch (Category)
		{
			case SimPlotCategory.STEAL:
				rep.AddOpinionMod(success ? OpinionModifierEnum.StoleFromMe : OpinionModifierEnum.AttemptedToStealFromMe);
				if (success)
				{
					var target = SimHouseDataManager.Instance.Houses[TargetHouseId].Seat;
					var plotter = SimHouseDataManager.Instance.Houses[PlotterHouseId].Seat;
					if (target != null && plotter != null)
					{
						// Moves at most 200 wealth, or everything the target seat holds if that is
						// less; a seat holding 150 loses 150.
						var stolen = Mathf.Min(200, target.GetResource(ResourceId.Wealth).ResourceCur);
						target.GetResource(ResourceId.Wealth).RemoveResource(stolen);
						plotter.GetResource(ResourceId.Wealth).AddResource(stolen);
					}
				}
				break;
			case SimPlotCategory.MURDER:
				rep.AddOpinionMod(success ? OpinionModifierEnum.MurderedMyKin : OpinionModifierEnum.AttemptedToMurderMe);
				break;
			case SimPlotCategory.KIDNAP:
				rep.AddOpinionMod(success ? OpinionModifierEnum.KidnappedMyKin : OpinionModifierEnum.AttemptedToKidnapMyKin);
				break;
			// Any other category records Traitor whether or not it succeeded.
			default:
				rep.AddOpinionMod(OpinionModifierEnum.Traitor);
				break;
		}
		// The plot removes itself from ActivePlots, so a caller looping over that list must
		// iterate a copy or go backwards.
		DynamicDataManager.Instance.ActivePlots[Category].Remove(this);
		return true;
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write(Category);
		writer.Write(PlotterHouseId);
		writer.Write(TargetHouseId);
		writer.Write(StartDay);
	}

	public void LoadData(ES2Reader reader)
	{
		Category = reader.Read<SimPlotCategory>();
		PlotterHouseId = reader.Read<string>();
		TargetHouseId = reader.Read<string>();
		StartDay = reader.Read<int>();
	}
}
