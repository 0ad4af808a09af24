/*
 * Fills a hover panel with one character's name, class, main and secondary stats, rest or fatigue
 * state and resistance rows, then fixes its size and position. Start resolves the character,
 * caches the panel's RectTransform and then calls SetText, which runs the name, main-stat,
 * secondary-stat and icon steps in turn. Each stat line pairs a localized label with a value
 * wrapped in the shared secondary colour. SetIcons stacks any resistance, vulnerability and
 * immunity rows downward from a base offset. SetRectHeight then sets the panel's final height from
 * how many rows were laid out.
 */
using System.Collections.Generic;
using TMPro;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHoverDetailsUi : ShowHideOnMouseOverObjBase
{
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI ClassText;

    public TextMeshProUGUI HealthText;
    public TextMeshProUGUI SpiritText;
    public TextMeshProUGUI AttackPowerText;
    public TextMeshProUGUI DefenseText;
    public TextMeshProUGUI SpeedText;
    public TextMeshProUGUI BaseAccuracy;
    public TextMeshProUGUI CritChance;
    public TextMeshProUGUI CritDamage;
    public TextMeshProUGUI Evasion;
    public TextMeshProUGUI Movement;
    public TextMeshProUGUI Resistances;
    public TextMeshProUGUI Vulnerabilities;
    public TextMeshProUGUI Immunities;
    public TextMeshProUGUI RestedBonusText;
    public Image Divider;

    /// <summary>
    /// Vertical offset, measured down from the panel's top, where the first icon row's label goes;
    /// each filled row pushes the next one 50 units lower.
    /// </summary>
    protected float DefaultHeight = 285f;
    protected RectTransform mRectTransform;

    /// <summary>
    /// Character may already be assigned before Start runs; Start only looks it up when it is still
    /// null.
    /// </summary>
    protected BaseClass Character;



    protected virtual void Start()
    {

        // Fallback source: the PlayerStatsUI on the parent of the hovered object supplies the
        // character.
        if (Character == null)
        {
            Character = MouseOverObject.transform.parent.GetComponent<PlayerStatsUI>().mCharacter;
        }

        // Cached before SetText, because the icon layout and SetRectHeight both resize this
        // RectTransform.
        mRectTransform = GetComponent<RectTransform>();

        SetText();
        SetPosition();
    }


    protected virtual void SetNameInfo()
    {
        string nameString = Character.CharacterInfo.FirstLastName;
        NameText.SetText(nameString);
        // The class name is tinted with the colour of the character's main damage type.
        ClassText.color = Resist.GetResistColor(Character.MainDamageType);
        ClassText.SetText(Character.ClassNameDisplay);
    }

    protected void SetMainStats()
    {
        HealthText.SetText(ScriptLocalization.tio_AttributeHealth + " " +
                           Globals.GlobalStyles.ColoredTextWithTags(Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) + "/" +
                                                                         Character.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP), Globals.GlobalStyles.SecondaryColor));
        SpiritText.SetText(ScriptLocalization.tio_AttributeSpirit + " " +
                           Globals.GlobalStyles.ColoredTextWithTags(Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPIRIT) + "/" +
                                                                                        Character.GetMaxSubStat(CharacterEnums.CharacterSubStats.SPIRIT), Globals.GlobalStyles.SecondaryColor));

        // Format "0" rounds attack power to a whole number, while the other stats use "0.#", which
        // keeps at most one decimal, so 12.35 shows as "12.4" and 12.0 as "12".
        AttackPowerText.SetText(ScriptLocalization.tio_AttributeAtkPwr + " " + Globals.GlobalStyles.ColoredTextWithTags(
                                    Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ATK).ToString("0"), Globals.GlobalStyles.SecondaryColor));
        DefenseText.SetText(ScriptLocalization.tio_AttributeDefense + " " + Globals.GlobalStyles.ColoredTextWithTags(
                                    Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF).ToString("0.#") + "%", Globals.GlobalStyles.SecondaryColor));


        //rested bonus stuff
        if (Character.AreWeRested(false))
        {
            RestedBonusText.gameObject.SetActive(true);
            RestedBonusText.SetText("Rested Bonus\n+25% XP and +5% Power");
            RestedBonusText.GetComponent<UiElementWithTooltip>().SetTooltip("+25% XP and +5% Power");

        }
        else if (Character.FatigueDays > 0)
        {
            RestedBonusText.gameObject.SetActive(true);
            RestedBonusText.SetText("Fatigued Debuff\n" + Character.GetFatiguedDebuffText());
            RestedBonusText.GetComponent<UiElementWithTooltip>().SetTooltip(Character.GetFatiguedDebuffText());

        }
        else
        {
            RestedBonusText.gameObject.SetActive(false);
        }

    }

    protected void SetSecondaryStats()
    {
        SpeedText.SetText(ScriptLocalization.tio_AttributeSpeed + " " +
                          Globals.GlobalStyles.ColoredTextWithTags(Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPD).ToString("0.#"), Globals.GlobalStyles.SecondaryColor));

        BaseAccuracy.SetText(ScriptLocalization.tio_AttributeAccuracy + " " +
                             Globals.GlobalStyles.ColoredTextWithTags(Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ACCURACY).ToString("0.#") + "%", Globals.GlobalStyles.SecondaryColor));
        CritChance.SetText(ScriptLocalization.tio_AttributeCritChance + " " +
                           Globals.GlobalStyles.ColoredTextWithTags(Character.ChanceToCrit().ToString("0.#") + "%", Globals.GlobalStyles.SecondaryColor));
        CritDamage.SetText(ScriptLocalization.tio_AttributeCritDmg + " " +
                           Globals.GlobalStyles.ColoredTextWithTags(Character.GetBonusCritDamage().ToString("0.#") + "%", Globals.GlobalStyles.SecondaryColor));

        Evasion.SetText(ScriptLocalization.tio_AttributeEvasion + " " +
                        Globals.GlobalStyles.ColoredTextWithTags(Character.GetBlockOrDodgeValue().ToString("0.#") + "%", Globals.GlobalStyles.SecondaryColor));
        // Shows base movement followed by the total including sprint in brackets; with 4 movement
        // points and a SPRINT of 2 this reads "4(6)".
        Movement.SetText(ScriptLocalization.tio_AttributeMovement + " " +
                         Globals.GlobalStyles.ColoredTextWithTags(Character.MovementPoints + "(" + (Character.MovementPoints + Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPRINT)) + ")", Globals.GlobalStyles.SecondaryColor));
    }


    protected virtual void SetText()
    {
        SetNameInfo();
        SetMainStats();
        SetSecondaryStats();
        SetIcons();
    }

    protected virtual void SetIcons()
    {
        // Each row follows the same pattern: place its label at the current height, lay its icons
        // out below it and grow the panel; an empty row instead clears its label text.
        List<ResistType> resists = new List<ResistType>();
        List<ResistType> vulnerablities = new List<ResistType>();
        List<ResistType> immunities = new List<ResistType>();

        // The divider is shown only when at least one of the three lists has entries.
        if (resists.Count == 0 && vulnerablities.Count == 0 && immunities.Count == 0)
        {
            Divider.gameObject.SetActive(false);
        }
        else
            Divider.gameObject.SetActive(true);

        float height = DefaultHeight;
        int numIconRows = 0;
        if (resists.Count > 0)
        {
            ++numIconRows;
            Resistances.GetComponent<RectTransform>().anchoredPosition = new Vector2(10f, -height);

            for (int i = 0; i < resists.Count; i++)
            {
                // Icons are 35 units apart and centred on x = 0: with 3 icons the offset is (3 -
                // 1) * 35 * 0.5 = 35, giving x = -35, 0 and 35, placed 34 units below the row
                // label.
                AddIcon(resists[i], new Vector2((35 * i) - (((resists.Count - 1) * 35) * .5f), -height - 34f));
            }
            height += 50;
            mRectTransform.sizeDelta += new Vector2(0, 66);
        }
        else
            Resistances.SetText("");

        if (vulnerablities.Count > 0)
        {
            ++numIconRows;
            Vulnerabilities.GetComponent<RectTransform>().anchoredPosition = new Vector2(10f, -height);

            for (int i = 0; i < vulnerablities.Count; i++)
            {
                AddIcon(vulnerablities[i], new Vector2((35 * i) - (((vulnerablities.Count - 1) * 35) * .5f), -height - 34f));
            }
            mRectTransform.sizeDelta += new Vector2(0, 56);
            height += 50;
        }
        else
            Vulnerabilities.SetText("");

        if (immunities.Count > 0)
        {
            ++numIconRows;
            Immunities.GetComponent<RectTransform>().anchoredPosition = new Vector2(10f, -height);

            for (int i = 0; i < immunities.Count; i++)
            {
                AddIcon(immunities[i], new Vector2((35 * i) - (((immunities.Count - 1) * 35) * .5f), -height - 34f));
            }
            mRectTransform.sizeDelta += new Vector2(0, 56);
        }
        else
            Immunities.SetText("");

        // The per-row sizeDelta increments above are replaced here by a fixed height chosen from
        // the row count.
        SetRectHeight(numIconRows);
    }

    /// <summary>
    /// Sets a fixed height for 0 to 3 icon rows: 268, 338, 388 or 438. Any other count leaves the
    /// height unchanged. The width is always kept.
    /// </summary>
    protected virtual void SetRectHeight(int numIconRows)
    {
        switch (numIconRows)
        {
            case 0:
                mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, 268);
                break;
            case 1:
                mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, 338);
                break;
            case 2:
                mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, 388);
                break;
            case 3:
                mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, 438);
                break;
        }
    }

    private void AddIcon(ResistType resistType, Vector2 pos)
    {
        Debug.LogError("AddIcon failed");
    }

    private void SetPosition()
    {
        // Places the panel at a fixed anchored offset of (-150, -40) from its anchor rather than
        // following the cursor.
        mRectTransform.anchoredPosition = new Vector2(-150, -40);
    }
}
