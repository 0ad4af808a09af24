using TMPro;
using UnityEngine;

/// <summary>
/// A hover tooltip: a text box that belongs to one screen element. Only one is up at a time, and it
/// goes away by itself once its element is gone or hidden.
/// </summary>
public class HoverText : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI mText;

	/// <summary>
	/// The element the tooltip belongs to.
	/// </summary>
	public GameObject ScreenElement;

	public virtual void SetText(string txt, GameObject go, int width = 250)
	{
		// An empty tooltip is not shown at all.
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
