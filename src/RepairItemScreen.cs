using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Repair dialog. A merchant repair costs gold and restores everything. Otherwise materials and
/// scrap are chosen with selectors and previewed on a copy until applied.
/// </summary>
public class RepairItemScreen : InputHandlerBase
{
	[SerializeField]
	protected TextMeshProUGUI EquippedItemName;

	[SerializeField]
	protected TextMeshProUGUI EquippedDurability;

	[SerializeField]
	protected TextMeshProUGUI EquippedItemType;

	[SerializeField]
	protected TextMeshProUGUI RepairCost;

	[SerializeField]
	protected TextSelector MatSelector;

	[SerializeField]
	protected TextSelector ScrapSelector;

	[SerializeField]
	protected InvItemGraphic ItemGraphic;

	[SerializeField]
	protected Button RepairButton;

	[SerializeField]
	protected InvItemGraphic RepairMat;

	[SerializeField]
	protected InvItemGraphic ScrapItem;

	[SerializeField]
	protected Equipment EquipmentItem;

	[SerializeField]
	protected Equipment EquipmentItemCopyToEdit;

	public IEquipmentItemSelectable Screen;

	private Item PlaceholderMatItem;

	private Item PlaceholderScrapItem;

	private int StartingAmountMatCount;

	private int StartingAmountScrapCount;

	private float refillPerMat;

	private float refillPerScrap;

	private float StartingDurabilityDmg;

	public bool IsFromMerchant;

	private bool _updateToggles = true;

	public void Awake()
	{
		// Stays disabled until a selection restores some durability.
		RepairButton.interactable = false;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		base.HasSoloFocus = true;
		TioInputManager.Instance.SetReticleVisible(isVisible: true);
	}

	/// <summary>
	/// Only Equipment gets repair options; other items just show their name.
	/// </summary>
	public virtual void SetItem(Item item, bool isFromMerchant = false)
	{
		IsFromMerchant = isFromMerchant;
		if (item != null && item is Equipment)
		{
			EquipmentItem = item as Equipment;
			if (EquipmentItem is ArmorEquipment)
			{
				ArmorEquipment obj = EquipmentItem as ArmorEquipment;
				EquippedItemType.SetText(EquipmentItem.ItemRarityWithColors + " " + obj.GetArmorTypeDisplay());
			}
			else if (EquipmentItem is WeaponEquipment)
			{
				WeaponEquipment weaponEquipment = EquipmentItem as WeaponEquipment;
				weaponEquipment.GetSubStatModifier(CharacterEnums.CharacterSubStats.ATK).ToString();
				EquippedItemType.SetText(EquipmentItem.ItemRarityWithColors + " " + weaponEquipment.GetWeaponTypeDisplay());
			}
			else if (EquipmentItem is OffhandEquipment)
			{
				_ = EquipmentItem;
				EquippedItemType.SetText("");
			}
			EquippedItemName.SetText(EquipmentItem.ItemNameWithColors);
			if (EquipmentItem.NamedVariant.Enabled)
			{
				EquippedItemName.enableAutoSizing = true;
			}
			EquippedDurability.SetText("<sprite name=\"durabilityIcon\">  " + EquipmentItem.Durability.DurabilityDisplay);
			UpdateMatReqs();
		}
		else
		{
			if (item != null)
			{
				EquippedItemName.SetText(item.DisplayName);
			}
			EquippedDurability.SetText("");
			EquippedItemType.SetText("");
		}
		if (item != null)
		{
			ItemGraphic.SetItem(item);
			return;
		}
		ItemGraphic.SetItem(null);
		EquippedItemName.SetText("");
		EquippedItemType.SetText("");
	}

