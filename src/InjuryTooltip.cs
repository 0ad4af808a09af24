/*
 * Moves the tooltip to a fixed anchored offset on Awake and fills its title and description
 * labels.
 */
using UnityEngine;
using UnityEngine.Events;

public class InjuryTooltip : ShowHideOnMouseOverObjBase
{
	private RectTransform RT;
	public TMPro.TextMeshProUGUI mText;
	public TMPro.TextMeshProUGUI mTitle;

	public void Awake(){
		RT = GetComponent<RectTransform>();
		RT.anchoredPosition = new Vector2(-50,50);
	}

	public void SetText(string title, string description){
		mTitle.SetText(title);
		mText.SetText(description);
	}
}
