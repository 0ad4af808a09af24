/*
 * Provisions shop shown before a dungeon. Awake reads the active quest's dungeon length and the
 * guild's gold, and restocks the wandering merchant. OnEnable registers inputs, sets the satchel
 * capacity, adds free campsites and builds both lists. ItemSelected adds a copy of an item to
 * ProvisionsForMission when coin and space allow, and clicking a provision returns it. Every
 * change rebuilds both lists, which recomputes the total cost and the coin-on-hand slider. In this
 * code, gold is only compared with the running total and is never deducted.
 */
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Xml.Serialization;
using TMPro;
using System.Linq;
using Debug = UnityEngine.Debug;
using I2.Loc;
using TIO.Quests;

public class WanderingMerchantScreen : InputHandlerBase, IEquipmentItemSelectable
{
    [SerializeField]
    private GameObject ListItemPrefab;
    [SerializeField]
    private TioScrollRect StoreScrollList;
    [SerializeField]
    private TioScrollRect DungeonprovisionsScrollList;
    [SerializeField]
    private TextMeshProUGUI Header;
    [SerializeField]
    private TextMeshProUGUI StashLabel;
    [SerializeField]
    private TextMeshProUGUI TotalCostText;
    [SerializeField]
    private TextMeshProUGUI CoinOnHand;
    [SerializeField]
    private TioSlider CoinSlider;

    /// <summary>
    /// TotalCostAmount is recomputed from ProvisionsForMission on each rebuild, while CompanyCoin
    /// is read once in Awake.
    /// </summary>
    int TotalCostAmount;
    int TotalItemsAllowed;
    int CompanyCoin;

    public PrepareForDungeonScreen PrepareScreen;

    DungeonLength DungeonLength;

    public List<Item> ProvisionsForMission = new List<Item>();

    public void Awake()
    {
        CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(PrepareForDungeonScreen.QuestNodeName);

        CompanyCoin = GuildManager.Instance.Gold;

        // Without an active quest, DungeonLength keeps its default value.
        if (quest != null)
        {
            DungeonLength = quest.DungeonLength;
        }

        GuildManager.Instance.WanderingMerchant.InitWanderingMerchant(DungeonLength);
        Header.SetText(ScriptLocalization.tio_WanderingMerchantHeader);
        StashLabel.SetText(ScriptLocalization.tio_provisions);
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Move", "Navigate"));
        Hints.Add(new HintObject("Confirm", "Select"));
        Hints.Add(new HintObject("Cancel", "Close"));
        CoinOnHand.GetComponent<UiElementWithTooltip>().SetTooltip("Coin will be lost if you die or run away during combat.");
    }

    /// <summary>
    /// Clears every provision, campsites included, then rebuilds.
    /// </summary>
    public void RefundAllItems()
    {
        ProvisionsForMission = new List<Item>();
        BuildLists();
    }

    public override void OnSliderValueChanged(Slider slider)
    {
        base.OnSliderValueChanged(slider);
        UpdateCoinOnHand();
    }

    void UpdateCoinOnHand()
    {
        // The slider's top is the coin left after provisions, capped at 1000. Example: 600 gold
        // with 150 spent on provisions gives 450.
        int maxAmount = Mathf.Min(1000, CompanyCoin - TotalCostAmount);
        if (QuestEngine.Instance.CurrentlyActiveQuest == null || QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon)
        {
            CoinSlider.Slider.interactable = false;
            PartyManager.Instance.CoinOnHand = 0;
        }
        else
        {
            CoinSlider.SetMinMax(0, maxAmount);
            // The slider value is snapped to a multiple of 10, so 47 becomes 50. Mathf.RoundToInt
            // rounds halves to even, so 45 becomes 40 and 55 becomes 60.
            PartyManager.Instance.CoinOnHand = 10 * Mathf.RoundToInt(CoinSlider.Slider.value / 10f);
        }
        CoinOnHand.SetText("Coin On Hand " + PartyManager.Instance.CoinOnHand.ToString() + Utility.CoinAbbrev);
    }