	private void UpdateMatReqs()
	{
		// All previews change this copy. The real item is only changed in OnApply.
		EquipmentItemCopyToEdit = EquipmentItem.getCopy() as Equipment;
		EquipmentItemCopyToEdit.Durability.DurabilityDmgTracker = EquipmentItem.Durability.DurabilityDmgTracker;
		StartingDurabilityDmg = EquipmentItem.Durability.DurabilityDmgTracker;
		if (IsFromMerchant)
		{
			MatSelector.gameObject.SetActive(false);
			ScrapSelector.gameObject.SetActive(false);
			RepairCost.gameObject.SetActive(true);
			int costOfRepair = EquipmentItem.GetCostOfRepair();
			// Lacking gold only marks the cost red and disables the button, and Awake has already
			// disabled it.
			if (GuildManager.Instance.Gold >= costOfRepair)
			{
				RepairCost.SetText("Repair Cost: " + Utility.CoinAbbrev + costOfRepair);
				RepairButton.interactable = true;
				return;
			}
			RepairCost.SetText("Repair Cost: <color=red>" + Utility.CoinAbbrev + costOfRepair + "</color>");
			RepairButton.interactable = false;
		}
		else
		{
			Item item = GuildManager.Instance.GetItemFromGuildInventory(EquipmentItem.RepairMat);
			bool flag = true;
			// A missing material becomes a count-0 copy so the icon still shows; the flag disables
			// its selector.
			if (item == null)
			{
				flag = false;
				item = DynamicDataManager.Instance.LootManager.GetCopyOfItem(EquipmentItem.RepairMat);
				item.itenCount = 0;
			}
			Item item2 = GuildManager.Instance.GetItemFromGuildInventory("tioScrap");
			bool flag2 = true;
			if (item2 == null)
			{
				flag2 = false;
				item2 = DynamicDataManager.Instance.LootManager.GetCopyOfItem("tioScrap");
				item2.itenCount = 0;
			}
			PlaceholderMatItem = item.getCopy();
			PlaceholderScrapItem = item2.getCopy();
			RepairMat.AlwaysShowAmount = flag;
			ScrapItem.AlwaysShowAmount = flag2;
			MatSelector.SetEnabled(flag && PlaceholderMatItem.itenCount > 0);
			ScrapSelector.SetEnabled(flag2 && PlaceholderScrapItem.itenCount > 0);
			RepairMat.HideCost();
			ScrapItem.HideCost();
			float repairMatCount = EquipmentItem.RepairMatCount;
			float repairScrapCount = EquipmentItem.RepairScrapCount;
			float durability = EquipmentItem.Durability.Durability;
			// Durability restored per unit, rounded up. Example: max 50 with 3 mats gives
			// ceil(16.67) = 17. A count of 0 yields 0, which means no refill.
			refillPerMat = ((repairMatCount == 0f) ? 0f : Mathf.Ceil(durability / repairMatCount));
			refillPerScrap = ((repairScrapCount == 0f) ? 0f : Mathf.Ceil(durability / repairScrapCount));
			// These snapshots are the counts that selector indexes subtract from.
			StartingAmountMatCount = PlaceholderMatItem.itenCount;
			StartingAmountScrapCount = PlaceholderScrapItem.itenCount;
			UpdateToggles(updateScrap: false);
			UpdateToggles(updateScrap: true);
			if (flag)
			{
				MatSelector.SetIndex(0);
				OnModifyMatAmount(0);
			}
			if (flag2)
			{
				ScrapSelector.SetIndex(0);
				OnModifyScrapAmount(0);
			}
			RepairMat.SetAsEnabledState(flag);
			ScrapItem.SetAsEnabledState(flag2);
			RepairMat.SetItem(PlaceholderMatItem);
			ScrapItem.SetItem(PlaceholderScrapItem);
		}
	}

