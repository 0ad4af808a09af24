/*
 * Runs a city's economy with one tracker per resource, and every tracker is scaled by city size.
 * Each day it adds production, removes upkeep, and buys grain from other cities when grain runs
 * low. SetCity must come first, because every other method reads mCity and mResources.
 * RaidCheckLogic counts the days each basic resource stays under its low threshold and has the
 * city raid once that count reaches 30. All thresholds come from RealmSimManager's variables.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimplifiedResourceManager : ICityResourceManager
{
	/// <summary>
	/// These are the resources with upkeep, low thresholds and raid checks; wealth is not among
	/// them.
	/// </summary>
	private static readonly ResourceId[] Basics = { ResourceId.Grain, ResourceId.Wood, ResourceId.Stone, ResourceId.Iron };
	private const int DaysLowBeforeRaid = 30;

	private CityDetails mCity;
	private Dictionary<ResourceId, ResourceTracker> mResources = new Dictionary<ResourceId, ResourceTracker>();

	/// <summary>
	/// The size's enum value plus one, so a size whose value is 0 still scales by 1.
	/// </summary>
	private int SizeMult => (int) mCity.Size + 1;

	public void SetCity(CityDetails city)
	{
		mCity = city;
		mResources = new Dictionary<ResourceId, ResourceTracker>();
		for (var id = (ResourceId) 0; id < ResourceId.Count; id++)
		{
			var max = MaxFor(id);
			// Wealth starts at 1000 per size step out of a 5000-per-step maximum; the other
			// resources start half full. Example: a size value of 2 gives SizeMult 3, so grain
			// starts at 300 of 600.
			mResources[id] = new ResourceTracker(city, id, id == ResourceId.Wealth ? 1000 * SizeMult : max / 2, max);
		}
	}

	private float MaxFor(ResourceId id)
	{
		return (id == ResourceId.Wealth ? 5000f : 200f) * SizeMult;
	}

	public ResourceTracker GetResource(ResourceId id)
	{
		return mResources[id];
	}

	public List<ResourceId> GetPreferredResources()
	{
		var result = new List<ResourceId>();
		// Resource names from the city's data are trimmed and parsed without regard to case;
		// unknown names and duplicates are dropped.
		var names = DynamicDataManager.Instance.CityData[mCity.UniqueId].Resources;
		if (names != null)
			foreach (var n in names)
				if (System.Enum.TryParse(n.Trim(), true, out ResourceId id) && !result.Contains(id))
					result.Add(id);
		return result;
	}

	public void OnRulerChange()
	{
		foreach (var r in mResources.Values)
			r.RaidTarget = null;
		// Raid targets are cleared even when there is no ruler reputation to update.
		if (mCity.ReputationWithRulers == null) return;
		foreach (var id in Basics)
			mCity.OnResourceUpdated(id, -1, mResources[id].ResourceCur);
	}

	public void OnCitySizeUpdate()
	{
		foreach (var r in mResources.Values)
		{
			r.ResourceMax = MaxFor(r.ResourceId);
			r.SetResource(r.ResourceCur);
		}
	}

	public ResourceTracker FindResourceWeNeedTheMost(ResourceId exclude)
	{
		ResourceTracker most = null;
		foreach (var id in Basics)
		{
			if (id == exclude) continue;
			var r = mResources[id];
			// Compares how full each tracker is, not raw amounts. Example: 100 grain out of 600 is
			// picked over 100 wood out of 200.
			if (most == null || r.ResourceCur / r.ResourceMax < most.ResourceCur / most.ResourceMax)
				most = r;
		}
		return most;
	}

	public bool DoWeHaveAGoodEconomy()
	{
		return mResources[ResourceId.Grain].ResourceCur >= RealmSimManager.Instance.Variables.Data.FoodResourceMediumValue &&
		       mResources[ResourceId.Wealth].ResourceCur >= 500;
	}

	public void AdvanceDay()
	{
		mResources[ResourceId.Grain].AddResource(3 * SizeMult);
		foreach (var id in GetPreferredResources())
			if (id < ResourceId.Count)
				mResources[id].AddResource(4 * SizeMult);
		mResources[ResourceId.Wealth].AddResource(10 * SizeMult);
	}

	public void RaidCheckLogic()
	{
		foreach (var id in Basics)
		{
			var r = mResources[id];
			if (r.ResourceCur < LowValue(id))
			{
				// On the first low day, the raid day is set 30 days ahead. On the 30th consecutive
				// low day, and on each low day after it, the city raids.
				if (r.DaysRunningLow == 0)
					r.NextDayOfRaid = WorldInfo.Instance.CurrentDaySinceStartOfTime + DaysLowBeforeRaid;
				if (++r.DaysRunningLow >= DaysLowBeforeRaid)
					mCity.RaidForResource(r);
			}
			else
			{
				// Recovering above the threshold resets the count, so the next shortage waits the
				// full 30 days again.
				r.DaysRunningLow = 0;
				r.NextDayOfRaid = 0;
				r.RaidTarget = null;
			}
		}
	}

	private float LowValue(ResourceId id)
	{
		var data = RealmSimManager.Instance.Variables.Data;
		switch (id)
		{
			case ResourceId.Grain: return data.FoodResourceLowValue;
			case ResourceId.Wood: return data.WoodResourceLowValue;
			case ResourceId.Stone: return data.StoneResourceLowValue;
			default: return data.IronResourceLowValue;
		}
	}

	public void UseDailyResources()
	{
		mResources[ResourceId.Grain].RemoveResource(3 * SizeMult);
		mResources[ResourceId.Wood].RemoveResource(SizeMult);
		mResources[ResourceId.Stone].RemoveResource(SizeMult);
		mResources[ResourceId.Iron].RemoveResource(SizeMult);

		// When grain falls under its low value, cities are asked in DistanceBetweenCities order,
		// and the first one that sells any grain ends the search.
		if (mResources[ResourceId.Grain].ResourceCur < LowValue(ResourceId.Grain))
			foreach (var cdo in mCity.DistanceBetweenCities)
				if (cdo.City != mCity && mCity.CanTradeWithCity(cdo.City) && cdo.City.RequestTradeDeal(ResourceId.Grain, mCity, 1f) > 0)
					break;
	}

	public float RequestTradeDeal(ResourceId resourceId, CityDetails city, float priceMult)
	{
		var ours = mResources[resourceId];
		// Keeps three times the low value in reserve and sells at most 20, further limited by what
		// the buyer can pay. Example: 150 grain with a low value of 30 leaves 60 spare, so a buyer
		// with 10 wealth at price 1 gets 10.
		var spare = ours.ResourceCur - LowValue(resourceId) * 3;
		// The price is floored at 0.01, so the division by it below is never by zero.
		var price = Mathf.Max(0.01f, priceMult);
		var amount = Mathf.Min(20, spare, city.GetResource(ResourceId.Wealth).ResourceCur / price);
		// A non-positive amount means no sale, and nothing changes on either side.
		if (amount <= 0) return 0;
		ours.RemoveResource(amount);
		city.GetResource(resourceId).AddResource(amount);
		city.GetResource(ResourceId.Wealth).RemoveResource(amount * price);
		mResources[ResourceId.Wealth].AddResource(amount * price);
		return amount;
	}
}
