/*
 * Shows the end-of-contract screen and applies its results. SetQuest computes a reputation change
 * from difficulty and applies it to a faction, a city's citizens or a city's ruler. On success it
 * also grants gold, renown and items and fills the reward list, so each call applies these changes
 * again. OnEnable blurs the camera, registers Cancel, reparents the panel under a new UI blocker
 * and plays contract-complete dialogue. Cancel triggers the Exit animation, OnExit destroys the
 * blocker parent, and OnDisable removes the blur and invokes OnCloseCallback.
 */
using UnityEngine;
using TMPro;

public class ContractCompletedUI : InputHandlerBase
{
    [SerializeField] TextMeshProUGUI Header;
    [SerializeField] TextMeshProUGUI QuestNameText;
    [SerializeField] TextMeshProUGUI RewardsLabel;
    [SerializeField] TextMeshProUGUI RenownText;
    [SerializeField] TextMeshProUGUI ReputationText;
    [SerializeField] TextMeshProUGUI CoinText;

    [SerializeField] TioScrollRect ScrollRect;
    [SerializeField] GameObject ListItemPrefab;
    CachedQuest CachedQuest;
    /// <summary>
    /// Invoked from OnDisable when set, after the blur and reticle have been handled.
    /// </summary>
    public GuildManager.FunctionDelegate OnCloseCallback;

    int NumItems = 0;

    /// <summary>
    /// Consumes Cancel presses to start the exit animation and returns false for any other action.
    /// </summary>
    public bool HandleInput(string action, HandledInputObject inputValue)
    {
        if (action == "Cancel" && inputValue.AsBool)
        {
            CloseScreen();
            return true;
        }
        return false;
    }

    /// <summary>
    /// When true, OnEnable applies a camera blur and OnDisable removes it.
    /// </summary>
    protected bool DoBlurring = true;

    protected override void OnDisable()
    {
        if(DoBlurring)
        {
            CameraAnimManager.Instance.Effects.UnDoBlur();
        }
        base.OnDisable();
        TioInputManager.Instance.SetReticleVisible(true);

        if(OnCloseCallback != null)
        {
            OnCloseCallback();
        }
    }

    public void CloseScreen()
    {
        GetComponent<Animator>().SetTrigger("Exit");
    }

