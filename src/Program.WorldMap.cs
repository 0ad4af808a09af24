// The start's piece for the world map.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Program
{
	/// <summary>
	/// Pairs each prefab path with the method that builds its object in code. The paths kept in
	/// constants are the same strings the scene later passes to Prefab, so changing one constant
	/// changes both the registration and its lookup.
	/// </summary>
	static void RegisterWorldMap()
	{
		EngineHost.RegisterPrefab(WorldUiPath, WorldUi);
		EngineHost.RegisterPrefab(EventIconPath, EventIcon);
		EngineHost.RegisterPrefab("Prefabs/UI/Popup/RestingPopup.prefab", RestingPopup);
		EngineHost.RegisterPrefab(OffscreenIndicatorPath, OffscreenIndicator);
		EngineHost.RegisterPrefab(DynamicDestinationPath, DynamicDestination);
		EngineHost.RegisterPrefab("Prefabs/UI/TextInteraction/AdvisorMessage.prefab", AdvisorMessage);
		EngineHost.RegisterPrefab(TravelConfirmPath, () => Popup<TravelConfirmPop>("TravelConfirmPop", false));
		EngineHost.RegisterPrefab("Prefabs/WorldMap/Misc/VoidBreachOverheadText.prefab", VoidBreachOverheadText);
		// A hold's label is a city's label, its flag and name.
		EngineHost.RegisterPrefab("Prefabs/WorldMap/Misc/FactionOverheadText.prefab", () => MapPart<OverheadText>(null, "FactionOverheadText").gameObject);
		EngineHost.RegisterScene("WorldMap", WorldMapScene);
	}

	static GameObject RestingPopup()
	{
		GameObject pop = Popup<RestingPopup>("RestingPopup", false);
		// Listen puts a Listener on the DaysToWaitSelector dropdown, so any change of the chosen
		// days calls UpdateCost. The handler finds its RestingPopup with GetComponentInParent, so
		// a clone of this pop-up updates its own cost.
		Listen<RestingPopup>(Part<TMPro.TMP_Dropdown>(pop.GetComponent<RestingPopup>(), "DaysToWaitSelector"), p => p.UpdateCost());
		return pop;
	}

	/// <summary>Its frame fades with a canvas group.</summary>
	static GameObject VoidBreachOverheadText()
	{
		VoidBreachOverheadText label = MapPart<VoidBreachOverheadText>(null, "VoidBreachOverheadText");
		// Only the Frame child gets the CanvasGroup; the label's root gets none.
		MapPart<UnityEngine.UI.Image>(label.transform, "Frame").gameObject.AddComponent<CanvasGroup>();
		return label.gameObject;
	}

	// The world map canvas's prefabs had no path the code loads; these name them.
	const string WorldUiPath = "Prefabs/UI/WorldMap/WorldUi.prefab", EventIconPath = "Prefabs/UI/WorldMap/WorldEventIcon.prefab",
		TravelConfirmPath = "Prefabs/UI/WorldMap/TravelConfirmPop.prefab", OffscreenIndicatorPath = "Prefabs/UI/WorldMap/OffscreenIndicator.prefab",
		DynamicDestinationPath = "Prefabs/WorldMap/DynamicDestination.prefab";

	static void WorldMapScene()
	{
		Camera();
		// The canvas is tagged Canvas, and the world map's UI is built as its child.
		Canvas canvas = MapPart<Canvas>(null, "Canvas", "Canvas");
		canvas.gameObject.AddComponent<WorldCanvasUi>();
		WorldMapCanvasUi mapUi = MapPart<WorldMapCanvasUi>(canvas.transform, "MapUi", "WorldMapCanvas");
		TownPrefabs(mapUi);
		// SerializedField sets the field by reflection. It searches from the component's own type
		// up through its base types, private fields included, so the name must match the
		// declaration exactly.
		SerializedField(mapUi, "WorldUiPrefab", Prefab(WorldUiPath));
		SerializedField(mapUi, "TravelConfirmPopPrefab", Prefab(TravelConfirmPath));
		// The legend of the houses' regions, shown with them.
		mapUi.HouseMapLegend = MapPart<HouseMapLegend>(mapUi.transform, "HouseMapLegend");
		// The legend starts hidden.
		mapUi.HouseMapLegend.gameObject.SetActive(false);
		MapPart<UnityEngine.UI.Image>(canvas.transform, "BlockInput");
		MapNode(canvas.transform, "UiBottom", "UiBottom");
		MapNode(canvas.transform, "UiTop", "UiTop");
		MapPart<TMPro.TextMeshProUGUI>(canvas.transform, "ResourcesTxt");
		SystemHud(canvas.transform, SystemHudItem.HUD_GUILD, SystemHudItem.HUD_HISTORY, SystemHudItem.HUD_STORAGE, SystemHudItem.HUD_UPGRADES,
			SystemHudItem.HUD_JOURNAL, SystemHudItem.HUD_REP, SystemHudItem.HUD_CODEX, SystemHudItem.HUD_OPTIONS);
		// A city's marker is named by its name: the map takes the city's id from it in lower case.
		GameObject nodes = MapNode(null, "PathNodes");
		// cities.json is read as one JSON object per line, not as one array. Lines that are blank
		// after trimming are dropped before each line goes to JObject.Parse.
		Newtonsoft.Json.Linq.JObject[] cityData = Array.ConvertAll(Array.FindAll(File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Data", "WorldSim", "Cities", "cities.json")), l => l.Trim() != ""),
			Newtonsoft.Json.Linq.JObject.Parse);
		// Ids are index-aligned with cityData. Markers and borders use a city's Name, while
		// portals and dungeon sites use its Id.
		string[] cities = Array.ConvertAll(cityData, c => c.Value<string>("Id"));
		for (int i = 0; i < cities.Length; i++)
		{
			SpriteRenderer city = MapPart<SpriteRenderer>(nodes.transform, cityData[i].Value<string>("Name"), "City");
			// Cities zigzag along x. For example, i=0 gives OnMap(0,0) = (600,-1200), i=1 gives
			// (800,-1100) and i=2 gives (1000,-1200).
			city.transform.position = OnMap(200 * i, 100 * (i % 2));
			city.gameObject.AddComponent<CityStageObject>().CanClickToTravelTo = true;
			Lights(city.gameObject);
			// There are n-1 roads for n cities, each halfway between two neighbours. Road0 at
			// OnMap(100,50) = (700,-1150) is the midpoint of (600,-1200) and (800,-1100).
			if (i < cities.Length - 1)
			{
				TravelPathNode road = MapPart<TravelPathNode>(nodes.transform, "Road" + i);
				road.transform.position = OnMap(200 * i + 100, 50);
				road.CanTriggerEvents = road.CanTriggerEncounters = true;
			}
		}
		// Each hold off the road in its kingdom's land, within the graph's reach of a road node (cities drop out of a search).
		string[] factions = { "vanguard", "pyramid", "circle", "blackskull", "dragatedungeon" };
		// Index-aligned with factions. The loop below runs over factions.Length, so this array
		// needs at least as many entries.
		Vector3[] holds = { OnMap(100, 250), OnMap(800, -150), OnMap(500, 250), OnMap(1100, 250), OnMap(1150, -150) };
		for (int i = 0; i < factions.Length; i++)
		{
			WorldFactionStageObject hold = MapPart<WorldFactionStageObject>(nodes.transform, factions[i], "Faction");
			hold.transform.position = holds[i];
			hold.CanClickToTravelTo = true;
			Lights(hold.gameObject);
		}
		// The point graph takes the PathNodes children as its points and links those within 250
		// units of each other. City 0 to Road0 is about 112 units apart. Hold vanguard at
		// (700,-950) to Road0 at (700,-1150) is 200 units, so both pairs connect.
		MapPart<AstarPath>(null, "AStar").graphs.Add(new Pathfinding.PointGraph { root = nodes.transform, maxDistance = 250 });
		// Where the travel pop-up puts the dots of the path it shows.
		MapNode(null, "TempTravelPath", "TempTravelPathVisual");
		MapNode(null, "TargetPos");
		MapNode(null, "DisabledNodes");
		MapPart<AIPath2DWorldMapPlayer>(null, "AStarPathStart");
		AIPath2DWorldMapPlayer icon = MapPart<AIPath2DWorldMapPlayer>(null, "PlayerMapIcon", "PlayerMapIcon");
		// The marker starts on the first city's spot, (600,-1200).
		icon.transform.position = OnMap(0, 0);
		// The map under its own root, which a dungeon hides and a path search across it shows.
		WorldMap map = MapPart<WorldMap>(MapNode(null, "Map").transform, "WorldMap");
		MapPart<WorldMapWeather>(null, "WorldMapWeather");
		map.PathNodesParent = nodes.transform;
		map.OffscreenIndicatorPrefab = Prefab(OffscreenIndicatorPath);
		map.DynamicDestinationNodePrefab = Prefab(DynamicDestinationPath);
		// Dungeon sites add their path nodes under the same PathNodes root as the cities and
		// roads.
		DungeonSites(map, nodes.transform, cities);
		// A region finds its city by its name.
		GameObject borders = MapNode(map.transform, "Borders");
		SerializedField(map, "Borders", borders);
		// Each city gets one RegionBorder, named by the city's Name.
		foreach (Newtonsoft.Json.Linq.JObject city in cityData)
		{
			MapPart<RegionBorder>(borders.transform, city.Value<string>("Name"));
		}
		// The void portals that the scourge opens around a city under siege.
		Transform portals = MapNode(MapNode(null, "VoidPortalRoot").transform, "VoidPortals").transform;
		for (int i = 0; i < cities.Length; i++)
		{
			// Each city's portals are grouped under a node named by its Id.
			Transform city = MapNode(portals, cities[i]).transform;
			for (int p = 0; p < 3; p++)
			{
				VoidPortalDestinationObj portal = MapPart<VoidPortalDestinationObj>(city, cities[i] + "_voidportal" + p);
				// The three portals sit 60 units apart, centred on the city's x and 80 units above
				// it. For i=1 (city at (800,-1100)), they land at (740,-1020), (800,-1020) and
				// (860,-1020).
				portal.transform.position = OnMap(200 * i - 60 + 60 * p, 100 * (i % 2) + 80);
				portal.CanClickToTravelTo = true;
			}
		}
		// The game's managers (made here when no scene before made them) point at the map's marker and map.
		if (SystemsManager.Instance != null)
		{
			// These assignments run only when SystemsManager.Instance is not null.
			WorldInfo.Instance.PlayerMapIconTransform = icon.transform;
			// A new company begins where the scene's marker stands, by the first city.
			if (Loader.Instance.IsNewGame)
			{
				// A new game puts the company on the marker's position, OnMap(0,0) = (600,-1200),
				// the first city. A loaded game keeps its stored location.
				GuildManager.Instance.GuildWorldMapLocation = icon.transform.position;
			}
			WorldInfo.Instance.WorldMap = map;
		}

		MapNode(null, "MapGrid");
		MapNode(null, "_SEA");
		WorldMapCombat(canvas);
	}

	/// <summary>A place on the map, from the first city: the map lies where the map's camera goes (x from 0 to 4700,
	/// y from -3300 to -500).</summary>
	static Vector3 OnMap(float x, float y)
	{
		// Shifts map offsets so that (0,0) is (600,-1200). For example, OnMap(200,100) =
		// (800,-1100).
		return new Vector3(600 + x, -1200 + y, 0);
	}

	/// <summary>A site stands among the map's inactive dungeons until it is shown, named after its place (the quest's
	/// DungeonLocation). Its path node is off: the map turns it on while a search heads for a site or a hold.</summary>
	static void DungeonSites(WorldMap map, Transform pathNodes, string[] cities)
	{
		// Sites start under mInactiveDungeons. mActiveDungeons is made empty and tagged
		// ActiveDungeons.
		Transform inactive = MapNode(map.transform, "mInactiveDungeons").transform;
		MapNode(map.transform, "mActiveDungeons", "ActiveDungeons");
		List<GameObject> paths = new List<GameObject>();
		// Regions and terrains are indexed by a city's position in cities.json: the nth city takes
		// the nth entry of each array.
		string[] regions = { "NorthernHold", "NorthernHold", "Midland", "Midland", "Redlands", "Westmire", "Dragate" };
		WorldMapTerrainType[] terrains = { WorldMapTerrainType.Grass, WorldMapTerrainType.Snow, WorldMapTerrainType.Grass, WorldMapTerrainType.Grass,
			WorldMapTerrainType.Sand, WorldMapTerrainType.Marsh, WorldMapTerrainType.Wasteland };
		for (int i = 0; i < cities.Length; i++)
		{
			Vector3 city = OnMap(200 * i, 100 * (i % 2));
			// Each city's wilds site sits 40 right of the city and 70 below it. City 0 at
			// (600,-1200) gives (640,-1270).
			paths.Add(DungeonSite(inactive, pathNodes, cities[i] + "_wilds", regions[i], terrains[i], false, city + new Vector3(40, -70, 0)));
			// Only the first city also gets an undercity, 20 below its marker, marked as in the
			// city.
			if (i == 0)
			{
				paths.Add(DungeonSite(inactive, pathNodes, cities[i] + "_undercity", regions[i], terrains[i], true, city + new Vector3(0, -20, 0)));
			}
		}
		// The order in this array is city 0's wilds, city 0's undercity, then the other cities'
		// wilds.
		SerializedField(map, "DungeonTravelPaths", paths.ToArray());
	}

	static GameObject DungeonSite(Transform parent, Transform pathNodes, string location, string region, WorldMapTerrainType terrain, bool inCity, Vector3 position)
	{
		DungeonTravelDestinationObj site = MapPart<DungeonTravelDestinationObj>(parent, location);
		site.transform.position = position;
		site.Region = region;
		site.Terrain = terrain;
		site.IsInCity = inCity;
		// A site is generic exactly when it is not in a city.
		site.IsGeneric = !inCity;
		site.CanClickToTravelTo = true;
		// The path node shares the site's position and lives under PathNodes, not under the site.
		GameObject path = MapNode(pathNodes, location + "_path");
		path.transform.position = position;
		// The node starts inactive.
		path.SetActive(false);
		return path;
	}

	static GameObject DynamicDestination()
	{
		DynamicTravelDestinationObj waypoint = MapPart<DynamicTravelDestinationObj>(null, "DynamicDestination");
		waypoint.CanClickToTravelTo = true;
		return waypoint.gameObject;
	}

	static GameObject AdvisorMessage()
	{
		AdvisorMessage message = MapPart<AdvisorMessage>(null, "AdvisorMessage");
		// Each text field is wired to a child with the field's own name.
		message.mHeader = MapPart<TMPro.TextMeshProUGUI>(message.transform, "Header");
		message.mSubHeader = MapPart<TMPro.TextMeshProUGUI>(message.transform, "SubHeader");
		message.mText = MapPart<TMPro.TextMeshProUGUI>(message.transform, "Text");
		// Each button's handler resolves the AdvisorMessage above it, so every clone calls its own
		// copy.
		message.Button0 = AdvisorButton(message.transform, "Button0", a => a.OnButton0Pressed());
		message.Button1 = AdvisorButton(message.transform, "Button1", a => a.OnButton1Pressed());
		message.Button2 = AdvisorButton(message.transform, "Button2", a => a.OnButton2Pressed());
		message.CloseButton = OnClick<AdvisorMessage>(message.transform, "CloseButton", a => a.ClosePopup()).gameObject;
		return message.gameObject;
	}

	static GameObject AdvisorButton(Transform message, string name, Action<AdvisorMessage> press)
	{
		// T is inferred as AdvisorMessage from press. The button also gets Text and Seal children.
		GameObject button = OnClick(message, name, press).gameObject;
		MapPart<TMPro.TextMeshProUGUI>(button.transform, "Text");
		MapPart<UnityEngine.UI.Image>(button.transform, "Seal");
		return button;
	}

	static GameObject OffscreenIndicator()
	{
		GameObject pointer = MapNode(null, "OffscreenIndicator");
		MapPart<UnityEngine.UI.Image>(pointer.transform, "Glow");
		MapPart<UnityEngine.UI.Image>(pointer.transform, "Arrow");
		return pointer;
	}

	static GameObject WorldUi()
	{
		WorldInfoUi ui = MapPart<WorldInfoUi>(null, "WorldUi");
		// Seven text fields, each a child named as its field.
		foreach (string text in new[] { "CompanyCoinsText", "CompanyRenownText", "CompanyPerkPointsText", "CompanyRosterText", "CompanyLocationText", "CompanyDestinationText", "DaysText" })
		{
			MapPart<TextWithTooltip>(ui.transform, text);
		}
		MapNode(ui.transform, "EventIcons");
		SerializedField(ui, "EventIconPrefab", Prefab(EventIconPath));
		// Ten tooltip elements, for the warnings and for the icons' tooltips.
		foreach (string warning in new[] { "Overencumbered", "LatePayment", "LowFunds", "LowLoyalty", "LowRosterCount", "MissionsExpiring", "CriticalInjuries",
			"CompanyRenownIconTooltip", "CompanyPerkIconTooltip", "CompanyRosterIconTooltip" })
		{
			MapPart<UiElementWithTooltip>(ui.transform, warning);
		}
		// These four tooltip children are also buttons: each calls the named WorldInfoUi method on
		// click and keeps a tooltip.
		OnClick<WorldInfoUi>(ui.transform, "CampButtonTooltip", w => w.OnWait()).gameObject.AddComponent<UiElementWithTooltip>();
		OnClick<WorldInfoUi>(ui.transform, "StopButtonTooltip", w => w.StopTravel()).gameObject.AddComponent<UiElementWithTooltip>();
		OnClick<WorldInfoUi>(ui.transform, "RegionButtonTooltip", w => w.OnCountyBorder()).gameObject.AddComponent<UiElementWithTooltip>();
		OnClick<WorldInfoUi>(ui.transform, "KingdomButtonTooltip", w => w.OnKingdomBorder()).gameObject.AddComponent<UiElementWithTooltip>();
		MapPart<UiElementWithTooltip>(ui.transform, "SpeedButtonTooltip");
		// TravelSpeedButton1 to TravelSpeedButton3 all call the same NextTravelSpeedPressed.
		for (int i = 1; i <= 3; i++)
		{
			OnClick<WorldInfoUi>(ui.transform, "TravelSpeedButton" + i, w => w.NextTravelSpeedPressed());
		}
		return ui.gameObject;
	}

	static GameObject EventIcon()
	{
		GameObject icon = MapNode(null, "WorldEventIcon");
		MapPart<TextWithTooltip>(icon.transform, "Icon");
		return icon;
	}

	/// <summary>Each entry is named after the bar's field that holds it; the map's history entry sits where the dungeon's
	/// inventory does.</summary>
	static SystemUi SystemHud(Transform canvas, params SystemHudItem[] ids)
	{
		SystemUi hud = MapPart<SystemUi>(canvas, "SystemUi");
		// The CanvasGroup is added to the whole bar.
		hud.gameObject.AddComponent<CanvasGroup>();
		foreach (SystemHudItem id in ids)
		{
			// Each button's child name comes from HudField. On the world map, HUD_GUILD becomes
			// CharacterSheet and HUD_HISTORY becomes Inventory.
			SystemHudButton button = MapPart<SystemHudButton>(hud.transform, HudField(id));
			button.mId = id;
			button.gameObject.AddComponent<UiElementWithTooltip>();
			// Every button's Selection child starts hidden.
			MapNode(button.transform, "Selection").SetActive(false);
		}
		TMPro.TextMeshProUGUI jobs = MapPart<TMPro.TextMeshProUGUI>(hud.transform, "JobChangeAvailability");
		jobs.gameObject.AddComponent<UiElementWithTooltip>();
		// The job-change text is built but starts hidden.
		jobs.gameObject.SetActive(false);
		return hud;
	}

	static string HudField(SystemHudItem id)
	{
		// Some ids share a name: HUD_GUILD and HUD_SHEET both give CharacterSheet, and HUD_HISTORY
		// and HUD_INVENTORY both give Inventory. Any id not listed falls to Map.
		switch (id)
		{
			case SystemHudItem.HUD_GUILD: case SystemHudItem.HUD_SHEET: return "CharacterSheet";
			case SystemHudItem.HUD_HISTORY: case SystemHudItem.HUD_INVENTORY: return "Inventory";
			case SystemHudItem.HUD_STORAGE: return "Storage";
			case SystemHudItem.HUD_UPGRADES: return "GuildUpgrades";
			case SystemHudItem.HUD_JOURNAL: return "Journal";
			case SystemHudItem.HUD_REP: return "Reputation";
			case SystemHudItem.HUD_CODEX: return "Codex";
			case SystemHudItem.HUD_OPTIONS: return "OptionsMenu";
			case SystemHudItem.HUD_EXIT_DUNGEON: return "ExitDungeon";
			default: return "Map";
		}
	}

	static GameObject MapNode(Transform parent, string name, string tag = null)
	{
		GameObject go = Empty(parent, name);
		// With a null tag, the object keeps the tag a new GameObject gets.
		if (tag != null)
		{
			go.tag = tag;
		}
		return go;
	}

	static T MapPart<T>(Transform parent, string name, string tag = null) where T : Component
	{
		// Returns the added component, not the object; its gameObject and transform lead back to
		// the new node.
		return MapNode(parent, name, tag).AddComponent<T>();
	}
}
