/*
 * Fills an item tooltip from an Item and keeps it beside the mouse. SetItem checks for armor
 * first, then weapon, then anything else, to choose the type line, value and icon. It takes
 * durability and details from Equipment, or the plain description for other items, and then
 * resizes the panel to fit the details text. Update runs every frame to keep the panel positioned
 * from the cursor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class ItemTooltip : MonoBehaviour
{
	[SerializeField]
	private GameObject IconDef;

	[SerializeField]
	private GameObject IconAtk;
	
	[SerializeField]
	private GameObject IconOther;

	[SerializeField]
	private TextMeshProUGUI ItemName;

	[SerializeField]
	private TextMeshProUGUI ItemType;

	[SerializeField]
	private TextMeshProUGUI ItemValue;

	[SerializeField]
	private TextMeshProUGUI ItemDurability;

	[SerializeField]
	private TextMeshProUGUI ItemDetails;

	[SerializeField]
	private RectTransform RT;

	public void SetItem(Item item)
	{
		ItemName.SetText(item.DisplayName);
		IconDef.SetActive(false);
		IconAtk.SetActive(false);
		IconOther.SetActive(false);
		// Items that are neither armor nor weapon get -44, because their type and value row is
		// empty. This moves the details up by 44 and shrinks the panel by the same amount.
		int heightOffset = 0; 
		if (item is ArmorEquipment) {
			ArmorEquipment armorEquipment = item as ArmorEquipment;
			ItemType.SetText(armorEquipment.GetArmorTypeDisplay());
			this.ItemValue.SetText(armorEquipment.GetSubStatModifier(CharacterEnums.CharacterSubStats.DEF) + "%");
			IconDef.SetActive(true);
		} 
		else if (item is WeaponEquipment) {
			WeaponEquipment weaponEquipment = item as WeaponEquipment;
			ItemType.SetText(weaponEquipment.GetWeaponTypeDisplay());
			this.ItemValue.SetText("" + weaponEquipment.GetSubStatModifier(CharacterEnums.CharacterSubStats.ATK));
			IconAtk.SetActive(true);
		} 
		else {
			this.ItemValue.SetText("");
			ItemType.SetText("");
			heightOffset = -44;
		}
		if (item is Equipment) {
			Equipment e = item as Equipment;
			ItemDurability.SetText(e.Durability.DurabilityDisplay);
			this.ItemDetails.SetText(e.GetFormattedDetailsText(null));
		} 
		else {
			ItemDurability.SetText("");
			this.ItemDetails.SetText(item.itemDesc);
		}

		RectTransform rt = GetComponent<RectTransform>();
		ItemDetails.GetComponent<RectTransform>().anchoredPosition += new Vector2(0,-heightOffset);
		// Height is a base of 110, plus the details' preferred height, plus 5, plus the offset.
		// For example, a plain item with 60 of details text gives 110 + 60 + 5 - 44 = 131.
		rt.sizeDelta = new Vector2(300, 110 + ItemDetails.preferredHeight + 5 + heightOffset);
	}

	public void AddRecommendedTag()
	{
		this.ItemDetails.SetText(ItemDetails.text + "\n\n" + Utility.StarIcon + "Recommended!");
	}

	public void Update()
	{
		RT.transform.position = Mouse.current.position.ReadValue() + new Vector2(0f, RT.sizeDelta.y + 40);
	}
}
