/*
 * Shows a localized received-item line for one item. While it is hovered, it shows either a
 * condensed tooltip with an equipped-item comparison or an enchantment tooltip, as InvItemGraphic
 * does. SetItem sets the text and may switch TooltipPrefab, and pointer enter builds the tooltips
 * under the scene object named Canvas beside the name text. Pointer exit and OnDisable destroy
 * them, and MouseEnter and MouseExit report hover to owners.
 */
using I2.Loc;
using TIO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemTextWithTooltip : ScriptedEventTextBase, IPointerEnterHandler, IPointerExitHandler
{
    private ItemDescriptionCondensedHover Tooltip;
    private ItemDescriptionCondensedHover TooltipCompareTo;
    private ItemDescriptionEnchantmentHover TooltipEnchantment;
    public GameObject TooltipPrefab;
    public GameObject EnchantmentTooltipPrefab;

    [SerializeField] private TextMeshProUGUI ItemNameText;

    public delegate void CallbackWithItemFunc(Item item);


    public CallbackWithItemFunc MouseEnter;
    public CallbackWithItemFunc MouseExit;
    public bool AlwaysShowAmount;
    public PlayerBaseClass Character;
    private bool IsMouseOver;

    public Item item
    {
        get;
        protected set;
    }

    public override void Awake()
    {
        base.Awake();
        // Replaces the base RT with the name text's rect, so tooltip placement is measured from
        // the text rather than from the whole object.
        this.RT = ItemNameText.GetComponent<RectTransform>();
    }

    public virtual void SetItem(Item it, int amount)
    {
        this.item = it;
        // The cursor is set to the hand on every call; a null item leaves the text as it was.
        TioInputManager.Instance.SetCursor(CursorType.HAND);

        if (it != null)
        {
            // The rarity-coloured name is passed as the translation's argument. An amount of 3
            // appends (3x) to it, and 1 or less shows the name alone.
            if(amount > 1)
                ItemNameText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_ReceivedItemX", (Utility.AddRarityTierColors(it, it.DisplayName)) + $" ({amount}x)"));
            else
                ItemNameText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_ReceivedItemX", Utility.AddRarityTierColors(it, it.DisplayName)));


            // Once set, the enchantment prefab stays for later items on this object, since nothing
            // here restores the earlier prefab.
            if (it is EnchantmentEquipmentItem)
                TooltipPrefab = EnchantmentTooltipPrefab;
        }
    }

    /// <summary>
    /// Tooltips are parented to the Canvas, so disabling this object alone would leave them
    /// visible.
    /// </summary>
    public void OnDisable()
    {
        if (this.Tooltip != null)
            Object.Destroy(this.Tooltip.gameObject);
        if (TooltipCompareTo != null)
            Object.Destroy(this.TooltipCompareTo.gameObject);
        if (TooltipEnchantment != null)
            Object.Destroy(this.TooltipEnchantment.gameObject);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        IsMouseOver = true;

        if (this.item != null && TooltipPrefab != null)
        {
            // The prefab's component picks the layout: condensed with a comparison, or otherwise
            // the enchantment hover.
            if (TooltipPrefab.TryGetComponent(out ItemDescriptionCondensedHover tmp))
            {
                this.Tooltip = Object.Instantiate(TooltipPrefab, new Vector3(0, 0), Quaternion.identity).GetComponent<ItemDescriptionCondensedHover>();

                // The sell price is hidden whenever the guild manager has no item with this id; no
                // cost flag is checked here.
                if (GuildManager.Instance.GetItemByID(item.generatedUniqueId) == null)
                {
                    Tooltip.ShowingSellPrice = false;
                }

                // The recommended and merchant flags are always false here.
                this.Tooltip.SetItem(this.item, Character, false, false);
                this.Tooltip.transform.SetParent(GameObject.Find("Canvas").transform, false);
                RectTransform RT = this.Tooltip.GetComponent<RectTransform>();
                RT.transform.position = this.RT.position;

                float height = tmp.ContentRT.sizeDelta.y;

                // Same placement as the inventory slot: right of the text by its width plus 15 on
                // the left half of the screen, otherwise 410 to the left, and then the bottom edge
                // is held on screen.
                if (RT.transform.position.x <= Utility.ScreenWidth * 0.5f)
                    RT.anchoredPosition += new Vector2(this.RT.sizeDelta.x + 15, 0);
                else
                    RT.anchoredPosition -= new Vector2(410, 0);


                if (RT.anchoredPosition.y - height <= -Utility.ScreenHeight)
                {
                    RT.anchoredPosition = new Vector2(RT.anchoredPosition.x, -Utility.ScreenHeight + height);
                }

                if (Character != null)
                {
                    Item CompareItem = Character.GetEquippedItem(item.itemType);

                    if (CompareItem != null)
                    {
                        TooltipCompareTo = Object.Instantiate(TooltipPrefab, new Vector3(0, 0), Quaternion.identity).GetComponent<ItemDescriptionCondensedHover>();
                        TooltipCompareTo.ShowEquippedHeader();
                        TooltipCompareTo.SetItem(CompareItem, Character, false, false);
                        TooltipCompareTo.transform.SetParent(GameObject.Find("Canvas").transform, false);
                        RectTransform RT_2 = TooltipCompareTo.GetComponent<RectTransform>();
                        RT_2.transform.position = this.RT.position;

                        // The comparison sits a further 380 to the right, or 787 to the left,
                        // beside the main tooltip.
                        if (RT_2.transform.position.x <= Utility.ScreenWidth * 0.5f)
                            RT_2.anchoredPosition += new Vector2(this.RT.sizeDelta.x + 15 + 380, 0);
                        else
                            RT_2.anchoredPosition -= new Vector2(787, 0);

                        height = TooltipCompareTo.ContentRT.sizeDelta.y;

                        if (RT_2.anchoredPosition.y - height <= -Utility.ScreenHeight)
                        {
                            RT_2.anchoredPosition = new Vector2(RT_2.anchoredPosition.x, -Utility.ScreenHeight + height);
                        }
                    }
                }
            }
            else
            {
                // Enchantment tooltips pass false as the third argument and read their height from
                // the instance's first child.
                this.TooltipEnchantment = Object.Instantiate(TooltipPrefab, new Vector3(0, 0), Quaternion.identity).GetComponent<ItemDescriptionEnchantmentHover>();
                if (GuildManager.Instance.GetItemByID(item.generatedUniqueId) == null)
                {
                    TooltipEnchantment.ShowingSellPrice = false;
                }
                this.TooltipEnchantment.SetItem(this.item as EnchantmentEquipmentItem, Character, false);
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

        // Fires even when no tooltip was built, for example with a null item.
        if (MouseEnter != null)
            MouseEnter.Invoke(this.item);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        IsMouseOver = false;

        // Unity treats destroyed tooltips as equal to null, so a second exit or a later OnDisable
        // skips them.
        if (this.Tooltip != null)
            Object.Destroy(this.Tooltip.gameObject);

        if (this.TooltipCompareTo != null)
            Object.Destroy(this.TooltipCompareTo.gameObject);

        if (this.TooltipEnchantment != null)
            Object.Destroy(this.TooltipEnchantment.gameObject);

        if (MouseExit != null)
            MouseExit.Invoke(this.item);
    }
}
