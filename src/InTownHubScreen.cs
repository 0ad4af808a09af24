/*
 * EnterCity must run before any button handler, since they all read City. It looks the city up,
 * makes it the guild's current city, shows its name, plays the enter trigger and refreshes the
 * counts. It then starts a coroutine that turns in, one after another, each active quest whose
 * turn-in location is this city. The tavern, merchant and infirmary buttons open one screen at a
 * time beside the hub; the contract and bounty buttons show popups.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class InTownHubScreen : InputHandlerBase
{
    public Animator CityAnimator;

    [SerializeField] private TextMeshProUGUI CityNameText;
    [SerializeField] private TextMeshProUGUI ContractsNotification;
    [SerializeField] private TextMeshProUGUI BountyNotification;
    [SerializeField] private GameObject TavernScreenPrefab;
    [SerializeField] private GameObject MerchantScreenPrefab;
    [SerializeField] private GameObject InfirmaryScreenPrefab;

    public CityDetails City { get; private set; }

    private GameObject mOpenScreen;

    public void EnterCity(string cityId)
    {
        City = RealmSimManager.Instance.GetCityDetails(cityId);
        GuildManager.Instance.ForceUpdateCurrentCity(City);
        CityNameText.SetText(City.CityNameDisplay);
        CityAnimator.SetTrigger("Enter");
        UpdateNotifications();
        StartCoroutine(_turnInQuests());
    }

    private IEnumerator _turnInQuests()
    {
        // The list is taken once at the start, so quests that become active during the turn-ins
        // are not handled in this pass.
        List<CachedQuest> quests = GuildManager.Instance.GetAllActiveQuests().Where(d => d.TurnInLocation == City.UniqueId).ToList();
        while (quests.Count > 0)
        {
            bool continueOn = false;
            // The callback sets the captured continueOn, and the loop below yields one frame at a
            // time until it is set, so each turn-in finishes before the next begins.
            GuildManager.Instance.TurnInQuest(quests[0], delegate () { continueOn = true; });
            while (!continueOn)
            {
                yield return null;
            }
            quests.RemoveAt(0);
        }
        UpdateNotifications();
    }

    public void UpdateNotifications()
    {
        if (City == null)
            return;
        ContractsNotification.SetText(City.NumQuestsAvailable.ToString());
        BountyNotification.SetText(City.BountyBoardNotices.Count.ToString());
    }

    public void RemoveQuest(Quest quest)
    {
        // Removes the quest from every location's list; lists that don't hold it are left
        // unchanged.
        foreach (List<Quest> quests in City.QuestByLoc.Values)
        {
            quests.Remove(quest);
        }
        UpdateNotifications();
    }

    /// <summary>
    /// Reactivates the hub after combat and replays the enter trigger without running EnterCity
    /// again, so no quests are turned in here.
    /// </summary>
    public void CombatFinished()
    {
        gameObject.SetActive(true);
        CityAnimator.SetTrigger("Enter");
        UpdateNotifications();
    }

    public void OnTavernButtonClicked()
    {
        OpenScreen(TavernScreenPrefab);
    }

    public void OnMerchantButtonClicked()
    {
        OpenScreen(MerchantScreenPrefab);
        // Runs after OpenScreen, so mOpenScreen is the new instance; the merchant prefab needs a
        // MerchantScreen component.
        mOpenScreen.GetComponent<MerchantScreen>().SetCity(City);
    }

    public void OnInfirmaryButtonClicked()
    {
        OpenScreen(InfirmaryScreenPrefab);
    }

    public void OnContractsButtonClicked()
    {
        List<Quest> quests = City.GetAllQuests();
        if (quests.Count == 0)
        {
            GenPop none = PopupManager.Instance.SpawnSimpleGenPop(City.CityNameDisplay, "There is no work on offer here right now.");
            none.AddCloseButton();
            none.Show();
            return;
        }
        GenPop pop = PopupManager.Instance.SpawnGenPop(City.CityNameDisplay + " Contracts", "", 808);
        foreach (Quest quest in quests)
        {
            GameObject questButton = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/City/QuestContractButton.prefab"));
            QuestContractButton button = questButton.GetComponent<QuestContractButton>();
            // Each button gets a cached quest, its giver location, this hub and the popup that
            // holds it.
            button.SetQuest(quest.CreateCachedQuest(), quest.QuestGiverLocation);
            button.Screen = this;
            button.Popup = pop;
            pop.AddCustomButton(questButton);
        }
        pop.Show();
    }

    public void OnBountyButtonClicked()
    {
        string text = City.BountyBoardNotices.Count == 0 ? "The bounty board is empty."
            : string.Join("\n", City.BountyBoardNotices.Select(b => b.Name));
        GenPop pop = PopupManager.Instance.SpawnSimpleGenPop(City.CityNameDisplay + " Bounty Board", text);
        pop.AddCloseButton();
        pop.Show();
    }

    private void OpenScreen(GameObject prefab)
    {
        if (mOpenScreen != null)
        {
            Destroy(mOpenScreen);
        }
        // New screens are created under the hub's parent, as siblings of the hub rather than
        // children.
        mOpenScreen = Instantiate(prefab, transform.parent);
    }
}
