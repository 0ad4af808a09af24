/*
 * Shows one tooltip text for a screen element and removes itself once that element is gone or
 * inactive, checked every frame in Update. SetText destroys the tooltip at once when it gets no
 * text or has no text component. Otherwise it destroys every other object tagged Tooltip, so only
 * one remains.
 */
using TMPro;
using UnityEngine;

public class HoverText : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI mText;

	public GameObject ScreenElement;

	public virtual void SetText(string txt, GameObject go, int width = 250)
	{
		if (string.IsNullOrEmpty(txt) || mText == null)
		{
			Destroy(gameObject);
			return;
		}

		// Tooltips left over (from a scene change or a missed exit) are removed.
		foreach (GameObject other in GameObject.FindGameObjectsWithTag("Tooltip"))
		{
			if (other != gameObject)
			{
				Destroy(other);
			}
		}

		ScreenElement = go;
		mText.SetText(txt);
		RectTransform rt = GetComponent<RectTransform>();
		if (rt != null)
		{
			rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
		}
	}

	public void Update()
	{
		if (ScreenElement == null || !ScreenElement.activeInHierarchy)
		{
			Destroy(gameObject);
		}
	}
}
