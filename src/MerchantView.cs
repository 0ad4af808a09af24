/*
 * Merchant screen with a shopping cart. The same item can sit in the cart several times, up to its
 * stock count, and the cart view shows each distinct item once beside a total cost.
 * StaticPurchaseItem buys one unit from a stack into the guild inventory. Hover info shows an
 * item's name, description and cost.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class MerchantView : MonoBehaviour
{
    [SerializeField] private Transform CartList;
    [SerializeField] private GameObject CartItemPrefab;
    [SerializeField] private TextMeshProUGUI TotalText;
    [SerializeField] private GameObject HoverPanel;
    [SerializeField] private TextMeshProUGUI HoverText;

    public List<Item> Cart = new List<Item>();

    /// <summary>
    /// Returns false without any change when the stack is empty or the guild lacks the gold.
    /// Otherwise a one-unit copy goes to the guild, the stack loses one, and the cost is deducted.
    /// </summary>
    public static bool StaticPurchaseItem(Item item)
    {
        int cost = item.GetCost(false, true);
        if (item.itenCount <= 0 || GuildManager.Instance.Gold < cost)
            return false;

        Item copy = item.getCopy();
        copy.itenCount = 1;
        item.itenCount--;
        GuildManager.Instance.AddItemToGuildInventory(copy);
        GuildManager.Instance.ModifyGold(-cost, GuildManager.GoldOriginType.ItemsPurchased);
        return true;
    }

    public int CartTotal
    {
        get { return Cart.Sum(i => i.GetCost(false, true)); }
    }

    public void AddToCart(Item item)
    {
        // With itenCount 2, a third add of the same item is ignored.
        if (Cart.Count(i => i == item) >= item.itenCount)
            return;
        Cart.Add(item);
        BuildCart();
    }

    public void SelectItemInCart(PurchaseItem cartEntry)
    {
        // Removes one occurrence of that item from the cart.
        Cart.Remove(cartEntry.item);
        BuildCart();
    }

    private void BuildCart()
    {
        foreach (Transform child in CartList)
        {
            Destroy(child.gameObject);
        }
        foreach (Item item in Cart.Distinct())
        {
            GameObject entry = Instantiate(CartItemPrefab, CartList);
            entry.GetComponent<ItemOnObject>().item = item;
            PurchaseItem purchase = entry.GetComponent<PurchaseItem>();
            purchase.MerchantScreen = this;
            purchase.IsInCart = true;
        }
        TotalText.SetText(CartTotal + " " + Utility.CoinSmallAbbrev);
    }

    public void ShowHoverInfo(Item item)
    {
        HoverPanel.SetActive(true);
        HoverText.SetText(item.DisplayName + "\n" + item.itemDesc + "\n" + item.GetCostDisplay(false, true));
    }

    public void HideHoverInfo()
    {
        HoverPanel.SetActive(false);
    }
}
