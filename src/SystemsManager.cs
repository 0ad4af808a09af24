/*
 * Acts as the persistent game-wide controller: a lazily found or created singleton that builds the
 * level-up table, opens and toggles the main UI screens, and routes the enter-dungeon and
 * exit-dungeon flows. It also paces skill animation calls, controls time scale, and saves and
 * loads play time and difficulty options. Most screen methods instantiate a prefab under the
 * object tagged UiBottom, or find an existing instance and destroy it to act as a toggle. Play
 * time is accumulated from real time through UpdatePlaytime, which Awake, SaveData and LoadData
 * keep in step. A character death that leaves the roster empty ends the game through QuitGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using TIO;
using TIO.Quests;
using UnityEngine;
using UnityEngine.InputSystem;
using SaveLoad = SaveLoadManager;

/// <summary>
/// This class will handle all of the different system's we want active when playing the game, and will help transition between them
/// </summary>
public class SystemsManager : MonoBehaviour
{
	public StateManager StateManager = new StateManager();

	private static SystemsManager _instance;
	public string CHARACTER_PREFAB_FOLDER = "Prefabs/CharacterClasses/";
	public string ENEMY_PREFAB_FOLDER = "Prefabs/Enemies/";
	public string WorkingDirectory = "Data";

	public List<LevelUpDetailsPackage> LevelUpDetails = new List<LevelUpDetailsPackage>();
	public static PlatformEnum Platform = PlatformEnum.PC;

	[SerializeField]
	public GameObject SettingsScreenPrefab, OptionsMenuPrefab, ScourgeUiScreenPrefab;

	[SerializeField]
	private GameObject          GuildManagementPrefab;
	private GuildManagementDetails GuildManagementUiScreen;

	public           GameObject       WorldViewGameObject;
	public           DifficultyOptions DifficultyOptions;
	public           float            PlayTime, TimeAtLastPlayTime;
	public           bool             JustHitGameOver;

	[SerializeField]
	private GameObject DemoAdScreenPrefab;

	/// <summary>
	/// Returns the scene's SystemsManager, searching for one on first use. If none exists and the
	/// game isn't shutting down, it creates one from the global prefab; during shutdown it can
	/// return null.
	/// </summary>
	public static SystemsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(SystemsManager)) as SystemsManager;

				if (_instance == null && !Boot.IsShuttingDown)
				{
					_instance = Instantiate(GlobalPrefabs.Instance.Global, Vector3.zero, Quaternion.identity).GetComponent<SystemsManager>();
				}
			}
			return _instance;
		}
	}

	public string DATA_PLAYER_FOLDER { get { return GlobalPrefabs.Instance.DATA_FOLDER + "Actors/CharacterClasses/"; } }
	public string DATA_ENEMY_FOLDER { get { return GlobalPrefabs.Instance.DATA_FOLDER + "Actors/Enemies/"; } }

	public string DATA_PORTRAIT_FOLDER              { get { return GlobalPrefabs.Instance.DATA_FOLDER + "UI/DynamicPortraits/"; } }
	public string DATA_OTHER_PORTRAIT_FOLDER        { get { return GlobalPrefabs.Instance.DATA_FOLDER + "UI/Portraits/"; } }
	public string DATA_CUSTOM_PORTRAIT_FOLDER       { get { return GlobalPrefabs.Instance.DATA_FOLDER + "UI/CustomPortraits/"; } }
	public string DATA_ITEMS_ART_FOLDER             { get { return GlobalPrefabs.Instance.DATA_FOLDER + "Items/Art/"; } }
	public string DATA_ABILITIES_ART_FOLDER         { get { return GlobalPrefabs.Instance.DATA_FOLDER + "UI/Abilities/Art/"; } }
	public string DATA_COMBATGROUPINGS_FOLDER       { get { return GlobalPrefabs.Instance.DATA_FOLDER + "Dungeons/CombatGroupings/"; } }
	public string DATA_COMBATGROUPINGS_PORTRAITS_FOLDER { get { return GlobalPrefabs.Instance.DATA_FOLDER + "Dungeons/CombatGroupings/Portraits/"; } }
	public string DATA_HOUSE_FLAGS_ART_FOLDER       { get { return GlobalPrefabs.Instance.DATA_FOLDER + "UI/HouseFlags/"; } }
	public string DATA_CITY_ART_FOLDER              { get { return GlobalPrefabs.Instance.DATA_FOLDER + "UI/CityImages/"; } }
	public string DATA_CITY_INFO_FOLDER             { get { return GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/Cities/"; } }

	public void SetDifficultyOptions(DifficultyOptions diff)
	{
		// randomize the sigil and flag BG if they are blank in the difficulty options
		if (diff.SigilId == "")
		{
			// Random.Range with int arguments excludes the upper bound, so any index from 0 to
			// Count-1 can be picked.
			diff.SigilId = GlobalPrefabs.Instance.CompanySigilList[UnityEngine.Random.Range(0, GlobalPrefabs.Instance.CompanySigilList.Count)].Name;
		}

		if (diff.FlagBGId == "")
		{
			diff.FlagBGId = GlobalPrefabs.Instance.CompanyFlagBGList[UnityEngine.Random.Range(0, GlobalPrefabs.Instance.CompanyFlagBGList.Count)].Name;
		}

		DifficultyOptions = diff;
		// The options are stored before InitNewGame runs, and the flag is refreshed only
		// afterwards, once the sigil and background ids are filled in.
		GuildManager.Instance.InitNewGame();
		GuildManager.Instance.UpdateCompanyFlag();
	}


	public void Awake()
	{
		Debug.Log("Setting up the SystemsManager");

		// Fixing the culture to en-US keeps number and date formatting and parsing the same on
		// every machine.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
		JustHitGameOver                     = false;
		// On the first call TimeAtLastPlayTime is still 0, so this only records the start time and
		// adds nothing to PlayTime.
		UpdatePlaytime();
		// The list index is the level: 22 hand-set entries cover levels 0 to 21, then the loop
		// adds 77 more, for 99 in all.
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 0, 0, 0));
		LevelUpDetails.Add(new LevelUpDetailsPackage(3, 0, 0, 0));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 2, 320));
		LevelUpDetails.Add(new LevelUpDetailsPackage(1, 12, 1, 540));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 2, 780));
		LevelUpDetails.Add(new LevelUpDetailsPackage(1, 18, 1, 1000));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 2, 1200));
		LevelUpDetails.Add(new LevelUpDetailsPackage(1, 12, 1, 1380));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 2, 1540));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 1, 1680));
		LevelUpDetails.Add(new LevelUpDetailsPackage(1, 18, 2, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 18, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 12, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 18, 1, 1800));
		LevelUpDetails.Add(new LevelUpDetailsPackage(0, 3, 0, 2000));

		// The fourth argument grows by 200 per level, from 2200 at i = 1 to 17400 at i = 77.
		for (int i = 1; i < 78; ++i)
		{
			LevelUpDetails.Add(new LevelUpDetailsPackage(0, 3, 0, 2000 + i * 200));
		}
	}

	public LevelUpDetailsPackage GetLevelUpDetails(int lv)
	{
		// Levels past the end clamp to the last entry (index 98), so level 150 gets the same
		// package as level 98; a negative level is not clamped.
		return (LevelUpDetails[Mathf.Min(LevelUpDetails.Count - 1, lv)]);
	}

	public int GetTotalStatPointsAtLevel(int lv)
	{
		int count = 0;
		// Sums StatPoints of entries 0 to lv, so lv = 2 adds entries 0, 1 and 2. The count is
		// capped at Count - 1, so at most entries 0 to 97 are summed.
		lv = Mathf.Min(LevelUpDetails.Count - 1, lv + 1);
		for (int i = 0; i < lv; i++)
		{
			count += LevelUpDetails[i].StatPoints;
		}
		return count;
	}

	public void OnEnable()
	{
		// this lets us know if someone dies, and if they( all ) died then we lost and need to game over
		EventManager.Instance.OnCharacterDiedEvent += Instance_OnCharacterDiedEvent;
	}

	/// <summary>
	/// Runs after every death; the game ends only once GetRoster(false) returns no characters.
	/// </summary>
	private void Instance_OnCharacterDiedEvent(BaseClass character, Cell c)
	{
		if (GuildManager.Instance.GetRoster(false).Count == 0)
		{
			QuitGame();
		}
	}

	/// <summary>
	/// Unsubscribes the handler added in OnEnable, so a disabled or destroyed manager no longer
	/// reacts to deaths.
	/// </summary>
	public void OnDisable()
	{
		EventManager.Instance.OnCharacterDiedEvent -= Instance_OnCharacterDiedEvent;
	}

	public void OnEnterDungeon(bool justFinishedLoadingAFile = false)
	{
		CityViewerController.Instance.IsInCity = false;
		Instance.WorldViewGameObject.SetActive(false);
	}

	public void StartChildCoroutine(IEnumerator coroutineMethod)
	{
		StartCoroutine(coroutineMethod);
	}

	public bool GetCanExitCleanly()
	{
		return true;
	}

	public void ShowEscapeOptions()
	{
		if (!WorldInfo.Instance.IsSimRunning)
		{
			// Always open on the world map; in a dungeon only while the map manager is idle, unless
			// combat or a scripted event is running.
			if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP || TioDungeons.Instance.MapManager.IsIdle || CombatEngineTIO.Instance.IsCombatActive || Instance.StateManager.CurrentGameState == GameState.ScriptedEvent)
			{
				GameObject gr = Instantiate(OptionsMenuPrefab, Vector3.zero, Quaternion.identity, GameObject.Find("Canvas").transform);
				gr.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			}
		}
	}

	public void QuitGame()
	{
		// In demo mode the ad screen is shown instead and the application keeps running.
		if (Boot.DEMO_MODE)
		{
			var gr = Instantiate(DemoAdScreenPrefab, Vector3.zero, Quaternion.identity, GameObject.Find("Canvas").transform);
			gr.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			return;
		}

		Application.Quit();
	}

	public void Update()
	{
		// F1 opens the debug test screen only when debug is allowed, and each press adds another
		// copy.
		if (Keyboard.current[Key.F1].wasPressedThisFrame && Boot.ALLOW_DEBUG)
		{
			var gr = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Guild/DebugTestScreen.prefab"), Vector3.zero, Quaternion.identity, GameObject.Find("Canvas").transform);
			gr.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		}
	}

	public void TestEveryPlayerCharacterAnimation()
	{
		StartCoroutine("PlayerAnimTest");
	}

	class AnimTestObj
	{
		public string name;
		public string type;

		public AnimTestObj(string name, string type)
		{
			this.name = name;
			this.type = type;
		}
	}

	private IEnumerator PlayerAnimTest()
	{
		Debug.LogWarning("Disabled the ability to do anim tests for now");
		yield return null;
	}

	public void ShowDemoBuildPopup()
	{
		var p = PopupManager.Instance.SpawnSimpleGenPop("DEMO BUILD", "This functionality not available in the demo", true);
		p.AddButton("Confirm", PopupManager.Instance.ShutdownCurrentPop);
		p.Show();
	}

	public void ShowHideCharacterSystem()
	{
		// Opens gear for the first living party member with the whole party listed, in restrictive
		// mode while in a dungeon.
		GuildManager.Instance.GoToGearScreen(
			canvas: GameObject.FindGameObjectWithTag("Canvas").transform,
			character: PartyManager.Instance.GetCurrentAliveParty()[0],
			allCharacters: PartyManager.Instance.GetCurrentAliveParty(getAll: true),
			isRestrictiveMode: GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON,
			minMode: false
		);
	}

	public void ShowGuildManagement(string showScreen, BaseClass character = null)
	{
		// Any open storage screen is closed first so the two screens don't stack.
		var s = FindObjectOfType<GuildManagementStorageScreen>();

		// close the popup stuff first
		if (s != null)
		{
			Destroy(s.gameObject);
		}

		// Acts as a toggle: a null reference opens a new screen, otherwise the current one is
		// closed and the reference cleared.
		if (GuildManagementUiScreen == null)
		{
			GuildManagementUiScreen =
				Instantiate(GuildManagementPrefab, GameObject.FindGameObjectWithTag("UiBottom").transform)
					.GetComponent<GuildManagementDetails>();

			if (showScreen == "recruit")
			{
				GuildManagementUiScreen.SetAsRecruitMode();
			}

			// On the world map the living party is shown, elsewhere the full roster. With no
			// character given, the first entry of that list is selected.
			if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
			{
				GuildManagementUiScreen.SetCharacter(PartyManager.Instance.GetCurrentAliveParty(),
					character == null ? PartyManager.Instance.GetCurrentAliveParty()[0] : character);
			}
			else
			{
				GuildManagementUiScreen.SetCharacter(GuildManager.Instance.GetRoster(),
					character == null ? GuildManager.Instance.GetRoster()[0] : character);
			}

			FModSounds.Instance.PlayOneShot(FModEvents.ClickButton);
		}

		else
		{
			GuildManagementUiScreen.CloseButtonCallback();
			GuildManagementUiScreen = null;
		}
	}

	public void HideGuildManagement()
	{
		if (GuildManagementUiScreen != null)
		{
			GuildManagementUiScreen.CloseButtonCallback();
		}
	}

	/// <summary>
	/// Go to the enter dungeon screen flow
	/// </summary>
	public void StartEnterDungeonScreenFlow(string questNodeName, bool allowExit = true)
	{
		StartEnterDungeonScreenFlow(questNodeName, "", allowExit, false);
	}

	public void StartEnterDungeonScreenFlow( string questNodeName, string scriptToLoad, bool allowExit, bool skipScreen, string scoutingReport = "")
	{
		// These dungeon prep settings are static on PrepareForDungeonScreen. They are all set
		// here, before ShowEnterDungeonScreen creates the screen a frame later.
		PrepareForDungeonScreen.ScoutingReportOverride = scoutingReport;
		PrepareForDungeonScreen.QuestNodeName          = questNodeName;
		PrepareForDungeonScreen.EventToLoadName        = scriptToLoad;
		PartyManager.Instance.SetCurretlyActiveQuestWeOnPlaying(questNodeName, scriptToLoad);
		PrepareForDungeonScreen.AllowExit              = allowExit;
		ShowEnterDungeonScreen(true, skipScreen);
	}

	public void ShowEnterDungeonScreen(bool visible, bool skipScreen)
	{
		// The flag is cleared even when visible is false, in which case nothing else happens.
		PartyManager.Instance.ForceExitAfterCombat = false;

		if (visible)
		{
			StartCoroutine(_showEnterDungeonScreen(skipScreen));
		}
	}

	private IEnumerator _showEnterDungeonScreen(bool skipScreen)
	{
		// Waits one frame, so the screen is created on the frame after the flow starts.
		yield return null;
		var p = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/WorldMap/DungeonPrepScreens/PrepareForDungeonScreen.prefab", BundleEnum.Prefabs), GameObject.FindGameObjectWithTag("UiBottom").transform).GetComponent<PrepareForDungeonScreen>();

		// When skipScreen is set the screen's SkipScreen is called. Otherwise the party-selection
		// dialogue is triggered for the first roster member and played.
		if (skipScreen)
		{
			p.SkipScreen();
		}
		else
		{
			EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.SELECT_PARTY_SCREEN, GuildManager.Instance.GetRoster()[0]);
			DynamicDialogueManager.Instance.PlayDialogue();
		}
	}

	public void ShowHideGuildManagement()
	{
		// Allowed on the world map, while the dungeon map manager is idle, or inside a city.
		if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP || TioDungeons.Instance.MapManager.IsIdle || CityViewerController.Instance.IsInCity)
		{
			ShowGuildManagement("companyUpgrades");
		}
	}

	public void ShowHistory()
	{
		Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Guild/GuildHistoryNew.prefab"),
			GameObject.FindGameObjectWithTag("UiBottom").transform);
	}

	public void ShowStorage()
	{
		// Acts as a toggle: creates the storage screen when none exists, otherwise destroys the
		// existing one.
		var s = FindObjectOfType<GuildManagementStorageScreen>();

		if (s == null)
		{
			Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Guild/GuildStorageScreen.prefab"),
				GameObject.FindGameObjectWithTag("UiBottom").transform);
		}
		else
		{
			Destroy(s.gameObject);
		}
	}

	public void ShowRep()
	{
		Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Guild/GuildReputationScreen.prefab"), GameObject.FindGameObjectWithTag("UiBottom").transform);
	}

	public void ShowHideGuildManagementUpgradeScreen()
	{
		Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Guild/GuildPerkUpgradesScreen.prefab"),
			GameObject.FindGameObjectWithTag("UiBottom").transform);
	}

	public void ShowHideInventory()
	{
		// Opens when off the world map, or on it only while the dungeon map manager is idle.
		if (GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP || TioDungeons.Instance.MapManager.IsIdle)
		{
			GameObject.FindGameObjectWithTag("Party").GetComponent<PlayerInventory>().OpenInventory();
		}
	}

	public void ExitCurrentDungeon()
	{
		// Nothing is shown when the party can't run away.
		if (PartyManager.Instance.CanWeRunAway())
		{

			// The warning mentions loyalty only while combat is active.
			var message = CombatEngineTIO.Instance.IsCombatActive ? "Are you sure you want to flee from combat and leave the area? Fleeing combat will hurt your party's loyalty, you will lose any loot you've obtained so far, and your team will become fatigued from the escape." : "Are you sure you want to leave the area? You will lose any loot you've obtained so far and your team will become fatigued from the escape.";
			var p     = PopupManager.Instance.SpawnSimpleGenPop("Exit Area?", message, true);
			p.AddCancelButton();
			p.AddButton("Exit Area", () =>
			{
				// Combat state is read again when the button is clicked, so the state at that
				// moment decides whether the loyalty and item steps run.
				ForceExitDungeonAndLeaveLoot(CombatEngineTIO.Instance.IsCombatActive);
				p.Shutdown();
			});
			p.Show();
		}
	}

	public void ForceExitDungeonAndLeaveLoot(bool v)
	{
		// Only fleeing mid-combat costs 5 loyalty and empties the party inventory; a plain exit
		// skips both steps here.
		if (v)
		{
			QuestAndDialogueLoader.Instance.AdjustPartyLoyalty("-5");
			// Items are removed while looping over a copy of the list, so removing them from
			// InventoryItems doesn't disturb the loop.
			var allItems = new List<Item>(PartyManager.Instance.InventoryItems);
			for (int i = 0; i < allItems.Count; i++)
			{
				PartyManager.Instance.RemoveItemFromInventory(allItems[i], true);
			}
		}

		PartyManager.Instance.PrepareForEndOfDungeon();
		TioDungeons.Instance.ExitDungeon();
	}

	public void ShowHideMapView()
	{
		ShowDemoBuildPopup();
	}

	public void ShowHideQuestJournal(string questId = "")
	{
		ShowHideQuestJournal(false, questId);
	}

	public void ShowHideQuestJournal(bool closeWindow, string questId = "")
	{
		// Acts as a toggle: an open log is hidden and destroyed. Otherwise a new one opens, unless
		// closeWindow asks only to close.
		var screen = FindObjectOfType<QuestLogUi>();

		if (screen != null)
		{
			screen.ToggleVisibility();
			Destroy(screen.gameObject);
		}
		else
		{
			if (closeWindow) return;

			var o = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/QuestLog/QuestLog.prefab"),
				GameObject.FindGameObjectWithTag("UiBottom").transform);
			var log = o.GetComponent<QuestLogUi>();

			// An empty questId opens with no default quest; otherwise the active quest with that
			// node name is preselected.
			if (questId != "")
			{
				log.DefaultQuest = GuildManager.Instance.GetActiveQuestByNodeName(questId);
			}

			log.transform.localPosition = Vector3.zero;
			log.ToggleVisibility();
		}

		// Hints are refreshed after either opening or closing whenever the game is off the world
		// map.
		if (GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP)
		{
			TioDungeons.Instance.UpdateHints();
		}
	}

	public void ShowHideOptions()
	{
		ShowEscapeOptions();
	}

	/// <summary>
	/// numCallsToDelay counts skill calls still pending for mCurrentlyInUseSkill; the skill stays
	/// cached until the count returns to 0.
	/// </summary>
	int                 numCallsToDelay;
	BaseSkill           mCurrentlyInUseSkill;
	private bool        timeSlowedDown;


	public void DelaySkillCall(BaseSkill skill, string func, float delay = 0.1f)
	{
		// A second skill arriving while another still has pending calls is only logged, and the
		// new skill then replaces the cached one.
		if (mCurrentlyInUseSkill != null && skill != mCurrentlyInUseSkill)
		{
			Debug.LogError("We tried to invoke a method before the other is finished! Check in your skills class!");
		}

		mCurrentlyInUseSkill = skill;
		numCallsToDelay      += 1;
		// Each call starts its own wait, so two calls raise the count to 2 and the skill is
		// cleared only after both DoAnimation calls finish.
		StartCoroutine(DelaySkillWait());
	}

	IEnumerator DelaySkillWait()
	{
		// Waits for the camera zoom to end, then for the skill's animation pause to lift, checking
		// once per frame.
		var ef = CameraAnimManager.Instance.Effects;

		while (ef.IsZooming)
		{
			yield return null;
		}

		while (mCurrentlyInUseSkill.AnimationPaused)
		{
			yield return null;
		}



		DoAnimation();
	}

	/// <summary>
	/// SkillCallback1, DoAnimation, PrepareDamage and DoDebuffs share one pattern: forward to the
	/// cached skill, decrement the count, and drop the skill when the count reaches 0.
	/// </summary>
	private void SkillCallback1()
	{
		// clear out the cached skill if we are done calling all
		mCurrentlyInUseSkill.SkillCallback1();
		numCallsToDelay -= 1;

		if (numCallsToDelay == 0)
		{
			mCurrentlyInUseSkill = null;
		}
	}




	private void DoAnimation()
	{
		// clear out the cached skill if we are done calling all
		mCurrentlyInUseSkill.DoAnimation();
		numCallsToDelay -= 1;

		if (numCallsToDelay == 0)
		{
			mCurrentlyInUseSkill = null;
		}
	}


	private void PrepareDamage()
	{
		// clear out the cached skill if we are done calling all
		mCurrentlyInUseSkill.PrepareDamage();
		numCallsToDelay -= 1;

		if (numCallsToDelay == 0)
		{
			mCurrentlyInUseSkill = null;
		}
	}

	private void DoDebuffs()
	{
		// clear out the cached skill if we are done calling all
		mCurrentlyInUseSkill.DoDebuffs();
		numCallsToDelay -= 1;

		if (numCallsToDelay == 0)
		{
			mCurrentlyInUseSkill = null;
		}
	}

	public void HandleLog(string message, string stackTrace, LogType type)
	{
	}

	/// <summary>
	/// Audio pitch follows the time scale, so sound plays at a pitch that matches the game speed.
	/// </summary>
	public void SetTimeScale(float newTimescale)
	{

		Time.timeScale = newTimescale;
		FModSounds.Instance.SetPitch(newTimescale);
	}



	/// <summary>
	/// Lowers Time.timeScale by speedDownSpeed each frame until it reaches rate, holds it for
	/// timeSlowed seconds, then raises it by speedUpSpeed each frame back to exactly 1. With rate
	/// 0.2 and speedDownSpeed 0.4 the scale goes 1, 0.6, 0.2. The hold is measured with Time.time,
	/// which runs at the slowed scale, so 1 second at 0.2 lasts about 5 real seconds.
	/// </summary>
	public IEnumerator SlowTimeDown(float rate, float speedUpSpeed, float speedDownSpeed, float timeSlowed)
	{
		if (!timeSlowedDown)
		{
			bool slowingDown = true;

			while (true)
			{
				if (slowingDown)
				{
					Time.timeScale -= speedDownSpeed;

					if (Time.timeScale <= rate)
					{
						Time.timeScale = rate;
						slowingDown    = false;

						var curTime = Time.time;

						while (Time.time - curTime < timeSlowed)
						{
							// At a scale of 0 Time.time stops advancing. Instead, the thread
							// sleeps for timeSlowed real seconds and the scale is nudged up to
							// start the recovery.
							if (Time.timeScale <= 0f)
							{
								Thread.Sleep((int)(timeSlowed * 1000f));
								Time.timeScale += speedUpSpeed;
								break;
							}

							yield return null;
						}
					}
				}
				else
				{
					Time.timeScale += speedUpSpeed;

					if (Time.timeScale >= 1f)
					{
						Time.timeScale = 1f;
						break;
					}
				}

				yield return null;
			}
		}
	}

	public void UpdatePlaytime()
	{
		// A zero or negative mark means no start has been recorded yet, so elapsed time is counted
		// from now.
		if (TimeAtLastPlayTime <= 0)
		{
			TimeAtLastPlayTime = Time.realtimeSinceStartup;
		}

		// Adds the real time since the last call: a mark of 100 and a current time of 130 add 30
		// seconds, and the mark moves to 130.
		float secondsElapsed = Time.realtimeSinceStartup - TimeAtLastPlayTime;

		PlayTime           += secondsElapsed;
		TimeAtLastPlayTime =  Time.realtimeSinceStartup;
	}

	#region Save/Load
	public void SaveData(ES2Writer writer)
	{
		// Play time is brought up to date before writing, and LoadData reads the values back in
		// this same order.
		UpdatePlaytime();
		writer.Write(PlayTime);
		DifficultyOptions.SaveData(writer);
	}

	public void LoadData(ES2Reader reader)
	{
		PlayTime = reader.Read<float>();
		DifficultyOptions = new DifficultyOptions();
		DifficultyOptions.LoadData(reader);

		// Saves from builds before this content update get large fonts switched on.
		if (SaveLoad.Instance.CurSaveFileHeader.VersionNum < Boot.FriendsFoesContentUpdate605BuildNumber)
		{
			GlobalPrefabs.Instance.SystemOptions.UseLargeFonts = 1;

		}

		// Resets the mark so time spent before the load isn't added to the loaded play time.
		TimeAtLastPlayTime = Time.realtimeSinceStartup;
	}
	#endregion
}
