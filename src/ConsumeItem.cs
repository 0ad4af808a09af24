/*
 * A right-click on a slot holding an item hands it to Inventory.UseItem. ItemEffectsActivated then
 * removes the item from the party inventory. Once itenCount is zero or less, it deletes the slot
 * through the parent Inventory, or destroys this object when there is none.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ConsumeItem : MonoBehaviour, IPointerDownHandler
{
    public Item item;

    /// <summary>
    /// The character screen's equipment system, published by EquipmentSystem.Start.
    /// </summary>
    public static EquipmentSystem eS;

    public void OnPointerDown(PointerEventData data)
    {
        if (data.button == PointerEventData.InputButton.Right && item != null)
        {
            Inventory.UseItem(this);
        }
    }

    public void ItemEffectsActivated()
    {
        PartyManager.Instance.RemoveItemFromInventory(item);
        if (item.itenCount <= 0)
        {
            Inventory inventory = GetComponentInParent<Inventory>();
            if (inventory != null)
            {
                inventory.deleteItemFromInventoryWithGameObject(item);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
