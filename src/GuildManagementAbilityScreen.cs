/*
 * Drives the ability screen for one character. SetCharacter stores the character and roster and
 * fills the roster card and class passive. BuildLists then feeds the character's first
 * Icons.Length skills into the icon row and previews one skill in the tooltip panel. Selecting an
 * icon either offers to unlock a locked skill while unlock slots remain, or opens the upgrade
 * screen, which calls back through AbilityUpgraded and RefreshScreen. Close, the tab switches,
 * character switching and refresh show an alert and stop while the activated skill count differs
 * from NumActiveAbilitiesRequired. CurrentCharacter is used throughout, so SetCharacter must run
 * before any handler or disable.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class GuildManagementAbilityScreen : BaseGuildManagementScreen, AbilityIconHelper
{
    [SerializeField] TextMeshProUGUI Header;
    [SerializeField] TextMeshProUGUI DescriptionHeader;
    [SerializeField] TextMeshProUGUI UpgradePoints;
    [SerializeField] TextMeshProUGUI AugmentsHeader;
    [SerializeField] TextMeshProUGUI AugmentsText;
    [SerializeField] GuildMemberRosterCard RosterCard;
    [SerializeField] AbilityIcon SelectedSkillArt;
    [SerializeField] AbilityToolTipUi CurrentSkillUi;
    [SerializeField] GameObject AbilityUpgradeScreenPrefab;
    [SerializeField] AbilityIcon[] Icons;
    [SerializeField] TextMeshProUGUI Passive;
    [SerializeField] GameObject ChangeCharacterContainer;
    /// <summary>
    /// Roster can be null (SetCharacter accepts it); the prev/next handlers check for it before
    /// use.
    /// </summary>
    bool FocusingOnLeft = true;
    IList<BaseClass> Roster;

    /// <summary>
    /// Mirrors TioInputManager.UsingController; it is read in Awake and refreshed every frame by
    /// Update.
    /// </summary>
    bool usingController = false;

    /// <summary>
    /// Set by SetCharacter through an as-cast, so it is null when the character is not a
    /// PlayerBaseClass.
    /// </summary>
    public PlayerBaseClass CurrentCharacter;

    public void Awake()
    {
        CurrentSkillUi.IsCombatTooltip = false;
        Header.SetText(I2.Loc.ScriptLocalization.tio_GuildMngmntHeader);
        DescriptionHeader.SetText(I2.Loc.ScriptLocalization.tio_GuildMngmntDesc);
        SelectedSkillArt.Screen = this;
        usingController = TioInputManager.UsingController;
        // Marks index 2 of the inherited Tabs strip as the selected tab.
        Tabs.SetTabSelected(2);
    }

    /// <summary>
    /// Rebuilds the hint list from scratch. Navigate and Select always appear. Ability and
    /// Customize hints appear on the world map, and Previous/Next appear with a non-empty roster;
    /// both of those groups are skipped in minimal mode. Close is always last.
    /// </summary>
    void SetHints()
    {
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Move", "Navigate"));
        Hints.Add(new HintObject("Confirm", "Select"));

        if(!MinimalMode)
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
            {
                Hints.Add(new HintObject("ScoutDungeon", "Add/Remove Ability"));
                Hints.Add(new HintObject("Customize", "Customize"));
            }

            if (Roster != null && Roster.Count > 0)
            {
                Hints.Add(new HintObject("PrevCharacter", "Previous"));
                Hints.Add(new HintObject("NextCharacter", "Next"));
            }
        }
        Hints.Add(new HintObject("Cancel", "Close"));

        UpdateHints();
    }

    public void OnPrevCharacter()
    {
        if (Roster != null && Roster.Count > 1)
        {
            // Wraps to the last entry when the current character is first. For example, with 4
            // members and the current at index 0, the index is -1, so Roster[3] is selected. A
            // character missing from the roster gives IndexOf -1, then -2, which also wraps to the
            // last entry.
            int index = Roster.IndexOf(CurrentCharacter) - 1;
            SetCharacter(Roster, index < 0 ? Roster[Roster.Count - 1] : Roster[index]);
        }
    }

    public void OnNextCharacter()
    {
        if (Roster != null && Roster.Count > 1)
        {
            // Wraps past the end to Roster[0]. For example, with 4 members and the current at
            // index 3, the index is 4, so Roster[0] is selected. A character missing from the
            // roster gives IndexOf -1, then 0, which selects the first member.
            int index = Roster.IndexOf(CurrentCharacter) + 1;
            SetCharacter(Roster, index >= Roster.Count ? Roster[0] : Roster[index]);
        }
    }

    protected override void OnCloseButton()
    {
        // Closing is refused with an alert unless exactly NumActiveAbilitiesRequired skills are
        // active; too many is refused as well as too few.
        if(CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
        {
            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can resume.",true);
            pop.AddOkButton();
            pop.Show();
            return;
        }
        
        Destroy(gameObject);
    }

    public void NextAbility(PlayerSkill skill)
    {
        PlayerSkill newSkill = null;
        // Scans six icons for the one showing CurrentSkillUi.Skill and takes the next icon's
        // skill, wrapping icon 5 to icon 0. Icons must hold at least six entries, and the skill
        // parameter is not read. With no match nothing changes. The preview moves without the
        // hover sound.
        for (int i = 0; i < 6; ++i)
        {
            if (CurrentSkillUi.Skill == Icons[i].CurSkill)
            {
                if (i == 5)
                {
                    newSkill = Icons[0].CurSkill;
                }
                else
                {
                    newSkill = Icons[i + 1].CurSkill;
                }
            }
        }

        if (newSkill != null)
        {
            OnAbilitySelected(newSkill);
            MouseOver(newSkill, false);
        }
    }

    public void PrevAbility(PlayerSkill skill)
    {
        // Same scan as NextAbility in the other direction, wrapping icon 0 to icon 5.
        PlayerSkill newSkill = null;
        for (int i = 0; i < 6; ++i)
        {
            if (CurrentSkillUi.Skill == Icons[i].CurSkill)
            {
                if (i == 0)
                {
                    newSkill = Icons[5].CurSkill;
                }
                else
                {
                    newSkill = Icons[i - 1].CurSkill;
                }
            }
        }

        if (newSkill != null)
        {
            OnAbilitySelected(newSkill);
            MouseOver(newSkill, false);
        }
    }

    public void SetCharacter(IList<BaseClass> roster, BaseClass character)
    {
        RosterCard.SetCharacter(character, this);
        CurrentCharacter = character as PlayerBaseClass;
        Roster = roster;
        Passive.SetText(character.ClassIcon);
        Passive.GetComponent<UiElementWithTooltip>().SetTooltip(character.ClassDescription + "\n\n" + character.PassiveDescription);
        BuildLists();

        // The change-character container is hidden for a null or one-member roster or in minimal
        // mode. Nothing in this class sets it active again, so it stays hidden for characters set
        // later.
        if (roster == null || roster.Count == 1 || MinimalMode)
        {
            ChangeCharacterContainer.SetActive(false);
        }

        SetHints();
    }

    public void Update()
    {
        usingController = TioInputManager.UsingController;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveVert", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Move", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("PrevTab", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Customize", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("PrevCharacter", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("NextCharacter", HandleInput, this));
        

        HasSoloFocus = true;
        UpdateHints();
        TioInputManager.Instance.SetReticleVisible(true);
    }

    public void MouseOver(PlayerSkill skill)
    {
        MouseOver(skill,true);
    }
    public void MouseOver(PlayerSkill skill, bool playHoverSound)
    {
        if (playHoverSound)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.HoverOverTile);
        }

        SelectedSkillArt.SetSkill(skill, false);
        CurrentSkillUi.FullTooltipInfo = false;
        CurrentSkillUi.SetSkill(skill);

        AugmentsHeader.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_AbilityScreenAugmentHeader"));
        // Upgrade text of four characters or fewer is treated as empty and shown as the localized
        // None.
        if (skill.UpgradeData.GetTooltipString().Length > 4)
        {
            AugmentsText.SetText(skill.UpgradeData.GetTooltipString());
        }
        else
        {
            AugmentsText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_None"));
        }
        
        // Forces a canvas update so the new tooltip and augment text lay out in the same frame.
        Canvas.ForceUpdateCanvases();
    }

    void BuildLists()
    {


        IList<PlayerSkill> skills = CurrentCharacter.GetPlayerSkills();
        // canUpgode is true while NumPotentialCombatAbilities exceeds NumAbilitiesUnlocked; for
        // example, 6 potential and 4 unlocked leaves 2 slots. skills must hold at least
        // Icons.Length entries.
        bool canUpgode = (CurrentCharacter.NumPotentialCombatAbilities - CurrentCharacter.NumAbilitiesUnlocked) > 0;
        for (int i = 0; i < Icons.Length; i++)
        {
            Icons[i].Screen = this;
            Icons[i].SetSkill(skills[i],true, canUpgode);
        }

        // Previews index 1 of GetSkills, not of the player-skill list. The hover sound plays only
        // outside minimal mode.
        MouseOver(CurrentCharacter.GetSkills()[1] as PlayerSkill, !MinimalMode);
        RefreshText();
    }

    public void OnAbilitySelected(PlayerSkill skill)
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);

        // The unlock prompt appears only for a locked skill while unlock slots remain, with the
        // count clamped at zero. Otherwise the skill tree opens directly, even for a locked skill.
        if (skill.IsUnlocked == false && Mathf.Max(0, CurrentCharacter.NumPotentialCombatAbilities - CurrentCharacter.NumAbilitiesUnlocked) > 0)
        {
            GenPop pop = PopupManager.Instance.SpawnGenPopWithHeader("Unlock Ability?", "Do you want to unlock " + skill.Name + "?",550);
            pop.AddCancelButton();
            
            pop.AddButton("Unlock Ability", delegate ()
            {
                FModSounds.Instance.PlayOneShot(FModEvents.EnterDungeonClick);
                skill.IsUnlocked = true;
                // Also sets the skill for combat when NumAbilitiesUnlocked, read after IsUnlocked
                // is set, is 4 or less.
                if(CurrentCharacter.NumAbilitiesUnlocked <= 4)
                {
                    skill.IsBeingUsedForCombat = true;
                }

                // Redraws the icons and recomputes canUpgode before the popup shuts down.
                BuildLists();
                pop.Shutdown();
            });

            pop.AddButton("View Ability Tree", delegate ()
            {
                ShowSkillTree(skill);
                pop.Shutdown();
            });

            pop.Show();

            return;
        }

        ShowSkillTree(skill);
    }

    void ShowSkillTree(PlayerSkill skill)
    {
        // The upgrade screen is parented under the object tagged Canvas and receives this screen
        // as its AbilityIconHelper for callbacks.
        Instantiate(AbilityUpgradeScreenPrefab, GameObject.FindGameObjectWithTag("Canvas").transform).GetComponent<GuildCharacterAbilityUpgradesScreen>().SetAbility(CurrentCharacter, skill, this);
    }

    /// <summary>
    /// Called back after an upgrade. It refreshes the text and icons without calling MouseOver, so
    /// the preview panel keeps its current skill.
    /// </summary>
    public void AbilityUpgraded(PlayerSkill skill)
    {
        FModSounds.Instance.PlayOneShot(FModEvents.EnterDungeonClick);

        RefreshText();

        bool canUpgode = (CurrentCharacter.NumPotentialCombatAbilities - CurrentCharacter.NumAbilitiesUnlocked) > 0;

        IList<PlayerSkill> skills = CurrentCharacter.GetPlayerSkills();
        for (int i = 0; i < Icons.Length; i++)
        {
            Icons[i].Screen = this;
            Icons[i].SetSkill(skills[i], true, canUpgode);
        }
    } 

    void RefreshText()
    {
        if (Mathf.Max(0, CurrentCharacter.NumPotentialCombatAbilities - CurrentCharacter.NumAbilitiesUnlocked) > 0)
        {
            Passive.GetComponent<UiElementWithTooltip>().SetTooltip("New ability unlocked! Select a new one to unlock it.\n\n" + CurrentCharacter.ClassDescription + "\n\n" + CurrentCharacter.PassiveDescription);            
            
        }else
        {
            Passive.GetComponent<UiElementWithTooltip>().SetTooltip(CurrentCharacter.PassiveDescription);
        }

        // Inside a dungeon and outside a city, the label says active abilities cannot change.
        // Otherwise it shows the equipped count against the requirement, e.g. 3/4, plus upgrade
        // points.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !CityViewerController.Instance.IsInCity)
        {
            UpgradePoints.SetText("Cannot change active abilities during missions | Ability Points Available: " + CurrentCharacter.AbilityUpgradePoints);
        }else
        {
            UpgradePoints.SetText(CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count +"/" +  CurrentCharacter.NumActiveAbilitiesRequired +" Abilities Equipped | Upgrade Points : " + CurrentCharacter.AbilityUpgradePoints);
        }
        
    }

    bool HandleInput(string action, HandledInputObject inputValue)
    {
        // retVal starts false, and only Customize outside minimal mode and Confirm set it true.
        // The character-switch and tab paths return false even after acting.
        bool retVal = false;

        if (!retVal)
        {
            switch (action)
            {
                case "PrevCharacter":
                    if (inputValue.AsBool && !MinimalMode)
                    {
                        if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
                        {
                            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can resume.",true);
                            pop.AddOkButton();
                            pop.Show();
                            break;
                        }

                        OnPrevCharacter();
                            
                    }
                    break;
                case "NextCharacter":
                    if (inputValue.AsBool && !MinimalMode)
                    {
                        if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
                        {
                            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can resume.",true);
                            pop.AddOkButton();
                            pop.Show();
                            break;
                        }

                        OnNextCharacter();
                    }
                    break;
                case "Customize":
                    if (inputValue.AsBool && !MinimalMode)
                    {
                        // Customize shows an alert only on the world map with a wrong active
                        // count. Either way it is reported as handled and nothing else happens
                        // here.
                        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP &&  CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired )
                        {
                            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you do that.",true);
                            pop.AddOkButton();
                            pop.Show();
                        }
                        retVal = true;
                    }
                    break;
                case "PrevTab":
                    if (inputValue.AsBool)
                    {
                        if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
                        {
                            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can resume.",true);
                            pop.AddOkButton();
                            pop.Show();
                            break;
                        }

                        // Opens the gear screen for the roster card's character with the same
                        // roster and modes, then destroys this screen.
                        GuildManager.Instance.GoToGearScreen(transform.parent, RosterCard.Character, Roster, IsRestrictiveMode,MinimalMode);
                        Destroy(gameObject);
                    }
                    break;
                case "Confirm":
                    if (inputValue.AsBool)
                    {
                        retVal = true;
                    }
                    break;
            }
        }
        return retVal;
    }

    public void OnDetailsTab()
    {
        if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
        {
            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can resume.",true);
            pop.AddOkButton();
            pop.Show();
            return;
        }
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        GuildManager.Instance.GoToDetailsScreen(transform.parent, RosterCard.Character, Roster, IsRestrictiveMode,MinimalMode);
        Destroy(gameObject);
    }

    /// <summary>
    /// Rebuilds the screen by closing it and opening a fresh ability screen; if closing is blocked
    /// by the active count, the old screen stays and no new one is opened.
    /// </summary>
    public override void RefreshPage()
    {
        OnCloseButton();
        if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
        {
            return;
        }
        GuildManager.Instance.GoToAbilityScreen(transform.parent, CurrentCharacter, Roster, IsRestrictiveMode,MinimalMode);
    }

    public override void SetRestrictiveMode(bool minimalMode)
    {
        base.SetRestrictiveMode(minimalMode);
        // The edit button is hidden whatever value is passed.
        RosterCard.SetEditButtonVisibility(false);
    }

    protected override void OnDisable()
    {
        // Calls GetCombatActiveSkills(true) on the current character before the base cleanup; its
        // return value is discarded.
        CurrentCharacter.GetCombatActiveSkills(true);
        base.OnDisable();
    }

    public void OnGearTab()
    {
        if (CurrentCharacter.GetPlayerSkillsCurrentlyActivated().Count != CurrentCharacter.NumActiveAbilitiesRequired)
        {
            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Alert", "You need to have " + CurrentCharacter.NumActiveAbilitiesRequired + " abilities active before you can resume.",true);
            pop.AddOkButton();
            pop.Show();
            return;
        }
        FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick);
        GuildManager.Instance.GoToGearScreen(transform.parent, RosterCard.Character, Roster, IsRestrictiveMode,MinimalMode);
        Destroy(gameObject);
    }

    public PlayerBaseClass GetCurrentCharacter()
    {
        return CurrentCharacter;
    }

    /// <summary>
    /// Part of AbilityIconHelper; on this screen SetAbility and MouseExit do nothing.
    /// </summary>
    public void SetAbility(BaseClass character, PlayerSkill skill, AbilityIconHelper screen)
    {
    }

    /// <summary>
    /// Rewrites only the passive tooltip and the points label; the icons stay as they are.
    /// </summary>
    public void RefreshScreen()
    {
        RefreshText();
    }

    public void MouseExit(PlayerSkill skill)
    {
    }
}
