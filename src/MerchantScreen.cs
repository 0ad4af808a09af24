/*
 * Runs a merchant trading screen where the guild buys from the current city, sells from its
 * unequipped stash, and repairs equipment for coin. SetCity stores the city and triggers the first
 * BuildLists. BuildLists tears down and re-creates three scroll lists (roster comparison, stash
 * and store) from guild and city state, applying the shared Filter and Sort fields. Each completed
 * purchase, sale, coin repair, filter change or sort change ends by calling BuildLists again,
 * which refreshes the lists, the coin labels and the cached CityDiscount. Input arrives through
 * HandleInput, which offers each action to the store list first and handles repair, sort, confirm
 * and cancel itself only when the list does not consume it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using UnityEngine.EventSystems;

public class MerchantScreen : InputHandlerBase {
    
    [SerializeField] private GameObject ListItemPrefab;
    [SerializeField] private GameObject MerchantCompareListItemPrefab;

    [SerializeField] private TioScrollRect StoreScrollList;
    [SerializeField] private TioScrollRect StashScrollList;
    [SerializeField] private TioScrollRect CompareScrollList;


    [SerializeField] private TextMeshProUGUI Header;
    [SerializeField] private TextMeshProUGUI StoreCoin;
    [SerializeField] private TextMeshProUGUI StashCoin;
    [SerializeField] private TextMeshProUGUI RepDiscount;
    [SerializeField] private TextMeshProUGUI DialogueText;

    [SerializeField] private UiHintObject SortHint;

    [SerializeField] protected TioTabs Tabs;

    [SerializeField] private UiElementWithTooltip StashIcon;
    [SerializeField] private UiElementWithTooltip StoreIcon;
    [SerializeField] private UiElementWithTooltip StoreMoney;
    [SerializeField] private UiElementWithTooltip CurrentMoney;

    /// <summary>
    /// Active type filter for both stash and store; Total shows everything, and Other matches both
    /// Resource and Readable items.
    /// </summary>
    StorageFilter Filter = StorageFilter.Total;
    /// <summary>
    /// Current sort order. _UpdateSort advances it before the first build, so starting at CostHigh
    /// means the first SetCity shows lists sorted by Cost Low.
    /// </summary>
    GearSort Sort = GearSort.CostHigh;
    [SerializeField] private GameObject RepairPrefab;

    /// <summary>
    /// The open repair popup, if any; HandleInput will not open another while it exists, and
    /// OnClose destroys it along with the screen.
    /// </summary>
    GameObject RepairItemScreen;


    CityDetails CurCity;
    /// <summary>
    /// Reputation discount as a fraction, where 0.25 means 25% off. It is re-read from CurCity on
    /// every BuildLists and used by PurchaseItem as the price multiplier 1 - CityDiscount.
    /// </summary>
    float CityDiscount = 0;
    [SerializeField] private CanvasGroup CanvasGroup;

    /// <summary>
    /// Repairs one item by paying its repair cost from guild gold, then refreshes the hover panel
    /// and the lists. Gold must exceed the cost strictly, so with 50 gold a 50-coin repair does
    /// nothing, whereas OnRepairAll accepts equal amounts. The item is cast to Equipment unchecked;
    /// HandleInput only passes damaged Equipment.
    /// </summary>
    public void RepairItemWithCoin(Item item)
    {

        int CostOfRepair = (item as Equipment).GetCostOfRepair();

        if (GuildManager.Instance.Gold > CostOfRepair)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.RepairItem);
            FModSounds.Instance.PlayOneShot(FModEvents.Coins);

            (item as Equipment).RepairItem();
            GuildManager.Instance.ModifyGold(-CostOfRepair, GuildManager.GoldOriginType.Repair);

            // Re-renders the hover panel so it shows the repaired durability; the hero passed
            // along is the panel's character when that is a PlayerBaseClass, otherwise null.
            ItemDescriptionCondensedHover desc = FindObjectOfType<ItemDescriptionCondensedHover>();
            PlayerBaseClass hero = desc.Character == null ? null : desc.Character as PlayerBaseClass;

            desc.SetItem(item, hero);
            BuildLists();


        }
    }

    /// <summary>
    /// Opens a separate repair popup for the item, falling back to RepairPrefab when no prefab is
    /// given; HandleInput passes the hover panel's RepairScreenPrefab. The popup is parented to the
    /// object tagged Canvas with worldPositionStays false and anchored at the center.
    /// </summary>
    public void RepairItem(Item item, GameObject prefab)
    {
        if (prefab == null)
        {
            prefab = RepairPrefab;
        }

        RepairItemScreen = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        RepairItemScreen.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
        RepairItemScreen.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        RepairItemScreen.GetComponent<RepairItemScreen>().SetItem(item);

    }

    /// <summary>
    /// Sets the static labels and hints once; SetDialogue with empty text only hides the merchant's
    /// speech bubble. An object tagged WorldMapCanvas is required, and when it carries a
    /// WorldMapCanvasUi its world info UI is moved to the last sibling index.
    /// </summary>
    public void Awake()
    {
        Header.SetText(I2.Loc.ScriptLocalization.tio_MerchantScreenHeader);
        StoreIcon.SetTooltip("Merchant's wares");
        StashIcon.SetTooltip("Personal storage");
        StoreMoney.SetTooltip("Merchant coin on hand");
        CurrentMoney.SetTooltip("Our coin");
        Hints = new List<HintObject> { new HintObject("Move", "Navigate"), new HintObject("Confirm", "Select"), new HintObject("Cancel", "Close") };
        Tabs.SetTabSelected(0);
        SetDialogue("", 0);

        if (GameObject.FindGameObjectWithTag("WorldMapCanvas").TryGetComponent(out WorldMapCanvasUi worldMapCanvasUi))
        {
            worldMapCanvasUi.ForceWorldInfoUiToLastSiblingIndex();
        }
    }
    /// <summary>
    /// Registers the screen's actions with HandleInput, keeps each registration in Inputs, takes
    /// solo input focus and starts the fade-in. No lists are built here; they appear once SetCity
    /// supplies the city.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Sort", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("ScrollWheel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Repair Item", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Repair With Coin", HandleInput, this));
        HasSoloFocus = true;
        UpdateHints();
        TioInputManager.Instance.SetReticleVisible(true);
        StartCoroutine(_show());
    }
    /// <summary>
    /// Fades the whole screen in by tweening CanvasGroup.alpha linearly from 0 to 1 over 0.65
    /// seconds, advancing one step per frame.
    /// </summary>
    System.Collections.IEnumerator _show()
    {
        TinyTween.FloatTween t = new TinyTween.FloatTween();
        t.Start(0, 1, 0.65f, TinyTween.ScaleFuncs.Linear);
        while (t.State == TinyTween.TweenState.Running)
        {
            t.Update(Time.deltaTime);
            CanvasGroup.alpha = t.CurrentValue;
            yield return null;
        }
        // Assigns the tween's end value after the loop so the final alpha is exactly 1 regardless
        // of the last CurrentValue read.
        CanvasGroup.alpha = t.EndValue;

    }
    /// <summary>
    /// Totals repair cost over every roster member's equipped Equipment, skipping Unique items and
    /// those costing nothing, then asks for confirmation. For example, two damaged swords costing
    /// 12 and 7 give repairCost 19, and the Yes button is offered only when guild gold is at least
    /// 19.
    /// </summary>
    public void OnRepairAll()
    {
        int repairCost = 0;
        List<Equipment> gearToRepair = new List<Equipment>();
        foreach (BaseClass b in GuildManager.Instance.GetRoster(false))
        {
            foreach (Item i in b.GetEquippedItems())
            {
                if (i is Equipment == false)
                    continue;

                Equipment eq = i as Equipment;
                if (eq.rarity == RarityTier.Unique)
                    continue;

                float cost = eq.GetCostOfRepair();
                if (cost > 0)
                {
                    repairCost += (int)cost;
                    gearToRepair.Add(eq);
                }
            }
        }

        // A zero total means nothing qualified, which includes a roster whose only damaged gear is
        // Unique.
        if (repairCost == 0)
        {
            GenPop pop = PopupManager.Instance.SpawnGenPop("Repair Gear", "You have no damaged gear in need of repair.");
            pop.AddOkButton();
            pop.Show();
            return;
        }

        if (GuildManager.Instance.Gold >= repairCost)
        {
            GenPop pop = PopupManager.Instance.SpawnGenPop("Repair Gear", $"Repair all equipped gear for {repairCost}{Utility.CoinAbbrev}?");
            // The lambda captures gearToRepair and repairCost as they were when the popup opened.
            // Confirming repairs that list, moves the coin from guild to city, and rebuilds the
            // lists.
            pop.AddYesButton(() => {
                                        FModSounds.Instance.PlayOneShot(FModEvents.RepairItem);
                                        foreach (Equipment e in gearToRepair)
                                        {
                                            e.RepairItem();
                                        }
                                        GuildManager.Instance.ModifyGold(-repairCost, GuildManager.GoldOriginType.Repair);
                                        CurCity.CoinOnHand += repairCost;
                                        UpdateCityCoin();
                                        BuildLists();
                                        pop.Shutdown();
                                        return;
                                    });
            pop.AddCancelButton();
            pop.Show();
        }
        else
        {
            GenPop pop = PopupManager.Instance.SpawnGenPop("Repair Gear", $"Unable to repair all of your gear. You need at least {repairCost}{Utility.CoinAbbrev}.");
            pop.AddOkButton();
            pop.Show();
        }
    }

    /// <summary>
    /// Destroys any open repair popup together with the screen; destroying this object then runs
    /// OnDisable, which clears the list rows.
    /// </summary>
    public void OnClose()
    {
        if (RepairItemScreen != null)
            Destroy(RepairItemScreen);
        FModSounds.Instance.PlayOneShot(FModEvents.ClosePopup);
        Destroy(gameObject);
    }

    /// <summary>
    /// Removes every child of the three list contents. Unity's Destroy is deferred to the end of
    /// the frame, so during BuildLists the old and new rows coexist until then. The cursor goes
    /// back to HAND because the rows that switched it to BUY or SELL on hover are being removed.
    /// </summary>
    void DestroyLists()
    {
        foreach (Transform t in StashScrollList.content.transform)
        {
            Destroy(t.gameObject);
        }

        foreach (Transform t in StoreScrollList.content.transform)
        {
            Destroy(t.gameObject);
        }
        foreach (Transform t in CompareScrollList.content.transform)
        {
            Destroy(t.gameObject);
        }
        TioInputManager.Instance.SetCursor(CursorType.HAND);
    }

    public void MouseOver(Item item)
    {

    }

    /// <summary>
    /// Prices the item at GetCost(false) scaled by the reputation discount: a cost of 200 with
    /// CityDiscount 0.25 gives 150. Only the gold check happens here; CurCity.PurchaseItem receives
    /// the same 0.75 multiplier to complete the trade, and the lists are rebuilt afterwards.
    /// </summary>
    public void PurchaseItem(Item item)
    {
        int cost = Utility.RoundToInt(item.GetCost(false) * (1.0f - CityDiscount));
        if (GuildManager.Instance.Gold >= cost)
        {
            CurCity.PurchaseItem(item, 1.0f - CityDiscount);
            BuildLists();
        }
    }

    /// <summary>
    /// Must run before any list is built, since BuildLists reads CurCity. The call to _UpdateSort
    /// advances the sort order one step and performs the first BuildLists.
    /// </summary>
    public void SetCity(CityDetails city)
    {
        CurCity = city;

        _UpdateSort();

        SetDialogue("", 0);
    }

    /// <summary>
    /// Handles a click on a stash row. Unique items are refused with an advisor message. Other
    /// items sell only when GetCost(true) is positive and the city holds at least that much coin;
    /// otherwise the click does nothing.
    /// </summary>
    void OnSell(GridListItem item, PointerEventData eventData)
    {
        InvItemGraphic ivg = item as InvItemGraphic;
        int cost = ivg.item.GetCost(true);
        if (ivg.item.rarity == RarityTier.Unique)
        {
            TIO.Quests.QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Cannot Sell Item", "", "[myTitle], I would highly advise against selling that item. If lost it could never be replaced.", "You're right. Let's hang onto it.");
        }
        else if (cost > 0 && cost <= CurCity.CoinOnHand)
        {
            // Becomes false when a check hands the decision to a popup; that popup's buttons call
            // _sellitem themselves.
            bool wantsToSeller = true;
            // check to see if it is currently equipped
            if (ivg.item is Equipment)
            {
                BaseClass wielder = GuildManager.Instance.GetWhoItemIsCurrentlyEquippedWith(ivg.item as Equipment);
                if (wielder != null)
                {
                    GenPop pop = PopupManager.Instance.SpawnSimpleGenPop(I2.Loc.ScriptLocalization.tio_SellCurEquippedGearHeader, I2.Loc.LocalizationManager.GetTranslation("tio_SellCurEquippedGearDesc", ivg.item.DisplayName, wielder.CharacterInfo.FirstLastName), true);
                    pop.AddButton(I2.Loc.ScriptLocalization.tio_Confirm, () => {
                        _sellitem(ivg.item);
                        pop.Shutdown();
                    });
                    pop.AddCancelButton();
                    pop.Show();
                    wantsToSeller = false;
                }
            }
            // check to see if the item is required for a quest.  prompt them if so that they'll fail
            foreach (CachedQuest c in GuildManager.Instance.GetAllActiveQuests())
            {
                foreach (string s in c.MustNotSellitems)
                {
                    if (ivg.item.generatedUniqueId.Value == s)
                    {
                        if (c.Quest.NodeName.ToLowerInvariant().Contains("campaign"))
                        {
                            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Cannot Sell Item", "This item (" + ivg.item.DisplayName + ") is required for an important contract. (" + ScriptedSceneUiPanel.ParseText(c.Name, c) + ") You cannot sell this item.", true);
                            pop.AddOkButton();
                            pop.Show();
                        }
                        else
                        {
                            GenPop pop = PopupManager.Instance.SpawnSimpleGenPop("Warning", "This item (" + ivg.item.DisplayName + ") is required for a contract. (" + ScriptedSceneUiPanel.ParseText(c.Name, c) + ") If you sell the item, the contract will be abandoned.", true);
                            pop.AddButton("Sell Item", () => {
                                _sellitem(ivg.item);
                                pop.Shutdown();
                            });
                            pop.AddCancelButton();
                            pop.Show();

                        }
                        wantsToSeller = false;
                        break;
                    }
                }
            }
            if (wantsToSeller)
                _sellitem(ivg.item);
        }
    }

    /// <summary>
    /// Fails the first active quest that lists this item's unique id as must-not-sell. It then
    /// sells through GuildManager with multiplier 1.0 and removes GetCost(true) from the city's
    /// coin, the same amount OnSell checked the city could afford.
    /// </summary>
    void _sellitem(Item item)
    {
        string quest = "";
        foreach (CachedQuest c in GuildManager.Instance.GetAllActiveQuests())
        {
            bool foundOne = false;
            foreach (string s in c.MustNotSellitems)
            {
                if (item.generatedUniqueId.Value == s)
                {
                    quest = c.Quest.NodeName;
                    foundOne = true;
                    break;
                }
            }
            if (foundOne) break;
        }
        if (quest != "")
        {
            TIO.Quests.QuestAndDialogueLoader.Instance.FailQuest(quest);
        }
        FModSounds.Instance.PlayOneShot(FModEvents.Coins);
        GuildManager.Instance.SellItem(item, 1.0f);
        CurCity.CoinOnHand -= item.GetCost(true);

        BuildLists();

    }

    /// <summary>
    /// Starts a coroutine that shows a quoted merchant line after delay seconds; an empty string
    /// only hides the bubble.
    /// </summary>
    void SetDialogue(string text, float delay)
    {
        StartCoroutine(_setDialogue(text,delay));
    }

    bool IsTalking = false;
    bool IsWaitingToTalk = false;
    /// <summary>
    /// IsTalking lets only one line run at a time: a request arriving while a line is showing is
    /// dropped, not queued. When a line runs, the bubble is hidden, then shown after the delay for
    /// 8 seconds, then hidden again.
    /// </summary>
    System.Collections.IEnumerator _setDialogue(string text, float delay)
    {
        if (!IsTalking)
        {
            IsTalking = true;
            DialogueText.transform.parent.gameObject.SetActive(false);
            if (text != "")
            {
                yield return new WaitForSeconds(delay);

                // The string is set once with a trailing space and changed again on the next
                // frame, after the bubble's parent is active, so the text component receives a new
                // value while active.
                DialogueText.SetText("\"" + text + "\" ");
                DialogueText.transform.parent.gameObject.SetActive(true);
                yield return null;
                DialogueText.SetText("\"" + text + "\"");
                yield return null;
                DialogueText.transform.parent.gameObject.SetActive(true);
                yield return new WaitForSeconds(8);
                DialogueText.transform.parent.gameObject.SetActive(false);
            }
            IsTalking = false;
        }
    }

    /// <summary>
    /// "N0" formats with group separators and no decimals in the current culture, so 12345 becomes
    /// "12,345" under English settings.
    /// </summary>
    void UpdateCityCoin()
    {
        StashCoin.SetText(Utility.CoinAbbrev + GuildManager.Instance.Gold.ToString("N0"));
        StoreCoin.SetText(Utility.CoinAbbrev + CurCity.CoinOnHand.ToString("N0"));
    }

    /// <summary>
    /// Rebuilds the screen from scratch. Old rows are destroyed, the coin labels refreshed and
    /// CityDiscount re-read before any store row is created, so PurchaseItem always uses the
    /// discount from the latest build.
    /// </summary>
    void BuildLists()
    {
        DestroyLists();

        UpdateCityCoin();

        CityDiscount = CurCity.GetReputationDiscount();

        // A discount of 0.25 displays as "25%".
        RepDiscount.SetText(Utility.ReputationIcon + "Reputation Discount: " + CityDiscount * 100.0f + "%");

        // With a controller, the store list is given a current selection so Confirm has a target.
        if (TioInputManager.UsingController)
        {
            StoreScrollList.SetCurSelection();
        }

        #region PARTY STORAGE
        IList<BaseClass> roster = GuildManager.Instance.GetRoster(false);
        foreach (BaseClass b in roster)
        {
            RosterMarketCompareListItem RosterMarketCompareListItem = Instantiate(MerchantCompareListItemPrefab, CompareScrollList.content).GetComponent<RosterMarketCompareListItem>();
            RosterMarketCompareListItem.Screen = this;
            RosterMarketCompareListItem.SetCharacter(b);
        }
        #endregion

        #region STASH
        // Counts the stash rows so filler slots can pad the grid afterwards.
        int ItemSlots = 0;

        List<Item> GuildItems = new List<Item>();
        foreach (Item i in GuildManager.Instance.GuildInventoryItemsNotEquipped)
        {
            if (Filter == StorageFilter.Total ||
                (Filter == StorageFilter.Weapons && i.itemType == ItemType.Weapon) ||
                (Filter == StorageFilter.Armor && i.itemType == ItemType.Armor) ||
                (Filter == StorageFilter.Accessories && i.itemType == ItemType.Accessory) ||
                (Filter == StorageFilter.Offhand && i.itemType == ItemType.OffHand) ||
                (Filter == StorageFilter.Other && i.itemType == ItemType.Resource) ||
                (Filter == StorageFilter.Other && i.itemType == ItemType.Readable))
            {
                // Items from GuildInventoryItemsNotEquipped are still checked against current
                // wielders, and any item a roster member has equipped is left out of the stash.
                bool wantsToAdd = true;
                // check to see if it is already equipped by someone
                if (i is Equipment)
                {
                    BaseClass wielder = GuildManager.Instance.GetWhoItemIsCurrentlyEquippedWith(i as Equipment);
                    if (wielder != null)
                    {
                        wantsToAdd = false;
                    }
                }
                if ((wantsToAdd) && (i is Equipment))
                {
                    Equipment e = i as Equipment;
                    // Common equipment that is neither purchasable nor breakable is hidden from
                    // the stash, so it cannot be sold here.
                    if ((e.rarity == RarityTier.Common) && (e.Purchasable == false) && (e.Durability.CanBreak == false))
                    {
                        wantsToAdd = false;
                    }
                }
                if (wantsToAdd)
                {
                    GuildItems.Add(i);
                    ItemSlots++;
                }
            }
        }


        // Stash ordering uses GetCost(true), the value OnSell checks; any Sort other than the two
        // cost orders sorts by rarity, highest first.
        switch (Sort)
        {
            case GearSort.CostHigh:
                {
                    GuildItems = GuildItems.OrderByDescending(x => x.GetCost(true)).ToList();
                    break;
                }
            case GearSort.CostLow:
                {
                    GuildItems = GuildItems.OrderBy(x => x.GetCost(true)).ToList();
                    break;
                }
            default:
                {
                    GuildItems = GuildItems.OrderByDescending(x => x.rarity).ToList();
                    break;
                }
        }

        foreach (Item i in GuildItems)
        {
            InvItemGraphic InvItemGraphic = Instantiate(ListItemPrefab, StashScrollList.content).GetComponent<InvItemGraphic>();
            InvItemGraphic.SetItem(i);
            InvItemGraphic.ScreenBase = this;
            InvItemGraphic.IsOnMerchantScreen = true;
            InvItemGraphic.MouseEnter = _HoverItemSell;
            InvItemGraphic.MouseExit = _HoverExitItemSell;
            InvItemGraphic.SelectedCallback = OnSell;
        }
        // Pads the stash to at least 15 slots with empty rows that have no item or callbacks: 4
        // items get 11 fillers, and 15 or more get none.
        while (ItemSlots++ < 15) // filler items
        {
            InvItemGraphic InvItemGraphic = Instantiate(ListItemPrefab, StashScrollList.content).GetComponent<InvItemGraphic>();
        }
        #endregion

        #region Store
        ItemSlots = 0;
        List<string> CityItems = CurCity.ItemsInStock;
        GuildItems = new List<Item>();
        foreach (string s in CityItems)
        {
            // Each stock entry is an id, turned into a fresh item copy on every rebuild.
            Item i = DynamicDataManager.Instance.LootManager.GetCopyOfItem(s);
            if (Filter == StorageFilter.Total ||
                (Filter == StorageFilter.Weapons && i.itemType == ItemType.Weapon) ||
                (Filter == StorageFilter.Armor && i.itemType == ItemType.Armor) ||
                (Filter == StorageFilter.Offhand && i.itemType == ItemType.OffHand) ||
                (Filter == StorageFilter.Accessories && i.itemType == ItemType.Accessory) ||
                (Filter == StorageFilter.Other && i.itemType == ItemType.Resource) ||
                (Filter == StorageFilter.Other && i.itemType == ItemType.Readable))
            {
                GuildItems.Add(i);
                ItemSlots++;
            }
        }
        // Trade goods are filtered without an Offhand clause, so the Offhand filter shows none of
        // them; under Other only Resource and Readable trade goods pass.
        foreach (TradeGoodItem s in CurCity.TradeGoodItems)
        {
            if (Filter == StorageFilter.Total ||
                (Filter == StorageFilter.Weapons && s.itemType == ItemType.Weapon) ||
                (Filter == StorageFilter.Armor && s.itemType == ItemType.Armor) ||
                (Filter == StorageFilter.Accessories && s.itemType == ItemType.Accessory) ||
                (Filter == StorageFilter.Other && s.itemType == ItemType.Resource) ||
                (Filter == StorageFilter.Other && s.itemType == ItemType.Readable))
            {
                GuildItems.Add(s);
                ItemSlots++;
            }
        }
        
        // Store ordering uses GetCost(false), the value PurchaseItem discounts.
        switch (Sort)
        {
            case GearSort.CostHigh:
                {
                    GuildItems = GuildItems.OrderByDescending(x => x.GetCost(false)).ToList();
                    break;
                }
            case GearSort.CostLow:
                {
                    GuildItems = GuildItems.OrderBy(x => x.GetCost(false)).ToList();
                    break;
                }
            default:
                {
                    GuildItems = GuildItems.OrderByDescending(x => x.rarity).ToList();
                    break;
                }
        }

        foreach (Item i in GuildItems)
        {
            InvItemGraphic InvItemGraphic = Instantiate(ListItemPrefab, StoreScrollList.content).GetComponent<InvItemGraphic>();
            // Store rows show no repair button, buy on selection, and switch the cursor to BUY on
            // hover.
            InvItemGraphic.showRepairButton = false;
            InvItemGraphic.SelectedCallback = _PurchaseItem;
            InvItemGraphic.MouseEnter = _HoverItemBuy;
            InvItemGraphic.MouseExit = _HoverExitItemBuy;
            InvItemGraphic.ScreenBase = this;
            InvItemGraphic.SetItem(i);

        }
        #endregion


    }

    void _HoverItemSell(Item item)
    {
        TioInputManager.Instance.SetCursor(CursorType.SELL);
    }

    void _HoverExitItemSell(Item item)
    {
        TioInputManager.Instance.SetCursor(CursorType.HAND);
    }

    void _HoverItemBuy(Item item)
    {
        TioInputManager.Instance.SetCursor(CursorType.BUY);
    }

    void _HoverExitItemBuy(Item item)
    {
        TioInputManager.Instance.SetCursor(CursorType.HAND);
    }

    void _PurchaseItem(GridListItem element, PointerEventData eventData)
    {
        InvItemGraphic gi = element as InvItemGraphic;
        PurchaseItem(gi.item);
    }

    /// <summary>
    /// Clears the list rows before the base class runs its own disable logic.
    /// </summary>
    protected override void OnDisable()
    {
        DestroyLists();

        base.OnDisable();
    }

    /// <summary>
    /// Cycles the order Rarity, then CostHigh, then CostLow, then back to Rarity. It updates the
    /// Sort hint label and rebuilds the lists.
    /// </summary>
    void _UpdateSort()
    {
        string sortText = "";
        if (Sort == GearSort.Rarity)
        {
            Sort = GearSort.CostHigh;
            sortText = "Cost High";
        }
        else if (Sort == GearSort.CostHigh)
        {
            Sort = GearSort.CostLow;
            sortText = "Cost Low";
        }
        else
        {
            Sort = GearSort.Rarity;
            sortText = "Rarity";
        }

        SortHint.SetHint("Sort", I2.Loc.ScriptLocalization.tio_Sort + " : " + sortText, TextAlignment.Center);
        BuildLists();
    }

    /// <summary>
    /// The store scroll list sees every action first; when it reports the action handled, none of
    /// the cases below run. Confirm and Cancel return true when pressed, while Repair Item, Sort
    /// and Repair With Coin act but still return false.
    /// </summary>
    bool HandleInput(string action, HandledInputObject inputValue)
    {
        bool ret = StoreScrollList.HandleInput(action, inputValue);


        if (!ret)
        {
            switch (action)
            {
                case "Repair Item":
                    {
                        // The RepairItemScreen test uses Unity's object truthiness, so a destroyed
                        // popup no longer blocks a new one. Repair applies only to a hovered item
                        // that GuildManager finds by its unique id, that is Equipment and that has
                        // durability damage above zero.
                        if (inputValue.AsBool && !RepairItemScreen)
                        {
                            ItemDescriptionCondensedHover desc = FindObjectOfType<ItemDescriptionCondensedHover>();

                            if (desc != null)
                            {
                                Item item = desc.GetItem();
                                if (GuildManager.Instance.GetItemByID(item.generatedUniqueId) != null)
                                {
                                    if (item is Equipment == true)
                                    {
                                        if ((item as Equipment).Durability.DurabilityDmgTracker > 0)
                                        {
                                            RepairItem(item, desc.RepairScreenPrefab);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                case "Sort":
                    {
                        if (inputValue.AsBool) _UpdateSort();
                        break;
                    }
                case "Confirm":
                    {
                        if (inputValue.AsBool)
                        {
                            StoreScrollList.SelectItem();
                            ret = true;
                        }
                        break;
                    }
                case "Cancel":
                    {
                        if (inputValue.AsBool)
                        {
                            OnClose();
                            ret = true;
                        }
                        break;
                    }
                case "Repair With Coin":
                    {
                        if (inputValue.AsBool)
                        {
                            // Applies the same guards as Repair Item, but pays immediately through
                            // RepairItemWithCoin instead of opening the popup.
                            ItemDescriptionCondensedHover desc = FindObjectOfType<ItemDescriptionCondensedHover>();

                            if (desc != null && !RepairItemScreen)
                            {
                                Item item = desc.GetItem();
                                if (GuildManager.Instance.GetItemByID(item.generatedUniqueId) != null)
                                {
                                    if (item is Equipment == true)
                                    {
                                        if ((item as Equipment).Durability.DurabilityDmgTracker > 0)
                                        {
                                            RepairItemWithCoin(item);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

        }
        return ret;
    }

    public void MouseExit(Item item)
    {

    }

    /// <summary>
    /// Each filter handler replaces the shared Filter and rebuilds both the stash and the store.
    /// </summary>
    public void OnFilterAll()
    {
        Filter = StorageFilter.Total;
        BuildLists();
    }

    public void OnFilterWeapons()
    {
        Filter = StorageFilter.Weapons;
        BuildLists();
    }

    public void OnFilterArmor()
    {
        Filter = StorageFilter.Armor;
        BuildLists();
    }

    /// <summary>
    /// The relics button maps to StorageFilter.Accessories.
    /// </summary>
    public void OnFilterRelics()
    {
        Filter = StorageFilter.Accessories;
        BuildLists();
    }
    public void OnFilterOffhand()
    {
        Filter = StorageFilter.Offhand;
        BuildLists();
    }
    /// <summary>
    /// The materials button maps to Other, which covers Resource and Readable items.
    /// </summary>
    public void OnFilterMaterials()
    {
        Filter = StorageFilter.Other;
        BuildLists();
    }

}
