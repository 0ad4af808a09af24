/*
 * While the pointer is over this object, shows the item's name in bold and its description in a
 * hover text, once SetToolTipItemInfo has supplied the item. Entering replaces any hover text
 * already shown, and exiting or disabling destroys it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private Item mItem;
	private GameObject mHoverText;

	public void SetToolTipItemInfo(Item item)
	{
		mItem = item;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (mItem == null)
		{
			return;
		}
		if (mHoverText != null)
		{
			Destroy(mHoverText);
		}
		mHoverText = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/TextInteraction/HoverText.prefab"), Vector3.zero, Quaternion.identity);
		GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
		if (canvas != null)
		{
			mHoverText.transform.SetParent(canvas.transform, false);
		}
		mHoverText.GetComponent<HoverText>().SetText("<b>" + mItem.itemName + "</b>\n" + mItem.itemDesc, gameObject);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (mHoverText != null)
		{
			Destroy(mHoverText);
			mHoverText = null;
		}
	}

	public void OnDisable()
	{
		OnPointerExit(null);
	}
}