	private void OnModifyMatAmount(int index)
	{
		if (StartingAmountMatCount - index > 0)
		{
			PlaceholderMatItem.itenCount = StartingAmountMatCount - index;
		}
		else
		{
			PlaceholderMatItem.itenCount = 0;
		}
		RepairMat.SetItem(PlaceholderMatItem);
		UpdateDurabilityDisplay();
		UpdateToggles(updateScrap: true);
		// When mats alone fully repair the item, the scrap selection is trimmed to just the scrap
		// still needed. Example: 30 damage, 1 mat restoring 17, scrap restoring 10 each gives
		// ceil(13/10) = 2.
		if (EquipmentItemCopyToEdit.Durability.DurabilityDmgTracker == 0f)
		{
			int val = (int)Mathf.Ceil((float)MatSelector.GetIndex() * refillPerMat);
			float num = StartingDurabilityDmg - (float)val;
			// If refillPerScrap is 0, scrap restores nothing, so none is needed.
			int num2 = ((refillPerScrap == 0f) ? 0 : ((int)Mathf.Max(0f, Mathf.Ceil(num / refillPerScrap))));
			if (StartingAmountScrapCount - num2 > 0)
			{
				PlaceholderScrapItem.itenCount = StartingAmountScrapCount - num2;
			}
			else
			{
				PlaceholderScrapItem.itenCount = 0;
			}
			ScrapItem.SetItem(PlaceholderScrapItem);
			UpdateToggles(updateScrap: true, num2);
		}
	}

	private void OnModifyScrapAmount(int index)
	{
		if (StartingAmountScrapCount - index > 0)
		{
			PlaceholderScrapItem.itenCount = StartingAmountScrapCount - index;
		}
		else
		{
			PlaceholderScrapItem.itenCount = 0;
		}
		ScrapItem.SetItem(PlaceholderScrapItem);
		UpdateDurabilityDisplay();
		UpdateToggles(updateScrap: false);
	}

	/// <summary>
	/// Restored amount is subtracted from the starting damage and clamped at 0, so extra units are
	/// not counted as negative damage.
	/// </summary>
	private void UpdateDurabilityDisplay()
	{
		int val = (int)Mathf.Ceil((float)MatSelector.GetIndex() * refillPerMat);
		int val2 = (int)Mathf.Ceil((float)ScrapSelector.GetIndex() * refillPerScrap);
		EquipmentItemCopyToEdit.Durability.DurabilityDmgTracker = Mathf.Max(0f, StartingDurabilityDmg - (float)val - (float)val2);
		EquippedDurability.SetText("<sprite name=\"durabilityIcon\">  " + (int)(EquipmentItemCopyToEdit.Durability.Durability - StartingDurabilityDmg) + " " + Utility.MultiArrowsIcon + " " + EquipmentItemCopyToEdit.Durability.DurabilityDisplay);
		RepairButton.interactable = val > 0 || val2 > 0;
	}