    /// <summary>
    /// Destroys the parent rather than this object, since OnEnable moved the panel under a UI
    /// blocker.
    /// </summary>
    public void OnExit()
    {
        DynamicDialogueManager.Instance.PlayDialogue();

        Destroy(transform.parent.gameObject);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        RewardsLabel.SetText(I2.Loc.ScriptLocalization.tio_Rewards);
        RenownText.SetText("");
        ReputationText.SetText("");
        CoinText.SetText("");

        if (DoBlurring)
        {
            CameraAnimManager.Instance.Effects.DoBlur();
        }

        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Hints.Add(new HintObject("Cancel", "Close"));
        TioInputManager.Instance.SetReticleVisible(true);
        HasSoloFocus = true;

        // Parenting with worldPositionStays false and then zeroing the anchored position puts the
        // panel at the blocker's anchor origin.
        transform.SetParent(GlobalPrefabs.Instance.CreateUiBlocker(false), false);
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.CONTRACT_COMPLETE, GuildManager.Instance.GetRandomPerson(true));
        DynamicDialogueManager.Instance.PlayDialogue();
    }

    void DestroyLists()
    {
        foreach (Transform child in ScrollRect.content)
        {
            Destroy(child.gameObject);
        }
    }

    public void SetQuest(CachedQuest quest)
    {
        CachedQuest = quest;
        int fameChange = 0;

        if (!CachedQuest.DidWeFailQuest)
        {
            // The reputation change is 10 plus 5 per difficulty level, negated on failure:
            // difficulty 2 gives +20 or -20. It is added to ReputationGainedOnQuest, which the
            // label shows.
            fameChange = 10 + (5 * CachedQuest.Difficulty);
            CachedQuest.ReputationGainedOnQuest += fameChange;
        }
        else
        {
            fameChange = (10 + (5 * CachedQuest.Difficulty)) * -1;
            CachedQuest.ReputationGainedOnQuest += fameChange;
        }

        string title = ScriptedSceneUiPanel.ParseText(CachedQuest.Name, CachedQuest) + "\n" + Utility.GetDifficultySkulls(quest.Difficulty, true);
        // City quests adjust the vanguard faction, the city's citizens or the city's ruler,
        // depending on who gave the quest. Other quests use a non-empty primary faction id as a
        // key into WorldFactions.
        if (CachedQuest.CityAssociatedWithQuest != null)
        {
            if(CachedQuest.Quest.QuestGiverLocation == QuestGiverLoc.VanguardCity)
            {
                DynamicDataManager.Instance.WorldFactions["vanguard"].ReputationWithGuild.ModifyReputation(fameChange);
            }
            else if(CachedQuest.Quest.QuestGiverLocation == QuestGiverLoc.Citizen)
            {
                CachedQuest.CityAssociatedWithQuest.CitizenReputationOfGuild.ModifyReputation(fameChange);
                EventManager.Instance.TriggerCityRepModiedEvent(quest.CityAssociatedWithQuest);
            }
            else
            {
                CachedQuest.CityAssociatedWithQuest.Ruler.GuildReputation.ModifyReputation(fameChange);
            }
            ReputationText.SetText("<sprite name=\"reputation\">" + CachedQuest.CityAssociatedWithQuest.CityNameDisplay + (CachedQuest.ReputationGainedOnQuest >= 0 ? " <sprite name=\"increase\">" : "<sprite name=\"decrease\">") + CachedQuest.ReputationGainedOnQuest);
        }
        else if(CachedQuest.PrimaryFactionAssociated != "")
        {
            DynamicDataManager.Instance.WorldFactions[CachedQuest.PrimaryFactionAssociated].ReputationWithGuild.ModifyReputation(fameChange);
            ReputationText.SetText("<sprite name=\"reputation\">" + CachedQuest.PrimaryFactionAssociated + (CachedQuest.ReputationGainedOnQuest >= 0 ? " <sprite name=\"increase\">" : "<sprite name=\"decrease\">") + CachedQuest.ReputationGainedOnQuest);
        }

        QuestNameText.SetText(title);

        DestroyLists();

        if (TioInputManager.UsingController)
        {
            ScrollRect.SetCurSelection();
        }

        // Failed contracts show zero coins and zero renown and grant nothing.
        if (CachedQuest.DidWeFailQuest)
        {
            Header.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_ContractFailed"));
            CoinText.SetText("0" + Utility.CoinAbbrev);
            RenownText.SetText("<sprite name=\"renown\">0");
        }
        else
        {
            Header.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_ContractCompleted"));
            CoinText.SetText(quest.Rewards.goldReward + Utility.CoinAbbrev);
            RenownText.SetText("<sprite name=\"renown\">" + (CachedQuest.Rewards.xpReward >= 0 ? "<sprite name=\"increase\">" : "<sprite name=\"decrease\">") + CachedQuest.Rewards.xpReward);
            // Quests with no tile set get one random resource added to the reward items before the
            // items are processed.
            if(quest.TileSet == TileSetType.none)
            {
                CachedQuest.Rewards.Items.Add(DynamicDataManager.Instance.LootManager.GetRandomResourceAsQuestReward());
            }
            GuildManager.Instance.ModifyGold(CachedQuest.Rewards.goldReward, GuildManager.GoldOriginType.MissionReward, false);
            GuildManager.Instance.Upgrades.AddRenown(CachedQuest.Rewards.xpReward);

            // The coin pouch goes into the list for display only, not into the guild inventory,
            // because the gold was credited just above.
            if (CachedQuest.Rewards.goldReward > 0)
            {
                Item coinsObj = DynamicDataManager.Instance.LootManager.GetCopyOfItem("tio_coinPouch");
                coinsObj.SetCost(CachedQuest.Rewards.goldReward);
                coinsObj.itemDesc = "Pouch containing " + CachedQuest.Rewards.goldReward + " coins.";
                coinsObj.onlySellsAtCost = true;

                InvItemGraphic littleBlock = Instantiate(ListItemPrefab, ScrollRect.content).GetComponent<InvItemGraphic>();
                littleBlock.showRepairButton = false;
                littleBlock.HideCost();
                littleBlock.SetItem(coinsObj);

                ++NumItems;
            }

            foreach (string itemId in CachedQuest.Rewards.Items)
            {
                int goldAmount = 0;

                // Ids ending in gold encode an amount: 250gold credits 250 as looted gold and adds
                // no list entry. If the prefix is not an integer, nothing is granted.
                if (itemId.EndsWith("gold"))
                {
                    if (int.TryParse(itemId.Substring(0, itemId.Length - 4), out goldAmount))
                    {
                        GuildManager.Instance.ModifyGold(goldAmount, GuildManager.GoldOriginType.Looted, false);
                    }
                }
                else
                {
                    Item itemObj = DynamicDataManager.Instance.LootManager.GetCopyOfItem(itemId);

                    GameObject listObj = Instantiate(ListItemPrefab, ScrollRect.content);
                    InvItemGraphic icon = listObj.GetComponent<InvItemGraphic>();
                    icon.showRepairButton = false;
                    icon.ShowCostPotentially = false;
                    icon.SetItem(itemObj);
                    // Every other id is copied from the loot manager, shown in the list and added
                    // to the guild inventory.
                    GuildManager.Instance.AddItemToGuildInventory(itemObj, true, false);
                    ++NumItems;
                }
            }
        }

    }
}