    void UpdateTotalCostText()
    {
        TotalCostAmount = 0;
        foreach (Item it in ProvisionsForMission)
        {
            // Each item's cost is rounded before it is added, so the total is a sum of rounded
            // prices.
            int cost = it.GetCost(false, true);
            cost = Utility.RoundToInt(cost);
            TotalCostAmount += cost;
        }
        TotalCostText.SetText("Cost Of Provisions " + TotalCostAmount + Utility.CoinAbbrev);
        TotalCostText.ForceMeshUpdate();
        // Refreshing the coin on hand here keeps the slider's maximum in step with the new total.
        UpdateCoinOnHand();
    }


    public override void OnEnable()
    {
        base.OnEnable();
        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("ScrollWheel", HandleInput, this));

        HasSoloFocus = true;
        UpdateHints();
        // Capacity is 4 base slots plus satchel upgrades, minus 2 for a forced 1x1 dungeon. Each
        // free campsite adds a slot as well as filling it, so free space stays at 4 plus the
        // satchel size. Example: satchel 2 on a long dungeon gives 8 slots, 2 of them taken by
        // campsites.
        TotalItemsAllowed = 4 + GuildManager.Instance.Upgrades.GetSatchelSize();
        if (QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon)
        {
            TotalItemsAllowed -= 2;
        }

        // Any dungeon gets one campsite, and medium or long ones get a second; forced 1x1 dungeons
        // get none.
        if (!QuestAndDialogueLoader.Instance.ForceTo1x1Dungeon)
        {
            ProvisionsForMission.Add(DynamicDataManager.Instance.LootManager.GetCopyOfItem("tio_campsite"));
            TotalItemsAllowed += 1;
            if (DungeonLength == DungeonLength.Medium || DungeonLength == DungeonLength.Long)
            {
                ProvisionsForMission.Add(DynamicDataManager.Instance.LootManager.GetCopyOfItem("tio_campsite"));
                TotalItemsAllowed += 1;
            }
        }

