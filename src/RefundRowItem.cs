/*
 * A row with two layouts. SetData with a refunded item, an exchanged item and a number shows the
 * item, an arrow and then either another item with a multiplier or coins with an amount. SetData
 * with equipment shows that single piece with its durability and, when it is broken, a red marker
 * with a tooltip. Reveal plays the row's Show animation trigger.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RefundRowItem : GridListItem
{
	[SerializeField]
	private TextMeshProUGUI RefundedItemText;

	[SerializeField]
	private TextMeshProUGUI ExchangedIntoItemText;

	[SerializeField]
	private TextMeshProUGUI CurDurabilityText;

	[SerializeField]
	private Image CoinImage;

	[SerializeField]
	private Image ArrowImage;

	[SerializeField]
	private InvItemGraphic RefundedItem;

	[SerializeField]
	private InvItemGraphic ExchangedIntoItem;

	public void SetData(Item refundedItem, Item exhangedIntoItem, int number)
	{
		// A null refunded item hides every element and leaves an empty row.
		if (refundedItem == null)
		{
			RefundedItemText.gameObject.SetActive(false);
			ExchangedIntoItemText.gameObject.SetActive(false);
			ArrowImage.gameObject.SetActive(false);
			RefundedItem.gameObject.SetActive(false);
			ExchangedIntoItem.gameObject.SetActive(false);
			CoinImage.gameObject.SetActive(false);
			return;
		}
		RefundedItem.SetMinimalMode();
		ExchangedIntoItem.SetMinimalMode();
		// With no exchanged item the refund is in coins, so number appears bare next to the coin
		// image; otherwise it is shown as a multiplier such as x3.
		if (exhangedIntoItem == null)
		{
			ExchangedIntoItem.gameObject.SetActive(false);
			CoinImage.gameObject.SetActive(true);
			ExchangedIntoItemText.SetText(number.ToString());
		}
		else
		{
			CoinImage.gameObject.SetActive(false);
			ExchangedIntoItem.SetItem(exhangedIntoItem);
			ExchangedIntoItemText.SetText("x" + number);
		}
		RefundedItem.SetItem(refundedItem);
		// A stack count is shown only above one; a single item gets empty text.
		if (refundedItem.itenCount > 1)
		{
			RefundedItemText.SetText("x" + refundedItem.itenCount);
		}
		else
		{
			RefundedItemText.SetText("");
		}
	}

	public void SetData(Equipment item)
	{
		RefundedItemText.SetText("");
		ArrowImage.gameObject.SetActive(false);
		ExchangedIntoItemText.SetText("");
		ExchangedIntoItem.gameObject.SetActive(false);
		CoinImage.gameObject.SetActive(false);
		RefundedItem.SetMinimalMode();
		RefundedItem.SetItem(item);
		// Checked after SetItem; if the broken icon is showing it is tinted red and, when it has a
		// tooltip component, told that the item needs repair.
		if (RefundedItem.BrokenIcon.activeInHierarchy)
		{
			RefundedItem.BrokenIcon.GetComponent<Image>().color = Color.red;
			if (RefundedItem.BrokenIcon.TryGetComponent<UiElementWithTooltip>(out var component))
			{
				component.SetTooltip("Item needs to be repaired.");
			}
		}
		CurDurabilityText.SetText(Utility.DurabilityIcon + " " + item.Durability.DurabilityDisplay);
	}

	public void Reveal()
	{
		GetComponent<Animator>().SetTrigger("Show");
	}
}
