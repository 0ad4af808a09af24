/*
 * Owns the world simulation's ruling houses. It loads their definitions from WorldSim/houses.json
 * and builds from them the live houses, the factions and the opinion table for each pair of
 * houses. It also hands cities to new houses, refreshes war and faith opinions, and saves and
 * restores all of this. Loading runs as a coroutine that reports HouseDataLoaded to
 * DynamicDataManager, and BuildHouses needs the loaded data. Houses, Factions and HouseRep are
 * rebuilt together, and HouseRep must hold an entry for every ordered pair of distinct houses
 * because callers index it directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class SimHouseDataManager : MonoBehaviour
{
	private static SimHouseDataManager _instance;

	public static SimHouseDataManager Instance
	{
		get => _instance == null ? _instance = FindObjectOfType(typeof(SimHouseDataManager)) as SimHouseDataManager : _instance;
	}

	public List<SimHouseData> HouseData = new List<SimHouseData>();
	public Dictionary<string, SimRulingHouse> Houses = new Dictionary<string, SimRulingHouse>();
	public List<SimFaction> Factions = new List<SimFaction>();

	/// <summary>
	/// HouseRep[a][b] is what house a thinks of house b.
	/// </summary>
	public Dictionary<string, Dictionary<string, SimHouseReputationData>> HouseRep = new Dictionary<string, Dictionary<string, SimHouseReputationData>>();

	/// <summary>
	/// Day numbers before which each kind of war or raid may not start again; this class only saves
	/// and loads them.
	/// </summary>
	public int NextDayOfKingVsKingWarAllowed;
	public int NextDayOfEconomicWarAllowed;
	public int NextDayOfReligiousWarAllowed;
	public int NextDayOfResourceRaidAllowed;

	public void Awake()
	{
		// Runs as a coroutine so that loading can wait for DynamicDataManager to exist.
		StartCoroutine(LoadHouseData());
	}

	private IEnumerator LoadHouseData()
	{
		while (DynamicDataManager.Instance == null)
			yield return null;

		HouseData = new List<SimHouseData>();
		// Each chunk is parsed on its own; a chunk that fails is logged and skipped, and the rest
		// still load.
		foreach (var chunk in DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/houses.json"))
		{
			try
			{
				var datum = JsonConvert.DeserializeObject<SimHouseData>(chunk);
				if (datum != null)
					HouseData.Add(datum);
			}
			catch (Exception)
			{
				Debug.LogError("Couldn't parse the houses.json file");
			}
		}

		// Reported even when every chunk failed, so the overall load never stalls on this segment.
		DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.HouseDataLoaded);
	}

	/// <summary>
	/// Works in two passes. The first makes a faction for each active house without a liege, and
	/// the second adds each active vassal to its liege's faction, so every liege faction exists
	/// before vassals join it whatever the data order. A vassal's liege id must be a key of Houses.
	/// Inactive houses get no faction.
	/// </summary>
	public void BuildHouses()
	{
		Houses = new Dictionary<string, SimRulingHouse>();
		Factions = new List<SimFaction>();
		HouseRep = new Dictionary<string, Dictionary<string, SimHouseReputationData>>();
		foreach (var data in HouseData)
			CreateHouse(data);

		foreach (var house in Houses.Values)
		{
			if (!house.IsActive || house.Data.Liege != "") continue;
			var faction = new SimFaction { Liege = house };
			faction.AllHouses.Add(house);
			house.Faction = faction;
			Factions.Add(faction);
		}
		foreach (var house in Houses.Values)
		{
			if (!house.IsActive || house.Data.Liege == "") continue;
			var liege = Houses[house.Data.Liege];
			house.Faction = liege.Faction;
			liege.Faction.AllHouses.Add(house);
		}
	}

	/// <summary>
	/// The house is registered before the loop, which skips it, and it gets one opinion entry each
	/// way with every earlier house. After n houses HouseRep holds n*(n-1) entries; the third house
	/// adds four.
	/// </summary>
	private SimRulingHouse CreateHouse(SimHouseData data)
	{
		var house = new SimRulingHouse();
		house.UNIQUE_ID = data.Id;
		house.Data = data;
		house.IsActive = data.Active;
		// An inactive house starts with no cities, whatever its data lists.
		house.CityIds = data.Active ? new List<string>(data.Cities) : new List<string>();
		Houses[house.UNIQUE_ID] = house;
		house.PersonInCharge = CreateRuler(house, data.RulerFirstName, data.RulerLastName, data.RulerSex.GetEnumFromString<SexEnum>(), data.RulerAge, ShortGuid.Empty);

		HouseRep[house.UNIQUE_ID] = new Dictionary<string, SimHouseReputationData>();
		foreach (var other in Houses.Values)
		{
			if (other == house) continue;
			HouseRep[house.UNIQUE_ID][other.UNIQUE_ID] = new SimHouseReputationData { Us = house, Them = other };
			HouseRep[other.UNIQUE_ID][house.UNIQUE_ID] = new SimHouseReputationData { Us = other, Them = house };
		}
		return house;
	}

	/// <summary>
	/// The religion is set only when the house's religion id is known; trait names that map to no
	/// loaded trait are skipped.
	/// </summary>
	public RulerPerson CreateRuler(SimRulingHouse house, string firstName, string lastName, SexEnum sex, int age, ShortGuid father)
	{
		var ruler = PopulationManager.Instance.CreateNewMemberOfHouse(house, firstName, lastName, sex, father, ShortGuid.Empty, age);
		if (ReligionDataManager.Instance.ReligionsDictionary.TryGetValue(house.Data.Religion, out var religion))
			ruler.SetReligion(new ReligionDetails(religion));
		ruler.Stats.Warfare = house.Data.Warfare;
		ruler.Stats.Scheming = house.Data.Scheming;
		foreach (var t in house.Data.Traits)
		{
			var type = t.GetEnumFromString<RulerTraitsEnum>();
			if (PopulationManager.Instance.Traits.TryGetValue(type, out var trait))
				ruler.Stats.Traits[type] = trait;
		}
		return ruler;
	}

	public List<SimRulingHouse> GetActiveHouses()
	{
		return Houses.Values.Where(h => h.IsActive).ToList();
	}

	/// <summary>
	/// Reuses the first inactive house found, or else creates one named after the city. Either way
	/// the house is seated in the city and holds only it, and the former ruler loses the city. A
	/// null faction makes the house liege of a new faction.
	/// </summary>
	public void SetNewHouseAsActive(CityDetails city, ReasonForNewHouse reason, SimFaction faction)
	{
		var former = city.Ruler;
		var house = Houses.Values.FirstOrDefault(h => !h.IsActive);
		if (house == null)
		{
			var data = new SimHouseData();
			// The id joins the city id and the current day with an underscore.
			data.Id = city.UniqueId + "_" + WorldInfo.Instance.CurrentDaySinceStartOfTime;
			data.Name = city.CityNameDisplay;
			data.Seat = city.UniqueId;
			data.Religion = city.MajorReligion != null ? city.MajorReligion.UniqueId : "";
			data.RulerFirstName = IronOathNameGenerator.Instance.GetHumanMaleFirstName();
			data.RulerLastName = city.CityNameDisplay;
			HouseData.Add(data);
			house = CreateHouse(data);
		}
		house.IsActive = true;
		house.Data.Seat = city.UniqueId;
		house.CityIds = new List<string> { city.UniqueId };
		if (former != null)
			former.CityIds.Remove(city.UniqueId);

		if (faction == null)
		{
			faction = new SimFaction { Liege = house };
			Factions.Add(faction);
		}
		house.Faction = faction;
		faction.AllHouses.Add(house);
		// TookMyCity is added to the former house's view of the new one only after a successful
		// revolt.
		if (former != null && reason == ReasonForNewHouse.RevoltSuccess)
			HouseRep[former.UNIQUE_ID][house.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.TookMyCity);
		// A house left with no land drops out of its faction.
		if (former != null && former.CityIds.Count == 0)
		{
			former.IsActive = false;
			former.Faction.AllHouses.Remove(former);
			if (former.Faction.Liege == former)
			{
				// If the landless house led its faction, the first remaining member becomes liege,
				// and the faction is removed when none remain.
				former.Faction.Liege = former.Faction.AllHouses.Count > 0 ? former.Faction.AllHouses[0] : null;
				if (former.Faction.Liege == null) Factions.Remove(former.Faction);
			}
		}
	}

	/// <summary>
	/// Each ordered pair of active houses ends up with one war-or-peace modifier and one
	/// same-or-different-faith modifier. The opposite modifier is removed, and passing false
	/// refreshes a matching existing modifier instead of stacking another. Faith compares the
	/// rulers' ReligionName strings.
	/// </summary>
	public void UpdateDiplomacyOpinions()
	{
		var houses = GetActiveHouses();
		foreach (var us in houses)
			foreach (var them in houses)
			{
				if (us == them) continue;
				var rep = HouseRep[us.UNIQUE_ID][them.UNIQUE_ID];
				if (us.GetAreWeAtWarWithHouse(them) != null)
				{
					rep.RemoveOpinionsByType(OpinionModifierEnum.KingdomAtPeace);
					rep.AddOpinionMod(OpinionModifierEnum.KingdomAtWar, false);
				}
				else
				{
					rep.RemoveOpinionsByType(OpinionModifierEnum.KingdomAtWar);
					rep.AddOpinionMod(OpinionModifierEnum.KingdomAtPeace, false);
				}
				var same = us.PersonInCharge.ReligionName == them.PersonInCharge.ReligionName;
				rep.RemoveOpinionsByType(same ? OpinionModifierEnum.DifferentFaith : OpinionModifierEnum.SameFaith);
				rep.AddOpinionMod(same ? OpinionModifierEnum.SameFaith : OpinionModifierEnum.DifferentFaith, false);
			}
	}

	/// <summary>
	/// Houses in data order: state, holdings, liege, ruler id and opinions. LoadData reads them in
	/// the same order after BuildHouses has made every house.
	/// </summary>
	public void SaveData(ES2Writer writer)
	{
		writer.Write(NextDayOfKingVsKingWarAllowed);
		writer.Write(NextDayOfEconomicWarAllowed);
		writer.Write(NextDayOfReligiousWarAllowed);
		writer.Write(NextDayOfResourceRaidAllowed);
		writer.Write(HouseData.Count);
		foreach (var data in HouseData)
		{
			var house = Houses[data.Id];
			// The whole definition is stored as JSON, so houses created at runtime by
			// SetNewHouseAsActive are restored too.
			writer.Write(JsonConvert.SerializeObject(data));
			writer.Write(house.IsActive);
			writer.Write(house.CityIds);
			// Empty when the house has no faction or its faction has no liege; a faction leader
			// saves its own id.
			writer.Write(house.Faction != null && house.Faction.Liege != null ? house.Faction.Liege.UNIQUE_ID : "");
			writer.Write(house.PersonInCharge.UniqueId);
			writer.Write(house.GetNumGenerationsReigned());
			writer.Write(house.LastDayWeWentToWar);
			house.GuildReputation.SaveData(writer);
		}
		// The order does not matter here because each entry writes its own pair of house ids.
		foreach (var from in HouseRep.Values)
			foreach (var rep in from.Values)
				rep.SaveData(writer);
	}

	public void LoadData(ES2Reader reader)
	{
		NextDayOfKingVsKingWarAllowed = reader.Read<int>();
		NextDayOfEconomicWarAllowed = reader.Read<int>();
		NextDayOfReligiousWarAllowed = reader.Read<int>();
		NextDayOfResourceRaidAllowed = reader.Read<int>();
		var houseCount = reader.Read<int>();
		HouseData = new List<SimHouseData>();
		Houses = new Dictionary<string, SimRulingHouse>();
		HouseRep = new Dictionary<string, Dictionary<string, SimHouseReputationData>>();
		// Liege ids are held until every house exists, since a vassal may be read before its
		// liege.
		var lieges = new Dictionary<SimRulingHouse, string>();
		for (var i = 0; i < houseCount; i++)
		{
			var data = JsonConvert.DeserializeObject<SimHouseData>(reader.Read<string>());
			HouseData.Add(data);
			var house = new SimRulingHouse { UNIQUE_ID = data.Id, Data = data };
			Houses[house.UNIQUE_ID] = house;
			HouseRep[house.UNIQUE_ID] = new Dictionary<string, SimHouseReputationData>();
			house.IsActive = reader.Read<bool>();
			house.CityIds = reader.ReadList<string>();
			lieges[house] = reader.Read<string>();
			// PopulationManager must already hold the ruler; an unknown id, or a person who is not
			// a RulerPerson, leaves null.
			house.PersonInCharge = PopulationManager.Instance.GetPerson(reader.Read<string>()) as RulerPerson;
			house.Generations = reader.Read<int>();
			house.LastDayWeWentToWar = reader.Read<int>();
			house.GuildReputation = new GuildReputation();
			house.GuildReputation.LoadData(reader);
		}
		Factions = new List<SimFaction>();
		// An active house whose saved liege is itself leads a new faction. It is not added to
		// AllHouses here: the next pass finds its own id as liege and adds it then.
		foreach (var pair in lieges)
			if (pair.Key.IsActive && pair.Value == pair.Key.UNIQUE_ID)
			{
				var faction = new SimFaction { Liege = pair.Key };
				Factions.Add(faction);
				pair.Key.Faction = faction;
			}
		// Adds each active house to its liege's faction; an empty or unknown liege id is skipped.
		foreach (var pair in lieges)
			if (pair.Key.IsActive && Houses.TryGetValue(pair.Value, out var liege))
			{
				pair.Key.Faction = liege.Faction;
				liege.Faction.AllHouses.Add(pair.Key);
			}
		// Every pair was saved; the count is known from the houses.
		for (var i = 0; i < houseCount * (houseCount - 1); i++)
		{
			var rep = new SimHouseReputationData();
			rep.LoadData(reader);
			HouseRep[rep.Us.UNIQUE_ID][rep.Them.UNIQUE_ID] = rep;
		}
	}
}
