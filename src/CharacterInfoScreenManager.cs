/*
 * Switches between the stats, resists and bio panels; each button handler activates its own panel
 * and deactivates the other two, leaving exactly one visible.
 */
using UnityEngine;

public class CharacterInfoScreenManager : MonoBehaviour
{
    public GameObject CharacterDetails;
    public GameObject CharacterResists;
    public GameObject CharacterBio;

    public void OnStatsButtonClicked()
    {
        CharacterDetails.SetActive(true);
        CharacterResists.SetActive(false);
        CharacterBio.SetActive(false);
    }

    public void OnResistsButtonClicked()
    {
        CharacterDetails.SetActive(false);
        CharacterResists.SetActive(true);
        CharacterBio.SetActive(false);
    }

    public void OnBioButtonClicked()
    {
        CharacterDetails.SetActive(false);
        CharacterResists.SetActive(false);
        CharacterBio.SetActive(true);
    }
}
