/*
 * Builds one collapsible node of a codex tree from a CodexCategory and shows or hides its rows
 * when clicked. SetInfo labels the node and sorts its entries. It then makes a child node for each
 * subcategory that has something visible, recursing through SetInfo, and a row for each visible
 * entry, all under CodexRectContainer. OnPointerClick toggles the node, collapsing expanded
 * children first, and resizes it. It then starts a coroutine that recomputes the enclosing node's
 * height and, a frame later, re-enables the vertical layout groups so that siblings reflow.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ExpandableListItem : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    #region Serialized Public Fields
    [SerializeField]
    private RectTransform CodexRectContainer;

    [SerializeField]
    private GameObject CategoryText;

    [SerializeField]
    private GameObject ArrowExpanded;

    [SerializeField]
    private GameObject ArrowCollapsed;

    [SerializeField]
    private TextMeshProUGUI Label;
    #endregion

    private bool mExpanded;

    /// <summary>
    /// Child nodes created by SetInfo; collapsing this node collapses and hides each of them.
    /// </summary>
    private List<ExpandableListItem> mContentList = new List<ExpandableListItem>();
    /// <summary>
    /// Entry rows created by SetInfo, shown and hidden together with the child nodes.
    /// </summary>
    private List<SimpleListItem> mEntries = new List<SimpleListItem>();

    private CodexCategory Category;

    private CodexManager Screen;
    /// <summary>
    /// Height while expanded: SetInfo resets it to 58 and adds SIZE for each row it creates, so 2
    /// shown subcategories and 3 visible entries give 58 + 5 × 40 = 258.
    /// </summary>
    private float SizeOfList = 38;
    /// <summary>
    /// Height of the node while collapsed, and the amount each row adds to the expanded height.
    /// </summary>
    private float SIZE = 40;
    public bool IsExpanded
    {
        get { return mExpanded; }
    }

    /// <summary>
    /// Rows are only ever added, so calling this twice duplicates them. When it runs before Start,
    /// as it does for the child nodes built here, its closing toggle and the one in Start leave the
    /// node collapsed.
    /// </summary>
    public void SetInfo(CodexCategory category, CodexManager reference)
    {
        Screen = reference;
        Category = category;
        //sorting Item Codex category from A-Z
        if(Category.ID == "enemies")
        {
            category.Entries.Sort((x, y) => string.Compare(x.Name, y.Name));
            // The enemies node counts only its direct subcategories' entries, not its own:
            // subcategories with 4 and 6 entries, of which 3 and 2 are visible, label it "Name
            // (5/10)".
            int visibleCount = 0;
            int total = 0;

            for (int i = 0; i < category.Categories.Count; i++)
            {
                if (category.Categories[i].Entries.Count > 0)
                {
                    total      += category.Categories[i].Entries.Count;
                    visibleCount += category.Categories[i].Entries.FindAll(d => d.Visible == true).Count;
                }
                
            }
            Label.SetText(Category.Name + " (" + visibleCount + "/" + total + ")");
        }      
        else if(Category.ID == "enemies" || Category.ID == "Westmire" || Category.ID == "Redlands" || Category.ID == "Midland" 
            || Category.ID == "NorthernHold"  || Category.ID == "Dragate")
        {           
            category.Entries.Sort((x, y) => string.Compare(x.Name, y.Name));
            int visibleCount = 0;
            int total = 0;

            // Location nodes count only their own entries, not those of subcategories.
            if (category.Entries.Count > 0)
            {
                total += category.Entries.Count;
                visibleCount += category.Entries.FindAll(d => d.Visible == true).Count;
            }
            Label.SetText(Category.Name + " (" + visibleCount + "/" + total + ")");
        }        
        // Sort Items Alphabetical if not the enemies or any of the locations
        else
        {
                // Other categories are sorted only when they have a parent that is not the enemies
                // category, so a root category keeps its entry order.
                if(category.Parent !=null && category.Parent.ID != "enemies")
                {
                    category.Entries.Sort((x, y) => string.Compare(x.Name, y.Name));
                }
            Label.SetText(Category.Name);
        }
        
        SizeOfList = 58;

        for (int i = 0; i < category.Categories.Count; i++)
        {
            bool show = false;
            // A subcategory is shown when it, or one of its direct subcategories, has a visible
            // entry; deeper levels are not checked.
            if (category.Categories[i].Entries.FirstOrDefault(d => d.Visible) == null)
            {
                if (category.Categories[i].Categories.Count > 0)
                {
                    foreach (CodexCategory cat in category.Categories[i].Categories)
                    {
                        if (cat.Entries.FirstOrDefault(d => d.Visible) != null)
                        {
                            show = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                show = true;
            }
            if (show)
            {
                GameObject go = Instantiate(Screen.CategoryPrefab, CodexRectContainer).gameObject;
                ExpandableListItem item = go.GetComponent<ExpandableListItem>();

                // Recurses, so the whole shown subtree under this subcategory is built before the
                // loop moves to the next one.
                item.SetInfo(category.Categories[i], reference);

                RectTransform itemRectTransform = item.transform as RectTransform;
                itemRectTransform.sizeDelta = new Vector2(426, 38);

                mContentList.Add(item);

                SizeOfList += SIZE;
            }
           
        }

        for (int i = 0; i < category.Entries.Count; i++)
        {
            
            if (category.Entries[i].Visible)
            {
                SimpleListItem entryItem = Instantiate(Screen.EntryPrefab, CodexRectContainer).GetComponent<SimpleListItem>();
                entryItem.SetText(Utility.BulletPointIcon + " " + category.Entries[i].Name, TMPro.TextAlignmentOptions.MidlineLeft);
                // Selecting an entry row hands control to the manager's EntrySelected.
                entryItem.SelectedCallback = reference.EntrySelected;
                entryItem.Data = category.Entries[i];

                RectTransform itemRectTransform = entryItem.transform as RectTransform;
                itemRectTransform.sizeDelta = new Vector2(426, 38);

                SizeOfList += SIZE;

                mEntries.Add(entryItem);
            }

          
        }

        OnPointerClick(null);
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Each call flips the state; callers pass null because the event data is not read.
        mExpanded = !mExpanded;
        ArrowExpanded.GetComponent<Image>().enabled = mExpanded;
        ArrowCollapsed.GetComponent<Image>().enabled = !mExpanded;

        if (!mExpanded)
        {
            foreach (ExpandableListItem item in mContentList)
            {
                // Expanded children are collapsed first so that they hide their own rows and come
                // back collapsed when this node next expands.
                if (item.mExpanded)
                {
                    item.OnPointerClick(null);
                }

                item.transform.gameObject.SetActive(false);
            }
            foreach (SimpleListItem item in mEntries)
            {
                item.transform.gameObject.SetActive(false);
            }
        } 
        else
        {
            foreach (ExpandableListItem item in mContentList)
            {
                // Children are reactivated in their own state, which a collapse of this node has
                // left collapsed.
                item.transform.gameObject.SetActive(true);
            }
            foreach (SimpleListItem item in mEntries)
            {
                item.transform.gameObject.SetActive(true);
            }
        }
        (transform as RectTransform).sizeDelta = new Vector2(426, mExpanded?SizeOfList: SIZE);




        Canvas.ForceUpdateCanvases();
        StartCoroutine(fuckOffUnity());
    }

    private IEnumerator fuckOffUnity()
    {
        ExpandableListItem parentItem = null;
        // Rows sit inside the enclosing node's container, so the node is looked for on the
        // grandparent; a root node has none and skips the resize.
        if (transform.parent != null && transform.parent.parent != null &&
            transform.parent.parent.TryGetComponent<ExpandableListItem>(out parentItem))
        {
            // The parent is resized from 54 plus the heights of its subcategories and its entries.
            float offset = 54f + parentItem.mEntries.Count * SIZE;
            // For example, 3 entries and subcategories of height 40 and 258 give 54 + 120 + 298 =
            // 472.
            for (int i = 0; i < parentItem.mContentList.Count; i++)
            {
                offset += (parentItem.mContentList[i].transform as RectTransform).sizeDelta.y;
            }

            (parentItem.transform as RectTransform).sizeDelta = new Vector2(426, offset);
        }

        // Waits one frame so the new sizes are in place before the layout groups are toggled.
        yield return null;

        // Disabling and re-enabling the container's VerticalLayoutGroup makes it lay out its
        // children again, so the container must have one.
        VerticalLayoutGroup layout = transform.parent.GetComponent<VerticalLayoutGroup>();
        layout.enabled = false;
        layout.enabled = true;

        if (parentItem != null)
        {
            // The enclosing node's own container is refreshed too, so rows below it move.
            VerticalLayoutGroup parentItemLayout = parentItem.transform.parent.GetComponent<VerticalLayoutGroup>();
            parentItemLayout.enabled = false;
            parentItemLayout.enabled = true;
        }
    }

    private void Start()
    {
        // Arrows are set from the current state first; the toggle that follows then flips both.
        ArrowExpanded.GetComponent<Image>().enabled = mExpanded;
        ArrowCollapsed.GetComponent<Image>().enabled = !mExpanded;

        OnPointerClick(null);
    }
    
    void Update()
    {

    }
}
