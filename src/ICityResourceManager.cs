/*
 * Contract for one city's resource economy. It is bound to a city with SetCity, answers resource
 * lookups and needs, reacts to ruler and size changes, and runs daily steps.
 */
using System.Collections.Generic;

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
