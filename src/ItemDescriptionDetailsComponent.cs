/*
 * Fills an item-details panel with the data of one item and, for gear, compares it with what a
 * character has equipped. Awake starts the panel blank, with the header text set and the icons,
 * repair controls and material slots hidden. SetItem then takes one of three paths. Equipment gets
 * its attack or defence value, coloured against the worn item in the same slot, along with repair
 * materials, durability and comparison details. Other items get only their name, and a null item
 * clears the panel. A shared tail then sets the graphic, cost and description, or clears them when
 * there is no item.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ItemDescriptionDetailsComponent : MonoBehaviour
{
	[SerializeField]
	protected TextMeshProUGUI DescriptionHeader;

	[SerializeField]
	protected TextMeshProUGUI EquippedItemName;

	[SerializeField]
	protected TextMeshProUGUI EquippedRarityTier;

	[SerializeField]
	protected TextMeshProUGUI EquippedDurability;

	[SerializeField]
	protected TextMeshProUGUI EquippedValueText;

	[SerializeField]
	protected TextMeshProUGUI EquippedItemType;

	[SerializeField]
	protected TextMeshProUGUI EquippedItemDescription;

	[SerializeField]
	protected TextMeshProUGUI EquippedItemDetails;

	[SerializeField]
	protected TextMeshProUGUI EquippedItemCost;

	[SerializeField]
	public InvItemGraphic ItemGraphic;

	[SerializeField]
	protected EnchantmentSlots EnchantmentSlots;

	[SerializeField]
	protected GameObject ItemIconDef;

	[SerializeField]
	protected GameObject ItemIconAtk;

	[SerializeField]
	protected InvItemGraphic[] RepairMats;

	[SerializeField]
	public GameObject RepairButton;

	[SerializeField]
	public GameObject RepairContainer;

	private PlayerBaseClass Character;

	/// <summary>
	/// Every label is emptied here so that nothing from the scene setup shows before the first
	/// SetItem call.
	/// </summary>
	public void Awake()
	{
		DescriptionHeader.SetText(I2.Loc.ScriptLocalization.tio_GuildStorageDesc);
		ItemIconAtk.SetActive(false);
		ItemIconDef.SetActive(false);
		EquippedItemName.SetText("");
		EquippedRarityTier.SetText("");
		EquippedDurability.SetText("");
		EquippedValueText.SetText("");
		EquippedItemType.SetText("");
		EquippedItemDescription.SetText("");
		EquippedItemDetails.SetText("");
		EquippedItemCost.SetText("");
		RepairButton.SetActive(false);
		RepairContainer.SetActive(false);
		for (int i = 0; i < RepairMats.Length; i++)
		{
			RepairMats[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Either argument may be null. A null character skips all comparison colouring, and the
	/// details text then gets a null worn item.
	/// </summary>
	public virtual void SetItem(Item item, PlayerBaseClass character)
	{
		ItemIconAtk.SetActive(false);
		ItemIconDef.SetActive(false);
		Character = character;
		// This stays null unless the character has an item equipped in the same slot. It is handed
		// to GetFormattedDetailsText so the details can be compared with the worn gear.
		Equipment wornEquipment = null;
		if (item != null && item is Equipment)
		{
			Equipment gearItem = item as Equipment;
			EnchantmentSlots.gameObject.SetActive(true);
			EnchantmentSlots.SetGear(gearItem);
			if (gearItem is ArmorEquipment)
			{
				ArmorEquipment armorEquipment = gearItem as ArmorEquipment;
				// The plain value is the default and is only wrapped in a colour tag when there is
				// a worn item to compare against.
				string defText = armorEquipment.GetSubStatModifier(CharacterEnums.CharacterSubStats.DEF).ToString();
				if (character != null)
				{
					Item equippedItem = character.GetEquippedItem(ItemType.Armor);
					if (equippedItem != null)
					{
						ArmorEquipment wornArmor = equippedItem as ArmorEquipment;
						// For example, a new DEF of 12 against a worn 9 gets BetterGearColor, 7
						// against 9 gets red, and 9 against 9 stays uncoloured.
						if (armorEquipment.GetSubStatModifier(CharacterEnums.CharacterSubStats.DEF) > wornArmor.GetSubStatModifier(CharacterEnums.CharacterSubStats.DEF))
						{
							defText = "<color=#" + Utility.BetterGearColor + ">" + defText + "</color>";
						}
						else if (armorEquipment.GetSubStatModifier(CharacterEnums.CharacterSubStats.DEF) < wornArmor.GetSubStatModifier(CharacterEnums.CharacterSubStats.DEF))
						{
							defText = "<color=#cc0000>" + defText + "</color>";
						}
						wornEquipment = wornArmor;
					}
				}
				ItemIconDef.SetActive(true);
				EquippedValueText.SetText(defText);
				EquippedItemType.SetText(gearItem.ItemRarityWithColors + " " + armorEquipment.GetArmorTypeDisplay());
			}
			else if (gearItem is WeaponEquipment)
			{
				WeaponEquipment weaponEquipment = gearItem as WeaponEquipment;
				string atkText = weaponEquipment.GetSubStatModifier(CharacterEnums.CharacterSubStats.ATK).ToString();
				if (character != null)
				{
					WeaponEquipment wornWeapon = character.GetEquippedItem(ItemType.Weapon) as WeaponEquipment;
					if (wornWeapon != null)
					{
						if (weaponEquipment.GetSubStatModifier(CharacterEnums.CharacterSubStats.ATK) > wornWeapon.GetSubStatModifier(CharacterEnums.CharacterSubStats.ATK))
						{
							atkText = "<color=#" + Utility.BetterGearColor + ">" + atkText + "</color>";
						}
						else if (weaponEquipment.GetSubStatModifier(CharacterEnums.CharacterSubStats.ATK) < wornWeapon.GetSubStatModifier(CharacterEnums.CharacterSubStats.ATK))
						{
							atkText = "<color=#cc0000>" + atkText + "</color>";
						}
						wornEquipment = wornWeapon;
					}
				}
				ItemIconAtk.SetActive(true);
				EquippedValueText.SetText(atkText);
				EquippedItemType.SetText(gearItem.ItemRarityWithColors + " " + weaponEquipment.GetWeaponTypeDisplay());
			}
			else if (gearItem is OffhandEquipment)
			{
				// Offhand gear compares its Def property directly instead of a sub-stat modifier.
				// It has no type line, so that label is cleared.
				ItemIconDef.SetActive(true);
				OffhandEquipment offhandEquipment = gearItem as OffhandEquipment;
				string defText = offhandEquipment.Def.ToString();
				if (character != null)
				{
					OffhandEquipment wornOffhand = character.GetEquippedItem(ItemType.OffHand) as OffhandEquipment;
					if (wornOffhand != null)
					{
						if (offhandEquipment.Def > wornOffhand.Def)
						{
							defText = "<color=#" + Utility.BetterGearColor + ">" + defText + "</color>";
						}
						else if (offhandEquipment.Def < wornOffhand.Def)
						{
							defText = "<color=#cc0000>" + defText + "</color>";
						}
						wornEquipment = wornOffhand;
					}
				}
				EquippedItemType.SetText("");
				EquippedValueText.SetText(defText);
			}
			if (gearItem.RepairMat != "")
			{
				// Slot 0 shows the gear's own repair material with RepairMatCount and slot 1 shows
				// "tioScrap" with RepairScrapCount. With three RepairMats slots, the third is
				// hidden.
				List<string> repairMaterialIds = new List<string>();
				repairMaterialIds.Add(gearItem.RepairMat);
				repairMaterialIds.Add("tioScrap");
				try
				{
					for (int i = 0; i < RepairMats.Length; i++)
					{
						if (i < repairMaterialIds.Count)
						{
							RepairMats[i].gameObject.SetActive(value: true);
							// The count is set on the item returned by the loot manager before
							// that item is handed to the slot for display.
							Item copyOfItem = DynamicDataManager.Instance.LootManager.GetCopyOfItem(repairMaterialIds[i]);
							copyOfItem.itenCount = ((i == 0) ? gearItem.RepairMatCount : gearItem.RepairScrapCount);
							RepairMats[i].AlwaysShowAmount = true;
							RepairMats[i].SetItem(copyOfItem);
							RepairMats[i].HideCost();
						}
						else
						{
							RepairMats[i].gameObject.SetActive(value: false);
						}
					}
				}
				catch (System.Exception)
				{
				}
			}
			else
			{
				// Gear that names no repair material hides every material slot.
				for (int j = 0; j < RepairMats.Length; j++)
				{
					RepairMats[j].gameObject.SetActive(value: false);
				}
			}
			EquippedItemName.SetText(gearItem.ItemNameWithColors);
			// Named variants switch the name label to auto-sizing.
			if (gearItem.NamedVariant.Enabled)
			{
				EquippedItemName.enableAutoSizing = true;
			}
			EquippedRarityTier.SetText(gearItem.ItemRarityWithColors.ToString());
			// The durability text is prefixed with an inline TextMeshPro sprite.
			EquippedDurability.SetText("<sprite name=\"durabilityIcon\">  " + gearItem.Durability.DurabilityDisplay);
			EquippedItemDetails.SetText(gearItem.GetFormattedDetailsText(wornEquipment));
			// Repair is offered only for breakable gear and only outside the dungeon (world state 0);
			// the material list shows whenever the item can break.
			RepairButton.SetActive(gearItem.Durability.CanBreak && GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON);
			RepairContainer.SetActive(gearItem.Durability.CanBreak);
		}
		else
		{
			// Items that are not equipment show only their name. All gear-specific labels, icons
			// and repair controls are cleared or hidden.
			if (item != null)
			{
				EquippedItemName.SetText(item.DisplayName);
				if (item is Equipment && (item as Equipment).NamedVariant.Enabled)
				{
					EquippedItemName.enableAutoSizing = true;
				}
			}
			EnchantmentSlots.gameObject.SetActive(false);
			EquippedValueText.SetText("");
			EquippedRarityTier.SetText("");
			EquippedDurability.SetText("");
			EquippedItemDetails.SetText("");
			EquippedItemType.SetText("");
			ItemIconAtk.SetActive(false);
			ItemIconDef.SetActive(false);
			RepairButton.SetActive(false);
			RepairContainer.SetActive(false);
		}
		// This tail runs on every path. A non-null item always gets its graphic, localized
		// "tio_GearValue" cost line and description, and a null item blanks them together with the
		// name and type.
		if (item != null)
		{
			ItemGraphic.SetItem(item);
			EquippedItemCost.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_GearValue", item.GetCostDisplay(true, true), true, 0, true, false, null, null));
			EquippedItemDescription.SetText(item.itemDesc);
		}
		else
		{
			ItemGraphic.SetItem(null);
			EquippedItemName.SetText("");
			EquippedItemCost.SetText("");
			EquippedItemType.SetText("");
			EquippedItemDescription.SetText("");
		}
	}
}
