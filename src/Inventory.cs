/*
 * Grid inventory UI in which each child of SlotContainer is a slot, and an item occupies a slot as
 * that slot's first child carrying an ItemOnObject. After each change, updateItemList rebuilds
 * ItemsInInventory from the slots, so the slots rather than the list decide what is held. The
 * inventory can also show a loot list and marks entries as looted on close when their items were
 * taken out. UseItem sends a consumable to the ItemConsumed event and sends anything else to
 * ItemEquip once every CanWeEquipItem handler agrees.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public delegate void ItemDelegate(Item item);
    public delegate void ConsumeDelegate(ConsumeItem item);
    public delegate bool CanEquipDelegate(Item item);

    public static event ItemDelegate ItemEquip;
    public static event ItemDelegate UnEquipItem;
    public static event ConsumeDelegate ItemConsumed;
    public static event CanEquipDelegate CanWeEquipItem;

    [SerializeField]
    public GameObject SlotContainer;

    [SerializeField]
    protected GameObject prefabSlot;

    [SerializeField]
    protected GameObject prefabItem;

    public int width = 4;
    public int height = 3;
    public int slotSize = 50;

    public List<Item> ItemsInInventory = new List<Item>();

    /// <summary>
    /// Loot entries shown by the current open; null when the inventory was opened without loot.
    /// </summary>
    private List<LootDetails> mLoot;

    public virtual void getPrefabs()
    {
        if (prefabSlot == null)
        {
            prefabSlot = Loader.Instance.LoadAsset("Prefabs/UI/Inventory/Slot.prefab");
        }
        if (prefabItem == null)
        {
            prefabItem = Loader.Instance.LoadAsset("Prefabs/UI/Inventory/Item.prefab");
        }
    }

    private void updateSlotAmount()
    {
        getPrefabs();
        int slots = width * height;
        // Adds slots, then destroys them from the end, until the count matches width * height,
        // which is 12 slots for 4 by 3.
        while (SlotContainer.transform.childCount < slots)
        {
            GameObject slot = Instantiate(prefabSlot);
            slot.transform.SetParent(SlotContainer.transform, false);
        }
        for (int i = SlotContainer.transform.childCount - 1; i >= slots; i--)
        {
            Destroy(SlotContainer.transform.GetChild(i).gameObject);
        }
    }

    public void openInventory()
    {
        gameObject.SetActive(true);
        ReloadInventoryScreen();
    }

    public void openInventory(List<LootDetails> loot)
    {
        mLoot = loot;
        ItemsInInventory = new List<Item>();
        foreach (LootDetails detail in loot)
        {
            // Entries that are already looted, or whose ID the guild cannot resolve, are left out.
            Item item = detail.looted ? null : GuildManager.Instance.GetItemByID(detail.uniqueItemId);
            if (item != null)
            {
                ItemsInInventory.Add(item);
            }
        }
        openInventory();
    }

    public void closeInventory()
    {
        if (mLoot != null)
        {
            foreach (LootDetails detail in mLoot)
            {
                // An entry becomes looted when no shown item carries its ID any more, and once
                // looted it stays looted.
                detail.looted = detail.looted || !ItemsInInventory.Exists(i => i.generatedUniqueId == detail.uniqueItemId);
            }
            mLoot = null;
        }
        gameObject.SetActive(false);
        EventManager.Instance.TriggerInventoryClosed(this);
    }

    public void ReloadInventoryScreen()
    {
        // Copied first because RemoveAllFromSlots replaces ItemsInInventory and each
        // addItemToInventory call rebuilds it.
        List<Item> items = new List<Item>(ItemsInInventory);
        RemoveAllFromSlots();
        updateSlotAmount();
        foreach (Item item in items)
        {
            // Re-added without stacking, so each former entry gets its own slot again.
            addItemToInventory(item, -1, false, false);
        }
        updateItemList();
    }

    public void RemoveAllFromSlots()
    {
        if (SlotContainer != null)
        {
            foreach (Transform slot in SlotContainer.transform)
            {
                for (int i = slot.childCount - 1; i >= 0; i--)
                {
                    Transform child = slot.GetChild(i);
                    // Detached before Destroy so the slot's childCount reads zero at once, since
                    // Destroy only takes effect at the end of the frame.
                    child.SetParent(null, false);
                    Destroy(child.gameObject);
                }
            }
        }
        ItemsInInventory = new List<Item>();
    }

    public void addItemToInventory(Item item)
    {
        addItemToInventory(item, -1, false, true);
    }

    /// <summary>
    /// Picks the slot in this order: when slotToAddTo is -1 and stackable is set, it merges into
    /// the first matching stack that is not full. Otherwise it uses slotToAddTo if that slot is
    /// empty or overrideSlot is set. Otherwise it uses the first empty slot. When no slot is empty,
    /// the item is not added.
    /// </summary>
    public virtual void addItemToInventory(Item item, int slotToAddTo, bool overrideSlot, bool stackable)
    {
        getPrefabs();
        int pos = slotToAddTo;
        if (pos == -1 && stackable)
        {
            pos = getPositionOfItem(item);
            if (pos != -1)
            {
                // The whole itenCount is added, and maxStack is checked only when the stack is
                // chosen, so 3 added onto 9 with maxStack 10 gives 12.
                SlotContainer.transform.GetChild(pos).GetChild(0).GetComponent<ItemOnObject>().item.itenCount += item.itenCount;
                updateItemList();
                return;
            }
        }
        if (pos == -1 || (!overrideSlot && SlotContainer.transform.GetChild(pos).childCount > 0))
        {
            pos = -1;
            for (int i = 0; i < SlotContainer.transform.childCount; i++)
            {
                if (SlotContainer.transform.GetChild(i).childCount == 0)
                {
                    pos = i;
                    break;
                }
            }
        }
        if (pos == -1)
        {
            return;
        }
        GameObject itemObject = Instantiate(prefabItem);
        ItemOnObject onObject = itemObject.GetComponent<ItemOnObject>() ?? itemObject.AddComponent<ItemOnObject>();
        onObject.item = item;
        itemObject.transform.SetParent(SlotContainer.transform.GetChild(pos), false);
        // Resizes the item in every occupied slot to a slotSize square, not just the new one.
        stackableSettings();
        updateItemList();
    }

    public int getPositionOfItem(Item item)
    {
        for (int i = 0; i < SlotContainer.transform.childCount; i++)
        {
            Transform slot = SlotContainer.transform.GetChild(i);
            if (slot.childCount == 0)
                continue;
            Item other = slot.GetChild(0).GetComponent<ItemOnObject>().item;
            // A stack matches by uniqueID, and only while it holds fewer than maxStack.
            if (other.uniqueID == item.uniqueID && other.itenCount < other.maxStack)
                return i;
        }
        return -1;
    }

    public void deleteItemFromInventoryWithGameObject(Item item)
    {
        foreach (Transform slot in SlotContainer.transform)
        {
            if (slot.childCount > 0 && slot.GetChild(0).GetComponent<ItemOnObject>().item == item)
            {
                Transform child = slot.GetChild(0);
                child.SetParent(null, false);
                Destroy(child.gameObject);
                break;
            }
        }
        updateItemList();
    }

    public void UpdateInventoryItems()
    {
        foreach (Transform slot in SlotContainer.transform)
        {
            // Removes the item objects whose count has reached zero or below, then refreshes the
            // list.
            if (slot.childCount > 0 && slot.GetChild(0).GetComponent<ItemOnObject>().item.itenCount <= 0)
            {
                Transform child = slot.GetChild(0);
                child.SetParent(null, false);
                Destroy(child.gameObject);
            }
        }
        updateItemList();
    }

    protected void stackableSettings()
    {
        foreach (Transform slot in SlotContainer.transform)
        {
            if (slot.childCount > 0)
            {
                RectTransform rect = slot.GetChild(0).GetComponent<RectTransform>();
                if (rect != null)
                {
                    rect.sizeDelta = new Vector2(slotSize, slotSize);
                }
            }
        }
    }

    protected void updateItemList()
    {
        ItemsInInventory = new List<Item>();
        foreach (Transform slot in SlotContainer.transform)
        {
            if (slot.childCount > 0)
            {
                ItemsInInventory.Add(slot.GetChild(0).GetComponent<ItemOnObject>().item);
            }
        }
    }

    public void SetItemsUsable(bool usable = true)
    {
        foreach (Transform slot in SlotContainer.transform)
        {
            if (slot.childCount > 0)
            {
                slot.GetChild(0).GetComponent<ItemOnObject>().SetItemEnabled(usable);
            }
        }
    }

    /// <summary>
    /// The first CanWeEquipItem handler that returns false stops the equip; with no handlers, the
    /// item is equipped whenever ItemEquip has subscribers.
    /// </summary>
    public static void UseItem(ConsumeItem consumable)
    {
        Item item = consumable.item;
        if (item.itemType == ItemType.Consumable)
        {
            if (ItemConsumed != null)
                ItemConsumed(consumable);
            return;
        }
        if (CanWeEquipItem != null)
        {
            // Each handler is invoked on its own because calling a multicast delegate directly
            // returns only the last handler's answer.
            foreach (CanEquipDelegate check in CanWeEquipItem.GetInvocationList())
            {
                if (!check(item))
                    return;
            }
        }
        if (ItemEquip != null)
            ItemEquip(item);
    }
}
