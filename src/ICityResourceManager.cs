using System.Collections.Generic;

/// <summary>
/// A city's economy: its resource stocks, what it produces and uses each day and how it trades
/// and raids for what it lacks.
/// </summary>
public interface ICityResourceManager
{
	void SetCity(CityDetails city);
	ResourceTracker GetResource(ResourceId id);
	List<ResourceId> GetPreferredResources();
	void OnRulerChange();
	void OnCitySizeUpdate();
	ResourceTracker FindResourceWeNeedTheMost(ResourceId exclude);
	bool DoWeHaveAGoodEconomy();
	void AdvanceDay();
	void RaidCheckLogic();
	void UseDailyResources();
	float RequestTradeDeal(ResourceId resourceId, CityDetails city, float priceMult);
}
