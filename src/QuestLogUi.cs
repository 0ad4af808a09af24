/*
 * Runs the quest journal panel, showing the guild's quests and bounties grouped into drop-down
 * categories with a detail pane for the selected entry. OnOpen rebuilds the categories from
 * GuildManager. One frame later it selects a default quest. Row clicks come back through
 * UpdateCurrentQuest or UpdateCurrentBounty, which fill the text fields, objective rows and
 * buttons. The panel is shown and hidden through its CanvasGroup rather than by deactivating the
 * object. Input actions registered in OnEnable drive sorting and closing. Abandoning fails the
 * selected quest, removes its map destination nodes and rebuilds the lists through OnOpen.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;

/// <summary>
/// Detail fields describe whichever of mCurSelectedQuest or mCurSelectedBounty was last passed in.
/// Each Update method nulls the other field, so at most one of them is set at a time.
/// </summary>
public class QuestLogUi : InputHandlerBase
{
    /// <summary>
    /// Quest to select the next time the panel opens. If it is null, OnOpen picks the first active
    /// quest, or else the first finished one. _delaySetDefault clears it after use.
    /// </summary>
    public CachedQuest DefaultQuest;

    /// <summary>
    /// Objective text rows created by UpdateCurrentQuest. They are destroyed on every new
    /// selection.
    /// </summary>
    private List<GameObject> ObjectiveList = new List<GameObject>();

    [SerializeField]
    TextMeshProUGUI mCurrentQuestText;
    [SerializeField]
    TextMeshProUGUI LocationAndExpirationText;
    [SerializeField]
    TextWithTooltip DifficultyText;
    [SerializeField]
    TextMeshProUGUI RewardText;
    [SerializeField]
    TextMeshProUGUI DateAquired;
    [SerializeField]
    TextMeshProUGUI QuestName;
    [SerializeField]
    Button mDestinationButton;
    [SerializeField]
    Button mAbandonButton;
    [SerializeField]
    RectTransform ContentTransform;
    [SerializeField]
    RectTransform QuestInfoContent;
    [SerializeField]
    GameObject ObjectivesPrefab;
    [SerializeField]
    UiHintObject SortHint;

    /// <summary>
    /// Current selection, used by CanAbandonQuest, OnAbandon and the destination button.
    /// </summary>
    CachedQuest mCurSelectedQuest;
    CachedBounty mCurSelectedBounty;


    void Awake()
    {
        // CurSort has not been changed yet here, so the hint shows its initial enum value.
        SortHint.SetHint("Sort", "Sort: " + CurSort.ToString());

        Hints.Add(new HintObject("Cancel", "Close"));
        UpdateHints();

        mDestinationButton.gameObject.SetActive(false);
        mAbandonButton.gameObject.SetActive(false);

        // Passing null runs the empty branch, which blanks every detail field and hides
        // QuestInfoContent.
        UpdateCurrentQuest(null);

        // The panel starts hidden and ignores clicks. OnOpen restores all three CanvasGroup
        // values.
        GetComponent<CanvasGroup>().alpha = 0f;
        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Both actions route to HandleInput. HasSoloFocus is then set so this handler holds focus
        // while the journal is enabled.
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Sort", HandleInput, this));
        HasSoloFocus = true;
        UpdateHints();
        TioInputManager.Instance.SetReticleVisible(true);
    }

    /// <summary>
    /// Returns true only when Cancel is pressed. A Sort press changes the order but still returns
    /// false.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        bool ret = false;
        if (!ret)
        {
            switch (action)
            {
                case "Sort":
                    if (inputValue.AsBool)
                    {
                        ChangeSort();
                        SortHint.SetHint("Sort", "Sort: " + CurSort.ToString());
                    }
                    break;
                case "Cancel":
                    if (inputValue.AsBool)
                    {
                        SystemsManager.Instance.ShowHideQuestJournal("");
                        ret = true;
                    }
                    break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Sort order cycled by ChangeSort: Newest, Oldest, Proximity, Expiring, then back to Newest.
    /// </summary>
    QuestSorting CurSort;
    public void ChangeSort()
    {
        switch (CurSort)
        {
            case QuestSorting.Newest:
                CurSort = QuestSorting.Oldest;
                break;
            case QuestSorting.Oldest:
                CurSort = QuestSorting.Proximity;
                break;
            case QuestSorting.Proximity:
                CurSort = QuestSorting.Expiring;
                break;
            case QuestSorting.Expiring:
                CurSort = QuestSorting.Newest;
                break;
        }
        SetSortingMethod(CurSort);
    }

    /// <summary>
    /// Applies the order only to the first category. After OnOpen that is Campaign if it has
    /// quests, otherwise Open Contracts. Nothing happens before the first open, when the list is
    /// empty.
    /// </summary>
    private void SetSortingMethod(QuestSorting sort)
    {
        if (mCategories.Count > 0)
            mCategories[0].SortBy(sort);
    }

    /// <summary>
    /// Tracks only ToggleVisibility calls. OnOpen called from OnAbandon does not change it.
    /// </summary>
    bool mVisible = false;
    public void ToggleVisibility()
    {
        mVisible = !mVisible;
        if (mVisible)
        {
            OnOpen();
        }
        else
        {
            OnClose();
        }
    }

    public void OnCloseXPressed()
    {
        SystemsManager.Instance.ShowHideQuestJournal("");
    }

    /// <summary>
    /// A selected quest can be abandoned unless it is closed or its node name contains Tutorial,
    /// Campaign or LegendaryQuest. Any selected bounty qualifies. With nothing selected it returns
    /// false.
    /// </summary>
    bool CanAbandonQuest()
    {
        if (mCurSelectedQuest != null)
        {
            return mCurSelectedQuest.CurrentQuestState != QuestState.CLOSED && !mCurSelectedQuest.Quest.NodeName.Contains("Tutorial") && !mCurSelectedQuest.Quest.NodeName.Contains("Campaign") && !mCurSelectedQuest.Quest.NodeName.Contains("LegendaryQuest");
        }
        else if (mCurSelectedBounty != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows a yes/cancel confirmation. The yes handler acts on whatever is selected when it is
    /// pressed. It then calls OnOpen to rebuild every category, so the abandoned quest moves out of
    /// the active lists. Finally it closes the popup.
    /// </summary>
    public void OnAbandon()
    {
        if (CanAbandonQuest())
        {
            GenPop p = PopupManager.Instance.SpawnSimpleGenPop("Abandon Quest", "Are you sure you want to abandon this quest?", true);
            p.AddButton(I2.Loc.ScriptLocalization.tio_yes, () =>
            {
                if (mCurSelectedQuest != null)
                {
                    // Quests are failed by node name. The same name is then matched against the
                    // dynamic destination nodes below.
                    TIO.Quests.QuestAndDialogueLoader.Instance.FailQuest(mCurSelectedQuest.Quest.NodeName);

                    // Destination nodes for this quest are handled once the player picks yes.
                    // The index steps back after each DestroyNode so the next node is not
                    // skipped if the list shrinks.
                    for (int i = 0; i < WorldInfo.Instance.WorldMap.DynamicTravelDestinationNodes.Count; ++i)
                    {
                        DynamicTravelDestinationObj node = WorldInfo.Instance.WorldMap.DynamicTravelDestinationNodes[i];
                        if (node.QuestNodeName == mCurSelectedQuest.Quest.NodeName)
                        {
                            node.DestroyNode();
                            --i;
                            continue;
                        }
                    }
                }
                OnOpen();
                p.Shutdown();
            });
            p.AddCancelButton();
            p.Show();
        }
    }

    public void OnDestinationButtonClicked()
    {
        LocateQuestOnMap(mCurSelectedQuest);
    }

    /// <summary>
    /// Static so other screens can reuse it. It only moves the camera while the world map is
    /// active. Completed-but-active quests centre on their turn-in city. Quests with a location
    /// first search the children of the ActiveDungeons object for a matching DungeonLocation, then
    /// fall back to dynamic nodes with the quest's node name. Other quests check only the dynamic
    /// nodes. If nothing matches, the camera stays where it is.
    /// </summary>
    public static void LocateQuestOnMap(CachedQuest quest)
    {
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            if (quest.CurrentQuestState == QuestState.COMPLETE_BUT_STILL_ACTIVE)
            {
                CityDetails city;
                if (RealmSimManager.Instance.CitiesDictionary.TryGetValue(quest.TurnInLocation, out city))
                {
                    WorldInfo.Instance.WorldMap.SetCameraPos(city.stageObject.transform.position);
                }
            }
            else if (quest.HasLocation)
            {
                // The first dungeon destination with an equal location wins. Children without a
                // DungeonTravelDestinationObj are skipped.
                GameObject dungeonObj = GameObject.FindGameObjectWithTag("ActiveDungeons");
                bool found = false;
                for (int i = 0; i < dungeonObj.transform.childCount; ++i)
                {
                    var destination = dungeonObj.transform.GetChild(i).GetComponent<DungeonTravelDestinationObj>();
                    if (destination != null && destination.Location == quest.DungeonLocation)
                    {
                        found = true;
                        WorldInfo.Instance.WorldMap.SetCameraPos(destination.transform.position);
                        break;
                    }
                }
                if (!found)
                {
                    foreach (var node in WorldInfo.Instance.WorldMap.DynamicTravelDestinationNodes)
                    {
                        if (node.QuestNodeName == quest.Quest.NodeName)
                        {
                            found = true;
                            WorldInfo.Instance.WorldMap.SetCameraPos(node.transform.position);
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (var node in WorldInfo.Instance.WorldMap.DynamicTravelDestinationNodes)
                {
                    if (node.QuestNodeName == quest.Quest.NodeName)
                    {
                        WorldInfo.Instance.WorldMap.SetCameraPos(node.transform.position);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows a bounty in the detail pane and clears any quest selection. Bounties never show the
    /// destination button, but the abandon button is always shown for a non-null bounty. Passing
    /// null blanks every field and hides the info content.
    /// </summary>
    public void UpdateCurrentBounty(CachedBounty bounty)
    {
        mCurSelectedQuest = null;
        mCurSelectedBounty = bounty;

        for (int i = 0; i < ObjectiveList.Count; i++)
        {
            Destroy(ObjectiveList[i]);
        }

        RePositionQuests();

        if (mCurSelectedBounty != null)
        {
            mDestinationButton.gameObject.SetActive(false);
            string bountyDesc = mCurSelectedBounty.Description;
            // Appends the progress line before tag parsing, e.g. 3 out of 10 followed by the
            // target name, so the parsing also applies to it.
            bountyDesc += "\n" + mCurSelectedBounty.CurProgress + " out of " + mCurSelectedBounty.ProgressGoal + " " + mCurSelectedBounty.Bounty.targetName;
            bountyDesc = ScriptedSceneUiPanel.ParseText(bountyDesc);
            bountyDesc = Utility.ReplaceTagsInStringForDialogue(bountyDesc);
            mCurrentQuestText.SetText(bountyDesc);
            LocationAndExpirationText.SetText("Expires in " + Utility.TimeCostIcon + " " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", mCurSelectedBounty.DaysUntilExpiring.ToString()));
            DifficultyText.SetText(Utility.GetDifficultySkulls(mCurSelectedBounty.Difficulty, true), Utility.GetDifficultySkullTooltip(mCurSelectedBounty.Difficulty));
            DateAquired.SetText("Date acquired : " + Utility.GetDateString(mCurSelectedBounty.DayQuestReceived));
            // Only positive amounts are listed. For example, gold 50, renown 0 and reputation 5
            // produce the coin icon with 50, then the reputation icon with 5.
            string reward2 = "";
            if (mCurSelectedBounty.Rewards.goldReward > 0)
                reward2 += Utility.CoinAbbrev + " " + mCurSelectedBounty.Rewards.goldReward + " ";
            if (mCurSelectedBounty.Rewards.xpReward > 0)
                reward2 += Utility.RenownIcon + " " + mCurSelectedBounty.Rewards.xpReward + " ";
            if(mCurSelectedBounty.ReputationGainedOnQuest > 0)
                reward2 += Utility.ReputationIcon + " " + mCurSelectedBounty.ReputationGainedOnQuest;

            QuestName.SetText(bounty.Name);
            RewardText.SetText(reward2);

            QuestInfoContent.gameObject.SetActive(true);
            mAbandonButton.gameObject.SetActive(true);
        }
        else
        {
            QuestName.SetText("");
            RewardText.SetText("");
            mDestinationButton.gameObject.SetActive(false);
            mAbandonButton.gameObject.SetActive(false);
            mCurrentQuestText.SetText("");
            LocationAndExpirationText.SetText("");
            DifficultyText.SetText("", "");
            DateAquired.SetText("");
            QuestInfoContent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows a quest in the detail pane and clears any bounty selection. The description gets the
    /// quest notes after a blank line, then tag parsing, then a campaign timer line for campaign
    /// quests. Objective rows are rebuilt from the quest's objectives.
    /// </summary>
    public void UpdateCurrentQuest(CachedQuest curQuest)
    {
        mCurSelectedBounty = null;
        mCurSelectedQuest = curQuest;

        for (int i = 0; i < ObjectiveList.Count; i++)
        {
            Destroy(ObjectiveList[i]);
        }

        RePositionQuests();

        if (mCurSelectedQuest != null)
        {
            QuestName.SetText(ScriptedSceneUiPanel.ParseText(curQuest.Name, curQuest));
            mDestinationButton.gameObject.SetActive(true);
            mAbandonButton.gameObject.SetActive(true);
            string questDesc = mCurSelectedQuest.Description;

            if (mCurSelectedQuest.QuestNotes.Count > 0)
            {
                questDesc += "\n";
                for (int i = 0; i < mCurSelectedQuest.QuestNotes.Count; i++)
                {
                    questDesc += "\n" + mCurSelectedQuest.QuestNotes[i];
                }
            }
            questDesc = ScriptedSceneUiPanel.ParseText(questDesc, curQuest);
            questDesc = Utility.ReplaceTagsInStringForDialogue(questDesc);

            if(mCurSelectedQuest.Quest.NodeName.Contains("Quest.Campaign"))
            {
                if(SystemsManager.Instance.DifficultyOptions.CampaignTimerEnabled)
                {
                    // Converts remaining days to whole years at 120 days each. With 250 days left
                    // this gives 2.
                    int years = Mathf.FloorToInt(GuildManager.Instance.GetCampaignDaysRemaining() / 120);
                    questDesc += "\n\nCampaign expires in " + I2.Loc.LocalizationManager.GetTranslation("tio_YearsX", years.ToString());
                }
                else
                {
                    questDesc += "\n\nCampaign never expires.";
                }
            }

            mCurrentQuestText.SetText(questDesc);

            // Closed quests show Completed whatever their day count. A day count of -1 or above
            // 999999 is treated as no expiry.
            if (curQuest.CurrentQuestState == QuestState.CLOSED)
            {
                LocationAndExpirationText.SetText("Completed");
            }
            else if (curQuest.DaysUntilExpiring == -1 || curQuest.DaysUntilExpiring > 999999)
            {
                LocationAndExpirationText.SetText("Never expires");
            }
            else if (mCurSelectedQuest.Quest.NodeName.Contains("Quest.Campaign"))
            {
                LocationAndExpirationText.SetText("Campaign expires in " + Utility.TimeCostIcon + " " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", curQuest.DaysUntilExpiring.ToString()).ToLower());
            }
            else
            {
                LocationAndExpirationText.SetText(Utility.TimeCostIcon + " " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", curQuest.DaysUntilExpiring.ToString()));
            }

            DifficultyText.SetText(Utility.GetDifficultySkulls(curQuest.Difficulty, true), Utility.GetDifficultySkullTooltip(curQuest.Difficulty));

            DateAquired.SetText("Date acquired : " + Utility.GetDateString(curQuest.DayQuestReceived));

            string reward = "";
            if (curQuest.Rewards.goldReward > 0)
                reward += Utility.CoinAbbrev + " " + curQuest.Rewards.goldReward + " ";
            if (curQuest.Rewards.xpReward > 0)
                reward += Utility.RenownIcon + " " + curQuest.Rewards.xpReward + " ";
            if (curQuest.ReputationGainedOnQuest  > 0)
                reward += Utility.ReputationIcon + " " + curQuest.ReputationGainedOnQuest;
            RewardText.SetText(reward);

            // A fresh list replaces the old one after the earlier Destroy calls.
            ObjectiveList = new List<GameObject>();
            for (int i = 0; i < curQuest.Objectives.Count; i++)
            {
                GameObject obj = Instantiate(ObjectivesPrefab, Vector3.zero, Quaternion.identity);
                string objDesc = curQuest.Objectives[i].ShortDescription;
                objDesc = ScriptedSceneUiPanel.ParseText(objDesc, curQuest);
                objDesc = Utility.ReplaceTagsInStringForDialogue(objDesc);
                // Each row is marked complete only when its objective status is SUCCESS.
                obj.GetComponent<TextMeshProUGUI>().SetText((curQuest.Objectives[i].Status == QuestObjectiveStatus.SUCCESS ? Utility.ObjectiveComplete : Utility.ObjectiveIncomplete) + " " + objDesc);
                obj.transform.SetParent(QuestInfoContent, false);
                // Sibling index 1+i places the rows after the first child of QuestInfoContent, in
                // objective order.
                obj.transform.SetSiblingIndex(1+i);
                ObjectiveList.Add(obj);
            }

            // Overrides the unconditional true set above, so closed, tutorial, campaign and
            // legendary quests hide the abandon button.
            mAbandonButton.gameObject.SetActive(CanAbandonQuest());
            mDestinationButton.gameObject.SetActive(true);
            QuestInfoContent.gameObject.SetActive(true);
        }
        else
        {
            QuestName.SetText("");
            QuestInfoContent.gameObject.SetActive(false);
            mDestinationButton.gameObject.SetActive(false);
            mAbandonButton.gameObject.SetActive(false);
            DateAquired.SetText("");
            RewardText.SetText("");
            mDestinationButton.gameObject.SetActive(false);
            mAbandonButton.gameObject.SetActive(false);
            mCurrentQuestText.SetText("");
            LocationAndExpirationText.SetText("");
            DifficultyText.SetText("", "");
        }
    }

    List<QuestCategoryDropDown> mCategories = new List<QuestCategoryDropDown>();

    /// <summary>
    /// Rebuilds the category list from scratch, destroying any existing categories first. The
    /// categories are Campaign (node names containing Tutorial or Campaign, removed when empty),
    /// Open Contracts (every other active quest, always kept), Bounties (only when any exist) and
    /// Completed (finished quests). It then shows the panel, applies Newest ordering and schedules
    /// the default selection.
    /// </summary>
    public void OnOpen()
    {
        GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f);

        for (int i = 0; i < mCategories.Count; i++)
        {
            Destroy(mCategories[i].gameObject);
        }
        mCategories = new List<QuestCategoryDropDown>();

        GameObject obj = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/QuestLog/QuestCategoryDropDown.prefab"), Vector3.zero, Quaternion.identity);
        QuestCategoryDropDown cat = obj.GetComponent<QuestCategoryDropDown>();

        // At 250 days remaining this reads 2 years remaining. Below 120 days the years value is 0,
        // so the days form is used instead.
        int years = Mathf.FloorToInt(GuildManager.Instance.GetCampaignDaysRemaining() / 120);
        string yearsStr = Utility.TimeCostIcon + " " + I2.Loc.LocalizationManager.GetTranslation("tio_YearsX", years.ToString()).ToLowerInvariant() + " remaining";
        if(years <= 0)
        {
            yearsStr = Utility.TimeCostIcon + " " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", GuildManager.Instance.GetCampaignDaysRemaining().ToString()).ToLowerInvariant() + " remaining";
        }
        cat.QuestCategoryText = "Campaign";
        // Without the campaign timer the category keeps only its title, with no alternate text or
        // tooltip.
        if (SystemsManager.Instance.DifficultyOptions.CampaignTimerEnabled)
        {
            cat.QuestCategoryTextAlt = yearsStr;
            cat.QuestCategoryTextTooltip = "You have " + Utility.TimeCostIcon + " " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", GuildManager.Instance.GetCampaignDaysRemaining().ToString()).ToLowerInvariant() + " to complete the campaign";
        }
        obj.transform.SetParent(ContentTransform, false);

        var quests = GuildManager.Instance.GetAllActiveQuests();
        int count = 0;
        for(int i = 0; i < quests.Count; ++i)
        {
            if (quests[i].Quest.NodeName.Contains("Tutorial") || quests[i].Quest.NodeName.Contains("Campaign"))
            {
                ++count;
                cat.AddQuest(quests[i]);
            }
        }
        // An empty Campaign category is destroyed and never added to mCategories, so index 0 then
        // refers to Open Contracts.
        if (count == 0)
        {
            Destroy(obj);
        }
        else
        {
            mCategories.Add(cat);
        }

        obj = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/QuestLog/QuestCategoryDropDown.prefab"), Vector3.zero, Quaternion.identity);
        cat = obj.GetComponent<QuestCategoryDropDown>();
        cat.QuestCategoryText = "Open Contracts";
        obj.transform.SetParent(ContentTransform, false);

        quests = GuildManager.Instance.GetAllActiveQuests();
        count = 0;
        for (int i = 0; i < quests.Count; ++i)
        {
            if (!quests[i].Quest.NodeName.Contains("Tutorial") && !quests[i].Quest.NodeName.Contains("Campaign"))
            {
                ++count;
                cat.AddQuest(quests[i]);
            }
        }
        if (count == 0)
        {
            // When there are no open contracts, the category receives a simulated click with null
            // event data.
            cat.OnPointerClick(null);
        }
        mCategories.Add(cat);

        var bounties = GuildManager.Instance.ActiveBounties;
        if (bounties.Count > 0)
        {
            obj = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/QuestLog/QuestCategoryDropDown.prefab"), Vector3.zero, Quaternion.identity);
            cat = obj.GetComponent<QuestCategoryDropDown>();
            cat.QuestCategoryText = "Bounties";
            obj.transform.SetParent(ContentTransform, false);
            for (int i = 0; i < bounties.Count; ++i)
            {
                cat.AddBounty(bounties[i]);
            }
            if (bounties.Count == 0)
            {
                cat.OnPointerClick(null);
            }
            mCategories.Add(cat);
        }

        obj = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/QuestLog/QuestCategoryDropDown.prefab"), Vector3.zero, Quaternion.identity);
        cat = obj.GetComponent<QuestCategoryDropDown>();
        cat.QuestCategoryText = "Completed";
        obj.transform.SetParent(ContentTransform, false);
        quests = GuildManager.Instance.GetAllFinishedQuests();
        for (int i = 0; i < quests.Count; ++i)
        {
            // Finished quests whose node name contains Quest.DragateRuinsRoute are left out of
            // Completed.
            if (!quests[i].Quest.NodeName.Contains("Quest.DragateRuinsRoute"))
            {
                cat.AddQuest(quests[i]);
            }
        }

        // Completed always receives a simulated click, whatever its contents.
        cat.OnPointerClick(null);
        mCategories.Add(cat);

        RePositionQuests();

        GetComponent<CanvasGroup>().alpha = 1f;
        GetComponent<CanvasGroup>().interactable = true;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // Applies Newest to the first category. CurSort is not reset here, so the sort hint keeps
        // its last value.
        SetSortingMethod(QuestSorting.Newest);

        if (DefaultQuest == null)
        {
            var active = GuildManager.Instance.GetAllActiveQuests();
            if (active.Count > 0)
            {
                DefaultQuest = active[0];
            }
            else
            {
                var finished = GuildManager.Instance.GetAllFinishedQuests();
                if (finished.Count > 0)
                {
                    DefaultQuest = finished[0];
                }
            }
        }
        // The selection runs one frame later, after the categories created above exist for a
        // frame.
        StartCoroutine(_delaySetDefault());
    }

    /// <summary>
    /// Selects DefaultQuest, which may be null and then blanks the pane. It clears DefaultQuest so
    /// the next open chooses again unless a caller sets it.
    /// </summary>
    IEnumerator _delaySetDefault()
    {
        yield return null;
        UpdateCurrentQuest(DefaultQuest);
        DefaultQuest = null;
    }

    /// <summary>
    /// RemoveQuestsFromList runs on each category before its object is destroyed. Afterwards the
    /// panel is hidden and non-interactive again, as in Awake.
    /// </summary>
    public void OnClose()
    {
        for (int i = 0; i < mCategories.Count; i++)
        {
            mCategories[i].RemoveQuestsFromList();
            Destroy(mCategories[i].gameObject);
        }
        mCategories.Clear();

        GetComponent<CanvasGroup>().alpha = 0f;
        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void RePositionQuests()
    {
    }
}
