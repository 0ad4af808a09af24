/*
 * Holds the store's stock and moves purchases to the player's side. PurchaseItem takes the object
 * returned by getCopy and places it in PlayersInventory, stacking it when a matching slot exists.
 * It then registers that object with the guild inventory and debits gold. addItemToInventory
 * follows the same slot logic as ProvisionsInventory but uses the store item prefab.
 */
using UnityEngine;

public class StoreInventory : Inventory
{
    [SerializeField]
    public Inventory PlayersInventory;

    [SerializeField]
    private GameObject prefabStoreItem;

    public void PurchaseItem(Item item)
    {
        // The object from getCopy, not the passed store entry, is what gets added, registered and
        // priced below.
        Item copy = item.getCopy();
        // With no PlayersInventory assigned, the purchase still reaches the guild inventory and is
        // still paid for.
        if (PlayersInventory != null)
        {
            int posOfItem = PlayersInventory.getPositionOfItem(copy);
            if (posOfItem != -1)
            {
                // A matching slot makes the player's inventory stack the purchase there instead of
                // filling a new slot.
                PlayersInventory.addItemToInventory(copy, posOfItem, false, true);
            }
            else
            {
                PlayersInventory.addItemToInventory(copy);
            }
        }
        GuildManager.Instance.AddItemToGuildInventory(copy);
        // The cost is negated so that ModifyGold subtracts it, tagged as a purchase rather than a
        // sale.
        GuildManager.Instance.ModifyGold(-copy.GetCost(false), GuildManager.GoldOriginType.ItemsPurchased);
    }

    public override void getPrefabs()
    {
        if (prefabStoreItem == null)
        {
            // The prefab is loaded only when none is assigned in the inspector, and this happens
            // before the base prefabs are gathered.
            prefabStoreItem = Loader.Instance.LoadAsset("Prefabs/UI/Inventory/StoreItem.prefab");
        }
        base.getPrefabs();
    }

    /// <summary>
    /// Same slot rule as ProvisionsInventory: -1 without overrideSlot picks the first empty slot;
    /// if every slot is filled nothing is added.
    /// </summary>
    public override void addItemToInventory(Item item, int slotToAddTo, bool overrideSlot, bool stackable)
    {
        // Example: with slots 0 to 3 filled and slot 4 empty, a pos of -1 becomes 4. With every
        // slot filled, pos stays -1 and the method returns.
        int pos = slotToAddTo;
        if (pos == -1 && !overrideSlot)
        {
            for (int i = 0; i < SlotContainer.transform.childCount; i++)
            {
                if (SlotContainer.transform.GetChild(i).childCount == 0)

                {
                    pos = i;
                    break;
                }
            }
            if (pos == -1)
            {
                return;
            }
        }
        // An empty slot gets a new StoreItem holder that carries the item and shows its icon on
        // the holder's first child.
        if (SlotContainer.transform.GetChild(pos).childCount == 0)
        {

            GameObject tempPrefabItemHolder = Instantiate(prefabStoreItem) as GameObject;
            tempPrefabItemHolder.GetComponent<ItemOnObject>().item = item;

            tempPrefabItemHolder.transform.SetParent(SlotContainer.transform.GetChild(pos), false);
            // Reset after parenting so the holder sits at the slot's origin, whatever the prefab's
            // own position was.
            tempPrefabItemHolder.GetComponent<RectTransform>().localPosition = Vector3.zero;

            tempPrefabItemHolder.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = tempPrefabItemHolder.GetComponent<ItemOnObject>().item.itemIcon.Art;
        }
        else
        {
            // An occupied slot is treated as the same item: only the count on the existing
            // holder's item rises, and the passed item object is not kept.
            SlotContainer.transform.GetChild(pos).GetChild(0).GetComponent<ItemOnObject>().item.itenCount++;
        }

        // Refreshes stacking and the item list after either branch.
        stackableSettings();
        updateItemList();
    }
}
