/*
 * Fills the town overview popup for a city: ruler, religion, culture, exports, classes that can be
 * recruited, reputation meters and icons for active regional events. SetCityId is the main entry
 * point and drives everything from the simulated city data. SetFactionId fills the same fields
 * from faction data and uses "-" placeholders for most of them. The city id stored by either call
 * is used later by the enter and port buttons and by the event icon lookup. While enabled, the
 * popup takes solo input focus and closes on Cancel.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem;

public class TownHubScreen : InputHandlerBase
{
    public Image CityImage;
    public Image HouseFlag;
    public Image HouseFlagSmall;

    /// <summary>
    /// Set by SetCityId or SetFactionId. It is read by UpdateEventIcons, by entering the city and
    /// by the port view, so one of those two setters must run first.
    /// </summary>
    string CityId;

    public TextMeshProUGUI CityNameText;
    public TextMeshProUGUI KingdomText;
    public TextMeshProUGUI HistoryText;
    public TextMeshProUGUI EventIcons;
    public GameObject HistoryContainer;

    [SerializeField] LinkText EventIconsLinkText;

    public LabelAndValueButton Status;
    public LabelAndValueButton RulingHouse;
    public LabelAndValueButton Ruler;
    public LabelAndValueButton Location;
    public LabelAndValueButton Religion;
    public LabelAndValueButton Culture;
    public LabelAndValueButton MainExport;
    public LabelAndValueButton KnownFor;
    public LabelAndValueButton CommonClasses;

    [SerializeField] TioMeter HouseMeter;
    [SerializeField] TioMeter CitizenMeter;
    public Button EnterCityButton;
    public Button CloseButton;
    public Button PortButton;
    public Button DetailsButton;
    public Button CityDefenseButton;

    public PortView PortView;

    public WorldMapCanvasUi WorldMapReference;

    private void Awake()
    {
        HistoryText.SetText("Some text detailing this history of this place (data needs to be filled out in json and dynamic data appended to the end of it)");
        Status.SetLabel(ScriptLocalization.tio_Status);
        RulingHouse.SetLabel(ScriptLocalization.tio_RulingHouse);
        Ruler.SetLabel(ScriptLocalization.tio_RulerPerson);
        Location.SetLabel(ScriptLocalization.tio_Location);
        Religion.SetLabel(ScriptLocalization.tio_Religion);
        Culture.SetLabel(ScriptLocalization.tio_Culture);
        MainExport.SetLabel(ScriptLocalization.tio_MainExport);
        KnownFor.SetLabel(ScriptLocalization.tio_KnownFor);
        CommonClasses.SetLabel(ScriptLocalization.tio_CommonClasses);

        DetailsButton.GetComponentInChildren<TextMeshProUGUI>().SetText("History");
        // The world map canvas is looked up by tag once here and used later to enter the city.
        WorldMapReference = GameObject.FindGameObjectWithTag("WorldMapCanvas").GetComponent<WorldMapCanvasUi>();
    }
    
    /// <summary>
    /// Builds one TextMeshPro link plus sprite for each active regional event at this city that has
    /// an icon. The event descriptions are added to the link text component in the same order as
    /// the links.
    /// </summary>
    public void UpdateEventIcons()
    {
        List<RegionalWorldEvent> test = new List<RegionalWorldEvent>();
        string eventIconsString = "";
        EventIconsLinkText.OverrideLinkedText = new List<string>();

        // When the city has no entry, TryGetValue leaves the list null, and the guarded block
        // below does not run.
        if(WorldInfo.Instance.ActiveRegionalWorldEvents.TryGetValue(CityId, out test))
        {
            foreach(var e in test)
            {
                if(e.EventData.EventIcon != "")
                {                    
                    eventIconsString += "<link=\"Event\"><sprite name=\"" + e.EventData.EventIcon + "\">" + "</link>";
                    eventIconsString += " ";
                    EventIconsLinkText.OverrideLinkedText.Add(e.EventData.Description);
                }
            }
        }

        if (EventIcons != null && test != null)
        {
            // The icon text only receives pointer hits when there is at least one event, and its
            // width grows by 55 units for each event in the list.
            EventIcons.raycastTarget = test != null && test.Count > 0;
            EventIcons.rectTransform.sizeDelta = new Vector2(55 * test.Count, EventIcons.rectTransform.sizeDelta.y);
            EventIcons.SetText(eventIconsString);
        }               
    }

    /// <summary>
    /// Switches between the history panel and the info panel and relabels the button with the name
    /// of the panel it will show next.
    /// </summary>
    public void OnHistoryButton()
    {
        if (HistoryContainer.activeInHierarchy)
        {
            HistoryContainer.SetActive(false);
            DetailsButton.GetComponentInChildren<TextMeshProUGUI>().SetText("History");
        }
        else
        {
            HistoryContainer.SetActive(true);
            DetailsButton.GetComponentInChildren<TextMeshProUGUI>().SetText("Info");
        }
    }

    public void OnClosePressed()
    {
        Destroy(this.gameObject);
    }

    public void OnEnterCityButtonClicked()
    {
        WorldMapReference.EnterCity(CityId);
    }

    /// <summary>
    /// Treats the argument as both the faction key and the city id. Most fields get "-"
    /// placeholders and the status is always shown as peaceful.
    /// </summary>
    public void SetFactionId(string faction)
    {
        CityId = faction;
        // Dictionary indexing throws when the faction id is not present.
        WorldFactionDetails Faction = DynamicDataManager.Instance.WorldFactions[faction];

        CityNameText.SetText(Faction.DisplayName);
        KingdomText.SetText(Faction.Kingdom.Name);

        // Always uses the first entry of the city art list.
        CityImage.overrideSprite = DynamicDataManager.Instance.CityArtList[0].Art;

        Status.SetValue(ScriptLocalization.tio_StatusPeaceful);
        RulingHouse.SetValue("-");
        Ruler.SetValue("-");
        Location.SetValue(Faction.Kingdom.Name);
        Religion.SetValue("-");
        Culture.SetValue("-");

        MainExport.SetValue("-");
        KnownFor.SetValue("-");
        CommonClasses.SetValue("-");

        EnterCityButton.GetComponentInChildren<TextMeshProUGUI>().SetText("Enter");
    }

    /// <summary>
    /// Registers the Cancel action and takes solo focus so that input goes to this popup while it
    /// is open.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        HasSoloFocus = true;

        

    }

    public virtual bool HandleInput(string action, HandledInputObject inputValue)
    {
        if (action == "Cancel" && inputValue.AsBool)
        {
            OnClosePressed();
            return true;
        }

        return false;
    }

    /// <summary>
    /// During shutdown, both the close sound and base.OnDisable are skipped.
    /// </summary>
    protected override void OnDisable()
    {
        if (!Boot.IsShuttingDown)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.ClosePopup);
            base.OnDisable();
        }
    }

    public void OnStartCityDefense()
    {
    }

    /// <summary>
    /// Also makes this city the guild's current city before anything is displayed. allowEntry=false
    /// turns the popup into a view-only panel.
    /// </summary>
    public void SetCityId(string city, bool allowEntry)
    {
        CityId = city;
        CityDetails myCity = RealmSimManager.Instance.GetCityDetails(city);
        GuildManager.Instance.ForceUpdateCurrentCity(myCity);

        HouseFlag.overrideSprite = myCity.GetHouseFlagImage();
        HouseFlagSmall.overrideSprite = myCity.GetHouseFlagImage();

        CityNameText.SetText(myCity.CityNameDisplayWithIcons);
        KingdomText.SetText(myCity.kingdom.Name);

        CityImage.overrideSprite = DynamicDataManager.Instance.CityArtList[0].Art;

        HistoryText.SetText(myCity.CodexData);
      
        // Joins the recruitable class names with commas; "-" is kept only when the list is empty.
        // Example: two entries become "ClassA, ClassB", with no leading separator because of the
        // first flag.
        List<string> temp = new List<string>(DynamicDataManager.Instance.CityData[myCity.UniqueId].CommonClassToRecruit);
        string recruitableClasses = "-";
        bool first = true;
        foreach (string c in temp)
        {
            if (first)
            {
                recruitableClasses = "";
                first = false;
            }
            else
            {
                recruitableClasses += ", ";
            }
            recruitableClasses += Utility.CharacterClassNameFromType(c);
        }
        CommonClasses.SetValue(recruitableClasses);

        List<string> gear = new List<string>(DynamicDataManager.Instance.CityData[myCity.UniqueId].KnownForGear);
        string knownFor = "-";
        first = true;
        foreach (string g in gear)
        {
            // Entries equal to "twoHandedSword" are left out. If every entry is skipped, the value
            // stays "-".
            if (g != "twoHandedSword")
            {
                if (first)
                {
                    knownFor = "";
                    first = false;
                }
                else
                {
                    knownFor += ", ";
                }
                knownFor += Utility.ItemClassificationFromType(g);
            } 
        }
        KnownFor.SetValue(knownFor);

        string statusStr = "";
        // Statuses other than these three leave the status text empty.
        switch (myCity.Status)
        {
            case CityStatus.NORMAL:
                statusStr = ScriptLocalization.tio_StatusPeaceful;
                break;
            case CityStatus.REVOLTING:
                statusStr = ScriptLocalization.tio_StatusWarning;
                break;
            case CityStatus.DESTROYED:
                statusStr = ScriptLocalization.tio_StatusDanger;
                break;
        }
        Status.SetValue(statusStr);
        RulingHouse.SetValue(myCity.Ruler.HouseNameDisplay);
        Ruler.SetValue(myCity.Ruler.PersonInCharge.FirstName + " " + myCity.RulerLastName);
        Location.SetValue(myCity.kingdom.Name);
        Religion.SetValue(myCity.MajorReligion.ReligionName);
        Culture.SetValue(myCity.CultureName);

        // Each meter shows a reputation status string and its fill percent: the ruling house's
        // view of the guild on one, and the citizens' view on the other.
        HouseMeter.SetFillPercent(myCity.Ruler.GuildReputation.GetStatusString(), myCity.Ruler.GuildReputation.ReputationPercent, "");
        CitizenMeter.SetFillPercent(myCity.CitizenReputationOfGuild.GetStatusString(), myCity.CitizenReputationOfGuild.ReputationPercent, "");

        string res = "";
        // Joins the names of the city's preferred resources with ", " and adds no separator after
        // the last name.
        List<ResourceId> check = myCity.CityResources.GetPreferredResources(); for (int i = 0; i < check.Count; i++) { res = res + myCity.CityResources.GetResource(check[i]).ResourceName; if (i < check.Count - 1) { res = res + ", "; } };
        MainExport.SetValue(res);

        UpdateEventIcons();

        PortButton.gameObject.SetActive(false); // always false right now

        // A city that is not in the normal state, or a guild-wide Unvisitable effect, hides the
        // Enter button. Destroyed and revolting cities also get a suffix on their name.
        if (myCity.Status != CityStatus.NORMAL || GuildManager.Instance.GetHasEventEffect(WorldEventEffectsEnum.Unvisitable))
        {
            EnterCityButton.gameObject.SetActive(false);

            if (myCity.Status == CityStatus.DESTROYED)
            {
                CityNameText.SetText(myCity.CityNameDisplay + " (DESTROYED)");
            }
            else if (myCity.Status == CityStatus.REVOLTING)
            {
                CityNameText.SetText(myCity.CityNameDisplay + " (REVOLTING)");
            }
        }

        // View-only mode also hides the Close button, so the popup cannot be dismissed through
        // that button.
        if (!allowEntry)
        {
            EnterCityButton.gameObject.SetActive(false);
            PortButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(false);
        }

        // The scourge arrival scene plays only during the void breach phase, only for the city
        // under siege, and only when entry is allowed.
        if (RealmSimManager.Instance.ScourgeDragonManager.WorldState == ScourgeWorldState.VoidBreaches
            && RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege == myCity && allowEntry)
        {
            ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.SCOURGE_TOWN_ARRIVAL, false);
        }
    }

    /// <summary>
    /// Opens the port view for the stored city; the CitiesDictionary lookup needs a valid CityId.
    /// </summary>
    public void OnPortButtonClicked()
    {
        PortView.ShowHide(true);
        PortView.InitView(RealmSimManager.Instance.CitiesDictionary[CityId]);
    }
}
