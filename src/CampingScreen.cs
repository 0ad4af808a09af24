/*
 * Runs the camp screen. OnEnable works out an incense point budget, fills the party portraits and
 * localized labels, and blurs the camera. During setup, the player toggles incense through
 * ChooseIncense and fills two lookout slots through OnWatchSelected or ChooseLookout. Each change
 * passes through UpdateIncenseTimeText and UpdateDetailsText, which refresh the remaining budget,
 * the effect lists and the ambush text. The begin button acts twice. The first press ends setup
 * and starts DoRest, which applies each selected incense and then sets CloseOnContinue. The second
 * press clears the camp time modifiers, ends the rest and destroys the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TIO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CampingScreen : InputHandlerBase
{
    public Button BeginCampButton;

    /// <summary>
    /// Toggled by ChooseIncense. The summed PointCost of these entries is checked against
    /// IncensePoints, and their order sets both the order of the effect text lines and the order
    /// DoRest applies effects.
    /// </summary>
    public List<CampingIncense> IncenseSelected = new List<CampingIncense>();

    [SerializeField] private TioScrollRect LookoutList;
    [SerializeField] private TioScrollRect IncenseList;
    [SerializeField] private TextMeshProUGUI Header;
    [SerializeField] private TextMeshProUGUI CampLengthText;
    [SerializeField] private TextMeshProUGUI LookoutText;
    [SerializeField] private TextMeshProUGUI EffectsOfIncenseText;
    [SerializeField] private TextMeshProUGUI SecondaryEffectsOfIncenseText;
    [SerializeField] private TextMeshProUGUI CampingButtonText;
    [SerializeField] private TextMeshProUGUI EffectsOfIncenseHeader;
    [SerializeField] private TextMeshProUGUI SecondaryEffectsOfIncenseHeader;
    [SerializeField] private TextMeshProUGUI IncenseHeaderText;
    [SerializeField] private TextMeshProUGUI IncenseTimeText;
    [SerializeField] private TextMeshProUGUI DetailsText;
    [SerializeField] private UiHintObject HintLeftBtn;
    [SerializeField] private UiHintObject HintRightBtn;
    /// <summary>
    /// Filled in alive-party order by OnEnable; slots past the party size are deactivated.
    /// </summary>
    [SerializeField] private PlayerStatsCampingUI[] Portraits;
    [SerializeField] private GameObject IncenseAnimHighlight;
    [SerializeField] private GameObject IncenseAnimDefault;
    [SerializeField] private UiElementWithTooltip IncenseTooltip;
    [SerializeField] private UiElementWithTooltip PrimaryHeaderTooltip;
    [SerializeField] private UiElementWithTooltip SecondaryHeaderTooltip;

    public PlayerStatsCampingUI GetPortrait(BaseClass bc)
    {
        // Returns null when no portrait holds that character.
        return Portraits.FirstOrDefault(d => d.mCharacter == bc);
    }

    [SerializeField] private CanvasGroup FaderGroup;

    /// <summary>
    /// The two lookout slots; null means empty. Characters in these slots are left out of secondary
    /// incense effects in DoIncenseEffects.
    /// </summary>
    public BaseClass Lookout0;
    public BaseClass Lookout1;

    /// <summary>
    /// Budget set in OnEnable. IncensePointsUsed is recomputed from IncenseSelected on every
    /// UpdateIncenseTimeText call.
    /// </summary>
    public int IncensePoints;
    public int IncensePointsUsed;
    /// <summary>
    /// Stays true until the first begin press; after that OnWatchSelected ignores clicks.
    /// </summary>
    public bool InSetupPhase = true;

    private int TotalTimeCost;

    public GameObject IncensePopupPrefab;

    /// <summary>
    /// False during setup. DoRest sets it once effects are applied, which turns the begin button
    /// into a close button and skips the no-incense confirmation.
    /// </summary>
    private bool CloseOnContinue;


    public override void OnEnable()
    {
        base.OnEnable();
        // Keeps the fader hidden until DoRest shows it at the end of the rest.
        FaderGroup.alpha = 0;

        FModSounds.Instance.PlayMusic(FModEvents.CampingTheme);

        // The base budget is 10, or 5 for ImmediatelyAfterCombat quests, and the bonuses below add
        // on top. Example: a short quest on a fortified tile with an upgrade amount of 2 and a
        // Survivalist value of 3 gives 5 + 2 + 3 = 10.
        IncensePoints = 10;

        if (PartyManager.Instance.CurrentCachedQuest != null && PartyManager.Instance.CurrentCachedQuest.DungeonLength == DungeonLength.ImmediatelyAfterCombat)
        {
            IncensePoints = 5;
        }

        if (TioDungeons.Instance.MapManager.CurrentTile.EventIcon.ActualIcon==TileEventIcon.Fortified)
        {
            IncensePoints += GuildManager.Instance.Upgrades.ExtendedCampAmount();
        }

        if (PartyManager.Instance.HasJob(CharacterJobEnum.Survivalist))
        {
            // The job value is a float that the cast truncates toward zero, so 2.7 adds 2.
            IncensePoints += (int) DynamicDataManager.Instance.CharacterJobs[CharacterJobEnum.Survivalist].Value;
        }


        IncenseTooltip.SetTooltip("Modify incense");
        PrimaryHeaderTooltip.SetTooltip("Primary effects of incense are applied to your entire party");
        SecondaryHeaderTooltip.SetTooltip("Those on lookout do not receive secondary effects from incense.");
        Header.SetText(ScriptLocalization.tio_CampingHeader);
        EffectsOfIncenseHeader.SetText(ScriptLocalization.tio_CampingPrimaryEffectsHeader);
        SecondaryEffectsOfIncenseHeader.SetText(ScriptLocalization.tio_CampingSecondaryEffectsHeader);
        CampingButtonText.SetText(ScriptLocalization.tio_BeginCampingButton);
        EffectsOfIncenseText.SetText("");
        SecondaryEffectsOfIncenseText.SetText("");
        // Matches what UpdateDetailsText produces with both lookout slots empty, so the first text
        // agrees with later refreshes.
        DetailsText.SetText(LocalizationManager.GetTranslation("tio_CampDisruptChance", RestingManager.Instance.GetChanceOfAmbush().ToString(), "0", "2", true));
        HintLeftBtn.SetHint("PrevTab", "");
        HintRightBtn.SetHint("NextTab", "");


        // Collects each child's Image in hierarchy order. This must happen before
        // UpdateIncenseTimeText, which recolors these pips through UpdateTimePips.
        foreach (Transform child in TimePipsTransform)
        {
            TimePips.Add(child.GetComponent<Image>());
        }


        UpdateIncenseTimeText();

        var party = PartyManager.Instance.GetCurrentAliveParty();

        // Portrait i shows alive member i. Members beyond Portraits.Length get no portrait, and
        // the second loop hides unused portraits. For example, 3 alive members and 4 portraits
        // hides slot 3.
        for (int i = 0; i < party.Count; i++)
        {
            if (i < Portraits.Length)
            {
                Portraits[i].SetCharacter(party[i]);
            }
        }
        for (int i = party.Count; i < Portraits.Length; i++)
        {
            Portraits[i].gameObject.SetActive(false);
        }
        CameraAnimManager.Instance.Effects.DoBlur();

        Loader.Instance.FadeIn();

        // Uses the first alive member as the speaker, so at least one alive member is required
        // here.
        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.OPEN_CAMPSITE, PartyManager.Instance.GetCurrentAliveParty()[0]);
        DynamicDialogueManager.Instance.PlayDialogue();
    }

    private void UpdateDetailsText()
    {
        // Counts the filled slots (0 to 2) and rebuilds the ambush text with the current chance.
        float chance = RestingManager.Instance.GetChanceOfAmbush();
        int lookout = 0;
        if (Lookout0 != null)
        {
            lookout++;
        }
        if (Lookout1 != null)
        {
            lookout++;
        }
        DetailsText.SetText(LocalizationManager.GetTranslation("tio_CampDisruptChance", chance.ToString(), lookout.ToString(), "2" , true));
    }

    /// <summary>
    /// Toggles a character in or out of lookout. The HEAVY_EYES time modifier blocks any change and
    /// shows a popup. Otherwise the character fills the first empty slot, unless it already sits in
    /// the other slot, in which case it is removed from the slot holding it. Example: Lookout0 = A
    /// and Lookout1 empty; clicking A skips both fill branches and clears slot 0. With both slots
    /// full, clicking a third character changes nothing.
    /// </summary>
    public void OnWatchSelected(BaseClass character)
    { 
        if (!InSetupPhase)
            return;

        if (TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.HEAVY_EYES))
        {
            TimePartyModifier mod = DynamicDataManager.Instance.GetTimeMod(TimePartyModEnum.HEAVY_EYES);
            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Unable To Be Placed On Lookout", "The Time Modifier \"" + mod.Name + "\" is preventing anyone from being put on lookout for the time being.");
            pop.AddOkButton();
            pop.Show();
            return;
        }

        // The inequality test stops one character from filling both slots.
        if (Lookout0 == null && Lookout1 != character)
        {
            Lookout0 = character;
            UpdateDetailsText();

            return;
        }

        if (Lookout1 == null && Lookout0 != character)
        {
            Lookout1 = character;
            UpdateDetailsText();
            return;
        }

        if (Lookout0 == character)
        {
            Lookout0 = null;
        }
        else if (Lookout1 == character)
        {
            Lookout1 = null;
        }

        UpdateDetailsText();
    }



    /// <summary>
    /// Sums PointCost over the selection; an empty selection gives 0.
    /// </summary>
    private int GetTotalPointCostOfIncenseSelected()
    {
        int points = 0;
        foreach (CampingIncense item in IncenseSelected)
        {
            points += item.PointCost;
        }
        return points;
    }

    public void UpdateIncenseTimeText()
    {
        IncensePointsUsed = GetTotalPointCostOfIncenseSelected();

        // Remaining points = budget minus cost. Example: a budget of 10 with costs 4 and 8 gives
        // -2, which is shown in red and disables the begin button.
        int diff = IncensePoints - IncensePointsUsed;
        if (diff < 0)
        {
            BeginCampButton.interactable = false;
            IncenseTimeText.SetText(LocalizationManager.GetTranslation("tio_CampingUnspentTime", "<color=red>" + diff + "</color>", true));
        }
        else
        {
            BeginCampButton.interactable = true;
            IncenseTimeText.SetText(LocalizationManager.GetTranslation("tio_CampingUnspentTime", diff.ToString(), true));
        }

        // Each selected incense adds one newline-terminated line to both lists; an empty selection
        // shows "---" instead.
        string primaryEffects = "";
        string secondaryEffects = "";
        foreach (CampingIncense item in IncenseSelected)
        {
            primaryEffects += item.GetPrimaryEffectDescription() + "\n";
            secondaryEffects += item.GetSecondaryEffectDescription() + "\n";
        }

        if (primaryEffects=="")
        {
            primaryEffects = "---";
        }
        if (secondaryEffects == "")
        {
            secondaryEffects = "---";
        }
        EffectsOfIncenseText.SetText(primaryEffects);
        SecondaryEffectsOfIncenseText.SetText(secondaryEffects);

        // Every selection change therefore also refreshes the pips and the lookout and ambush
        // text.
        UpdateTimePips();
        UpdateDetailsText();
    }

    protected override void OnDisable()
    {
        // Closes any open incense popup and removes the blur that OnEnable applied.
        DestroyIncensePop();
        CameraAnimManager.Instance.Effects.UnDoBlur();
        base.OnDisable();
    }

    /// <summary>
    /// Hover handlers: they swap the highlighted and default incense visuals.
    /// </summary>
    public void IncenseEnter()
    {
        IncenseAnimHighlight.SetActive(true);
        IncenseAnimDefault.SetActive(false);
    }
    public void IncenseExit()
    {
        IncenseAnimHighlight.SetActive(false);
        IncenseAnimDefault.SetActive(true);
    }

    /// <summary>
    /// The single open incense selection popup, or null when none is open.
    /// </summary>
    private GameObject CampingIncenseSelectionPop;


    public void IncenseClick()
    {
        // Opens at most one popup. It is parented to the object tagged UiBottom, centered, given
        // this screen as its Screen, and asked to build its lists before being stored.
        if (CampingIncenseSelectionPop == null)
        {
            IncenseAnimHighlight.SetActive(true);
            IncenseAnimDefault.SetActive(false);
            var incensePop = Instantiate(IncensePopupPrefab, Vector3.zero, Quaternion.identity, GameObject.FindGameObjectWithTag("UiBottom").transform);
            incensePop.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            incensePop.GetComponent<CampingIncenseSelectionPop>().Screen = this;
            incensePop.GetComponent<CampingIncenseSelectionPop>().BuildLists();
            CampingIncenseSelectionPop = incensePop;

        }

    }

    public void DestroyIncensePop()
    {
        // Does nothing when no popup is open. Clearing the field lets IncenseClick open a new
        // popup.
        if (CampingIncenseSelectionPop != null)
        {
            Destroy(CampingIncenseSelectionPop);
            CampingIncenseSelectionPop = null;
        }
    }

    /// <summary>
    /// Writes a slot directly, with none of the setup-phase, HEAVY_EYES or duplicate checks of
    /// OnWatchSelected. Any index other than 0 targets slot 1.
    /// </summary>
    public void ChooseLookout(int index, BaseClass character)
    {
        if (index == 0)
        {
            Lookout0 = character;
        }
        else
        {
            Lookout1 = character;
        }

        UpdateIncenseTimeText();
    }

    /// <summary>
    /// Toggles an incense and returns true only when it was newly added. Removing it returns false.
    /// An add that would exceed the budget also returns false, plays the "Extra" trigger and
    /// changes nothing. Example: a budget of 10 with 7 used rejects a cost of 4 (11 &gt; 10) but
    /// accepts a cost of 3.
    /// </summary>
    public bool ChooseIncense(CampingIncense incense)
    {
        FModSounds.Instance.PlayOneShot(FModEvents.Toggle);
        bool result = true;
        if (IncenseSelected.Contains(incense))
        {
            IncenseSelected.Remove(incense);
            UpdateIncenseTimeText();
            result= false;
        }
        else if (GetTotalPointCostOfIncenseSelected() + incense.PointCost <= IncensePoints)
        {
            IncenseSelected.Add(incense);
            UpdateIncenseTimeText();
            result= true;
        }
        else
        {
            TimeRemainingAnimator.SetTrigger("Extra");
            result= false;
        }

        _UpdatePortraitPreviewInfo();

        return result;
    }

    private void _UpdatePortraitPreviewInfo()
    {
    }

    // Button Events //----------------------------------------------------------------------//

    public void OnBeginCampButton()
    {
        // Asks for confirmation only before camping with nothing selected. "No" just closes the
        // popup; "Yes" continues the same way a direct press would.
        if (IncenseSelected.Count==0 && !CloseOnContinue)
        {
            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("No Incense Selected", "Are you sure you want to camp without using any incense?");
            pop.AddButton("No", () => { pop.Shutdown(); });
            pop.AddButton("Yes", () => { pop.Shutdown(); _DoCampButtonStart(); });
            pop.Show();
        }
        else
        {
            _DoCampButtonStart();
        }
    }

    private void _DoCampButtonStart()
    {
        DestroyIncensePop();

        // Second press, after DoRest: removes the lookout and heavy-eyes modifiers, resets the
        // camp pip counter, ends the rest, and destroys the screen, whose OnDisable then removes
        // the blur.
        if (CloseOnContinue)
        {
            TioDungeons.Instance.MapManager.DungeonTime.SignalModIsRemoved(TimePartyModEnum.ON_THE_LOOKOUT);
            TioDungeons.Instance.MapManager.DungeonTime.SignalModIsRemoved(TimePartyModEnum.HEAVY_EYES);
            TioDungeons.Instance.MapManager.DungeonTime.NumPipsSinceLastCamp = 0;

            TioDungeons.Instance.ShowHints(true);
            RestingManager.Instance.EndRest();

            Destroy(gameObject);
        }
        else
        {
            // First press: removes hunger, leaves setup so lookout clicks are ignored, and hides
            // the button until DoRest shows it again.
            TioDungeons.Instance.MapManager.DungeonTime.SignalModIsRemoved(TimePartyModEnum.HUNGER);
            InSetupPhase = false;
            BeginCampButton.gameObject.SetActive(false);
            BeginCampButton.GetComponentInChildren<TextMeshProUGUI>().SetText(ScriptLocalization.tio_CampingBtnUsed);
            if (IncenseSelected.Count > 0)
            {
                FModSounds.Instance.PlayOneShot(FModEvents.LightIncense);
            }
            StartCoroutine(DoRest());   
        }
    }

    /// <summary>
    /// Shows a notice and then yields frame by frame until pop compares equal to null. Because
    /// DoRest yields on this coroutine, the rest waits until then.
    /// </summary>
    IEnumerator FellAsleepPop(BaseClass bc)
    {
        GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Narcolepsy", bc.CharacterInfo.FirstLastName + " was unable to stay awake and has fallen asleep while on watch.");
        pop.AddOkButton();
        pop.Show();
        while (pop!=null)
        { 
            yield return null;
        }
    }

    IEnumerator DoRest()
    {
        // Waits out any active conversation, such as the dialogue started in OnEnable, then pauses
        // briefly.
        while (ConversationManager.Instance.DialogueActive)
        {
            yield return null;
        }
        yield return new WaitForSeconds(.6f);

        // Random.Range(0,100) yields 0 to 99, so "< 50" means a 50 in 100 chance for each lookout
        // with Narcolepsy. This check runs before the effects are applied, so a lookout who fell
        // asleep is no longer in a slot and gets secondary effects.
        if (Lookout0!=null && Lookout0.HasTrait(CharacterTrait.Narcolepsy) && UnityEngine.Random.Range(0,100)<50)
        {
            BaseClass bc = Lookout0;
            Lookout0 = null;
            // ChooseLookout also refreshes the budget and lookout text after the slot is cleared.
            ChooseLookout(0, null);
            yield return FellAsleepPop(bc);
        }
        if (Lookout1 != null && Lookout1.HasTrait(CharacterTrait.Narcolepsy) && UnityEngine.Random.Range(0, 100) < 50)
        {
            BaseClass bc = Lookout1;
            Lookout1 = null;
            ChooseLookout(1, null);
            yield return FellAsleepPop(bc);
        }


        // Effects are applied in selection order. The primary effect goes to the whole alive
        // party, and the secondary effect goes to everyone except the lookouts.
        foreach (CampingIncense incense in IncenseSelected)
        {
            DoIncenseEffects(incense.PrimaryEffect, true);
            DoIncenseEffects(incense.SecondaryEffect, false);
        }

        yield return new WaitForSeconds(.5f);
        TioDungeons.Instance.MapManager.DungeonTime.JustRested();
        // From this point the begin button acts as the close button through _DoCampButtonStart.
        CloseOnContinue = true;
        BeginCampButton.gameObject.SetActive(true);
        BeginCampButton.GetComponentInChildren<TextMeshProUGUI>().SetText(ScriptLocalization.tio_CampingBtnFinished);

        // Shows the fader and lets it catch pointer input before the camping event plays.
        FaderGroup.alpha = 1;
        FaderGroup.blocksRaycasts = true;


        RestingManager.Instance.PlayEvent("camping");
    }

    public List<CampingIncense> GetAvailableIncense()
    {
        // Builds a new list of unlocked incense on each call.
        return RestingManager.Instance.AllIncense.Where(d => d.Unlocked).ToList();
    }

    List<Image> TimePips = new List<Image>();
    [SerializeField]private Transform TimePipsTransform;


    [SerializeField] private Animator TimeRemainingAnimator;

    /// <summary>
    /// The first TotalTimeCost pips are drawn opaque white and the rest in a faint tint. Example: a
    /// cost of 3 over 5 pips makes pips 0 to 2 white and pips 3 and 4 faint.
    /// </summary>
    private void UpdateTimePips()
    {
        for (int i = 0; i < TimePips.Count; i++)
        {
            if (i < TotalTimeCost)
            {
                TimePips[i].color = new Color(1, 1, 1, 1);
            }
            else
            {
                TimePips[i].color = new Color(0.5188679f, 0.4510913f, 0.4087309f, 0.15f);
            }
        }
    }

    private void DoIncenseEffects(IncenseEffectEnum incense, bool isPrimary)
    {
        // Copies the alive party so removing lookouts leaves the manager's list untouched. Empty
        // slots are null, so removing them matches nothing. The PlayerBaseClass casts below expect
        // every member to be of that type.
        List<BaseClass> party = PartyManager.Instance.GetCurrentAliveParty().ToList();
        if (isPrimary==false)
        {
            party.Remove(Lookout0);
            party.Remove(Lookout1);
        }

        // Each effect reads its tuning values from data; only RestoreHpForSpiritLost uses Value2.
        float value = DynamicDataManager.Instance.IncenseEffects[incense].Value;
        float value2 = DynamicDataManager.Instance.IncenseEffects[incense].Value2;

        switch (incense)
        {
            case IncenseEffectEnum.LargeHealthRecovery:
            case IncenseEffectEnum.MediumHealthRecovery:
            case IncenseEffectEnum.LowHealthRecovery:
            case IncenseEffectEnum.LargeHealthAndMoraleRecovery:
                {
                    foreach (BaseClass c in party)
                    {
                        // Heals a fraction of max HP. Example: max 80 with a value of 0.25 heals
                        // 20.
                        c.HealSelf(Utility.RoundToInt(c.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * value));
                    }
                    break;
                }
            case IncenseEffectEnum.LargeSpiritRecovery:
            case IncenseEffectEnum.MediumSpiritRecovery:
            case IncenseEffectEnum.LowSpiritRecovery:
                {
                    foreach (BaseClass c in party)
                    {
                        c.ModifySpirit((int)value, true);
                    }
                    break;
                }
            case IncenseEffectEnum.BonusGoldForRestOfDungeon:
                {
                    // Assignment replaces any earlier multiplier instead of adding to it; the same
                    // applies to resource drops and next-encounter HP.
                    TioDungeons.Instance.BonusGoldMultiplier = value;
                    break;
                }
            case IncenseEffectEnum.BonusXpForRestOfDungeon:
                {
                    TioDungeons.Instance.BonusXpMultiplier = value;
                    break;
                }
            case IncenseEffectEnum.GainHealthPerCombatCleared:
                {
                    foreach (BaseClass c in party)
                    {
                        float amount = c.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * value;
                        // The per-combat heal is truncated before it is multiplied by combats won.
                        // Example: max 50 with a value of 0.05 gives 2.5, truncated to 2, and 3
                        // wins then heal 6.
                        c.HealSelf((int)amount * TioDungeons.Instance.CombatEncountersWon);
                    }
                    break;
                }
            case IncenseEffectEnum.IncreaseResourceDropRate:
                {
                    TioDungeons.Instance.BonusResourceDrops = value;
                    break;
                }
            case IncenseEffectEnum.Lose25PercentOfMaxHp:
                {
                    foreach (BaseClass c in party)
                    {
                        // Subtracts a rounded fraction of max HP.
                        c.ModifyHP(Utility.RoundToInt(-c.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * value));
                    }
                    break;
                }
            case IncenseEffectEnum.RevealDestination:
                {
                    TioDungeons.Instance.RevealExit();
                    break;
                }
            case IncenseEffectEnum.MediumSpiritLoss:
                {
                    foreach (BaseClass c in party)
                    {
                        c.ModifySpirit((int)(-value), true);
                    }
                    break;
                }
            case IncenseEffectEnum.RestoreHpForSpiritLost:
                {
                    foreach (BaseClass c in party)
                    {
                        // Measures the spirit actually removed rather than the nominal value, so
                        // the HP change follows whatever ModifySpirit applied. Example: spirit
                        // falling from 10 to 6 with Value2 = 3 gives a change of 12.
                        float prev = c.GetSpirit();
                        c.ModifySpirit((int)(-value), true);
                        c.ModifyHP(Utility.RoundToInt((prev - c.GetSpirit()) * value2));
                    }
                    break;
                }
            case IncenseEffectEnum.LoseHpSmall:
                {
                    foreach (BaseClass c in party)
                    {
                        c.ModifyHP((int)(-value));
                    }
                    break;
                }
            case IncenseEffectEnum.NextEncounterHpReduced75Percent:
                {
                    TioDungeons.Instance.NextEncounterEnemiesHpReducedToX = value;
                    break;
                }
            case IncenseEffectEnum.Random1StaminaPerCombat:
                {
                    // Repeats the recovery once per combat won; with zero wins nothing happens.
                    for (int i = 0; i < TioDungeons.Instance.CombatEncountersWon; i++)
                    {
                        foreach (BaseClass c in party)
                        {
                            (c as PlayerBaseClass).RecoverRandomAbilityCharge((int)value);
                        }
                    }
                    break;
                }
            case IncenseEffectEnum.RandomlyRestoreAbilityChargesLarge:
            case IncenseEffectEnum.RandomlyRestoreAbilityChargesMedium:
            case IncenseEffectEnum.RandomlyRestoreAbilityChargesSmall:
            case IncenseEffectEnum.Random1Stamina:
                {
                    foreach (BaseClass c in party)
                    {
                        (c as PlayerBaseClass).RecoverRandomAbilityCharge((int)value);
                    }
                    break;
                }
            case IncenseEffectEnum.RestoreBleedoutFully:
                {
                    foreach (BaseClass c in party)
                    {
                        PlayerBaseClass pbc = c as PlayerBaseClass;
                        // Refills each member's bleed-out pips to their total.
                        pbc.CurrentBleedOutPips = pbc.TotalBleedOutPips;
                    }
                    break;
                }
            case IncenseEffectEnum.StabilizeInjuries:
                {
                    foreach (BaseClass c in party)
                    {
                        (c as PlayerBaseClass).ApplyBandage(true);
                    }
                    break;
                }
            case IncenseEffectEnum.DivideSpiritUpEvenly:
                {
                    // Averages spirit over the affected members and writes the rounded average to
                    // each base value. Example: 4, 7 and 10 all become 7.
                    float totalSpirit = 0;
                    float memberCount = 0;
                    foreach (BaseClass c in party)
                    {
                        PlayerBaseClass pbc = c as PlayerBaseClass;
                        totalSpirit += pbc.GetSpirit();
                        memberCount++;
                    }
                    float newSpirit = totalSpirit / memberCount;
                    foreach (BaseClass c in party)
                    {
                        (c as PlayerBaseClass).GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue = Utility.RoundToInt(newSpirit);
                    }
                    break;
                }
            case IncenseEffectEnum.AdvanceTimeToNextModifier:
                {
                    TioDungeons.Instance.MapManager.DungeonTime.AdvanceTime(TimeActionEnum.ForceToNextMod);
                    break;
                }
            case IncenseEffectEnum.GainScouting:
                {
                    PartyManager.Instance.AddScoutingAmount((int) value);
                    break;
                }
            case IncenseEffectEnum.UncoverShrines:
                {
                    TioDungeons.Instance.RevealShrines();
                    break;
                }
            case IncenseEffectEnum.RandomlyRestoreAbilityChargesAll:
                {
                    foreach (BaseClass c in party)
                    {
                        (c as PlayerBaseClass).ResetAllAbilityUses();
                    }
                    break;
                }
            case IncenseEffectEnum.HpSetToLowPercentOfMaxHp:
                {
                    foreach (BaseClass c in party)
                    {
                        // Sets HP to a fraction of max whatever HP was before. Example: max 60
                        // with a value of 0.1 becomes 6.
                        c.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = c.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * ( value );
                    }
                    break;
                }
            case IncenseEffectEnum.None:
                {
                    break;
                }
            // Accepted with no action here, so it does not reach the error log below.
            case IncenseEffectEnum.ReduceCampEventsChance:  break;
            default:
                {
                    Debug.LogError(incense.ToString() + " isn't implemented");
                    break;
                }
        }

        // Refreshes stats UI only for members in the filtered list, so lookouts are skipped after
        // secondary effects.
        foreach (BaseClass c in party)
        {
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(c);
        }
    }


}
