/*
 * Fills a quest contract card with a quest's name, difficulty, rewards, intro text and location
 * details, and accepts the quest when the card is selected. SetQuest must run first because it
 * stores the quest that OnSelect later shows, removes and hands on. Accepting checks the contract
 * limit and starts the quest's intro event. A coroutine then waits for that event's panel to
 * appear before attaching the quest to it.
 */
using System.Collections;
using System.Linq;
using TIO.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class QuestContractButton : GridListItem
{
    [SerializeField]
    TextMeshProUGUI Name;

    [SerializeField]
    TextWithTooltip Difficulty;

    [SerializeField]
    TextMeshProUGUI Rewards;

    [SerializeField]
    TextMeshProUGUI Details;

    [SerializeField]
    TextMeshProUGUI Description;

    CachedQuest Quest;

    [SerializeField]
    GameObject HouseImage, CityImage, VanguardImage;

    /// <summary>
    /// Popup is shut down on acceptance. The quest is removed from Faction when it is set,
    /// otherwise from Screen.
    /// </summary>
    public GenPop              Popup;
    public InTownHubScreen     Screen;
    public WorldFactionDetails Faction;

    public void SetQuest(CachedQuest quest, QuestGiverLoc loc)
    {
        Quest = quest;
        Difficulty.SetText(Utility.GetDifficultySkulls(quest.Difficulty, false), Utility.GetDifficultySkullTooltip(quest.Difficulty));
        // All three giver icons are hidden first so a reused card never keeps an icon from a
        // previous quest; any location not listed below shows none.
        CityImage.SetActive(false);
        HouseImage.SetActive(false);
        VanguardImage.SetActive(false);

        switch (loc)
        {
            case QuestGiverLoc.Citizen:
                CityImage.SetActive(true);
                break;

            case QuestGiverLoc.Noble:
                HouseImage.SetActive(true);
                break;

            case QuestGiverLoc.Vanguard:
            case QuestGiverLoc.VanguardCity:
                VanguardImage.SetActive(true);
                break;
        }

        Name.SetText(ScriptedSceneUiPanel.ParseText(quest.Name, quest));

        Rewards.SetText(Utility.CoinAbbrev + quest.Rewards.goldReward + " " + Utility.RenownIcon +
                        quest.Rewards.xpReward);

        // The [creature] tag is replaced before ParseText runs, so the inserted descriptor is
        // parsed for tags along with the rest of the intro.
        var des = quest.Quest.QuestIntro.Replace("[creature]",
            CombatEncounterManager.Instance.GetCombatGroupnameDescriptor(quest
                                                                .EnemyCategoryGroup));
        des = ScriptedSceneUiPanel.ParseText(des, quest);
        des = Utility.ReplaceTagsInStringForDialogue(des);
        Description.SetText(des);

        var associated = "";

        var time = Utility.TimeCostIcon + Quest.DaysUntilExpiring;

        // A value of -1 or anything above 99999 shows no expiry, so the details line may be empty
        // or end in a trailing space.
        if (Quest.DaysUntilExpiring == -1 || Quest.DaysUntilExpiring > 99999)
        {
            time = "";
        }
        // A city takes precedence over a house; in either case the kingdom name and the time
        // follow.
        if (Quest.CityAssociatedWithQuest != null)
        {
            associated = Utility.ReputationIcon + Quest.CityAssociatedWithQuest.CityNameDisplay + " " + Utility.LocationIcon + Quest.KingdomAssociatedWithQuest.Name + " " + time;
        }
        else if (Quest.HouseAssociatedWithQuest != null)
        {
            associated = Utility.ReputationIcon + Quest.HouseAssociatedWithQuest.HouseNameDisplay + " " + Utility.LocationIcon + Quest.KingdomAssociatedWithQuest.Name + " " + time;
        }
        else
        {
            associated = time;
        }

        Details.SetText(associated);
    }

    public override void OnSelect(PointerEventData eventData)
    {
        Debug.Log("QuestContractButton:OnSelect");

        base.OnSelect(eventData);

        // Campaign and legendary quests, recognised by their node name, don't count toward the
        // contract limit.
        var contracts = GuildManager.Instance.GetAllActiveQuests()
                                    .ToList()
                                    .FindAll(d => !d.Quest.NodeName.Contains("Campaign") && !d.Quest.NodeName.Contains("LegendaryQuest"));

        // With a limit of 3 and 3 counted contracts the popup appears and nothing else happens.
        if (contracts.Count >= GuildManager.Instance.Upgrades.GetTotalContractsWeCanTakeOn())
        {
            var p = PopupManager.Instance.SpawnSimpleGenPop("Too Many Contracts",
                "You have the maximum number of contracts you can accept at this time. Cancel a contract or complete one first.", true);

            p.AddOkButton();
            p.Show();
            return;
        }

        ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(Quest.Quest.IntroEvent);
        StartCoroutine(_setupQuest());
        Popup.Shutdown();

        if (Faction != null)
        {
            Faction.RemoveQuest(Quest.Quest);
        }
        else
        {
            Screen.RemoveQuest(Quest.Quest);
        }

    }

    private IEnumerator _setupQuest()
    {
        // Polls once per frame until the intro event's panel exists, then attaches the quest to
        // it.
        while (QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() == null)
        {
            yield return null;
        }

        QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel().AssociatedQuest = Quest;
    }
}
