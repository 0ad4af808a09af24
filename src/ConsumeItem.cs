using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On an item object in an inventory slot: a right click uses the item (consumes or equips it).
/// Once a consumable's effect has been applied, one unit of the stack is used up.
/// </summary>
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

    /// <summary>
    /// Takes one unit from the party's inventory; the slot object goes when the stack is empty.
    /// </summary>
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
