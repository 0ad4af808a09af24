using System;
using UnityEngine;
using TMPro;
using TIO;

/// <summary>
/// List item script for attribute view which includes both description text and a bonus amount
/// </summary>
public class AttributeListItem : SimpleListItem
{
    [SerializeField]
    private TextMeshProUGUI Value;

    [SerializeField]
    private TextMeshProUGUI Bonus;

    [SerializeField]
    private UiElementWithTooltip Tooltip;

    [SerializeField]
    private UiElementWithTooltip LabelTooltip;

    [SerializeField]
    private UiElementWithTooltip ButtonTooltip;

    [SerializeField]
    private GameObject SpendPointButton;

    public BaseClass Character;
    public CharacterEnums.CharacterSubStats Stat;

    [SerializeField]
    private GameObject[] SpentPoints;

    [SerializeField]
    private GameObject[] EmptyPoints;

    /// <summary>
    /// Derived attributes never show a spend button, so this call is only reached for stats that
    /// can be upgraded; the upgrade itself goes to the parent GuildManagementDetails.
    /// </summary>
    public void SpendPoint()
    {
        switch (Stat)
        {
            case CharacterEnums.CharacterSubStats.DEF:
            case CharacterEnums.CharacterSubStats.SPIRIT:
            case CharacterEnums.CharacterSubStats.MOV:
                // should never be hit
                break;
            default:
                GetComponentInParent<GuildManagementDetails>().UpgradeStat(Stat);
            break;
        }
    }

