/*
 * A collapsible quest-log category that keeps quests and bounties in lists and builds title rows
 * only while expanded. AddQuest and AddBounty just record data. Expanding creates a QuestTitle
 * prefab for each quest, then for each bounty, under QuestRectContainer and sizes the dropdown to
 * the container plus 34; collapsing destroys the rows and shrinks it to 34. Both directions clear
 * the quest log's current quest. SortBy and SetSelected act only on rows that exist, and every
 * toggle ends with a coroutine that re-enables the parent's vertical layout group a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuestCategoryDropDown : MonoBehaviour, IPointerClickHandler
{
    #region Serialized Public Fields
    [SerializeField]
    private RectTransform QuestRectContainer;

    [SerializeField]
    private RectTransform Rect;

    public GameObject CategoryText;    // <- text renderer

    public GameObject CategoryTextAlt;    // <- text renderer

    public GameObject ArrowExpanded;     // <- Image
    
    public GameObject ArrowCollapsed;    // <- Image
    #endregion

    #region Public String Fields
    public string QuestCategoryText = "";
    public string QuestCategoryTextAlt = "";
    public string QuestCategoryTextTooltip = "";
    #endregion

    private bool mExpanded;
    /// <summary>
    /// Data waiting to be shown; rows are rebuilt from these lists each time the dropdown expands.
    /// </summary>
    private List<CachedQuest> CategoryQuests = new List<CachedQuest>();
    private List<CachedBounty> CategoryBounties = new List<CachedBounty>();
    /// <summary>
    /// Rows that exist only while expanded; this list is empty when collapsed.
    /// </summary>
    private List<QuestTitleUI> mQuestTitles = new List<QuestTitleUI>();

    public bool IsExpanded
    {
        get { return mExpanded; }
    }

    /// <summary>
    /// Counts built rows, so it returns 0 while collapsed no matter how many quests were added.
    /// </summary>
    public int GetNumQuests()
    {
        return mQuestTitles.Count;
    }

    public void AddQuest(CachedQuest q)
    {
		CategoryQuests.Add(q);
    }

    public void AddBounty(CachedBounty q)
    {
        CategoryBounties.Add(q);
    }

    /// <summary>
    /// Replaces the data lists but leaves existing rows in place; rows go only when
    /// RemoveQuestsFromList runs.
    /// </summary>
    public void ClearQuests()
    {       
        CategoryQuests = new List<CachedQuest>();
        CategoryBounties = new List<CachedBounty>();
    }

    public void SortBy(QuestSorting sortingMethod)
    {
        switch (sortingMethod)
        {
            case QuestSorting.Newest:
                // Reorders the list; the sibling order is applied after the switch.
                mQuestTitles = mQuestTitles.OrderByDescending(q => q.CurrentQuest.DayQuestReceived).ToList();
                break;
            case QuestSorting.Oldest:
                mQuestTitles = mQuestTitles.OrderBy(q => q.CurrentQuest.DayQuestReceived).ToList();
                break;
            case QuestSorting.Expiring:
                mQuestTitles = mQuestTitles.OrderBy(q => q.CurrentQuest.DaysUntilExpiring).ToList();
                break;
            case QuestSorting.Proximity:
                // Distance is measured from each row's UI transform position to the guild's world
                // map location.
                mQuestTitles = mQuestTitles.OrderBy(q => Vector3.Distance(q.transform.position, GuildManager.Instance.GuildWorldMapLocation)).ToList();
                break;
        }

        // Runs for any sorting value, so a value with no case just reapplies the current list
        // order.
        for (int i = 0; i < mQuestTitles.Count; i++)
        {
            mQuestTitles[i].transform.SetSiblingIndex(i);
        }
    }

    public void SetSelected(QuestTitleUI titleSelected)
    {
        for (int i = 0; i < mQuestTitles.Count; i++)
        {
            // Every row is deselected first so that at most one stays selected; passing null
            // leaves none selected.
            mQuestTitles[i].GetComponent<QuestTitleUI>().SetIsSelected(false);
        }
        
        if (titleSelected != null)
        {
            titleSelected.SetIsSelected(true);
        }
    }

    public void RemoveQuestsFromList()
    {
        for(int i = 0; i < mQuestTitles.Count; i++)
        {
            Destroy(mQuestTitles[i].gameObject);
        }

        // Destroy takes effect at the end of the frame, so the list is cleared here to drop the
        // references at once.
        mQuestTitles.Clear();
    }

    // How we know when we are clicked
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
       
        // true / false expanded
        mExpanded = !mExpanded;
        
        // Set arrow visible based on expanded or not
        ArrowExpanded.GetComponent<Image>().enabled = mExpanded;
        ArrowCollapsed.GetComponent<Image>().enabled = !mExpanded;

        // manpulate Content
        if (!mExpanded)  // collapse
        {
            RemoveQuestsFromList();
            // Rebuilds now so the emptied container reports its new size immediately.
            LayoutRebuilder.ForceRebuildLayoutImmediate(QuestRectContainer);
            Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, 34);

            GameObject questLog = GameObject.FindGameObjectWithTag("QuestLogUi");
            if (questLog != null)
            {
                questLog.GetComponent<QuestLogUi>().UpdateCurrentQuest(null);
            }


        }
        else // expanding this can get slow, so we only want to add it to the visual list
        {
            // Quests are added before bounties, so bounties sit below them until SortBy reorders
            // the rows.
            for (int i = 0; i < CategoryQuests.Count; i++)
            {
                GameObject go = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/QuestLog/QuestTitle.prefab"), Vector3.zero, Quaternion.identity);
                QuestTitleUI ui = go.GetComponent<QuestTitleUI>();
                    ui.SetQuest(CategoryQuests[i]);
                ui.SetCategory(this);
                // Parenting with false keeps the prefab's local values instead of the world
                // position given to Instantiate.
                go.transform.SetParent(QuestRectContainer, false);
                mQuestTitles.Add(ui);

            }

            for (int i = 0; i < CategoryBounties.Count; i++)
            {
                GameObject go = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/QuestLog/QuestTitle.prefab"), Vector3.zero, Quaternion.identity);
                QuestTitleUI ui = go.GetComponent<QuestTitleUI>();
                ui.SetBounty(CategoryBounties[i]);
                ui.SetCategory(this);
                go.transform.SetParent(QuestRectContainer, false);
                mQuestTitles.Add(ui);
            }

            if (GameObject.FindGameObjectWithTag("QuestLogUi") != null)
            {
                GameObject.FindGameObjectWithTag("QuestLogUi").GetComponent<QuestLogUi>().UpdateCurrentQuest(null);
            }

            // The immediate rebuild makes the container's sizeDelta.y include the new rows before
            // it is read; rows totalling 120 give a height of 154.
            LayoutRebuilder.ForceRebuildLayoutImmediate(QuestRectContainer);
            Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, QuestRectContainer.sizeDelta.y + 34);
        }
        Canvas.ForceUpdateCanvases();
        StartCoroutine(fuckOffUnity());
    }

    private IEnumerator fuckOffUnity()
    {
        // Waits one frame, then toggles the parent's VerticalLayoutGroup so it lays out sibling
        // dropdowns again; the parent must have one.
        yield return null;

        VerticalLayoutGroup parent = transform.parent.GetComponent<VerticalLayoutGroup>();
        parent.enabled = false;
        parent.enabled = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        // setup Arrow
        ArrowExpanded.GetComponent<Image>().enabled = mExpanded;
        ArrowCollapsed.GetComponent<Image>().enabled = !mExpanded;
        // Set Category Text
        CategoryText.GetComponent<TMPro.TextMeshProUGUI>().SetText(QuestCategoryText);
        // The alt text object must also carry a UiElementWithTooltip, which receives the tooltip
        // string.
        CategoryTextAlt.GetComponent<TMPro.TextMeshProUGUI>().SetText(QuestCategoryTextAlt);
        CategoryTextAlt.GetComponent<UiElementWithTooltip>().SetTooltip(QuestCategoryTextTooltip);

        // mExpanded starts false, so this first toggle runs the expand branch and builds rows from
        // whatever was added before Start.
        OnPointerClick(null); // Start Collapsed
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
