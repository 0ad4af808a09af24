// The start's piece for the front end: the main menu, the new-company screen, saving and loading, game over.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Program
{
	/// <summary>
	/// Builds the front end's screens, pop-ups and scenes in code. RegisterFrontEnd pairs each
	/// prefab path or scene name with a factory method of this class. Each factory adds the game's
	/// component to a new root, creates named children under it and binds their clicks to that
	/// component's handlers. The options screen and options menu are registered under shared path
	/// constants, and the global managers' factory and the main menu load those same strings back
	/// through Loader.Instance.LoadAsset. The helpers TextPanel, Selector, Popup, PopupList and
	/// Rect give several factories the same child layout.
	/// </summary>
	static void RegisterFrontEnd()
	{
		EngineHost.RegisterPrefab("Prefabs/UI/Screens/DifficultyOptionsScreen.prefab", DifficultyOptionsScreen);
		// The three generic pop-up paths share one builder and differ only in the root's name and
		// the IsSimplePop flag; only SimplePopup passes true.
		EngineHost.RegisterPrefab("Prefabs/UI/Popup/Popup.prefab", () => Popup<GenPop>("Popup", false));
		EngineHost.RegisterPrefab("Prefabs/UI/Popup/PopupWithHeader.prefab", () => Popup<GenPop>("PopupWithHeader", false));
		EngineHost.RegisterPrefab("Prefabs/UI/Popup/SimplePopup.prefab", () => Popup<GenPop>("SimplePopup", true));
		// The save/load pop-up is the generic pop-up built with SavePop, plus the input container
		// that SavePopup adds.
		EngineHost.RegisterPrefab("Prefabs/UI/Popup/PopupSaveLoad.prefab", SavePopup);
		EngineHost.RegisterPrefab("Prefabs/UI/Popup/PopupButton.prefab", PopupButton);
		EngineHost.RegisterPrefab("Prefabs/UI/Guild/SaveLoadListItem.prefab", SaveLoadListItem);
		EngineHost.RegisterPrefab("Prefabs/UI/Screens/Credits.prefab", CreditsScreen);
		// Registered through constants because the GlobalPrefab factory and MainMenuScene load
		// these paths again by the same strings; the registration and the loads must keep
		// matching.
		EngineHost.RegisterPrefab(OptionsScreenPath, OptionsScreen);
		EngineHost.RegisterPrefab(OptionsMenuPath, OptionsMenu);
		// The game's managers hold the pause menu and the settings screen as their prefabs.
		EngineHost.RegisterPrefab(GlobalPrefab, () =>
		{
			// Global() supplies the managers' object, which must carry a SystemsManager for the
			// two assignments below.
			GameObject global = Global();
			SystemsManager systems = global.GetComponent<SystemsManager>();
			// Both loads use the path constants registered a few lines above in this method.
			systems.OptionsMenuPrefab = Loader.Instance.LoadAsset(OptionsMenuPath);
			systems.SettingsScreenPrefab = Loader.Instance.LoadAsset(OptionsScreenPath);
			return global;
		});
		// Scene methods return nothing: each builds its objects directly into the scene being set
		// up.
		EngineHost.RegisterScene("MainMenu", MainMenuScene);
		EngineHost.RegisterScene("SaveLoad", SaveLoadScene);
		EngineHost.RegisterScene("GameOver", GameOverScene);
	}

	/// <summary>
	/// Builds the main menu scene: a camera, a canvas tagged "Canvas", and the MainMenu component.
	/// Every button is found under the menu's transform by child name and bound to a MainMenu
	/// handler, then the intro text, the credits, roadmap and patch-notes panels and the options
	/// screen prefab are placed in its fields.
	/// </summary>
	static void MainMenuScene()
	{
		Camera();
		Make<Canvas>(null, "Canvas").tag = "Canvas";
		MainMenu menu = Make<MainMenu>(null, "Mainmenu");
		Transform t = menu.transform;
		// OnClick takes the parent transform, the button's child name and a lambda that receives
		// the MainMenu component.
		OnClick<MainMenu>(t, "NewBtn", m => m.StartNewGameFlow());
		OnClick<MainMenu>(t, "ContinueBtn", m => m.OnContinue());
		OnClick<MainMenu>(t, "LoadBtn", m => m.LoadFile());
		OnClick<MainMenu>(t, "SettingsBtn", m => m.OnSettings());
		OnClick<MainMenu>(t, "CreditsBtn", m => m.OnCredits());
		OnClick<MainMenu>(t, "QuitBtn", m => m.OnQuit());
		OnClick<MainMenu>(t, "RoadmapBtn", m => m.OnRoadmap());
		OnClick<MainMenu>(t, "SkipPrologueBtn", m => m.SkipPrologueButton());
		OnClick<MainMenu>(t, "PatchNotesBtn", m => m.OnPatchNotes());
		OnClick<MainMenu>(t, "WishlistBtn", m => m.OnWishlist());
		OnClick<MainMenu>(t, "DiscordBtn", m => m.OnDiscord());
		OnClick<MainMenu>(t, "FeatureRequestBtn", m => m.OnFeatureRequest());
		// The intro story waits, hidden, until a new game shows it.
		menu.IntroScrollingText = Make<StoryTextAnimation>(t, "IntroScrollingText");
		menu.IntroScrollingText.gameObject.SetActive(false);
		// The credits container is left active here, unlike the roadmap container below; its close
		// button hides it by deactivating the container.
		menu.CreditsContainer = TextPanel(t, "CreditsContainer", "Credits", CreditsText).gameObject;
		OnClick<MainMenu>(menu.CreditsContainer.transform, "CloseBtn", m => m.CreditsContainer.SetActive(false));
		menu.RoadmapContainer = TextPanel(t, "RoadmapContainer", "Roadmap",
			"Early access: new regions, quests and classes arrive with each update; the full release completes the campaign.").gameObject;
		menu.RoadmapContainer.SetActive(false);
		// The roadmap's close button calls OnRoadmap, the same handler as RoadmapBtn, instead of
		// deactivating the container directly as the credits close button does.
		OnClick<MainMenu>(menu.RoadmapContainer.transform, "CloseBtn", m => m.OnRoadmap());
		// The same options screen path as the one the global managers receive, so both hold the
		// one registered prefab path.
		menu.OptionsScreenPrefab = Loader.Instance.LoadAsset(OptionsScreenPath);
		// The patch notes container has no header or close button of its own; only its text is
		// created and stored.
		menu.PatchNotesContainer = Rect(t, "PatchNotesContainer").gameObject;
		menu.PatchNotesText = Make<TMPro.TextMeshProUGUI>(menu.PatchNotesContainer.transform, "PatchNotesText");
	}

	/// <summary>
	/// Shared by the main menu's credits panel and the standalone credits screen, so both show the
	/// same text.
	/// </summary>
	const string CreditsText = "Design, code, art and sound: the team.\n\nThank you for playing.";

	/// <summary>
	/// Standalone credits screen with its own Canvas on the root. Its close button destroys the
	/// whole Credits object rather than hiding it.
	/// </summary>
	static GameObject CreditsScreen()
	{
		Credits credits = Make<Credits>(null, "Credits");
		credits.gameObject.AddComponent<Canvas>();
		TextPanel(credits.transform, "Panel", "Credits", CreditsText);
		OnClick<Credits>(credits.transform, "CloseBtn", c => UnityEngine.Object.Destroy(c.gameObject));
		return credits.gameObject;
	}

	/// <summary>
	/// Creates a RectTransform child holding two TextMeshPro children, Header and Text, filled from
	/// the arguments. Callers add their own CloseBtn under the returned panel.
	/// </summary>
	static RectTransform TextPanel(Transform parent, string name, string header, string text)
	{
		RectTransform panel = Rect(parent, name);
		Make<TMPro.TextMeshProUGUI>(panel, "Header").text = header;
		Make<TMPro.TextMeshProUGUI>(panel, "Text").text = text;
		return panel;
	}

	/// <summary>Also the difficulty settings in a game; the menu that opens it sets its Menu.</summary>
	static GameObject DifficultyOptionsScreen()
	{
		DifficultyOptionsScreen screen = Make<DifficultyOptionsScreen>(null, "DifficultyOptionsScreen");
		Transform t = screen.transform;
		// Its two pages, which Next and Back switch: the company's flag, name and starting point, then the difficulty.
		RectTransform company = Rect(t, "CompanyListTransform");
		RectTransform difficulty = Rect(t, "DifficultyListTransform");
		// Eight selectors on the company page. Each name serves as both the child's name and the
		// screen's serialized field, so renaming one side alone breaks the link.
		foreach (string selector in new[] { "SigilSelector", "SigilColorSelector", "BgSelector", "BgColorSelector", "SkipPrologueSelector", "IronmanSelector", "AgingSelector", "FileDirectorySelector" })
		{
			SerializedField(screen, selector, Selector(company, selector));
		}
		SerializedField(screen, "CompanyName", Make<TextInput>(company, "CompanyName"));
		SerializedField(screen, "Title", Make<TextInput>(company, "Title"));
		// RandomizeParty sits on the root, on neither page, and is stored in no field here; it
		// only gets a tooltip component.
		Make<UnityEngine.UI.Toggle>(t, "RandomizeParty").gameObject.AddComponent<UiElementWithTooltip>();
		UnityEngine.UI.Toggle timer = Make<UnityEngine.UI.Toggle>(difficulty, "CampaignTimer");
		timer.gameObject.AddComponent<UiElementWithTooltip>();
		// The campaign expires by default (DifficultyOptions.CampaignTimerEnabled), as the toggle's tooltip says.
		timer.isOn = true;
		SerializedField(screen, "CampaignTimer", timer);
		// Ten dropdowns on the difficulty page, each stored in the screen's field of the same
		// name.
		foreach (string dropdown in new[] { "StartingCoin", "XpGainRate", "InjuryRecoverySpeed", "SalaryRates", "ReputationGainRate", "RenownGainRates", "EnemyHealth",
			"EnemyAttackPower", "EncounterStrength", "TimeModFrequency" })
		{
			SerializedField(screen, dropdown, Make<TMPro.TMP_Dropdown>(difficulty, dropdown));
		}
		// The button named NewGameButton calls OnNext, so one button serves as the forward step.
		OnClick<DifficultyOptionsScreen>(t, "NewGameButton", d => d.OnNext());
		OnClick<DifficultyOptionsScreen>(t, "BackButton", d => d.OnBack());
		OnClick<DifficultyOptionsScreen>(t, "RandomButton", d => d.RandomFlag());
		// OnClick returns the Button, so the chain can hide the Apply button as soon as it is
		// built.
		OnClick<DifficultyOptionsScreen>(t, "ApplyButton", d => d.ApplyChanges()).gameObject.SetActive(false);
		OnClick<DifficultyOptionsScreen>(t, "CloseButton", d => d.OnClose());
		// Five preset buttons from AdventurerButton (OnEasyDifficulty) to EmperorButton
		// (OnSuperHardDifficulty), plus CustomButton. All are children of the difficulty page, not
		// the root.
		OnClick<DifficultyOptionsScreen>(difficulty, "AdventurerButton", d => d.OnEasyDifficulty());
		OnClick<DifficultyOptionsScreen>(difficulty, "MercenaryButton", d => d.OnSemiEasyDifficulty());
		OnClick<DifficultyOptionsScreen>(difficulty, "BattleHardenedButton", d => d.OnMediumDifficulty());
		OnClick<DifficultyOptionsScreen>(difficulty, "WarlordButton", d => d.OnHardDifficulty());
		OnClick<DifficultyOptionsScreen>(difficulty, "EmperorButton", d => d.OnSuperHardDifficulty());
		OnClick<DifficultyOptionsScreen>(difficulty, "CustomButton", d => d.OnCustomDifficulty());
		return screen.gameObject;
	}

	/// <summary>
	/// Builds a TextSelector with Left and Right buttons, each given ButtonHold, plus two
	/// TextWithTooltip children. Both the options screen and the new-company page use it.
	/// </summary>
	static TextSelector Selector(Transform parent, string name)
	{
		TextSelector selector = Make<TextSelector>(parent, name);
		selector.Left = Make<UnityEngine.UI.Button>(selector.transform, "Left");
		selector.Left.gameObject.AddComponent<ButtonHold>();
		selector.Right = Make<UnityEngine.UI.Button>(selector.transform, "Right");
		selector.Right.gameObject.AddComponent<ButtonHold>();
		Make<TextWithTooltip>(selector.transform, "Tooltip");
		Make<TextWithTooltip>(selector.transform, "TextTooltip");
		return selector;
	}

	const string OptionsScreenPath = "Prefabs/UI/Screens/OptionsScreen.prefab";
	const string OptionsMenuPath = "Prefabs/UI/Screens/OptionsMenu.prefab";

	static GameObject OptionsScreen()
	{
		OptionsScreen screen = Make<OptionsScreen>(null, "OptionsScreen");
		Transform t = screen.transform;
		OnClick<OptionsScreen>(t, "VideoTab", o => o.OnVideoTab());
		OnClick<OptionsScreen>(t, "AudioTab", o => o.OnAudioTab());
		OnClick<OptionsScreen>(t, "ControlsTab", o => o.OnControlsTab());
		OnClick<OptionsScreen>(t, "OtherTab", o => o.OnOtherTab());
		OnClick<OptionsScreen>(t, "ApplyButton", o => o.OnApply());
		OnClick<OptionsScreen>(t, "ResetButton", o => o.OnReset());
		OnClick<OptionsScreen>(t, "CloseButton", o => o.OnClose());
		// In each row the first name is the tab's content list and the rest are its selectors.
		string[][] tabs =
		{
			new[] { "VideoContentList", "ResolutionSelector", "FullScreenSelector", "VsynkSelector", "BloomSelector", "PixelRatioSelector", "VfxSelector",
				"FpsSelector", "ScreenshakeSelector", "ZoomSelector", "PanToHazardSelector", "MainMenuPanningSelector", "FlashingSelector" },
			new[] { "AudioContentList", "MasterVolumeSelector", "SfxVolume", "MusicVolume" },
			new[] { "OtherContentList", "TextSizeSelector", "TextScrollSpeedSelector", "ViolentDeathsSelector", "TutorialSelector", "SpeedUpCombatSelector",
				"PanToOnTurnSelector", "CameraSpeedWorldSelector", "CameraSpeedBattleSelector", "RunInBackgroundSelector" },
			new[] { "ControlsContentList" },
		};
		foreach (string[] tab in tabs)
		{
			RectTransform list = Rect(t, tab[0]);
			// Starts at 1 because index 0 names the list itself. The controls row has only that
			// entry, so it gets an empty list and no selectors.
			for (int i = 1; i < tab.Length; i++)
			{
				SerializedField(screen, tab[i], Selector(list, tab[i]));
			}
		}
		// Find needs the ControlsContentList made by the loop above, so this line must stay after
		// that loop.
		EditControlsUi controls = Make<EditControlsUi>(t.Find("ControlsContentList"), "EditControls");
		// Four rebind rows. Each is labeled with its action name as raw text and has a Button
		// child bound to OnRebindPressed.
		foreach (string action in new[] { "OpenMenu", "Confirm", "Cancel", "OpenCodex" })
		{
			KeyRebindButton row = Make<KeyRebindButton>(controls.transform, action);
			Make<TMPro.TextMeshProUGUI>(row.transform, "ActionLabel").text = action;
			OnClick<KeyRebindButton>(row.transform, "Button", k => k.OnRebindPressed());
		}
		// The rebind panel is a plain RectTransform on the screen root, stored as a GameObject.
		screen.RebindPanel = Rect(t, "RebindPanel").gameObject;
		return screen.gameObject;
	}

	/// <summary>
	/// The in-game menu, with resume, save, load, settings, customize, bug report and quit. The
	/// GlobalPrefab factory hands it to the SystemsManager.
	/// </summary>
	static GameObject OptionsMenu()
	{
		OptionsMenu menu = Make<OptionsMenu>(null, "OptionsMenu");
		Transform t = menu.transform;
		OnClick<OptionsMenu>(t, "ResumeButton", m => m.OnResume());
		OnClick<OptionsMenu>(t, "SaveButton", m => m.OnSave());
		OnClick<OptionsMenu>(t, "LoadButton", m => m.OnLoad());
		OnClick<OptionsMenu>(t, "SettingsButton", m => m.OnSettings());
		OnClick<OptionsMenu>(t, "CustomizeButton", m => m.OnCustomize());
		OnClick<OptionsMenu>(t, "ReportBugButton", m => m.OnReportBug());
		OnClick<OptionsMenu>(t, "QuitButton", m => m.OnQuit());
		return menu.gameObject;
	}

	/// <summary>The save's map state is read into the world map.</summary>
	static void SaveLoadScene()
	{
		// The whole world map scene is built first, and the SaveLoadScene component then goes on
		// its own new object.
		WorldMapScene();
		new GameObject("SaveLoad").AddComponent<SaveLoadScene>();
	}

	/// <summary>
	/// Builds the game-over scene at root level: camera, tagged canvas, two texts, then the
	/// GameOver component last. ContinueText starts invisible because its CanvasGroup alpha is 0.
	/// </summary>
	static void GameOverScene()
	{
		Camera();
		Make<Canvas>(null, "Canvas").tag = "Canvas";
		Make<TMPro.TextMeshProUGUI>(null, "MainText");
		Make<TMPro.TextMeshProUGUI>(null, "ContinueText").gameObject.AddComponent<CanvasGroup>().alpha = 0;
		Make<GameOver>(null, "GameOver");
	}

	// ---------- the pop-ups ----------
	static GameObject Popup<T>(string name, bool simple) where T : GenPop
	{
		// Generic pop-up builder for GenPop and its subclasses, such as SavePop: a Panel with
		// Header and Text, two scroll lists named Tsr and Tsr2, and a close button.
		T pop = Make<T>(null, name);
		pop.mPanelRect = Rect(pop.transform, "Panel");
		pop.mHeader = Make<TMPro.TextMeshProUGUI>(pop.mPanelRect, "Header");
		pop.mText = Make<TMPro.TextMeshProUGUI>(pop.mPanelRect, "Text");
		// The children named after the pop-up's own serialized fields are what the engine wires to them.
		SerializedField(pop, "TsrRectTransform", PopupList(pop.transform, "Tsr").transform);
		// Tsr2 is built too, but only Tsr's transform is stored in a field.
		PopupList(pop.transform, "Tsr2");
		OnClick<GenPop>(pop.transform, "CloseXButton", p => p.OnCloseBtn());
		SerializedField(pop, "IsSimplePop", simple);
		// CurChoice starts at -1, a value below every list index.
		pop.CurChoice = -1;
		return pop.gameObject;
	}

	static TioScrollRect PopupList(Transform parent, string name)
	{
		TioScrollRect list = Make<TioScrollRect>(parent, name);
		list.content = Rect(list.transform, "Content");
		// GridLayoutGroup forces each child of the content into a 500 by 40 cell, whatever the
		// child's own size.
		list.content.gameObject.AddComponent<UnityEngine.UI.GridLayoutGroup>().cellSize = new Vector2(500, 40);
		return list;
	}

	static GameObject PopupButton()
	{
		PopupButtonObject button = Make<PopupButtonObject>(null, "PopupButton");
		Make<TMPro.TextMeshProUGUI>(button.transform, "Text");
		return button.gameObject;
	}

	/// <summary>
	/// Builds the generic pop-up with SavePop, then adds an input container holding a TextInput and
	/// OK and close buttons. The container starts hidden.
	/// </summary>
	static GameObject SavePopup()
	{
		GameObject pop = Popup<SavePop>("PopupSaveLoad", false);
		GameObject input = Rect(pop.transform, "InputContainer").gameObject;
		// GetComponent is needed here because Popup returns the GameObject, not the SavePop.
		SerializedField(pop.GetComponent<SavePop>(), "TextInput", Make<TextInput>(input.transform, "TextInput"));
		OnClick<SavePop>(input.transform, "OkButton", p => p.CloseInput());
		OnClick<SavePop>(input.transform, "CloseButton", p => p.CloseButtonClicked());
		input.SetActive(false);
		return pop;
	}

	static GameObject SaveLoadListItem()
	{
		SaveLoadListItem item = Make<SaveLoadListItem>(null, "SaveLoadListItem");
		// The delete button is the item's only wired child.
		OnClick<SaveLoadListItem>(item.transform, "DeleteButton", i => i.OnDelete());
		return item.gameObject;
	}

	// ---------- typed helpers ----------
	static RectTransform Rect(Transform parent, string name)
	{
		// The cast requires the object from Empty to carry a RectTransform; every caller of Rect
		// depends on it.
		return (RectTransform)Empty(parent, name).transform;
	}
}
