/*
 * Popup for repairing one equipment item, either with gold at a merchant or with repair material
 * and scrap from the guild inventory. SetItem fills the header and, for equipment, calls
 * UpdateMatReqs, which copies the item and sets up either the gold cost or two quantity selectors.
 * Changing a selector runs OnModifyMatAmount or OnModifyScrapAmount. These update the placeholder
 * stack counts and recompute the durability preview on the copy, and UpdateToggles rebuilds the
 * selectors' options. OnApply takes the gold or the used items, writes the preview's damage back
 * to the real item, notifies Screen and destroys the popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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

	/// <summary>
	/// Preview copy whose damage changes with the selectors; the real item changes only in OnApply.
	/// </summary>
	[SerializeField]
	protected Equipment EquipmentItemCopyToEdit;

	public IEquipmentItemSelectable Screen;

	/// <summary>
	/// Copies of the inventory stacks; their counts show what would remain after the chosen
	/// amounts, and OnApply works out usage from them.
	/// </summary>
	private Item PlaceholderMatItem;

	private Item PlaceholderScrapItem;

	/// <summary>
	/// Stack counts at setup time; subtracting a selector index from them gives the remaining
	/// count.
	/// </summary>
	private int StartingAmountMatCount;

	private int StartingAmountScrapCount;

	/// <summary>
	/// Durability restored by one unit of material or scrap, or 0 when the item needs none of that
	/// kind.
	/// </summary>
	private float refillPerMat;

	private float refillPerScrap;

	/// <summary>
	/// Damage on the real item at setup; previews subtract the restored amounts from this value.
	/// </summary>
	private float StartingDurabilityDmg;

	public bool IsFromMerchant;

	/// <summary>
	/// Guard flag: while UpdateToggles runs, any nested call into it, such as one from a selector
	/// callback, returns at once.
	/// </summary>
	private bool _updateToggles = true;

	public void Awake()
	{
		// The button stays disabled until enough gold or a chosen amount enables it.
		RepairButton.interactable = false;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		base.HasSoloFocus = true;
		TioInputManager.Instance.SetReticleVisible(isVisible: true);
	}

	public virtual void SetItem(Item item, bool isFromMerchant = false)
	{
		IsFromMerchant = isFromMerchant;
		// Only equipment has durability; other items show just their name, with blank durability
		// and type.
		if (item != null && item is Equipment)
		{
			EquipmentItem = item as Equipment;
			if (EquipmentItem is ArmorEquipment)
			{
				ArmorEquipment armor = EquipmentItem as ArmorEquipment;
				EquippedItemType.SetText(EquipmentItem.ItemRarityWithColors + " " + armor.GetArmorTypeDisplay());
			}
			else if (EquipmentItem is WeaponEquipment)
			{
				WeaponEquipment weapon = EquipmentItem as WeaponEquipment;
				weapon.GetSubStatModifier(CharacterEnums.CharacterSubStats.ATK).ToString();
				EquippedItemType.SetText(EquipmentItem.ItemRarityWithColors + " " + weapon.GetWeaponTypeDisplay());
			}
			else if (EquipmentItem is OffhandEquipment)
			{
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
		// A null item clears the graphic, the name and the type.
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
		EquipmentItemCopyToEdit = EquipmentItem.getCopy() as Equipment;
		// The preview starts from the real item's current damage.
		EquipmentItemCopyToEdit.Durability.DurabilityDmgTracker = EquipmentItem.Durability.DurabilityDmgTracker;
		StartingDurabilityDmg = EquipmentItem.Durability.DurabilityDmgTracker;
		if (IsFromMerchant)
		{
			MatSelector.gameObject.SetActive(false);
			ScrapSelector.gameObject.SetActive(false);
			RepairCost.gameObject.SetActive(true);
			int costOfRepair = EquipmentItem.GetCostOfRepair();
			// At a merchant the button is enabled only when the guild has at least the repair cost
			// in gold; otherwise the cost is shown in red.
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
			Item mat = GuildManager.Instance.GetItemFromGuildInventory(EquipmentItem.RepairMat);
			bool hasMat = true;
			// A missing material becomes a count-0 copy so the icon still shows; hasMat disables
			// its selector.
			if (mat == null)
			{
				hasMat = false;
				mat = DynamicDataManager.Instance.LootManager.GetCopyOfItem(EquipmentItem.RepairMat);
				mat.itenCount = 0;
			}
			// Scrap is looked up by the fixed id tioScrap and, like the material, becomes a
			// count-0 copy when the guild has none.
			Item scrap = GuildManager.Instance.GetItemFromGuildInventory("tioScrap");
			bool hasScrap = true;
			if (scrap == null)
			{
				hasScrap = false;
				scrap = DynamicDataManager.Instance.LootManager.GetCopyOfItem("tioScrap");
				scrap.itenCount = 0;
			}
			PlaceholderMatItem = mat.getCopy();
			PlaceholderScrapItem = scrap.getCopy();
			RepairMat.AlwaysShowAmount = hasMat;
			ScrapItem.AlwaysShowAmount = hasScrap;
			// A selector is usable only when the real stack exists and is not empty.
			MatSelector.SetEnabled(hasMat && PlaceholderMatItem.itenCount > 0);
			ScrapSelector.SetEnabled(hasScrap && PlaceholderScrapItem.itenCount > 0);
			RepairMat.HideCost();
			ScrapItem.HideCost();
			float repairMatCount = EquipmentItem.RepairMatCount;
			float repairScrapCount = EquipmentItem.RepairScrapCount;
			float durability = EquipmentItem.Durability.Durability;
			// Refill per unit is the full durability divided by the item's unit count, rounded up;
			// e.g. durability 100 with 3 materials gives 34 each, so 3 materials cover a full
			// repair.
			refillPerMat = ((repairMatCount == 0f) ? 0f : Mathf.Ceil(durability / repairMatCount));
			refillPerScrap = ((repairScrapCount == 0f) ? 0f : Mathf.Ceil(durability / repairScrapCount));
			StartingAmountMatCount = PlaceholderMatItem.itenCount;
			StartingAmountScrapCount = PlaceholderScrapItem.itenCount;
			// Both option lists are built before each selector is reset to index 0 and its first
			// preview runs.
			UpdateToggles(updateScrap: false);
			UpdateToggles(updateScrap: true);
			if (hasMat)
			{
				MatSelector.SetIndex(0);
				OnModifyMatAmount(0);
			}
			if (hasScrap)
			{
				ScrapSelector.SetIndex(0);
				OnModifyScrapAmount(0);
			}
			RepairMat.SetAsEnabledState(hasMat);
			ScrapItem.SetAsEnabledState(hasScrap);
			RepairMat.SetItem(PlaceholderMatItem);
			ScrapItem.SetItem(PlaceholderScrapItem);
		}
	}

	private void OnModifyMatAmount(int index)
	{
		// The remaining count is the starting count minus the chosen index, floored at 0.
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
		// When the combined choice fully repairs the preview, the scrap amount is cut back to what
		// the material leaves uncovered. For example, damage 50 and one material worth 34 leave
		// 16, which at 20 per scrap needs one unit; the scrap selector is then rebuilt at that
		// index.
		if (EquipmentItemCopyToEdit.Durability.DurabilityDmgTracker == 0f)
		{
			int matRestored = (int)Mathf.Ceil(MatSelector.GetIndex() * refillPerMat);
			float damageLeft = StartingDurabilityDmg - matRestored;
			// If refillPerScrap is 0, scrap restores nothing, so none is needed.
			int scrapNeeded = ((refillPerScrap == 0f) ? 0 : ((int)Mathf.Max(0f, Mathf.Ceil(damageLeft / refillPerScrap))));
			if (StartingAmountScrapCount - scrapNeeded > 0)
			{
				PlaceholderScrapItem.itenCount = StartingAmountScrapCount - scrapNeeded;
			}
			else
			{
				PlaceholderScrapItem.itenCount = 0;
			}
			ScrapItem.SetItem(PlaceholderScrapItem);
			UpdateToggles(updateScrap: true, scrapNeeded);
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

	private void UpdateDurabilityDisplay()
	{
		// Restored durability is the chosen count times the per-unit refill, rounded up. The
		// preview's damage is the starting damage minus both amounts, never below 0.
		int matRestored = (int)Mathf.Ceil(MatSelector.GetIndex() * refillPerMat);
		int scrapRestored = (int)Mathf.Ceil(ScrapSelector.GetIndex() * refillPerScrap);
		EquipmentItemCopyToEdit.Durability.DurabilityDmgTracker = Mathf.Max(0f, StartingDurabilityDmg - matRestored - scrapRestored);
		// Shows the durability before repair, an arrow, and then the preview's durability.
		EquippedDurability.SetText("<sprite name=\"durabilityIcon\">  " + (int)(EquipmentItemCopyToEdit.Durability.Durability - StartingDurabilityDmg) + " " + Utility.MultiArrowsIcon + " " + EquipmentItemCopyToEdit.Durability.DurabilityDisplay);
		// The button is enabled only when the current choice restores something.
		RepairButton.interactable = matRestored > 0 || scrapRestored > 0;
	}

	private void UpdateToggles(bool updateScrap, int overrideIndex = -1)
	{
		if (!_updateToggles)
		{
			return;
		}
		_updateToggles = false;
		// Damage still left on the preview under the current choice.
		float damageLeft = EquipmentItemCopyToEdit.Durability.Durability - EquipmentItemCopyToEdit.Durability.CurrentDurability;
		if (!updateScrap)
		{
			// Options run from 0 up to the units already chosen plus those still needed, capped by
			// the starting stock. For example, 2 chosen, 1 more needed and 5 in stock give a total
			// of 3 and the options 0/3 to 3/3.
			float needed = ((damageLeft == 0f || refillPerMat == 0f) ? 0f : Mathf.Ceil(damageLeft / refillPerMat));
			System.Collections.Generic.List<string> options = new System.Collections.Generic.List<string>();
			int index = MatSelector.GetIndex();
			int total = (int)needed + index;
			int maxOption = Mathf.Min(total, PlaceholderMatItem.itenCount + index);
			for (int i = 0; i < maxOption + 1; i++)
			{
				options.Add(i + "/" + total + " " + PlaceholderMatItem.DisplayName);
			}
			MatSelector.Wrap = false;
			MatSelector.SetTextList(options, OnModifyMatAmount, OnModifyMatAmount);
			// Restores the earlier index after the list is replaced, then takes the remaining
			// stack from the index the selector actually holds.
			MatSelector.SetIndex(index);
			int newIndex = MatSelector.GetIndex();
			if (StartingAmountMatCount - newIndex > 0)
			{
				PlaceholderMatItem.itenCount = StartingAmountMatCount - newIndex;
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
			float needed = ((damageLeft == 0f || refillPerScrap == 0f) ? 0f : Mathf.Ceil(damageLeft / refillPerScrap));
			System.Collections.Generic.List<string> options = new System.Collections.Generic.List<string>();
			// OnModifyMatAmount passes the reduced scrap count as overrideIndex, so the list is
			// built around that value instead of the selector's current index.
			int index = ((overrideIndex == -1) ? ScrapSelector.GetIndex() : overrideIndex);
			int total = (int)needed + index;
			int maxOption = Mathf.Min(total, PlaceholderScrapItem.itenCount + index);
			for (int j = 0; j < maxOption + 1; j++)
			{
				options.Add(j + "/" + total + " " + PlaceholderScrapItem.DisplayName);
			}
			ScrapSelector.Wrap = false;
			ScrapSelector.SetTextList(options, OnModifyScrapAmount, OnModifyScrapAmount);
			ScrapSelector.SetIndex(index);
			int newIndex = ScrapSelector.GetIndex();
			if (StartingAmountScrapCount - newIndex > 0)
			{
				PlaceholderScrapItem.itenCount = StartingAmountScrapCount - newIndex;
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

	public void OnApply()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.RepairItem);
		if (IsFromMerchant)
		{
			// A merchant repair charges the current repair cost and clears all damage.
			GuildManager.Instance.ModifyGold(-EquipmentItem.GetCostOfRepair(), GuildManager.GoldOriginType.Repair);
			EquipmentItem.Durability.DurabilityDmgTracker = 0f;
		}
		else
		{
			Item matInInventory = GuildManager.Instance.GetItemFromGuildInventory(PlaceholderMatItem.uniqueID);
			if (matInInventory != null)
			{
				// Units used are the inventory count minus the placeholder's remaining count,
				// removed one at a time by unique id.
				int matsUsed = matInInventory.itenCount - PlaceholderMatItem.itenCount;
				for (int i = 0; i < matsUsed; i++)
				{
					GuildManager.Instance.RemoveItemFromGuildInventory(matInInventory.uniqueID);
				}
			}
			Item scrapInInventory = GuildManager.Instance.GetItemFromGuildInventory(PlaceholderScrapItem.uniqueID);
			if (scrapInInventory != null)
			{
				int scrapUsed = scrapInInventory.itenCount - PlaceholderScrapItem.itenCount;
				for (int j = 0; j < scrapUsed; j++)
				{
					GuildManager.Instance.RemoveItemFromGuildInventory(scrapInInventory.uniqueID);
				}
			}
			// Outside a merchant the preview's damage is applied, so a partial repair leaves some
			// damage.
			EquipmentItem.Durability.DurabilityDmgTracker = EquipmentItemCopyToEdit.Durability.DurabilityDmgTracker;
		}
		if (Screen != null)
		{
			Screen.ItemRepaired(EquipmentItem);
		}
		OnClose();
	}
}
