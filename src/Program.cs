// The start. The engine has no Main: this plays the engine's part. It registers, in code, the root
// objects of each scene the game loads and the prefabs the game builds its managers from (the engine's
// scene and prefab files are not written), starts the boot scene, runs the frame loop, and reads typed
// lines that drive the game as a player would:
//   click PATH   clicks the object at that path      key NAME   presses a key for a frame
//   screen       prints the text the screen shows    wait [N]   runs N more frames
//   quit         ends the game                       any other line goes to the in-game console
// Components are named by class, as the engine's scene files name their scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	/// <summary>Frames run after each typed line: ten seconds of game time at the engine's fixed step.</summary>
	public const int FramesPerLine = 300;
	const string GlobalPrefab = "Prefabs/CodeObjects/Global.prefab";

	public static int Main(string[] args)
	{
		Start(Array.IndexOf(args, "--debug") >= 0);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Do(line, Console.Out))
			{
				break;
			}
		}
		return 0;
	}

	/// <summary>Registers the scenes and prefabs, loads the boot scene, loads the assets and runs frames until the
	/// main menu stands (or the frame budget runs out).</summary>
	public static void Start(bool debug)
	{
		Boot.ALLOW_DEBUG = debug;
		EngineHost.RegisterPrefab("Prefabs/CodeObjects/MainSystems.prefab", MainSystems);
		EngineHost.RegisterPrefab(GlobalPrefab, Global);
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventUi.prefab", ScriptedEventUi);
		EngineHost.RegisterPrefab("Prefabs/UI/Dialogue/DynamicDialogue/DialogueUi.prefab", () => Make(null, "DialogueUi", null, "DynamicDialogueUiPanel"));
		EngineHost.RegisterPrefab("Prefabs/UI/Screens/DifficultyOptionsScreen.prefab", DifficultyOptionsScreen);
		EngineHost.RegisterPrefab("Prefabs/UI/WorldMap/DungeonPrepScreens/PrepareForDungeonScreen.prefab", PrepareForDungeonScreen);
		EngineHost.RegisterPrefab("Prefabs/Dungeons/_Tiles/MapTileNormal.prefab", MapTile);
		// The dungeon map's tile pictures and the paths between tiles, for each tile set that TileEngineHelper loads.
		foreach (string set in new[] { "Crypt", "Fort", "Cave", "Dragate", "Marsh" })
		{
			EngineHost.RegisterPrefab("Prefabs/Dungeons/" + set + "/_TILES/Tile0.prefab", TileImage);
		}
		foreach (string set in new[] { "Cave", "Crypt", "Fort", "Ruins" })
		{
			EngineHost.RegisterPrefab("Prefabs/Dungeons/_Exploration/TilePath" + set + ".prefab", TilePath);
		}
		EngineHost.RegisterScene("Boot", BootScene);
		EngineHost.RegisterScene("MainMenu", MainMenuScene);
		EngineHost.RegisterScene("WorldMap", WorldMapScene);
		EngineHost.RegisterScene("Dungeon", DungeonScene);
		EngineHost.RegisterScene("SaveLoad", SaveLoadScene);
		EngineHost.RegisterScene("GameOver", GameOverScene);
		EngineHost.RegisterScene("Empty", () => { });
		SceneManager.LoadScene("Boot");
		Loader.Instance.LoadAllAssets();
		for (int i = 0; i < 20000 && !EngineHost.QuitRequested && SceneManager.GetActiveScene().name != "MainMenu"; i++)
		{
			EngineHost.RunFrame();
		}
		EngineHost.RunFrames(FramesPerLine);
	}

	/// <summary>Runs one typed line; false when the game is to end.</summary>
	public static bool Do(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "quit":
				return false;
			case "screen":
				output.Write(EngineHost.DumpScreen());
				output.WriteLine("clickable: " + string.Join(", ", EngineHost.Clickables()));
				return true;
			case "click":
				EngineHost.Click(rest);
				break;
			case "key":
				EngineHost.PressKey(rest);
				break;
			case "wait":
				EngineHost.RunFrames(rest == "" ? FramesPerLine : int.Parse(rest));
				return true;
			default:
				output.WriteLine(ConsoleCommandsRepository.Instance.RunLine(line));
				break;
		}
		EngineHost.RunFrames(FramesPerLine);
		return !EngineHost.QuitRequested;
	}

	// ---------- the prefabs ----------
	/// <summary>The systems that stay for the whole run: sound, input, pop-ups, fonts, the console.</summary>
	static GameObject MainSystems()
	{
		GameObject root = Make(null, "MainSystems", null, "GlobalPrefabs", "FModSounds", "TioInputManager", "PopupManager", "TMPro.FontContainer", "ResolutionManager", "NotificationManager");
		GameObject console = Make(root.transform, "Console", null, "ConsoleInitializer");
		Make(console.transform, "Input", null);
		Make(Make(console.transform, "GUI", null).transform, "ConsoleGUI", null);
		Set(root, "GlobalPrefabs", "mGlobal", AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "global")).LoadAsset<GameObject>(GlobalPrefab));
		return root;
	}

	/// <summary>The game's managers, tagged Global; SystemsManager.Instance makes it when none stands.</summary>
	static GameObject Global()
	{
		GameObject root = Make(null, "Global", "Global", "SystemsManager", "GuildManager", "WorldInfo", "DynamicDataManager", "QuestEngine",
			"Yarn.Unity.DialogueRunner", "TIOQuestAndDialogueVariableStorage", "TIO.Quests.QuestAndDialogueLoader", "ScriptedDialogueSceneManager", "NpcEventManager", "PopulationManager", "AchievementManager",
			"CityViewerController", "RealmSimManager", "SimHouseDataManager", "ReligionDataManager", "RandomChatterManager",
			"ConversationManager", "DynamicDialogueManager", "SeaTravelDataManager", "RestingManager", "CameraAnimManager");
		GameObject party = Make(root.transform, "Party", "Party", "PartyManager", "PlayerInventory");
		Make(party.transform, "inventory", "MainInventory", "Inventory");
		Make(party.transform, "postCombatRewardsGameObject", null, "Inventory");
		Make(party.transform, "characterSystem", null, "Inventory");
		Make(party.transform, "lootSystem", null, "Inventory");
		// The scripted events' effect animations, in the order ScriptedDialogueSceneManager names them.
		SetField(root, "ScriptedDialogueSceneManager", "AnimationsContainer", new List<GameObject> { Make(null, "SmokeBomb", null), Make(null, "Tempest", null), Make(null, "FloorExplosion", null) });
		return root;
	}

	/// <summary>The scripted event window: its text panel ("Content"), the scrolling list, the hint bar and the
	/// line template it fills.</summary>
	static GameObject ScriptedEventUi()
	{
		GameObject root = Make(null, "ScriptedEventUi", null, "UnityEngine.CanvasGroup", "ScriptedSceneUiPanel");
		Make(root.transform, "Content", null);
		GameObject list = Make(root.transform, "List", null, "TioScrollRect");
		UnityEngine.UI.ScrollRect scroll = list.GetComponent<UnityEngine.UI.ScrollRect>();
		if (scroll != null)
		{
			scroll.verticalScrollbar = Make(list.transform, "Scrollbar", null, "UnityEngine.UI.Scrollbar").GetComponent<UnityEngine.UI.Scrollbar>();
		}
		SetField(root, "ScriptedSceneUiPanel", "TextListPrefab", Make(null, "EventTextListItem", null, "EventTextListItem"));
		SetField(Make(root.transform, "HintBar", null, "HintBar"), "HintBar", "HintPrefab", Make(null, "UiHintObject", null, "UnityEngine.UI.LayoutElement", "UiHintObject"));
		return root;
	}

	// ---------- the scenes ----------
	static void BootScene()
	{
		GameObject loader = Make(null, "Loader", null, "Loader");
		// The build's version, as the boot scene held it; saves are stamped with it and read back by it.
		Set(loader, "Loader", "Version", "1.10.0.12");
		Make(loader.transform, "Steam", null).SetActive(false);
		Make(loader.transform, "Fader", null, "UnityEngine.CanvasGroup", "UnityEngine.UI.Image");
	}

	static void MainMenuScene()
	{
		Camera();
		Make(null, "Canvas", "Canvas", "UnityEngine.Canvas");
		GameObject menu = Make(null, "Mainmenu", null, "MainMenu");
		Wire(menu, "NewBtn", "MainMenu", "StartNewGameFlow");
		Wire(menu, "ContinueBtn", "MainMenu", "OnContinue");
		Wire(menu, "LoadBtn", "MainMenu", "LoadFile");
		Wire(menu, "SettingsBtn", "MainMenu", "OnSettings");
		Wire(menu, "CreditsBtn", "MainMenu", "OnCredits");
		Wire(menu, "QuitBtn", "MainMenu", "OnQuit");
		Wire(menu, "RoadmapBtn", "MainMenu", "OnRoadmap");
		Wire(menu, "SkipPrologueBtn", "MainMenu", "SkipPrologueButton");
	}

	static GameObject DifficultyOptionsScreen()
	{
		GameObject screen = Make(null, "DifficultyOptionsScreen", null, "DifficultyOptionsScreen");
		Wire(screen, "NewGameButton", "DifficultyOptionsScreen", "StartGame");
		Wire(screen, "RandomButton", "DifficultyOptionsScreen", "RandomFlag");
		GameObject prologue = Make(screen.transform, "SkipPrologueSelector", null, "TextSelector");
		Make(prologue.transform, "Left", null, "UnityEngine.UI.Button", "ButtonHold");
		Make(prologue.transform, "Right", null, "UnityEngine.UI.Button", "ButtonHold");
		Make(screen.transform, "RandomizeParty", null, "UnityEngine.UI.Toggle", "UiElementWithTooltip");
		Make(screen.transform, "CampaignTimer", null, "UnityEngine.UI.Toggle", "UiElementWithTooltip");
		// The menu that opens the screen sets its Menu; the prefab holds none of its own.
		Set(screen, "DifficultyOptionsScreen", "Menu", UnityEngine.Object.FindObjectOfType(GameType("MainMenu")));
		return screen;
	}

	/// <summary>The screen before a dungeon: the party pick and the merchant, both pointing back at the screen, and
	/// the scrolling lists with their content.</summary>
	static GameObject PrepareForDungeonScreen()
	{
		GameObject screen = Make(null, "PrepareForDungeonScreen", null, "PrepareForDungeonScreen");
		GameObject select = Make(screen.transform, "SelectPartyScreen", null, "NewMissionPartySelectScreen");
		Set(select, "NewMissionPartySelectScreen", "PrepareForDungeonScreen", screen.GetComponent<PrepareForDungeonScreen>());
		Set(Make(screen.transform, "MerchantScreen", null, "WanderingMerchantScreen"), "WanderingMerchantScreen", "PrepareScreen", screen.GetComponent<PrepareForDungeonScreen>());
		ScrollList(select, "Tsr");
		Make(Make(select.transform, "TopHint", null, "UnityEngine.UI.LayoutElement", "UiHintObject").transform, "Text", null, "TMPro.TextMeshProUGUI");
		HintBar(select);
		// The card templates: a roster line and a party seat.
		GameObject rosterCard = Make(null, "PartySelectCompactListItem", null, "PartySelectCompactListItem");
		Make(rosterCard.transform, "ExtraInfo", null, "TMPro.TextMeshProUGUI", "UiElementWithTooltip");
		Make(rosterCard.transform, "JobButton", null, "UnityEngine.UI.Button", "UiElementWithTooltip");
		Set(select, "NewMissionPartySelectScreen", "RosterCardPrefab", rosterCard);
		Set(select, "NewMissionPartySelectScreen", "PartyCardPrefab", Make(null, "GuildMemberPartySelectCard", null, "GuildMemberPartySelectCard"));
		// The party pick stands hidden: the screen shows it when it wakes, and it reads the roster as it shows.
		select.SetActive(false);
		ScrollList(screen, "PartyScrollRectList");
		ScrollList(screen, "LargePartyScrollRectList");
		return screen;
	}

	/// <summary>A screen's hint bar, with the hint it copies: a layout element with a text.</summary>
	static void HintBar(GameObject owner)
	{
		GameObject hint = Make(null, "UiHintObject", null, "UnityEngine.UI.LayoutElement", "UiHintObject");
		Make(hint.transform, "Text", null, "TMPro.TextMeshProUGUI");
		SetField(Make(owner.transform, "HintBar", null, "HintBar"), "HintBar", "HintPrefab", hint);
	}

	/// <summary>A scrolling list child, named after the field that holds it, with the content its items go under.</summary>
	static void ScrollList(GameObject owner, string name)
	{
		GameObject list = Make(owner.transform, name, null, "TioScrollRect");
		list.GetComponent<UnityEngine.UI.ScrollRect>().content = (RectTransform)Make(list.transform, "Content", null).transform;
	}

	/// <summary>A tile of the dungeon map, with the sprites of the event icons it can show.</summary>
	static GameObject MapTile()
	{
		GameObject tile = Make(null, "MapTileNormal", null, "TioDungeonTile");
		GameObject icons = Make(tile.transform, "EventIcon", null, "DungeonTileEventIcon");
		foreach (string icon in new[] { "Boss", "Combat", "Dialogue", "Entrance", "Fortified", "Hazard", "Knowledge", "Loot", "LootLocked", "MapFragment", "Mining",
			"PrimaryObjective", "Runes", "SecondaryObjective", "Shrine", "Tracks", "Trap", "Unexplored", "Unknown", "VoidBreach", "Explored", "Visited" })
		{
			Make(icons.transform, icon + "Icon", null, "UnityEngine.SpriteRenderer");
		}
		return tile;
	}

	/// <summary>A map tile's picture: its variants and the light that is none of them.</summary>
	static GameObject TileImage()
	{
		GameObject tile = Make(null, "Tile0", null);
		Make(tile.transform, "Variant0", null, "UnityEngine.SpriteRenderer");
		Make(tile.transform, "Variant1", null, "UnityEngine.SpriteRenderer");
		Make(tile.transform, "Light", null, "UnityEngine.SpriteRenderer");
		tile.AddComponent<TioTileImage>();
		return tile;
	}

	/// <summary>A path between two map tiles: the picture, the same-row path, the path across rows and its mirror.</summary>
	static GameObject TilePath()
	{
		GameObject path = Make(null, "TilePath", null, "UnityEngine.Animator");
		foreach (string part in new[] { "Picture", "Horizontal", "Vertical", "VerticalEnd" })
		{
			Make(path.transform, part, null, "UnityEngine.SpriteRenderer");
		}
		return path;
	}

	static void WorldMapScene()
	{
		Camera();
		GameObject canvas = Make(null, "Canvas", "Canvas", "UnityEngine.Canvas");
		Make(canvas.transform, "MapUi", "WorldMapCanvas", "WorldMapCanvasUi");
		Make(canvas.transform, "BlockInput", null, "UnityEngine.UI.Image");
		Make(canvas.transform, "UiBottom", "UiBottom");
		Make(canvas.transform, "UiTop", "UiTop");
		Make(canvas.transform, "ResourcesTxt", null, "TMPro.TextMeshProUGUI");
		// The map's places on a chain of path nodes: a marker for each city of the data, named by its id, a road
		// node between two cities, and the factions' holds; the A* graph runs over them.
		GameObject nodes = Make(null, "PathNodes", null);
		string[] cities = Array.ConvertAll(Array.FindAll(File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Data", "WorldSim", "Cities", "cities.json")), l => l.Trim() != ""),
			l => Newtonsoft.Json.Linq.JObject.Parse(l).Value<string>("Id"));
		for (int i = 0; i < cities.Length; i++)
		{
			GameObject city = Make(nodes.transform, cities[i], "City", "UnityEngine.SpriteRenderer", "CityStageObject");
			city.transform.position = new Vector3(200 * i, 100 * (i % 2), 0);
			city.GetComponent<CityStageObject>().CanClickToTravelTo = true;
			Lights(city);
			if (i < cities.Length - 1)
			{
				Make(nodes.transform, "Road" + i, null).transform.position = new Vector3(200 * i + 100, 50, 0);
			}
		}
		foreach (string faction in new[] { "vanguard", "pyramid", "circle", "blackskull", "dragatedungeon" })
		{
			GameObject hold = Make(nodes.transform, faction, "Faction", "WorldFactionStageObject");
			hold.transform.position = new Vector3(50, 300, 0);
			Lights(hold);
		}
		GameObject aStar = Make(null, "AStar", null);
		aStar.AddComponent<AstarPath>().graphs.Add(new Pathfinding.PointGraph { root = nodes.transform, maxDistance = 250 });
		Make(null, "TargetPos", null);
		Make(null, "DisabledNodes", null);
		Make(null, "AStarPathStart", null, "AIPath2DWorldMapPlayer");
		GameObject icon = Make(null, "PlayerMapIcon", "PlayerMapIcon", "AIPath2DWorldMapPlayer");
		WorldMap map = Make(null, "WorldMap", null, "WorldMap").GetComponent<WorldMap>();
		map.PathNodesParent = nodes.transform;
		// The game's managers (made here when no scene before made them) point at the map's marker and map.
		if (SystemsManager.Instance != null)
		{
			WorldInfo.Instance.PlayerMapIconTransform = icon.transform;
			WorldInfo.Instance.WorldMap = map;
		}

		Make(null, "MapGrid", null);
		Make(null, "_SEA", null);
	}

	static void DungeonScene()
	{
		Camera();
		Make(null, "ReflectionCamera", null, "UnityEngine.Camera");
		// What the combat engine looks up when it wakes: its screens, the lights, the floor and the grid.
		GameObject canvas = Make(null, "Canvas", "Canvas", "UnityEngine.Canvas");
		Make(canvas.transform, "Fader", null, "UnityEngine.CanvasGroup", "UnityEngine.UI.Image");
		// The skill bar: its highlights and twelve ability slots, in place before it wakes.
		GameObject skillbar = Make(Make(canvas.transform, "CombatUI", "CombatUI", "UnityEngine.CanvasGroup").transform, "Skillbar", null, "UnityEngine.CanvasGroup");
		foreach (string highlight in new[] { "AbilityHighlight", "AbilityHighlightSmall", "AbilitySelect" })
		{
			Make(skillbar.transform, highlight, null, "UnityEngine.UI.Image");
		}
		SkillUI[] skills = new SkillUI[12];
		for (int i = 0; i < skills.Length; i++)
		{
			skills[i] = Make(skillbar.transform, "Ability" + i, null, "UnityEngine.UI.Image", "SkillUI").GetComponent<SkillUI>();
		}
		skillbar.AddComponent<SkillbarUI>();
		Set(skillbar, "SkillbarUI", "Skills", skills);
		// The one turn order bar, which the combat engine and the target panel point at.
		GameObject turnOrder = Make(canvas.transform, "TurnOrder", "TurnOrder", "TurnOrderUI");
		Make(turnOrder.transform, "Reinforcements", null, "TMPro.TextMeshProUGUI", "UiElementWithTooltip");
		GameObject target = Make(canvas.transform, "TargetStats", "TargetStatsUI");
		Make(target.transform, "HealthText", null, "TMPro.TextMeshProUGUI");
		Make(target.transform, "CharacterName", null, "TMPro.TextMeshProUGUI");
		Make(Make(target.transform, "Info", null).transform, "Defense", null, "TMPro.TextMeshProUGUI");
		Make(target.transform.Find("Info"), "ChanceToHit", null, "TMPro.TextMeshProUGUI");
		target.AddComponent<TargetStatsUI>();
		Set(target, "TargetStatsUI", "TurnOrderUi", turnOrder.GetComponent<TurnOrderUI>());
		GameObject other = Make(canvas.transform, "CombatUIOther", null);
		Make(other.transform, "PlayerTeamStats", null, "PlayerTeamStatsUI");
		Make(other.transform, "EnemyTeamStats", null, "EnemyTeamStatsUI");
		Make(canvas.transform, "HealthBarOverlays", "HealthBarOverlays");
		Make(canvas.transform, "ObjectiveTracker", "ObjectiveTracker", "ObjectiveTrackerUi");
		// The dungeon's name and the party's supplies, which WorldInfo writes.
		Make(Make(canvas.transform, "WorldInfo", null).transform, "Info", null, "TMPro.TextMeshProUGUI");
		Make(Make(canvas.transform, "Resources", null).transform, "Info", null, "TMPro.TextMeshProUGUI");
		Make(Make(null, "Lighting", null).transform, "PlayerTurnLight", null, "UnityEngine.SpriteRenderer");
		Make(null, "DungeonFloor", "DungeonFloor");
		Make(null, "Units", "Units");
		Make(null, "_DeadUnits", null);
		Make(null, "CombatEncounters", null);
		Make(null, "MapGrid", null);
		// The fight's players (the party, then the enemies' AI), outside the grid.
		GameObject players = Make(null, "Players", null);
		Set(Make(players.transform, "Player", null, "Player"), "Player", "PlayerNumber", 0);
		Set(Make(players.transform, "Enemies", null, "TioAiFlow"), "TioAiFlow", "PlayerNumber", 1);
		// The hex grid: rows of 9 odd-row-shifted cells; Cells[19] (row 2, column 1) is the top-left corner of a tile's
		// combat area.
		GameObject grid = Make(null, "CellGrid", null, "CellGrid", "TioUnitDeploymentGenerator");
		Set(grid, "CellGrid", "PlayersParent", players.transform);
		for (int row = 0; row < 12; row++)
		{
			for (int col = 0; col < 9; col++)
			{
				MyHexagon cell = Make(grid.transform, "Hex" + col + "_" + row, null, "MyHexagon").GetComponent<MyHexagon>();
				cell.OffsetCoord = new Vector2(col, row);
				cell.HexGridType = HexGridType.odd_r;
				cell.MovementCost = 1;
				cell.transform.localPosition = new Vector3(col * 134 + (row % 2 == 1 ? 67 : 0), -row * 75, 0);
				CircleCollider2D hit = cell.gameObject.AddComponent<CircleCollider2D>();
				hit.isTrigger = true;
				hit.radius = 30;
			}
		}
		GameObject systems = Make(null, "Systems", "Systems", "PlayerControl", "CombatEngine", "CombatEngineTIO", "DungeonTime", "TioDungeons");
		Set(systems, "CombatEngineTIO", "TurnOrderUI", turnOrder.GetComponent<TurnOrderUI>());
		HintBar(systems);
	}

	static void SaveLoadScene()
	{
		Make(null, "SaveLoad", null, "SaveLoadScene");
	}

	static void GameOverScene()
	{
		Camera();
		Make(null, "MainText", null, "TMPro.TextMeshProUGUI");
		Make(null, "ContinueText", null, "TMPro.TextMeshProUGUI");
		Make(null, "GameOver", null, "GameOver");
	}

	// ---------- helpers ----------
	/// <summary>The scene's main camera.</summary>
	static void Camera()
	{
		Make(null, "Main Camera", "MainCamera", "UnityEngine.Camera");
	}

	/// <summary>An object under a parent, tagged, carrying the named components; a class that is not in the
	/// build is told on the console and left out.</summary>
	static GameObject Make(Transform parent, string name, string tag, params string[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		if (tag != null)
		{
			go.tag = tag;
		}
		foreach (string component in components)
		{
			Type type = GameType(component);
			if (type == null)
			{
				Debug.LogWarning("Start: class " + component + " is not in the build");
				continue;
			}
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>A button child that, like the editor's click listener, calls a method of a component above it.</summary>
	static GameObject Wire(GameObject owner, string name, string target, string method)
	{
		GameObject button = Make(owner.transform, name, null, "UnityEngine.UI.Button");
		WiredClick wired = button.AddComponent<WiredClick>();
		wired.Target = target;
		wired.Method = method;
		return button;
	}

	/// <summary>What the editor's persistent click listener did: a click on this object's button calls a method of
	/// the nearest component of the target class above it, found when the object wakes, so that a clone of a
	/// prefab calls its own copy.</summary>
	public class WiredClick : MonoBehaviour
	{
		public string Target;
		public string Method;

		void Awake()
		{
			Type type = GameType(Target);
			Component target = null;
			for (Transform t = transform; t != null && target == null; t = t.parent)
			{
				target = t.GetComponent(type);
			}
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => Call(target, Method));
		}
	}

	/// <summary>A map marker's lights: the fade reads the sprite of their first child.</summary>
	static void Lights(GameObject marker)
	{
		Make(Make(marker.transform, "Lights", null, "UnityEngine.Experimental.Rendering.Universal.Light2D").transform, "Light", null, "UnityEngine.SpriteRenderer");
	}

	static Type GameType(string name)
	{
		return typeof(Program).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetType(name);
	}

	/// <summary>Sets a field that the editor would have wired on the named component of the object.</summary>
	static void SetField(GameObject go, string component, string field, object value)
	{
		Type type = GameType(component);
		Component target = type == null ? null : go.GetComponent(type);
		if (target != null)
		{
			type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		}
	}

	static void Set(GameObject go, string component, string field, object value)
	{
		Component c = go.GetComponent(GameType(component));
		// A private field of a base class is found on that class.
		Type type = c.GetType();
		while (type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) == null)
		{
			type = type.BaseType;
		}
		type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, value);
	}

	static void Call(object target, string method)
	{
		target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
	}
}
