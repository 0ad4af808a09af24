/*
 * Holds per-slot item types and a slot count; Start publishes this component through
 * ConsumeItem.eS, and getSlotsInTotal sets slotsInTotal from the sibling Inventory, so 4 wide by 3
 * high gives 12.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipmentSystem : MonoBehaviour
{

    [SerializeField]
    public ItemType[] itemTypeOfSlots = new ItemType[999];

    [SerializeField]
    public int slotsInTotal;


    // Start is called before the first frame update
    void Start()
    {
        ConsumeItem.eS = GetComponent<EquipmentSystem>();
    }

    public void getSlotsInTotal()
    {
        Inventory i = GetComponent<Inventory>();
        slotsInTotal = i.width * i.height;
    }


}
