/*
 * Handles one provisions entry in the UI, selling it back to the store one unit at a time on
 * right-click, or the whole stack through SellItemStackBack. Start must run first, because it
 * caches the item from ItemOnObject and the owning ProvisionsInventory found three transform
 * levels up. The tooltip, equipment system and main inventory references are static, so all
 * instances share them, and whichever instance starts last overwrites them when the tagged objects
 * exist.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ProvisionsItem : MonoBehaviour, IPointerDownHandler
{

    public static EquipmentSystem eS;
    public static GameObject mainInventory;
    private ProvisionsInventory provisionInventory;

    public Item item; 
    private static Tooltip tooltip;
    public ItemType[] itemTypeOfSlot;

    void Start()
    {
        item = GetComponent<ItemOnObject>().item;

        if (GameObject.FindGameObjectWithTag("Tooltip") != null)
        {
            tooltip = GameObject.FindGameObjectWithTag("Tooltip").GetComponent<Tooltip>();
        }
        if (GameObject.FindGameObjectWithTag("EquipmentSystem") != null)
        {
            eS = GameObject.FindGameObjectWithTag("Party").GetComponent<PlayerInventory>().characterSystem.GetComponent<EquipmentSystem>();
        }
        if (GameObject.FindGameObjectWithTag("MainInventory") != null)
        {
            mainInventory = GameObject.FindGameObjectWithTag("MainInventory");
        }
        provisionInventory = transform.parent.parent.parent.GetComponent<ProvisionsInventory>();
    }

    public void SellItemStackBack()
    {
        // Sells the same Item object once per unit. Example: a count of 3 gives three SellItemBack
        // calls and three gold credits, and ends at 0. A count of 0 or less sells nothing.
        while (item.itenCount > 0)
        {
            provisionInventory.SellItemBack(item);
            item.itenCount--;
        }
        provisionInventory.UpdateInventoryItems();
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Acts only on right-clicks, and not when the great-grandparent carries an
        // EquipmentSystem.
        if (gameObject.transform.parent.parent.parent.GetComponent<EquipmentSystem>() == null && data.button == PointerEventData.InputButton.Right)
            {          
            if (item.itenCount > 0)
                {
                    provisionInventory.SellItemBack(item);
                    item.itenCount = item.itenCount - 1;
                    provisionInventory.UpdateInventoryItems();
                    // Once the last unit is sold, the holder is removed from the provisions
                    // inventory.
                    if (item.itenCount <= 0)
                    {
                        provisionInventory.deleteItemFromInventoryWithGameObject(item);
                    }
                }
            }
    }
}
