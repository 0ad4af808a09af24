/*
 * Forwards clicks and hovers on a store entry to the merchant screen. With no MerchantScreen
 * assigned, a click buys at once through the static MerchantView.StaticPurchaseItem. With one
 * assigned, a click selects the entry in the cart when IsInCart is set, or otherwise adds its item
 * to the cart, and hovering shows or hides the item's info. Start caches the item from
 * ItemOnObject, along with static tooltip, equipment and main inventory references that every
 * instance shares.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PurchaseItem : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public static EquipmentSystem eS;
    public static GameObject mainInventory;

    public Item item;
    private static Tooltip tooltip;
    public ItemType[] itemTypeOfSlot;

    public MerchantView MerchantScreen;

    /// <summary>
    /// Tells whether this entry is drawn inside the cart rather than the stock list, which changes
    /// what a click does.
    /// </summary>
    public bool IsInCart;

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
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Clicks are ignored only when the count is exactly zero.
        if (item.itenCount != 0)
        {
            if (MerchantScreen == null)
            {
                MerchantView.StaticPurchaseItem(item);
            }
            else
            {
                if (IsInCart)
                {
                    MerchantScreen.SelectItemInCart(this);
                }
                else
                {
                    MerchantScreen.AddToCart(item);
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (MerchantScreen != null)
        {
            // Hover info is shown only when a merchant screen is assigned, so entries bought
            // directly show nothing on hover.
            MerchantScreen.ShowHoverInfo(item);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MerchantScreen != null)
        {
            MerchantScreen.HideHoverInfo();
        }
    }
}
