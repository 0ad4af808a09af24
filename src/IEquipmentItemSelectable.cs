using UnityEngine.EventSystems;

/// <summary>
/// A screen that lists gear in EquipScreenItemGraphic slots and answers hover, selection and
/// repair of those items.
/// </summary>
public interface IEquipmentItemSelectable
{
    void MouseOver(Item item);
    void MouseExit(Item item);
    void ItemSelected(Item item, bool equipItem, PointerEventData eventData);
    void RepairItem(Item item);
    void ItemRepaired(Item item);
}
