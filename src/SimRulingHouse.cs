/*
 * Models one ruling house in the realm simulation: its ruler, faction, cities and generation
 * count. The house stores only city ids and references. City lookups go by id through
 * RealmSimManager's city dictionary, reputation through SimHouseDataManager's per-house table, and
 * war checks through RealmSimManager's active war list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimRulingHouse
{
	public string UNIQUE_ID = "";
	public string UniqueHouseId => UNIQUE_ID;
	public SimHouseData Data = new SimHouseData();
	public SimFaction Faction;
	public GuildReputation GuildReputation = new GuildReputation();
	public RulerPerson PersonInCharge;
	public bool IsActive = true;
	public int LastDayWeWentToWar;
	public int Generations = 1;
	public List<string> CityIds = new List<string>();

	public string HouseNameDisplay => Data.Name;

	public bool IsFactionLeader => Faction != null && Faction.Liege == this;

	/// <summary>
	/// Falls back to the first held city when Data.Seat names none of them, and to null when the
	/// house holds no city.
	/// </summary>
	public CityDetails Seat
	{
		get
		{
			var cities = GetCities();
			var seat = cities.Find(c => c.UniqueId == Data.Seat);
			return seat != null ? seat : cities.Count > 0 ? cities[0] : null;
		}
	}

	public ReligionDetails MajorReligion => PersonInCharge.Religion;

	public List<CityDetails> GetCities()
	{
		var cities = new List<CityDetails>();
		// Ids with no entry in the city dictionary are skipped, so the list can be shorter than
		// CityIds.
		foreach (var id in CityIds)
			if (RealmSimManager.Instance.CitiesDictionary.TryGetValue(id, out var city))
				cities.Add(city);
		return cities;
	}

	public int GetNumGenerationsReigned()
	{
		return Generations;
	}

	public void Succeed(RulerPerson heir)
	{
		PersonInCharge = heir;
		// Each succession counts as one more generation, which GetNumGenerationsReigned reports.
		Generations++;
	}

	public Sprite GetHouseFlagImage()
	{
		return DynamicDataManager.Instance.HouseFlag.TryGetValue(Data.Flag, out var art) ? art.Art : null;
	}

	/// <summary>
	/// Scans every active house except this one for the lowest reputation this house holds toward
	/// it. With otherFactionsOnly, houses of the same faction are skipped as well.
	/// </summary>
	public SimRulingHouse GetHouseWithLowestRep(bool otherFactionsOnly)
	{
		SimRulingHouse lowest = null;
		var lowestRep = int.MaxValue;
		var reps = SimHouseDataManager.Instance.HouseRep[UNIQUE_ID];
		foreach (var house in SimHouseDataManager.Instance.GetActiveHouses())
		{
			if (house == this || (otherFactionsOnly && house.Faction == Faction)) continue;
			var rep = reps[house.UNIQUE_ID].Rep;
			if (rep < lowestRep)
			{
				lowestRep = rep;
				lowest = house;
			}
		}
		// If the faction filter leaves no candidate, the search runs once more without it, so
		// houses of the same faction can still be returned.
		return lowest == null && otherFactionsOnly ? GetHouseWithLowestRep(false) : lowest;
	}

	public WarObject GetAreWeAtWarWithHouse(SimRulingHouse other)
	{
		foreach (var war in RealmSimManager.Instance.ActiveWars)
		{
			if ((war.AttackerSide.Contains(this) && war.DefenderSide.Contains(other)) ||
			    (war.DefenderSide.Contains(this) && war.AttackerSide.Contains(other)))
				return war;
		}
		return null;
	}

	public bool CanWeGoToWarWithHouse(SimRulingHouse other)
	{
		// Two houses with the same faction can't fight, and that includes two houses whose faction
		// is null.
		return other != null && other != this && other.Faction != Faction;
	}

	public float GetMilitaryStrength(bool includeVassals)
	{
		var strength = 0f;
		foreach (var city in GetCities())
			strength += city.GetMilitaryStrength();
		// Vassals count only for the faction leader. Each vassal is summed with includeVassals
		// false, so the recursion stops after one level.
		if (includeVassals && IsFactionLeader)
			foreach (var house in Faction.AllHouses)
				if (house != this)
					strength += house.GetMilitaryStrength(false);
		return strength;
	}

	public bool AreWeInAWar()
	{
		return RealmSimManager.Instance.GetIsInActiveWar(this);
	}
}
