/*
 * Builds the guild history screen. Awake writes the fixed stat labels and their values from
 * GuildManager.Instance once, along with the coin/roster/perk line and the renown meter. OnEnable
 * registers input handlers and rebuilds two scroll lists: history notes newest first with dividers
 * between them, and past and present members in striped rows. OnDisable clears both lists, so each
 * enable starts from empty content. Selecting a member row opens a popup with that character's
 * kills, damage and mission count. The Cancel input or the close button destroys the screen's
 * object.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuildHistoryScreen : BaseGuildManagementScreen
{
    [SerializeField] GameObject MemberItemPrefab;
    [SerializeField] GameObject ListItemPrefab;
    [SerializeField] GameObject DivPrefab;
    [SerializeField] ScrollRect AchievementsScrollRect;
    [SerializeField] ScrollRect MemberScrollRect;
    [SerializeField] TextMeshProUGUI Header;
    [SerializeField] TextMeshProUGUI CoinEarned0;
    [SerializeField] TextMeshProUGUI CoinEarned1;
    [SerializeField] TextMeshProUGUI MissionsCompleted0;
    [SerializeField] TextMeshProUGUI MissionsCompleted1;
    [SerializeField] TextMeshProUGUI BattlesFought0;
    [SerializeField] TextMeshProUGUI BattlesFought1;
    [SerializeField] TextMeshProUGUI EnemiesKilled0;
    [SerializeField] TextMeshProUGUI EnemiesKilled1;
    [SerializeField] TextMeshProUGUI DamageDealt0;
    [SerializeField] TextMeshProUGUI DamageDealt1;
    [SerializeField] TextMeshProUGUI DistanceTraveled0;
    [SerializeField] TextMeshProUGUI DistanceTraveled1;
    [SerializeField] TextMeshProUGUI TotalMembers0;
    [SerializeField] TextMeshProUGUI TotalMembers1;
    [SerializeField] TextMeshProUGUI CoinAndRosterSize;
    [SerializeField] TextMeshProUGUI Renown;
    [SerializeField] TextInput GuildNameInput;
    [SerializeField] TioMeter GuildXpMeter;

    /// <summary>
    /// Holds the last frame time at which the guild-name input had focus; Update refreshes it every
    /// frame while focus is held.
    /// </summary>
    private float inputFocusTime;

    public void Awake()
    {
        Header.SetText(I2.Loc.ScriptLocalization.tio_GuildHistoryHeader);
        Hints = new List<HintObject>();
        Hints.Add(new HintObject("Cancel", "Close"));


        CoinEarned0.SetText("Total Coin Earned " + Utility.CoinAbbrev);
        CoinEarned1.SetText(GuildManager.Instance.GoldReceivedAllTime.ToString());

        MissionsCompleted0.SetText("Missions Completed");
        MissionsCompleted1.SetText(GuildManager.Instance.GetAllFinishedQuests().Count.ToString());

        BattlesFought0.SetText("Battles Fought");
        BattlesFought1.SetText(GuildManager.Instance.GetTotalBattles().ToString());

        EnemiesKilled0.SetText("Enemies Killed");
        EnemiesKilled1.SetText(GuildManager.Instance.GetTotalEnemiesKilled().ToString());

        DamageDealt0.SetText("Damage Dealt");
        DamageDealt1.SetText(GuildManager.Instance.GetTotalDamageDealt().ToString());

        DistanceTraveled0.SetText("Distance Traveled");
        DistanceTraveled1.SetText(GuildManager.Instance.DistanceTraveled.ToString());

        TotalMembers0.SetText("Total Members");
        TotalMembers1.SetText(GuildManager.Instance.AllPastAndPresentGuildMembers.Count.ToString());

        CoinAndRosterSize.SetText(Utility.CoinAbbrev + " " + GuildManager.Instance.Gold.ToString("N0")+"    <sprite name=\"rosterSize\"> " + GuildManager.Instance.GetRoster().Count + "/" + GuildManager.Instance.MaxRosterSize+" <sprite name=\"companyPerks\">"+I2.Loc.LocalizationManager.GetTranslation("tio_PerkPointsAvailable_X",GuildManager.Instance.Upgrades.PerkPoints.ToString()));
        GuildNameInput.SetDisplayText(GuildManager.Instance.GuildName);

        Renown.SetText("<sprite name=\"renown\">" + GuildManager.Instance.Upgrades.RenownPoints);
        // RenownToNextLevel is the amount still needed, so progress is next minus remaining. For
        // example, 30 remaining of 100 shows "70/100" with a fill of 1 - 30/100 = 0.7.
        int currentLevelRenown = GuildManager.Instance.Upgrades.RenownToNextLevel;
        int nextLevelRenown = GuildManager.Instance.Upgrades.NextLevelRenown;
        GuildXpMeter.SetFillPercent((nextLevelRenown - currentLevelRenown).ToString() + "/" + nextLevelRenown.ToString(), 1 - ((float)currentLevelRenown / nextLevelRenown), "");
    }

    protected override void OnCloseButton()
    {       
        Destroy(gameObject);
    }

    public void Update()
    {
        if(GuildNameInput.HasFocus) { inputFocusTime = Time.time;}
    }

    public void OnNameUpdate()
    {
        // Only a name with at least one non-whitespace character is stored, and the untrimmed text
        // is what gets saved.
        string name = GuildNameInput.GetDisplayText();
        if(name.Trim().Length>0 && name.Trim().Length>0)
        {
            GuildManager.Instance.SetGuildName(name);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveVert", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Move", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Move Camera", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));


        HasSoloFocus = true;
        UpdateHints();
        TioInputManager.Instance.SetReticleVisible(true);

        BuildLists();
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame. The old children therefore still exist
    /// while BuildLists, in the same frame, adds the new ones.
    /// </summary>
    void DestroyLists()
    {
        foreach (Transform t in AchievementsScrollRect.content.transform)
        {
            Destroy(t.gameObject);
        }
        foreach (Transform t in MemberScrollRect.content.transform)
        {
            Destroy(t.gameObject);
        }

    }
    public void ItemSelected(Item item, bool equipItem)
    {
    }

    /// <summary>
    /// Count of history rows built by the last BuildLists. HandleInput also uses it to scale
    /// controller scrolling.
    /// </summary>
    int NumInList = 0;
    void BuildLists()
    {
        DestroyLists();
        NumInList = 0;

        // Notes are sorted by Date descending so the newest appears at the top.
        foreach (GuildHistoryNote historyNote in GuildManager.Instance.History.OrderByDescending(d => d.Date))
        {
             GuildMemberHistoryListItem item = Instantiate(ListItemPrefab, AchievementsScrollRect.content).GetComponent<GuildMemberHistoryListItem>();
            item.SetDetails(Utility.GetDateString(historyNote.Date),historyNote.Description);
            NumInList++;

            // A divider follows every note except the last. With 3 notes, dividers follow notes 1
            // and 2 only.
            if (NumInList< GuildManager.Instance.History.Count)
            {
                RectTransform div = Instantiate(DivPrefab, AchievementsScrollRect.content).GetComponent<RectTransform>();
                div.anchoredPosition = new Vector2(10, 0);
                div.sizeDelta = new Vector2(362,6);
            }
        }

        int rowIndex = 0;
        foreach (BaseClass character in GuildManager.Instance.AllPastAndPresentGuildMembers)
        {
            GuildHistoryMembeItem item = Instantiate(MemberItemPrefab, MemberScrollRect.content).GetComponent<GuildHistoryMembeItem>();
            item.SelectedCallback = _SelectedCharacter;
            item.SetInfo(character);
            // Even indexes get a background, so rows 0, 2 and 4 are shaded and the rows alternate.
            item.SetBGVisibility(rowIndex % 2 == 0);
            rowIndex += 1;
        }
    }

    /// <summary>
    /// Callback for member rows. It reads the row's Character and shows its stats in a popup that
    /// has only an OK button.
    /// </summary>
    protected void _SelectedCharacter(GridListItem element, PointerEventData eventData)
    {
        GuildHistoryMembeItem item = element.GetComponent<GuildHistoryMembeItem>();

        string message = "";
        message += "Kills : " + item.Character.TotalKills;
        message += "\nDamage Dealt : " + item.Character.TotalDamageDealt;
        message += "\nMissions Total :" + item.Character.NumMissions;

        GenPop newPop = PopupManager.Instance.SpawnGenPop(item.Character.ClassIcon + " " + item.Character.CharacterInfo.FirstLastName, message);
        newPop.AddOkButton();
        newPop.Show();
    }

    protected override void OnDisable()
    {
        DestroyLists();
        base.OnDisable();
    }

    bool HandleInput(string action, HandledInputObject inputValue)
    {
        bool retVal = false;

        switch (action)
        {
            case "Move Camera":
                if (inputValue.AsVector2.y != 0)
                {
                    // The stick value is clamped to [-1, 1] and divided by the history row count,
                    // so each frame's scroll step shrinks as the list grows. For example, full
                    // input with 10 rows adds 1/10 * 0.05 = 0.005 to the scrollbar value.
                    float y =   (Mathf.Max(-1, Mathf.Min(1, inputValue.AsVector2.y)));
                    y = y / NumInList * .05f;
                    AchievementsScrollRect.verticalScrollbar.value += y;
                    retVal = true;
                }
                break;
            case "Cancel":
                if (inputValue.AsBool)
                {
                    OnCloseButton();
                    // Returns at once after closing and reports the input as handled.
                    return true;
                }
                break;
        }

        return retVal;
    }
}
