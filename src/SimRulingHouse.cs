using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A noble house of the realm: its ruler, the cities it holds, the faction it belongs to and what
/// the company's standing with it is.
/// </summary>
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
	/// The house's seat; when the seat is lost, the first city it still holds.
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
		foreach (var id in CityIds)
			if (RealmSimManager.Instance.CitiesDictionary.TryGetValue(id, out var city))
				cities.Add(city);
		return cities;
	}

	/// <summary>
	/// Rulers of this line so far, counting the current one.
	/// </summary>
	public int GetNumGenerationsReigned()
	{
		return Generations;
	}

	/// <summary>
	/// The current ruler dies and a successor of the same line takes over.
	/// </summary>
	public void Succeed(RulerPerson heir)
	{
		PersonInCharge = heir;
		Generations++;
	}

	public Sprite GetHouseFlagImage()
	{
		return DynamicDataManager.Instance.HouseFlag.TryGetValue(Data.Flag, out var art) ? art.Art : null;
	}

	/// <summary>
	/// The active house this one thinks least of; with otherFactionsOnly, houses of our own faction
	/// are skipped unless no other house is left.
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
		return lowest == null && otherFactionsOnly ? GetHouseWithLowestRep(false) : lowest;
	}

	/// <summary>
	/// The active war with this house on one side and the other house on the other, else null.
	/// </summary>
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

	/// <summary>
	/// Houses of one faction never fight each other.
	/// </summary>
	public bool CanWeGoToWarWithHouse(SimRulingHouse other)
	{
		return other != null && other != this && other.Faction != Faction;
	}

	/// <summary>
	/// Garrison strength of our cities; with includeVassals a liege adds its vassals' as well.
	/// </summary>
	public float GetMilitaryStrength(bool includeVassals)
	{
		var strength = 0f;
		foreach (var city in GetCities())
			strength += city.GetMilitaryStrength();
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
