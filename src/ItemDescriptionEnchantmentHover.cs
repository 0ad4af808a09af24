/*
 * Shows a hover tooltip for an enchantment. SetItem fills the name, slot display, equipment
 * requirement, price lines, description and an "Apply To Gear" hint, then rebuilds the layout at
 * once. ShowingSellPrice picks between sell-price and buy-price wording. Update keeps the tooltip
 * from running off the bottom of the screen.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemDescriptionEnchantmentHover : MonoBehaviour
{
	[SerializeField]
	protected TextMeshProUGUI NameText;

	[SerializeField]
	protected TextMeshProUGUI DescriptionText;

	[SerializeField]
	protected TextMeshProUGUI ReqText;

	[SerializeField]
	protected TextMeshProUGUI PriceText;

	[SerializeField]
	protected TextMeshProUGUI BottomText;

	[SerializeField]
	protected EnchantmentSlots EnchantmentSlots;

	public BaseClass Character;

	public EnchantmentEquipmentItem Enchantment;

	public bool ShowingSellPrice = true;

	public void Awake()
	{
	}

	/// <summary>
	/// The first child's height counts as the tooltip's extent below its anchor. For example, with
	/// ScreenHeight 1080, a height of 200 and y = -1000, -1200 is at or below -1080, so y is moved
	/// up to -880.
	/// </summary>
	public void Update()
	{
		RectTransform rectTransform = base.transform as RectTransform;
		float y = (rectTransform.transform.GetChild(0).transform as RectTransform).sizeDelta.y;
		if (rectTransform.anchoredPosition.y - y <= (float)(-Utility.ScreenHeight))
		{
			rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, (float)(-Utility.ScreenHeight) + y);
		}
	}

	public virtual void SetItem(EnchantmentEquipmentItem item, PlayerBaseClass character, bool showBottomText)
	{
		Character = character;
		Enchantment = item;
		NameText.SetText(item.ItemNameWithColors);
		EnchantmentSlots.SetEnchantment(item);
		// Consumable and Quest leave ReqText with whatever it showed before.
		switch (item.EnchantmentData.RequiredEquipmentType)
		{
		case ItemType.None:
			ReqText.SetText("Requirements : None");
			break;
		case ItemType.Armor:
			ReqText.SetText("Requirements : Armor");
			break;
		case ItemType.Weapon:
			ReqText.SetText("Requirements : Weapon");
			break;
		case ItemType.OffHand:
			ReqText.SetText("Requirements : Offhand");
			break;
		case ItemType.Accessory:
			ReqText.SetText("Requirements : Artifact");
			break;
		case ItemType.Consumable:
			break;
		case ItemType.Quest:
			break;
		}
		string translatedText = "";
		// Consumables skip the average-price line. Every other item gets that line first, followed
		// by the localized value or cost line.
		if (ShowingSellPrice)
		{
			if (item.itemType != ItemType.Consumable)
			{
				translatedText = "Average Selling Price: " + item.GetBaseCost(useSellRate: true) + " " + Utility.CoinAbbrev + "\n";
			}
			translatedText += LocalizationManager.GetTranslation("tio_GearValue", item.GetCostDisplay(true, true), true, 0, true, false, null, null);
		}
		else
		{
			if (item.itemType != ItemType.Consumable)
			{
				translatedText = "Average Price: " + item.GetBaseCost(useSellRate: false) + " " + Utility.CoinAbbrev + "\n";
			}
			translatedText += LocalizationManager.GetTranslation("tio_ItemCost", item.GetCost(false, true) + " " + Utility.CoinAbbrev, true, 0, true, false, null, null);
		}
		PriceText.SetText(translatedText);
		DescriptionText.SetText(item.itemDesc);
		if (showBottomText)
		{
			// The hint sprite follows the current input device, showing a controller bumper or a
			// mouse right-click.
			if (TioInputManager.UsingController)
			{
				BottomText.SetText("<sprite name=\"XboxOne-rb\"> Apply To Gear");
			}
			else
			{
				BottomText.SetText("<sprite name=\"PC-rightClick\"> Apply To Gear");
			}
		}
		else
		{
			BottomText.SetText("");
		}
		// This rebuilds the layout in the same frame, so the sizes, including the child height
		// that Update reads, match the new text.
		LayoutRebuilder.ForceRebuildLayoutImmediate(base.transform as RectTransform);
	}
}