        TioInputManager.Instance.SetReticleVisible(true);

        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.PROVISIONS_SCREEN,
            GuildManager.Instance.GetRoster()[0]);

        DynamicDialogueManager.Instance.PlayDialogue();
        
        BuildLists();
    }

    void DestroyLists()
    {
        // Destroy takes effect at the end of the frame, so the children stay in place while these
        // loops walk them.
        foreach (Transform child in DungeonprovisionsScrollList.content.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in StoreScrollList.content.transform)
        {
            Destroy(child.gameObject);
        }

        // The cursor is reset because a hovered entry may have left it as BUY or SELL.
        TioInputManager.Instance.SetCursor(CursorType.HAND);
    }

    // Screen Item interactions
    public void MouseOver(Item item)
    {
    }

    public void ItemSelected(Item item, bool equipItem, PointerEventData eventData)
    {
        int cost = item.GetCost(false, true);
        cost = Utility.RoundToInt(cost);

        // Coin is checked before space, so a purchase that is both unaffordable and over capacity
        // shows only the coin popup. Example: with 100 gold and 80 already spent, an item costing
        // 30 is refused.
        if (TotalCostAmount + cost > CompanyCoin)
        {
            GenPop Pop = PopupManager.Instance.SpawnSimpleGenPop(ScriptLocalization.tio_OutOfCoinHeader, ScriptLocalization.tio_OutOfCoinText);
            Pop.AddOkButton();
            Pop.Show();
        }
        else if (ProvisionsForMission.Count >= TotalItemsAllowed)
        {
            GenPop Pop = PopupManager.Instance.SpawnSimpleGenPop("Out Of Space", "Remove an item from your inventory before adding anymore items. You've reached your capacity.");
            Pop.AddOkButton();
            Pop.Show();
        }
        else
        {
            // A copy is added, so the merchant's list is left unchanged and the same item can be
            // bought again.
            ProvisionsForMission.Add(item.getCopy());
            BuildLists();
        }
    }

    private void BuildLists()
    {
        DestroyLists();
        if (TioInputManager.UsingController)
        {
            StoreScrollList.SetCurSelection();
        }

        int i = 0;
        List<Item> sortItems = new List<Item>();
        foreach (Item item in GuildManager.Instance.WanderingMerchant.GetProvisions())
        {
            sortItems.Add(item);
            i += 1;
        }
        // Store entries appear from most to least expensive. The counter i plays no part in
        // placement and is reset before the provisions pass.
        sortItems = (from it in sortItems
                            orderby it.GetCost(false, true) descending
                            select it).ToList();
        foreach (Item item in sortItems)
        {
            GameObject prefab = Instantiate(ListItemPrefab, StoreScrollList.content.transform);
            EquipScreenItemGraphic graphic = prefab.GetComponent<EquipScreenItemGraphic>();
            graphic.Screen = this;
            graphic.IsFromWanderingMerchant = true;
            graphic.SetItem(item);
            graphic.MouseEnter = (Item it) =>
            {
                TioInputManager.Instance.SetCursor(CursorType.BUY);
            };
            graphic.MouseExit = (Item it) =>
            {
                TioInputManager.Instance.SetCursor(CursorType.HAND);
            };
            i += 1;
        }

        i = 0;
        foreach (Item item in ProvisionsForMission)
        {
            GameObject prefab = Instantiate(ListItemPrefab, DungeonprovisionsScrollList.content.transform);
            EquipScreenItemGraphic graphic = prefab.GetComponent<EquipScreenItemGraphic>();
            graphic.Screen = this;
            // Bought entries hide their cost and turn off normal selection, and their callback
            // returns the item through ReturnItem.
            graphic.ShowCostPotentially = false;
            graphic.SetItem(item);
            graphic.EnableSelection = false;
            graphic.SelectedCallback = (x, y) =>
            {
                ReturnItem(x, y);
            };
            graphic.MouseEnter = (Item it) =>
            {
                TioInputManager.Instance.SetCursor(CursorType.SELL);
            };
            graphic.MouseExit = (Item it) =>
            {
                TioInputManager.Instance.SetCursor(CursorType.HAND);
            };
            i += 1;
        }

        // Pads the provisions list with empty entries up to capacity: 3 provisions with 7 allowed
        // adds 4.
        while (i++ < TotalItemsAllowed)
        {
            GameObject prefab = Instantiate(ListItemPrefab, DungeonprovisionsScrollList.content.transform);
            EquipScreenItemGraphic graphic = prefab.GetComponent<EquipScreenItemGraphic>();
            graphic.Screen = this;
        }

        UpdateTotalCostText();
    }

    private void ReturnItem(GridListItem listItem, PointerEventData eventData)
    {
        Item item = (listItem as EquipScreenItemGraphic).item;

        // Campsites cannot be returned, so they stay among the provisions for the whole visit.
        if (item.uniqueID == "tio_campsite")
        {
            return;
        }

        // Removes the first matching entry from the list.
        ProvisionsForMission.Remove(item);
        BuildLists();
    }

    protected override void OnDisable()
    {
        DestroyLists();
        base.OnDisable();
    }

    bool HandleInput(string action, HandledInputObject inputValue)
    {
        // The store scroll list gets the input first. Only presses it leaves unused for Confirm
        // and Cancel are handled here; move and scroll-wheel input is left to the list.
        bool input_absorbed = StoreScrollList.HandleInput(action, inputValue);
        if (!input_absorbed) {
            switch (action) {
            case "Confirm":
                if (inputValue.AsBool) {
                    StoreScrollList.SelectItem();
                    input_absorbed = true;
                }
                break;
            case "Cancel":
                if (inputValue.AsBool) {
                    // Cancel leaves through the prepare screen's return to party select.
                    PrepareScreen.OnReturnToPartySelect();
                    input_absorbed = true;
                }
                break;
            default:
                break;
            }
        }
        return input_absorbed;
    }

    public void MouseExit(Item item)
    {
    }

    public void ItemRepaired(Item item)
    {
    }

    public void RepairItem(Item item)
    {
    }
}
