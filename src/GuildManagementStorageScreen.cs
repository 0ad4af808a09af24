/*
 * Shows the guild's unequipped inventory as a filtered, sorted grid of item slots and lets the
 * player discard or repair items. Each filter, sort, discard or repair change ends in BuildLists,
 * which destroys the slot objects and rebuilds them from GuildManager's inventory. The first build
 * happens in _init, one frame after OnEnable, and OnDisable resets the filter so that call always
 * rebuilds. HandleInput lets the scroll rect act first. ItemSelected, the IEquipmentItemSelectable
 * callback, checks active quests before offering a discard popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TIO.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuildManagementStorageScreen
	: BaseGuildManagementScreen,
		IEquipmentItemSelectable
{
	[SerializeField]
	private GameObject ListItemPrefab;

	[SerializeField]
	private TioScrollRect ItemsScrollRect;

	[SerializeField]
	private UiHintObject SortHint;

	[SerializeField]
	private TextMeshProUGUI Header;

	[SerializeField]
	private TextWithTooltip FilterName;

	/// <summary>
	/// Starts as Other and is set back to Other in OnDisable, so the
	/// ChangeFilter(StorageFilter.Total) made by _init always sees a change and builds the list.
	/// </summary>
	private StorageFilter Filter = StorageFilter.Other;

	private IList<BaseClass> Roster;

	private GearSort Sort;

	[SerializeField]
	private GameObject RepairPrefab;

	private GameObject RepairItemScreen;

	[SerializeField]
	private TMP_Dropdown FilterDropdown;

	/// <summary>
	/// The prefab is parented under the object tagged "Canvas" with worldPositionStays false, so it
	/// keeps its own layout values instead of its world position. A zero anchored position then
	/// centres it, and it gets the item plus a reference to this screen. An object with that tag
	/// must exist, or the parenting call fails.
	/// </summary>
	public void RepairItem(Item item, GameObject prefab)
	{
		RepairItemScreen = UnityEngine.Object.Instantiate(
			prefab,
			UnityEngine.Vector3.zero,
			UnityEngine.Quaternion.identity
		);
		RepairItemScreen.transform.SetParent(
			GameObject.FindGameObjectWithTag("Canvas").transform,
			worldPositionStays: false
		);
		RepairItemScreen.GetComponent<RectTransform>().anchoredPosition =
			new UnityEngine.Vector2(0f, 0f);
		RepairItemScreen.GetComponent<RepairItemScreen>().SetItem(item);
		RepairItemScreen.GetComponent<RepairItemScreen>().Screen = this;
	}

	/// <summary>
	/// Dropdown indices follow the option order added in Awake, so 0 ("All") maps to Total and 5
	/// ("Other") to Other. Unlike ChangeFilter, this rebuilds even when the filter is unchanged and
	/// leaves the scroll focus alone.
	/// </summary>
	public void OnFilterChanged()
	{
		// The dropdown's choice sets Filter; ChangeFilter and the tab inputs set it directly.
		switch (FilterDropdown.value)
		{
			case 0:
				Filter = StorageFilter.Total;
				break;
			case 1:
				Filter = StorageFilter.Weapons;
				break;
			case 2:
				Filter = StorageFilter.Armor;
				break;
			case 3:
				Filter = StorageFilter.Offhand;
				break;
			case 4:
				Filter = StorageFilter.Enchantment;
				break;
			case 5:
				Filter = StorageFilter.Other;
				break;
		}
		BuildLists();
	}

	public void Awake()
	{
		Header.SetText(ScriptLocalization.tio_GuildStorageHeader);
		SortHint.SetHint("Sort", "Sort: " + Sort.ToString());
		Hints = new List<HintObject>();
		Hints.Add(new HintObject("Move", "Navigate"));
		Hints.Add(new HintObject("Repair Item", "Repair Item"));
		Hints.Add(new HintObject("Cancel", "Close"));
		FilterDropdown.ClearOptions();
		// This option order must match the index switch in OnFilterChanged.
		FilterDropdown.AddOptions(
			new List<string>
			{
				"All",
				"Weapons",
				"Armor",
				"Offhand",
				"Enchantments",
				"Other"
			}
		);
	}

	protected override void OnCloseButton()
	{
		base.OnCloseButton();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnFilterAll()
	{
		ChangeFilter(StorageFilter.Total);
	}

	public void OnFilterWeapons()
	{
		ChangeFilter(StorageFilter.Weapons);
	}

	public void OnFilterArmor()
	{
		ChangeFilter(StorageFilter.Armor);
	}

	public void OnFilterAccessories()
	{
		ChangeFilter(StorageFilter.Offhand);
	}

	/// <summary>
	/// Resources has no case in BuildLists, so this filter lists every unequipped item, as Total
	/// does.
	/// </summary>
	public void OnFilterResources()
	{
		ChangeFilter(StorageFilter.Resources);
	}

	public void OnFilterOther()
	{
		ChangeFilter(StorageFilter.Other);
	}

	/// <summary>
	/// Choosing the current filter again does nothing; a real change rebuilds and moves focus back
	/// to the zero position.
	/// </summary>
	public void ChangeFilter(StorageFilter filter)
	{
		if (Filter != filter)
		{
			Filter = filter;
			BuildLists();
			ItemsScrollRect.FocusBasedOnPosition(UnityEngine.Vector2.zero);
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		Inputs.Add(
			TioInputManager.Instance.RegisterInput(
				"MoveAlt",
				HandleInput,
				this
			)
		);
		Inputs.Add(
			TioInputManager.Instance.RegisterInput(
				"Confirm",
				HandleInput,
				this
			)
		);
		Inputs.Add(
			TioInputManager.Instance.RegisterInput(
				"PrevTab",
				HandleInput,
				this
			)
		);
		Inputs.Add(
			TioInputManager.Instance.RegisterInput(
				"NextTab",
				HandleInput,
				this
			)
		);
		Inputs.Add(
			TioInputManager.Instance.RegisterInput("Sort", HandleInput, this)
		);
		Inputs.Add(
			TioInputManager.Instance.RegisterInput(
				"ScrollWheel",
				HandleInput,
				this
			)
		);
		Inputs.Add(
			TioInputManager.Instance.RegisterInput(
				"Repair Item",
				HandleInput,
				this
			)
		);
		HasSoloFocus = true;
		UpdateHints();
		TioInputManager.Instance.SetReticleVisible(isVisible: true);
		// The first list build is deferred to _init so it runs after this frame rather than during
		// enabling.
		StartCoroutine(_init());
	}

	private IEnumerator _init()
	{
		yield return new WaitForEndOfFrame();
		OnFilterAll();
	}

	/// <summary>
	/// Object.Destroy takes effect after the current update, so the old slots still exist while
	/// BuildLists adds new ones in the same frame.
	/// </summary>
	private void DestroyLists()
	{
		foreach (Transform item in ItemsScrollRect.content.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
	}

	public void MouseOver(Item item) { }

	/// <summary>
	/// Items that cannot be discarded are ignored unless they are readable or trade goods.
	/// Otherwise, the first active quest whose MustNotSellitems lists the item's generated id
	/// decides the outcome. If that quest's node name contains "campaign" in any case, an OK-only
	/// popup keeps the item; any other quest gets a warning whose Discard button goes through
	/// _discardAndCheckQuest. With no match, a plain confirmation removes the item.
	/// </summary>
	public void ItemSelected(
		Item item,
		bool equipItem,
		PointerEventData eventData
	)
	{
		if (
			!item.CanDiscard
			&& item.itemType != ItemType.Readable
			&& !(item is TradeGoodItem)
		)
		{
			return;
		}
		bool discardFreely = true;
		foreach (CachedQuest activeQuest in GuildManager.Instance.GetAllActiveQuests())
		{
			bool foundContract = false;
			foreach (string mustNotSellitem in activeQuest.MustNotSellitems)
			{
				if (item.generatedUniqueId.Value == mustNotSellitem)
				{
					foundContract = true;
					if (activeQuest.Quest.NodeName.ToLowerInvariant().Contains("campaign"))
					{
						GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop(
							"Cannot Sell Item",
							"This item ("
							+ item.DisplayName
							+ ") is required for an important contract. ("
							+ ScriptedSceneUiPanel.ParseText(activeQuest.Name, activeQuest)
							+ ") You cannot discard this item."
						);
						genPop.AddOkButton();
						genPop.Show();
					}
					else
					{
						GenPop p = PopupManager.Instance.SpawnSimpleGenPop(
							"Warning",
							"This item ("
							+ item.DisplayName
							+ ") is required for a contract. ("
							+ ScriptedSceneUiPanel.ParseText(activeQuest.Name, activeQuest)
							+ ") If you discard the item, the contract will be abandoned."
						);
						p.AddButton(
							"Discard",
							delegate
							{
								_discardAndCheckQuest(item);
								p.Shutdown();
							}
						);
						p.AddCancelButton();
						p.Show();
					}
					discardFreely = false;
					break;
				}
			}
			// Stopping at the first matching quest keeps it to one popup.
			if (foundContract)
			{
				break;
			}
		}
		// discardFreely is false when a contract popup was shown, so the plain discard confirmation must
		// not be shown as well.
		if (!discardFreely)
		{
			return;
		}
		GenPop confirmPop = PopupManager.Instance.SpawnSimpleGenPop(
			"Discard Item?",
			"Do you want to discard this item?\n\n"
			+ item.itemName
			+ "\n"
			+ item.itemDesc
		);
		confirmPop.AddButton(
			"Discard",
			delegate
			{
				GuildManager.Instance.RemoveItemFromGuildInventory(item);
				BuildLists();
				confirmPop.Shutdown();
			}
		);
		confirmPop.AddCancelButton();
		confirmPop.Show();
	}

	/// <summary>
	/// Repeats the quest search because it runs later, from the popup button. The first quest
	/// listing the item is failed by node name before the item leaves the inventory. An empty name
	/// means no match, and the item is removed anyway.
	/// </summary>
	private void _discardAndCheckQuest(Item item)
	{
		string questNodeName = "";
		foreach (CachedQuest activeQuest in GuildManager.Instance.GetAllActiveQuests())
		{
			bool found = false;
			foreach (string mustNotSellitem in activeQuest.MustNotSellitems)
			{
				if (item.generatedUniqueId.Value == mustNotSellitem)
				{
					questNodeName = activeQuest.Quest.NodeName;
					found = true;
					break;
				}
			}
			if (found)
			{
				break;
			}
		}
		if (questNodeName != "")
		{
			QuestAndDialogueLoader.Instance.FailQuest(questNodeName);
		}
		GuildManager.Instance.RemoveItemFromGuildInventory(item);
		BuildLists();
	}

	private void BuildLists()
	{
		DestroyLists();
		if (TioInputManager.UsingController)
		{
			ItemsScrollRect.SetCurSelection();
		}
		int stashSize = GuildManager.Instance.GetStashSize();
		// slotCount counts the items that passed the filter; it is used both for padding and for the
		// over-capacity test.
		int slotCount = 0;
		List<Item> sortedList = new List<Item>();
		foreach (Item storedItem in GuildManager.Instance.GuildInventoryItemsNotEquipped)
		{
			// Filters without a case here, such as Total and Resources, let every item through.
			// Other excludes weapons, armor, offhands, enchantments and consumables, so
			// accessories appear under both Accessories and Other.
			switch (Filter)
			{
				case StorageFilter.Weapons:
					if (storedItem.itemType != ItemType.Weapon)
					{
						continue;
					}
					break;
				case StorageFilter.Armor:
					if (storedItem.itemType != ItemType.Armor)
					{
						continue;
					}
					break;
				case StorageFilter.Accessories:
					if (storedItem.itemType != ItemType.Accessory)
					{
						continue;
					}
					break;
				case StorageFilter.Consumables:
					if (!storedItem.IsConsumable)
					{
						continue;
					}
					break;
				case StorageFilter.Offhand:
					if (storedItem.itemType != ItemType.OffHand)
					{
						continue;
					}
					break;
				case StorageFilter.Enchantment:
					if (storedItem.itemType != ItemType.Enchantment)
					{
						continue;
					}
					break;
				case StorageFilter.Other:
					if (
						storedItem.itemType == ItemType.Armor
						|| storedItem.itemType == ItemType.OffHand
						|| storedItem.itemType == ItemType.Weapon
						|| storedItem.IsConsumable
						|| storedItem.itemType == ItemType.Enchantment
					)
					{
						continue;
					}
					break;
			}
			sortedList.Add(storedItem);
			slotCount++;
		}
		// OrderBy and OrderByDescending are stable, so items with equal cost or rarity keep
		// inventory order.
		switch (Sort)
		{
			case GearSort.CostHigh:
				sortedList = sortedList.OrderByDescending((Item c) => c.GetCost()).ToList();
				break;
			case GearSort.CostLow:
				sortedList = sortedList.OrderBy((Item c) => c.GetCost()).ToList();
				break;
			case GearSort.Rarity:
				sortedList = sortedList.OrderByDescending((Item c) => c.rarity).ToList();
				break;
		}
		foreach (Item item in sortedList)
		{
			EquipScreenItemGraphic slot = UnityEngine.Object.Instantiate(
				ListItemPrefab,
				ItemsScrollRect.content
			)
				.GetComponent<EquipScreenItemGraphic>();
			slot.Screen = this;
			slot.SetItem(item);
		}
		int filteredCount = slotCount;
		// Pads the grid up to 32 slots. With 5 filtered items, the test runs from 5 to 31 and adds
		// 27 empty slots; with 32 or more, it adds none.
		while (slotCount++ < 32)
		{
			EquipScreenItemGraphic emptySlot = UnityEngine.Object.Instantiate(
					ListItemPrefab,
					ItemsScrollRect.content
				)
				.GetComponent<EquipScreenItemGraphic>();
			emptySlot.Screen = this;
		}
		// The header shows this whole-inventory count, while the red test below compares the
		// filtered count with stashSize.
		int count = GuildManager.Instance.GuildInventoryItemsNotEquipped.Count;
		if (stashSize == 99)
		{
			FilterName.SetText(Filter.ToString(), "");
			return;
		}
		// Example: with stashSize 20, 25 items under Weapons and 30 unequipped in all, the header
		// reads "Weapons (30/20)" in red.
		if (filteredCount > stashSize)
		{
			FilterName.SetText(
				Filter.ToString()
					+ " <color=red>("
					+ count
					+ "/"
					+ stashSize
					+ ")</color>",
				"over-encumbered"
			);
			return;
		}
		FilterName.SetText(
			Filter.ToString()
				+ " ("
				+ count
				+ "/"
				+ stashSize
				+ ")",
			""
		);
	}

	protected override void OnDisable()
	{
		DestroyLists();
		// Filter is reset before the base class runs; the Filter field explains why the reset
		// matters.
		Filter = StorageFilter.Other;
		base.OnDisable();
	}

	/// <summary>
	/// Only actions the scroll rect leaves unhandled reach the switch, and each case acts only when
	/// AsBool is true. Only Confirm sets handled here.
	/// </summary>
	private bool HandleInput(string action, HandledInputObject inputValue)
	{
		bool handled = ItemsScrollRect.HandleInput(action, inputValue);
		if (!handled)
		{
			switch (action)
			{
				case "Repair Item":
					if (inputValue.AsBool)
					{
						// Repairs the item of the first hover panel found whose equipped header is
						// hidden; if no such panel exists, nothing opens.
						ItemDescriptionCondensedHover[] hovers = UnityEngine.Object.FindObjectsOfType<ItemDescriptionCondensedHover>();
						for (int i = 0; i < hovers.Length; i++)
						{
							if (
								hovers[i] != null
								&& !hovers[i].EquippedHeader.activeInHierarchy
							)
							{
								RepairItem(hovers[i].GetItem(), RepairPrefab);
								break;
							}
						}
					}
					break;
				case "Sort":
					if (inputValue.AsBool)
					{
						// Cycles default, CostHigh, CostLow, Rarity; any other value, Rarity
						// included, goes to Rarity.
						if (Sort == default(GearSort))
						{
							Sort = GearSort.CostHigh;
						}
						else if (Sort == GearSort.CostHigh)
						{
							Sort = GearSort.CostLow;
						}
						else
						{
							Sort = GearSort.Rarity;
						}
						SortHint.SetHint("Sort", "Sort: " + Sort.ToString());
						BuildLists();
					}
					break;
				case "NextTab":
					if (inputValue.AsBool)
					{
						// Steps Weapons to Armor to Offhand, and Accessories to Resources to
						// Other; any other filter, Total and Offhand included, stays.
						switch (Filter)
						{
							case StorageFilter.Weapons:
								ChangeFilter(StorageFilter.Armor);
								break;
							case StorageFilter.Armor:
								ChangeFilter(StorageFilter.Offhand);
								break;
							case StorageFilter.Accessories:
								ChangeFilter(StorageFilter.Resources);
								break;
							case StorageFilter.Resources:
								ChangeFilter(StorageFilter.Other);
								break;
						}
					}
					break;
				case "PrevTab":
					if (inputValue.AsBool)
					{
						// Steps Other to Resources to Offhand to Armor to Weapons; any other
						// filter stays.
						switch (Filter)
						{
							case StorageFilter.Armor:
								ChangeFilter(StorageFilter.Weapons);
								break;
							case StorageFilter.Offhand:
								ChangeFilter(StorageFilter.Armor);
								break;
							case StorageFilter.Resources:
								ChangeFilter(StorageFilter.Offhand);
								break;
							case StorageFilter.Other:
								ChangeFilter(StorageFilter.Resources);
								break;
						}
					}
					break;
				case "Confirm":
					if (inputValue.AsBool)
					{
						// Claims the action even though the scroll rect declined it.
						ItemsScrollRect.SelectItem();
						handled = true;
					}
					break;
			}
		}
		return handled;
	}

	public void MouseExit(Item item) { }

	public void ItemRepaired(Item item)
	{
		BuildLists();
	}

	public void RepairItem(Item item) { }
}
