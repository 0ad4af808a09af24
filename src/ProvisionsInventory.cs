/*
 * Holds provisions bought for the party and lets them be sold back to a linked store inventory.
 * SellItemBack returns the item to the store, stacking it onto a matching store slot when one
 * exists, and credits guild gold. addItemToInventory places provisions prefabs into the children
 * of SlotContainer: it creates a new holder in an empty slot, or raises the count of the item
 * already in an occupied slot.
 */
using UnityEngine;

public class ProvisionsInventory : Inventory
{
    [SerializeField]
    public Inventory StoreInventory;

    [SerializeField]
    private GameObject prefabProvisionsItem;

    public void SellItemBack(Item item)
    {
        // getPositionOfItem gives -1 when the store has no matching slot. Otherwise the item is
        // added at that slot, and for a StoreInventory that slot is occupied, so its existing
        // stack is incremented.
        int posOfItem = StoreInventory.getPositionOfItem(item);
        if (posOfItem != -1)
        {
            StoreInventory.addItemToInventory(item, posOfItem, false, true);
        }
        else
        {
            StoreInventory.addItemToInventory(item);
        }
        // Gold is credited once per call, so selling a stack of three calls this three times.
        GuildManager.Instance.ModifyGold(item.GetCost(true), GuildManager.GoldOriginType.SoldItems);
    }

    public override void getPrefabs()
    {
        if (prefabProvisionsItem == null)
        {
            // The prefab is loaded only when none is assigned, before the base class gathers its
            // own prefabs.
            prefabProvisionsItem = Loader.Instance.LoadAsset("Prefabs/UI/Inventory/ProvisionItem.prefab");
        }
        base.getPrefabs();
    }

    /// <summary>
    /// A slot of -1 without overrideSlot means "first empty slot"; if every slot is filled
    /// nothing is added.
    /// </summary>
    public override void addItemToInventory(Item item, int slotToAddTo, bool overrideSlot, bool stackable)
    {
        // Example: with slots 0 and 1 filled and slot 2 empty, a pos of -1 becomes 2.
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
        // An occupied slot counts as a stack of the same item: the count on the item in the slot's
        // first child goes up by one, and the passed item object is not stored.
        if (SlotContainer.transform.GetChild(pos).childCount == 0)
        {
            GameObject tempPrefabItemHolder = Instantiate(prefabProvisionsItem) as GameObject;
            tempPrefabItemHolder.GetComponent<ItemOnObject>().item = item;

            // Parenting with false keeps the prefab's local values, so the position is then reset
            // to sit at the slot's origin.
            tempPrefabItemHolder.transform.SetParent(SlotContainer.transform.GetChild(pos), false);
            tempPrefabItemHolder.GetComponent<RectTransform>().localPosition = Vector3.zero;
            tempPrefabItemHolder.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = tempPrefabItemHolder.GetComponent<ItemOnObject>().item.itemIcon.Art;
        }
        else
        {
            SlotContainer.transform.GetChild(pos).GetChild(0).GetComponent<ItemOnObject>().item.itenCount++;
        }


        // Runs after either branch, so stack display and the item list reflect the new count.
        stackableSettings();
        updateItemList();
    }

}
