/*
 * Receives hover, exit, selection and repair events for equipment items.
 */
using UnityEngine.EventSystems;

public interface IEquipmentItemSelectable
{
    void MouseOver(Item item);
    void MouseExit(Item item);
    void ItemSelected(Item item, bool equipItem, PointerEventData eventData);
    void RepairItem(Item item);
    void ItemRepaired(Item item);
}
