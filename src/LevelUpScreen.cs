/*
 * Runs the level-up screen for one player character. SetCharacter records the character's current
 * sub-stats as a baseline, fills the attribute rows, then calls BuildLists. BuildLists redraws the
 * texts and ability icons, and shows each stat's change since that baseline as a bonus. Attribute
 * picks wait in ChosenToLevelUp and are only taken from the character's points when the screen
 * exits. Ability icons and the spawned upgrade screen call back through AbilityIconHelper.
 * SetCharacter must run before anything that reads CurrentCharacter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using I2.Loc;
using TMPro;

public class LevelUpScreen : InputHandlerBase, AbilityIconHelper
{
    [SerializeField]
    TioScrollRect AttributesScrollRect;

    [SerializeField]
    TextMeshProUGUI Header;

    [SerializeField]
    TextMeshProUGUI NameText;

    [SerializeField]
    TioMeter XpMeter;

    [SerializeField]
    TextMeshProUGUI XpText;
    [SerializeField]
    TextMeshProUGUI AttributePointsText;

    [SerializeField]
    TextMeshProUGUI ClassNameText;
    [SerializeField]
    TextMeshProUGUI RankText;
    [SerializeField]
    TextMeshProUGUI UnlockAbilityText;

    [SerializeField]
    TioPortraits Portrait;

    [SerializeField]
    private AttributeListItem HPItem;
    [SerializeField]
    private AttributeListItem SpiritItem;
    [SerializeField]
    private AttributeListItem AtkItem;
    [SerializeField]
    private AttributeListItem CritChanceItem;
    [SerializeField]
    private AttributeListItem CritDamageItem;
    [SerializeField]
    private AttributeListItem AccItem;
    [SerializeField]
    private AttributeListItem DefItem;
    [SerializeField]
    private AttributeListItem EvaItem;
    [SerializeField]
    private AttributeListItem SpdItem;
    [SerializeField]
    private AttributeListItem MovItem;
    [SerializeField]
    private AttributeListItem PerceptionItem;
    [SerializeField]
    public GameObject CloseButtonGameObject;
    [SerializeField]
    public AbilityToolTipUi AbilityTooltip;

    /// <summary>
    /// Attribute picks not yet paid for. A stat can appear more than once, since adding does not
    /// check for duplicates. The count is subtracted from AttributePointsAvailable for display, and
    /// again for real in ActuallyExit.
    /// </summary>
    List<CharacterEnums.CharacterStats> ChosenToLevelUp = new List<CharacterEnums.CharacterStats>();

    public GameObject AbilityUpgradeScreenPrefab;
    private GameObject UpgradeScreen;
    [SerializeField]
    private AbilityIcon[] Icons;

    private PlayerBaseClass CurrentCharacter;

    /// <summary>
    /// The cur* fields are the baseline captured in SetCharacter. BuildLists subtracts them from
    /// freshly read values to get the bonus shown on each row. They stay 0 until SetCharacter runs.
    /// </summary>
    private float curHp;
    private float curSpirit;
    private float curAtk;
    private float curCritChance;
    private float curCritDamage;
    private float curAcc;
    private float curDef;
    private float curEva;
    private float curSpd;
    private float curMov;
    private float curPer;
    /// <summary>
    /// Set by ShowSkillTree. NextAbility and PrevAbility locate this skill among Icons to step to a
    /// neighbour.
    /// </summary>
    PlayerSkill CurSkillSelected;
 
    /// <summary>
    /// Fills the hint bar entries, sets the header, and starts with the ability tooltip hidden and
    /// in non-combat mode.
    /// </summary>
    public void Awake()
    {
        Header.SetText(LocalizationManager.GetTranslation("tio_LevelUpHeader"));
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Move", "Navigate"));
        Hints.Add(new HintObject("Confirm", "Select"));
        Hints.Add(new HintObject("Cancel", "Close"));
        AbilityTooltip.IsCombatTooltip = false;
        AbilityTooltip.gameObject.SetActive(false);
    }

    

    public void SetCharacter(BaseClass character)
    {
        // The character must be a PlayerBaseClass. Otherwise the cast yields null and the
        // following calls on CurrentCharacter cannot run.
        CurrentCharacter = character as PlayerBaseClass;
        // Max HP is recalculated before it is read below, so the HP baseline matches the value
        // BuildLists will compare against.
        CurrentCharacter.RecalculateMaxHP();
        Portrait.SetCharacter(character);
        XpMeter.SetFillPercent(character.CurrentCharacterLevel.ToString(), character.GetXpToLevelPercent(), character.GetXpTooltip());
        // Raises the level-up dialogue trigger for this character, then plays whatever dialogue it
        // queued.
        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ON_LEVEL_UP, character);
        DynamicDialogueManager.Instance.PlayDialogue();

        // HP uses the max value while the others use current values, the same way the reads in
        // BuildLists do, so the differences compare like with like.
        curHp = CurrentCharacter.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP);
        curSpirit = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPIRIT);
        curAtk = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ATK);
        curCritChance = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.CRIT_CHANCE);
        // Crit damage is rounded here and again in BuildLists, so its bonus is a whole number.
        curCritDamage = Utility.RoundToInt(CurrentCharacter.GetBonusCritDamage());
        curAcc = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ACCURACY);
        curDef = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF);
        curEva = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.EVA);
        curSpd = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPD);
        curMov = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MOV);
        curPer = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.PER);

        HPItem.SetText(ScriptLocalization.tio_AttributeHealth, curHp.ToString(),CharacterEnums.CharacterSubStats.HP, CurrentCharacter);
        AtkItem.SetText(ScriptLocalization.tio_AttributeAtkPwr, curAtk.ToString(), CharacterEnums.CharacterSubStats.ATK, CurrentCharacter);
        PerceptionItem.SetText(ScriptLocalization.tio_AttributePerception, curPer.ToString(), CharacterEnums.CharacterSubStats.PER, CurrentCharacter);
        CritChanceItem.SetText(ScriptLocalization.tio_AttributeCritChance, curCritChance + "%", CharacterEnums.CharacterSubStats.CRIT_CHANCE, CurrentCharacter);
        SpiritItem.SetText(ScriptLocalization.tio_AttributeSpirit, curSpirit.ToString(), CharacterEnums.CharacterSubStats.SPIRIT, CurrentCharacter);
        // Crit damage is displayed as 25 plus the bonus and accuracy as 50 plus the value. For
        // example, a bonus crit damage of 10 shows "35%" and an accuracy of 12 shows "62%". The
        // bonus rows in BuildLists add no offset, because it cancels out in the difference.
        CritDamageItem.SetText(ScriptLocalization.tio_AttributeCritDmg, (25f + curCritDamage).ToString() + "%", CharacterEnums.CharacterSubStats.CRIT_DAMAGE, CurrentCharacter);
        AccItem.SetText(ScriptLocalization.tio_AttributeAccuracy, (50f + curAcc).ToString() + "%", CharacterEnums.CharacterSubStats.ACCURACY, CurrentCharacter);
        DefItem.SetText(ScriptLocalization.tio_AttributeDefense, curDef + "%", CharacterEnums.CharacterSubStats.DEF, CurrentCharacter);
        EvaItem.SetText(ScriptLocalization.tio_AttributeEvasion, curEva + "%", CharacterEnums.CharacterSubStats.EVA, CurrentCharacter);
        SpdItem.SetText(ScriptLocalization.tio_AttributeSpeed, curSpd.ToString(), CharacterEnums.CharacterSubStats.SPD, CurrentCharacter);
        MovItem.SetText(ScriptLocalization.tio_AttributeMovement, curMov.ToString(), CharacterEnums.CharacterSubStats.MOV, CurrentCharacter);


        // The first draw compares stats against the baseline just read.
        BuildLists();
    }
    /// <summary>
    /// Scans the first six Icons for the one holding CurSkillSelected and selects the skill after
    /// it, wrapping from index 5 to 0. Icons needs at least six entries. If no icon matches, or the
    /// neighbour has no skill, nothing is selected.
    /// </summary>
    public void NextAbility(PlayerSkill curSkill)
    {
        PlayerSkill nextSkill = null;
        for (int i = 0; i < 6; i++)
        {
            if (CurSkillSelected == Icons[i].CurSkill)
            {
                if (i == 5)
                {
                    nextSkill = Icons[0].CurSkill;
                }
                else
                {
                    nextSkill = Icons[i + 1].CurSkill;
                }
            }
        }
        if (nextSkill != null)
        {
            OnAbilitySelected(nextSkill);
        }

    }
    /// <summary>
    /// Mirror of NextAbility: selects the skill before the matching icon, wrapping from index 0 to
    /// 5.
    /// </summary>
    public  void PrevAbility(PlayerSkill curSkill)
    {
        PlayerSkill previousSkill = null;
        for (int i = 0; i < 6; i++)
        {
            if (CurSkillSelected == Icons[i].CurSkill)
            {
                if (i == 0)
                {
                    previousSkill = Icons[5].CurSkill;
                }
                else
                {
                    previousSkill = Icons[i - 1].CurSkill;
                }
            }
        }
        if (previousSkill != null)
        {
            OnAbilitySelected(previousSkill);
        }

    }
    public void CloseButton()
    {
        OnCloseButton();
    }
    /// <summary>
    /// With upgrade points left, a popup offers two choices. "Spend points" only closes the popup,
    /// leaving this screen open. "Close menu" exits. With no points left, the screen exits at once.
    /// </summary>
    protected override void OnCloseButton()
    {

        if (CurrentCharacter.AbilityUpgradePoints > 0)
        {
            GenPop p = PopupManager.Instance.SpawnSimpleGenPop("Info", "You have unspent ability upgrade points. Select an ability you wish to upgrade. You may also choose to spend the points at a later time in the roster management menu.", true);
                        p.AddButton("Spend points", () => 
                        {
                        
                            p.Shutdown();
                        }); 
            p.AddButton("Close menu",()=> 
            {
                                    ActuallyExit();
                                    p.Shutdown();
            } );
            p.Show();
        }else
        {
            ActuallyExit();
        }
    }
   
    /// <summary>
    /// Removes every queued occurrence of the stat, not just one. For example, [ATK, ATK, DEF]
    /// becomes [DEF] after undoing ATK.
    /// </summary>
    public void UndoPointToAttribute(CharacterEnums.CharacterStats stat)
    {
        ChosenToLevelUp.RemoveAll(d => d == stat);
        BuildLists();
    }
    /// <summary>
    /// Does not check RemainingPoints itself. Callers decide whether a point is still available.
    /// </summary>
    public void AddPointToAttribute(CharacterEnums.CharacterStats stat)
    {
        ChosenToLevelUp.Add(stat);
        BuildLists();
    }
    /// <summary>
    /// Deducts one available point per queued pick, so the total deducted equals
    /// ChosenToLevelUp.Count. The finished-leveling event fires only when both the ability upgrade
    /// points and the attribute points are zero afterwards. The screen object is then destroyed.
    /// </summary>
    private void ActuallyExit()
    {

        foreach (CharacterEnums.CharacterStats stat in ChosenToLevelUp)
        {
            CurrentCharacter.AttributePointsAvailable--;
        }
        CurrentCharacter.RecalculateMaxHP();
        if (CurrentCharacter.AbilityUpgradePoints == 0 && CurrentCharacter.AttributePointsAvailable == 0)
        {
            EventManager.Instance.TriggerCharacterFinishedLevelingUp(CurrentCharacter);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Routes "Move" input to the attribute scroll rect and closes on cancel. Takes solo input
    /// focus and shows the reticle while the screen is active.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        Inputs.Add(TioInputManager.Instance.RegisterInput("Move", HandleInput, this));
        AddCloseOnCancel();
        HasSoloFocus = true;
        UpdateHints();
        TioInputManager.Instance.SetReticleVisible(true);
    }

    /// <summary>
    /// Redraws everything from the character's current state. It runs after each change: attribute
    /// picks, ability unlocks and upgrades.
    /// </summary>
    void BuildLists()
    {
        CurrentCharacter.RecalculateMaxHP();
        NameText.SetText(CurrentCharacter.CharacterInfo.FirstName);
        // Shows progress within the current level. For example, with 350 XP and level thresholds
        // of 300 and 500, it reads "50/200".
        XpText.SetText(LocalizationManager.GetTranslation("tio_CurrentXP") + ": " + (CurrentCharacter.XP - GuildManager.GetXpForLevel(CurrentCharacter.CurrentCharacterLevel)) + "/" + (GuildManager.GetXpForLevel(CurrentCharacter.CurrentCharacterLevel+1) - GuildManager.GetXpForLevel(CurrentCharacter.CurrentCharacterLevel)));
        // Same count as RemainingPoints: available points minus queued picks.
        AttributePointsText.SetText("<sprite name=\"levelUp\">" + LocalizationManager.GetTranslation("tio_AttributePointsAvailable", (CurrentCharacter.AttributePointsAvailable - ChosenToLevelUp.Count).ToString()));
        ClassNameText.SetText(CurrentCharacter.ClassNameDisplay);
        UnlockAbilityText.SetText(CurrentCharacter.ClassIcon);
        // When the character has more potential abilities than unlocked ones, the tooltip and rank
        // text also prompt the player to unlock a new ability.
        if (Mathf.Max(0, CurrentCharacter.NumPotentialCombatAbilities - CurrentCharacter.NumAbilitiesUnlocked) > 0)
        {
            UnlockAbilityText.GetComponent<UiElementWithTooltip>().SetTooltip("Choose a new ability to unock it\n\n" + CurrentCharacter.ClassDescription + "\n\n" + CurrentCharacter.PassiveDescription);
            RankText.SetText(LocalizationManager.GetTranslation("tio_Rank") + ": " + CurrentCharacter.RankLabel + " (" + CurrentCharacter.NumPotentialCombatAbilities + Utility.UpIcon + " Abilities)\n" + LocalizationManager.GetTranslation("tio_AbilityUpgradePoints", CurrentCharacter.AbilityUpgradePoints.ToString())+"\n" +Utility.PlusIcon+"<color=#E0DBCA>Choose New Ability To Unlock</color>");
        }
        else
        {
            UnlockAbilityText.GetComponent<UiElementWithTooltip>().SetTooltip(CurrentCharacter.ClassDescription + "\n\n" + CurrentCharacter.PassiveDescription);
            RankText.SetText(LocalizationManager.GetTranslation("tio_Rank") + ": " + CurrentCharacter.RankLabel + " (" + CurrentCharacter.NumPotentialCombatAbilities + " Abilities)\n" + LocalizationManager.GetTranslation("tio_AbilityUpgradePoints", CurrentCharacter.AbilityUpgradePoints.ToString()));
        }


        // Icon i shows skills[i], so the skill list needs at least Icons.Length entries.
        // canLearnAbility lets each icon know whether a locked skill can be unlocked now.
        var skills = CurrentCharacter.GetPlayerSkills();
        bool canLearnAbility = CurrentCharacter.NumPotentialCombatAbilities - CurrentCharacter.NumAbilitiesUnlocked > 0;
        for (int i = 0; i < Icons.Length; i++)
        {
            Icons[i].Screen = this;
            Icons[i].SetSkill(skills[i], false, canLearnAbility);
        }

        // Read the same way as the baseline in SetCharacter, so each bonus equals the current
        // value minus the baseline.
        var newHp = CurrentCharacter.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP);
        var newSpirit = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPIRIT);
        var newAtk = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ATK);
        var newCritChance = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.CRIT_CHANCE);
        var newCritDamage = Utility.RoundToInt(CurrentCharacter.GetBonusCritDamage());
        var newAcc = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ACCURACY);
        var newDef = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF);
        var newEva = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.EVA);
        var newSpd = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPD);
        var newMov = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MOV);
        var newPer = CurrentCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.PER);
        HPItem.SetBonusAmount(newHp - curHp);
        AtkItem.SetBonusAmount(newAtk - curAtk );
        PerceptionItem.SetBonusAmount(newPer - curPer);
        // Percentage bonuses use "0.#", which drops a trailing zero. For example, 1.5 shows "1.5%"
        // and 2.0 shows "2%".
        CritChanceItem.SetBonusAmount((newCritChance - curCritChance).ToString("0.#") + "%");
        SpiritItem.SetBonusAmount(newSpirit - curSpirit);
        CritDamageItem.SetBonusAmount((newCritDamage - curCritDamage).ToString("0.#") + "%");
        AccItem.SetBonusAmount((newAcc - curAcc).ToString("0.#") + "%");
        DefItem.SetBonusAmount((newDef - curDef).ToString("0.#") + "%");
        EvaItem.SetBonusAmount((newEva - curEva).ToString("0.#") + "%");
        SpdItem.SetBonusAmount(newSpd - curSpd);
        MovItem.SetBonusAmount(newMov - curMov);
    }

    public int RemainingPoints()
    {
        return CurrentCharacter.AttributePointsAvailable - ChosenToLevelUp.Count;
    }

    /// <summary>
    /// Returns whatever the scroll rect reports for the action.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        return AttributesScrollRect.HandleInput(action, inputValue);
    }

    
    /// <summary>
    /// A locked skill, while an unlock slot is free, asks for confirmation first. Every other case
    /// opens the ability tree directly, including locked skills when no slot is free.
    /// </summary>
    public void OnAbilitySelected(PlayerSkill skill)
    {

        if (!skill.IsUnlocked && Mathf.Max(0, CurrentCharacter.NumPotentialCombatAbilities - CurrentCharacter.NumAbilitiesUnlocked) > 0)
        {
            var pop = PopupManager.Instance.SpawnGenPopWithHeader("Unlock Ability?",
                "Do you want to unlock " + skill.Name + "?", 550);
            pop.AddCancelButton();
            pop.AddButton("Unlock Ability", () => {
                FModSounds.Instance.PlayOneShot(FModEvents.EnterDungeonClick);
                // The skill is set for combat use only while NumAbilitiesUnlocked is at most 4.
                // BuildLists then refreshes the icons and the unlock prompt.
                skill.IsUnlocked = true;
                if(CurrentCharacter.NumAbilitiesUnlocked <= 4){
                    skill.IsBeingUsedForCombat = true;
                }
                BuildLists();
                pop.Shutdown();
            } );
            pop.AddButton("View Ability Tree", () =>
            {
                ShowSkillTree(skill);
                pop.Shutdown();
            });
            pop.Show();
        }
        else
        {
            ShowSkillTree(skill);
        }
    }

    /// <summary>
    /// Spawns the upgrade screen under the object tagged "Canvas" and passes this screen as its
    /// helper, so it can call AbilityUpgraded, NextAbility and PrevAbility. The UpgradeScreen field
    /// keeps only the latest instance.
    /// </summary>
    private void ShowSkillTree(PlayerSkill skill)
    {

        UpgradeScreen = Instantiate(AbilityUpgradeScreenPrefab, GameObject.FindGameObjectWithTag("Canvas").transform);
        UpgradeScreen.GetComponent<AbilityIconHelper>().SetAbility(CurrentCharacter, skill, this);

        // Recorded so NextAbility and PrevAbility know where to step from.
        CurSkillSelected = skill;
    }

    public PlayerBaseClass GetCurrentCharacter()
    {
        return CurrentCharacter;
    }

    /// <summary>
    /// Shows the shared tooltip for the hovered skill. MouseExit hides it again.
    /// </summary>
    public void MouseOver(PlayerSkill skill)
    {
        AbilityTooltip.gameObject.SetActive(true);
        AbilityTooltip.SetSkill(skill);
    }
    /// <summary>
    /// Redraws after an upgrade so the point counts and icons reflect it.
    /// </summary>
    public void AbilityUpgraded(PlayerSkill skill)
    {
        BuildLists();
    }

    public void SetAbility(BaseClass character, PlayerSkill skill, AbilityIconHelper screen)
    {
        
    }

    public void RefreshScreen()
    {
       
    }

    public void MouseExit(PlayerSkill skill)
    {
        AbilityTooltip.gameObject.SetActive(false);
    }
}
