/*
 * Fills a skill tooltip's text fields, icons and hint bar from a BaseSkill. It picks a full layout
 * or a stripped-down minimal layout from the skill's ToolTipInfo.minimalDetails flag. SetSkill
 * stores the skill and resets the layout-rebuild counter, then SetText dispatches to SetInfo plus
 * SetIcons or to SetMinimalInfoLayout. Several branches read global state from GameSceneManager,
 * CombatEngineTIO and PlayerInventory, so the same skill can render differently in dungeon combat,
 * outside combat, or elsewhere. A combat tooltip destroys itself when the next combat turn starts.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AbilityToolTipUi : ShowHideOnMouseOverObjBase
{
    public bool FullTooltipInfo = true; //"Full" gets applied with skills. "Minimal/False" gets applied when buffs or debuffs need a quick tooltip.
    /// <summary>
    /// When true, OnEnable subscribes and OnDisable unsubscribes the turn-start handler; the flag
    /// must hold the same value across both calls for the unsubscribe to match the subscribe.
    /// </summary>
    public bool IsCombatTooltip = true;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI DescriptionText;
    public TextMeshProUGUI CostValue;
    public TextMeshProUGUI RangeValue;
    public TextMeshProUGUI CastTimeValue;
    public TextMeshProUGUI Icon;
    public TextMeshProUGUI AttackPowerValue;
    public TextMeshProUGUI Upgrades;
    public TextMeshProUGUI DamageType;
    public Animator HexPreviewAnimator;
    public Image ChargesIcon;
    public Image RangeIcon;
    public Image CastTimeIcon;
    public Image DamageIcon;
    [SerializeField]
    public HintBar HintBar;
    [SerializeField]
    protected RectTransform mRectTransform;
    protected RectTransform mMouseOverObjectTransform;

    protected BaseSkill mSkill;
    public BaseSkill Skill { get { return mSkill; } }

    public RectTransform Divider;

    public GameObject BottomDiv;
    /// <summary>
    /// If the hovered object carries a SkillUI, its skill is loaded at start; otherwise the tooltip
    /// stays empty until SetSkill or SetText(string, string) is called.
    /// </summary>
    protected virtual void Start() 
    {
        if (MouseOverObject != null)
        {
            if (MouseOverObject.GetComponent<SkillUI>() != null)
            {
                SetSkill(MouseOverObject.GetComponent<SkillUI>().Skill);
            }
        }
    }

    public void OnEnable()
    {
        if (IsCombatTooltip)
        {
            EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
        }
        
    }
    public void OnDisable()
    {
        if (IsCombatTooltip)
        {
            EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
        }
        
    }

    /// <summary>
    /// Any start of a combat turn removes the whole tooltip object, so a combat tooltip does not
    /// persist past the turn it was opened in.
    /// </summary>
    private void Instance_OnStartCombatTurnEvent(BaseClass user)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Frame counter for LateUpdate's layout rebuild; 0 requests a rebuild and -1 means rebuilding
    /// has stopped.
    /// </summary>
    private int doIt;
    /// <summary>
    /// Resetting doIt to 0 makes the next LateUpdate force a layout rebuild for the newly written
    /// text.
    /// </summary>
    public void SetSkill(BaseSkill skill)
    {
        doIt = 0;
        mSkill = skill;
        SetText();
    }

    protected virtual void SetInfo()
    {
        if (HexPreviewAnimator != null)
        {
            HexPreviewAnimator.gameObject.SetActive(false);
        }
        
        // The bracketed shortcut key is appended only while hovering in active dungeon combat, and
        // the hovered object is expected to carry a SkillUI.
        if (MouseOverObject != null && GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance.IsCombatActive)
        {
            NameText.SetText(mSkill.Name + " <color=#A0A0A0>[" + TioInputManager.Instance.GetShortCutKey(MouseOverObject.GetComponent<SkillUI>()).ToUpperInvariant()
                + "]</color>");
        }
        else
        {
            NameText.SetText(mSkill.Name);
        }
       

        NameText.color = Resist.GetResistColor(mSkill.DamageType);

        // Full tooltips use Description and minimal ones use BasicDescription; in active dungeon
        // combat, a non-empty ExtraToolTipInfo is appended below it inside a color tag.
        string desc = FullTooltipInfo ? mSkill.Description : mSkill.BasicDescription;
        if (DamageType != null)
        {
            DamageType.SetText(Resist.GetNameFromEnum(mSkill.DamageType));
            DamageType.color = Resist.GetResistColor(mSkill.DamageType);
        }
        //Should only add this extra if this is used in combat ui
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance.IsCombatActive && mSkill.ExtraToolTipInfo != "")
            desc = desc + "\n\n<color=#B32422>" +  mSkill.ExtraToolTipInfo+ "</color>";


        // In a dungeon outside combat with the use-item panel open, OutOfCombatDescription
        // replaces the text built above.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !CombatEngineTIO.Instance.IsCombatActive 
            && PlayerInventory.Instance.useItemUi.activeInHierarchy)
        {
            DescriptionText.SetText(Skill.OutOfCombatDescription);
        }
        else {

            DescriptionText.SetText(desc);

        }

        // Upgrades and the bottom divider show only for a PlayerSkill, and when Upgrades is
        // assigned BottomDiv must be assigned too. The immediate layout rebuild makes the upgrade
        // text's new height take effect at once.
        if (Upgrades != null)
        {
            if (!(mSkill is PlayerSkill))
            {
                Upgrades.SetText("");
                Upgrades.gameObject.SetActive(false);
                BottomDiv.SetActive(false);
            }
            else
            {
                Upgrades.gameObject.SetActive(true);
                Upgrades.SetText((mSkill as PlayerSkill).UpgradeTooltipString().TrimStart('\n'));
                LayoutRebuilder.ForceRebuildLayoutImmediate(Upgrades.rectTransform);
                BottomDiv.SetActive(true);
            }
        }
        else if (BottomDiv != null)
        {
            BottomDiv.SetActive(false);
        }

        // Charges and cast time are written only for a PlayerSkill, so other skills keep whatever
        // those fields held. Cast time maps 0 to Instant and 1 to 1 Turn; for example, 3 becomes 3
        // Turns.
        if (mSkill as PlayerSkill != null)
        {
            PlayerSkill ps = mSkill as PlayerSkill;
            CostValue.SetText(ps.UsesRemaining.ToString());

            int castTimes = ps.LengthOfChannel;
            if (castTimes == 0)
            {
                CastTimeValue.SetText("Instant");
            }
            else if (castTimes == 1)
            {
                CastTimeValue.SetText("1 Turn");
            }
            else
            {
                CastTimeValue.SetText(castTimes + " Turns");
            }
        }

        RangeValue.SetText(mSkill.RangeDisplay + "");

        // Without attack power, the damage icon is hidden and the value is blanked; otherwise
        // GetTooltipDamage supplies the text, and both the value and the icon get a Power tooltip.
        if (mSkill.HasAttackPower)
        {
            DamageIcon.gameObject.SetActive(true);
            AttackPowerValue.SetText(mSkill.GetTooltipDamage());

            AttackPowerValue.GetComponent<UiElementWithTooltip>().SetTooltip("Power");
            DamageIcon.GetComponent<UiElementWithTooltip>().SetTooltip("Power");
        }
        else
        {
            DamageIcon.gameObject.SetActive(false);

            AttackPowerValue.SetText("");
        }

        ChargesIcon.GetComponent<UiElementWithTooltip>().SetTooltip("Remaining Charges");
        CostValue.GetComponent<UiElementWithTooltip>().SetTooltip("Remaining Charges");

        RangeValue.GetComponent<UiElementWithTooltip>().SetTooltip("Range");
        RangeIcon.GetComponent<UiElementWithTooltip>().SetTooltip("Range");

        CastTimeIcon.GetComponent<UiElementWithTooltip>().SetTooltip("Casting Time");
        CastTimeValue.GetComponent<UiElementWithTooltip>().SetTooltip("Casting Time");
        // The hint bar is cleared before adding, so repeated SetSkill calls do not stack hints.
        if (HintBar != null)
        {
            HintBar.ClearHints();
            HintBar.AddHint("Click", "Upgrade Ability");
            HintBar.AddHint("AltConfirm", "Toggle Equip");
        }
    }


    
    public void LateUpdate()
    {
        // The test passes when doIt is a multiple of five and not -1, as it is right after
        // SetSkill sets it to 0. Each pass force-rebuilds every direct child and grandchild
        // RectTransform, so nested layout groups resize to the new text. Once the post-increment
        // compares a value above 25, doIt becomes -1 and rebuilding stops.
        if (doIt != -1 && doIt % 5 == 0)
        {
            foreach (Transform t in transform)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(t as RectTransform);
                foreach (Transform t2 in t)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(t2 as RectTransform);
                }
            }

            if (doIt++ > 25)
            {
                doIt = -1;
            }
        }
    }

    /// <summary>
    /// Hides all stat icons, blanks their values, moves the name and divider to fixed positions,
    /// and widens the vertical layout spacing to 55. Unlike SetInfo, it expects HexPreviewAnimator
    /// and Icon to be assigned and tolerates a null skill. It appends the shortcut key whenever a
    /// hovered object exists, and it always uses the full Description.
    /// </summary>
    private void SetMinimalInfoLayout()
    {
        HexPreviewAnimator.gameObject.SetActive(false);
        ChargesIcon.gameObject.SetActive(false);
        RangeIcon.gameObject.SetActive(false);
        CastTimeIcon.gameObject.SetActive(false);
        DamageIcon.gameObject.SetActive(false);
        Icon.gameObject.SetActive(false);
        if (mSkill != null)
        {
            if (MouseOverObject != null)
            {
                NameText.SetText(mSkill.Name + " <color=#A0A0A0>[" + TioInputManager.Instance.GetShortCutKey(MouseOverObject.GetComponent<SkillUI>()).ToUpperInvariant() + "]</color>");
            }
            else
            {
                NameText.SetText(mSkill.Name);
            }
        }
        NameText.rectTransform.anchoredPosition = new Vector2(-25, -7);

        if (mSkill != null)
        {
            string desc = mSkill.Description;
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance.IsCombatActive && mSkill.ExtraToolTipInfo != "")
                desc = desc + "\n\n<color=#B32422>" + mSkill.ExtraToolTipInfo + "</color>";

            DescriptionText.SetText(desc);
        }

        CostValue.SetText("");
        RangeValue.SetText("");
        CastTimeValue.SetText("");
        AttackPowerValue.SetText("");

        Divider.anchoredPosition = new Vector2(-5, -43);

        GetComponent<VerticalLayoutGroup>().spacing = 55;
    }

    /// <summary>
    /// Does nothing for a null skill; otherwise minimalDetails decides between the minimal layout
    /// and the full SetInfo-then-SetIcons path.
    /// </summary>
    protected virtual void SetText()
    {
        if (mSkill != null)
        {
            if (mSkill.ToolTipInfo.minimalDetails)
            {
                SetMinimalInfoLayout();
            }
            else
            {
                SetInfo();
                SetIcons();
            }
        }
    }

    //A hard version of setting text, use this sparingly:
    public void SetText(string text, string desc)
    {
        // The minimal layout runs first, so its own name and description writes are overwritten by
        // the given strings; this works even with no skill set.
        SetMinimalInfoLayout();
        NameText.SetText(text);
        DescriptionText.SetText(desc);
    }

    protected virtual void SetIcons()
    {
        // The damage type's integer value indexes Resist.LargeIconPrefab to build a TextMeshPro
        // sprite tag; a type of NONE, or a missing Icon, leaves the icon text unchanged.
        ResistType type = mSkill.DamageType;
        if (type != ResistType.NONE && Icon != null)
        {
            Icon.SetText("<sprite name=\"" + Resist.LargeIconPrefab[(int) type] + "\"/>");
        }
    }
}
