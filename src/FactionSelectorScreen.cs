/*
 * Reputation screen that lists ruling houses, cities or world factions as FactionRowItem rows,
 * rebuilding the scroll list whenever the filter tab or sort mode changes. Tab inputs step between
 * the three filters, the Sort input cycles the modes allowed for the current filter, and the
 * focused row drives the description text. Clicking a row toggles its selection and, through
 * SelectCallback, reports the chosen row (and in two-pick mode the previous one) to the guild
 * council screen. Rows exist only while the screen is enabled: OnEnable builds them and OnDisable
 * destroys them.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;


public class FactionSelectorScreen : InputHandlerBase
{
    [SerializeField] private TioScrollRect Tsr;
    [SerializeField] private GameObject ListItemPrefab;
    [SerializeField] private TextMeshProUGUI Header;
    [SerializeField] private UiHintObject TopHint;
    [SerializeField] protected TioTabs Tabs;
    [SerializeField] TextMeshProUGUI Description;
    public GuildManagementCouncil Screen;
    private FactionRowItem CurItem;

    // sorting
    public RepFilter CurFilter;
    /// <summary>
    /// Index of the sort mode; valid ranges are 0-3 for houses, 0-2 for cities and 0-1 for
    /// factions, with 0 and 1 meaning high and low reputation first.
    /// </summary>
    private int CurSort;
    /// <summary>
    /// When set, the player picks two rows and the council is told only once a second, different
    /// row is selected.
    /// </summary>
    public bool Pick2;

    private FactionRowItem PrevSelection;
    private FactionRowItem CurSelection;

    public void HideTabs()
    {
        // Once the tabs object is destroyed, Unity compares Tabs equal to null, so the Tabs checks
        // below skip tab highlighting and tab switching.
        Destroy(Tabs.gameObject);
    }

    public void Awake()
    {
        Header.SetText(ScriptLocalization.tio_GuildReputationHeader);
        // Makes the description follow the focused row as the player navigates.
        Tsr.FocusChangeCallback = UpdateDescription;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Sort", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("NextTab", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("PrevTab", HandleInput, this));

        HasSoloFocus = true;
        TioInputManager.Instance.SetReticleVisible(true);

        BuildList();
        // A change of 0 only refreshes the hint text for the current sort.
        UpdateSortHint(0);
        if (Tabs != null)
        {
            Tabs.SetTabSelected(0);
        }

        Hints = new List<HintObject>();
        Hints.Add(new HintObject("MoveAlt", "Navigate"));
        Hints.Add(new HintObject("Sort", "Sort"));
        Hints.Add(new HintObject("Cancel", "Close"));

        UpdateHints();
    }

    public void SelectCallback(GridListItem item, PointerEventData eventData)
    {
        // Every click flips the row's selection first; the rest of the method reacts to the new
        // state.
        item.GetComponent<FactionRowItem>().IsSelected = !item.GetComponent<FactionRowItem>().IsSelected;
        var setGuildTask = true;
        if (Pick2)
        {
            // In two-pick mode the first pick, or clicking the current pick again, does not notify
            // the council. Example: click A, then B; the first click only stores A, the second
            // notifies with (B, A).
            if (CurSelection == null || CurSelection == item.GetComponent<FactionRowItem>())
            {
                setGuildTask = false;
            }
        }
        if (!item.GetComponent<FactionRowItem>().IsSelected)
        {
            // Deselecting clears the current pick but leaves PrevSelection unchanged, and nothing
            // is reported.
            CurSelection = null;
            setGuildTask = false;
            return;
        }

        PrevSelection = CurSelection;
        CurSelection = item.GetComponent<FactionRowItem>();
        if (setGuildTask)
        {
            // Outside two-pick mode the first click reports (row, null), since there was no
            // earlier pick.
            Screen.FactionSelectedForTask(CurSelection, PrevSelection);
        }
    }

    private void UpdateSortHint(int change)
    {
        // Advances and wraps at the mode count for the filter. Example with houses: 3 + 1 = 4,
        // which wraps to 0 and shows High Rep.
        CurSort += change;
        switch (CurFilter)
        {
            case RepFilter.Houses:
                if (CurSort >= 4)
                {
                    CurSort = 0;
                }
                break;
            case RepFilter.Cities:
                if (CurSort >= 3)
                {
                    CurSort = 0;
                }
                break;
            case RepFilter.Factions:
                if (CurSort >= 2)
                {
                    CurSort = 0;
                }
                break;
        }

        // Modes 0 and 1 share labels across all filters; higher modes have filter-specific labels
        // below.
        if (CurSort == 0)
        {
            TopHint.SetHint("Sort", "  Sort: High Rep");
            return;
        }
        if (CurSort == 1)
        {
            TopHint.SetHint("Sort", "  Sort: Low Rep");
            return;
        }
        switch (CurFilter)
        {
            case RepFilter.Houses:
                if (CurSort == 2)
                {
                    TopHint.SetHint("Sort", "  Sort: Major Houses Only");
                    return;
                }
                if (CurSort == 3)
                {
                    TopHint.SetHint("Sort", "  Sort: Kingdom Rulers");
                    return;
                }
                break;
            case RepFilter.Cities:
                if (CurSort == 2)
                {
                    TopHint.SetHint("Sort", "  Sort: Capitals Only");
                    return;
                }
                break;
        }
    }

    public void ShowCities()
    {
        // Each tab switch resets the sort to high reputation first and resets the description, to
        // the two-pick instructions when Pick2 is on and otherwise to empty.
        CurSort = 0;
        CurFilter = RepFilter.Cities;
        BuildList();
        UpdateDescription(null);
        if (Tabs != null)
        {
            // Tab indices are 0 houses, 1 cities, 2 factions.
            Tabs.SetTabSelected(1);
        }
    }

    public void ShowHouses()
    {
        CurSort = 0;
        CurFilter = RepFilter.Houses;
        BuildList();
        UpdateDescription(null);
        if (Tabs != null)
        {
            Tabs.SetTabSelected(0);
        }
    }

    public void ShowFactions()
    {
        CurSort = 0;
        CurFilter = RepFilter.Factions;
        BuildList();
        UpdateDescription(null);
        if (Tabs != null)
        {
            Tabs.SetTabSelected(2);
        }
    }

    public void UpdateDescription(GridListItem listItem)
    {
        var msg = "";
        if (Pick2)
        {
            // In two-pick mode the instructions replace any per-row text, whichever row is
            // focused.
            msg += "\n\nSelect 2 Houses to send your spies. They will spread rumors and try to pit their leaders against each other.";
        }
        else if (listItem != null)
        {
            var item = listItem as FactionRowItem;
            // Factions get no emissary text, so with that filter the description stays empty.
            switch (CurFilter)
            {
                case RepFilter.Houses:
                    // The day count comes from the council's emissary for the row's house; the
                    // city branch below does the same per city.
                    msg += "\n\nIt will take " + GuildManager.Instance.GuildCouncil.Emissary.GetDaysToWorkWithHouse(item.House) + " days for your emissary to improve relations with " + item.House.HouseNameDisplay + ".";
                    break;
                case RepFilter.Cities:
                    msg += "\n\nIt will take " + GuildManager.Instance.GuildCouncil.Emissary.GetDaysToWorkWithCity(item.City) + " days for your emissary to improve relations with " + item.City.CityNameDisplay + ".";
                    break;
            }
        }
        Description.SetText(msg);
    }

    private void BuildList()
    {
        // A vertical scrollbar value of 1 is the top, so each rebuild starts scrolled to the first
        // row.
        Tsr.verticalScrollbar.value = 1;
        foreach (Transform child in Tsr.content.transform)
        {
            // Destroy is deferred to the end of the frame, so the old rows are still children
            // while the new ones are added.
            Destroy(child.gameObject);
        }

        switch (CurFilter)
        {
            case RepFilter.Houses:
                var houses = SimHouseDataManager.Instance.GetActiveHouses().ToList();
                switch (CurSort)
                {
                    case 0:
                        houses = houses.OrderByDescending(s => s.GuildReputation.Reputation).ToList();
                        break;
                    case 1:
                        houses = houses.OrderBy(s => s.GuildReputation.Reputation).ToList();
                        break;
                    case 2:

                        // Mode 2 keeps only houses with a seat and sorts them by name instead of
                        // reputation; mode 3 further keeps only houses that are the liege of their
                        // seat's kingdom.
                        houses = houses.FindAll(s => s.Seat != null).OrderBy(s => s.HouseNameDisplay).ToList();
                        break;
                    case 3:
                        houses = houses.FindAll(s => s.Seat != null && s.Seat.kingdom.Liege == s).OrderBy(s => s.HouseNameDisplay).ToList();
                        break;
                }
                for (var i = 0; i < houses.Count; i++)
                {
                    var row = Instantiate(ListItemPrefab, Tsr.content);
                    // Child 0 is shown on even rows (0, 2, 4...) and hidden on odd ones, so rows
                    // alternate.
                    row.transform.GetChild(0).gameObject.SetActive(i % 2 == 0);
                    row.GetComponent<FactionRowItem>().SelectedCallback = SelectCallback;
                    row.GetComponent<FactionRowItem>().SetHouse(houses[i]);
                }
                break;
            case RepFilter.Cities:
                var citydataList = RealmSimManager.Instance.GetCities().ToList();
                switch (CurSort)
                {
                    case 0:
                        citydataList = citydataList.OrderByDescending(s => s.CitizenReputationOfGuild.Reputation).ToList();
                        break;
                    case 1:
                        citydataList = citydataList.OrderBy(s => s.CitizenReputationOfGuild.Reputation).ToList();
                        break;
                    case 2:
                        // Capitals are cities that are their own kingdom's capital, listed by
                        // name.
                        citydataList = citydataList.FindAll(s => s.kingdom.Capital == s).OrderBy(s => s.CityNameDisplay).ToList();
                        break;
                }
                for (var i = 0; i < citydataList.Count; i++)
                {
                    var row = Instantiate(ListItemPrefab, Tsr.content);
                    row.transform.GetChild(0).gameObject.SetActive(i % 2 == 0);
                    row.GetComponent<FactionRowItem>().SetCity(citydataList[i]);
                    row.GetComponent<FactionRowItem>().SelectedCallback = SelectCallback;
                }
                break;
            case RepFilter.Factions:
                var factions = DynamicDataManager.Instance.WorldFactions.Values.ToList();
                // Factions have only the two reputation orders.
                switch (CurSort)
                {
                    case 0:
                        factions = factions.OrderByDescending(s => s.ReputationWithGuild.Reputation).ToList();
                        break;
                    case 1:
                        factions = factions.OrderBy(s => s.ReputationWithGuild.Reputation).ToList();
                        break;
                }

                for (var i = 0; i < factions.Count; i++)
                {
                    var row = Instantiate(ListItemPrefab, Tsr.content);
                    row.transform.GetChild(0).gameObject.SetActive(i % 2 == 0);
                    row.GetComponent<FactionRowItem>().SelectedCallback = SelectCallback;
                    row.GetComponent<FactionRowItem>().SetFaction(factions[i]);
                }
                break;
        }
    }

    protected override void OnDisable()
    {
        // Rows are discarded on disable; OnEnable rebuilds them from current data.
        foreach (Transform child in Tsr.content.transform)
        {
            Destroy(child.gameObject);
        }
        base.OnDisable();
    }

    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        // The scroll rect gets the action first; if it consumed it nothing else runs. The method
        // returns false in every case.
        if (Tsr.HandleInput(action, inputValue)) return false;

        switch (action)
        {
            case "Sort":
                if (inputValue.AsBool)
                {
                    UpdateSortHint(1);
                    // Sorting rebuilds the list right away with the new mode.
                    BuildList();
                }
                break;
            case "Confirm":
                if (inputValue.AsBool)
                {
                    Tsr.SelectItem();
                }
                break;
            case "Cancel":
                if (inputValue.AsBool)
                {
                    // Cancel asks the council screen to close this one rather than closing itself.
                    Screen.ForceCloseFactionScreen();
                }
                break;
            case "PrevTab":
                if (inputValue.AsBool && Tabs != null)
                {
                    // Tabs step Houses, Cities, Factions with no wrap: PrevTab on Houses and
                    // NextTab on Factions do nothing.
                    if (CurFilter == RepFilter.Cities)
                    {
                        ShowHouses();
                        Tsr.FocusBasedOnPosition(Vector2.zero);
                        return false;
                    }
                    if (CurFilter == RepFilter.Factions)
                    {
                        ShowCities();
                        Tsr.FocusBasedOnPosition(Vector2.zero);
                        return false;
                    }
                }
                break;
            case "NextTab":
                if (inputValue.AsBool && Tabs != null)
                {
                    if (CurFilter == RepFilter.Houses)
                    {
                        ShowCities();
                        Tsr.FocusBasedOnPosition(Vector2.zero);
                        return false;
                    }
                    if (CurFilter == RepFilter.Cities)
                    {
                        ShowFactions();
                        Tsr.FocusBasedOnPosition(Vector2.zero);
                        return false;
                    }
                }
                break;
        }

        return false;
    }
}
