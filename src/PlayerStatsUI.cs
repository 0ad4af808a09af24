/*
 * Drives one character's panel in the party or combat HUD. SetCharacter must run first, because
 * almost every other method reads mCharacter. After that, event handlers registered in OnEnable
 * and calls from the combat and party systems keep the panel up to date: health, morale, bleed-out
 * pips, injuries, buff icons, gear and level-up state. Pointer hover, click and drag handlers link
 * the panel to targeting, the gear screen, item use and party reordering. The static
 * mUiWindowBeingDragged and the game state together decide whether a drag is still in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drag handlers reorder the party while the game is in the dungeon tile view; the hover and click
/// methods serve combat targeting and item use.
/// </summary>
public class PlayerStatsUI : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private GameObject TargetBorder;

    [SerializeField]
    private Image Selection;
    /// <summary>
    /// Declared but never assigned or read in this class.
    /// </summary>
    private Image mTargetHighlight;

    [SerializeField]
    private RectTransform mBleedOutContainer;

    [SerializeField]
    private RectTransform mBuffsDebuffsAndInjuriesContainer;

    [SerializeField]
    private RectTransform mInjuriesContainer;

    public GameObject BleedOutPip;
    public RectTransform Rect;

    [SerializeField]
    public EnemyHoverDetailsUi HoverStatsUi;

    [SerializeField]
    protected InjuryIconUI HeadInjury;

    [SerializeField]
    protected InjuryIconUI TorsoInjury;

    [SerializeField]
    protected InjuryIconUI LegInjury;

    [SerializeField]
    protected InjuryIconUI ArmInjury;

    [SerializeField]
    protected TextMeshProUGUI ClassIcon;

    [SerializeField]
    protected Image LevelUpIcon;

    [SerializeField]
    private GameObject PositiveReaction;

    [SerializeField]
    private GameObject NegativeReaction;

    [SerializeField]
    private GameObject NeutralReaction;

    [SerializeField]
    private GameObject BrokenGear;

    [SerializeField]
    private GameObject TargetingDamage;

    [SerializeField]
    private GameObject TargetingSupport;

    public UiElementWithTooltip RestedBonusTextTooltip;
    public UiElementWithTooltip FatiguedTextTooltip;
    public UiElementWithTooltip AttackDebuffPermanentTextTooltip;

    public UiElementWithTooltip ResistPermanentBuff;

    [SerializeField]
    public GameObject Fader;

    /// <summary>
    /// Shared by every panel. A non-null value means a reorder drag is in progress; HandleStopDrag
    /// resets it to null.
    /// </summary>
    public static GameObject mUiWindowBeingDragged;

    [SerializeField]
    protected Image BloodFill;
    [SerializeField]
    protected Image HealFill;

    [SerializeField]
    protected Image Focus;

    [SerializeField]
    private Image Spirit;

    [SerializeField]
    private UiElementWithTooltip SpiritTooltip;

    [SerializeField]
    private TioPortraits PlayerIcon;

    [SerializeField]
    public TextMeshProUGUI HpText;

    [SerializeField]
    public TextMeshProUGUI FocusText;

    [SerializeField]
    public TextMeshProUGUI SpiritText;

    [SerializeField]
    public TextMeshProUGUI ExtraText;

    private TextMeshProUGUI CharacterName;
    private PaperDollUI PaperDoll;

    public BaseClass mCharacter;

    [SerializeField]
    private RectTransform mBuffsDebuffsContainer;

    private bool HasSpiritBar;
    private bool mAnimatingHealth;

    [SerializeField]
    private CharacterPortraitUI CharacterPortrait;

    /// <summary>
    /// Percent scale for the fill calculations: a fraction of 1.0 maps to 100 units.
    /// </summary>
    protected static int BAR_WIDTH = 100;
    /// <summary>
    /// Side length, in UI units, of the square health and heal fills. Subclasses can override it to
    /// resize them.
    /// </summary>
    protected virtual float IconSize { get { return 100f; } }

    /// <summary>
    /// This panel's row in the party list. OnDrag compares it with the row under the cursor and
    /// updates it after each swap.
    /// </summary>
    public int CurrentSlotIndex { get; set; }

    #region Drag

    /// <summary>
    /// Drags start only from the dungeon tile view. Dragging switches the game state to
    /// ChangingPartyOrder, which OnDrag then requires.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.DungeonTileView)
        {
            mUiWindowBeingDragged = this.gameObject;
            // Reparenting to the root and back makes this panel the parent's last child, so it
            // draws above its siblings while dragged.
            Transform parent = this.transform.parent;
            this.transform.SetParent(this.transform.root);
            this.transform.SetParent(parent);
            SystemsManager.Instance.StateManager.ChangeGameState(GameState.ChangingPartyOrder);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ChangingPartyOrder)
        {
            if (mUiWindowBeingDragged != null)
            {
                // Only the vertical position follows the cursor; x keeps the panel in its column.
                this.transform.position = new Vector3(this.transform.position.x, TioInputManager.Instance.CursorPosition.y, 0.0f);

                PlayerTeamStatsUI pui = this.transform.parent.GetComponent<PlayerTeamStatsUI>();
                // Converts the downward offset into a row index, clamped to the party's range.
                // Example: localPosition.y of -240 with a box size of 120 gives 2. With a party of
                // two, the clamp lowers that to 1.
                int targetIndex = Mathf.Max(0, Mathf.Min(PartyManager.Instance.GetCurrentParty().Count - 1, Utility.RoundToInt(-this.transform.localPosition.y / pui.PLAYER_STAT_BOX_SIZE)));

                // The list is reordered only when the panel crosses into a new row, not on every
                // drag frame.
                if (targetIndex != CurrentSlotIndex)
                {
                    pui.MoveItemInList(targetIndex, this.CurrentSlotIndex);
                    this.CurrentSlotIndex = targetIndex;
                }
            }
        }
        else
        {
            // If the state changed during the drag, the drag ends here, as if the pointer had been
            // released.
            HandleStopDrag();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        HandleStopDrag();
    }

    /// <summary>
    /// Called both from OnEndDrag and from OnDrag when the state is no longer ChangingPartyOrder,
    /// so each step checks before acting.
    /// </summary>
    private void HandleStopDrag()
    {
        if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ChangingPartyOrder)
        {
            SystemsManager.Instance.StateManager.ChangeGameState(GameState.DungeonTileView);
        }

        if (mUiWindowBeingDragged != null)
        {
            mUiWindowBeingDragged = null;
            // Moving the item onto its own index lets the team panel snap this panel back into its
            // final slot.
            this.transform.parent.GetComponent<PlayerTeamStatsUI>().MoveItemInList(this.CurrentSlotIndex, this.CurrentSlotIndex);

            CameraAnimManager.Instance.ClearPlayer();
        }
    }

    #endregion

    /// <summary>
    /// Child lookups by name are optional; the missing ones stay null and are null-checked later.
    /// Selection must be assigned, because HideHighlight and HideTargetInfo use it without a check.
    /// </summary>
    public virtual void Awake()
    {
        Rect = this.GetComponent<RectTransform>();
        if(BrokenGear != null) {
            BrokenGear.gameObject.SetActive(false);
        }

        if (this.transform.Find("PaperDoll") != null)
        {
            PaperDoll = this.transform.Find("PaperDoll").GetComponent<PaperDollUI>();
        }

        if (this.transform.Find("CharacterName") != null)
        {
            CharacterName = this.transform.Find("CharacterName").GetComponent<TextMeshProUGUI>();
            CharacterName.SetText("");
        }

        if(ExtraText != null) {
            ExtraText.SetText("");
        }
        if(LevelUpIcon != null) {
            LevelUpIcon.gameObject.SetActive(false);
        }

        if(HealFill != null) {
            HealFill.gameObject.SetActive(false);
        }

        HideHighlight();
        HideTargetInfo();
    }

    /// <summary>
    /// Sizes HealFill to preview a heal on top of the blood fill. Example with a max HP of 100: a
    /// heal of 25 gives hpPercent 0.25 and 100 - 25 = 75. If BloodFill is 60 high, valToUse becomes
    /// 60, and the heal fill is 100 - 60 = 40 high.
    /// </summary>
    public void SetHealPreviewVisibility(bool visible, float healAmount = 0.0f) {
        HealFill.gameObject.SetActive(visible);

        if (visible)
        {
            float hpPercent = healAmount/ (float)mCharacter.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP);
            // Capping at the blood fill's height means the preview never covers more than the
            // damage currently shown.
            float valToUse = Mathf.Min(BAR_WIDTH - BAR_WIDTH * hpPercent, BloodFill.rectTransform.sizeDelta.y);
            HealFill.rectTransform.sizeDelta = new Vector2(IconSize, Mathf.Min(IconSize, IconSize - valToUse * IconSize / BAR_WIDTH));
        }
    }

    /// <summary>
    /// Switches between the normal layout and item-use mode. In item-use mode, hover stats, sibling
    /// reordering and gear-screen clicks are suppressed.
    /// </summary>
    public void SetMode(bool injuriesOnRightSide)
    {
        if (injuriesOnRightSide)
        {
            UseItemMode = false;
            this.mInjuriesContainer.anchoredPosition = new Vector2(0.0f, -123.0f);
            // Only the normal layout recomputes the bleed-out pips, because they also shift the
            // buff/injury container.
            UpdateBleedOutPips();
        }
        else
        {
            UseItemMode = true;
            this.mInjuriesContainer.anchoredPosition = new Vector2(-150.0f, 10.0f);
            this.mBuffsDebuffsAndInjuriesContainer.anchoredPosition = new Vector2(0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Refreshes the text on every buff icon already under the container, then the HP line and the
    /// shrine-reward tooltips.
    /// </summary>
    public void UpdateBuffDebuffInfo()
    {
        var allBuffsDebuffs = mBuffsDebuffsContainer.GetComponentsInChildren<BuffDebuffMouseOverUI>();
        foreach(var b in allBuffsDebuffs)
        {
            b.UpdateText();
        }
        UpdateHP();
        UpdateExtraInfo();
    }

    /// <summary>
    /// Fixed offset from ExtraText, used as the anchor for dialogue shown beside this panel.
    /// </summary>
    public Vector2 GetDialoguePosition()
    {
        return ExtraText.GetComponent<RectTransform>().anchoredPosition + new Vector2(80.0f, 20.0f);
    }

    public void ShowHighlight() {
        Selection.gameObject.SetActive(true);
    }
    public void HideHighlight() {
        Selection.gameObject.SetActive(false);
    }

    /// <summary>
    /// The base version only makes the selection image fully transparent. The caster, skill and
    /// target arguments are left for subclasses.
    /// </summary>
    public virtual void ShowTargetInfo(BaseClass caster, BaseSkill skill, BaseClass target)
    {
        Selection.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    }

    public virtual void HideTargetInfo() {
        Selection.color = Color.white;
    }

    /// <summary>
    /// Only friendly characters with the reaction icons assigned respond. All three icons are
    /// cleared first, so at most one stays on afterwards.
    /// </summary>
    public void ShowReaction(DialogueReactionType reaction, List<CharacterTrait> trait)
    {
        if (mCharacter.IsGoodGuy && PositiveReaction != null) {
            PositiveReaction.SetActive(false);
            NegativeReaction.SetActive(false);
            NeutralReaction.SetActive(false);

            List<string> alist = new List<string>();
            foreach (CharacterTrait t in trait)
            {
                alist.Add(CharacterTraitObject.GetTraitDisplayName(t));
            }
            // The trait display names are joined, for example into "Brave, Greedy".
            string traitsAsString = String.Join(", ", alist);

            switch (reaction)
            {
                case DialogueReactionType.DisplayOnly:
                    ExtraText.SetText(traitsAsString);
                    break;
                case DialogueReactionType.Positive: 
                    ExtraText.SetText(traitsAsString);
                    PositiveReaction.SetActive(true);
                    break;
                case DialogueReactionType.Negative:
                    ExtraText.SetText("<color=red>" + traitsAsString + "</color>");
                    NegativeReaction.SetActive(true);
                    break;
                // Any other reaction, Neutral included, clears the text. SetCharacter relies on
                // this to reset the panel.
                default:
                    ExtraText.SetText("");
                    break;
            }
        }
    }

    /// <summary>
    /// Binds the panel to a character. The friendly-only branch fills in the class icon, injuries,
    /// level-up icon and tooltips. The rest runs for enemies as well and ends by refreshing pips,
    /// reaction and HP.
    /// </summary>
    public virtual void SetCharacter(BaseClass character) {
        this.mCharacter = character;

        if (character.IsGoodGuy) {
            if(SpiritTooltip != null) {
                CharacterStatObject spiritStat = mCharacter.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT);
                // The tooltip shows the current morale value out of 100, followed by the fixed
                // explanation.
                SpiritTooltip.SetTooltip(spiritStat.CalculatedValue + "/100 - Morale is a character's state of mind for the current mission. When Morale is under 25, there is a chance to delay or pass their turn. When Morale is over 75, all conditions applied to them will have their duration reduced by 1 (to a minimum of 1 Round)");
            }

            this.ClassIcon.SetText(character.ClassIcon);

            this.HeadInjury.UpdateInjuries(character, InjuryLocationCategory.head);
            this.TorsoInjury.UpdateInjuries(character, InjuryLocationCategory.torso);
            this.ArmInjury.UpdateInjuries(character, InjuryLocationCategory.arm);
            this.LegInjury.UpdateInjuries(character, InjuryLocationCategory.leg);

            // This only turns the icon on. A panel rebound to a character with no points keeps
            // whatever state it had before.
            if (character.HasLevelUpPointsToSpend) {
                LevelUpIcon.gameObject.SetActive(true);
            }
            
            // Requires LevelUpIcon to carry a PlayerStatsUiLevelUpIcon, which is given the
            // character it belongs to.
            this.LevelUpIcon.GetComponent<PlayerStatsUiLevelUpIcon>().Character = character;

            if (RestedBonusTextTooltip != null) {
                RestedBonusTextTooltip.gameObject.SetActive(false);
            }
            if (FatiguedTextTooltip != null) {
                FatiguedTextTooltip.gameObject.SetActive(false);
            }

            if(AttackDebuffPermanentTextTooltip != null) {
                AttackDebuffPermanentTextTooltip.SetTooltip("Cursed by Dymos, God of Deception.\n\n-20% Power for the rest of the dungeon. Cannot be removed.");
            }

            UpdateExtraInfo();
        }

        if (PaperDoll != null) {
            PaperDoll.SetCharacter(character);
        }

        if (CharacterName != null) {
            CharacterName.SetText(character.CharacterInfo.FirstLastName);
        }

        if(PlayerIcon != null) {
            PlayerIcon.SetCharacter(character);
        }

        // HoverStatsUi must be assigned. It gets the character's data but stays hidden until hover
        // or targeting shows it.
        this.HoverStatsUi.SetData(character);
        this.HoverStatsUi.gameObject.SetActive(false);

        UpdateBleedOutPips();
        ShowReaction(DialogueReactionType.Neutral, new List<CharacterTrait>());
        UpdateHP();
    }

    public void OnTakeDamage()
    {
        if (CharacterPortrait != null)
        {
            CharacterPortrait.RunAttackAnim();
        }
    }

    /// <summary>
    /// Shows or hides the shrine-reward tooltips, which reflect party-wide state rather than this
    /// character.
    /// </summary>
    public void UpdateExtraInfo() {
        if (AttackDebuffPermanentTextTooltip != null) {
            AttackDebuffPermanentTextTooltip.gameObject.SetActive(PartyManager.Instance.HasShrineReward(ShrineReward.atkDebuff));
        }

        if(ResistPermanentBuff != null) {
            if(PartyManager.Instance.HasShrineReward(ShrineReward.gainRandomResistance)) {
                ResistPermanentBuff.gameObject.SetActive(true);
                string buffTooltip = "Vismyr the Allmaker Buff\n\n";
                int counter = 0;
                // Each party resistance goes on its own line. The counter adds a newline before
                // every entry except the first.
                foreach (var res in PartyManager.Instance.PartyTempResist) {
                    if (counter++ != 0) {
                        buffTooltip += "\n";
                    }

                    buffTooltip += "Resistance to " + Resist.GetNameFromEnum(res);
                }
                ResistPermanentBuff.SetTooltip(buffTooltip);
            } else {
                ResistPermanentBuff.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Refreshes equipment and injury visuals after the character changes. Unlike SetCharacter, it
    /// also hides the level-up icon when no points remain.
    /// </summary>
    public void UpdatePaperDoll()
    {
        if (PaperDoll != null)
        {
            PaperDoll.UpdateCharacter();
        }

        if (this.mCharacter.IsGoodGuy)
        {
            this.HeadInjury.UpdateInjuries(this.mCharacter, InjuryLocationCategory.head);
            this.TorsoInjury.UpdateInjuries(this.mCharacter, InjuryLocationCategory.torso);
            this.ArmInjury.UpdateInjuries(this.mCharacter, InjuryLocationCategory.arm);
            this.LegInjury.UpdateInjuries(this.mCharacter, InjuryLocationCategory.leg);

            this.LevelUpIcon.gameObject.SetActive(this.mCharacter.HasLevelUpPointsToSpend);
        }
    }

    /// <summary>
    /// Walks the pip children from the last to the first, so i counts pips from the end. Pips past
    /// TotalBleedOutPips are hidden. Each remaining pip's first child is its fill, lit while i &lt;
    /// CurrentBleedOutPips. Example with 5 children, Total 3 and Current 1: child 4 is lit,
    /// children 3 and 2 are empty, and children 1 and 0 are hidden.
    /// </summary>
    private void ShowBleedOut()
    {
        if (mBleedOutContainer != null)
        {
            int i = 0;
            for (int child = mBleedOutContainer.childCount - 1; child >= 0; child--)
            {
                if (i >= mCharacter.TotalBleedOutPips)
                    mBleedOutContainer.GetChild(child).gameObject.SetActive(false);
                else
                {
                    mBleedOutContainer.GetChild(child).GetChild(0).gameObject.SetActive(i < mCharacter.CurrentBleedOutPips);
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Shows the damage or the support overlay and always hides the other one, so at most one is
    /// visible.
    /// </summary>
    public void SetDamagePreview(bool isDamage, bool visible = true)
    {
        if (isDamage)
        {
            TargetingDamage.SetActive(visible);
            TargetingSupport.SetActive(false);
        }
        else
        {
            TargetingSupport.SetActive(visible);
            TargetingDamage.SetActive(false);
        }
    }

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable, so a disabled panel receives no
    /// events. The gear handler covers equipping, removal and durability reaching zero.
    /// </summary>
    protected virtual void OnEnable()
    {
        this.TargetBorder.SetActive(false);
        EventManager.Instance.OnCharacterTargetted += Instance_OnCharacterTargetted;
        EventManager.Instance.OnCharacterLevelUp += Instance_OnCharacterLevelUp;
        EventManager.Instance.OnCharacterFinishedLevelingUp += Instance_OnCharacterFinishedLevelingUp;
        EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
        EventManager.Instance.OnGearEquipmentChange += Instance_OnGearEquipmentChange;
        EventManager.Instance.OnGearEquipmentRemoved += Instance_OnGearEquipmentChange;
        EventManager.Instance.OnGearHit0Durability += Instance_OnGearEquipmentChange;

        if (TargetingDamage != null) {
            TargetingDamage.SetActive(false);
        }
        if(TargetingSupport != null) {
            TargetingSupport.SetActive(false);
        }
    }

    /// <summary>
    /// Rescans all equipped items, not just the one passed in, so the icon stays on while any
    /// breakable equipment is at or below 0% durability.
    /// </summary>
    private void Instance_OnGearEquipmentChange(BaseClass user, Equipment eq) {
        if(user == this.mCharacter) {
            bool broken = false;
            foreach(Item i in user.GetEquippedItems()) {
                if(i != null && i is Equipment) {
                    Equipment e = i as Equipment;
                    if(e.Durability.CanBreak && e.Durability.DurabilityPercent <= 0.0f) {
                        broken = true;
                        break;
                    }
                }
            }

            if(BrokenGear) {
                BrokenGear.gameObject.SetActive(broken);
            }
        }
    }

    /// <summary>
    /// Each new combat turn clears the targeting overlays on every panel. Only the panel of the
    /// character whose turn starts checks for a lethal next injury tier.
    /// </summary>
    private void Instance_OnStartCombatTurnEvent(BaseClass user) {
        if(TargetingDamage != null) {
            TargetingDamage.SetActive(false);
        }

         if (TargetingSupport != null) {
            TargetingSupport.SetActive(false);
        }

        if (user == this.mCharacter) {

            foreach (BodyPartInjuryTier injury in mCharacter.GetInjuries()) {
                // Looks up the injury entry one tier above the current one. If that tier carries a
                // Dead effect, a red warning is posted.
                BodyPartInjuryTierJsonObject bodyPartInjury = InjuriesManager.Instance.GetInjuryByTierOffset(injury.TypeEnum, injury.InjuryTier, 1);
                if(bodyPartInjury != null) {
                    foreach(string iName in bodyPartInjury.Debuffs) {
                        InjuryEffectJsonObject iejo;
                        if(InjuriesManager.Instance.InjuryEffectsDictionary.TryGetValue(iName, out iejo)) {
                            if(iejo.TypeEnum == InjuryEffectEnum.Dead) {
                                mCharacter.AddStatusText("<color=red>Critical injury! " + injury.InjuryLabel + "</color>");
                                // Stops after the first Dead effect, so each injury posts at most
                                // one warning.
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the icon only when no points remain, so a partial spend keeps it visible.
    /// </summary>
    private void Instance_OnCharacterFinishedLevelingUp(BaseClass character)
    {
        if (character == this.mCharacter && LevelUpIcon != null && !character.HasLevelUpPointsToSpend)
        {
            LevelUpIcon.gameObject.SetActive(false);
        }
    }

    private void Instance_OnCharacterLevelUp(BaseClass character)
    {
        if (character == this.mCharacter && LevelUpIcon != null)
        {
            LevelUpIcon.gameObject.SetActive(true);
        }
    }

    protected virtual void OnDisable()
    {
        EventManager.Instance.OnCharacterTargetted -= Instance_OnCharacterTargetted;
        EventManager.Instance.OnCharacterLevelUp -= Instance_OnCharacterLevelUp;
        EventManager.Instance.OnCharacterFinishedLevelingUp -= Instance_OnCharacterFinishedLevelingUp;
        EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
        EventManager.Instance.OnGearEquipmentChange -= Instance_OnGearEquipmentChange;
        EventManager.Instance.OnGearEquipmentRemoved -= Instance_OnGearEquipmentChange;
        EventManager.Instance.OnGearHit0Durability -= Instance_OnGearEquipmentChange;
    }

    private void UpdateExtraText()
    {

    }

    /// <summary>
    /// Raised when any character is targeted or untargeted. Only the panel bound to that character
    /// reacts. Hover stats stay hidden in item-use mode.
    /// </summary>
    private void Instance_OnCharacterTargetted(BaseClass character, bool show)
    {
        if (character == this.mCharacter)
        {
            TargetBorder.gameObject.SetActive(show);
            if (!this.UseItemMode)
            {
                this.HoverStatsUi.gameObject.SetActive(show);
            }
            if (ExtraText != null)
            {
                if (show)
                {
                    UpdateExtraText();
                }
            }
        }
    }

    /// <summary>
    /// The pips appear while the character is knocked down or has lost any pips. The buff/injury
    /// container then shifts right by 24 units to make room for them.
    /// </summary>
    public void UpdateBleedOutPips()
    {
        if (mBleedOutContainer != null)
        {
            if (mCharacter.IsKnockedDown || mCharacter.CurrentBleedOutPips < mCharacter.TotalBleedOutPips)
            {
                mBuffsDebuffsAndInjuriesContainer.anchoredPosition = new Vector2(24.0f, 0.0f);
                mBleedOutContainer.gameObject.SetActive(true);
                ShowBleedOut();
            }
            else
            {
                mBuffsDebuffsAndInjuriesContainer.anchoredPosition = new Vector2(0.0f, 0.0f);
                mBleedOutContainer.gameObject.SetActive(false);
            }
            // Rebuilds the parent layout at once, so the shown or hidden pip row and the moved
            // container take effect this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(mBleedOutContainer.transform.parent.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Friendly characters show whole HP over max. Example: 37.6 of 50 shows "37 / 50", and
    /// negative HP shows 0. An overshield adds a second line. Enemies show only the shield amount
    /// or nothing.
    /// </summary>
    private void UpdateHP()
    {
        CharacterStatObject hpStat = mCharacter.GetSubStat(CharacterEnums.CharacterSubStats.HP);

        if (mCharacter.IsGoodGuy)
        {
            if(mCharacter.HasBuff(ResistType.OVERSHIELD)) {
                HpText.SetText(Mathf.FloorToInt(Mathf.Max(0.0f, hpStat.CalculatedValue)).ToString() + " / " + hpStat.GetMaxHP() + "\n" + mCharacter.GetDamageShieldAmountWithIcon());
            } else {
                HpText.SetText(Mathf.FloorToInt(Mathf.Max(0.0f, hpStat.CalculatedValue)).ToString() + " / " + hpStat.GetMaxHP());
            }
        } else {
            if (mCharacter.HasBuff(ResistType.OVERSHIELD))
            {
                HpText.SetText(mCharacter.GetDamageShieldAmountWithIcon());
            }
            else
            {
                HpText.SetText("");
            }
        }
        
    }

    /// <summary>
    /// The blood fill height comes from the stat's own Percent, not from the percent argument.
    /// Example: a Percent of 0.3 with IconSize 100 gives 70, so the fill grows as HP drops. A
    /// full-health fill has zero height.
    /// </summary>
    public virtual void SetHealthPercent(float percent)
    {
        float valToUse = Mathf.Min(BAR_WIDTH - BAR_WIDTH * percent, BAR_WIDTH);
        bool anims = mAnimatingHealth;

        UpdateBleedOutPips();

        CharacterStatObject hpStat = mCharacter.GetSubStat(CharacterEnums.CharacterSubStats.HP);
        UpdateHP();
        
        BloodFill.rectTransform.sizeDelta = new Vector2(IconSize, Mathf.Min(IconSize, IconSize - hpStat.Percent * IconSize));
    }

    /// <summary>
    /// The spirit bar's width scales with percent, capped at BAR_WIDTH: 0.5 gives 50, and 1.2 gives
    /// 100. The image is disabled at 0, and the number is shown only while morale is below full.
    /// </summary>
    public void SetSpiritPercent(float percent)
    {
        if (Spirit != null)
        {
            float valToUse = Mathf.Min(BAR_WIDTH * percent, BAR_WIDTH);
            Spirit.enabled = percent > 0.0f;
            Spirit.rectTransform.sizeDelta = new Vector2(valToUse, Spirit.rectTransform.sizeDelta.y);
            SpiritText.gameObject.SetActive(percent < 1.0f);
            CharacterStatObject spiritStat = mCharacter.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT);
            SpiritText.SetText(spiritStat.CalculatedValue.ToString());
        }
    }

    /// <summary>
    /// Buffs and debuffs go into the same container and share one icon-building path.
    /// </summary>
    public BuffDebuffMouseOverUI AddBuff(BuffBase buff)
    {
        return AddBuffDebuffIcon(mBuffsDebuffsContainer.transform, buff);
    }
    public BuffDebuffMouseOverUI AddDebuff(DebuffBase debuff)
    {
        return AddBuffDebuffIcon(mBuffsDebuffsContainer.transform, debuff);
    }

    /// <summary>
    /// Instantiates the shared icon prefab without keeping its world position. The icon's name is
    /// set to the buff's Name, because RemoveBuffDebuff finds icons by that name.
    /// </summary>
    private BuffDebuffMouseOverUI AddBuffDebuffIcon(Transform iconContainer, TempAttributeModBase buffDebuff)
    {
        GameObject go = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Combat/BuffIcon.prefab"), Vector3.zero, Quaternion.identity);

        go.transform.SetParent(iconContainer, false);
        
        BuffDebuffMouseOverUI buffDebuffUi = go.GetComponent<BuffDebuffMouseOverUI>();
        buffDebuffUi.SetBuffOrDebuff(buffDebuff);
        buffDebuffUi.name = buffDebuff.Name;

        // With skipAnim true, the coroutine updates the text synchronously and ends, so the icon
        // stays where the layout places it.
        StartCoroutine(_animateBuffIntoPosition(buffDebuffUi, true));

        // An empty ResourcePrefab means the icon sprite is loaded from the status folder using
        // ResourceIcon.
        if (buffDebuff.ResourcePrefab == "")
        {
            Image buffIcon = go.GetComponentInChildren<Image>();
            buffIcon.sprite = Loader.Instance.LoadSpriteAsset(BuffBase.RESOURCE_STATUS_FOLDER + buffDebuff.ResourceIcon + ".png", BundleEnum.UiArt);
            buffIcon.gameObject.name = buffDebuff.ResourceIcon;
        }

        UpdateBuffDebuffInfo();

        return buffDebuffUi;
    }

    /// <summary>
    /// The animated path pins the icon 10 pixels above the character's head, in rounded screen
    /// coordinates, for one second. It then eases the icon's anchoredPosition to (0, 0) over 0.75
    /// seconds. Each loop also checks that the icon still exists, so destroying it mid-animation
    /// ends the coroutine.
    /// </summary>
    private IEnumerator _animateBuffIntoPosition(BuffDebuffMouseOverUI buff, bool skipAnim)
    {
        if (skipAnim)
        {
            if (buff != null)
            {
                buff.UpdateText();
            }
            yield break;
        }
        else
        {
            float time = 0.0f;
            while (time < 1.0f && buff != null)
            {
                buff.Rt.transform.position = Utility.GetScreenPositionFromWorldPosition(mCharacter.StageObject.GetHeadOfCharacter().transform.position);
                buff.Rt.transform.position = new Vector3(Mathf.Round(buff.Rt.transform.position.x), Mathf.Round(buff.Rt.transform.position.y + 10.0f), 0.0f);
                time += Time.deltaTime;
                yield return null;
            }

            if (buff != null)
            {
                TinyTween.Vector2Tween buffTween = new TinyTween.Vector2Tween();
                buffTween.Start(buff.Rt.anchoredPosition, new Vector2(0, 0), 0.75f, TinyTween.ScaleFuncs.SineEaseInOut);

                while (buffTween.State == TinyTween.TweenState.Running && buff != null)
                {
                    buffTween.Update(Time.deltaTime);
                    buff.Rt.anchoredPosition = buffTween.CurrentValue;
                    yield return null;
                }
                if (buff != null)
                {
                    buff.UpdateText();
                }
            }
        }
    }

    /// <summary>
    /// Destroys every icon whose name matches, so duplicates of one buff all go. Destroy is
    /// deferred until the frame ends, so the child indices stay valid during the loop.
    /// </summary>
    public void RemoveBuffDebuff(BuffBase buffDebuff)
    {
        int childCount = mBuffsDebuffsContainer.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            if (mBuffsDebuffsContainer.transform.GetChild(i).gameObject.name == buffDebuff.Name)
            {
                Destroy(mBuffsDebuffsContainer.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// The pointer-driven entry point. It records that the mouse is over the panel, which the
    /// deferred hide and Update read.
    /// </summary>
    public virtual void OnOver()
    {
        MouseOverCurrently = true;
        OnOver(true);
    }

    /// <summary>
    /// Hides the hover stats of the other living party members first, so only this panel's details
    /// can be open among them. It then raises this panel, outlines the character unless the fader
    /// is showing, and pushes this character to the targeting UI.
    /// </summary>
    public virtual void OnOver(bool showFullStats, bool includeAtkRange = true)
    {
        if (UseItemMode == false) {
            this.transform.SetAsLastSibling();
        }

        foreach (var s in PartyManager.Instance.GetCurrentAliveParty(false, false))
        {
            if(s != mCharacter)
            {
                PlayerStatsUI ui = CombatEngineTIO.Instance.GetPlayerStatsUI(s);
                if (ui != null) {
                    ui.HoverStatsUi.gameObject.SetActive(false);
                }
            }
        }
          
        IsHighlighted = true;
        if (UseItemMode == false) {
            this.transform.SetAsLastSibling();
        }

        if (Fader.activeInHierarchy == false) {
            mCharacter.StageObject.ShowOutline(true);
        }

        if (SpiritTooltip != null && this.mCharacter != null && mCharacter.IsGoodGuy) {
            CharacterStatObject spiritStat = mCharacter.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT);
            SpiritTooltip.SetTooltip(spiritStat.CalculatedValue + "/100 - Morale is a character's state of mind for the current mission. When Morale is under 25, there is a chance to delay or pass their turn. When Morale is over 75, all conditions applied to them will have their duration reduced by 1 (to a minimum of 1 Round)");
        }

        CombatEngineTIO.Instance.ShowTargettingUi(this.mCharacter);

        // The selection highlight is used only outside combat. DoHidingLogic follows the same rule
        // when clearing it.
        if (CombatEngineTIO.Instance.IsCombatActive == false) {
            ShowHighlight();
        }

        if (showFullStats && !UseItemMode)
        {
            this.HoverStatsUi.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// When the panel is highlighted without the mouse over it, holding the details button on the
    /// currently targeted character shows the movement and attack ranges plus the hover stats.
    /// </summary>
    public void Update()
    {
        if (MouseOverCurrently == false && IsHighlighted == true && UseItemMode == false)
        {
            if(TioInputManager.Instance.DetailsButtonHeld)
            {
                if (CombatEngineTIO.Instance.GetTargetedCharacter() == this.mCharacter)
                {
                    ShowMovAtkRange(true);
                    this.HoverStatsUi.gameObject.SetActive(true);
                }
            }
        }

        // Repositions the hover panel every frame while it is visible, because its content height
        // can change.
        if(HoverStatsUi != null && HoverStatsUi.gameObject.activeInHierarchy) {
            _PositionHoverStatsUi();
        }
    }

    /// <summary>
    /// Adds up the heights of the hover frame's children. If the panel would extend past the bottom
    /// of the screen, it is flipped upward. Example at 1080p: an anchored y of -700 and a height of
    /// 400 give -1200, which is below -1080, so yPos becomes 400 - 80 = 320. Otherwise yPos is 9.
    /// </summary>
    private void _PositionHoverStatsUi() {
        RectTransform rt = (HoverStatsUi.FrameSizeContainer.transform as RectTransform);
        float yPos = rt.anchoredPosition.y;

        float multi = ((float)Screen.height) / 1080.0f;

        float currentHeight = 0.0f;
        foreach(RectTransform o in rt as Transform) 
        {
            currentHeight += o.sizeDelta.y;
        }

        if(((this.transform as RectTransform).anchoredPosition.y - currentHeight - 100.0f) * multi < -Screen.height) {
            yPos = currentHeight - 80.0f;
        } else {
            yPos = 9.0f;
        }

        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, yPos);
    }

    /// <summary>
    /// Marks movement cells within MOV. Attack cells lie within MOV plus attack range but outside
    /// the movement set. Hiding clears both marks over the larger radius, which covers every cell
    /// the show pass marked.
    /// </summary>
    protected void ShowMovAtkRange(bool vis)
    {
        int movWidth = (int)mCharacter.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MOV);
        int atkWidth = mCharacter.GetMaxAttackRange();

        if (vis)
        {
            List<Cell> cells = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(mCharacter.StageObject.Cell, movWidth);
            for (int i = 0; i < cells.Count; ++i)
            {
                cells[i].MarkAsWithinMovementRange(true);
            }

            List<Cell> cells2 = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(mCharacter.StageObject.Cell, movWidth + atkWidth);
            for (int i = 0; i < cells2.Count; ++i)
            {
                if (cells.Contains(cells2[i]) == false)
                {
                    {
                        cells2[i].MarkAsWithinAttackRange(true);
                    }
                }
            }
        }
        else
        {
            List<Cell> cells = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(mCharacter.StageObject.Cell, movWidth + atkWidth);
            for (int i = 0; i < cells.Count; ++i)
            {
                cells[i].MarkAsWithinAttackRange(false);
                cells[i].MarkAsWithinMovementRange(false);
            }
        }
    }

    private bool MouseOverCurrently;
    protected bool IsHighlighted;
    /// <summary>
    /// Clears both flags, then hides through a coroutine, so a quick re-hover can cancel the hide.
    /// </summary>
    public virtual void OnOff(bool delayHide = true)
    {
        this.MouseOverCurrently = false;
        IsHighlighted = false;
        StartCoroutine(_hideDetails(delayHide));
    }

    /// <summary>
    /// In combat the range marks are cleared at once. The rest waits 0.15 seconds, except in
    /// item-use mode or when delayHide is false.
    /// </summary>
    private IEnumerator _hideDetails(bool delayHide)
    {
        if (CombatEngineTIO.Instance.IsCombatActive && UseItemMode == false)
        {
            ShowMovAtkRange(false);
        }

        if (delayHide && UseItemMode == false) {
            yield return new WaitForSeconds(0.15f);
        }

        // If OnOver ran during the wait, IsHighlighted is true again and the details stay open.
        if (IsHighlighted == false)
        {
            DoHidingLogic();
        }
    }

    /// <summary>
    /// Clears this panel's outline, highlight and hover stats. The shared targeting UI is cleared
    /// only when no other party or enemy panel still shows hover stats.
    /// </summary>
    public void DoHidingLogic()
    {
        mCharacter.StageObject.ShowOutline(false);
        if (CombatEngineTIO.Instance.IsCombatActive == false)
        {
            HideHighlight();
        }
        
        if (this.HoverStatsUi.gameObject != null)
        {
            this.HoverStatsUi.gameObject.SetActive(false);
        }

        bool hovering = false;
        foreach (var pc in PartyManager.Instance.GetCurrentAliveParty(false, false))
        {
            if(pc != mCharacter)
            {
                PlayerStatsUI ui = CombatEngineTIO.Instance.GetPlayerStatsUI(pc);
                if (ui != null && ui.HoverStatsUi.gameObject.activeInHierarchy)
                {
                    hovering = true;
                    break;
                }
            } 
        }
        if (hovering == false)
        {
            foreach (var e in CombatEngineTIO.Instance.GetEnemies())
            {
                if(e != mCharacter)
                {
                    PlayerStatsUI ui = CombatEngineTIO.Instance.GetPlayerStatsUI(e);
                    if (ui != null && ui.HoverStatsUi.gameObject.activeInHierarchy)
                    {
                        hovering = true;
                        break;
                    }
                }
            }
        }

        if (hovering == false)
        {
            CombatEngineTIO.Instance.ShowTargettingUi(null);
        }
    }

    /// <summary>
    /// Set by SetMode. True while the panel acts as an item-use target instead of a normal party
    /// panel.
    /// </summary>
    public bool UseItemMode;
    /// <summary>
    /// Enemy panels ignore clicks. Friendly ones open the gear screen normally; in item-use mode
    /// they apply the selected item, and an active Fader is treated as out of range.
    /// </summary>
    public virtual void OnClick(PointerEventData eventData)
    {
        if(mCharacter.IsGoodGuy == true) {
            if (UseItemMode == false)
            {
                GuildManager.Instance.GoToGearScreen(GameObject.FindGameObjectWithTag("Canvas").transform, mCharacter, PartyManager.Instance.GetCurrentAliveParty(false, false), CombatEngineTIO.Instance.IsCombatActive, false);
            }

            if (UseItemMode)
            {
                if (this.Fader.activeInHierarchy == false)
                {
                    PlayerInventory.Instance.useItemUi.GetComponent<UseItemUi>().UseCurrentlySelectedItem(mCharacter);
                }
                else
                {
                    mCharacter.AddStatusText("Out of range.");
                }
            }
        }
    }
}
