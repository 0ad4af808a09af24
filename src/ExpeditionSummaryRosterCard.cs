/*
 * Fills one roster card of the expedition summary from a character and its LastDungeonStats.
 * SetCharacter is the only entry point. It builds a broken-gear tooltip, then branches on IsAlive.
 * Living characters get XP gain, fatigue and injury icons; dead ones get a DECEASED tag with those
 * parts blanked or hidden. Both branches then fill the combat totals and a coloured loyalty
 * figure.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionSummaryRosterCard : GridListItem
{
    [SerializeField] private GameObject FrameHighlight;
    [SerializeField] private TextMeshProUGUI Name;
    [SerializeField] private TextMeshProUGUI ExtraInfo;
    [SerializeField] private TextMeshProUGUI FatigueLength;
    [SerializeField] private TioMeter XpMeter;
    [SerializeField] private TioPortraits Portrait;
    [SerializeField] private TextMeshProUGUI KillsText;
    [SerializeField] private TextMeshProUGUI DmgDealtText;
    [SerializeField] private TextMeshProUGUI DmgTaken;
    [SerializeField] private TextMeshProUGUI HealText;
    [SerializeField] private TextMeshProUGUI LoyaltyChange;
    [SerializeField] private TextMeshProUGUI ClassIcon;
    [SerializeField] protected InjuryIconUI HeadInjury;
    [SerializeField] protected InjuryIconUI TorsoInjury;
    [SerializeField] protected InjuryIconUI LegInjury;
    [SerializeField] protected InjuryIconUI ArmInjury;
    [SerializeField] protected UiElementWithTooltip BrokenGear;



    /// <summary>
    /// Null until SetCharacter runs; set in both the alive and deceased branches.
    /// </summary>
    public BaseClass Character { get; private set; }


    /// <summary>
    /// Only forwards to the base highlight behaviour.
    /// </summary>
    public override void SetHighlight(bool visible, bool updateFocusPos)
    {
        base.SetHighlight(visible, updateFocusPos);
    }

    InputHandlerBase BaseScreen;
    public void SetCharacter(BaseClass character, InputHandlerBase screen)
    {
        // Collects one "<item> broke" line per entry in the party's broken-items list whose owner
        // is this character.
        string s = "";
        for (int i = 0; i < PartyManager.Instance.BrokenItems.Count; i++)
        {
            // Owners are matched by comparing BC with this character directly.
            if (PartyManager.Instance.BrokenItems[i].BC == character)
            {
                Equipment iter = PartyManager.Instance.BrokenItems[i].Gear;
                s += iter.DisplayName + " broke";
                // The next-entry check looks at the whole broken-items list, not only this
                // character's entries.
                if (i + 1 < PartyManager.Instance.BrokenItems.Count) s += "\n";
            }
        }
        ClassIcon.SetText(character.ClassIcon);
        ClassIcon.GetComponent<UiElementWithTooltip>().SetTooltip(character.ClassNameDisplay);

        // An empty string means no broken gear; the icon is then hidden and is not re-shown
        // elsewhere in this method.
        if (s != "")
        {
            BrokenGear.SetTooltip(s);
        }
        else BrokenGear.gameObject.SetActive(false);
        if (character.IsAlive)
        {
            BaseScreen = screen;

            Character = character;

            Name.SetText(character.CharacterInfo.FirstLastName);
            Name.UpdateVertexData();
            // Shows XP gained this dungeon as current XP minus StartingXP, e.g. 340 - 300 gives
            // 40; a zero gain is passed with showZero false.
            ExtraInfo.SetText(Utility.PositiveOrNegativeArrowsWithText(Character.XP - Character.LastDungeonStats.StartingXP, showZero: false) + " XP");
            XpMeter.SetFillPercent(Character.CurrentCharacterLevel.ToString(), Character.GetXpToLevelPercent(), Character.GetXpTooltip());

            Portrait.SetCharacter(character);
            FatigueLength.SetText("Fatigue " + Character.FatigueDays);
            FatigueLength.GetComponent<UiElementWithTooltip>().SetTooltip("Total days until fatigue wears off");
            HeadInjury.UpdateInjuries(character, InjuryLocationCategory.head);
            TorsoInjury.UpdateInjuries(character, InjuryLocationCategory.torso);
            ArmInjury.UpdateInjuries(character, InjuryLocationCategory.arm);
            LegInjury.UpdateInjuries(character, InjuryLocationCategory.leg);
        }
        else
        {
            BaseScreen = screen;

            Character = character;

            // The red DECEASED suffix relies on TextMeshPro rich-text tags.
            Name.SetText(character.CharacterInfo.FirstLastName + " <color=red>DECEASED</color>");
            Name.UpdateVertexData();
            ExtraInfo.SetText("");
            // The XP meter is still filled for a dead character, but the XP-gain text is blanked.
            XpMeter.SetFillPercent(Character.CurrentCharacterLevel.ToString(), Character.GetXpToLevelPercent(), Character.GetXpTooltip());
            Portrait.SetCharacter(character);
            HeadInjury.gameObject.SetActive(false);
            TorsoInjury.gameObject.SetActive(false);
            ArmInjury.gameObject.SetActive(false);
            LegInjury.gameObject.SetActive(false);
            FatigueLength.SetText("");
        }

        // Combat totals are filled for both living and dead characters.
        KillsText.SetText(character.LastDungeonStats.CharactersKilled.Count.ToString());
        KillsText.GetComponent<UiElementWithTooltip>().SetTooltip("Number of killing blows");
        DmgDealtText.SetText(Character.LastDungeonStats.DamageDealt.ToString());
        DmgDealtText.GetComponent<UiElementWithTooltip>().SetTooltip("Total damage dealt");
        DmgTaken.SetText(Character.LastDungeonStats.DamageTaken.ToString());
        DmgTaken.GetComponent<UiElementWithTooltip>().SetTooltip("Total damage taken");
        HealText.SetText(Character.LastDungeonStats.AmountHealed.ToString());
        HealText.GetComponent<UiElementWithTooltip>().SetTooltip("Total healing dispensed to allies");

        // The rounded loyalty change picks the colour: a drop of 0.4 rounds to 0 and shows blue,
        // while a drop of 0.6 rounds to -1 and shows red.
        if (Mathf.RoundToInt(Character.Loyalty - Character.LastDungeonStats.StartingGuildLoyalty) >= 0)
        {
            // The visible text is the current loyalty; only the tooltip shows the change since the
            // dungeon started.
            LoyaltyChange.SetText("<color=#43bdde>" + Character.Loyalty + "</color>");
            LoyaltyChange.GetComponent<UiElementWithTooltip>().SetTooltip("Loyalty change\n<color=#43bdde>" +
                                       Utility.PositiveOrNegativeArrowsWithText(Character.Loyalty - Character.LastDungeonStats.StartingGuildLoyalty, showZero: false) + "</color>");
        }
        else
        {
            LoyaltyChange.SetText("<color=red>" + Character.Loyalty + "</color>");
            LoyaltyChange.GetComponent<UiElementWithTooltip>().SetTooltip("Loyalty change\n<color=red>" +
                                       Utility.PositiveOrNegativeArrowsWithText(Character.Loyalty - Character.LastDungeonStats.StartingGuildLoyalty, showZero: false) + "</color>");
        }
        
        
    }
}
