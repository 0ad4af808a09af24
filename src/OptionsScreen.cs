/*
 * Drives the settings screen, which has four tabbed lists of TextSelector rows: video, audio,
 * controls and other. Awake records whether the screen opened from the boot flow and sets each
 * selector's left width. Every OnEnable rebuilds all selector lists and indices from Screen,
 * QualitySettings and the saved SystemOptions, then shows the video tab. The selectors' indices
 * are the only pending state. OnApply converts them back into SystemOptions, applies frame, window
 * and audio settings at once, saves the global options file and closes. OnReset changes only the
 * visible tab's selectors, and nothing is stored until Apply.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using TIO.Quests;
using I2.Loc;

public class OptionsScreen :InputHandlerBase {
    [SerializeField]
    private GameObject ListItemPrefab;
    [SerializeField]
    private TextMeshProUGUI Header;
    [SerializeField]
    private TextSelector ResolutionSelector;
    [SerializeField]
    private TextSelector FullScreenSelector;
    [SerializeField]
    private TextSelector VsynkSelector;
    [SerializeField]
    private TextSelector BloomSelector;
    [SerializeField]
    private TextSelector PixelRatioSelector;
    [SerializeField]
    private TextSelector VfxSelector;
    [SerializeField]
    private TextSelector FpsSelector;
    [SerializeField]
    private TextSelector ScreenshakeSelector;
    [SerializeField]
    private TextSelector ZoomSelector;
    [SerializeField]
    private TextSelector PanToHazardSelector;
    [SerializeField]
    private TextSelector MainMenuPanningSelector;
    [SerializeField]
    private TextSelector FlashingSelector;
    [SerializeField]
    private TextSelector MasterVolumeSelector;
    [SerializeField]
    private TextSelector SfxVolume;
    [SerializeField]
    private TextSelector MusicVolume;
    [SerializeField]
    private TextSelector TextSizeSelector;
    [SerializeField]
    private TextSelector TextScrollSpeedSelector;
    [SerializeField]
    private TextSelector ViolentDeathsSelector;
    [SerializeField]
    private TextSelector TutorialSelector;
    [SerializeField]
    private TextSelector SpeedUpCombatSelector;
    [SerializeField]
    private TextSelector PanToOnTurnSelector;
    [SerializeField]
    private TextSelector CameraSpeedWorldSelector;
    [SerializeField]
    private TextSelector CameraSpeedBattleSelector;
    [SerializeField]
    private TextSelector RunInBackgroundSelector;
    [SerializeField]
    private Transform VideoContentList;
    [SerializeField]
    private Transform AudioContentList;
    [SerializeField]
    private Transform ControlsContentList;
    [SerializeField]
    private Transform OtherContentList;
    /// <summary>
    /// Hidden on every tab switch by _hideContent; nothing in this class shows it.
    /// </summary>
    [SerializeField]
    public GameObject RebindPanel;

    /// <summary>
    /// Captured once in Awake; when true, OnApply skips the camera bloom refresh.
    /// </summary>
    private bool IsMainMenu;
    /// <summary>
    /// Left width passed to every selector's SetLeft.
    /// </summary>
    private int TEXT_DIV_SIZE=450;

    /// <summary>
    /// Its -1 entry matches the value BuildLists labels "Uncapped" and the value OnApply stores
    /// when the FPS text does not parse.
    /// </summary>
    public static int[] FpsOptions = new int[] {30, 60, 120, 144 ,-1 };

    public void Awake()
    {
        // General
        Header.SetText("Settings");

        Hints = new List<HintObject>();

        // BOOTFLOW is treated as the main menu.
        IsMainMenu = GameSceneManager.Instance.CurrentWorldState == WorldState.BOOTFLOW;

        // Video
        ResolutionSelector.SetLeft(TEXT_DIV_SIZE);
        FullScreenSelector.SetLeft(TEXT_DIV_SIZE);
        VsynkSelector.SetLeft(TEXT_DIV_SIZE);
        BloomSelector.SetLeft(TEXT_DIV_SIZE);
        PixelRatioSelector.SetLeft(TEXT_DIV_SIZE);
        VfxSelector.SetLeft(TEXT_DIV_SIZE);
        FpsSelector.SetLeft(TEXT_DIV_SIZE);
        ScreenshakeSelector.SetLeft(TEXT_DIV_SIZE);
        ZoomSelector.SetLeft(TEXT_DIV_SIZE);
        PanToHazardSelector.SetLeft(TEXT_DIV_SIZE);
        MainMenuPanningSelector.SetLeft(TEXT_DIV_SIZE);
        FlashingSelector.SetLeft(TEXT_DIV_SIZE);

        // Audio
        MasterVolumeSelector.SetLeft(TEXT_DIV_SIZE);
        SfxVolume.SetLeft(TEXT_DIV_SIZE);
        MusicVolume.SetLeft(TEXT_DIV_SIZE);

        // Other
        TextSizeSelector.SetLeft(TEXT_DIV_SIZE);
        TextScrollSpeedSelector.SetLeft(TEXT_DIV_SIZE);
        ViolentDeathsSelector.SetLeft(TEXT_DIV_SIZE);
        TutorialSelector.SetLeft(TEXT_DIV_SIZE);
        SpeedUpCombatSelector.SetLeft(TEXT_DIV_SIZE);
        PanToOnTurnSelector.SetLeft(TEXT_DIV_SIZE);
        CameraSpeedWorldSelector.SetLeft(TEXT_DIV_SIZE);
        CameraSpeedBattleSelector.SetLeft(TEXT_DIV_SIZE);
        RunInBackgroundSelector.SetLeft(TEXT_DIV_SIZE);
    }

    /// <summary>
    /// Each tab handler calls this first, so after a switch only that tab's list is active and the
    /// rebind panel is closed.
    /// </summary>
    private void _hideContent()
    {
        VideoContentList.gameObject.SetActive(false);
        AudioContentList.gameObject.SetActive(false);
        ControlsContentList.gameObject.SetActive(false);
        OtherContentList.gameObject.SetActive(false);

        RebindPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every tab handler plays a click, hides all content, then shows its own list.
    /// </summary>
    public void OnVideoTab()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        _hideContent();
        VideoContentList.gameObject.SetActive(true);
    }

    public void OnAudioTab()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        _hideContent();
        AudioContentList.gameObject.SetActive(true);
    }

    public void OnControlsTab()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        _hideContent();
        ControlsContentList.gameObject.SetActive(true);

    }

    public void OnOtherTab()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        _hideContent();
        OtherContentList.gameObject.SetActive(true);
    }

    /// <summary>
    /// BuildLists runs on every enable, so any selector changes that were never applied are
    /// replaced by the saved values.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

        AddCloseOnCancel();

        HasSoloFocus = true;

        TioInputManager.Instance.SetReticleVisible(true);
        BuildLists();
    }

    /// <summary>
    /// Both OnClose and the end of OnApply come through here, so the base close logic always runs
    /// before the screen is destroyed.
    /// </summary>
    protected override void OnCloseButton()
    {
        base.OnCloseButton();
        Destroy(gameObject);
    }

    public void OnClose() {

        OnCloseButton();
    }

    /// <summary>
    /// Each selector index is mapped back to a stored value. Enabled/Disabled lists treat index 0
    /// as on, and Off/On lists treat index 1 as on.
    /// </summary>
    public void OnApply()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ClickButton);
        // Video
        ResolutionManager.Instance.SetResolution(ResolutionSelector.GetIndex(),FullScreenSelector.GetIndex()==0);
        // Volume indices 0 to 10 are stored as percentages, so index 7 becomes 70.
        GlobalPrefabs.Instance.SystemOptions.MUSIC= MusicVolume.GetIndex() * 10;
        GlobalPrefabs.Instance.SystemOptions.SFX= SfxVolume.GetIndex() * 10;
        GlobalPrefabs.Instance.SystemOptions.MASTER_VOLUME= MasterVolumeSelector.GetIndex() * 10;

        // Other
        GlobalPrefabs.Instance.SystemOptions.TextSpeed= TextScrollSpeedSelector.GetIndex();
        GlobalPrefabs.Instance.SystemOptions.UseLargeFonts= TextSizeSelector.GetIndex();
        // The chosen entry's text is parsed and scaled, so "125" becomes 1.25.
        GlobalPrefabs.Instance.SystemOptions.CombatSpeed= float.Parse(SpeedUpCombatSelector.TextList[SpeedUpCombatSelector.GetIndex()])*.01f;
        GlobalPrefabs.Instance.SystemOptions.ViolentDeaths = ViolentDeathsSelector.GetIndex() == 0;
        GlobalPrefabs.Instance.SystemOptions.PanToOnTurn= PanToOnTurnSelector.GetIndex();
        GlobalPrefabs.Instance.SystemOptions.CameraSpeedWorld = CameraSpeedWorldSelector.GetIndex();
        GlobalPrefabs.Instance.SystemOptions.CameraSpeedBattle = CameraSpeedBattleSelector.GetIndex();
        GlobalPrefabs.Instance.SystemOptions.TutorialMessages = TutorialSelector.GetIndex() == 0;
        GlobalPrefabs.Instance.SystemOptions.Bloom = BloomSelector.GetIndex();
        GlobalPrefabs.Instance.SystemOptions.PixelArt = PixelRatioSelector.GetIndex();
        // Index 0 (Enabled) stores a vSyncCount of 1; Disabled stores 0.
        GlobalPrefabs.Instance.SystemOptions.VSync = VsynkSelector.GetIndex() == 0 ? 1 : 0;
        GlobalPrefabs.Instance.SystemOptions.RequireWindowFocus = RunInBackgroundSelector.GetIndex() == 1 ? 0 : 1;
        GlobalPrefabs.Instance.SystemOptions.VFX= VfxSelector.GetIndex();
        // These three use Off/On lists, so index 1 means on, unlike the Enabled/Disabled lists on
        // the next two lines.
        GlobalPrefabs.Instance.SystemOptions.ScreenShake = ScreenshakeSelector.GetIndex() == 1;
        GlobalPrefabs.Instance.SystemOptions.ZoomEffects = ZoomSelector.GetIndex() == 1;
        GlobalPrefabs.Instance.SystemOptions.PanToHazard = PanToHazardSelector.GetIndex() == 1;
        GlobalPrefabs.Instance.SystemOptions.MenuEffect = MainMenuPanningSelector.GetIndex() == 0;
        GlobalPrefabs.Instance.SystemOptions.StrobeEffect = FlashingSelector.GetIndex() == 0;
        // "Uncapped" fails to parse, so -1 is stored in its place.
        if (!(Int32.TryParse(FpsSelector.TextList[FpsSelector.GetIndex()], out GlobalPrefabs.Instance.SystemOptions.FPS)))
        {
            GlobalPrefabs.Instance.SystemOptions.FPS = -1;
        }

        // Take a second to apply these changes now that things have been refreshed.
        QualitySettings.vSyncCount = GlobalPrefabs.Instance.SystemOptions.VSync;
        // The RunInBackground list is Off/On; On stores RequireWindowFocus 0, which sets runInBackground to true.
        Application.runInBackground = GlobalPrefabs.Instance.SystemOptions.RequireWindowFocus==0;
        // -1 leaves Unity at its platform default frame rate.
        Application.targetFrameRate = GlobalPrefabs.Instance.SystemOptions.FPS;

        // Adjust FMOD levels if in game vs main menu
        float MasterVolumeLevel = GlobalPrefabs.Instance.SystemOptions.MASTER_VOLUME * .01f;
        FModSounds.Instance.SetMusicVolume(MasterVolumeLevel * GlobalPrefabs.Instance.SystemOptions.MUSIC * .01f);
        FModSounds.Instance.SetSoundEffectVolume(MasterVolumeLevel * GlobalPrefabs.Instance.SystemOptions.SFX * .01f);

        // Refresh bloom controllers if in game world
        if (!IsMainMenu)
        {
            // Consult the CameraManager to refresh bloom settings
            CameraAnimManager.Instance.Effects.UpdateBloom();
        }

        // Save the options file globally
        GlobalPrefabs.Instance.SaveGlobalOptionsFile();

        OnCloseButton();
    }

	/// <summary>
	/// Each selector gets a localized label, an option list and a starting index taken from the
	/// live state or SystemOptions. Several settings are stored as raw indices, so their list order
	/// must match what OnApply and OnReset assume.
	/// </summary>
	private void BuildLists()
	{
		List<Vector2> ResList=ResolutionManager.Instance.GetSupportedResolutions();
		List<string> ResTextList=new List<string>();

		int i = 0;
		int HouseIndex = 0;
		foreach (Vector2 res in ResList) {
			// HouseIndex stays 0 if the current resolution is not in the supported list.
			if (ResolutionManager.Instance.CurrentRes.x == res.x && ResolutionManager.Instance.CurrentRes.y == res.y) {
				HouseIndex = i;
			}

			// Entries read like "1920x1080", and their position is the index passed to
			// SetResolution.
			ResTextList.Add(res.x + "x" + res.y);
			i++;
		}

		ResolutionSelector.SetLabel(LocalizationManager.GetTranslation("tio_Resolution"));
		ResolutionSelector.SetTextList(ResTextList);
		ResolutionSelector.SetIndex(HouseIndex);

        FullScreenSelector.SetLabel(LocalizationManager.GetTranslation("tio_DisplayMode"));
        FullScreenSelector.SetTextList(new List<string>() { LocalizationManager.GetTranslation("tio_Fullscreen"), LocalizationManager.GetTranslation("tio_Windowed") });
		FullScreenSelector.SetIndex(Screen.fullScreen? 0: 1);

		VsynkSelector.SetLabel(LocalizationManager.GetTranslation("tio_VSync"));
		VsynkSelector.SetTextList(new List<string>() { LocalizationManager.GetTranslation("tio_Enabled"), LocalizationManager.GetTranslation("tio_Disabled") });
		// Only a vSyncCount of exactly 1 shows Enabled; 0 or 2 shows Disabled.
		VsynkSelector.SetIndex(QualitySettings.vSyncCount == 1? 0: 1 );

        MainMenuPanningSelector.SetLabel(LocalizationManager.GetTranslation("tio_MenuEffect"));
        MainMenuPanningSelector.SetTextList(new List<string>() { LocalizationManager.GetTranslation("tio_Enabled"), LocalizationManager.GetTranslation("tio_Disabled") });
        MainMenuPanningSelector.SetIndex((GlobalPrefabs.Instance.SystemOptions.MenuEffect == true) ? 0 : 1);

        FlashingSelector.SetLabel(LocalizationManager.GetTranslation("tio_StrobeEffect"));
        FlashingSelector.SetTextList(new List<string>() { LocalizationManager.GetTranslation("tio_Enabled"), LocalizationManager.GetTranslation("tio_Disabled") });
        FlashingSelector.SetIndex((GlobalPrefabs.Instance.SystemOptions.StrobeEffect == true) ? 0 : 1);

        // Eleven entries, so a stored 70 selects index 7.
        List<String> VolumeOptions = new List<String> { "0", "10", "20", "30", "40", "50", "60", "70", "80", "90", "100" };

        MasterVolumeSelector.SetLabel(LocalizationManager.GetTranslation("tio_MasterVolume"));
        MasterVolumeSelector.SetTextList(VolumeOptions);
        MasterVolumeSelector.SetIndex(Utility.RoundToInt(GlobalPrefabs.Instance.SystemOptions.MASTER_VOLUME * .1f));

        SfxVolume.SetLabel(LocalizationManager.GetTranslation("tio_SoundFX"));
        SfxVolume.SetTextList(VolumeOptions);
        SfxVolume.SetIndex(Utility.RoundToInt(GlobalPrefabs.Instance.SystemOptions.SFX * .1f));

        MusicVolume.SetLabel(LocalizationManager.GetTranslation("tio_MusicVolume"));
        MusicVolume.SetTextList(VolumeOptions);
        MusicVolume.SetIndex(Utility.RoundToInt(GlobalPrefabs.Instance.SystemOptions.MUSIC * .1f));

        // Other

        List<string> Options = new List<string> { "25% Speed", "50% Speed", "80% Speed", "100% Speed", "125% Speed", "150% Speed","200% Speed", "300% Speed"};
        int Scroll = GlobalPrefabs.Instance.SystemOptions.TextSpeed;

        TextScrollSpeedSelector.SetLabel(LocalizationManager.GetTranslation("tio_TextScrollSpeed"));
        TextScrollSpeedSelector.SetTextList(Options);
        TextScrollSpeedSelector.SetIndex(Scroll);

        TextSizeSelector.SetLabel(LocalizationManager.GetTranslation("tio_TextSizeLabel"));
        TextSizeSelector.SetTextList(new List<string> { "Small" ,"Large" });
        // Any nonzero UseLargeFonts shows Large, and OnApply writes back 0 or 1.
        TextSizeSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.UseLargeFonts == 0 ? 0 : 1);

        ViolentDeathsSelector.SetLabel(LocalizationManager.GetTranslation("tio_ViolentDeaths"));
        ViolentDeathsSelector.SetTextList(new List<string> { LocalizationManager.GetTranslation("tio_Enabled"),LocalizationManager.GetTranslation("tio_Disabled") });
        ViolentDeathsSelector.SetIndex(Utility.RoundToInt((GlobalPrefabs.Instance.SystemOptions.ViolentDeaths == true) ? 0 : 1));

        PanToOnTurnSelector.SetLabel(LocalizationManager.GetTranslation("tio_PanToOnTurn"));
        PanToOnTurnSelector.SetTextList(new List<string> { LocalizationManager.GetTranslation("tio_Enabled"), LocalizationManager.GetTranslation("tio_AllyTurnOnly"), LocalizationManager.GetTranslation("tio_EnemyTurnOnly"), LocalizationManager.GetTranslation("tio_Disabled") });
        PanToOnTurnSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.PanToOnTurn);

        TutorialSelector.SetLabel(LocalizationManager.GetTranslation("tio_TutorialTips"));
        TutorialSelector.SetTextList(new List<string> { LocalizationManager.GetTranslation("tio_Enabled"),LocalizationManager.GetTranslation("tio_Disabled") });
        TutorialSelector.SetIndex(Utility.RoundToInt((GlobalPrefabs.Instance.SystemOptions.TutorialMessages == true)? 0: 1 ));

        Options = new List<string> { "50", "75", "100", "125", "150", "175", "200", "225", "250" };
        float Value = GlobalPrefabs.Instance.SystemOptions.CombatSpeed * 100;
        // An exact match is needed; any other stored speed falls back to index 2, which is "100".
        int HouseValue = 2;

        for (int EntryCount = 0; EntryCount < Options.Count; EntryCount++)
        {
            // A CombatSpeed of 1.5 gives 150, which matches index 4.
            if (float.Parse(Options[EntryCount]) == Value)
            {
                HouseValue = EntryCount;
                break;
            }
        }

        SpeedUpCombatSelector.SetLabel(LocalizationManager.GetTranslation("tio_SpeedUpCombat"));
        SpeedUpCombatSelector.SetTextList(Options);
        SpeedUpCombatSelector.SetIndex(HouseValue);

        Options = new List<string> { "75%", "100%", "125%", "150%", "175%", "200%" };

        CameraSpeedBattleSelector.SetLabel(LocalizationManager.GetTranslation("tio_CameraSpeedBattle"));
        CameraSpeedBattleSelector.SetTextList(Options);
        // Camera speeds are stored as indices, so index 1 is 100%.
        CameraSpeedBattleSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.CameraSpeedBattle);

        Options = new List<string> { "75%", "100%", "125%", "150%", "175%", "200%" };

        CameraSpeedWorldSelector.SetLabel(LocalizationManager.GetTranslation("tio_CameraSpeedWorld"));
        CameraSpeedWorldSelector.SetTextList(Options);
        CameraSpeedWorldSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.CameraSpeedWorld);


        // VFX Options 
        Options = new List<string> { "Off","On" };

        VfxSelector.SetLabel(LocalizationManager.GetTranslation("tio_VfxLabel"));
        // Both entries carry the same tooltip.
        VfxSelector.ToolTipTextList = new List<string>{ "(Experimental) Won't update until loading a save or entering a new dungeon",
                                                        "(Experimental) Won't update until loading a save or entering a new dungeon"};
        VfxSelector.SetTextList(Options);
        VfxSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.VFX);

        // FPS / Frame Cap Options
        Options = new List<string>();
        int fpsIndex = 0;
        int fpsMatched = 0;
        // The list comes from ResolutionManager, and -1 is labelled "Uncapped". If the saved FPS
        // is absent the selector stays on index 0; if it appears twice, the later entry wins
        // because the loop does not break.
        foreach (int frameRate in ResolutionManager.Instance.GetFrameRates())
        {
            if (frameRate == -1)
            {
                Options.Add("Uncapped");
            }
            else
            {
                Options.Add(frameRate.ToString());
            }

            if (GlobalPrefabs.Instance.SystemOptions.FPS == frameRate)
                fpsMatched = fpsIndex;

            fpsIndex++;
        }


        FpsSelector.SetLabel(LocalizationManager.GetTranslation("tio_FpsLabel"));
        FpsSelector.SetTextList(Options);
        FpsSelector.SetIndex(fpsMatched);

        // Screenshake BOOL
        Options = new List<string> { "Off", "On" };

        ScreenshakeSelector.SetLabel(LocalizationManager.GetTranslation("tio_ScreenshakeLabel"));
        ScreenshakeSelector.SetTextList(Options);
        ScreenshakeSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.ScreenShake ? 1 : 0);

        // Zoom BOOL
        Options = new List<string> { "Off", "On" };

        ZoomSelector.SetLabel(LocalizationManager.GetTranslation("tio_ZoomLabel"));
        ZoomSelector.SetTextList(Options);
        ZoomSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.ZoomEffects ? 1 : 0);

        // PanToHazard BOOL
        Options = new List<string> { "Off", "On" };

        PanToHazardSelector.SetLabel(LocalizationManager.GetTranslation("tio_PanToHazardLabel"));
        PanToHazardSelector.SetTextList(Options);
        PanToHazardSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.PanToHazard ? 1 : 0);

        // Bloom options
        Options = new List<string> { "Low", "High", "Off" };

        BloomSelector.SetLabel(LocalizationManager.GetTranslation("tio_BloomOptionLabel"));
        BloomSelector.SetTextList(Options);
        BloomSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.Bloom);

        Options = new List<string> { "Pixel Perfect", "2:1" };

        PixelRatioSelector.SetLabel(LocalizationManager.GetTranslation("tio_PixelOptionLabel"));
        PixelRatioSelector.SetTextList(Options);
        PixelRatioSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.PixelArt);

        Options = new List<string> { "Off", "On" };

        RunInBackgroundSelector.SetLabel(LocalizationManager.GetTranslation("tio_RunInbackgroundLabel"));
        RunInBackgroundSelector.SetTextList(Options);
        // The mapping is reversed: RequireWindowFocus 0 shows On, at index 1.
        RunInBackgroundSelector.SetIndex(GlobalPrefabs.Instance.SystemOptions.RequireWindowFocus == 0 ? 1 : 0);

        // The row is hidden, but OnApply still writes its index to PixelArt.
        PixelRatioSelector.gameObject.SetActive(false);

        // Finally show the video options
        Hints = new List<HintObject>();
        // Each enable reopens the video tab, which also plays its click sound.
        OnVideoTab();
    }

    /// <summary>
    /// After confirmation, only the tab that is active in the hierarchy is reset, checked in the
    /// order video, audio, other, controls. Selector resets still need Apply to be saved; the
    /// controls reset takes effect at once.
    /// </summary>
    public void OnReset()
    {
        GenPop resPop = PopupManager.Instance.SpawnGenPop("Reset Key Bindings?", "Are you sure you want to reset these key bindings to their default settings?");

        resPop.AddYesButton(() =>
        {
            // Video
            if (VideoContentList.gameObject.activeInHierarchy)
            {
                VsynkSelector.SetIndex(0);
                BloomSelector.SetIndex(0);
                PixelRatioSelector.SetIndex(0);
                VfxSelector.SetIndex(1);
                ScreenshakeSelector.SetIndex(1);
                ZoomSelector.SetIndex(1);
                // Audio
            }
            else if (AudioContentList.gameObject.activeInHierarchy)
            {
                // This sets master to 100 and SFX and music to 50.
                MasterVolumeSelector.SetIndex(10);
                SfxVolume.SetIndex(5);
                MusicVolume.SetIndex(5);
                // Other
            }
            else if (OtherContentList.gameObject.activeInHierarchy)
            {
                TextSizeSelector.SetIndex(0);
                // Index 3 is "100% Speed", and the combat index 2 below is "100".
                TextScrollSpeedSelector.SetIndex(3);
                ViolentDeathsSelector.SetIndex(0);
                TutorialSelector.SetIndex(0);
                SpeedUpCombatSelector.SetIndex(2);
                PanToOnTurnSelector.SetIndex(0);
                PanToHazardSelector.SetIndex(1);
                CameraSpeedWorldSelector.SetIndex(2);
                CameraSpeedBattleSelector.SetIndex(2);
                // Index 0 is Off, so run in background is turned off.
                RunInBackgroundSelector.SetIndex(0);
                // Controls
            }
            else if (ControlsContentList.gameObject.activeInHierarchy)
            {
                // Bindings are reset through the input manager directly, with no Apply needed.
                TioInputManager.Instance.ResetAllBindings();
            }
            resPop.Shutdown();
        });

        resPop.AddCancelButton();
        resPop.Show(true);
    }
}
