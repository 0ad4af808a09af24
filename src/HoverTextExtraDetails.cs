using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class HoverTextExtraDetails : HoverText
{
	public TextMeshProUGUI mSecondaryText;
	public TextMeshProUGUI mHeader;
	public RectTransform HeaderContainer;
	public override void SetText(string txt, GameObject go, int width = 250)
	{
		Debug.LogError("Don't use this");
	}

    /// <summary>
    /// Requires the main text, the secondary text and their labels; if any is missing the tooltip
    /// destroys itself rather than showing empty. A null secondaryText is not caught here.
    /// </summary>
    public void SetText(string txt, string secondaryText, string header, float headerOffset, GameObject go, int width = 250)
    {
		// Ensure we don't have any empty tooltips		 
		if(txt == "" || mText == null || txt == null || mSecondaryText == null || secondaryText == "") {
			Destroy(gameObject);
			return;
		}

		// Removes any tooltips that are left over from scene transition
		GameObject [] tooltips = GameObject.FindGameObjectsWithTag("Tooltip");
		// The current tooltip is skipped so only this one survives.
		for(int i = 0; i < tooltips.Length ; ++i){
			if(tooltips[i] != gameObject){
				Destroy(tooltips[i]);
			}
		}
		
		ScreenElement = go;
		mText.SetText(txt);
		mSecondaryText.SetText(secondaryText);
		mHeader.SetText(header);
		HeaderContainer.anchoredPosition = new Vector2(0, headerOffset); 
        // Forces layout now so size and position are correct on the first frame shown.
        Canvas.ForceUpdateCanvases();
    }
	
}
