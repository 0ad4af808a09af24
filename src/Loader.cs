/*
 * Loads the game's asset bundles from the streaming assets folder into a shared static dictionary,
 * builds the main systems from one of them, starts the theme music and hands off to the main menu.
 * Every asset lookup here reads that dictionary, so the bundle load must finish first. The same
 * persistent component later loads the world map scene and, when IsNewGame is set, builds the
 * starting roster, quests and city state according to DifficultyOptionsSelected. It also runs the
 * restart flow, fades a full-screen canvas group through one shared tween, tweens a global camera
 * zoom and turns image files on disk into sprites.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using TIO.Quests;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class Loader : MonoBehaviour {
	/// <summary>
	/// Gets the built sprite plus the meta and objects arrays exactly as passed to
	/// LoadDynamicImage, either of which may be null.
	/// </summary>
	public delegate void LoadImageDoneCb (Sprite sprite, string[] meta, GameObject[] objects);
	public string Version = "";
	public string VersionExtra = "";
	/// <summary>
	/// Read by LoadScene to run the one-time new game setup; LoadScene clears it and
	/// WaitForUnloadBeforeLaunching sets it again.
	/// </summary>
	public bool IsNewGame = true;
	/// <summary>
	/// Set in Awake from whether the child named Steam is active, and gates the Steam query in
	/// IsOnSteamDeck.
	/// </summary>
	public bool IsSteamBuild;
	/// <summary>
	/// Checked at the end of every LoadScene run, new game or not, so while set it adds the
	/// campaign characters on each scene load.
	/// </summary>
	public bool DebugSkipPrologue;
	private static Loader _instance = null;

	/// <summary>
	/// Finds the Loader in the scene on first use and caches it; if none exists it returns null and
	/// searches again on the next call.
	/// </summary>
	public static Loader Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof (Loader)) as Loader;
			}
			return (_instance);
		}
	}

	public string GetVersionDisplay() {
		return "Version " + Version + VersionExtra;
	}
	
	/// <summary>
	/// Keeping this object across scene loads lets LoadScene and the restart coroutines keep
	/// running after the scene they started in is replaced. A child named Steam must exist, since
	/// its active state is read without a null check.
	/// </summary>
	public void Awake() {
		DontDestroyOnLoad (gameObject);
		if (VersionExtra != "") {
			// Any non-empty VersionExtra sends saves to a separate folder.
			SaveLoadManager.FILE_LOCATION = "testBranch_saves";
		}
		Debug.Log(Version + VersionExtra);
		IsSteamBuild = transform.Find("Steam").gameObject.activeSelf;
		Debug.Log("IsSteamBuild = " + IsSteamBuild.ToString());
	}

	

	/// <summary>
	/// Filled by _loadAssets, which keys each bundle by its position in BundleNames cast to
	/// BundleEnum, so the enum's numbers must follow that array: Global must be 2 for the main
	/// systems prefab and Videos 17 for LoadVideo.
	/// </summary>
	public static Dictionary<BundleEnum, AssetBundle> Bundles = new Dictionary<BundleEnum, AssetBundle>();
	/// <summary>
	/// Eighteen file names under the streaming assets folder, loaded in this order.
	/// </summary>
	private string[] BundleNames = new string[] { "main", "controllericons", "global", "art", "uiart", "art2", "anims", "characterclasses", "enemyclasses", "dungeons", "art3", "art4", "art5", "audio", "prefabs", "shaders", "oldart", "videos" }; 

	/// <summary>
	/// Multiplies the full-screen orthographic size; SetCameraZoomLevelGlobal changes it over half
	/// a second rather than at once.
	/// </summary>
	public float CameraZoomLevelGlobal = 1;

	public bool IsOnSteamDeck() {
		// The operators short-circuit, so the Steam API is queried only on a Steam build with
		// SteamManager initialized.
		return IsSteamBuild && SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck();
	}

	public void SetCameraZoomLevelGlobal(float f) {
		StartCoroutine(_setCameraZoom(f));
	}

	/// <summary>
	/// Writes the tween's value before each update, one step per frame, moving linearly from the
	/// current zoom to f over 0.5 seconds. A second call during a running tween starts another
	/// coroutine, and both write the field until they end.
	/// </summary>
	IEnumerator _setCameraZoom(float f) {
		TinyTween.FloatTween t = new TinyTween.FloatTween();
		t.Start(CameraZoomLevelGlobal, f, 0.5f, TinyTween.ScaleFuncs.Linear);
		while (t.State == TinyTween.TweenState.Running) {
			CameraZoomLevelGlobal = t.CurrentValue;
            t.Update(Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// With PixelArt at 0 and zoom 1 this gives 540 × 1.001 = 540.54; with any other PixelArt value
	/// it gives 540 × 0.75075 = 405.405, and both scale linearly with the zoom.
	/// </summary>
	public float GetFullScreenOrthoSize() {
		float pixelArtMod = GlobalPrefabs.Instance.SystemOptions.PixelArt == 0 ? 1 : 0.75f;
		return 540 * (1.001f * pixelArtMod) * CameraZoomLevelGlobal;
	}

	public void LoadAllAssets() {
		StartCoroutine(_loadAssets());
	}

	/// <summary>
	/// Loads the bundles one after another across frames, then builds the main systems, which needs
	/// the global bundle, and only then marks loading finished and opens the main menu.
	/// </summary>
	public IEnumerator _loadAssets() {
		IsFinishedLoading = false;
		// A non-empty dictionary means bundles are already loaded; they and every object loaded
		// from them are unloaded before loading again.
		if (Bundles.Keys.Count > 0) {
			Debug.LogError("loading bundles error");
			foreach (var b in Bundles) {
				b.Value.Unload(true);
			}
			AssetBundle.UnloadAllAssetBundles(true);
			Bundles = new Dictionary<BundleEnum, AssetBundle>(); // won't work if reference to this are cached!
		}

		yield return null;

		int bNum = 0;
		foreach (string bundle in BundleNames) {
			yield return new WaitForEndOfFrame();
			// Polls the async load once per end of frame; a load that fails stores null for that
			// key.
			AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, bundle));
			while (!bundleRequest.isDone) {
				yield return new WaitForEndOfFrame();
			}
			Bundles[(BundleEnum) bNum] = bundleRequest.assetBundle;
			bNum++;
			yield return null;
		}

		Instantiate(LoadAsset("Prefabs/CodeObjects/MainSystems.prefab", BundleEnum.Global), Vector3.zero, Quaternion.identity);

		yield return null;

		FModSounds.Instance.PlayMusic(FModEvents.TheIronOathTheme);

		// Set false at the start of this coroutine and true here, after the main systems exist.
		IsFinishedLoading = true;
		GlobalPrefabs.Instance.PlayLoadingAnim = false;

		GameSceneManager.Instance.LoadMainMenu();
	}

	MainMenu MainMenu;

	/// <summary>
	/// Stops the music and fades to black; once the fade ends, the scene becomes Empty, the
	/// Global-tagged object is destroyed and the screen fades back in. RelaunchDemoReadyToGo starts
	/// the game again afterwards.
	/// </summary>
	public void RelaunchDemo() {
		FModSounds.Instance.StopMusic();

		FadeOut(_ReadyToRestart);
	}

	void _ReadyToRestart() {
		SceneManager.LoadScene("Empty");
		Boot.IsShuttingDown = true;
		DestroyImmediate(GameObject.FindGameObjectWithTag("Global"));
		
		FadeIn(null);
	}

	/// <summary>
	/// Fades out, waits until no Global-tagged object remains, waits one more second, reinitialises
	/// state and then loads the world map as a new game.
	/// </summary>
	public void RelaunchDemoReadyToGo() {
		FadeOut(_DoTheStartFlowNow);
	}

	void _DoTheStartFlowNow() {
		StartCoroutine (WaitForUnloadBeforeLaunching());
	}

	IEnumerator WaitForUnloadBeforeLaunching() {
		// Checked once per frame; the wait has no end while a Global-tagged object stays.
		while (GameObject.FindGameObjectWithTag("Global") != null) {
			yield return null;
		}
		yield return new WaitForSeconds(1);

		SystemsManager.Instance.StateManager.InitializeState();

		yield return new WaitForEndOfFrame();

		// Set just before FinishedLoading so LoadScene runs the new game setup.
		IsNewGame = true;
		FinishedLoading();
	}

	public DifficultyOptions DifficultyOptionsSelected;

	public bool DoingIntroLoadingFlow = false;
	/// <summary>
	/// IsNewGame at the time LoadScene reaches its check decides whether the new game setup runs.
	/// </summary>
	public void FinishedLoading () {
		StartCoroutine(LoadScene("WorldMap"));
	}

	/// <summary>
	/// Written only by LoadScene, true from its start until its last line.
	/// </summary>
	bool IsLoadingScene = false;
	public bool IsFinishedLoading = false;

	public GameObject LoadAsset(string loc) {
		// Defaults to the prefabs bundle.
		return LoadAsset (loc, BundleEnum.Prefabs);
	}

	/// <summary>
	/// Paths are lowercased and prefixed, so Prefabs/CodeObjects/MainSystems.prefab becomes
	/// assets/bundledassets/prefabs/codeobjects/mainsystems.prefab. The dictionary indexer throws
	/// if the bundle is not loaded yet, and Unity returns null when the path is missing.
	/// </summary>
	public GameObject LoadAsset(string loc, BundleEnum bundle) {
		return Bundles[bundle].LoadAsset<GameObject> ("assets/bundledassets/" + loc.ToLowerInvariant ());
	}

	/// <summary>
	/// Same path rule as LoadAsset, always in the videos bundle.
	/// </summary>
	public VideoClip LoadVideo(string loc) {
		return Bundles[BundleEnum.Videos].LoadAsset<VideoClip> ("assets/bundledassets/" + loc.ToLowerInvariant ());
	}

	/// <summary>
	/// Untyped form, for assets that are not GameObjects.
	/// </summary>
	public UnityEngine.Object LoadObjectAsset(string loc, BundleEnum bundle) {
		return Bundles[bundle].LoadAsset ("assets/bundledassets/" + loc.ToLowerInvariant ());
	}

	public Sprite LoadSpriteAsset (string loc, BundleEnum bundle) {
		return Bundles[bundle].LoadAsset<Sprite> ("assets/bundledassets/" + loc.ToLowerInvariant ());
	}

	/// <summary>
	/// Returns every sprite in the controller icon bundle rather than one looked up by path.
	/// </summary>
	public Sprite[] LoadAllControllerIcons () {
		return Bundles[BundleEnum.ControllerIcons].LoadAllAssets<Sprite> ();
	}

	/// <summary>
	/// Draws count distinct classes from indices 0 to 6 without repeats, so count must be 7 or less or
	/// Range returns 0 on an empty list. Case 7 is never drawn because 7 is not in the list.
	/// </summary>
	public void AddRandomCharacters(int count) {
		// Euric is always added first and joins the party; the randomly drawn classes only become
		// recruits, outside the party.
		_AddEuric();
		List<int> l = new List<int>() {0,1,2,3,4,5,6};
		
		List<PlayerBaseClass> classes = new List<PlayerBaseClass>();
		for (int i = 0; i < count; i++) {
			// Draws without repeats: with l = {0..6}, index 2 yields class 2 and removes it,
			// leaving six values for the next draw.
			int index = UnityEngine.Random.Range(0, l.Count);
			int j = l[index];
			l.RemoveAt(index);
			switch(j) {
				case 0: classes.Add(new Guardian()); break;
				case 1: classes.Add(new Stormcaller()); break;
				case 2: classes.Add(new Pugilist()); break;
				case 3: classes.Add(new Huntress()); break;
				case 4: classes.Add(new Icebinder()); break;
				case 5: classes.Add(new Balladeer()); break;
				case 6: classes.Add(new Valkyrie()); break;
				case 7: classes.Add(new Pyrolancer()); break;
			}
		}
		int n = 0;
		foreach(PlayerBaseClass c in classes) {
			c.Init (false, "", "");
			// The first contract argument is a whole number from 8 to 14, since the integer
			// Random.Range excludes its upper bound.
			CharacterContract cc = new CharacterContract(UnityEngine.Random.Range(8, 15), CharacterContract.CalculateBaseSalary(c), WorldInfo.Instance.CurrentDaySinceStartOfTime, 0);
			GuildManager.Instance.AddNewRecruit(c, cc);

			WeaponEquipment w = DynamicDataManager.Instance.LootManager.GetWeaponForClass(c.ClassName, RarityTier.Common);
			GuildManager.Instance.AddItemToGuildInventory(w);
			c.EquipItem(w);

			// Stormcaller, Huntress, Icebinder and Balladeer get light armor and every other drawn
			// class medium, matched by class name string.
			ArmorTypeEnum armorType = c.ClassName == "Stormcaller" || c.ClassName == "Huntress" || c.ClassName == "Icebinder" || c.ClassName == "Balladeer" ? ArmorTypeEnum.light : ArmorTypeEnum.medium;
			ArmorEquipment a = DynamicDataManager.Instance.LootManager.GetArmorForClass(armorType, RarityTier.Common);
			GuildManager.Instance.AddItemToGuildInventory(a);
			c.EquipItem(a);
			n++;
		}

		_AddCampaignNPCs();
	}

	/// <summary>
	/// Builds the fixed lead character: a Pyrolancer with three forced skills, its generated traits
	/// replaced by three set ones, rare gear, the special id mainChar0, three forced level-ups and
	/// an ownership contract with no cut of profits.
	/// </summary>
	void _AddEuric() {
		PlayerBaseClass p = new Pyrolancer();
		p.ForceRequiredSkillsAtCreation(new List<string>() {"ReturnToCinder", "InfernalPillar", "BlazingLance"});
		p.Init(false, "Euric", "Redwater", 27);
		List<CharacterTraitObject> traits = p.GetTraits();
		for(int i = 0; i < traits.Count; i++) { p.RemoveTrait(traits[i]); }
		p.AddTrait(CharacterTrait.Dutiful);
		p.AddTrait(CharacterTrait.Fortitude);
		p.AddTrait(CharacterTrait.Honorable);
		
		// The day argument falls 1101 to 1190 days before today, because Random.Range(10, 100)
		// returns 10 to 99 and is added to minus 1200.
		CharacterContract cc = new CharacterContract(-1, 0, WorldInfo.Instance.CurrentDaySinceStartOfTime - 1200 + UnityEngine.Random.Range(10, 100), 0);
		GuildManager.Instance.AddNewRecruit(p, cc);
		PartyManager.Instance.AddPartyMember(p);

		WeaponEquipment w = DynamicDataManager.Instance.LootManager.GetWeaponForClass(p.ClassName, RarityTier.Rare);
		GuildManager.Instance.AddItemToGuildInventory(w);
		p.EquipItem(w);

		ArmorEquipment a = DynamicDataManager.Instance.LootManager.GetArmorForClass(ArmorTypeEnum.medium, RarityTier.Rare);
		GuildManager.Instance.AddItemToGuildInventory(a);
		p.EquipItem(a);

		// The SkipPrologue branch of LoadScene checks this id to leave this character out of its
		// extra level-up.
		p.SpecialId.Add("mainChar0");

		p.ForceLevelUp(true);
		p.ForceLevelUp(true);
		p.ForceLevelUp(true);

		OwnershipContract oc = new OwnershipContract();
		oc.Character = p;
		oc.CutOfProfits = 0;
		GuildManager.Instance.OwnershipContracts.Add(oc);
	}

	/// <summary>
	/// Adds Euric and then a Guardian, Stormcaller and Pugilist, each with forced skills, set
	/// traits and common gear, all joining the party; their contracts' first arguments are 12, 8
	/// and 4.
	/// </summary>
	public void AddCampaignCharacters() {
		_AddEuric();
		
		PlayerBaseClass p = new Guardian();
		p.ForceRequiredSkillsAtCreation(new List<string>() {"Dawn", "BlindingStrike"});
		p.Init(false, "", "");
		List<CharacterTraitObject> traits = p.GetTraits();
		for(int i = 0; i < traits.Count; i++) { p.RemoveTrait(traits[i]); }
		p.AddTrait(CharacterTrait.Merciful);
		p.AddTrait(CharacterTrait.Lifer);
		p.AddTrait(CharacterTrait.Headstrong);
		CharacterContract cc = new CharacterContract(12, CharacterContract.CalculateBaseSalary(p), WorldInfo.Instance.CurrentDaySinceStartOfTime, 0);
		GuildManager.Instance.AddNewRecruit(p, cc);
		PartyManager.Instance.AddPartyMember(p);

		WeaponEquipment w = DynamicDataManager.Instance.LootManager.GetWeaponForClass(p.ClassName, RarityTier.Common);
		GuildManager.Instance.AddItemToGuildInventory(w);
		p.EquipItem(w);

		ArmorEquipment a = DynamicDataManager.Instance.LootManager.GetArmorForClass(ArmorTypeEnum.medium, RarityTier.Common);
		GuildManager.Instance.AddItemToGuildInventory(a);
		p.EquipItem(a);

		p = new Stormcaller();
		p.ForceRequiredSkillsAtCreation(new List<string>() {"Conduit", "ArcLightning"});
		p.Init(false, "", "");
		traits = p.GetTraits();
		for(int i = 0; i < traits.Count; i++) { p.RemoveTrait(traits[i]); }
		p.AddTrait(CharacterTrait.KeenEye);
		p.AddTrait(CharacterTrait.Claustrophobic);
		p.AddTrait(CharacterTrait.Rash);
		cc = new CharacterContract(8, CharacterContract.CalculateBaseSalary(p), WorldInfo.Instance.CurrentDaySinceStartOfTime, 0);
		GuildManager.Instance.AddNewRecruit(p, cc);
		PartyManager.Instance.AddPartyMember(p);

		w = DynamicDataManager.Instance.LootManager.GetWeaponForClass(p.ClassName, RarityTier.Common);
		GuildManager.Instance.AddItemToGuildInventory(w);
		p.EquipItem(w);

		a = DynamicDataManager.Instance.LootManager.GetArmorForClass(ArmorTypeEnum.medium, RarityTier.Common);
		GuildManager.Instance.AddItemToGuildInventory(a);
		p.EquipItem(a);

		p = new Pugilist();
		p.ForceRequiredSkillsAtCreation(new List<string>() {"CrescentWave", "FistsOfFury"});
		p.Init(false, "", "");
		// The Pugilist's salary is calculated and it joins the roster before its traits are
		// replaced, while the Guardian and Stormcaller have theirs replaced first.
		cc = new CharacterContract(4, CharacterContract.CalculateBaseSalary(p), WorldInfo.Instance.CurrentDaySinceStartOfTime, 0);
		GuildManager.Instance.AddNewRecruit(p, cc);
		PartyManager.Instance.AddPartyMember(p);
		traits = p.GetTraits();
		for(int i = 0; i < traits.Count; i++) { p.RemoveTrait(traits[i]); }
		p.AddTrait(CharacterTrait.Brave);
		p.AddTrait(CharacterTrait.Reckless);
		p.AddTrait(CharacterTrait.Coordinated);

		w = DynamicDataManager.Instance.LootManager.GetWeaponForClass(p.ClassName, RarityTier.Common);
		GuildManager.Instance.AddItemToGuildInventory(w);
		p.EquipItem(w);

		// The Pugilist gets light armor; the Guardian and Stormcaller here get medium.
		a = DynamicDataManager.Instance.LootManager.GetArmorForClass(ArmorTypeEnum.light, RarityTier.Common);
		GuildManager.Instance.AddItemToGuildInventory(a);
		p.EquipItem(a);

		_AddCampaignNPCs();
	}

	/// <summary>
	/// Registers eight global event NPCs with the scripted dialogue manager, then adjusts city
	/// reputations and updates playtime.
	/// </summary>
	private void _AddCampaignNPCs() {
		EventNpcData npc = new EventNpcData("mainChar1", "Vahn", "Brimsyg", "CampaignExtra1");
		ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(npc);
		npc = new EventNpcData("CompanyAdvisor", "Alaric", "Stalsen", "CompanyAdvisor");
		ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(npc);
		npc = new EventNpcData("CompanyMerchant", "Caldwin", "", "Caldwin");
		ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(npc);



		npc = new EventNpcData("mainAnt0", "Torin", "Bloodhand", "Antagonist0");
		ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(npc);
		npc = new EventNpcData("mainAnt1", "Daemond", "Jalto", "Antagonist1");
		ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(npc);
		npc = new EventNpcData("mainAnt2", "Innos", "Shull", "Antagonist2");
		ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(npc);
		npc = new EventNpcData("mainAnt3", "Nyra", "Dioson", "Antagonist3");
		ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(npc);
		npc = new EventNpcData("Gedrick", "Gedrick", "Worsen", "");
		ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(npc);

		// Each city's ruler and citizen reputation of the guild shift by an integer from -20 to
		// 19; andilon is then set to 40 and 15 outright, overwriting its random shift.
		foreach (CityDetails c in RealmSimManager.Instance.GetCities()) {
            c.Ruler.GuildReputation.ModifyReputation(Random.Range(-20, 20));
			c.CitizenReputationOfGuild.ModifyReputation(Random.Range(-20, 20));
        }
		RealmSimManager.Instance.GetCityDetails("andilon").CitizenReputationOfGuild.SetReputation(40);
		RealmSimManager.Instance.GetCityDetails("andilon").Ruler.GuildReputation.SetReputation(15);

		SystemsManager.Instance.UpdatePlaytime();
	}

	// Load Scene is in here so that the scene isn't changed in the middle of things
	IEnumerator LoadScene (string sceneName) {
		IsLoadingScene = true;
		Debug.LogWarning("Load Scene " + sceneName + " " + Time.time);

		yield return new WaitForEndOfFrame();

		AsyncOperation operation = SceneManager.LoadSceneAsync (sceneName);
		// With activation held back, Unity stops progress at 0.9; activation is allowed then, and
		// isDone turns true only after the new scene is active.
		operation.allowSceneActivation = false;

		while (!operation.isDone) {
			if (operation.progress >= 0.9f) {
				operation.allowSceneActivation = true;
			}
			yield return null;
		}

		// Waits for the quest and dialogue loader, the dynamic data and the realm world to all
		// report loaded; the loop has no timeout.
		while (!QuestAndDialogueLoader.IS_FULLY_LOADED || !DynamicDataManager.Instance.FinishedLoading || !RealmSimManager.Instance.WorldFinishedLoading) {
			yield return null;
		}

		if(IsNewGame) {
			// If it is a new game a lot of things have to happen first, before I can continue onto my next checks
			while (WorldInfo.Instance.PlayerMapIconTransform == null) {
				yield return new WaitForEndOfFrame();
			}
			// Hides codex entries for each EnemyIds value from NONE while its integer value is
			// below 103.
			for (EnemyIds id = EnemyIds.NONE; (int)id < 103; id++) {
				CodexDatabase.Instance.SetEntryVisible(id.ToString(), false, true);
			}
			

			SaveLoadManager.Instance.SaveId = ShortGuid.NewGuid();
			// The branches below read DifficultyOptionsSelected without this null check, so a new
			// game needs it set.
			if (DifficultyOptionsSelected != null) {
				SystemsManager.Instance.SetDifficultyOptions(DifficultyOptionsSelected);
			}

			Debug.LogWarning("Finished quest data " + Time.time);
			// Cleared before branching, so the Dungeon load started in the last branch skips this
			// block.
			IsNewGame = false;

			// Now it's time to branch off depending on the difficulty settings chosen
			if(DifficultyOptionsSelected.SkipTutorial) { // This sets up EVERYTHING up to the first battle.
				// The random roster here is three drawn classes plus Euric; the campaign roster is
				// four fixed characters.
				if (DifficultyOptionsSelected.RandomizeStartingCharacters) {
					AddRandomCharacters(3);
				} else {
					AddCampaignCharacters();
				}
				Quest q = QuestEngine.Instance.GetQuestByNodeName("Quest.CampaignPrologue");
				// The prologue quest gets a single NONE dungeon qualifier, then is made active
				// with its first objective marked a success and its state set to complete but
				// still active.
				q.FindDungeonQualifiers = new List<FindDungeonLocation>();
				q.FindDungeonQualifiers.Add(FindDungeonLocation.NONE);

				GuildManager.Instance.AddActiveQuest(QuestEngine.Instance.GetQuestByNodeName("Quest.CampaignPrologue").ID);
				CachedQuest cq = GuildManager.Instance.GetActiveOrFinishedQuestByNodeName("Quest.CampaignPrologue");
				cq.HasLocation = true;
				cq.Objectives[0].Status = QuestObjectiveStatus.SUCCESS;
				cq.MarkObjectiveComplete();
				cq.CurrentQuestState = QuestState.COMPLETE_BUT_STILL_ACTIVE;

				QuestAndDialogueLoader.Instance.NewGameIntroFinishedLoading();

				foreach(BaseClass uc in GuildManager.Instance.GetRoster()) {
					// Every roster member gains 240 XP.
					uc.AddXp(240, true);
				}
			} else if (DifficultyOptionsSelected.SkipPrologue) { // This sets up EVERYTHING up to questing & preplanning, skips tutorial and the caravan walk
				if (DifficultyOptionsSelected.RandomizeStartingCharacters) {
					// Four drawn classes plus Euric here, while the campaign roster also gets a
					// Valkyrie added through ForceAddClass.
					AddRandomCharacters(4);
				} else {
					AddCampaignCharacters();
					QuestAndDialogueLoader.Instance.ForceAddClass("Valkyrie", 1);
				}
				Vector3 citL = RealmSimManager.Instance.GetCityDetails("andilon").stageObject.transform.position;
				// Moves the guild to andilon's x and y, keeping its own z, and puts the map icon
				// there.
				GuildManager.Instance.GuildWorldMapLocation = new Vector3(citL.x, citL.y, GuildManager.Instance.GuildWorldMapLocation.z);
				WorldInfo.Instance.PlayerMapIconTransform.position = GuildManager.Instance.GuildWorldMapLocation;

				ScriptedDialogueSceneManager.Instance.ShowScriptedEvent("SE.PathOfVengenceSetup");
				QuestAndDialogueLoader.Instance.NewGameIntroFinishedLoading();

				RealmSimManager.Instance.RepopulateRepeatableQuestInHubs(true, false);

				foreach(BaseClass uc in GuildManager.Instance.GetRoster()) {
					if(!uc.SpecialId.Contains("mainChar0")) {
						(uc as PlayerBaseClass).ForceLevelUp(true);
					}
				}

			} else { // This is the FIRST.battle, skips auto-battle tutorial, preplanner walk, and goes straight to FIRST.Battle
				AddCampaignCharacters();
				
				GuildManager.Instance.AddActiveQuest(QuestEngine.Instance.GetQuestByNodeName("Quest.CampaignPrologue").ID);
				// The prologue becomes both the active quest and the one the party plays, before
				// its cached data is read for dungeon mods below.
				PartyManager.Instance.SetCurretlyActiveQuestWeOnPlaying(QuestEngine.Instance.GetQuestByNodeName("Quest.CampaignPrologue").NodeName, "");
				PartyManager.Instance.AddItemToInventory(DynamicDataManager.Instance.LootManager.GetCopyOfItem("tio_smallHealthPotion"), true);
				// Besides one small health potion, each equipped item of every party member is
				// added to the party inventory.
				foreach(BaseClass uc in PartyManager.Instance.GetCurrentParty()) {
					foreach(Item i in uc.GetEquippedItems()) {
						PartyManager.Instance.AddItemToInventory(i, false);
					}
				}
				// Copies the list, so later changes to the party's mods leave the quest's list
				// alone.
				PartyManager.Instance.DungeonMods = new List<DungeonModsEnum>(PartyManager.Instance.CurrentCachedQuest.DungeonMods);
				// Starts a second LoadScene for the dungeon that runs alongside this one;
				// IsNewGame is already false, so it skips the new game setup.
				StartCoroutine (LoadScene("Dungeon"));
			}

			// Restocks every city after whichever branch ran.
			foreach (CityDetails cdl in RealmSimManager.Instance.GetCities()) {
				cdl.RepopulateItemsInStock();
			}
			yield return new WaitForEndOfFrame();
		} 

		// Runs on any scene load while the flag is set, with default difficulty options and a
		// randomly picked sigil and flag background.
		if (DebugSkipPrologue) {
			SaveLoadManager.Instance.SaveId = ShortGuid.NewGuid();
			SystemsManager.Instance.SetDifficultyOptions(new DifficultyOptions());
			AddCampaignCharacters();
			// Integer Random.Range(0, Count) gives a valid index as long as the list has at least
			// one entry.
			SystemsManager.Instance.DifficultyOptions.SigilId = GlobalPrefabs.Instance.CompanySigilList[Random.Range(0, GlobalPrefabs.Instance.CompanySigilList.Count)].Name;
			SystemsManager.Instance.DifficultyOptions.FlagBGId = GlobalPrefabs.Instance.CompanyFlagBGList[Random.Range(0, GlobalPrefabs.Instance.CompanyFlagBGList.Count)].Name;
			GuildManager.Instance.UpdateCompanyFlag();
			ScriptedDialogueSceneManager.Instance.ShowScriptedEvent("SE.PathOfVengenceSetup");
		}

		
		
		Debug.Log("Finished Loading Scene " + sceneName + " " + Time.time);
		IsLoadingScene = false;
	}

	/// <summary>
	/// The overloads differ only in meta and objects, which reach the callback unchanged.
	/// </summary>
	public void LoadDynamicImage(string file, LoadImageDoneCb cb) {
		LoadDynamicImage(file, cb, null, null);
	}

	public void LoadDynamicImage(string file, LoadImageDoneCb cb, string[] meta) {
		StartCoroutine(_loadDynamicImage(file, cb, meta, null));
	}

	public void LoadDynamicImage(string file, LoadImageDoneCb cb, string[] meta, GameObject[] objects) {
		StartCoroutine(_loadDynamicImage(file, cb, meta, objects));
	}

	/// <summary>
	/// Reads and decodes the whole file before the first yield, so the callback runs during the
	/// LoadDynamicImage call itself; a missing file throws there and the callback never runs.
	/// </summary>
	IEnumerator _loadDynamicImage(string file, LoadImageDoneCb cb, string[] meta, GameObject[] objects) {
		Sprite spr = null;
		byte[] b = File.ReadAllBytes (file);
		// The 2 by 2 size is replaced by the image's own size when LoadImage decodes it; point
		// filtering keeps pixels sharp and the zero pivot puts the sprite's origin at its
		// bottom-left corner.
		Texture2D t = new Texture2D (2, 2);
		t.LoadImage (b);
		t.filterMode = FilterMode.Point;
		spr = Sprite.Create (t, new Rect (0, 0, t.width, t.height), Vector2.zero);
		cb(spr, meta, objects);

		yield return null;
	}

	/// <summary>
	/// Shared by every fade in and out; each fade stops it before starting it again.
	/// </summary>
	TinyTween.FloatTween FaderTransitionTween = new TinyTween.FloatTween();
	/// <summary>
	/// Assigned in the inspector; its object also needs an Image, whose color each fade sets.
	/// </summary>
	[SerializeField] CanvasGroup Fader;
	public delegate void OnFadeComplete();

	/// <summary>
	/// Defaults: 0.75 seconds, no delay, black.
	/// </summary>
	public void FadeOut(OnFadeComplete callback) {
		FadeOut(callback, 0.75f, Color.black);
	}
	public void FadeOut(OnFadeComplete callback, float time, Color color) {
		Fader.GetComponent<Image>().color = color;
		StartCoroutine(_fadeOut(callback, time, 0));
	}
	public void FadeOut(OnFadeComplete callback, float time, float delay) {
		FadeOut(callback, time, delay, Color.black);
	}
	public void FadeOut(OnFadeComplete callback, float time, float delay, Color color) {
		Fader.GetComponent<Image>().color = color;
		StartCoroutine(_fadeOut(callback, time, delay));
	}

	public void FadeIn() {
		FadeIn(null);
	}
	public void FadeIn(OnFadeComplete callback) {
		FadeIn(callback, 0.75f, 0, Color.black);
	}
	public void FadeIn(OnFadeComplete callback, float time) {
		FadeIn(callback, time, 0, Color.black);
	}
	public void FadeIn(OnFadeComplete callback, float time, float delay) {
		FadeIn(callback, time, delay, Color.black);
	}
	public void FadeIn(OnFadeComplete callback, float time, float delay, Color color) {
		Fader.GetComponent<Image>().color = color;
		StartCoroutine(_fadeIn(callback, time, delay));
	}

	/// <summary>
	/// Exact compare; a completed fade out sets alpha to exactly 1.
	/// </summary>
	public bool IsScreenFadedOut { get { return Fader.alpha == 1; } }

	/// <summary>
	/// After the optional delay, blocks input, waits a frame and tweens alpha from its current
	/// value to 1, then pins it at 1. During the intro loading flow alpha is left as it is and the
	/// callback runs at once; input stays blocked after either path.
	/// </summary>
	IEnumerator _fadeOut(OnFadeComplete callback, float time, float delay = 0) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		Fader.blocksRaycasts = true;
		FaderTransitionTween.Stop();
		if (!DoingIntroLoadingFlow) {
			yield return null;
			FaderTransitionTween.Start(Fader.alpha, 1, time, TinyTween.ScaleFuncs.Linear);
			while (FaderTransitionTween.State == TinyTween.TweenState.Running) {
				FaderTransitionTween.Update(Time.deltaTime);
				Fader.alpha = FaderTransitionTween.CurrentValue;
				yield return null;
			}
			Fader.alpha = 1;
		}
		if (callback != null) callback();
	}

	/// <summary>
	/// Jumps straight to opaque and blocks input during the delay, then unblocks input before the
	/// tween to 0 starts. During the intro loading flow alpha stays at 1 while input is unblocked,
	/// and the callback runs at once.
	/// </summary>
	IEnumerator _fadeIn(OnFadeComplete callback, float time, float delay) {
		Fader.blocksRaycasts = true;
		Fader.alpha = 1;
		FaderTransitionTween.Stop();

		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}

		Fader.blocksRaycasts = false;
		if (!DoingIntroLoadingFlow) {
			FaderTransitionTween.Start(Fader.alpha, 0, time, TinyTween.ScaleFuncs.Linear);
			while (FaderTransitionTween.State == TinyTween.TweenState.Running) {
				FaderTransitionTween.Update(Time.deltaTime);
				Fader.alpha = FaderTransitionTween.CurrentValue;
				yield return null;
			}
			Fader.alpha = 0;
		}

		if (callback != null) callback();
	}
}