	/// <summary>
	/// SetTextList/SetIndex can call back into OnModify*, which calls back here; the _updateToggles
	/// flag blocks that re-entry.
	/// </summary>
	private void UpdateToggles(bool updateScrap, int overrideIndex = -1)
	{
		if (!_updateToggles)
		{
			return;
		}
		_updateToggles = false;
		// Damage still left on the preview copy is used to size the selector's options.
		float num = EquipmentItemCopyToEdit.Durability.Durability - EquipmentItemCopyToEdit.Durability.CurrentDurability;
		if (!updateScrap)
		{
			float num2 = ((num == 0f || refillPerMat == 0f) ? 0f : Mathf.Ceil(num / refillPerMat));
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
			int index = MatSelector.GetIndex();
			// The total is what is still needed plus what is already picked. Example: index 1 and
			// 2 more needed gives a total of 3, with options capped by the stock held.
			int num3 = (int)num2 + index;
			int num4 = Mathf.Min(num3, PlaceholderMatItem.itenCount + index);
			for (int i = 0; i < num4 + 1; i++)
			{
				list.Add(i + "/" + num3 + " " + PlaceholderMatItem.DisplayName);
			}
			MatSelector.Wrap = false;
			MatSelector.SetTextList(list, OnModifyMatAmount, OnModifyMatAmount);
			MatSelector.SetIndex(index);
			int index2 = MatSelector.GetIndex();
			if (StartingAmountMatCount - index2 > 0)
			{
				PlaceholderMatItem.itenCount = StartingAmountMatCount - index2;
			}
			else
			{
				PlaceholderMatItem.itenCount = 0;
			}
			RepairMat.SetItem(PlaceholderMatItem);
			EquippedDurability.SetText("<sprite name=\"durabilityIcon\">  " + (int)(EquipmentItemCopyToEdit.Durability.Durability - StartingDurabilityDmg) + " " + Utility.MultiArrowsIcon + " " + EquipmentItemCopyToEdit.Durability.DurabilityDisplay);
		}
		else
		{
			float num5 = ((num == 0f || refillPerScrap == 0f) ? 0f : Mathf.Ceil(num / refillPerScrap));
			System.Collections.Generic.List<string> list2 = new System.Collections.Generic.List<string>();
			int num6 = ((overrideIndex == -1) ? ScrapSelector.GetIndex() : overrideIndex);
			int num7 = (int)num5 + num6;
			int num8 = Mathf.Min(num7, PlaceholderScrapItem.itenCount + num6);
			for (int j = 0; j < num8 + 1; j++)
			{
				list2.Add(j + "/" + num7 + " " + PlaceholderScrapItem.DisplayName);
			}
			ScrapSelector.Wrap = false;
			ScrapSelector.SetTextList(list2, OnModifyScrapAmount, OnModifyScrapAmount);
			ScrapSelector.SetIndex(num6);
			int index3 = ScrapSelector.GetIndex();
			if (StartingAmountScrapCount - index3 > 0)
			{
				PlaceholderScrapItem.itenCount = StartingAmountScrapCount - index3;
			}
			else
			{
				PlaceholderScrapItem.itenCount = 0;
			}
			ScrapItem.SetItem(PlaceholderScrapItem);
			EquippedDurability.SetText("<sprite name=\"durabilityIcon\">  " + (int)(EquipmentItemCopyToEdit.Durability.Durability - StartingDurabilityDmg) + " " + Utility.MultiArrowsIcon + " " + EquipmentItemCopyToEdit.Durability.DurabilityDisplay);
		}
		_updateToggles = true;
	}

	public void OnClose()
	{
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Materials are removed one unit at a time until inventory matches the preview counts, then
	/// the copy's damage goes to the real item.
	/// </summary>
	public void OnApply()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.RepairItem);
		if (IsFromMerchant)
		{
			GuildManager.Instance.ModifyGold(-EquipmentItem.GetCostOfRepair(), GuildManager.GoldOriginType.Repair);
			EquipmentItem.Durability.DurabilityDmgTracker = 0f;
		}
		else
		{
			Item itemFromGuildInventory = GuildManager.Instance.GetItemFromGuildInventory(PlaceholderMatItem.uniqueID);
			if (itemFromGuildInventory != null)
			{
				int num = itemFromGuildInventory.itenCount - PlaceholderMatItem.itenCount;
				for (int i = 0; i < num; i++)
				{
					GuildManager.Instance.RemoveItemFromGuildInventory(itemFromGuildInventory.uniqueID);
				}
			}
			Item itemFromGuildInventory2 = GuildManager.Instance.GetItemFromGuildInventory(PlaceholderScrapItem.uniqueID);
			if (itemFromGuildInventory2 != null)
			{
				int num2 = itemFromGuildInventory2.itenCount - PlaceholderScrapItem.itenCount;
				for (int j = 0; j < num2; j++)
				{
					GuildManager.Instance.RemoveItemFromGuildInventory(itemFromGuildInventory2.uniqueID);
				}
			}
			EquipmentItem.Durability.DurabilityDmgTracker = EquipmentItemCopyToEdit.Durability.DurabilityDmgTracker;
		}
		if (Screen != null)
		{
			Screen.ItemRepaired(EquipmentItem);
		}
		OnClose();
	}
}
