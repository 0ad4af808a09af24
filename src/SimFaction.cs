/*
 * Groups ruling houses under a liege and answers questions about the faction's cities. It can
 * split a house off into a faction of its own when that house is able to rebel.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A liege house and the vassal houses sworn to it. The liege is also in AllHouses.
/// </summary>
public class SimFaction
{
	public SimRulingHouse Liege;
	public List<SimRulingHouse> AllHouses = new List<SimRulingHouse>();

	public List<CityDetails> GetCitiesInFaction()
	{
		var cities = new List<CityDetails>();
		foreach (var house in AllHouses)
			cities.AddRange(house.GetCities());
		return cities;
	}

	/// <summary>
	/// A house can rebel when its opinion of the liege is at or below HOSTILE in enum order and its
	/// military strength is at least half the liege's; with a liege at 100, a house at 50 qualifies
	/// and one at 49 does not. With rebel false this only checks. With rebel true, the house leaves
	/// and leads a new faction registered with SimHouseDataManager, and the liege gains a Traitor
	/// opinion of it.
	/// </summary>
	public bool CheckIfCanRebelAgainstLiege(SimRulingHouse house, bool rebel)
	{
		// A null house, a missing liege, or the liege itself is never able to rebel.
		if (house == null || house == Liege || Liege == null)
			return false;
		var opinion = SimHouseDataManager.Instance.HouseRep[house.UNIQUE_ID][Liege.UNIQUE_ID];
		var can = opinion.GetRelationshipStatus() <= RelationshipStatus.HOSTILE &&
		          house.GetMilitaryStrength(false) >= Liege.GetMilitaryStrength(false) * 0.5f;
		if (can && rebel)
		{
			AllHouses.Remove(house);
			var faction = new SimFaction { Liege = house };
			faction.AllHouses.Add(house);
			house.Faction = faction;
			SimHouseDataManager.Instance.Factions.Add(faction);
			SimHouseDataManager.Instance.HouseRep[Liege.UNIQUE_ID][house.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.Traitor);
			if (house.Seat != null)
				WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.Rebellion, house.Seat);
		}
		return can;
	}

	/// <summary>
	/// An empty statuses list accepts any status; returns null when no city other than exclude
	/// qualifies.
	/// </summary>
	public CityDetails GetRandomCity(CityDetails exclude, List<CityStatus> statuses)
	{
		var cities = GetCitiesInFaction().Where(c => c != exclude && (statuses.Count == 0 || statuses.Contains(c.Status))).ToList();
		return cities.Count == 0 ? null : cities[UnityEngine.Random.Range(0, cities.Count)];
	}

	/// <summary>
	/// Collects, once each, every neighbour of a faction city that lies outside the faction and
	/// matches the statuses, then picks one at random or returns null.
	/// </summary>
	public CityDetails GetRandomCityInNeighboringFaction(List<CityStatus> statuses)
	{
		var ours = GetCitiesInFaction();
		var cities = new List<CityDetails>();
		foreach (var city in ours)
			foreach (var n in city.NeighborCities)
				if (!ours.Contains(n) && !cities.Contains(n) && (statuses.Count == 0 || statuses.Contains(n.Status)))
					cities.Add(n);
		return cities.Count == 0 ? null : cities[UnityEngine.Random.Range(0, cities.Count)];
	}
}
