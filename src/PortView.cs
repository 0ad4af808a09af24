/*
 * Shows a city's port: the city name as a header, then one line per destination and a count of
 * ships for hire. A city without a port gets "No port" instead.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PortView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI Header;
    [SerializeField] private TextMeshProUGUI DestinationsText;

    public void ShowHide(bool show)
    {
        gameObject.SetActive(show);
    }

    public void InitView(CityDetails city)
    {
        Header.SetText(city.CityNameDisplay);
        if (city.Port == null)
        {
            DestinationsText.SetText("No port");
            return;
        }
        // Example: two destinations and three ships give three lines, the last one "3 ships for
        // hire".
        List<string> lines = new List<string>();
        foreach (CityDetails destination in city.Port.Destinations)
        {
            lines.Add(destination.CityNameDisplay);
        }
        lines.Add(city.Port.CurrentShips.Count + " ships for hire");
        DestinationsText.SetText(string.Join("\n", lines));
    }
}
