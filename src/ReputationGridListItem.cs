/*
 * Fills a reputation row for a city, a faction or a ruling house. The meter shows the guild's
 * status and percent, child 2 holds the name and child 3 holds the kingdom, which is blank for
 * factions and for houses without a seat. The locate button centres the world map on whichever
 * stored target applies.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Newtonsoft.Json;

public class ReputationGridListItem : GridListItem
{
    public void SetCity(CityDetails city)
    {
        City = city;
        Meter.SetFillPercent(city.CitizenReputationOfGuild.GetStatusString(), city.CitizenReputationOfGuild.ReputationPercent, "");
        (transform.GetChild(2).GetComponent<TextMeshProUGUI>()).SetText(city.CityNameDisplay);
        (transform.GetChild(3).GetComponent<TextMeshProUGUI>()).SetText(city.kingdom.Name);
    }

    public void SetFaction(WorldFactionDetails faction)
    {
        Faction = faction;
        Meter.SetFillPercent(Faction.ReputationWithGuild.GetStatusString(), faction.ReputationWithGuild.ReputationPercent, "");
        (transform.GetChild(3).GetComponent<TextMeshProUGUI>()).SetText("");
        (transform.GetChild(2).GetComponent<TextMeshProUGUI>()).SetText(faction.DisplayName);
    }

    public void SetHouse(SimRulingHouse house)
    {
        House = house;
        Meter.SetFillPercent(House.GuildReputation.GetStatusString(), house.GuildReputation.ReputationPercent, "");
        (transform.GetChild(2).GetComponent<TextMeshProUGUI>()).SetText(house.HouseNameDisplay);
        // A house without a seat has no city node to locate, so the button is hidden.
        if (house.Seat == null)
        {
            (transform.GetChild(3).GetComponent<TextMeshProUGUI>()).SetText("");
            LocateButton.SetActive(false);
        }
        else
        {
            (transform.GetChild(3).GetComponent<TextMeshProUGUI>()).SetText(house.Seat.kingdom.Name);
        }
    }

    public void LocateOnMapClicked()
    {
        WorldMap map = WorldInfo.Instance.WorldMap;
        // Targets are checked in the order city, house, faction. A house uses its seat's city
        // node, and a faction needs a stage object. If none of them applies, the camera does not
        // move.
        if (City != null)
        {
            map.SetCameraPos(map.CityNodes[City.UniqueId].transform.position);
        }
        else if (House != null && House.Seat != null)
        {
            map.SetCameraPos(map.CityNodes[House.Seat.UniqueId].transform.position);
        }
        else if (Faction != null && Faction.StageObject != null)
        {
            map.SetCameraPos(Faction.StageObject.transform.position);
        }
    }

    [SerializeField] private GameObject LocateButton;
    [SerializeField] private TioMeter Meter;

    /// <summary>
    /// Each setter sets only its own field and leaves the other two as they were.
    /// </summary>
    private CityDetails City;
    private SimRulingHouse House;
    private WorldFactionDetails Faction;
}
