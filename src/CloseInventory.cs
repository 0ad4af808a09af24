/*
 * Closes the parent Inventory on a left-button press: Start caches the Inventory from the parent,
 * then each press plays the close sound, closes it and empties its slots.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CloseInventory : MonoBehaviour, IPointerDownHandler
{
    private Inventory inv;

    // Start is called before the first frame update
    void Start()
    {
        inv = transform.parent.GetComponent<Inventory>();
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.CloseInventory);
            inv.closeInventory();
            inv.RemoveAllFromSlots();
        }
    }

}
