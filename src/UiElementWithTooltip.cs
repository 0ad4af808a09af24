/*
 * Shows hover text for a UI element: entering instantiates a HoverText prefab with the stored text
 * and parents it under the canvas, while exit or disable destroys it. HoverOn and HoverOff run the
 * same path without a pointer event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiElementWithTooltip : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	private GameObject HoverText;

	private string ToolTipText;

	public bool IsToolTipVisible;

	/// <summary>
	/// At -1 the prefab's width is kept; any other value replaces the width.
	/// </summary>
	public float overrideWidth = -1f;

	public void SetTooltip(string tooltip)
	{
		ToolTipText = tooltip;
	}

	public void OnDisable()
	{
		if (HoverText != null)
		{
			Object.Destroy(HoverText);
		}
	}

	public void HoverOn()
	{
		OnPointerEnter(null);
	}

	public void HoverOff()
	{
		OnPointerExit(null);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		HoverText = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/TextInteraction/HoverText.prefab"), new Vector3(0f, 0f), Quaternion.identity);
		HoverText.GetComponent<HoverText>().SetText(ToolTipText, base.gameObject, 250);
		// The canvas is looked up by the Canvas tag first, then by the name Canvas.
		GameObject gameObject = GameObject.FindGameObjectWithTag("Canvas");
		if (gameObject == null)
		{
			gameObject = GameObject.Find("Canvas");
		}
		HoverText.transform.SetParent(gameObject.transform, worldPositionStays: false);
		IsToolTipVisible = true;
		if (overrideWidth != -1f)
		{
			RectTransform component = HoverText.GetComponent<RectTransform>();
			component.sizeDelta = new Vector2(overrideWidth, component.sizeDelta.y);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (HoverText != null)
		{
			Object.Destroy(HoverText);
		}
		IsToolTipVisible = false;
	}
}