    /// <summary>
    /// Sets the name of the attribute
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text, string value, CharacterEnums.CharacterSubStats subStat, BaseClass character, bool showArrows = true)
    {
        // fix the fractions
        if (float.TryParse(value.Replace("%", ""), out var fractionalNum))
        {
            // Rounds to the nearest half, e.g. "12.74%" parses to 12.74, doubles to 25.48, rounds
            // to 25 and halves to 12.5; any "%" is kept on value so percentageSign still finds it.
            double roundedToNearestHalf = System.Math.Round(fractionalNum * 2.0, MidpointRounding.AwayFromZero) / 2.0;
            value = roundedToNearestHalf.ToString() + (value.Contains("%") ? "%" : "");
        }

        Stat = subStat;
        Character = character;
        var percentageSign = value.Contains("%") ? "%" : "";

        // spending points
        var stat = Character.GetSubStat(subStat) as TioCharacterStatObject;

        var baseValue = stat.GetValueFromCoreStats();
        var finalValue = stat.CalculatedValue;

        // A stat with fewer than 6 upgrade points to its next level counts as maxed for the level:
        // the sixth pip is hidden and a star is added to the label.
        bool hasReachedMaxPointsForCurrentLevel = stat.UpgradePointsToNextLevel < 6;
        switch (subStat)
        {
            // don't show any points for derived attributes
            case CharacterEnums.CharacterSubStats.DEF:
            case CharacterEnums.CharacterSubStats.SPIRIT:
            case CharacterEnums.CharacterSubStats.MOV:

                // SpentPoints and EmptyPoints must each hold at least six entries.
                for (var j = 0; j < 6; j++)
                {
                    EmptyPoints[j].SetActive(false);
                    SpentPoints[j].SetActive(false);
                }

                break;

            // need to handle subtle differences for stats that are different from just base attribute + bonuses * atk dmg
            default:
                if (hasReachedMaxPointsForCurrentLevel)
                    EmptyPoints[5].SetActive(false);
                else
                    EmptyPoints[5].SetActive(true);
                
                for (var i = 0; i < 6; i++)
                {
                    SpentPoints[i].SetActive(false);
                }

                // UpgradePointsSpent must not exceed the SpentPoints length, or this indexes past
                // the array.
                for (var i = 0; i < stat.UpgradePointsSpent; i++)
                {
                    SpentPoints[i].SetActive(true);
                }
                break;
        }

        // For HP the tooltip compares current health against max health rather than core against
        // calculated value.
        if (subStat == CharacterEnums.CharacterSubStats.HP)
        {
            baseValue = finalValue;
            finalValue = stat.GetMaxHP();

            var healthPerLevel = Character.Gear.GetSubStatModifier(CharacterEnums.CharacterSubStats.HP);
            // During map combat the gear's per-level HP modifier is taken out of the base value.
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.MapCombat)
                baseValue -= healthPerLevel;

        }

        // for atk dmg, cirt dmg, and accuracy, we need to handle the the special types of 'calculated values' and so get_total doesn't work since it 
        // would double up on the bonus amount, so override the calculated value manually
        if (subStat == CharacterEnums.CharacterSubStats.CRIT_DAMAGE)
        {
            // Both values carry the same fixed 25 offset, so the arrow comparison below is
            // unaffected by it.
            baseValue = stat.GetValueFromCoreStats()+ 25f;
            finalValue = stat.CalculatedValue+ 25f;
        }
        else if (subStat == CharacterEnums.CharacterSubStats.ACCURACY)
        {
            baseValue = stat.GetValueFromCoreStats();
            finalValue = stat.CalculatedValue;
        }
        
        // need to add some extra info in the tooltip if the something is rested/fatigued
        string extraText = "";
        if (subStat == CharacterEnums.CharacterSubStats.ATK && Character.AreWeRested())
        {
            extraText += " (Rested +5%)";
            // The tooltip is widened so the longer rested or fatigued line fits.
            Tooltip.overrideWidth = 300f;
        }
        else if (subStat == CharacterEnums.CharacterSubStats.ATK && Character.FatigueDays > 0)
        {
            extraText += " (Fatigued -10%)";
            Tooltip.overrideWidth = 320f;
        }

        // update the name with the local text
        string statExplanation = Character.GetAttributeDescriptionText(subStat);
        LabelTooltip.SetTooltip(statExplanation);

        // update the tooltip for the stat
        string tooltipText = "Base Value = " + baseValue.ToString("0.#") + percentageSign + extraText;
        float value2_tooltip = stat.InjuryModifierValue;
        if (value2_tooltip != 0.0f)
            tooltipText += "\nInjury Modifier = " + value2_tooltip.ToString("0.#") + percentageSign;


        value2_tooltip = stat.AgeModifierValue;
        if (value2_tooltip != 0.0f)
            tooltipText += "\nAge Modifier = " + value2_tooltip.ToString("0.#") + percentageSign;

        value2_tooltip = stat.GearModifierValue;
        // Unlike the other modifiers, this one is written without the "0.#" format.
        if (value2_tooltip != 0.0f)
            tooltipText += "\nGear Modifier = " + value2_tooltip + percentageSign;

        value2_tooltip = stat.TraitModifierValue;
        if (value2_tooltip != 0.0f)
            tooltipText += "\nOther Modifiers = " + value2_tooltip.ToString("0.#") + percentageSign;

        tooltipText += "\nFinal Value = " + finalValue.ToString("0.#") + percentageSign;

        // add to the tooltip the number of points spent
        var pointsSpentText = "Ranks acquired: " + stat.UpgradedLevel + '\n' + "Attribute Points spent: " + stat.UpgradeTotalPointsSpent;
        Tooltip.SetTooltip(tooltipText + "\n\n" + pointsSpentText);

        // update the displayed value
        var arrowsTxt = "";
        if (showArrows)
        {
            if (finalValue > baseValue)
                arrowsTxt = Utility.UpIcon;
            else if (finalValue < baseValue)
                arrowsTxt = Utility.DownIcon;
        }

        // The star marks a stat that has reached its points cap for the current level.
        if(hasReachedMaxPointsForCurrentLevel)
            Text.SetText(text + Utility.StarIcon);
        else
            Text.SetText(text);
        
        // don't show any points for derived attributes
        switch (Stat)
        {
            case CharacterEnums.CharacterSubStats.DEF:
            case CharacterEnums.CharacterSubStats.SPIRIT:
            case CharacterEnums.CharacterSubStats.MOV:
                SpendPointButton.SetActive(false);
                break;
            default:
                SpendPointButton.SetActive(Character.AttributePointsAvailable > 0);
                break;
        }

        Value.SetText(arrowsTxt + value);
        ButtonTooltip.SetTooltip(pointsSpentText + '\n' + '\n' + "Hold Shift and click to spend enough points for a level up");
    }

    /// <summary>
    /// Sets the bonus amount for items
    /// </summary>
    /// <param name="val"></param>
    public void SetBonusAmount(float val)
    {
        // A zero bonus clears the label rather than showing an up arrow with 0.
        if (val == 0f)
        {
            SetBonusAmount("");
            return;
        }

        SetBonusAmount(val.ToString("0.#"));
    }

    public void SetBonusAmount(string val)
    {
        // Zero in plain or percent form, or an empty string, clears the bonus.
        if (val == "0" || val == "0%" || val == "")
        {
            Bonus.SetText("");
            return;
        }
        
        Bonus.SetText(Utility.UpIcon + val);
    }
}
