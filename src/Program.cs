// The start. The engine has no Main: this plays the engine's part. It builds in code the scenes and prefabs that the
// engine's files held (not written), runs the frame loop and reads the typed lines that the README lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Program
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

	public static void Start(bool debug)
	{
		EngineHost.Reset();
		Boot.ALLOW_DEBUG = debug;
		EngineHost.RegisterPrefab("Prefabs/CodeObjects/MainSystems.prefab", MainSystems);
		EngineHost.RegisterPrefab(GlobalPrefab, Global);
		EngineHost.RegisterScene("Boot", BootScene);
		EngineHost.RegisterScene("Empty", () => { });
		RegisterFrontEnd();
		RegisterWorldMap();
		RegisterTown();
		RegisterQuests();
		RegisterDungeon();
		RegisterCombat();
		ClipEvents();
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
				int held = rest.LastIndexOf('+');
				if (held > 0)
				{
					EngineHost.PressKey(rest.Substring(0, held));
					EngineHost.RunFrame();
				}
				EngineHost.Click(rest.Substring(held + 1));
				break;
			case "key":
				EngineHost.PressKey(rest);
				break;
			case "drag":
				// The left button goes down on the first object (the keys held with it) for a frame, and up on the second.
				string[] ends = rest.Split(new[] { ' ' }, 2);
				int keys = ends[0].LastIndexOf('+');
				EngineHost.Point(ends[0].Substring(keys + 1));
				EngineHost.PressKey(ends[0].Substring(0, keys + 1) + "leftButton");
				EngineHost.RunFrame();
				EngineHost.Point(ends[1]);
				break;
			case "type":
				string[] field = rest.Split(new[] { ' ' }, 2);
				EngineHost.Type(field[0], field.Length > 1 ? field[1] : "");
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
	static GameObject MainSystems()
	{
		GameObject root = new GameObject("MainSystems");
		GlobalPrefabs prefabs = root.AddComponent<GlobalPrefabs>();
		root.AddComponent<FModSounds>();
		root.AddComponent<TioInputManager>();
		root.AddComponent<PopupManager>();
		root.AddComponent<TMPro.FontContainer>();
		root.AddComponent<ResolutionManager>();
		root.AddComponent<NotificationManager>();
		ConsoleInitializer console = Make<ConsoleInitializer>(root.transform, "Console");
		Empty(console.transform, "Input");
		Empty(Empty(console.transform, "GUI").transform, "ConsoleGUI");
		AssetBundle global = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "global"));
		SerializedField(prefabs, "mGlobal", global.LoadAsset<GameObject>(GlobalPrefab));
		prefabs.ObstacleHealthbar = global.LoadAsset<GameObject>("GlobalPrefabs.ObstacleHealthbar");
		return root;
	}

	/// <summary>SystemsManager.Instance makes this when none stands.</summary>
	static GameObject Global()
	{
		GameObject root = new GameObject("Global");
		root.tag = "Global";
		root.AddComponent<SystemsManager>();
		root.AddComponent<GuildManager>();
		root.AddComponent<WorldInfo>();
		root.AddComponent<DynamicDataManager>();
		root.AddComponent<QuestEngine>();
		root.AddComponent<Yarn.Unity.DialogueRunner>();
		root.AddComponent<TIOQuestAndDialogueVariableStorage>();
		root.AddComponent<TIO.Quests.QuestAndDialogueLoader>();
		ScriptedDialogueSceneManager scripted = root.AddComponent<ScriptedDialogueSceneManager>();
		root.AddComponent<NpcEventManager>();
		root.AddComponent<PopulationManager>();
		root.AddComponent<AchievementManager>();
		CityViewerController viewer = root.AddComponent<CityViewerController>();
		root.AddComponent<RealmSimManager>();
		root.AddComponent<SimHouseDataManager>();
		root.AddComponent<ReligionDataManager>();
		root.AddComponent<RandomChatterManager>();
		root.AddComponent<ConversationManager>();
		root.AddComponent<DynamicDialogueManager>();
		root.AddComponent<SeaTravelDataManager>();
		root.AddComponent<RestingManager>();
		root.AddComponent<CameraAnimManager>();
		TownPrefabs(viewer);
		PartyManager party = Make<PartyManager>(root.transform, "Party");
		party.tag = "Party";
		party.gameObject.AddComponent<PlayerInventory>();
		Make<Inventory>(party.transform, "inventory").tag = "MainInventory";
		Make<Inventory>(party.transform, "postCombatRewardsGameObject");
		Make<Inventory>(party.transform, "characterSystem");
		Make<Inventory>(party.transform, "lootSystem");
		// The scripted events' effect animations, in the order ScriptedDialogueSceneManager names them.
		SerializedField(scripted, "AnimationsContainer", new List<GameObject> { new GameObject("SmokeBomb"), new GameObject("Tempest"), new GameObject("FloorExplosion") });
		return root;
	}

	/// <summary>What the engine's animation clips call, and when (frames after their trigger).</summary>
	static void ClipEvents()
	{
		Action<CharacterAnimationHandler> audio = h => h.OnPlayAudio(), hit = h => h.OnAttackHit(), end = h => h.OnAnimComplete(), misc = h => h.OnMiscCallbackForAbility();
		Func<CharacterAnimationHandler, bool> shot = h => h.AssociatedSkill is AbilityArrowShot;
		foreach (string attack in new[] { "Attack0", "Attack1", "Attack2", "Attack3", "Attack4", "Attack5", "Attack6" })
		{
			// The Outlaw Backstabber's Attack2 is his return after Vanish, played once his turn has passed: it lands nothing
			// and ends no turn.
			CharacterClip(attack, h => (attack != "Attack2" || !(h.AssociatedSkill is AbilityBackstabberVanish)) && !shot(h), (2, audio), (10, hit), (20, end));
		}
		// A shooter's Quickdraw (its Attack0) looses the arrow at the hit frame; the arrow's landing deals the one hit.
		CharacterClip("Attack0", shot, (2, audio), (10, h => h.GetComponent<ShootArrowAnimHelper>().TriggerShootArrowAtTargetAnim()), (20, end));
		// A channel's bool leads into its clip. A foe's lands its skill (whose callback starts the channel) and ends the turn, as
		// an attack does; a party member's sounds and ends the turn, the skill landing as the channel ends. The Pugilist's
		// Channel1 is Fists of Fury's dash: the dash, the blow, then the finishing strike (whose Attack3 ends the turn).
		foreach (string channel in new[] { "Channel0", "Channel1" })
		{
			CharacterClip(channel, h => !(h.AssociatedSkill is PlayerSkill), (2, audio), (10, hit), (20, end));
			CharacterClip(channel, h => h.AssociatedSkill is PlayerSkill && !(h.AssociatedSkill is AbilityFistsOfFury), (2, audio), (20, end));
		}
		CharacterClip("Channel1", h => h.AssociatedSkill is AbilityFistsOfFury, (2, audio), (5, misc), (10, hit), (15, misc));
		foreach (string death in new[] { "IsDead", "ViolentDeath" })
		{
			EngineHost.RegisterClipEvent<CharacterAnimationHandler>(death, 5, h => h.OnShowDeathIcon());
			EngineHost.RegisterClipEvent<CharacterAnimationHandler>(death, 20, h => h.OnDeathAnimFinishedPlaying());
		}
		// An Anguished's End the Suffering (its Attack2) blows it up with its death animation turned off: that clip ends the
		// wait on its death.
		CharacterClip("Attack2", h => h.AssociatedSkill != null && h.AssociatedSkill.Caster is Anguished, (20, h => h.OnDeathAnimFinishedPlaying()));
		EngineHost.RegisterClipEvent<NewTimeModPop>("Exit", 5, p => p.SendToTimeMeter());
		EngineHost.RegisterClipEvent<NewTimeModPop>("Exit", 15, p => p.OnExit());
	}

	/// <summary>A clip that the animators of some characters hold under that trigger or state: its events, each at its frame.</summary>
	static void CharacterClip(string trigger, Func<CharacterAnimationHandler, bool> holds, params (int frame, Action<CharacterAnimationHandler> call)[] events)
	{
		foreach ((int frame, Action<CharacterAnimationHandler> call) in events)
		{
			EngineHost.RegisterClipEvent<CharacterAnimationHandler>(trigger, frame, h =>
			{
				if (holds(h))
				{
					call(h);
				}
			});
		}
	}

	// ---------- the scenes ----------
	static void BootScene()
	{
		Loader loader = Make<Loader>(null, "Loader");
		// The build's version, as the boot scene held it; saves are stamped with it and read back by it.
		loader.Version = "1.10.0.12";
		Empty(loader.transform, "Steam").SetActive(false);
		Make<CanvasGroup>(loader.transform, "Fader").gameObject.AddComponent<UnityEngine.UI.Image>();
	}

	/// <summary>The hint's text sits on the hint itself, where it is found even while its bar is hidden (the dungeon fills its
	/// bar so).</summary>
	static void HintBar(GameObject owner, UiHintObject hint = null)
	{
		hint = hint ?? Make<UiHintObject>(null, "UiHintObject");
		hint.gameObject.AddComponent<UnityEngine.UI.LayoutElement>();
		hint.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
		SerializedField(Make<HintBar>(owner.transform, "HintBar"), "HintPrefab", hint.gameObject);
	}

	static void ScrollList(GameObject owner, string name)
	{
		TioScrollRect list = Make<TioScrollRect>(owner.transform, name);
		list.content = (RectTransform)Empty(list.transform, "Content").transform;
	}

	// ---------- helpers ----------
	static void Camera()
	{
		Make<UnityEngine.Camera>(null, "Main Camera").tag = "MainCamera";
	}

	static GameObject Empty(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>Named as the field that the editor wired to it: the engine wires the field to the child of that name.</summary>
	static T Make<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	/// <summary>The handler gets the nearest T at or above the button, so that a clone of a prefab calls its own copy.</summary>
	static UnityEngine.UI.Button OnClick<T>(Transform parent, string name, Action<T> handler) where T : Component
	{
		return OnClick(Make<UnityEngine.UI.Button>(parent, name), handler);
	}

	static UnityEngine.UI.Button OnClick<T>(UnityEngine.UI.Button button, Action<T> handler) where T : Component
	{
		Listener.Add(button.gameObject, handler, false);
		return button;
	}

	static UnityEngine.UI.InputField Listen<T>(UnityEngine.UI.InputField field, Action<T> handler, bool onEndEdit = false) where T : Component
	{
		Listener.Add(field.gameObject, handler, onEndEdit);
		return field;
	}

	static TMPro.TMP_Dropdown Listen<T>(TMPro.TMP_Dropdown dropdown, Action<T> handler) where T : Component
	{
		Listener.Add(dropdown.gameObject, handler, false);
		return dropdown;
	}

	/// <summary>Adds its listener as its object wakes: a clone copies this component, not the run-time listeners.</summary>
	public class Listener : MonoBehaviour
	{
		static readonly List<Action<Transform>> Handlers = new List<Action<Transform>>();
		public int Handler;
		public bool OnEndEdit;

		internal static void Add<T>(GameObject go, Action<T> handler, bool onEndEdit) where T : Component
		{
			Listener listener = go.AddComponent<Listener>();
			listener.Handler = Handlers.Count;
			listener.OnEndEdit = onEndEdit;
			Handlers.Add(t => handler(t.GetComponentInParent<T>()));
		}

		void Awake()
		{
			Action<Transform> handler = Handlers[Handler];
			if (TryGetComponent(out UnityEngine.UI.Button button))
			{
				button.onClick.AddListener(() => handler(transform));
			}
			else if (TryGetComponent(out TMPro.TMP_Dropdown dropdown))
			{
				dropdown.onValueChanged.AddListener(value => handler(transform));
			}
			else
			{
				UnityEngine.UI.InputField field = GetComponent<UnityEngine.UI.InputField>();
				(OnEndEdit ? field.onEndEdit : field.onValueChanged).AddListener(text => handler(transform));
			}
		}
	}

	static void SerializedField(Component component, string field, object value)
	{
		Type type = component.GetType();
		while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) == null)
		{
			type = type.BaseType;
		}
		type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly).SetValue(component, value);
	}

	/// <summary>Objects the scene held whose insides the start does not build: the engine gives each the component of the
	/// field it is named after, blank.</summary>
	static void Placeholders(GameObject owner, params string[] fields)
	{
		foreach (string field in fields)
		{
			new GameObject(field).transform.SetParent(owner.transform, false);
		}
	}

	/// <summary>The fade reads the sprite of the lights' first child.</summary>
	static void Lights(GameObject marker)
	{
		Make<SpriteRenderer>(Make<UnityEngine.Experimental.Rendering.Universal.Light2D>(marker.transform, "Lights").transform, "Light");
	}
}
