/*
 * Shows the guild's reputation with world factions, active ruling houses and cities in three
 * scrolling lists, each rebuilt from one row prefab and ordered by the current sort mode. On
 * enable the screen registers its Sort and Cancel inputs, builds the lists, writes the sort label
 * and sets the hint bar. Each Sort press moves the mode forward through UpdateSortHint and then
 * runs BuildList again, so the label and the lists show the same mode. Cancel or the close button
 * ends in OnCloseButton, which destroys the screen's object.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class GuildReputationScreen : InputHandlerBase
{

    [SerializeField]
    private TioScrollRect CityRepList;
    [SerializeField]
    private TioScrollRect HouseRepList;
    [SerializeField]
    private TioScrollRect FactionRepList;
    [SerializeField]
    private GameObject ListItemPrefab;

    [SerializeField]
    private TextMeshProUGUI Header;
    [SerializeField]
    private UiHintObject TopHint;

    /// <summary>
    /// Sort mode: 0 lists the highest reputation first and 1 the lowest first. UpdateSortHint keeps
    /// it inside that range.
    /// </summary>
    private int CurSort;

    #region Setup
    public void Awake()
    {
        Header.SetText(I2.Loc.ScriptLocalization.tio_GuildReputationHeader);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Both actions are routed to HandleInput, and the returned registrations are added to the
        // inherited Inputs list.
        Inputs.Add(TioInputManager.Instance.RegisterInput("Sort", new TioInputManager.InputHandler(HandleInput), this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", new TioInputManager.InputHandler(HandleInput), this));

        HasSoloFocus = true;
        TioInputManager.Instance.SetReticleVisible(true);

        BuildList();
        // A change of 0 leaves CurSort as it is and only writes the label for the mode BuildList
        // just used.
        UpdateSortHint(0);

        Hints = new List<HintObject>();
        Hints.Add(new HintObject("MoveAlt", "Navigate"));
        Hints.Add(new HintObject("Sort", "Sort"));
        Hints.Add(new HintObject("Cancel", "Close"));
        UpdateHints();
    }

    public override void SelectItem(GridListItem item)
    {
        // Rows on this screen have no selection action, so the selected item is ignored.
        return;
    }

    public void CloseButtonPress()
    {
        OnCloseButton();
    }

    protected override void OnCloseButton()
    {
        base.OnCloseButton();
        // Runs after the base close handling, so the screen is removed rather than hidden.
        Destroy(gameObject);
    }

    #endregion

    #region Get List 

    private void UpdateSortHint(int change)
    {
        // Wraps across the two modes. From 1, a change of +1 gives 2, which becomes 0. From 0, a
        // change of -1 gives -1, which becomes 1.
        CurSort += change;
        if(CurSort < 0)
        {
            CurSort = 1;
        }else if(CurSort > 1)
        {
            CurSort = 0;
        }

        if(CurSort == 0)
        {
            TopHint.SetHint("Sort", "  Sort: High Rep");
        }else if(CurSort == 1)
        {
            TopHint.SetHint("Sort", "  Sort: Low Rep");
        }
    }

    private void BuildList()
    {
        // Each list is scrolled to the top (value 1 on a vertical scrollbar) and its old rows are
        // destroyed before new ones are added. Unity's Destroy takes effect at the end of the
        // frame, so the old children stay briefly next to the new ones.
        CityRepList.verticalScrollbar.value = 1;
        foreach (Transform item in CityRepList.content.transform)
        {
            Destroy(item.gameObject);
        }

        HouseRepList.verticalScrollbar.value = 1;
        foreach (Transform item in HouseRepList.content.transform)
        {
            Destroy(item.gameObject);
        }

        FactionRepList.verticalScrollbar.value = 1;
        foreach (Transform item in FactionRepList.content.transform)
        {
            Destroy(item.gameObject);
        }

        

        // Factions are taken from the values of the WorldFactions dictionary and sorted by their
        // reputation with the guild. Any other mode keeps the dictionary's enumeration order.
        List<WorldFactionDetails> factions = DynamicDataManager.Instance.WorldFactions.Values.ToList();
        switch (CurSort)
        {
            case 0:
                factions = factions.OrderByDescending(s => s.ReputationWithGuild.Reputation).ToList();
                break;
            case 1:
                factions = factions.OrderBy(s => s.ReputationWithGuild.Reputation).ToList();
                break;
            default:
                break;
        }
        for (int i = 0; i < factions.Count; i++)
        {
            GameObject thisObj = Instantiate(ListItemPrefab, FactionRepList.content.transform);
            // Child 0 of each row is active only on even indices, so it alternates on and off down
            // the list: rows 0, 2 and 4 show it, rows 1 and 3 do not.
            thisObj.transform.GetChild(0).gameObject.SetActive(i % 2 == 0);
            thisObj.GetComponent<ReputationGridListItem>().SetFaction(factions[i]);
        }

        // Active houses are sorted the same way, using the Reputation value of their
        // GuildReputation.
        List<SimRulingHouse> houses = SimHouseDataManager.Instance.GetActiveHouses().ToList();
        switch (CurSort)
        {
            case 0:
                houses = houses.OrderByDescending(s => s.GuildReputation.Reputation).ToList();
                break;
            case 1:
                houses = houses.OrderBy(s => s.GuildReputation.Reputation).ToList();
                break;
            case 2:
                houses = houses.FindAll(s=>s.Seat!= null).OrderBy(s=>s.HouseNameDisplay).ToList();
                break;
            case 3:
                houses = houses.FindAll(s => s.Seat.kingdom.Liege == s).OrderBy(s => s.HouseNameDisplay).ToList();
                break;
            default:
                break;
        }
        for (int i = 0; i < houses.Count; i++)
        {
            GameObject thisObj = Instantiate(ListItemPrefab, HouseRepList.content.transform);
            thisObj.transform.GetChild(0).gameObject.SetActive(i % 2 == 0);
            thisObj.GetComponent<ReputationGridListItem>().SetHouse(houses[i]);
        }

        // Cities are sorted by the Reputation value of CitizenReputationOfGuild, and their rows
        // fill CityRepList.
        List<CityDetails> cities = RealmSimManager.Instance.GetCities().ToList();
        switch (CurSort)
        {
            case 0:
                cities = cities.OrderByDescending(s => s.CitizenReputationOfGuild.Reputation).ToList();
                break;
            case 1:
                cities = cities.OrderBy(s => s.CitizenReputationOfGuild.Reputation).ToList();
                break;
            case 2:
                cities = cities.FindAll(s => s.kingdom.Capital == s).OrderBy(s => s.CityNameDisplay).ToList();
                break;
            default:
                break;
        }
        for (int i = 0; i < cities.Count; i++)
        {
            GameObject thisObj = Instantiate(ListItemPrefab, CityRepList.content.transform);
            thisObj.transform.GetChild(0).gameObject.SetActive(i % 2 == 0);
            thisObj.GetComponent<ReputationGridListItem>().SetCity(cities[i]);
        }
    }

    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        switch (action)
        {
            case "Sort":
                // Acts only when the input reads as true, so other events for the action leave the
                // mode unchanged.
                if (inputValue.AsBool)
                {
                    // The mode moves forward before the rebuild, so the new lists use the mode the
                    // label now names.
                    UpdateSortHint(1);
                    BuildList();
                }
                break;
            case "Cancel":
                if (inputValue.AsBool)
                {
                    CloseButtonPress();
                }
                break;
            default:
                break;
        }
        // Returns false for every action, whether or not it acted on it.
        return false;
    }

    #endregion
}
