/*
 * Runs the end-of-expedition screen for both victory and defeat. OnEnable does all the setup in
 * order: it decides victory, snapshots consumables to refund, grants a map item and 200 XP for
 * full exploration, builds the lists, fills the summary values, applies guild bonuses on victory,
 * and starts two coroutines. _doAnimations reveals refund rows, removes each refunded consumable,
 * and pays it into guild gold, then adds the party's coin on hand on victory. _doAnimations2
 * reveals the gear durability rows. OnContinueButton converts consumables on victory and then
 * exits the dungeon.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;


public class ExpeditionSummary : InputHandlerBase
{
    [SerializeField] TioScrollRect Tsr;
    [SerializeField] GameObject RosterCardPrefab;
    [SerializeField] TextMeshProUGUI BannerText;
    [SerializeField] TextMeshProUGUI Summary;
    [SerializeField] TextMeshProUGUI ContinueButtonText;
    [SerializeField] LabelAndValueButton TilesEpxlored;
    [SerializeField] LabelAndValueButton CombatsCleared;
    [SerializeField] LabelAndValueButton TimeSpent;
    [SerializeField] LabelAndValueButton CoinTotal;
    [SerializeField] LabelAndValueButton RenownTotal;
    IList<BaseClass> Roster;
    IList<BaseClass> RosterAvailable;

    public GameObject ObjectivePrefab;
    public GameObject ListItemPrefab;
    public GameObject RefundListItemPrefab;

    public GameObject PartyListScreen;
    public GameObject ObjectiveListScreen;

    [SerializeField] TioScrollRect ObjectiveList;
    [SerializeField] TioScrollRect ItemsList;
    [SerializeField] TioScrollRect RefundList;
    [SerializeField] TioScrollRect BreakdownList;

    CachedQuest Quest;

    [SerializeField] private CanvasGroup CG;
    /// <summary>
    /// Sums the refunds paid in _doAnimations; the coin label adds it to the quest's dungeon gold
    /// as the change shown.
    /// </summary>
    int provisionsSoldCoin;
    public void Awake()
    {
        FModSounds.Instance.StopMusic();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // The screen is dimmed to 0.7 alpha when not in a dungeon.
        if (CG != null)
            CG.alpha = TioDungeons.Instance.NotInADungeon ? .7f : 1;
        // Victory means at least one member of the current party is still alive.
        victory = PartyManager.Instance.GetCurrentAliveParty().Count > 0;
        // This snapshot must be taken before BuildLists, because the refund rows and _doAnimations
        // both read it.
        ConsumablesToRefund = PartyManager.Instance.InventoryItems.Where((d => d.itemType == ItemType.Consumable)).ToList();
        Quest = QuestEngine.Instance.CurrentlyActiveQuest;

        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveVert", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveHoriz", HandleInput, this));
        HasSoloFocus = true;
        TioInputManager.Instance.SetReticleVisible(true);
        Roster = GuildManager.Instance.GetRoster();
        RosterAvailable = GuildManager.Instance.GetRoster(true);

        bool gotMapBonus = false;
        // Full exploration means explored tiles reach the number of occupied tiles.
        if (TioDungeons.Instance.mNumTilesExplored >= TioDungeons.Instance.OccupiedTiles.Count)
        {
            Item map = PartyManager.Instance.InventoryItems.FirstOrDefault(d => d.uniqueID == "tio_dungeonMap");
            // The map, the XP and the achievement are granted only when no item with this id is
            // already in the inventory, so a repeat visit adds nothing.
            if (map == null)
            {
                Item item = DynamicDataManager.Instance.LootManager.GetCopyOfItem("tio_dungeonMap");
                // The map's cost scales with difficulty: difficulty 3 gives 300.
                item.SetCost(100 * PartyManager.Instance.CurrentDungeonDifficulty);
                item.maxStack = 1;
                item.itenCount = 1;
                PartyManager.Instance.AddItemToInventory(item, true);
                PartyManager.Instance.AddXp(200);
                gotMapBonus = true;
                AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_FULLY_EXPLORE, 0);
            }
        }

        BuildLists();


        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Move", "Navigate"));
        Hints.Add(new HintObject("Confirm", "Next"));
        UpdateHints();

        string skulls = Utility.GetDifficultySkulls(TioDungeons.Instance.DungeonDifficulty,true);
        float numTileEvensts = 0;
        float numTileEventsVisited = 0;
        foreach(var tItem in TioDungeons.Instance.OccupiedTiles)
        {
            if(tItem.hasPartyVisitedHere)
                numTileEventsVisited++;
            
            numTileEvensts++;
        }

        if (Quest != null)
        {
            string text = I2.Loc.LocalizationManager.GetTranslation("tio_ExpeditionSummaryText", Quest.DungeonLocationName, skulls);
            Summary.SetText(text);
        }
        else
        {
            Summary.SetText(GuildManager.Instance.GetCurrentKingdom().Name);
        }
        // The banner key is chosen by victory.
        BannerText.SetText(I2.Loc.LocalizationManager.GetTranslation(victory ? "tio_AreaCleared" : "tio_Defeat"));
        UpdateCurrenciesText();
        ContinueButtonText.SetText(I2.Loc.ScriptLocalization.tio_Continue);
        PartyListScreen.SetActive(true);

        if (victory)
        {
            // Both bonuses grow by 10 plus twice the difficulty, so difficulty 3 adds 16 to each.
            // The legendary bonus gains 15 at difficulty 5 and 5 otherwise.
            GuildManager.Instance.JobUnlockBonus += 10 + TioDungeons.Instance.DungeonDifficulty * 2  ;
            GuildManager.Instance.JournalUnlockBonus += 10 + TioDungeons.Instance.DungeonDifficulty * 2 ;
            GuildManager.Instance.LegendaryShowingBonus += TioDungeons.Instance.DungeonDifficulty == 5 ? 15 : 5;
            FModSounds.Instance.PlayOneShot(FModEvents.ExpeditionSuccess);
            // The roster's first entry is the dialogue speaker, so this needs a non-empty roster.
            EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.EXPEDITION_SUMMARY, Roster[0]);
            DynamicDialogueManager.Instance.PlayDialogue();
        }
        else
            FModSounds.Instance.PlayOneShot(FModEvents.ExpeditionFailure);

        // Closes any open time-modifier popup so it does not stay over this screen.
        if (TioDungeons.Instance.MapManager.DungeonTime.TimeModPopup != null)
            TioDungeons.Instance.MapManager.DungeonTime.TimeModPopup.OnExit();

        // The change shown beside the coin total is the quest's dungeon gold plus provision
        // refunds, or nothing when there is no quest.
        string goldChangeCatcher = Quest == null ? "" : Utility.PositiveOrNegativeArrowsWithText(Quest.GoldReceivedInDungeon + provisionsSoldCoin, true);
        string xpIcon = gotMapBonus ? Utility.XpIcon : "";
        string tooltip = gotMapBonus ? "+200 XP for fully exploring the map" : "";
        // The percentage is rounded: 7 of 10 tiles shows 70%, with the XP icon and tooltip only
        // when the map bonus was granted.
        TilesEpxlored.SetLabelAndValueAndTooltip("Tiles Explored", xpIcon + Mathf.RoundToInt(TioDungeons.Instance.mNumTilesExplored / (float)TioDungeons.Instance.OccupiedTiles.Count * 100) + "%", tooltip);
        // The total is the floor's encounter count plus one, raised to the win count if more were
        // won. For example, with 3 in the data it shows x/4, and 5 wins show 5/5.
        int numCombats = TioDungeons.Instance.CurrentDungeonFloorData().numCombatEncounters + 1;
        if (numCombats < TioDungeons.Instance.CombatEncountersWon)
        {
            numCombats = TioDungeons.Instance.CombatEncountersWon;
        }
        CombatsCleared.SetLabelAndValue("Combats Cleared", TioDungeons.Instance.CombatEncountersWon + "/" + numCombats);
        TimeSpent.SetLabelAndValue("Time Spent", Utility.TimeCostIcon + TioDungeons.Instance.MapManager.DungeonTime.TotalTime);
        // Above 999,999 the label is blanked and only the value is shown. The renown field below
        // follows the same rule.
        if (GuildManager.Instance.Gold > 999999)
        {
            CoinTotal.SetLabelAndValue("", Utility.CoinAbbrev + GuildManager.Instance.Gold.ToString("N0") + " " + goldChangeCatcher);
        }
        else
        {
            CoinTotal.SetLabelAndValue("Coin", Utility.CoinAbbrev + GuildManager.Instance.Gold.ToString("N0") + " " + goldChangeCatcher);
        }

        if (GuildManager.Instance.Upgrades.RenownPoints > 999999)
        {
            RenownTotal.SetLabelAndValue("", Utility.RenownIcon + GuildManager.Instance.Upgrades.RenownPoints.ToString("N0") + "  " + Utility.CompanyPerksIcon + " " + GuildManager.Instance.Upgrades.PerkPoints);
        }
        else
        {
            RenownTotal.SetLabelAndValue("Renown", Utility.RenownIcon + GuildManager.Instance.Upgrades.RenownPoints.ToString("N0") + "  " + Utility.CompanyPerksIcon + " " + GuildManager.Instance.Upgrades.PerkPoints);
        }
        // Both coroutines run at the same time and each starts after 0.25 seconds.
        StartCoroutine(_doAnimations());
        StartCoroutine(_doAnimations2());
    }



    public override void SelectItem(GridListItem item)
    {
    }

    /// <summary>
    /// This is called after every gold change during the refund animation so the total follows it.
    /// </summary>
    private void UpdateCurrenciesText()
    {
        string goldChangeCatcher = Quest == null ? "" : Utility.PositiveOrNegativeArrowsWithText(Quest.GoldReceivedInDungeon + provisionsSoldCoin, true);

        if (GuildManager.Instance.Gold > 999999)
        {
            CoinTotal.SetLabelAndValue("", Utility.CoinAbbrev + GuildManager.Instance.Gold.ToString("N0") + " " + goldChangeCatcher);
        }
        else
        {
            CoinTotal.SetLabelAndValue("Coin", Utility.CoinAbbrev + GuildManager.Instance.Gold.ToString("N0") + " " + goldChangeCatcher);
        }
    }

    public void OnContinueButton()
    {
        // Consumable conversion happens only on victory. Exiting happens either way.
        if (victory)
        {
            PartyManager.Instance.DoConsumableToResourceConversionIfPossible();
        }

        TioDungeons.Instance.ExitDungeon();
    }

    /// <summary>
    /// Defaults to true but is overwritten in OnEnable from the alive party count.
    /// </summary>
    bool victory = true;
    List<Item> ConsumablesToRefund = new List<Item>();

    void BuildLists()
    {
        //party list
        foreach (Transform child in Tsr.content.transform)
        {
            // Destroy takes effect at the end of the frame, so the old children still count until
            // then.
            Destroy(child.gameObject);
        }
        IList<BaseClass> everyParty = PartyManager.Instance.GetEveryParty();
        for (int i = 0; i < everyParty.Count; i++)
        {
            ExpeditionSummaryRosterCard card = Instantiate(RosterCardPrefab, Tsr.content.transform).GetComponent<ExpeditionSummaryRosterCard>();
            card.SetCharacter(everyParty[i], this);
            // Called with null so each new card starts as if the pointer had just left it.
            card.OnPointerExit(null);
        }
        // Replaced with a new empty list each time the lists are built.
        PartyManager.Instance.BrokenItems = new List<PartyManager.BrokenGear>();

        InitItemsList(false);
    }

    void InitItemsList(bool showOnlyFinalLoot)
    {
        foreach (Transform child in ItemsList.content.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in RefundList.content.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in BreakdownList.content.transform)
        {
            Destroy(child.gameObject);
        }

        int currentlyDisplayed = 0;

        foreach (var item in PartyManager.Instance.LootFromMission)
        {
            InvItemGraphic card = Instantiate(ListItemPrefab, ItemsList.content.transform).GetComponent<InvItemGraphic>();
            card.showRepairButton = false;
            card.SelectedCallback = OnItemSelected;
            card.SetItem(item);
            // For a broken item, the icon is tinted red and given a repair tooltip when it has a
            // tooltip component.
            if (card.BrokenIcon.activeInHierarchy)
            {
                card.BrokenIcon.GetComponent<Image>().color = Color.red;
                if (card.BrokenIcon.TryGetComponent<UiElementWithTooltip>(out var tooltip))
                {
                    tooltip.SetTooltip("Item needs to be repaired.");
                }
            }
            currentlyDisplayed++;
        }

        // The list is padded with empty cards to at least 8 slots (indices 0 to 7): 3 loot items
        // get 5 blanks.
        for (int i = currentlyDisplayed; i <= 7; i++)
        {
            InvItemGraphic card = Instantiate(ListItemPrefab, ItemsList.content.transform).GetComponent<InvItemGraphic>();
        }

        currentlyDisplayed = 0;
        foreach (var refundItem in new List<Item>(ConsumablesToRefund))
        {
            // The row amount is cost times the reimbursement value, rounded; items that would
            // refund 0 get no row. The coin actually paid is worked out separately in
            // _doAnimations.
            int amt = Utility.RoundToInt(refundItem.GetCost(false, false) * GuildManager.Instance.Upgrades.GetProvisionReimbursementValue());
            if (amt > 0)
            {
                RefundRowItem card2 = Instantiate(RefundListItemPrefab, RefundList.content.transform).GetComponent<RefundRowItem>();
                // The post-increment alternates backgrounds, so rows 0, 2, 4 get the BG and rows
                // 1, 3, 5 don't.
                card2.transform.Find("Container/BG").gameObject.SetActive(currentlyDisplayed++ % 2 == 0);
                card2.SetData(refundItem, null, amt);
            }
        }

        // The refund list is padded with empty rows to at least 6, continuing the alternation.
        for (int i = currentlyDisplayed; i < 6; i++)
        {
            RefundRowItem card2 = Instantiate(RefundListItemPrefab, RefundList.content.transform).GetComponent<RefundRowItem>();
            card2.transform.Find("Container/BG").gameObject.SetActive(currentlyDisplayed++ % 2 == 0);
            card2.SetData(null, null, 0);
        }

        currentlyDisplayed = 0;
        List<Item> all = new List<Item>(PartyManager.Instance.InventoryItems);
        List<Equipment> GearToBreakdownAnimate = new List<Equipment>();
        foreach (var customItem in all)
        {
            if (customItem is Equipment)
            {
                GearToBreakdownAnimate.Add(customItem as Equipment);
            }
        }

        // Gear is sorted by durability left (Durability minus DurabilityDmgTracker), most worn
        // first.
        GearToBreakdownAnimate = GearToBreakdownAnimate.OrderBy(d => (d.Durability.Durability - d.Durability.DurabilityDmgTracker)).ToList();

        currentlyDisplayed = 0;
        foreach (var refundItem in GearToBreakdownAnimate)
        {
            RefundRowItem card2 = Instantiate(RefundListItemPrefab, BreakdownList.content.transform).GetComponent<RefundRowItem>();
            card2.transform.Find("Container/BG").gameObject.SetActive(currentlyDisplayed++ % 2 == 0);
            card2.SetData(refundItem);
        }

        for (int i = currentlyDisplayed; i < 6; i++)
        {
            RefundRowItem card2 = Instantiate(RefundListItemPrefab, BreakdownList.content.transform).GetComponent<RefundRowItem>();
            card2.transform.Find("Container/BG").gameObject.SetActive(currentlyDisplayed++ % 2 == 0);
            card2.SetData(null, null, 0);
        }
    }

    IEnumerator _doAnimations()
    {
        yield return new WaitForSeconds(.25f);
        // Each step reveals the row at index i, if there is one, and refunds consumable i, if
        // there is one. The loop runs to the larger of the two counts, 0.15 seconds per step.
        for (int i = 0; i < Mathf.Max(RefundList.content.transform.childCount, ConsumablesToRefund.Count); i++)
        {
            if (i < RefundList.content.transform.childCount)
                RefundList.content.transform.GetChild(i).GetComponent<RefundRowItem>().Reveal();

            if (i < ConsumablesToRefund.Count)
            {
                // The refund is the stack count times the rounded cost-times-rate: 3 items at cost
                // 20 with a rate of 0.5 give 3 × 10 = 30.
                int refundAmt = ConsumablesToRefund[i].itenCount * Utility.RoundToInt(ConsumablesToRefund[i].GetCost(false, true) * GuildManager.Instance.Upgrades.GetProvisionReimbursementValue());
                PartyManager.Instance.RemoveItemFromInventory(ConsumablesToRefund[i], true);
                provisionsSoldCoin += refundAmt;
                GuildManager.Instance.ModifyGold(refundAmt, GuildManager.GoldOriginType.MiscIncome);
                UpdateCurrenciesText();
                yield return new WaitForSeconds(.15f);
                FModSounds.Instance.PlayOneShot(FModEvents.Coins);
            }
            else
            {
                yield return new WaitForSeconds(.15f);
            }
        }
        if (victory)
        {
            // On victory, the coin the party carried is added to guild gold after all refunds.
            GuildManager.Instance.ModifyGold(PartyManager.Instance.CoinOnHand, GuildManager.GoldOriginType.BroughtToDungeon, true);
            UpdateCurrenciesText();
        }
    }

    IEnumerator _doAnimations2()
    {
        yield return new WaitForSeconds(.25f);
        for (int i = 0; i < BreakdownList.content.transform.childCount; i++)
        {
            BreakdownList.content.transform.GetChild(i).GetComponent<RefundRowItem>().Reveal();
            yield return new WaitForSeconds(.15f);
        }

        // After every gear row is revealed, any recently unlocked codex entries are announced.
        if (CodexDatabase.Instance.recentUnlocked.Count > 0)
        {
            TioDungeons.Instance.ShowRecentCodexMessage(transform, new Vector2(0, 185));
        }
    }

    public void OnItemSelected(GridListItem element, PointerEventData eventData)
    {

    }

    protected override void OnDisable()
    {
        // Party cards are cleared here so they are rebuilt on the next enable.
        foreach (Transform child in Tsr.content.transform)
        {
            Destroy(child.gameObject);
        }
        base.OnDisable();
    }

    bool HandleInput(string action, HandledInputObject inputValue)
    {
        switch (action)
        {
            case "MoveHoriz":
                if (inputValue.AsBool)
                {
                    // Right moves focus +1 in x. Up gives -1 in y, so the focus move is inverted
                    // against the stick's y.
                    Tsr.ChangeGridFocus(new Vector2(inputValue.AsVector2.x > 0 ? 1 : -1, 0));
                    return true;
                }
                break;
            case "MoveVert":
                if (inputValue.AsBool)
                {
                    Tsr.ChangeGridFocus(new Vector2(0, inputValue.AsVector2.y > 0 ? -1 : 1));
                    return true;
                }
                break;
            case "Confirm":
                if (inputValue.AsBool)
                {
                    Tsr.SelectItem();
                    return true;
                }
                break;
        }
        // Returns false for actions not listed above or when the input's bool value is false.
        return false;
    }
}
