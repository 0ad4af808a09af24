/*
 * Draws one inventory slot: icon, rarity and frame overlays, broken and repair markers, and a cost
 * or stack-count label, all set by SetItem. On pointer enter it instantiates a hover tooltip from
 * TooltipPrefab under the scene object named Canvas. If the Character has an item equipped of the
 * same type, it adds a second tooltip for it, and places both beside the slot. Pointer exit and
 * OnDisable destroy them. TooltipPrefab switches between the condensed and enchantment kinds as
 * items are set, and the repair button is shown only while the pointer is over the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using I2.Loc;
using UnityEngine.Experimental.Rendering.Universal;

public class InvItemGraphic : GridListItem, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Signature shared by MouseEnter and MouseExit; it receives the slot's item, which can be
    /// null.
    /// </summary>
    public delegate void CallbackWithItemFunc (Item item);

    /// <summary>
    /// When false, SetItem shows no price and the tooltip's ShowingSellPrice is left at its prefab
    /// value.
    /// </summary>
    public bool ShowCostPotentially = true;
    public bool showRepairButton = true;

    private ItemDescriptionCondensedHover Tooltip;
    private ItemDescriptionCondensedHover TooltipCompareTo;
    private ItemDescriptionEnchantmentHover TooltipEnchantment;
    public GameObject TooltipPrefab;
    public GameObject EnchantmentTooltipPrefab;
    /// <summary>
    /// Holds the inspector prefab the first time an enchantment item swaps TooltipPrefab, so that
    /// later items can restore it.
    /// </summary>
    private GameObject DefaultTooltipPrefab;
    public GameObject RecommendIcon;

    [SerializeField] GameObject RarityCommon;
    [SerializeField] GameObject RarityRare;
    [SerializeField] GameObject RarityEpic;
    [SerializeField] GameObject RarityLegendary;
    [SerializeField] GameObject RarityMasterwork;
    [SerializeField] GameObject RarityUnique;
    [SerializeField] GameObject NamedFrame;
    [SerializeField] GameObject UniqueFrame;

    /// <summary>
    /// Only a MerchantScreen value makes the base OnRepair do anything.
    /// </summary>
    public InputHandlerBase ScreenBase;

    [SerializeField] private Image CostShadow;
    [SerializeField] private Image Icon;
    [SerializeField] private TextMeshProUGUI Count;
    [SerializeField] public GameObject BrokenIcon;

    public CallbackWithItemFunc MouseEnter;
    public CallbackWithItemFunc MouseExit;
    public bool IsFromWanderingMerchant;
    public bool AlwaysShowAmount;
    public bool IsOnMerchantScreen;
    public PlayerBaseClass Character;

    public GameObject RepairButton;
    /// <summary>
    /// Set by pointer enter and exit; SetRepairable reads it so the repair button appears only
    /// while the pointer is over the slot.
    /// </summary>
    private bool IsMouseOver;

    public void HideCost()
    {
        ShowCostPotentially = false;
    }

    public virtual void OnRepair ()
    {
        if (ScreenBase is MerchantScreen)
            (ScreenBase as MerchantScreen).RepairItem (this.item, null);
    }

    public Item item
    {
        get;
        protected set;
    }

    public override void Awake ()
    {
        base.Awake ();

        if (RepairButton != null)
            RepairButton.SetActive(false);

        // The icon, label, recommend marker and cost shadow are hidden only when no item was set
        // before Awake ran; the broken marker and both frames are always reset.
        if (this.item == null)
        {
            if (Icon != null)
                Icon.gameObject.SetActive (false);

            if (this.Count != null)
            {
                this.Count.gameObject.SetActive (false);
                this.Count.SetText ("");
            }

            if (RecommendIcon != null)
                RecommendIcon.SetActive(false);

            if (CostShadow != null)
                CostShadow.gameObject.SetActive(false);
        }

        if (BrokenIcon != null)
            BrokenIcon.SetActive (false);

        if (NamedFrame != null)
            NamedFrame.SetActive (false);

        if (UniqueFrame != null)
            UniqueFrame.SetActive (false);
    }

    public void SetAsEnabledState (bool e)
    {
        if (Icon != null)
            Icon.material = e ? null : GlobalPrefabs.Instance.GrayscaleUiMaterial;
    }

    public void SetRecommended ()
    {
        if (RecommendIcon != null)
            RecommendIcon.SetActive (true);
    }

    public void SetAsInactive ()
    {
        if (Icon != null)
            Icon.color = new Color (1, 1, 1, 0.35f);
    }

    public void SetAsActive ()
    {
        if (Icon != null)
            Icon.color = new Color (1, 1, 1, 1);
    }

    public void SetMinimalMode ()
    {
        // Expects HighlightBG to carry an Image and this object to have a direct child named
        // Frame; if either is missing, the call throws.
        this.HighlightBG.GetComponent<Image>().enabled = false;
        this.transform.Find("Frame").gameObject.SetActive(false);
    }

    public virtual void SetItem (Item it)
    {
        this.item = it;
        // Every call sets the hand cursor, including one with a null item.
        TioInputManager.Instance.SetCursor(CursorType.HAND);

        // All overlays are cleared first, so a reused slot does not keep the previous item's
        // frame, rarity or repair button, also on the null path below.
        if (RepairButton != null)
            RepairButton.SetActive(false);

        if (NamedFrame != null)
            NamedFrame.SetActive (false);

        if (UniqueFrame != null)
            UniqueFrame.SetActive(false);

        // Only RarityCommon is null-checked, so the six rarity objects are treated as assigned
        // together.
        if (RarityCommon != null)
        {
            RarityCommon.SetActive(false);
            RarityRare.SetActive(false);
            RarityEpic.SetActive(false);
            RarityLegendary.SetActive(false);
            RarityMasterwork.SetActive(false);
            RarityUnique.SetActive(false);
        }

        // An empty slot hides the icon, label and broken marker; Icon, Count and BrokenIcon must
        // be assigned for this path.
        if (it == null)
        {
            this.Icon.gameObject.SetActive (false);
            this.Count.gameObject.SetActive (false);
            BrokenIcon.SetActive (false);
            return;
        }

        this.Icon.gameObject.SetActive (true);
        this.Icon.overrideSprite = it.itemIcon.Art;
      
        if (it is Equipment)
        {
            // Zero or negative durability marks the item as broken.
            if ((it as Equipment).Durability.CurrentDurability <= 0)
            {
                BrokenIcon.SetActive (true);

                // On the world map the broken marker is tinted grey, made a raycast target so it
                // can be hovered, and given a tooltip. TryGetComponent reuses a tooltip component
                // added by an earlier call instead of adding another.
                if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
                {
                    BrokenIcon.GetComponent<Image>().color = new Color(0.83f, 0.83f, 0.83f);
                    BrokenIcon.GetComponent<Image>().raycastTarget = true;
                    if (!BrokenIcon.TryGetComponent(out UiElementWithTooltip tooltip)) 
                    {
                        tooltip = BrokenIcon.AddComponent<UiElementWithTooltip>();
                    }

                    tooltip.SetTooltip("This piece of gear is about to break and will need to be repaired following your current expedition.");
                }
            }
                
            else
                BrokenIcon.SetActive (false);



            if ((it as Equipment).NamedVariant.Enabled)
                NamedFrame.SetActive (true);

            // IsMouseOver is usually false here, so the button appears from this call only when
            // SetItem runs while the pointer is already over the slot.
            SetRepairable ();
        }

        // Enchantment items swap to the enchantment prefab; a later non-enchantment item in this
        // slot gets the original prefab back.
        if (it is EnchantmentEquipmentItem)
        {
            if (DefaultTooltipPrefab == null)
                DefaultTooltipPrefab = TooltipPrefab;
            TooltipPrefab = EnchantmentTooltipPrefab;
        }
        else if (DefaultTooltipPrefab != null)
            TooltipPrefab = DefaultTooltipPrefab;


        if (RarityCommon != null)
        {
            // Exactly one rarity overlay is turned on, and Unique also shows UniqueFrame; a rarity
            // with no case leaves all of them hidden.
            switch (it.rarity)
            {
                case RarityTier.Common:
                    RarityCommon.SetActive(true);
                    break;
                case RarityTier.Rare:
                    RarityRare.SetActive(true);
                    break;
                case RarityTier.Epic:
                    RarityEpic.SetActive(true);
                    break;
                case RarityTier.Legendary:
                    RarityLegendary.SetActive(true);
                    break;
                case RarityTier.Masterwork:
                    RarityMasterwork.SetActive(true);
                    break;
                case RarityTier.Unique:
                    UniqueFrame.SetActive(true);
                    RarityUnique.SetActive(true);
                    break;
            }
        }

        var cost = 0;

        if (Count != null)
        {
            // A price shows only when costs are allowed and the guild manager finds no item with
            // this id. GetCost must also be positive, so a free item shows no label.
            if (ShowCostPotentially && GuildManager.Instance.GetItemByID(it.generatedUniqueId) == null)
            {
                cost = it.GetCost(false, true);

                if (cost > 0)
                {
                    this.Count.gameObject.SetActive(true);
                    this.Count.SetText(cost + Utility.CoinSmallAbbrev);

                    if (CostShadow != null)
                        CostShadow.gameObject.SetActive(true);
                }

                else
                {
                    this.Count.gameObject.SetActive(false);
                }
            }
            else
            {
                this.Count.gameObject.SetActive(false);
            }
        }

        // The stack count takes over the label. With 3 items and a price of 50 already shown, the
        // text becomes x3, a line break, then 50 with the coin suffix; with AlwaysShowAmount set
        // it is just x3.
        if (it.itenCount > 1 || AlwaysShowAmount)
        {
            string val = "x" + it.itenCount.ToString();

            if (this.Count.gameObject.activeSelf && !AlwaysShowAmount)
                val = val = "x" + it.itenCount.ToString() + "\n" + cost + Utility.CoinSmallAbbrev;

            this.Count.SetText (val);
            // This turns the label on even when no price was shown.
            this.Count.gameObject.SetActive (true);
        }
    }

    /// <summary>
    /// Tooltips live under the Canvas, not under this slot, so they must be destroyed here or they
    /// would stay on screen after the slot is hidden.
    /// </summary>
    public void OnDisable ()
    {
        if (this.Tooltip != null)
            Object.Destroy (this.Tooltip.gameObject);
        if (TooltipCompareTo != null)
            Object.Destroy (this.TooltipCompareTo.gameObject);
        if(TooltipEnchantment != null)
            Object.Destroy(this.TooltipEnchantment.gameObject);
    }

    public override void OnPointerEnter (PointerEventData eventData)
    {
        IsMouseOver = true;
        base.OnPointerEnter (eventData);

        // Refreshes the repair button now that IsMouseOver is true; a non-equipment item never
        // shows it.
        if (RepairButton != null && item != null)
        {
            if (item is Equipment)
                SetRepairable ();
            else
                RepairButton.SetActive(false);
        }

        if (this.item != null && TooltipPrefab != null)
        {
            // A prefab carrying ItemDescriptionCondensedHover gets the full layout with a
            // comparison tooltip; any other prefab is treated as the enchantment hover.
            if (TooltipPrefab.TryGetComponent(out ItemDescriptionCondensedHover tmp))
            {
                this.Tooltip = Object.Instantiate (TooltipPrefab, new Vector3(0,0), Quaternion.identity).GetComponent<ItemDescriptionCondensedHover>();

                // The sell price is hidden when the slot itself can show the price, meaning costs
                // are allowed and the guild manager has no item with this id.
                if (GuildManager.Instance.GetItemByID(item.generatedUniqueId) == null && ShowCostPotentially)
                {
                    Tooltip.ShowingSellPrice = false;
                }

                // The third argument passes whether the recommend marker is currently visible.
                this.Tooltip.SetItem(this.item, Character, RecommendIcon != null && RecommendIcon.activeInHierarchy, IsOnMerchantScreen);
                // Parenting with worldPositionStays false and then copying the slot's world
                // position puts the tooltip on the slot before the offsets below apply.
                this.Tooltip.transform.SetParent(GameObject.Find("Canvas").transform, false);
                RectTransform RT = this.Tooltip.GetComponent<RectTransform>();
                RT.transform.position = this.RT.position;

                // Height is read from the prefab's content rect, not from the new instance.
                float height = tmp.ContentRT.sizeDelta.y;

                // On the left half of the screen the tooltip goes right of the slot by the slot's
                // width plus 15; otherwise it moves 410 to the left.
                if (RT.transform.position.x <= Utility.ScreenWidth * 0.5f)
                    RT.anchoredPosition += new Vector2 (this.RT.sizeDelta.x + 15, 0);
                else
                    RT.anchoredPosition -= new Vector2 (410, 0);


                // Keeps the bottom edge on screen. With ScreenHeight 1080, height 300 and y at
                // -900, -1200 is below -1080, so y becomes -780.
                if (RT.anchoredPosition.y - height <= -Utility.ScreenHeight)
                {
                    RT.anchoredPosition = new Vector2 (RT.anchoredPosition.x, -Utility.ScreenHeight + height);
                }

                if (Character != null)
                {
                    // The comparison tooltip appears only when the Character has something
                    // equipped for this item's type.
                    Item CompareItem = Character.GetEquippedItem(item.itemType);

                    if (CompareItem != null)
                    {
                        TooltipCompareTo = Object.Instantiate (TooltipPrefab, new Vector3 (0, 0), Quaternion.identity).GetComponent<ItemDescriptionCondensedHover> ();
                        TooltipCompareTo.ShowEquippedHeader ();
                        TooltipCompareTo.SetItem (CompareItem, Character, RecommendIcon != null && RecommendIcon.activeInHierarchy, IsOnMerchantScreen);
                        TooltipCompareTo.transform.SetParent (GameObject.Find ("Canvas").transform, false);
                        RectTransform RT_2 = TooltipCompareTo.GetComponent<RectTransform> ();
                        RT_2.transform.position = this.RT.position;

                        // The comparison moves a further 380 right, or 787 left instead of 410, so
                        // it sits beside the main tooltip rather than on top of it.
                        if (RT_2.transform.position.x <= Utility.ScreenWidth * 0.5f)
                            RT_2.anchoredPosition += new Vector2 (this.RT.sizeDelta.x + 15 + 380, 0);
                        else
                            RT_2.anchoredPosition -= new Vector2 (787, 0);

                        height = TooltipCompareTo.ContentRT.sizeDelta.y;

                        if (RT_2.anchoredPosition.y - height <= -Utility.ScreenHeight)
                        {
                            RT_2.anchoredPosition = new Vector2 (RT_2.anchoredPosition.x, -Utility.ScreenHeight + height);
                        }
                    }
                }
            }
            else
            {
                // In the enchantment branch there is no comparison, the third argument is always
                // true, height comes from the instance's first child, and the left offset is 380.
                this.TooltipEnchantment = Object.Instantiate(TooltipPrefab, new Vector3(0, 0), Quaternion.identity).GetComponent<ItemDescriptionEnchantmentHover>();
                if (GuildManager.Instance.GetItemByID(item.generatedUniqueId) == null && ShowCostPotentially)
                {
                    TooltipEnchantment.ShowingSellPrice = false;
                }
                this.TooltipEnchantment.SetItem(this.item as EnchantmentEquipmentItem, Character, true);
                this.TooltipEnchantment.transform.SetParent(GameObject.Find("Canvas").transform, false);
                RectTransform RT = this.TooltipEnchantment.GetComponent<RectTransform>();

                float height = (this.TooltipEnchantment.transform.GetChild(0).transform as RectTransform).sizeDelta.y;

                RT.transform.position = this.RT.position;

                if (RT.transform.position.x <= Utility.ScreenWidth * 0.5f)
                    RT.anchoredPosition += new Vector2(this.RT.sizeDelta.x + 15, 0);
                else
                    RT.anchoredPosition -= new Vector2(410 - 30, 0);

                if (RT.anchoredPosition.y - height <= -Utility.ScreenHeight)
                {
                    RT.anchoredPosition = new Vector2(RT.anchoredPosition.x, -Utility.ScreenHeight + height);
                }
            }
        }

        // Fires after any tooltips exist, and also for an empty slot with a null item.
        if (MouseEnter != null)
            MouseEnter.Invoke (this.item);
    }

    public void SetRepairable ()
    {
        // All four conditions must hold: the button is enabled for this slot, the pointer is over
        // it, the item can break, and durability is below 100 percent.
        if (this.item is Equipment && RepairButton != null)
        {
            Equipment eq = item as Equipment;
            RepairButton.SetActive(showRepairButton && IsMouseOver && eq.Durability.CanBreak && eq.Durability.DurabilityPercent < 1);
        }
    }

    public override void OnPointerExit (PointerEventData eventData)
    {
        IsMouseOver = false;

        base.OnPointerExit (eventData);

        if (RepairButton != null)
            RepairButton.SetActive (false);

        // Unity treats destroyed objects as equal to null, so these checks and the ones in
        // OnDisable skip tooltips that are already gone.
        if (this.Tooltip != null)
            Object.Destroy (this.Tooltip.gameObject);

        if (this.TooltipCompareTo != null)
            Object.Destroy (this.TooltipCompareTo.gameObject);

        if (this.TooltipEnchantment != null)
            Object.Destroy(this.TooltipEnchantment.gameObject);

        if (MouseExit != null)
            MouseExit.Invoke (this.item);
    }
}
