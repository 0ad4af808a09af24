/*
 * Holds a town panel that finds the world map canvas and a resources label by name, then hides
 * itself as soon as it wakes. ShowHide shows or hides the panel together with a full-screen input
 * blocker.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class TownScreen : MonoBehaviour
{
    WorldMapCanvasUi mMap;

    string CityId;

    TextMeshProUGUI mResourcesTxt;

	// Use this for initialization
	void Awake ()
	{
	    mMap = GameObject.FindGameObjectWithTag("WorldMapCanvas").GetComponent<WorldMapCanvasUi>();
		mResourcesTxt = GameObject.Find("ResourcesTxt").GetComponent<TextMeshProUGUI>();
        ShowHide(false);
    }
	
	public void ShowHide(bool show)
    {
        // The blocker image follows the panel's visibility, so input behind the panel is blocked
        // only while it is shown.
        GameObject.Find("Canvas/BlockInput").GetComponent<Image>().enabled = show;
        gameObject.SetActive(show);
        // Re-anchors the panel at the canvas origin every time it is shown or hidden.
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void SetCityId(string city)
    {
        CityId = city;
    }

    public void OnTravelToClicked()
    {
    }
}
