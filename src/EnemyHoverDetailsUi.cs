/*
 * Fills a hover panel with one character's stats, rest or fatigue state, resistance, vulnerability
 * and immunity icons, and trait entries. Awake writes the localized labels and tooltips once.
 * SetData only stores the character. UpdateData, which runs from OnEnable, does the actual fill,
 * so SetData has to be called before the panel is enabled for its data to appear. Each refresh
 * destroys the icon and trait children from the previous fill and creates new ones. It then shows
 * or hides each section header and divider depending on which lists are non-empty.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyHoverDetailsUi : MonoBehaviour
{
    public TextMeshProUGUI HealthText;
    public TextMeshProUGUI AttackText;
    public TextMeshProUGUI AccuracyText;
    public TextMeshProUGUI MendingText;
    public TextMeshProUGUI DefenseText;
    public TextMeshProUGUI CritText;
    public TextMeshProUGUI EvasionText;
    public TextMeshProUGUI MovementText;
    public TextMeshProUGUI SpeedText;
    
    public UiElementWithTooltip HealthTextTooltip;
    public UiElementWithTooltip AttackTextTooltip;
    public UiElementWithTooltip AccuracyTextTooltip;
    public UiElementWithTooltip MendingTextTooltip;
    public UiElementWithTooltip DefenseTextTooltip;
    public UiElementWithTooltip CritTextTooltip;
    public UiElementWithTooltip EvasionTextTooltip;
    public UiElementWithTooltip MovementTextTooltip;
    public UiElementWithTooltip SpeedTextTooltip;
    
    public TextMeshProUGUI HealthTextLabel;
    public TextMeshProUGUI AttackTextLabel;
    public TextMeshProUGUI AccuracyTextLabel;
    public TextMeshProUGUI MendingTextLabel;
    public TextMeshProUGUI DefenseTextLabel;
    public TextMeshProUGUI CritTextLabel;
    public TextMeshProUGUI EvasionTextLabel;
    public TextMeshProUGUI MovementTextLabel;
    public TextMeshProUGUI SpeedTextLabel;
    
    public TextWithTooltip ResistancesText;
    public TextWithTooltip VulnerabilitiesText;
    public TextWithTooltip ImmunitiesText;
    
    public TextMeshProUGUI TraitsText;
    public Transform        TraitsParent;

    public GameObject ListItemPrefabTrait;

    public GameObject RestedContainer;
    public TextWithTooltip RestedText;
    
    public Transform Resists;
    public Transform Vulnerabilities;
    public Transform Immunities;
    public RectTransform Window;

    public GameObject Div;
    public GameObject Div2;

    [SerializeField]
    public RectTransform FrameSizeContainer;

    /// <summary>
    /// Set only by SetData. While it is null, UpdateData changes nothing, so the panel keeps
    /// whatever text and icons it already had.
    /// </summary>
    private BaseClass Character;

    /// <summary>
    /// These label and tooltip strings are written only here, so UpdateData never refreshes them.
    /// </summary>
    public void Awake()
    {
        ResistancesText.SetText(I2.Loc.ScriptLocalization.tio_tooltipResistances, I2.Loc.ScriptLocalization.tio_tooltipResistancesDesc);
        VulnerabilitiesText.SetText(I2.Loc.ScriptLocalization.tio_tooltipVulnerabilities, I2.Loc.ScriptLocalization.tio_tooltipVulnerabilitiesDesc);
        ImmunitiesText.SetText(I2.Loc.ScriptLocalization.tio_tooltipImmunities, I2.Loc.ScriptLocalization.tio_tooltipImmunitiesDesc);
        
        HealthTextLabel.SetText(I2.Loc.ScriptLocalization.tio_AttributeHealth);
        AttackTextLabel.SetText(I2.Loc.ScriptLocalization.tio_AttributeAtkPwr);
        AccuracyTextLabel.SetText(I2.Loc.ScriptLocalization.tio_AttributeAccuracy);
        MendingTextLabel.SetText(I2.Loc.ScriptLocalization.tio_AttributeMending);
        DefenseTextLabel.SetText(I2.Loc.ScriptLocalization.tio_AttributeDefense);
        CritTextLabel.SetText(I2.Loc.ScriptLocalization.tio_AttributeCritChance);
        EvasionTextLabel.SetText(I2.Loc.ScriptLocalization.tio_AttributeEvasion);
        MovementTextLabel.SetText(I2.Loc.ScriptLocalization.tio_AttributeMovement);
        SpeedTextLabel.SetText(I2.Loc.ScriptLocalization.tio_AttributeSpeed);
        
        HealthTextTooltip.SetTooltip(I2.Loc.ScriptLocalization.tio_AttributeHealthDesc);
        AttackTextTooltip.SetTooltip(I2.Loc.ScriptLocalization.tio_AttributeAtkPwrDesc);
        AccuracyTextTooltip.SetTooltip(I2.Loc.ScriptLocalization.tio_AttributeAccuracyDesc);
        MendingTextTooltip.SetTooltip(I2.Loc.ScriptLocalization.tio_AttributeMendingDesc);
        DefenseTextTooltip.SetTooltip(I2.Loc.ScriptLocalization.tio_AttributeDefenseDesc);
        CritTextTooltip.SetTooltip(I2.Loc.ScriptLocalization.tio_AttributeCritChanceDesc);
        EvasionTextTooltip.SetTooltip(I2.Loc.ScriptLocalization.tio_AttributeEvasionDesc);
        MovementTextTooltip.SetTooltip(I2.Loc.ScriptLocalization.tio_AttributeMovementDesc);
        SpeedTextTooltip.SetTooltip(I2.Loc.ScriptLocalization.tio_AttributeSpeedDesc);
    }

    public void OnEnable()
    {
        // OnEnable is the only caller of UpdateData. The panel therefore shows the character as it
        // was when the panel became active, and later stat changes appear only after the panel is
        // disabled and enabled again.
        UpdateData();
    }

    /// <summary>
    /// Only stores the reference. If the panel is already active, the new character is not shown
    /// until the next OnEnable.
    /// </summary>
    public void SetData(BaseClass character)
    {
        Character = character;
    }

    private void UpdateData()
    {
        if (Character != null)
        {
            // Each value is wrapped in a TextMeshPro rich-text color tag so it renders in this
            // color.
            string subtitleHex = "#68574C";
            // Health is shown as current over maximum, for example "37/50".
            HealthText.SetText("<color=" + subtitleHex + ">" +
                               Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) + "/" +
                               Character.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) + "</color>");
            // The "0" format rounds to a whole number, for example 14.6 becomes "15".
            AttackText.SetText("<color=" + subtitleHex + ">" +
                               Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ATK).ToString("0") +
                               "</color>");
            MendingText.SetText("<color=" + subtitleHex + ">" +
                                Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING) + "</color>");
            // The "0.#" format keeps at most one decimal and drops a trailing zero, so 12.34
            // becomes "12.3%" and 12 becomes "12%". Evasion uses the same format.
            DefenseText.SetText("<color=" + subtitleHex + ">" +
                                Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF).ToString("0.#") +
                                "%</color>");
            EvasionText.SetText("<color=" + subtitleHex + ">" +
                                Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.EVA).ToString("0.#") +
                                "%</color>");
            MovementText.SetText("<color=" + subtitleHex + ">" +
                                 Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MOV) + "</color>");
            SpeedText.SetText("<color=" + subtitleHex + ">" +
                              Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPD) + "</color>");
            CritText.SetText("<color=" + subtitleHex + ">" +
                             Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.CRIT_CHANCE) + "</color>");
            AccuracyText.SetText("<color=" + subtitleHex + ">" +
                                 Character.GetCurrentSubStat(CharacterEnums.CharacterSubStats.ACCURACY) + "</color>");
            
            // Rest state is only evaluated for good-guy characters. For any other character,
            // RestedContainer keeps the active state it already had, which may come from the
            // previous character.
            if (Character.IsGoodGuy)
            {
                // The rested check comes first, so a character that is both rested and has fatigue
                // days shows only "Well-rested".
                if (Character.AreWeRested(false))
                {
                    RestedContainer.SetActive(true);
                    RestedText.SetText(Utility.CalendarIcon + Utility.MakeTextBlue("Well-rested"),
                        "+25% XP and + 5% Power");
                }
                else if (Character.FatigueDays > 0)
                {
                    RestedContainer.gameObject.SetActive(true);
                    RestedText.SetText(Utility.CalendarIcon + Utility.MakeTextYellow("Fatigued"), Character.GetFatiguedDebuffText());
                }
                else
                {
                    RestedContainer.SetActive(false);
                }
            }

            // Clears the icons from the previous fill. Destroy is deferred until the end of the
            // frame, so the old children still exist for the rest of this call. Nothing below
            // counts children, so this does no harm.
            foreach (Transform child in Resists.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (Transform child in Vulnerabilities.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (Transform child in Immunities.transform)
            {
                Destroy(child.gameObject);
            }

            // A row is visible only when its list has entries. A hidden row is also given zero
            // height so it takes no layout space, while a visible row is 250 by 42.
            Resists.gameObject.SetActive(Character.mResists.Count > 0);
            Vulnerabilities.gameObject.SetActive(Character.mVulnerabilities.Count > 0);
            Immunities.gameObject.SetActive(Character.mImmunities.Count > 0);
            
            (Resists.transform as RectTransform).sizeDelta = new Vector2(250,(Character.mResists.Count > 0?42:0));
            (Vulnerabilities.transform as RectTransform).sizeDelta = new Vector2(250,(Character.mVulnerabilities.Count > 0?42:0));
            (Immunities.transform as RectTransform).sizeDelta = new Vector2(250,(Character.mImmunities.Count > 0?42:0));
            
            // Counts the visible rows. activeInHierarchy also needs every parent to be active, so
            // a row under an inactive parent counts as hidden and its header is hidden with it.
            int spacerCount = 0;
            if (Resists.gameObject.activeInHierarchy)
            {
                spacerCount++;
                ResistancesText.gameObject.SetActive(true);
            }
            else
            {
                ResistancesText.gameObject.SetActive(false);
            }

            if (Vulnerabilities.gameObject.activeInHierarchy)
            {
                spacerCount++;
                VulnerabilitiesText.gameObject.SetActive(true);
            }
            else
            {
                VulnerabilitiesText.gameObject.SetActive(false);
            }

            if (Immunities.gameObject.activeInHierarchy)
            {
                spacerCount++;
                ImmunitiesText.gameObject.SetActive(true);
            }
            else
            {
                ImmunitiesText.gameObject.SetActive(false);
            }

            // The first divider shows when at least one of the three rows is visible.
            Div.SetActive(spacerCount > 0);
            // Without TraitsText the whole trait section is skipped. In that case old trait
            // entries under TraitsParent are not cleared and the second divider is hidden.
            if (TraitsText != null)
            {
                //try to set trait entries
                foreach (Transform child in TraitsParent.transform)
                {
                    Destroy(child.gameObject);
                }

                TraitsText.SetText("");
                List<CharacterTraitObject> traits = Character.GetTraits();
                // The "Traits" header and the second divider need both at least one trait and
                // TraitsText being active. Trait entries are still created below even when the
                // header stays empty.
                if (traits.Count > 0 && TraitsText.gameObject.activeSelf)
                {
                    TraitsText.SetText("Traits");
                    if (Div2 != null)
                    {
                        Div2.SetActive(true);
                    }
                }
                else
                {
                    if (Div2 != null)
                    {
                        Div2.SetActive(false);
                    }
                }

                // Each trait becomes one prefab instance under TraitsParent. GetComponent returns
                // null if the prefab lacks TextWithTooltip, and the SetText call would then throw.
                // The codex id joins "trait_" with the trait enum's name.
                foreach (var trait in traits)
                {
                    TextWithTooltip newListItem =
                        Instantiate(ListItemPrefabTrait, TraitsParent).GetComponent<TextWithTooltip>();
                    newListItem.SetText(trait.DisplayName, trait.Description);
                    newListItem.CodexId = "trait_" + trait.TraitEnum;
                }
            }
            else
            {
                if (Div2 != null)
                {
                    Div2.SetActive(false);
                }
            }

            // Each listed type gets a fresh icon from Utility. SetParent with worldPositionStays
            // false makes the icon take the row's local layout. A type listed twice produces two
            // icons.
            foreach (ResistType resistType in Character.mResists)
            {
                UiElementWithTooltip uiElement = Utility.GetDebuffIconImage(resistType);
                uiElement.transform.SetParent(Resists, false);
                uiElement.SetTooltip(Resist.GetNameFromEnum(resistType));
            }
            
            foreach (ResistType resistType in Character.mVulnerabilities)
            {
                UiElementWithTooltip uiElement = Utility.GetDebuffIconImage(resistType);
                uiElement.transform.SetParent(Vulnerabilities, false);
                uiElement.SetTooltip(Resist.GetNameFromEnum(resistType));
            }
            
            foreach (ResistType resistType in Character.mImmunities)
            {
                UiElementWithTooltip uiElement = Utility.GetDebuffIconImage(resistType);
                uiElement.transform.SetParent(Immunities, false);
                uiElement.SetTooltip(Resist.GetNameFromEnum(resistType));
            }
        }
    }
}
