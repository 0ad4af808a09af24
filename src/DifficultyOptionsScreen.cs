/*
 * Drives the new-campaign setup screen and, when SetAsCustomizeVariant is called after Awake, an
 * in-game screen for changing the difficulty of the running campaign. Awake fills the dropdowns
 * and text selectors from the option arrays and the sigil, flag-background and data-folder lists,
 * then applies the BattleHardened preset. OnNext and OnBack switch between the company page (name,
 * title, flag) and the difficulty page. OnChangePreset writes fixed dropdown indices for each
 * preset, and the Custom preset shows those dropdowns for editing. ApplyChanges turns the selected
 * indices back into numbers and builds a DifficultyOptions object from them; StartGame passes that
 * to the menu, while the in-game variant installs it on SystemsManager and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using System.Linq;
using System.IO;
/// <summary>
/// Lives as long as its GameObject: OnCloseButton destroys that object, so each opening of the
/// screen is a fresh instance that runs Awake again.
/// </summary>
public class DifficultyOptionsScreen : InputHandlerBase
{
    [SerializeField] TextMeshProUGUI Header;
    [SerializeField] TMP_Dropdown StartingCoin;
    [SerializeField] TMP_Dropdown XpGainRate;
    [SerializeField] TMP_Dropdown InjuryRecoverySpeed;
    [SerializeField] TMP_Dropdown SalaryRates;
    [SerializeField] TMP_Dropdown ReputationGainRate;
    [SerializeField] TMP_Dropdown RenownGainRates;
    [SerializeField] TMP_Dropdown EnemyHealth;
    [SerializeField] TMP_Dropdown EnemyAttackPower;
    [SerializeField] TMP_Dropdown EncounterStrength;
    [SerializeField] TMP_Dropdown TimeModFrequency;
    /// <summary>
    /// Text selectors display "i/N" position labels; their index, not their text, is what the rest
    /// of the class reads.
    /// </summary>
    [SerializeField] TextSelector SigilSelector;
    [SerializeField] TextSelector SigilColorSelector;
    [SerializeField] TextSelector BgSelector;
    [SerializeField] TextSelector BgColorSelector;
    [SerializeField] TextSelector SkipPrologueSelector;
    [SerializeField] TextSelector IronmanSelector;
    [SerializeField] TextSelector AgingSelector;


    /// <summary>
    /// Lists the subfolders of StreamingAssets by name, in the same order that ApplyChanges reads
    /// them back.
    /// </summary>
    [SerializeField] TextSelector FileDirectorySelector;
    [SerializeField] TextInput CompanyName;
    [SerializeField] TextInput Title;
    [SerializeField] Toggle RandomizeParty;
    [SerializeField] Toggle CampaignTimer;
    [SerializeField] TextMeshProUGUI CompanyNameHeader;
    [SerializeField] TextMeshProUGUI DifficultyDescription;

    [SerializeField] RectTransform CompanyListTransform;
    [SerializeField] RectTransform DifficultyListTransform;
    [SerializeField] Image CompanySigil;
    [SerializeField] Image CompanyFlagBG;
    /// <summary>
    /// Filled by ApplyChanges; on a new game it is left here for the caller, and in the in-game
    /// variant it becomes the live SystemsManager options.
    /// </summary>
    public DifficultyOptions DifficultyOptions;
    [SerializeField] GameObject ApplyButton;
    [SerializeField] GameObject NewGameButton;
    [SerializeField] GameObject RandomButton;
    [SerializeField] GameObject LabelList;

    public MainMenu Menu;
    public GameObject EasyHoverElement;
    public GameObject SemiEasyHoverElement;
    public GameObject MediumHoverElement;
    public GameObject HardHoverElement;
    public GameObject SuperHardHoverElement;
    public GameObject CustomHoverElement;
    /// <summary>
    /// Starts as BattleHardened to match OnChangePreset(2) in Awake; the hover-exit handlers read
    /// it so the active preset's highlight stays lit.
    /// </summary>
    DifficultyPresetEnum Preset = DifficultyPresetEnum.BattleHardened;
    /// <summary>
    /// Dropdown option lists. ApplyChanges parses these same strings by index, so a dropdown's
    /// value is only meaningful while its options come from the matching array in the same order.
    /// </summary>
    public string[] CoinOptions = new string[] { "500", "700", "900", "1000", "1200", "1700", "2500", "5000" };
    /// <summary>
    /// Index 9 is "100%"; preset code depends on positions such as 4 = "50%", 6 = "70%", 8 = "90%"
    /// and 10 = "125%".
    /// </summary>
    public string[] BasicPercentageOptions = new string[] { "10%", "20%", "30%", "40%","50%", "60%", "70%", "80%", "90%", "100%", "125%", "150%", "200%", "250%" };
    public string[] TimeModOptions = new string[] { "30", "40", "45", "48", "50", "55", "60", "70", "80", "90", "100" };
    /// <summary>
    /// The dropdown index is cast straight to EncounterDifficultyMode in ApplyChanges, so this
    /// order has to follow that enum's order.
    /// </summary>
    public string[] EncounterOptions = new string[] { "Fewer", "Normal", "High" };
    /// <summary>
    /// Passed to SetLeft on every text selector so their labels share one column width.
    /// </summary>
    int LabelSizeWidth = 350;

    /// <summary>
    /// Index 0 is "New Game"; the randomize-party toggle is shown only for the two later starting
    /// points.
    /// </summary>
    public void OnSkipPrologueChange(int value)
    {
        RandomizeParty.gameObject.SetActive(value != 0);
       
    }

    /// <summary>
    /// Every step is for building the screen, and the calls at the end settle its first state:
    /// company page shown, BattleHardened preset, random flag.
    /// </summary>
    public void Awake()
    {
        Header.SetText(LocalizationManager.GetTranslation("tio_NewCampaign"));

        // The custom label list appears only when OnChangePreset picks Custom.
        LabelList.SetActive(false);
        StartingCoin.ClearOptions();
        XpGainRate.ClearOptions();
        InjuryRecoverySpeed.ClearOptions();
        SalaryRates.ClearOptions();
        ReputationGainRate.ClearOptions();
        RenownGainRates.ClearOptions();
        EnemyHealth.ClearOptions();
        EnemyAttackPower.ClearOptions();
        EncounterStrength.ClearOptions();
        TimeModFrequency.ClearOptions();

        // The off/on index is read in ApplyChanges: 0 maps to IronManMode.OFF and 1 to ENABLED.
        IronmanSelector.SetLabel(ScriptLocalization.tio_IronManMode);
        // The same handler is passed as both callbacks, so changes in either direction reach it.
        IronmanSelector.SetTextList(new List<string>()
        {
             ScriptLocalization.tio_Off,
             ScriptLocalization.tio_On
         },
            OnChangeIronManMode, OnChangeIronManMode);
        IronmanSelector.SetLabelTooltip(LocalizationManager.GetTranslation("tio_IronManTooltip"));
        IronmanSelector.SetLeft(LabelSizeWidth);

        AgingSelector.SetLabel("Aging Penalties");
        AgingSelector.SetTextList(new List<string>()
        {
             ScriptLocalization.tio_Off,
             ScriptLocalization.tio_On
         },
            OnChangeAgingMode, OnChangeAgingMode);
        AgingSelector.SetLabelTooltip(LocalizationManager.GetTranslation("tio_AgingTooltip"));
        AgingSelector.SetLeft(LabelSizeWidth);
        // Index 1 is "On", so aging penalties start enabled.
        AgingSelector.SetIndex(1);
        // The percentage list is reused for every multiplier dropdown, so a single index means the
        // same percentage in each of them.
        string[] listToUse = BasicPercentageOptions;
        XpGainRate.ClearOptions();
        XpGainRate.AddOptions(new List<string>(listToUse));
        // The default indices set from here down are overwritten by OnChangePreset(2) near the end
        // of Awake; they only decide what the dropdowns hold before that call.
        XpGainRate.value = 4;


        RandomizeParty.GetComponent<UiElementWithTooltip>().SetTooltip("Randomize your starting party");
        CampaignTimer.GetComponent<UiElementWithTooltip>().SetTooltip("By default, your campaign has an expiration time of 30 in game years" +
            "\n\nIf unchecked, your campaign will never expire");



        // XP rate is hidden in demo mode here, though OnChangePreset later sets the dropdown's
        // visibility again.
        if (Boot.DEMO_MODE)
        {
            XpGainRate.gameObject.SetActive(false);
        }


        StartingCoin.AddOptions(new List<string>(CoinOptions));
        // Index 1 of CoinOptions is "700".
        StartingCoin.value = 1;
        InjuryRecoverySpeed.AddOptions(new List<string>(listToUse));
        InjuryRecoverySpeed.value = 3;

        SalaryRates.AddOptions(new List<string>(listToUse));
        SalaryRates.value = 3;

        ReputationGainRate.AddOptions(new List<string>(listToUse));
        ReputationGainRate.value = 3;

        RenownGainRates.AddOptions(new List<string>(listToUse));
        RenownGainRates.value = 3;

        EnemyHealth.AddOptions(new List<string>(listToUse));
        EnemyHealth.value = 3;

        EnemyAttackPower.AddOptions(new List<string>(listToUse));
        EnemyAttackPower.value = 3;

        listToUse = EncounterOptions;
        EncounterStrength.AddOptions(new List<string>(listToUse));
        EncounterStrength.value = 1;


        listToUse = TimeModOptions;
        TimeModFrequency.AddOptions(new List<string>(listToUse));
        // Index 5 of TimeModOptions is "55".
        TimeModFrequency.value = 5;

        CompanyName.SetLabel(LocalizationManager.GetTranslation("tio_CompanyName"),
            LocalizationManager.GetTranslation("tio_EnterCompanyName"),
            OnNameChange);
        Title.SetLabel(LocalizationManager.GetTranslation("tio_YourTitle"),
            LocalizationManager.GetTranslation("tio_EnterTitle"),
            OnTitleChange);
        
        // Pre-fills the title so that OnNext's non-empty title check passes without user input.
        Title.SetDisplayText("Sir");
        SigilSelector.SetLabel(LocalizationManager.GetTranslation("tio_FlagSigil"));
        List<string> options = new List<string>();
        // One entry per sigil folder, labelled by position, e.g. three folders give "1/3", "2/3",
        // "3/3".
        int maxValue = GlobalPrefabs.Instance.CompanySigilByFolder.Count;
        for (int i = 0; i < maxValue; i++)
        {
            options.Add((i + 1) + "/" + maxValue);
        }

        SigilSelector.SetTextList(options, UpdateSigil, UpdateSigil);
        SigilSelector.SetIndex(0);
        SigilSelector.SetLeft(LabelSizeWidth);
        // The colour selector depends on the sigil index, so it is rebuilt only after
        // SigilSelector has an index.
        UpdateSigilColorList();


        BgSelector.SetLabel(LocalizationManager.GetTranslation("tio_FlagBackground"));
        options = new List<string>();
        maxValue = GlobalPrefabs.Instance.CompanyFlagBGByFolder.Count;
        for (int i = 0; i < maxValue; i++)
        {
            options.Add((i + 1) + "/" + maxValue);
        }
        BgSelector.SetTextList(options, UpdateFlagBG, UpdateFlagBG);
        BgSelector.SetIndex(0);
        BgSelector.SetLeft(LabelSizeWidth);
        // Built after BgSelector's index is set, for the same reason as the sigil colour list.
        UpdateFlagBgColorList();


        SkipPrologueSelector.SetLabel("Starting Point");
        SkipPrologueSelector.SetTextList(new List<string>() { "New Game", "Skip Tutorial Mission", "After Prologue" },
            OnSkipPrologueChange,OnSkipPrologueChange);
        SkipPrologueSelector.SetLabelTooltip(LocalizationManager.GetTranslation("tio_SkipPrologueTooltip"));
        SkipPrologueSelector.SetLeft(LabelSizeWidth);


        // Each subfolder of StreamingAssets is a selectable data folder; only its last path
        // segment is shown.
        string[] dataDirectories = Directory.GetDirectories(Application.streamingAssetsPath);

        List<string> strippedDirectories = new List<string>();
        foreach(string s in dataDirectories)
        {
            strippedDirectories.Add(Path.GetFileName(s));
        }

        // With exactly one folder there is nothing to choose, so the selector is hidden and never
        // given a list.
        if(dataDirectories.Length == 1)
        {
            FileDirectorySelector.gameObject.SetActive(false);
        }
        else
        {
            FileDirectorySelector.SetLabel(LocalizationManager.GetTranslation("tio_DataDirectoryLabel"));
            FileDirectorySelector.SetTextList(strippedDirectories, null, null);
            FileDirectorySelector.SetLabelTooltip(LocalizationManager.GetTranslation("tio_DataDirectoryTooltip"));
            FileDirectorySelector.SetLeft(LabelSizeWidth);
        }
           
        Hints = new List<HintObject>();

        // Shows the first folder's first art before RandomFlag replaces it.
        UpdateSigil(0);
        UpdateFlagBG(0);
        // While isInGameVariant is still false, OnBack opens the company page and hides the
        // difficulty page; it also plays a click sound.
        OnBack();
        OnNameChange();
        // Preset 2 is BattleHardened, matching the Preset field's starting value.
        OnChangePreset(2);
        // The description belongs to the difficulty page, which OnBack has just hidden.
        DifficultyDescription.gameObject.SetActive(false);

        RandomFlag();

        // Hidden again after OnBack, which may have shown it depending on the starting-point
        // index.
        RandomizeParty.gameObject.SetActive(false);
    }

    /// <summary>
    /// Set only by SetAsCustomizeVariant; it decides whether OnBack closes the screen, whether
    /// OnChangePreset loads stored custom values, and which fields ApplyChanges keeps from the live
    /// options.
    /// </summary>
    bool isInGameVariant;
    /// <summary>
    /// Must be called after Awake. The flag is set before OnChangePreset so its Custom branch loads
    /// the campaign's stored values rather than the defaults.
    /// </summary>
    public void SetAsCustomizeVariant()
    {
        RandomButton.SetActive(false);
        isInGameVariant = true;
        NewGameButton.SetActive(false);
        ApplyButton.SetActive(true);
        
        // Name and title come from the running campaign, so OnNext below passes its check and
        // moves straight to the difficulty page, since Awake left that page inactive.
        CompanyName.SetDisplayText(SystemsManager.Instance.DifficultyOptions.CompanyName);
        Title.SetDisplayText(SystemsManager.Instance.DifficultyOptions.MyTitle);
        OnNext();

        // A timer that is already off stays off: the toggle is hidden. Otherwise unchecking it
        // goes through the confirmation popup in OnCampaignTimerToggle.
        if(SystemsManager.Instance.DifficultyOptions.CampaignTimerEnabled == false)
        {
            CampaignTimer.gameObject.SetActive(false);
        }
        else
        {
            CampaignTimer.onValueChanged.AddListener((bool a) => { OnCampaignTimerToggle(); });
        }


        // Maps the stored preset to the index OnChangePreset expects, e.g. Warlord gives 3.
        int preset = 0;
        switch (SystemsManager.Instance.DifficultyOptions.DifficultyPreset)
        {
            case DifficultyPresetEnum.Adventurer:
                preset = 0;
                break;
            case DifficultyPresetEnum.Mercenary:
                preset = 1;
                break;
            case DifficultyPresetEnum.BattleHardened:
                preset = 2;
                break;
            case DifficultyPresetEnum.Warlord:
                preset = 3;
                break;
            case DifficultyPresetEnum.Emperor:
                preset = 4;
                break;
            case DifficultyPresetEnum.Custom:
                preset = 5;
                break;
        }
        OnChangePreset(preset);
        // Replaces the preview sprites set in Awake by RandomFlag with the campaign's stored flag,
        // looked up by the Name saved in ApplyChanges.
        CompanyFlagBG.overrideSprite = GlobalPrefabs.Instance.CompanyFlagBG[SystemsManager.Instance.DifficultyOptions.FlagBGId].Art;
        CompanySigil.overrideSprite = GlobalPrefabs.Instance.CompanySigil[SystemsManager.Instance.DifficultyOptions.SigilId].Art;
        // Fixed English header text replaces the localized new-campaign header set in Awake.
        Header.SetText("Difficulty Settings");
    }

    /// <summary>
    /// Picks a random folder first, because the size of the colour list depends on it, then a
    /// random colour within that folder's rebuilt list.
    /// </summary>
    public void RandomFlag()
    {
        SigilSelector.SetIndex(Random.Range(0, SigilSelector.TextList.Count));
        BgSelector.SetIndex(Random.Range(0, BgSelector.TextList.Count));
        // UpdateSigil and UpdateFlagBG show the folder's first art and reset the colour selectors
        // to index 0.
        UpdateSigil(SigilSelector.GetIndex());
        UpdateFlagBG(BgSelector.GetIndex());
        UpdateFlagBgColorList();
        UpdateSigilColorList();
        // Random.Range with int arguments excludes the maximum, so the index stays within
        // 0..Count-1.
        SigilColorSelector.SetIndex(Random.Range(0, SigilColorSelector.TextList.Count));
        BgColorSelector.SetIndex(Random.Range(0, BgColorSelector.TextList.Count));
        UpdateSigilColor(SigilColorSelector.GetIndex());
        UpdateFlagBGColor(BgColorSelector.GetIndex());
    }

    /// <summary>
    /// Rebuilds the colour choices for the sigil folder at SigilSelector's index, labelled
    /// "1/N".."N/N", and resets the selection to the first colour.
    /// </summary>
    private void UpdateSigilColorList()
    {
        SigilColorSelector.SetLabel(LocalizationManager.GetTranslation("tio_SigilColor"));
        List<string> options = new List<string>();
        
        // The folder is found by position in the collection's enumeration order, the same order
        // used by UpdateSigil and ApplyChanges.
        var selectedOption = GlobalPrefabs.Instance.CompanySigilByFolder.Values.ToList()[SigilSelector.GetIndex()];
        int maxValue = selectedOption.Count;

        for (int i = 0; i < maxValue; i++)
        {
            options.Add((i + 1) + "/" + maxValue);
        }

        SigilColorSelector.SetTextList(options, UpdateSigilColor, UpdateSigilColor);
        // Resetting to 0 keeps the index inside the new list when the new folder has fewer colours
        // than the old one.
        SigilColorSelector.SetIndex(0);
        SigilColorSelector.SetLeft(LabelSizeWidth);
    }
    /// <summary>
    /// Same as UpdateSigilColorList, but for the flag-background folder chosen in BgSelector.
    /// </summary>
    private void UpdateFlagBgColorList()
    {
        BgColorSelector.SetLabel(LocalizationManager.GetTranslation("tio_BackgroundColor"));
        List<string> options = new List<string>();

        var selectedOption = GlobalPrefabs.Instance.CompanyFlagBGByFolder.Values.ToList()[BgSelector.GetIndex()];

        int maxValue = selectedOption.Count;

        for (int i = 0; i < maxValue; i++)
        {
            options.Add((i + 1) + "/" + maxValue);
        }

        BgColorSelector.SetTextList(options, UpdateFlagBGColor, UpdateFlagBGColor);
        BgColorSelector.SetIndex(0);
        BgColorSelector.SetLeft(LabelSizeWidth);
    }

    /// <summary>
    /// Mirrors the company name into the header, falling back to the localized prompt when it is
    /// blank or whitespace, and repositions the flag next to it.
    /// </summary>
    private void OnNameChange()
    {
        string headerText = CompanyName.GetDisplayText();
        if(headerText.Trim().Length <= 0)
        {
            headerText = LocalizationManager.GetTranslation("tio_EnterCompanyName");
        }
        CompanyNameHeader.SetText(headerText);
        // The flag sits 30 units left of half the header's preferred width, e.g. a 200-wide name
        // puts it at x = -130; y is unchanged.
        CompanyFlagBG.rectTransform.anchoredPosition = new Vector2(-30 - (CompanyNameHeader.preferredWidth / 2f), CompanyFlagBG.rectTransform.anchoredPosition.y);
    }

    private void OnTitleChange()
    {
    }

    /// <summary>
    /// Each difficulty button has a click handler that applies its preset index, a hover handler
    /// that lights its highlight, and an exit handler that keeps the highlight lit only for the
    /// active preset.
    /// </summary>
    public void OnEasyDifficulty()
    {
        OnChangePreset(0);
    }
    public void OnEasyButtonHover()
    {
        EasyHoverElement.SetActive(true);
    }
    public void OnEasyButtonExit()
    {
        if (Preset != DifficultyPresetEnum.Adventurer)
        {
            EasyHoverElement.SetActive(false);
        }
    }
    public void OnSemiEasyButtonExit()
    {
        if (Preset != DifficultyPresetEnum.Mercenary)
        {
            SemiEasyHoverElement.SetActive(false);

        }
    }

    public void OnSemiEasyDifficulty()
    {
        OnChangePreset(1);
    }
    public void OnSemiEasyButtonHover()
    {
        SemiEasyHoverElement.SetActive(true);

    }

    public void OnMediumDifficulty()
    {
        OnChangePreset(2);
    }
    public void OnMediumButtonHover()
    {
        MediumHoverElement.SetActive(true);
    }
    public void OnMediumButtonExit()
    {
        if (Preset != DifficultyPresetEnum.BattleHardened)
        {
            MediumHoverElement.SetActive(false);
        }
    }

    public void OnHardDifficulty()
    {
        OnChangePreset(3);
    }
    public void OnHardButtonHover()
    {
        HardHoverElement.SetActive(true);
    }
    public void OnHardButtonExit()
    {
        if (Preset != DifficultyPresetEnum.Warlord)
        {
            HardHoverElement.SetActive(false);

        }
    }

    public void OnSuperHardDifficulty()
    {
        OnChangePreset(4);
    }

    public void OnSuperHardButtonHover()
    {
        SuperHardHoverElement.SetActive(true);
    }
    public void OnSuperHardButtonExit()
    {
        if (Preset != DifficultyPresetEnum.Emperor)
        {
            SuperHardHoverElement.SetActive(false);

        }
    }

    public void OnCustomDifficulty()
    {
        OnChangePreset(5);
    }
    public void OnCustomButtonHover()
    {
        CustomHoverElement.SetActive(true);
    }
    public void OnCustomButtonExit()
    {
        if (Preset != DifficultyPresetEnum.Custom)
        {
            CustomHoverElement.SetActive(false);
        }
    }

    /// <summary>
    /// Goes through the screen in two steps: the first press leaves the company page for the
    /// difficulty page, and a press while the difficulty page is active starts the game. Both steps
    /// require a non-blank name and title.
    /// </summary>
    public void OnNext()
    {   
        if(CompanyName.GetDisplayText().Trim().Length > 0 && Title.GetDisplayText().Trim().Length > 0)
        {
            // activeInHierarchy also turns false when a parent is inactive, so this tests whether
            // the difficulty page is actually on screen.
            if(DifficultyListTransform.gameObject.activeInHierarchy)
            {
                //then start game
                StartGame();
                FModSounds.Instance.PlayOneShot(FModEvents.EnterDungeonClick);
            }
            else
            {
                FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
                DifficultyListTransform.gameObject.SetActive(true);
                CompanyListTransform.gameObject.SetActive(false);
                // Custom uses the label list and dropdowns instead of a description.
                DifficultyDescription.gameObject.SetActive(Preset != DifficultyPresetEnum.Custom);
                RandomizeParty.gameObject.SetActive(false);
            }
        }
        else
        {
            GenPop pop = PopupManager.Instance.SpawnGenPop("Enter Company Name",
                "A company name is required to continue.");
            pop.AddOkButton();
            pop.Show(true);
        }
    }

    /// <summary>
    /// In the in-game variant there is no company page to return to, so Back closes and destroys
    /// the screen.
    /// </summary>
    public void OnBack()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);

        if (isInGameVariant)
        {
            OnClose();
        }
        else
        {
            DifficultyListTransform.gameObject.SetActive(false);
            CompanyListTransform.gameObject.SetActive(true);
            DifficultyDescription.gameObject.SetActive(false);
            // Restores the randomize-party toggle that OnNext hid, only when the starting point is
            // past "New Game".
            RandomizeParty.gameObject.SetActive(SkipPrologueSelector.GetIndex() != 0);
        }
        
    }

    /// <summary>
    /// Selecting a sigil folder shows its first colour variant and rebuilds the colour list, so the
    /// colour index always refers to the current folder.
    /// </summary>
    public void UpdateSigil(int newIndex)
    {
        var selecteFolder = GlobalPrefabs.Instance.CompanySigilByFolder.ToList()[newIndex].Value;

        CompanySigil.overrideSprite = selecteFolder.ToList()[0].Art;

        UpdateSigilColorList();


    }
    /// <summary>
    /// Uses SigilSelector's current folder; newIndex is a position in that folder's colour list.
    /// </summary>
    public void UpdateSigilColor(int newIndex)
    {
        var selectedFolder = GlobalPrefabs.Instance.CompanySigilByFolder.ToList()[SigilSelector.GetIndex()].Value;
        CompanySigil.overrideSprite = selectedFolder.ToList()[newIndex].Art;
    }

    /// <summary>
    /// Flag-background counterpart of UpdateSigil.
    /// </summary>
    public void UpdateFlagBG(int newIndex)
    {
        var selecteFolder = GlobalPrefabs.Instance.CompanyFlagBGByFolder.ToList()[newIndex].Value;

        CompanyFlagBG.overrideSprite = selecteFolder.ToList()[0].Art;
        UpdateFlagBgColorList();

    }
    public void UpdateFlagBGColor(int newIndex)
    {
        var selectedFolder = GlobalPrefabs.Instance.CompanyFlagBGByFolder.ToList()[BgSelector.GetIndex()].Value;
        CompanyFlagBG.overrideSprite = selectedFolder.ToList()[newIndex].Art;
    }

    /// <summary>
    /// Nothing happens on change; ApplyChanges reads the selector's index.
    /// </summary>
    public void OnChangeIronManMode(int newIndex)
    {
    }
    public void OnChangeAgingMode(int newIndex)
    {
    }
    
    /// <summary>
    /// Sets the dropdown indices, highlight, description and Preset for index 0..4; any other index
    /// falls through to the Custom branch. The dropdowns end up visible only for index 5.
    /// </summary>
    public void OnChangePreset(int newIndex)
    {
        EasyHoverElement.SetActive(false);
        SemiEasyHoverElement.SetActive(false);
        MediumHoverElement.SetActive(false);
        HardHoverElement.SetActive(false);
        SuperHardHoverElement.SetActive(false);
        CustomHoverElement.SetActive(false);
        // Hidden here and shown again only by the Custom branch.
        LabelList.SetActive(false);

        // Decides dropdown visibility at the end; only this exact value shows them, even though
        // the Custom branch accepts any other index.
        const int CUSTOM_INDEX = 5;

        if (newIndex == 0 )
        {
            EasyHoverElement.SetActive(true);
            DifficultyDescription.gameObject.SetActive(true);

            string desc = "Recommended for new players who have little to no experience with the tactical RPG genre." + 
                "<color=#A49684>" +
                ("\n\n- Start with 2500" + Utility.CoinAbbrev) +
                "\n\n- Fewer enemies" +
                "\n\n- Enemies have very low Health and Power" +
                "\n\n- Increased player Accuracy and Ability Charges" +
                "\n\n- New Dungeon Modifiers every 70"+Utility.TimeCostIcon +
                "</color>";

            // On the world map the change is applied from the next dungeon, and the note is added
            // to say so.
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
                desc += "<color=#A49684> (updates in the next Dungeon)</color>";

            DifficultyDescription.SetText(desc);

            // Traced through the option arrays: coin index 6 is 2500, XP index 6 is 70%, index 9
            // is 100%, enemy index 4 is 50%, encounter 0 is "Fewer", time-mod index 7 is 70.
            StartingCoin.value = 6;
            XpGainRate.value = 6;
            InjuryRecoverySpeed.value = 9;
            SalaryRates.value = 9;
            ReputationGainRate.value = 9;
            RenownGainRates.value = 9;
            EnemyHealth.value = 4;
            EnemyAttackPower.value = 4;
            EncounterStrength.value = 0;
            TimeModFrequency.value = 7;
            Preset = DifficultyPresetEnum.Adventurer;
        }
        else if (newIndex == 1 )
        {
            SemiEasyHoverElement.SetActive(true);
            DifficultyDescription.gameObject.SetActive(true);
            string desc = "Recommended for players who are okay with a bit of a challenge, but mostly want to experience the story." +
                "<color=#A49684>" +
                ("\n\n- Start with 1700" + Utility.CoinAbbrev) +
                "\n\n- Fewer enemies" +
                "\n\n- Enemies have reduced Health and Power" +
                "\n\n- Increased player Accuracy and Ability Charges" +
                "\n\n- New Dungeon Modifiers every 60" + Utility.TimeCostIcon +
                "</color>";
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
                desc += "<color=#A49684> (updates in the next Dungeon)</color>";

            DifficultyDescription.SetText(desc);

            // Coin index 5 is 1700, enemy index 6 is 70%, time-mod index 6 is 60.
            StartingCoin.value = 5;
            XpGainRate.value = 9;
            InjuryRecoverySpeed.value = 9;
            SalaryRates.value = 9;
            ReputationGainRate.value = 9;
            RenownGainRates.value = 9;
            EnemyHealth.value = 6;
            EnemyAttackPower.value = 6;
            EncounterStrength.value = 0;
            TimeModFrequency.value = 6;
            Preset = DifficultyPresetEnum.Mercenary;
        }
        else if (newIndex == 2 )
        {
            MediumHoverElement.SetActive(true);
            DifficultyDescription.gameObject.SetActive(true);
            string desc = "Recommended for players who are experienced with tactical RPGs but new to The Iron Oath." +
                "<color=#A49684>" +
                ("\n\n- Start with 1000" + Utility.CoinAbbrev) +
                "\n\n- Normal amount of enemies" +
                "\n\n- Enemies have a moderate amount of Health and Power" +
                "\n\n- New Dungeon Modifiers every 50" + Utility.TimeCostIcon +
                "</color>";
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
                desc += "<color=#A49684> (updates in the next Dungeon)</color>";

            DifficultyDescription.SetText(desc);
            // Coin index 3 is 1000, enemy index 8 is 90%, encounter 1 is "Normal", time-mod index
            // 3 is "48".
            StartingCoin.value = 3;
            XpGainRate.value = 9;
            InjuryRecoverySpeed.value = 9;
            SalaryRates.value = 9;
            ReputationGainRate.value = 9;
            RenownGainRates.value = 9;
            EnemyHealth.value = 8;
            EnemyAttackPower.value = 8;
            EncounterStrength.value = 1;
            TimeModFrequency.value = 3;
            Preset = DifficultyPresetEnum.BattleHardened;
        }
        else if ( newIndex == 3)
        {
            HardHoverElement.SetActive(true);
            DifficultyDescription.gameObject.SetActive(true);

            string desc = "Warlord is intended for those seeking a challenge. A firm grasp of the game's mechanics is recommended."  +
                "<color=#A49684>" +
                ("\n\n- Start with 850" + Utility.CoinAbbrev) +
                "\n\n- Normal amount of enemies" +
                "\n\n- Enemies have slightly increasd Health and Power" +
                "\n\n- New Dungeon Modifiers every 50" + Utility.TimeCostIcon +
                "</color>";

            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
                desc += "<color=#A49684> (updates in the next Dungeon)</color>";

            DifficultyDescription.SetText(desc);
            // Coin index 2 is "900", enemy index 9 is 100%, encounter 2 is "High".
            StartingCoin.value = 2;
            XpGainRate.value = 9;
            InjuryRecoverySpeed.value = 9;
            SalaryRates.value = 9;
            ReputationGainRate.value = 9;
            RenownGainRates.value = 9;
            EnemyHealth.value = 9;
            EnemyAttackPower.value = 9;
            EncounterStrength.value = 2;
            TimeModFrequency.value = 3;
            Preset = DifficultyPresetEnum.Warlord;
        }
        else if ( newIndex == 4)
        {
            SuperHardHoverElement.SetActive(true);
            DifficultyDescription.gameObject.SetActive(true);
            string desc = "A mastery of all mechanics is required to survive this difficulty. Your company will be challenged and your mistakes punished."  + "<color=#A49684>" +
               ("\n\n- Start with 700" + Utility.CoinAbbrev) + 
               "\n\n- Normal amount of enemies" + 
               "\n\n- Enemies have greater Health and Power" + 
               "\n\n- New Dungeon Modifiers every 50" + Utility.TimeCostIcon + "</color>";

            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
                desc += "<color=#A49684> (updates in the next Dungeon)</color>";

            DifficultyDescription.SetText(desc);
            // Coin index 1 is 700, and enemy index 10 is 125%.
            StartingCoin.value = 1;
            XpGainRate.value = 9;
            InjuryRecoverySpeed.value = 9;
            SalaryRates.value = 9;
            ReputationGainRate.value = 9;
            RenownGainRates.value = 9;
            EnemyHealth.value = 10;
            EnemyAttackPower.value = 10;
            EncounterStrength.value = 2;
            TimeModFrequency.value = 3;
            Preset = DifficultyPresetEnum.Emperor;
        }
        else
        {
            CustomHoverElement.SetActive(true);
            DifficultyDescription.gameObject.SetActive(false);
            // Starting values for a new custom game; these are the same indices as the Warlord
            // preset.
            StartingCoin.value = 2;
            XpGainRate.value = 9;
            InjuryRecoverySpeed.value = 9;
            SalaryRates.value = 9;
            ReputationGainRate.value = 9;
            RenownGainRates.value = 9;
            EnemyHealth.value = 9;
            EnemyAttackPower.value = 9;
            EncounterStrength.value = 2;
            TimeModFrequency.value = 3;

            LabelList.SetActive(true);
            // When a campaign is running, each dropdown is matched to the stored value by its
            // option text. If no option matches, the default set just above remains.
            if(isInGameVariant)
            {
                var options = StartingCoin.options;
                for(var r = 0; r < options.Count; r++)
                {
                    // Coins compare as integer text, e.g. stored 1200 matches "1200" at index 4.
                    if(options[r].text == SystemsManager.Instance.DifficultyOptions.StartingCoin.ToString())
                    {
                        StartingCoin.value = r;
                        break;
                    }
                }

                options = XpGainRate.options;
                // Multipliers are scaled to whole percents, e.g. 0.9 becomes "90", which matches
                // "90%" once the % sign is stripped (index 8). Rounding guards against float error
                // such as 0.7 * 100 = 69.99....
                var valueToUse = Mathf.RoundToInt(SystemsManager.Instance.DifficultyOptions.XpMultiplier * 100).ToString();

                for (var x = 0; x < options.Count; x++)
                {
                    var value = options[x].text.ToString().Replace("%", "");
                    if(value == valueToUse)
                    {
                        XpGainRate.value = x;
                        break;
                    }
                }

                options = InjuryRecoverySpeed.options;
                valueToUse = Mathf.RoundToInt(SystemsManager.Instance.DifficultyOptions.InjuryRecoverySpeedMultiplier * 100).ToString();

                for(var x = 0; x < options.Count; x++)
                {
                    var value = options[x].text.ToString().Replace("%", "");
                    if(value == valueToUse)
                    {
                        InjuryRecoverySpeed.value = x;
                        break;
                    }
                }

                options = SalaryRates.options;
                valueToUse = Mathf.RoundToInt(SystemsManager.Instance.DifficultyOptions.ContractCostMultiplier * 100).ToString();
                for (var x = 0; x < options.Count; x++)
                {
                    var value = options[x].text.ToString().Replace("%", "");
                    if (value == valueToUse)
                    {
                        SalaryRates.value = x;
                        break;
                    }
                }

                options = ReputationGainRate.options;
                valueToUse = Mathf.RoundToInt(SystemsManager.Instance.DifficultyOptions.ReputationMultiplier * 100).ToString();
                for (var x = 0; x < options.Count; x++)
                {
                    var value = options[x].text.ToString().Replace("%", "");
                    if (value == valueToUse)
                    {
                        ReputationGainRate.value = x;
                        break;
                    }
                }


                options = RenownGainRates.options;
                valueToUse = Mathf.RoundToInt(SystemsManager.Instance.DifficultyOptions.RenownGainRates * 100).ToString();
                for (var x = 0; x < options.Count; x++)
                {
                    var value = options[x].text.ToString().Replace("%", "");
                    if (value == valueToUse)
                    {
                        RenownGainRates.value = x;
                        break;
                    }
                }

                options = EnemyHealth.options;
                valueToUse = Mathf.RoundToInt(SystemsManager.Instance.DifficultyOptions.EnemyHealth * 100).ToString();
                for (var x = 0; x < options.Count; x++)
                {
                    var value = options[x].text.ToString().Replace("%", "");
                    if (value == valueToUse)
                    {
                        EnemyHealth.value = x;
                        break;
                    }
                }

                options = EnemyAttackPower.options;
                valueToUse = Mathf.RoundToInt(SystemsManager.Instance.DifficultyOptions.EnemyAttackPower * 100).ToString();
                for (var x = 0; x < options.Count; x++)
                {
                    var value = options[x].text.ToString().Replace("%", "");

                    if (value == valueToUse)
                    {
                        EnemyAttackPower.value = x;
                        break;
                    }
                }

                // Uses the enum's integer value directly as the index, relying on EncounterOptions
                // following the enum order.
                EncounterStrength.value = (int)SystemsManager.Instance.DifficultyOptions.EncounterDifficulty;
                options = TimeModFrequency.options;
                for (var x = 0; x < options.Count; x++)
                {
                    if (options[x].text == SystemsManager.Instance.DifficultyOptions.TimeModFrequency.ToString())
                    {
                        TimeModFrequency.value = x;
                        break;
                    }
                }
            }
            Preset = DifficultyPresetEnum.Custom;
        }

        StartingCoin.gameObject.SetActive(newIndex == CUSTOM_INDEX);
        EncounterStrength.gameObject.SetActive(newIndex == CUSTOM_INDEX);
        XpGainRate.gameObject.SetActive(newIndex == CUSTOM_INDEX);
        InjuryRecoverySpeed.gameObject.SetActive(newIndex == CUSTOM_INDEX);
        SalaryRates.gameObject.SetActive(newIndex == CUSTOM_INDEX);
        ReputationGainRate.gameObject.SetActive(newIndex == CUSTOM_INDEX);
        RenownGainRates.gameObject.SetActive(newIndex == CUSTOM_INDEX);
        EnemyHealth.gameObject.SetActive(newIndex == CUSTOM_INDEX);
        EnemyAttackPower.gameObject.SetActive(newIndex == CUSTOM_INDEX);
        TimeModFrequency.gameObject.SetActive(newIndex == CUSTOM_INDEX);
    }

    /// <summary>
    /// Lets cancel input close the screen, takes sole input focus and shows the reticle while the
    /// screen is open.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        AddCloseOnCancel();
        HasSoloFocus = true;
        TioInputManager.Instance.SetReticleVisible(true);
    }
    /// <summary>
    /// Converts the current selections into a fresh DifficultyOptions. Each dropdown index is
    /// looked up in a list parsed from the same array that filled the dropdown.
    /// </summary>
    public void ApplyChanges()
    {
        List<int> startCoin = new List<int>();

        for (int i = 0; i < CoinOptions.Length; i++)
        {
            startCoin.Add(int.Parse(CoinOptions[i]));
        }

        List<float> percentages = new List<float>();

        for (int i = 0; i < BasicPercentageOptions.Length; i++)
        {
            // Text before '%' is scaled to a fraction, e.g. "125%" becomes 125 * 0.01 = 1.25.
            percentages.Add(float.Parse(BasicPercentageOptions[i].Split('%')[0]) * 0.01f);
        }
        List<int> timeMod = new List<int>();
        for (int i = 0; i < TimeModOptions.Length; i++)
        {
            timeMod.Add(int.Parse(TimeModOptions[i]));
        }

        DifficultyOptions = new DifficultyOptions();

        // Only two selector indices exist, so these branches cover every choice; IronManMode keeps
        // its default for any other index.
        if(IronmanSelector.GetIndex() == 0)
        {
            DifficultyOptions.IronManMode = IronManMode.OFF;
        }
        else if(IronmanSelector.GetIndex()  == 1)
        {
            DifficultyOptions.IronManMode = IronManMode.ENABLED;
        }

        
        DifficultyOptions.AgingEnabled = AgingSelector.GetIndex() == 1;
        // Multiple save files are allowed only when iron man is off.
        DifficultyOptions.AllowMultipleSaveFiles = DifficultyOptions.IronManMode == IronManMode.OFF;
        DifficultyOptions.XpMultiplier = percentages[XpGainRate.value];
        DifficultyOptions.InjuryRecoverySpeedMultiplier = percentages[InjuryRecoverySpeed.value];
        DifficultyOptions.ContractCostMultiplier = percentages[SalaryRates.value];
        DifficultyOptions.ReputationMultiplier = percentages[ReputationGainRate.value];
        DifficultyOptions.RenownGainRates = percentages[RenownGainRates.value];
        DifficultyOptions.EnemyHealth = percentages[EnemyHealth.value];
        DifficultyOptions.EnemyAttackPower = percentages[EnemyAttackPower.value];
        DifficultyOptions.EncounterDifficulty = (EncounterDifficultyMode)EncounterStrength.value;
        DifficultyOptions.TimeModFrequency = timeMod[TimeModFrequency.value];
        DifficultyOptions.StartingCoin = startCoin[StartingCoin.value];
        DifficultyOptions.CompanyName = CompanyName.GetDisplayText();
        DifficultyOptions.MyTitle = Title.GetDisplayText();

        // The in-game variant never changes the flag, so it keeps the stored IDs; a new game takes
        // the Name of the art at the chosen folder and colour positions.
        if(isInGameVariant)
        {
            DifficultyOptions.SigilId = SystemsManager.Instance.DifficultyOptions.SigilId;
            DifficultyOptions.FlagBGId = SystemsManager.Instance.DifficultyOptions.FlagBGId;
        }
        else
        {          
            var selecteFolder = GlobalPrefabs.Instance.CompanySigilByFolder.ToList()[SigilSelector.GetIndex()].Value;
            var selectedSigil = selecteFolder.ToList()[SigilColorSelector.GetIndex()];
            var selectedFlagBGFolder = GlobalPrefabs.Instance.CompanyFlagBGByFolder.ToList()[BgSelector.GetIndex()].Value;
            var selectedFlagBg = selectedFlagBGFolder.ToList()[BgColorSelector.GetIndex()];
            DifficultyOptions.SigilId = selectedSigil.Name;
            DifficultyOptions.FlagBGId = selectedFlagBg.Name;
        }

        // Index 1 ("Skip Tutorial Mission") and index 2 ("After Prologue") each set one flag;
        // index 0 sets neither.
        DifficultyOptions.SkipTutorial = SkipPrologueSelector.GetIndex() == 1;
        DifficultyOptions.SkipPrologue = SkipPrologueSelector.GetIndex() == 2;
        DifficultyOptions.DifficultyPreset = Preset;
        DifficultyOptions.RandomizeStartingCharacters = RandomizeParty.isOn;

        // Lists the directories again in the same way as Awake, so the selector's index points to
        // the same folder name.
        var dataDirectories = Directory.GetDirectories(Application.streamingAssetsPath);

        List<string> strippedDirectories = new List<string>();
        foreach (string s in dataDirectories)
        {
            strippedDirectories.Add(Path.GetFileName(s));
        }

        DifficultyOptions.DataFolder = isInGameVariant ? SystemsManager.Instance.DifficultyOptions.DataFolder : strippedDirectories[FileDirectorySelector.GetIndex()];
        // The chosen folder becomes the working directory for GlobalPrefabs.
        GlobalPrefabs.Instance.WorkingDirectory = DifficultyOptions.DataFolder;
        
        // A running campaign keeps its iron man, aging, save-file and easing settings from the
        // live options. The timer can only stay on or turn off, because it requires both the
        // toggle and the stored value.
        if(isInGameVariant)
        {
            DifficultyOptions.CampaignTimerEnabled = CampaignTimer.isOn && SystemsManager.Instance.DifficultyOptions.CampaignTimerEnabled;
            DifficultyOptions.IronManMode = SystemsManager.Instance.DifficultyOptions.IronManMode;
            DifficultyOptions.AgingEnabled = SystemsManager.Instance.DifficultyOptions.AgingEnabled;
            DifficultyOptions.AllowMultipleSaveFiles = SystemsManager.Instance.DifficultyOptions.AllowMultipleSaveFiles;
            DifficultyOptions.IsEasingEnabled = SystemsManager.Instance.DifficultyOptions.IsEasingEnabled;
            // Replaces the live options object instead of editing it, then closes the screen.
            SystemsManager.Instance.DifficultyOptions = DifficultyOptions;
            OnClose();
        }
        else
        {
            DifficultyOptions.CampaignTimerEnabled = CampaignTimer.isOn;
        }
    }

    /// <summary>
    /// Only unchecking the toggle during a running campaign asks for confirmation, because
    /// confirming changes active quests immediately.
    /// </summary>
    public void OnCampaignTimerToggle()
    {
        if(isInGameVariant && CampaignTimer.isOn == false)
        {
            GenPop pop = PopupManager.Instance.SpawnGenPop("Disable Campaign Timer", "Normally you have 30 years to complete your campaign but you can disable all expiration timers for campaign quests with this option.\n\n" +
                "You cannot undo this action. If you disable this it will set all campaign quests to never expire immediately and cannot be undone.\n\nAre you sure you want to disable the campaign timer?");

            pop.AddButton("Yes, disable campaign timers", () =>
            {
                foreach (var q in GuildManager.Instance.GetAllActiveQuests())
                {
                    // Affects only active quests whose node name contains "Quest.Campaign".
                    if (q.Quest.NodeName.Contains("Quest.Campaign"))
                    {
                        q.DaysUntilExpiring = 999999999;
                    }
                }
                // The live options and the toggle are both updated at once, and the listener is
                // removed so the hidden toggle cannot reopen this popup.
                SystemsManager.Instance.DifficultyOptions.CampaignTimerEnabled = false;
                CampaignTimer.onValueChanged.RemoveAllListeners();
                CampaignTimer.gameObject.SetActive(false);
                pop.Shutdown();
            });

            pop.AddButton("No, leave the campaign timers", () =>
            {
                // Re-checking the toggle fires onValueChanged again, but with isOn true this
                // method does nothing, so no second popup appears.
                CampaignTimer.isOn = true;
                pop.Shutdown();
            });
            pop.Show();

        }
    }
    
    /// <summary>
    /// ApplyChanges has to run first so DifficultyOptions is filled before the menu starts the
    /// game.
    /// </summary>
    public void StartGame()
    {
        ApplyChanges();
        Menu.StartGame();
    }

    /// <summary>
    /// After the base close handling, the whole screen object is destroyed.
    /// </summary>
    protected override void OnCloseButton()
    {
        base.OnCloseButton();
        Destroy(gameObject);
    }

    /// <summary>
    /// Public entry point for closing, used by OnBack and ApplyChanges as well as the UI.
    /// </summary>
    public void OnClose()
    {
        OnCloseButton();
    }
}
