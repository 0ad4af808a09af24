/*
 * List row showing one city, ruling house or world faction with its guild reputation meter and
 * name. A Set call fills the row and stores the entry, selecting it adds a check mark when
 * IsSelected is on, and highlighting it pans the world map camera to the entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FactionRowItem : GridListItem
{
    [SerializeField] private TioMeter Meter;
    public CityDetails City;
    public SimRulingHouse House;
    public WorldFactionDetails Faction;
    /// <summary>
    /// Toggled by the screen's select callback, which runs inside base.OnSelect, so the check mark
    /// below already reflects the new state.
    /// </summary>
    public bool IsSelected;

    public void SetCity(CityDetails city)
    {
        City = city;
        Meter.SetFillPercent(city.CitizenReputationOfGuild.GetStatusString(), city.CitizenReputationOfGuild.ReputationPercent, "");
        // Child index 2 holds the name label; every setter and OnSelect write there.
        transform.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().SetText(city.CityNameDisplay);
    }

    public override void OnSelect(PointerEventData eventData)
    {
        base.OnSelect(eventData);
        var checkMark = IsSelected ? "<sprite name=\"checkCircle\"> " : "";
        // City is checked before House and Faction, so if more than one was set the city name
        // wins.
        if (City != null)
        {
            transform.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().SetText(checkMark + City.CityNameDisplay);
        }
        else if (House != null)
        {
            transform.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().SetText(checkMark + House.HouseNameDisplay);
        }
        else if (Faction != null)
        {
            transform.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().SetText(checkMark + Faction.DisplayName);
        }
    }

    public void SetFaction(WorldFactionDetails faction)
    {
        Faction = faction;
        // The status text and the fill both come from the faction's reputation with the guild.
        Meter.SetFillPercent(faction.ReputationWithGuild.GetStatusString(), faction.ReputationWithGuild.ReputationPercent, "");
        transform.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().SetText(faction.DisplayName);
    }

    public void SetHouse(SimRulingHouse house)
    {
        House = house;
        Meter.SetFillPercent(House.GuildReputation.GetStatusString(), house.GuildReputation.ReputationPercent, "");
        transform.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().SetText(house.HouseNameDisplay);
    }

    public override void SetHighlight(bool visible, bool updateFocusPos)
    {
        base.SetHighlight(visible, updateFocusPos);
        // Only gaining the highlight moves the camera; losing it leaves the map where it is.
        if (visible)
        {
            LocateOnMapClicked();
        }
    }

    public void LocateOnMapClicked()
    {
        var worldMap = WorldInfo.Instance.WorldMap;
        // With no world map, or no entry that can be located, nothing happens.
        if (worldMap != null)
        {
            //center camera on city
            if (City != null)
            {
                worldMap.SetCameraPos(worldMap.CityNodes[City.UniqueId].transform.position, .2f);
            }
            else if (House != null && House.Seat != null)
            {
                // A house is located through its seat city's map node; a house without a seat is
                // skipped.
                worldMap.SetCameraPos(worldMap.CityNodes[House.Seat.UniqueId].transform.position, .2f);
            }
            else if (Faction != null && Faction.StageObject != null)
            {
                worldMap.SetCameraPos(Faction.StageObject.transform.position, .2f);
            }
        }
    }
}
