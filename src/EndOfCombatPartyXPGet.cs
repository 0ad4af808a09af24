/*
 * Drives one party member's card in the end-of-combat XP list: name, XP gained, last-combat stats
 * with hover labels, and an animated XP meter that can cross several levels. Nothing starts until
 * SetCharacter is called. It stores the character and screen, scales the XP when the party has the
 * Scholar job, fills the texts, and starts two coroutines in parallel. show fades the card in
 * after a delay, while DoAnimating adds the XP and plays the meter one level per loop pass.
 * IsAnimating turns false when the last level is finished, so callers can poll it.
 */
using System.Collections;
using TinyTween;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class EndOfCombatPartyXPGet : GridListItem
{
    [SerializeField] GameObject FrameHighlight;
    [SerializeField] TextMeshProUGUI Name;
    [SerializeField] TextMeshProUGUI ExtraInfo;
    [SerializeField] TioMeter XpMeter;
    [SerializeField] TioPortraits Portrait;
    [SerializeField] TextMeshProUGUI StatsText;
    [SerializeField] TextMeshProUGUI NextLevelXP;
    [SerializeField] LinkText StatusTextLink;
    [SerializeField] CanvasGroup Group;
    InputHandlerBase BaseScreen;

    public BaseClass Character { get; private set; }
    public override void Awake()
    {
        base.Awake();
        // The card starts invisible; show raises the alpha to 1 after its delay.
        Group.alpha = 0;
    }

    /// <summary>
    /// Left empty so this list item never draws a highlight.
    /// </summary>
    public override void SetHighlight(bool visible, bool updateFocusPos)
    {
    }

    public void SetCharacter(BaseClass character, InputHandlerBase screen,int xpGained, float delay)
    {
        BaseScreen = screen;
        Character = character;

        if (PartyManager.Instance.HasJob(CharacterJobEnum.Scholar))
        {
            // The Scholar value multiplies the XP, rounded up. For example, 45 XP with a value of
            // 1.1 gives 49.5, which becomes 50. The scaled amount is both displayed and passed to
            // DoAnimating.
            xpGained = Mathf.CeilToInt(xpGained * DynamicDataManager.Instance.CharacterJobs[CharacterJobEnum.Scholar].Value);
        }

        Name.SetText(character.CharacterInfo.FirstName);
        Name.UpdateVertexData();
        NextLevelXP.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_NextLevelXP", Character.GetXpNeededToLevel().ToString()));
        ExtraInfo.SetText(Utility.PositiveOrNegativeArrowsWithText(xpGained, true) + " XP");
        Portrait.SetCharacter(character);
        // The hover labels are appended in the same order as the four link-tagged stat segments
        // below, so adding or removing a stat means changing both in step.
        StatusTextLink.OverrideLinkedText = new List<string>();
        string statsText = "";
        statsText += Utility.AddLinkTextTagsToText("<sprite name=\"heroKills\">" + character.LastDungeonStats.LastCombatCharactersKilled.Count);
        StatusTextLink.OverrideLinkedText.Add("Killing blows");
        statsText += Utility.AddLinkTextTagsToText("  <sprite name=\"heroDmgDone\">" + Character.LastDungeonStats.LastCombatDamageDealt);
        StatusTextLink.OverrideLinkedText.Add("Damage dealt");
        statsText += Utility.AddLinkTextTagsToText("  <sprite name=\"heroDmgTaken\">" + Character.LastDungeonStats.LastCombatDamageTaken);
        StatusTextLink.OverrideLinkedText.Add("Damage taken");
        statsText += Utility.AddLinkTextTagsToText("  <sprite name=\"heroDmgHealed\">" + Character.LastDungeonStats.LastCombatAmountHealed);
        StatusTextLink.OverrideLinkedText.Add("Healing dispensed");
        StatusTextLink.SetTooltipWidth(200);
        StatsText.SetText(statsText);
        StartCoroutine(show(delay));
        StartCoroutine(DoAnimating(xpGained));
    }

    public bool IsAnimating = true;
    private IEnumerator DoAnimating(int xpGained)
    {
        // The level and fill are captured before AddXp so the meter animates from the old fill to
        // the new one.
        int moddedLevelToStart = Character.CurrentCharacterLevel;
        float prevPercent = Character.GetXpToLevelPercent();
        Character.AddXp(xpGained);
        float newPercent = Character.GetXpToLevelPercent();
        float animTime = 1f;
        while (true)
        {
            // The fill is capped at 1 for this pass. A value of 1 or more means the gain reached
            // the next level.
            XpMeter.SetFillPercent(moddedLevelToStart.ToString(), prevPercent, Mathf.Min(1f, newPercent), animTime, Character.GetXpTooltip());
            yield return new WaitForSeconds(animTime);//wait for animation
            // While the meter is still moving, the next-level label shows random numbers from 100
            // to 999 as a rolling effect. The real value is written after the loop ends.
            while (XpMeter.isAnimating)
            {
                NextLevelXP.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_NextLevelXP", UnityEngine.Random.Range(100, 999).ToString()));
                yield return null;
            }
            // Below 1 the gain stops inside the current level and the loop ends. Otherwise the
            // level up fires, the displayed level goes up by one, and the fill restarts from 0
            // with the percentage read again. This lets one gain cross several levels, one pass
            // each.
            if (newPercent < 1)
            {
                break;
            }
            else
            {//do the level up
                //play pop up and fanfare
                FModSounds.Instance.PlayOneShot(FModEvents.LevelUpPopup);
                Character.TriggerLevelUp(true);                
                //do dialogue
                EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ON_LEVEL_UP, Character);
                DynamicDialogueManager.Instance.PlayDialogue();
                moddedLevelToStart++;
                // Later passes skip the one-second wait, but they still wait for
                // XpMeter.isAnimating to clear.
                animTime = 0;
                prevPercent = 0;
                newPercent = Character.GetXpToLevelPercent();
            }
        }

        NextLevelXP.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_NextLevelXP", Character.GetXpNeededToLevel().ToString()));

        // Until this point the public flag stays at its initial true.
        IsAnimating = false;
    }

    public IEnumerator show(float delay)
    {
        yield return new WaitForSeconds(delay);
        FloatTween anim = new FloatTween();
        // Linear fade from 0 to 1 over 0.25 seconds, advanced by frame time and copied into the
        // group alpha each frame.
        anim.Start(0f, 1f, 0.25f, ScaleFuncs.Linear);
        while (anim.State == TweenState.Running)
        {
            anim.Update(Time.deltaTime);
            Group.alpha = anim.CurrentValue;
            yield return null;
        }
    }

}
