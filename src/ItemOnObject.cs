/*
 * Binds an Item to its UI slot. Start locates the child text and image once. Each frame, Update
 * redraws the count when it changes and keeps the icon and the attached action component pointing
 * at the item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemOnObject : MonoBehaviour
{
    public Item item;

    /// <summary>
    /// Starts at -1 so that the first Update always redraws the count.
    /// </summary>
    private int oldItemCount = -1;

    private TextMeshProUGUI text;
    private TextMeshProUGUI costText;
    private Image image;
    private bool IsStoreItem;

    private ItemAttribute cost;


    void SetText()
    {
        // Store entries and single-stack items show no count; only stackable inventory items do.
        if (IsStoreItem)
        {
            text.SetText("");
        }
        else if (item.maxStack > 1)
        {
            text.SetText("" + item.itenCount);
        }
        else
        {
            text.SetText("");
        }
    }

    void Update()
    {
        if (item.itenCount != oldItemCount)
        {
            oldItemCount = item.itenCount;
            SetText();
        }

        if(IsStoreItem && cost == null)
        {
            // Find returns null when no Cost attribute exists, so the lookup is retried every
            // frame until one appears.
            cost = item.itemAttributes.Find(a => a.attributeName == AttributeName.COST);
        }
        
        image.sprite = item.itemIcon.Art;

        // Only the first matching component, checked in this order, receives the item.
        if (gameObject.GetComponent<PurchaseItem>() != null)
        {
            GetComponent<PurchaseItem>().item = item;
        }
        else if (gameObject.GetComponent<ProvisionsItem>() != null)
        {
            GetComponent<ProvisionsItem>().item = item;
        }
        else if (this.GetComponent<ConsumeItem>() != null)
        {
            GetComponent<ConsumeItem>().item = item;
        }
    }

    public bool IsItemEnabled
    {
        get
        {
            // Exact comparison, so any alpha other than 1.0, such as the 0.2 used for disabled
            // items, reads as disabled.
            return this.GetComponent<CanvasGroup>().alpha == 1.0f;
        }
    }
    public void SetItemEnabled(bool enabled)
    {
        if (enabled)
        {
            this.GetComponent<CanvasGroup>().alpha = 1.0f;
        }
        else
        {
            this.GetComponent<CanvasGroup>().alpha = 0.2f;
        }
    }

    /// <summary>
    /// Assumes the item is assigned before Start, since its icon is read here. Store entries look
    /// up children by name, while other slots expect the count text at child index 1. Both expect
    /// the icon at child 0.
    /// </summary>
    void Start()
    {
        if (GetComponent<PurchaseItem>() != null)
        {
            IsStoreItem = true;
            text = this.transform.Find("NumAvailableText").GetComponent<TextMeshProUGUI>();
            costText = this.transform.Find("CostText").GetComponent<TextMeshProUGUI>();
        }
        else
        {
            text = this.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
            text.enabled = true;
        }

        image = this.transform.GetChild(0).GetComponent<Image>();
        transform.GetChild(0).GetComponent<Image>().sprite = item.itemIcon.Art;

        SetText();
    }
}
