/*
 * Tracks dungeon time as pips on a meter and hands out time modifiers each time the meter fills.
 * Actions call AdvanceTime, which turns the action into a pip count, applies per-step penalties,
 * and passes the count to SetTimer. SetTimer starts AnimateTime, which waits for any earlier
 * animation, fills the meter, grants a modifier on overflow and carries the remainder forward.
 * Granted modifiers go into ActiveTimeMods, appear as a popup and an icon, and their immediate
 * effects run in DoTimeModEffects. Other code queries them through HasTimeMod and GetTimeMod, and
 * SaveData and LoadData must read and write the same fields in the same order.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TIO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DungeonTime : MonoBehaviour
{
    /// <summary>
    /// Pips in the current meter cycle, from 0 up to NumPipsPerMod; it resets to the leftover pips
    /// each time the meter fills.
    /// </summary>
    public int CurrentTime { get; private set; }
    /// <summary>
    /// Running total of every pip added by AnimateTime; it is never reduced on rollover.
    /// </summary>
    public int TotalTime { get; private set; }
    /// <summary>
    /// Meter capacity; Awake replaces this default with the difficulty setting plus any bonuses,
    /// and LOST_TIME lowers it by one per grant.
    /// </summary>
    public int NumPipsPerMod = 20;

    /// <summary>
    /// Index into the current quest's TimeMods list for the next modifier granted when the meter
    /// fills.
    /// </summary>
    private int NextModIndex;
    /// <summary>
    /// Count of completed meter fills; UpdateText shows it plus one as a Roman numeral.
    /// </summary>
    private int NumRotations;
    public int NumPipsSinceLastCamp;

    [SerializeField]
    private CanvasGroup CanvasGroup;
    [SerializeField]
    private Transform IconsContainer;
    [SerializeField]
    private TextMeshProUGUI RotationsText;
    [SerializeField]
    private TextMeshProUGUI PipsText;
    [SerializeField]
    private Image MeterMask;
    [SerializeField]
    private UiElementWithTooltip Tooltip;
    [SerializeField]
    private TextMeshProUGUI PositiveNumber;
    [SerializeField]
    private TextMeshProUGUI NegativeNumber;
    [SerializeField]
    private GameObject PositiveMod;
    [SerializeField]
    private GameObject NegativeMod;
    [SerializeField]
    private RectTransform ModifierList;

    /// <summary>
    /// True while AnimateTime is running; later SetTimer calls wait on this before they start.
    /// </summary>
    public bool IsAnimating
    {
        get { return AnimatingTimePips; }
    }

    /// <summary>
    /// Every granted modifier in grant order, including entries later marked inactive by
    /// SignalModIsRemoved; the query methods filter on Active, but the hover list and save data do
    /// not.
    /// </summary>
    public List<TimePartyModifierCached> ActiveTimeMods = new List<TimePartyModifierCached>();

    private bool AnimatingTimePips;
    /// <summary>
    /// Set when a modifier popup is created and cleared one frame after DoTimeModEffects finishes;
    /// IsBlockingInput reads it.
    /// </summary>
    private bool TimeModPopupShowing;
    public NewTimeModPop TimeModPopup;

    /// <summary>
    /// Starts hidden with an empty meter. The capacity is built from the difficulty frequency plus
    /// optional bonuses, so a frequency of 20 with a TimeDilation value of 5 gives 25 pips per
    /// modifier.
    /// </summary>
    public void Awake()
    {
        CanvasGroup.alpha = 0;
        CurrentTime = 0;
        TotalTime = 0;
        NumPipsSinceLastCamp = 0;
        NumRotations = 0;
        MeterMask.fillAmount = 0;
        NumPipsPerMod = SystemsManager.Instance.DifficultyOptions.TimeModFrequency;
        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.TimeDilation))
        {
            NumPipsPerMod += (int)PartyManager.Instance.GetDungeonMod(DungeonModsEnum.TimeDilation).Value;
        }

        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.TutorialTime))
        {
            NumPipsPerMod += (int)PartyManager.Instance.GetDungeonMod(DungeonModsEnum.TutorialTime).Value;
        }

        if (PartyManager.Instance.HasJob(CharacterJobEnum.Pathfinder))
        {
            NumPipsPerMod += (int)DynamicDataManager.Instance.CharacterJobs[CharacterJobEnum.Pathfinder].Value2;
        }

        Tooltip.SetTooltip(LocalizationManager.GetTranslation("tio_tooltipTimeMeterDesc"));

        UpdateText();
        // Refreshes the positive and negative badge counts right away; the detailed list itself
        // stays hidden until a hover handler shows it.
        UpdateModifierList(true);
        ModifierList.gameObject.SetActive(false);
    }

    public void OnPositiveModHover()
    {
        ModifierList.gameObject.SetActive(true);
        UpdateModifierList(true);
    }

    public void OnPositiveModExit()
    {
        ModifierList.gameObject.SetActive(false);
    }

    public void OnNegativeModHover()
    {
        ModifierList.gameObject.SetActive(true);
        UpdateModifierList(false);
    }

    public void OnNegativeModExit()
    {
        ModifierList.gameObject.SetActive(false);
    }

    private class TempModDisplayData
    {
        public string Name;
        public string Description;
        public bool IsPositive;
    }

    /// <summary>
    /// Rebuilds both badge counts and the hover list from the time modifiers and the party's
    /// dungeon modifiers. Each entry fills one pair of children in ModifierList: the text child at
    /// an even index from 2 and the next child after it. The boolean argument does not change which
    /// entries are shown.
    /// </summary>
    private void UpdateModifierList(bool showPositive)
    {
        var tempData = new List<TempModDisplayData>();
        int posNumber = 0;
        int negNumber = 0;
        //Time mods
        foreach (var mod in ActiveTimeMods)
        {
            var data = DynamicDataManager.Instance.GetTimeMod(mod.ModEnum);
            var displayData = new TempModDisplayData();
            displayData.Name = data.Name;
            displayData.Description = data.PlainText;
            // Time-mod data stores positivity as an integer, where 1 means positive; dungeon-mod
            // data below uses a bool.
            displayData.IsPositive = data.IsPositive == 1;

            if (displayData.IsPositive)
                posNumber++;
            else
                negNumber++;
            tempData.Add(displayData);
        }

        //Dungeon Mods
        foreach (var mod in PartyManager.Instance.DungeonMods)
        {
            var data = DynamicDataManager.Instance.DungeonMods[mod];
            var displayData = new TempModDisplayData();
            displayData.Name = data.Name;
            displayData.Description = data.Description;
            displayData.IsPositive = data.IsPositive;
            if (displayData.IsPositive)
                posNumber++;
            else
                negNumber++;
            tempData.Add(displayData);
        }

        //enable/disable the icon and number of positive and negative
        if (posNumber > 0)
        {
            PositiveNumber.SetText(posNumber.ToString());
            PositiveMod.SetActive(true);
        }
        else
            PositiveMod.SetActive(false);

        if (negNumber > 0)
        {
            NegativeNumber.SetText(negNumber.ToString());
            NegativeMod.SetActive(true);
        }
        else
            NegativeMod.SetActive(false);

        //order the list to show negative and then positive
        tempData = tempData.OrderBy(d => d.IsPositive).ToList();

        int dataIndex = 0;
        // Children 0 and 1 are never touched. For example, with 3 entries and 10 children, pairs
        // 2/3, 4/5 and 6/7 are filled, and at i = 8 children 7 and 8 are hidden. The pair at index
        // 2 is only hidden when i is greater than 2, so it is never hidden by this loop.
        for (int i = 2; i < ModifierList.childCount; i+=2)
        {
            if (dataIndex < tempData.Count)
            {
                ModifierList.GetChild(i).gameObject.SetActive(true);
                ModifierList.GetChild(i).GetComponent<TextMeshProUGUI>().SetText((tempData[dataIndex].IsPositive ? "<color=#4a9db5>" : "<color=#c50d1d>") + tempData[dataIndex].Name + ":</color> " + tempData[dataIndex].Description);
                ModifierList.GetChild(i+1).gameObject.SetActive(true);

                dataIndex++;
            }
            else if(i > 2)
            {
                ModifierList.GetChild(i - 1).gameObject.SetActive(false);
                ModifierList.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only refreshes the labels, because resting does not change CurrentTime here.
    /// </summary>
    public void JustRested()
    {
        UpdateText();
    }

    /// <summary>
    /// Empties the current cycle without changing TotalTime, NumRotations or NumPipsSinceLastCamp.
    /// </summary>
    public void ForceSetTime()
    {
        CurrentTime = 0;
        MeterMask.fillAmount = 0;
        UpdateText();
    }

    public void OnCombatStart()
    {
        CanvasGroup.alpha = 0;
        CanvasGroup.blocksRaycasts = false;
        CanvasGroup.interactable = false;
    }
    public void OnCombatEnd()
    {
        CanvasGroup.alpha = 1;
        CanvasGroup.blocksRaycasts = true;
        CanvasGroup.interactable = true;
    }

    public void UpdateText()
    {
        // NumRotations starts at 0, so the first cycle shows I.
        RotationsText.SetText(ConvertToRomanNumeral(NumRotations + 1));
        PipsText.SetText(CurrentTime + "/" + NumPipsPerMod);
    }

    /// <summary>
    /// Outside a dungeon this always hides the meter, whatever the caller asks. Raycast blocking
    /// changes at once while the alpha fades.
    /// </summary>
    public void SetVisible(bool vis)
    {
        if (TioDungeons.Instance.NotInADungeon)
        {
            vis = false;
        }
        CanvasGroup.blocksRaycasts = vis;
        StartCoroutine(AnimateAlpha(vis));
    }

    /// <summary>
    /// Fades linearly from the current alpha over one second, so calling it again midway starts the
    /// new fade from wherever the last one got to.
    /// </summary>
    private IEnumerator AnimateAlpha(bool vis)
    {
        var animation = new TinyTween.FloatTween();
        animation.Start(CanvasGroup.alpha, vis ? 1 : 0, 1.0f, TinyTween.ScaleFuncs.Linear);
        while (animation.State == TinyTween.TweenState.Running)
        {
            animation.Update(Time.deltaTime);
            CanvasGroup.alpha = animation.CurrentValue;
            yield return 0;
        }
    }

    public void AdvanceTime(TimeActionEnum action)
    {
        AdvanceTime(action, 1);
    }

    public static int GetTimeByAmount(int amount)
    {
        return amount;
    }

    /// <summary>
    /// Event-type advance; GetTimeByAmount returns the amount unchanged, and it is then used as the
    /// modifier.
    /// </summary>
    public void AdvanceTimeByAmount(int amount)
    {
        int value = GetTimeByAmount(amount);
        AdvanceTime(TimeActionEnum.Event, value);
    }

    /// <summary>
    /// Covers 1 through 15 only; any other number, including the 16th cycle, shows an asterisk.
    /// </summary>
    private string ConvertToRomanNumeral(int num)
    {
        if (num == 1) return "I";
        if (num == 2) return "II";
        if (num == 3) return "III";
        if (num == 4) return "IV";
        if (num == 5) return "V";
        if (num == 6) return "VI";
        if (num == 7) return "VII";
        if (num == 8) return "VIII";
        if (num == 9) return "IX";
        if (num == 10) return "X";
        if (num == 11) return "XI";
        if (num == 12) return "XII";
        if (num == 13) return "XIII";
        if (num == 14) return "XIV";
        if (num == 15) return "XV";
        return "*";
    }

    /// <summary>
    /// Works out how many pips the action costs, applies the HUNGER and SPREADING_FIRE side
    /// effects, then queues the pips with SetTimer. Most actions add the modifier rounded by
    /// Utility.RoundToInt. SetTimer is called even when the result is zero.
    /// </summary>
    public void AdvanceTime(TimeActionEnum action, float modifier)
    {
        int pipsToAdd = 0;

        switch (action)
        {
            case TimeActionEnum.MoveTile:
                // HUNGER drains 2 spirit from each alive party member on every tile move, whether
                // or not any pips are added.
                if (HasTimeMod(TimePartyModEnum.HUNGER))
                {
                    foreach (var p in PartyManager.Instance.GetCurrentAliveParty(false, true))
                    {
                        p.ModifySpirit(-2, false, false);
                    }
                }
                // GruelingPath makes every tile move cost one extra pip on top of the modifier.
                if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.GruelingPath))
                {
                    pipsToAdd++;
                }
                pipsToAdd += Utility.RoundToInt(1 * modifier);
                break;
            case TimeActionEnum.Combat:
                pipsToAdd += Utility.RoundToInt(1 * modifier);
                break;
            case TimeActionEnum.Search:
                pipsToAdd += Utility.RoundToInt(1 * modifier);
                break;
            case TimeActionEnum.Trap:
                pipsToAdd += Utility.RoundToInt(1 * modifier);
                break;
            case TimeActionEnum.Scouting:
                pipsToAdd += Utility.RoundToInt(1 * modifier);
                break;
            case TimeActionEnum.Event:
                pipsToAdd += Utility.RoundToInt(1 * modifier);
                break;
            case TimeActionEnum.ForceToNextMod:
                {
                    // Adds exactly enough pips to fill the meter. For example, with 20 pips per
                    // mod and CurrentTime 13, this adds 7, so target becomes 1.0.
                    pipsToAdd = NumPipsPerMod - CurrentTime;
                    break;
                }
            case TimeActionEnum.Dodge:
                {
                    pipsToAdd += Utility.RoundToInt(1f * modifier);
                    break;
                }
        }

        // SPREADING_FIRE does damage on any advance that adds pips, except Combat. Each alive
        // member loses HP equal to the modifier's Value. The first member brought to 0 HP or below
        // stops tile traversal, starts the forced exit and ends the damage loop, so members after
        // that one are spared.
        if (pipsToAdd > 0 && TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.SPREADING_FIRE) && action != TimeActionEnum.Combat)
        {
            var party = PartyManager.Instance.GetCurrentAliveParty(false, false);
            for (int i = 0; i < party.Count; i++)
            {
                party[i].ModifyHP(-(int)TioDungeons.Instance.MapManager.DungeonTime.GetTimeMod(TimePartyModEnum.SPREADING_FIRE).Value, true);
                CombatEngineTIO.Instance.GetPlayerStatsUI(party[i])?.OnTakeDamage();
                CombatEngineTIO.Instance.UpdatePlayerStatsUI(party[i]);
                if (party[i].GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) <= 0)
                {
                    TioDungeons.Instance.AbortTileTraversal = true;
                    StartCoroutine(_ForceExitDungeonFromFire());
                    break;
                }
            }
        }

        SetTimer(pipsToAdd);
    }

    /// <summary>
    /// Waits until the map is idle, then one more frame, then until no scripted event is showing.
    /// Only then does it raise the exit prompt, and only if the exit-dungeon UI is not already up.
    /// </summary>
    private IEnumerator _ForceExitDungeonFromFire()
    {
        while (!TioDungeons.Instance.MapManager.IsIdle)
        {
            yield return null;
        }

        yield return null;

        while (TIO.Quests.QuestAndDialogueLoader.Instance.IsScriptedEventVisible())
        {
            yield return null;
        }
        if (!TioDungeons.Instance.ExitDungeonUi.IsVisible)
        {
            TIO.Quests.QuestAndDialogueLoader.Instance.ShowAdvisorMessage("The fire is too great!", "", "We have to leave our treasure and get out immediately or risk the lives of everyone here! Run for it!", "You're right, we have to go now!", "escapedungeondeaveloot");
        }
    }

    /// <summary>
    /// Input is held while a popup reference exists, a camera effect or zoom is running, or a
    /// granted modifier's effects have not yet finished.
    /// </summary>
    public bool IsBlockingInput()
    {
        var effects = CameraAnimManager.Instance.Effects;
        return TimeModPopup != null || effects.AreWeDoingEffect() || effects.IsZooming || TimeModPopupShowing;
    }

    public void SetTimer(int timeToAdd)
    {
        StartCoroutine(AnimateTime(timeToAdd));
    }

    /// <summary>
    /// Calls are handled one at a time because each waits for the previous one to clear
    /// AnimatingTimePips. The meter fills at 0.4 per second, so a full bar takes 2.5 seconds. Each
    /// call handles at most one rollover.
    /// </summary>
    private IEnumerator AnimateTime(int timeToAdd)
    {
        while (AnimatingTimePips)
        {
            yield return 0;
        }

        // Totals are updated before any animation, so TotalTime and NumPipsSinceLastCamp count the
        // pips even while the meter is still filling.
        TotalTime += timeToAdd;
        int targetTime = CurrentTime + timeToAdd;
        NumPipsSinceLastCamp += timeToAdd;

        AnimatingTimePips = true;

        // Target as a fraction of the meter. For example, 18 current plus 3 added with 20 per mod
        // gives 21/20 = 1.05.
        float target = (float)targetTime / (float)NumPipsPerMod;

        // On overflow the label is held at full, such as 20/20, until the rollover resets it.
        if (target >= 1)
        {
            PipsText.SetText(NumPipsPerMod + "/" + NumPipsPerMod);
        }
        else
        {
            UpdateText();
        }

        float newAmount = MeterMask.fillAmount;
        // The meter grows until it passes the target. When it reaches 1, a modifier is granted
        // with a one-second pause on each side. Then the bar resets, and target and targetTime are
        // reduced by one full meter before the loop ends. In the example above this leaves target
        // 0.05 and targetTime 1.
        while (MeterMask.fillAmount <= target)
        {
            newAmount += 0.4f * Time.deltaTime;
            MeterMask.fillAmount = newAmount;
            if (MeterMask.fillAmount >= 1.0f)
            {
                yield return new WaitForSeconds(1);
                // With no cached quest, or once the quest's list is used up, the Unknown modifier
                // is granted instead.
                if (PartyManager.Instance.CurrentCachedQuest == null || NextModIndex >= PartyManager.Instance.CurrentCachedQuest.TimeMods.Count)
                {
                    GiveTimeMod((int)TimePartyModEnum.Unknown);
                }
                else
                {
                    GiveTimeMod((int)PartyManager.Instance.CurrentCachedQuest.TimeMods[NextModIndex++]);
                }
                yield return new WaitForSeconds(1);


                NumRotations++;
                MeterMask.fillAmount = 0;
                newAmount = 0;
                target -= 1;
                targetTime -= NumPipsPerMod;
                UpdateText();
                break;
            }
            yield return null;
        }

        // Snaps the bar to the exact remaining fraction, since the frame-based growth usually
        // overshoots it slightly.
        MeterMask.fillAmount = target;
        PipsText.SetText(targetTime + "/" + NumPipsPerMod);
        CurrentTime = targetTime;
        UpdateText();

        AnimatingTimePips = false;
    }

    /// <summary>
    /// Does nothing outside a dungeon, although AnimateTime still counts the rotation. Inside a
    /// dungeon, each alive member loses 10 spirit, the popup prefab is created at the front of its
    /// siblings, and the modifier is added to ActiveTimeMods before any icon animation starts.
    /// </summary>
    public void GiveTimeMod(int index)
    {
        if (!TioDungeons.Instance.NotInADungeon)
        {
            foreach (var p in PartyManager.Instance.GetCurrentAliveParty())
            {
                p.ModifySpirit(-10, false, false);
            }

            TimeModPopupShowing = true;

            // The mod granted here is the one the caller passes in by index.
            var timeModToGive = (TimePartyModEnum)index;

            // Uses the cached data for this modifier type, which holds values such as Value and
            // PlainText that the effects and tooltip read later.
            var timeModCached = DynamicDataManager.Instance.GetTimeModCached(timeModToGive);


            var op = Loader.Instance.LoadAsset("Prefabs/UI/Dungeon/TimeModUnlock.prefab");
            TimeModPopup = Instantiate(op).GetComponent<NewTimeModPop>();
            TimeModPopup.transform.SetAsFirstSibling();
            TimeModPopup.SetTimeMod(timeModCached, this);

            ActiveTimeMods.Add(timeModCached);
            UpdateModifierList(true);
        }
    }

    /// <summary>
    /// Same popup path as GiveTimeMod, but with no spirit cost. It also builds a bare entry that
    /// has only ModEnum set instead of using the cached data.
    /// </summary>
    public void ForceSpecificTimeMod(TimePartyModEnum mod)
    {
        if (!TioDungeons.Instance.NotInADungeon)
        {
            TimeModPopupShowing = true;

            var timeModCached = new TimePartyModifierCached() { ModEnum = mod };

            var op = Loader.Instance.LoadAsset("Prefabs/UI/Dungeon/TimeModUnlock.prefab");
            TimeModPopup = Instantiate(op).GetComponent<NewTimeModPop>();
            TimeModPopup.transform.SetAsFirstSibling();
            TimeModPopup.SetTimeMod(timeModCached, this);

            ActiveTimeMods.Add(timeModCached);
            UpdateModifierList(true);
        }
    }

    /// <summary>
    /// Fires the Extra trigger on every active entry of this type. Entries with no icon transform,
    /// or no Animator on that transform itself, are logged and skipped.
    /// </summary>
    public void SignalModWasUsed(TimePartyModEnum mod)
    {
        for (int i = 0; i < ActiveTimeMods.Count; i++)
        {
            if (ActiveTimeMods[i].Active)
            {
                if (ActiveTimeMods[i].ModEnum == mod)
                {
                    if (ActiveTimeMods[i].RT == null)
                    {
                        Debug.Log("Tried to signal a time mod was used but RT was null " + mod);
                        continue;
                    }
                    if (!ActiveTimeMods[i].RT.TryGetComponent<Animator>(out var anim))
                    {
                        Debug.Log("Tried to signal a time mod was used but Animator was null " + mod);
                        continue;
                    }
                    ActiveTimeMods[i].RT.GetComponentInChildren<Animator>().SetTrigger("Extra");
                }
            }
        }
    }

    /// <summary>
    /// Affects only the first active entry of this type. It plays Exit if an icon exists and marks
    /// the entry inactive, but leaves it in ActiveTimeMods.
    /// </summary>
    public void SignalModIsRemoved(TimePartyModEnum mod)
    {
        for (int i = 0; i < ActiveTimeMods.Count; i++)
        {
            if (ActiveTimeMods[i].Active)
            {
                if (ActiveTimeMods[i].ModEnum == mod)
                {
                    if (ActiveTimeMods[i].RT != null)
                        ActiveTimeMods[i].RT.GetComponentInChildren<Animator>().SetTrigger("Exit");
                    ActiveTimeMods[i].Active = false;
                    break;
                }
            }
        }
    }

    public void AnimateInNewTimeMod(Transform newMod, TimePartyModifierCached mod)
    {
        // ActiveTimeMods already includes the new entry by the time this runs, so the count gives
        // the icon's 1-based position.
        newMod.gameObject.name = "Mod" + ActiveTimeMods.Count;
        StartCoroutine(_animateInNewTimeMod(newMod, mod));
    }

    public void ApplyTimeModEffect(TimePartyModifierCached mod)
    {
        StartCoroutine(DoTimeModEffects(mod));
    }

    /// <summary>
    /// Links the icon to its entry, flies it to its slot while its scale swells and shrinks, and
    /// parents it into the icons row. It then runs the modifier's effects, so effects applied this
    /// way start only after the flight.
    /// </summary>
    private IEnumerator _animateInNewTimeMod(Transform newMod, TimePartyModifierCached mod)
    {
        mod.RT = newMod.GetComponent<RectTransform>();

        var destination = IconsContainer;
        // Each existing icon pushes the landing point 72 units left. For example, with 3 icons the
        // target x is -216 - 144 - 34 = -394, at y 40.
        float landingShift = -(IconsContainer.childCount * 72);

        if (destination != null)
        {
            //Set the parent second to persist that data beyond animating
            newMod.SetParent(destination.parent);
            newMod.gameObject.AddComponent<UiElementWithTooltip>().SetTooltip(DynamicDataManager.Instance.GetTimeMod(mod.ModEnum).Name + "\n\n" + mod.PlainText);

            TinyTween.Vector3Tween modPos = new TinyTween.Vector3Tween();
            modPos.Start(newMod.transform.localPosition, Vector3.zero + new Vector3(landingShift - 144 - 34, 40), 0.8f, TinyTween.ScaleFuncs.CubicEaseInOut);
            while (modPos.State == TinyTween.TweenState.Running)
            {
                modPos.Update(Time.deltaTime);
                newMod.transform.localPosition = modPos.CurrentValue;
                // interp rises from 0 to 0.5 at mid-flight and falls back to 0, so the scale goes
                // 1 → 2 → 1.
                var time = (modPos.CurrentTime / modPos.Duration);
                float interp = 0;
                if (time <= 0.5f)
                {
                    interp = time;
                }
                else
                {
                    interp = 0.5f - (time - 0.5f);
                }
                newMod.transform.localScale = new Vector3(1 + interp * 2, 1 + interp * 2, 1);
                yield return null;
            }
            // Passing false keeps the local position instead of the world position when the icon
            // moves under the row.
            newMod.SetParent(destination, false);
        }

        newMod.SetAsFirstSibling();
        newMod.transform.localScale = Vector3.one;

        StartCoroutine(DoTimeModEffects(mod));
    }

    /// <summary>
    /// Applies the immediate effect of a newly granted modifier. Types with no case here only
    /// change behavior elsewhere through HasTimeMod checks. In all cases it waits for the end of
    /// the frame and then clears TimeModPopupShowing, which releases IsBlockingInput.
    /// </summary>
    private IEnumerator DoTimeModEffects(TimePartyModifierCached mod)
    {
        switch (mod.ModEnum)
        {
            case TimePartyModEnum.EXHAUSTION:
                {
                    foreach (var p in PartyManager.Instance.GetCurrentAliveParty(false, false))
                    {
                        foreach (var skill in p.GetSkills())
                        {
                            if (skill is PlayerSkill)
                            {
                                var ps = skill as PlayerSkill;
                                var max = ps.UpgradeData.MaxUses;
                                // Clamps remaining uses so they never exceed the maximum; skills
                                // already at or below it are unchanged.
                                ps.UpgradeData.CurrentUsesRemaining = Mathf.Min(max, ps.UpgradeData.CurrentUsesRemaining);
                            }
                        }
                    }
                    break;
                }
            case TimePartyModEnum.DEAD_WALK:
                {
                    // Adds an Undead encounter to one random occupied tile. The tile must already
                    // have a disabled first encounter and must not be the party's current tile.
                    // That tile is marked unvisited and its icon is reset and flashed. If no tile
                    // qualifies, nothing happens.
                    var mapTiles = TioDungeons.Instance.GetOccupiedTiles();

                    List<TileObject> shuffledTiles = new List<TileObject>(mapTiles);
                    Utility.Shuffle(shuffledTiles);

                    foreach (var to in shuffledTiles)
                    {
                        if (to.battleEncounter.Count > 0 && !to.battleEncounter[0].battleEnabled && to != TioDungeons.Instance.MapManager.CurrentTile.TileObject)
                        {
                            var bEncounter = new BattleEncounter();
                            foreach (var eid in CombatEncounterManager.Instance.GetEncounter("Undead", false).enemies)
                            {
                                bEncounter.AddEnemyId(eid, EnemyVariantType.Normal);
                            }
                            to.battleEncounter.Add(bEncounter);
                            to.hasPartyVisitedHere = false;
                            TioDungeons.Instance.MapManager.GetMapTile(to).EventIcon.MarkAsFinished(false);
                            TioDungeons.Instance.MapManager.GetMapTile(to).FlashIcon();
                            break;
                        }
                    }
                    break;
                }
            case TimePartyModEnum.RANDOM_ENCOUNTER:
                {
                    TioDungeons.Instance.AddRandomNewEncounter(QuestEngine.Instance.CurrentlyActiveQuest.EnemyCategoryGroup);
                    break;
                }
            case TimePartyModEnum.LOST_TIME:
                {
                    // Each LOST_TIME grant shrinks the meter by one pip, for example from 20 to
                    // 19. CurrentTime is left as it is, so the bar's fill is only recalculated on
                    // the next advance.
                    NumPipsPerMod -= 1;
                    UpdateText();
                    break;
                }
            case TimePartyModEnum.HARROWING_EXPERIENCE:
                {
                    foreach (var p in PartyManager.Instance.GetCurrentAliveParty(false, true))
                    {
                        p.ModifySpirit(-35, true, false);
                    }
                    break;
                }
            case TimePartyModEnum.MORALE_LOSS:
                {
                    // When another MORALE_LOSS entry is already listed, this entry is removed from
                    // ActiveTimeMods, but the spirit loss of Value still applies.
                    if (ActiveTimeMods.FindAll(d => d.ModEnum == TimePartyModEnum.MORALE_LOSS).Count > 1)
                    {
                        ActiveTimeMods.Remove(mod);
                    }
                    foreach (var p in PartyManager.Instance.GetCurrentAliveParty(false, true))
                    {
                        p.ModifySpirit(-(int)mod.Value, true, false);
                    }
                    break;
                }
            case TimePartyModEnum.DEATH_MARCH:
                {
                    if (ActiveTimeMods.FindAll(d => d.ModEnum == TimePartyModEnum.DEATH_MARCH).Count > 1)
                    {
                        ActiveTimeMods.Remove(mod);
                    }
                    foreach (var p in PartyManager.Instance.GetCurrentAliveParty(false, true))
                    {
                        // Each alive member loses 20% of max HP, rounded; for example, max HP 55
                        // gives -11.
                        p.ModifyHP(Utility.RoundToInt(-p.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.2f), false);
                        CombatEngineTIO.Instance.UpdatePlayerStatsUI(p);
                        CombatEngineTIO.Instance.GetPlayerStatsUI(p)?.OnTakeDamage();
                    }
                    break;
                }
            default:
                break;
        }

        yield return new WaitForEndOfFrame();
        TimeModPopupShowing = false;
    }

    public bool HasTimeMod(TimePartyModEnum mod)
    {
        // Considers only entries still marked Active.
        return ActiveTimeMods.FirstOrDefault(d => d.ModEnum == mod && d.Active) != null;
    }

    public TimePartyModifierCached GetTimeMod(TimePartyModEnum mod)
    {
        return ActiveTimeMods.FirstOrDefault(d => d.ModEnum == mod && d.Active);
    }

    public int NumHasTimeMod(TimePartyModEnum mod)
    {
        return ActiveTimeMods.FindAll(d => d.ModEnum == mod && d.Active).Count;
    }

    /// <summary>
    /// Field order here must match LoadData exactly: NextModIndex, capacity, modifier count, each
    /// modifier, CurrentTime, NumPipsSinceLastCamp, TotalTime. NumRotations is not written.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(NextModIndex);
        writer.Write(NumPipsPerMod);
        writer.Write(ActiveTimeMods.Count);
        foreach (var mod in ActiveTimeMods)
        {
            mod.SaveData(writer);
        }

        writer.Write(CurrentTime);
        writer.Write(NumPipsSinceLastCamp);
        writer.Write(TotalTime);
    }

    /// <summary>
    /// Appends the loaded modifiers to ActiveTimeMods without clearing it first. Saves older than
    /// the version check skip TotalTime, which then keeps its current value. The bar is rebuilt
    /// from CurrentTime over the loaded capacity.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        NextModIndex = reader.Read<int>();
        NumPipsPerMod = reader.Read<int>();
        int numMods = reader.Read<int>();
        for (int i = 0; i < numMods; i++)
        {
            var mod = new TimePartyModifierCached();
            mod.LoadData(reader);
            ActiveTimeMods.Add(mod);
        }

        CurrentTime = reader.Read<int>();
        NumPipsSinceLastCamp = reader.Read<int>();
        if(SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7012BuildNumber)
        {
            TotalTime = reader.Read<int>();
        }
        MeterMask.fillAmount = (float)CurrentTime / (float)NumPipsPerMod;
        PipsText.SetText(CurrentTime + "/" + NumPipsPerMod);

        UpdateText();

        UpdateModifierList(true);
    }
}
