/*
 * Builds and runs the realm simulation. SetupWorldMap links the map's city objects to CityDetails,
 * then a coroutine waits for the data managers and loaded segments, builds kingdoms, neighbours,
 * houses and religions once, and waits for every city's distance search before setting
 * WorldFinishedLoading. SimulateDay then moves the calendar, cities, reputations, successions,
 * wars and plots forward in a fixed order. CitiesDictionary and the private kingdom map are the
 * shared state that lookups, wars and saving read. SaveData and LoadData must write and read in
 * the same order, and LoadData builds the world itself if no map has.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Random = UnityEngine.Random;

public class RealmSimManager : MonoBehaviour
{
	private static RealmSimManager _instance;

	public static RealmSimManager Instance
	{
		// Finds the scene's RealmSimManager on first use and caches it; while none exists it stays
		// null and is searched for again on the next read.
		get => _instance == null ? _instance = FindObjectOfType(typeof(RealmSimManager)) as RealmSimManager : _instance;
	}

	public static bool DEBUG_DRAW_BATTLE_LINES;
	public static bool DEBUG_DRAW_FACTION_LINES;

	/// <summary>
	/// GetCityDetails lowercases ids before looking here, so only lower-case keys can be found
	/// through it.
	/// </summary>
	public Dictionary<string, CityDetails> CitiesDictionary = new Dictionary<string, CityDetails>();
	/// <summary>
	/// Keyed by lower-case IdName, to match GetKingdom; BuildWorld replaces the whole map.
	/// </summary>
	private Dictionary<string, Kingdom> mKingdoms = new Dictionary<string, Kingdom>();
	private Dictionary<Guid, BaseClass> mCharacters = new Dictionary<Guid, BaseClass>();

	public RealmSimVariables Variables = new RealmSimVariables();
	public ScourgeDragonManager ScourgeDragonManager = new ScourgeDragonManager();
	public BountiesManager BountiesManager = new BountiesManager();
	public List<WarObject> ActiveWars = new List<WarObject>();
	public List<WarObject> PreviousWars = new List<WarObject>();

	public bool WorldFinishedLoading;
	public bool IsSearchingDistancesBetweenCities;
	public AIPath2DWorldMapPlayer InvisibleDistanceMarker;
	public Transform VoidPortalRoot;
	private bool mWorldBuilt;

	#region Characters

	public void AddCharacter(BaseClass character)
	{
		// Keyed by the Guid of UNIQUE_ID; adding a character with an id already present replaces
		// the old entry.
		mCharacters[character.UNIQUE_ID.Guid] = character;
	}

	public void RemoveCharacter(BaseClass character)
	{
		mCharacters.Remove(character.UNIQUE_ID.Guid);
	}

	public BaseClass FindCharacter(ShortGuid id)
	{
		// An unknown id gives null rather than an exception.
		return mCharacters.TryGetValue(id.Guid, out var character) ? character : null;
	}

	#endregion

	#region Setting up the world

	public void SetupWorldMap()
	{
		// Cleared first so anything polling it waits for this whole setup to finish again.
		WorldFinishedLoading = false;
		LinkStageObjects();
		StartCoroutine(_setupWorld());
	}

	private IEnumerator _setupWorld()
	{
		var needed = new[]
		{
			DynamicDataIsLoadedEnum.InitialData, DynamicDataIsLoadedEnum.CityInfoLoaded, DynamicDataIsLoadedEnum.HouseDataLoaded,
			DynamicDataIsLoadedEnum.ReligionLoaded, DynamicDataIsLoadedEnum.WorldEventDataLoaded
		};
		// Polls once per frame until the three managers exist and every listed data segment
		// reports loaded, since BuildWorld reads DynamicDataManager's CityData and calls into the
		// house and world managers.
		while (DynamicDataManager.Instance == null || WorldInfo.Instance == null || PopulationManager.Instance == null ||
		       needed.Any(s => !DynamicDataManager.Instance.IsSigmentLoaded(s)))
			yield return null;

		var marker = GameObject.Find("AStarPathStart");
		if (marker != null)
			InvisibleDistanceMarker = marker.GetComponent<AIPath2DWorldMapPlayer>();
		// The map's root object, not a child of that name under another root.
		var portals = GameObject.Find("/VoidPortalRoot");
		// Reuses the existing root or creates an empty one, so VoidPortalRoot is set after this
		// either way.
		VoidPortalRoot = portals != null ? portals.transform : new GameObject("VoidPortalRoot").transform;

		// LoadData may already have built the realm, in which case that realm is kept.
		if (!mWorldBuilt)
			BuildWorld();
		ScourgeDragonManager.WorldLoaded();

		// Each city starts its distance search; the loop below then yields a frame at a time until
		// none still reports IsSearchingForCityDistances.
		foreach (var city in CitiesDictionary.Values)
			city.InitCityDistances();
		while (CitiesDictionary.Values.Any(c => c.IsSearchingForCityDistances))
			yield return null;

		WorldFinishedLoading = true;
	}

	private void BuildWorld()
	{
		// Set first so neither the coroutine nor LoadData builds the realm a second time.
		mWorldBuilt = true;
		mKingdoms = new Dictionary<string, Kingdom>();
		var data = DynamicDataManager.Instance.CityData;
		foreach (var pair in data)
		{
			var kingdom = GetKingdom(pair.Value.Kingdom);
			if (kingdom == null)
			{
				// The regex puts a space before each capital that does not start a word, so an
				// IdName of "NorthMarch" gets the display Name "North March".
				kingdom = new Kingdom { IdName = pair.Value.Kingdom, Name = Regex.Replace(pair.Value.Kingdom, "(\\B[A-Z])", " $1") };
				// Dragate stays hidden until the story reveals it.
				kingdom.IsVisible = kingdom.IdName != "Dragate";
				mKingdoms[kingdom.IdName.ToLowerInvariant()] = kingdom;
			}
			// Reuses the CityDetails that LinkStageObjects already made for a map object, keeping
			// its stage link.
			var city = GetCityDetails(pair.Key) ?? new CityDetails(pair.Key);
			city.kingdom = kingdom;
			kingdom.counties.Add(city);
			if (pair.Value.ExcludedEvents != null)
				foreach (var e in pair.Value.ExcludedEvents)
					city.ExcludedEvents.Add(e.GetEnumFromString<RegionalWorldEventEnum>());
			if (pair.Value.IsCapital)
			{
				kingdom.Capital = city;
				// A city the data marks as capital is enlarged with ModifySize(2), once, here.
				city.ModifySize(2);
			}
		}

		// Second pass, because neighbours can only be linked once every city from the data exists.
		foreach (var pair in data)
		{
			// Indexes directly, so the first pass must have left every data key in
			// CitiesDictionary exactly as written.
			var city = CitiesDictionary[pair.Key];
			if (pair.Value.Neighbors == null) continue;
			foreach (var id in pair.Value.Neighbors)
			{
				var other = GetCityDetails(id);
				// Skipping known neighbours and adding both directions keeps neighbour lists
				// symmetric and free of duplicates, even when the data lists a pair from both
				// sides.
				if (other == null || city.NeighborCities.Contains(other)) continue;
				city.NeighborCities.Add(other);
				other.NeighborCities.Add(city);
				// Cities that border across kingdoms make their kingdoms neighbours, also in both
				// directions and only once.
				if (other.kingdom != city.kingdom && !city.kingdom.Neighbors.Contains(other.kingdom))
				{
					city.kingdom.Neighbors.Add(other.kingdom);
					other.kingdom.Neighbors.Add(city.kingdom);
				}
			}
		}
		// Each kingdom got a county in the same step that created it, so counties[0] exists for
		// any kingdom the data gave no capital.
		foreach (var kingdom in mKingdoms.Values)
			if (kingdom.Capital == null)
				kingdom.Capital = kingdom.counties[0];

		// Houses are built only after cities and kingdoms exist; every city is then expected to
		// have a Ruler.
		SimHouseDataManager.Instance.BuildHouses();
		foreach (var city in CitiesDictionary.Values)
		{
			if (city.Ruler == null)
				Debug.LogError("No house rules " + city.UniqueId);
			city.SetDefaultReligion();
		}
		// A separate pass after every city has its religion; a city still without
		// ReputationWithRulers gets it through OnRulerChanged.
		foreach (var city in CitiesDictionary.Values)
			if (city.ReputationWithRulers == null)
				city.OnRulerChanged();

		ScourgeDragonManager.Init();
		// A new realm starts its recruit shuffles and regional events.
		WorldInfo.Instance.Initialize();
	}

	/// <summary>
	/// Pairs each "City" object of the map with the city of the same (lower-case) name. The city stands from the
	/// moment the map does (the data fills it in later), as the loot tables ask for the company's closest city
	/// while they load.
	/// </summary>
	private void LinkStageObjects()
	{
		foreach (var go in GameObject.FindGameObjectsWithTag("City"))
		{
			var stageObject = go.GetComponent<CityStageObject>();
			if (stageObject == null) continue;
			// Object names are matched ignoring case and surrounding spaces, and a new city takes
			// the trimmed lower-case name as its id.
			var city = GetCityDetails(go.name.Trim()) ?? new CityDetails(go.name.Trim().ToLowerInvariant());
			stageObject.Data = city;
			city.stageObject = stageObject;
			stageObject.UpdateCityArt();
		}
	}

	public void GetDistanceBetweenCities(CityDetails from, CityDetails to)
	{
		// A city without a map object gets no distance entry.
		if (from.stageObject == null || to.stageObject == null) return;
		// Straight-line distance on the map plane; converting to Vector2 drops z.
		var cdo = new CityDistanceObject
		{
			City = to,
			Distance = Vector2.Distance(from.stageObject.transform.position, to.stageObject.transform.position)
		};
		// Replacing the old entry and re-sorting keeps one entry per target, nearest first; only
		// from's lists change, so the reverse distance needs its own call.
		from.DistanceBetweenCities.RemoveAll(d => d.City == to);
		from.DistanceBetweenCities.Add(cdo);
		from.DistanceBetweenCities.Sort((a, b) => a.Distance.CompareTo(b.Distance));
		from.DistanceBetweenCitiesDictionary[to.UniqueId] = cdo;
	}

	#endregion

	#region Lookups

	public List<CityDetails> GetCities()
	{
		return CitiesDictionary.Values.ToList();
	}

	public List<CityDetails> GetCitiesInRandomOrder()
	{
		// GetCities returns a fresh list, so shuffling it leaves CitiesDictionary untouched.
		var cities = GetCities();
		Utility.Shuffle(cities);
		return cities;
	}

	public CityDetails GetCityDetails(string id)
	{
		if (id == null) return null;
		return CitiesDictionary.TryGetValue(id.ToLowerInvariant(), out var city) ? city : null;
	}

	public Kingdom GetKingdom(string idName)
	{
		if (idName == null) return null;
		return mKingdoms.TryGetValue(idName.ToLowerInvariant(), out var kingdom) ? kingdom : null;
	}

	public SimRulingHouse GetHouse(string house)
	{
		if (house == null) return null;
		var houses = SimHouseDataManager.Instance.Houses;
		// Exact key first; otherwise the first house whose UNIQUE_ID or display name matches
		// ignoring case, or null.
		if (houses.TryGetValue(house, out var found)) return found;
		return houses.Values.FirstOrDefault(h => string.Equals(h.UNIQUE_ID, house, StringComparison.OrdinalIgnoreCase) ||
		                                         string.Equals(h.HouseNameDisplay, house, StringComparison.OrdinalIgnoreCase));
	}

	private static bool IsReachable(CityDetails city)
	{
		return city.kingdom.IsVisible && city.CanTravelTo;
	}

	public CityDetails GetClosestCity(Vector3 position, List<CityStatus> statuses, bool onlyReachable)
	{
		CityDetails closest = null;
		var best = float.MaxValue;
		foreach (var city in CitiesDictionary.Values)
		{
			if (city.stageObject == null) continue;
			// An empty statuses list lets every status pass.
			if (statuses.Count > 0 && !statuses.Contains(city.Status)) continue;
			if (onlyReachable && !IsReachable(city)) continue;
			var d = Vector2.Distance(position, city.stageObject.transform.position);
			// Strict less-than keeps the first city found when two are equally close.
			if (d < best)
			{
				best = d;
				closest = city;
			}
		}
		return closest;
	}

	public CityDetails GetClosestCityWithDistance(Vector3 position, out float distance)
	{
		var city = GetClosestCity(position, new List<CityStatus>(), false);
		// Measured again from the returned city; float.MaxValue when no city has a map object.
		distance = city != null ? Vector2.Distance(position, city.stageObject.transform.position) : float.MaxValue;
		return city;
	}

	public CityDetails GetRandomCity(bool onlyVisible, bool onlyNormal = false, bool excludeCurrentCity = false)
	{
		var current = excludeCurrentCity ? GuildManager.Instance.GetCurrentCity() : null;
		// current stays null unless excludeCurrentCity is set, so c != current then excludes
		// nothing.
		var cities = CitiesDictionary.Values.Where(c => (!onlyVisible || c.kingdom.IsVisible) &&
		                                                 (!onlyNormal || c.Status == CityStatus.NORMAL) && c != current).ToList();
		// When the filters leave nothing, every city becomes eligible, hidden kingdoms and the
		// current city included.
		if (cities.Count == 0) cities = GetCities();
		return cities[Random.Range(0, cities.Count)];
	}

	public CityDetails GetRandomCityLessThanNumEvents(int eventLimit)
	{
		var cities = CitiesDictionary.Values.Where(c => c.kingdom.IsVisible && WorldInfo.Instance.GetActiveRegionalEvents(c.UniqueId).Count < eventLimit).ToList();
		// Falls back to any visible city when every visible one already has eventLimit or more
		// active events.
		return cities.Count > 0 ? cities[Random.Range(0, cities.Count)] : GetRandomCity(true);
	}

	public string GetRandomOriginCity(string backstoryId)
	{
		var id = (backstoryId ?? "").ToLowerInvariant();
		// Matching is by substring: a backstory id "farmer_ashford" would pick city "ashford";
		// failing that, a visible city whose kingdom id appears in it; failing that, a random
		// visible city.
		var cities = CitiesDictionary.Values.Where(c => id.Contains(c.UniqueId)).ToList();
		if (cities.Count == 0)
			cities = CitiesDictionary.Values.Where(c => c.kingdom.IsVisible && id.Contains(c.kingdom.IdName.ToLowerInvariant())).ToList();
		if (cities.Count == 0)
			return GetRandomCity(true).UniqueId;
		return cities[Random.Range(0, cities.Count)].UniqueId;
	}

	#endregion

	#region Wars

	public WarObject GetActiveWar(SimRulingHouse house)
	{
		return ActiveWars.Find(w => w.BothSides().Contains(house));
	}

	public bool GetIsInActiveWar(SimRulingHouse house)
	{
		return house != null && GetActiveWar(house) != null;
	}

	public SimFaction GetWarOpponent(SimRulingHouse house)
	{
		var war = GetActiveWar(house);
		if (war == null) return null;
		// A house on the attacker side gets the defender's faction, any other house the
		// attacker's.
		return (war.AttackerSide.Contains(house) ? war.Defender : war.Attacker).Faction;
	}

	private void TryStartWar()
	{
		var houses = SimHouseDataManager.Instance;
		var today = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		// Wars between factions are spaced out: nothing starts before the stored day.
		if (today < houses.NextDayOfKingVsKingWarAllowed) return;
		foreach (var faction in houses.Factions.ToList())
		{
			var liege = faction.Liege;
			if (liege == null || GetIsInActiveWar(liege)) continue;
			SimRulingHouse target = null;
			// Starting at 0 means only negative reputation counts; with reps of -5 and -20 toward
			// two lieges, the -20 one becomes the target.
			var worst = 0;
			foreach (var other in houses.Factions)
			{
				if (other == faction || other.Liege == null || GetIsInActiveWar(other.Liege)) continue;
				var rep = houses.HouseRep[liege.UNIQUE_ID][other.Liege.UNIQUE_ID].Rep;
				if (rep < worst)
				{
					worst = rep;
					target = other.Liege;
				}
			}
			if (target == null) continue;
			var war = new WarObject(liege, target);
			// War visuals start shown only when the world map is showing regions.
			war.ToggleWarVisuals(WorldInfo.Instance.WorldMap != null && WorldInfo.Instance.WorldMap.ShowRegions);
			ActiveWars.Add(war);
			liege.LastDayWeWentToWar = today;
			target.LastDayWeWentToWar = today;
			houses.HouseRep[target.UNIQUE_ID][liege.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.DeclaredWarOnMe);
			foreach (var city in war.DefenderSideCities.Concat(war.AttackerSideCities))
				WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.AtWar, city, false);
			AddLogText("House " + liege.HouseNameDisplay + " declared war on House " + target.HouseNameDisplay);
			// Unity's integer Random.Range excludes its top, so the next war is allowed from one
			// year up to one day short of four years later.
			houses.NextDayOfKingVsKingWarAllowed = today + Random.Range(WorldInfo.DAYS_IN_YEAR, WorldInfo.DAYS_IN_YEAR * 4);
			// At most one war starts per call.
			return;
		}
	}

	#endregion

	#region The simulated day

	public void SimulateDay()
	{
		// The calendar moves first, so today and every step after it see the new day.
		WorldInfo.Instance.AdvanceDay();
		var today = WorldInfo.Instance.CurrentDaySinceStartOfTime;

		foreach (var city in GetCities())
			city.AdvanceDay();

		foreach (var reps in SimHouseDataManager.Instance.HouseRep.Values)
			foreach (var rep in reps.Values)
				rep.UpdateLogic();

		// Any ruler whose Deathday is today or earlier is replaced before wars are updated.
		foreach (var house in SimHouseDataManager.Instance.GetActiveHouses())
			if (house.PersonInCharge.Deathday <= today)
				SucceedRuler(house);

		for (var i = 0; i < ActiveWars.Count; i++)
		{
			var war = ActiveWars[i];
			// A true result ends the war; RemoveAt with i-- keeps the loop from skipping the war
			// that moves into slot i.
			if (!war.AdvanceDay()) continue;
			ActiveWars.RemoveAt(i--);
			PreviousWars.Add(war);
			// Every city on both sides swaps its AtWar event for PostWar.
			foreach (var city in war.DefenderSideCities.Concat(war.AttackerSideCities))
			{
				WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.AtWar, city);
				WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.PostWar, city);
			}
		}
		TryStartWar();

		// Plots start only on days whose CurrentDay is 1, after that day's war checks.
		if (WorldInfo.Instance.CurrentDay == 1)
			StartPlots();
		DynamicDataManager.Instance.UpdateActivePlots();

		ScourgeDragonManager.AdvanceDay();
		BountiesManager.AdvanceDay();
	}

	private void SucceedRuler(SimRulingHouse house)
	{
		var old = house.PersonInCharge;
		// The old ruler is killed before the heir is created with the same last name.
		PopulationManager.Instance.KillPerson(new ShortGuid(old.UniqueId));
		var sex = Random.Range(0, 2) == 0 ? SexEnum.MALE : SexEnum.FEMALE;
		var name = sex == SexEnum.MALE ? IronOathNameGenerator.Instance.GetHumanMaleFirstName() : IronOathNameGenerator.Instance.GetHumanFemaleFirstName();
		// Sex is a coin flip and the age runs from 16 to 35, the top of Random.Range being
		// excluded; the old ruler's id is passed to CreateRuler.
		var heir = SimHouseDataManager.Instance.CreateRuler(house, name, old.LastName, sex, Random.Range(16, 36), new ShortGuid(old.UniqueId));
		house.Succeed(heir);
		if (house.Seat != null)
			WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.Succession, house.Seat);
		AddLogText(old.FirstName + " " + old.LastName + " died; " + heir.FirstName + " now rules House " + house.HouseNameDisplay);
	}

	private void StartPlots()
	{
		var plots = DynamicDataManager.Instance.SimPlots;
		if (plots.Count == 0) return;
		var kinds = plots.Keys.ToList();
		foreach (var house in SimHouseDataManager.Instance.GetActiveHouses())
		{
			var target = house.GetHouseWithLowestRep(true);
			// Each house with a lowest-rep target has a one-in-four chance per call.
			if (target == null || Random.Range(0, 4) != 0) continue;
			// Goes on only when the status is HOSTILE or one ordered before it.
			if (SimHouseDataManager.Instance.HouseRep[house.UNIQUE_ID][target.UNIQUE_ID].GetRelationshipStatus() > RelationshipStatus.HOSTILE) continue;
			var plot = new SimPlot
			{
				Category = kinds[Random.Range(0, kinds.Count)],
				PlotterHouseId = house.UNIQUE_ID,
				TargetHouseId = target.UNIQUE_ID,
				StartDay = WorldInfo.Instance.CurrentDaySinceStartOfTime
			};
			// ActivePlots must already hold a list for every category key.
			DynamicDataManager.Instance.ActivePlots[plot.Category].Add(plot);
		}
	}

	public void AddLogText(string text)
	{
		Debug.Log("[Realm] " + text);
	}

	#endregion

	#region Travel and quests

	public void TravelToDestination(TravelDestinationObj destination)
	{
		var player = WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>();
		player.Destination = destination;
		player.canMove = true;
		WorldInfo.Instance.UpdateCurrentDestinationNode(destination);
		WorldInfo.Instance.WorldMap.IsTraveling = true;
		WorldInfo.Instance.StartSim(destination);
	}

	public void SetPlayerMovementSpeed(float multiplier)
	{
		WorldInfo.Instance.PlayerMapIconTransform.GetComponent<AIPath2DWorldMapPlayer>().maxSpeed = AIPath2DWorldMapPlayer.BaseSpeed * multiplier;
	}

	public void RepopulateRepeatableQuestInHubs(bool clearFirst)
	{
		RepopulateRepeatableQuestInHubs(clearFirst, false);
	}

	public void RepopulateRepeatableQuestInHubs(bool clearFirst, bool scriptedOnly)
	{
		foreach (var city in GetCities())
			RepopulateRepeatableQuestInHubs(city, clearFirst, scriptedOnly);
	}

	public void RepopulateRepeatableQuestInHubs(CityDetails city, bool clearFirst, bool scriptedOnly)
	{
		if (clearFirst)
			city.PrepareToPopulateWithNewQuests();
		if (!scriptedOnly)
			city.PopulateWithRepeatableQuests();
		// Runs for every QuestGiverLoc strictly between None and Total, even when scriptedOnly
		// skips the repeatable quests.
		for (var loc = QuestGiverLoc.None + 1; loc < QuestGiverLoc.Total; loc++)
			city.PopulateWithScriptedQuests(loc);
	}

	#endregion

	#region Saving

	/// <summary>
	/// Houses, then every city by id, kingdoms, wars and the scourge; LoadData reads in this order
	/// into the world built for the map.
	/// </summary>
	public void SaveData(ES2Writer writer)
	{
		SimHouseDataManager.Instance.SaveData(writer);
		writer.Write(CitiesDictionary.Count);
		foreach (var pair in CitiesDictionary)
		{
			// Each city's key is written before its data so LoadData knows which city the data
			// belongs to.
			writer.Write(pair.Key);
			pair.Value.SaveData(writer);
		}
		// Kingdoms keep only visibility and border state; their cities and neighbours come from
		// BuildWorld on load.
		writer.Write(mKingdoms.Count);
		foreach (var kingdom in mKingdoms.Values)
		{
			writer.Write(kingdom.IdName);
			writer.Write(kingdom.IsVisible);
			writer.Write(kingdom.BordersOpen);
		}
		SaveWars(writer, ActiveWars);
		SaveWars(writer, PreviousWars);
		ScourgeDragonManager.SaveData(writer);
	}

	private static void SaveWars(ES2Writer writer, List<WarObject> wars)
	{
		// Each war is stored as house ids and city ids, which LoadWars reads back field by field
		// in this order.
		writer.Write(wars.Count);
		foreach (var war in wars)
		{
			writer.Write(war.Attacker.UNIQUE_ID);
			writer.Write(war.Defender.UNIQUE_ID);
			writer.Write(war.AttackerSide.Select(h => h.UNIQUE_ID).ToList());
			writer.Write(war.DefenderSide.Select(h => h.UNIQUE_ID).ToList());
			writer.Write(war.AttackerSideCities.Select(c => c.UniqueId).ToList());
			writer.Write(war.DefenderSideCities.Select(c => c.UniqueId).ToList());
			writer.Write(war.StartDayOfWar);
			writer.Write(war.EndDayOfWar);
			writer.Write(war.Warscore);
			writer.Write(war.Result);
		}
	}

	public void LoadData(ES2Reader reader)
	{
		// A save loaded from the menu comes before any world map has built the realm it fills in.
		if (!mWorldBuilt)
			BuildWorld();
		// Houses load before the wars, which look houses up by id.
		SimHouseDataManager.Instance.LoadData(reader);
		var count = reader.Read<int>();
		for (var i = 0; i < count; i++)
		{
			var id = reader.Read<string>();
			// Each saved id must be among the cities BuildWorld made.
			CitiesDictionary[id].LoadData(reader);
		}
		count = reader.Read<int>();
		for (var i = 0; i < count; i++)
		{
			var kingdom = GetKingdom(reader.Read<string>());
			kingdom.IsVisible = reader.Read<bool>();
			kingdom.BordersOpen = reader.Read<bool>();
		}
		ActiveWars = LoadWars(reader);
		PreviousWars = LoadWars(reader);
		ScourgeDragonManager.LoadData(reader);
	}

	private List<WarObject> LoadWars(ES2Reader reader)
	{
		var houses = SimHouseDataManager.Instance.Houses;
		var wars = new List<WarObject>();
		var warCount = reader.Read<int>();
		for (var i = 0; i < warCount; i++)
		{
			var attacker = houses[reader.Read<string>()];
			var defender = houses[reader.Read<string>()];
			// Built with the parameterless constructor and filled field by field; Battles starts
			// empty because it is not saved.
			var war = new WarObject();
			war.Attacker = attacker;
			war.Defender = defender;
			war.AttackerSide = reader.ReadList<string>().Select(id => houses[id]).ToList();
			war.DefenderSide = reader.ReadList<string>().Select(id => houses[id]).ToList();
			war.AttackerSideCities = reader.ReadList<string>().Select(GetCityDetails).ToList();
			war.DefenderSideCities = reader.ReadList<string>().Select(GetCityDetails).ToList();
			war.Battles = new List<WarBattleDestinationObj>();
			war.StartDayOfWar = reader.Read<int>();
			war.EndDayOfWar = reader.Read<int>();
			war.Warscore = reader.Read<int>();
			war.Result = reader.Read<WarResult>();
			wars.Add(war);
		}
		return wars;
	}

	#endregion
}
