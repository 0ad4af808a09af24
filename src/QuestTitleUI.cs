/*
 * A single clickable row in a quest-log category. It shows one quest or bounty with a status icon
 * and its remaining days, and highlights on hover. A click is passed to its category. When
 * selected, the row looks up the object tagged QuestLogUi and asks it to display its quest or
 * bounty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class QuestTitleUI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public TextMeshProUGUI QuestTitleText;
    public TextMeshProUGUI Expiration;
    public GameObject Highlight;

    /// <summary>
    /// Set through SetCategory. OnPointerClick needs it to be set first.
    /// </summary>
    QuestCategoryDropDown mCategory;
    public CachedQuest CurrentQuest;
    public CachedBounty CurrentBounty;
    

    public void SetCategory(QuestCategoryDropDown cat)
    {
        mCategory = cat;
    }

    public void Awake()
    {
        Highlight.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        mCategory.SetSelected(this);
    }

    /// <summary>
    /// Only selection does anything. The quest takes priority if both are set, and nothing happens
    /// if no object carries the QuestLogUi tag.
    /// </summary>
    public void SetIsSelected(bool sel)
    {
        if (sel)
        {
            GameObject obj = GameObject.FindGameObjectWithTag("QuestLogUi");
            if (obj != null)
            {
                if (CurrentQuest != null)
                {
                    obj.GetComponent<QuestLogUi>().UpdateCurrentQuest(CurrentQuest);
                }
                else if (CurrentBounty != null)
                {
                    obj.GetComponent<QuestLogUi>().UpdateCurrentBounty(CurrentBounty);
                }
            }
        }
    }

    public void SetBounty(CachedBounty quest)
    {
        CurrentBounty = quest;
        string label = quest.Name;
        // A finished bounty gets the complete icon and no expiry text.
        string icon = quest.IsBountyFinished ? Utility.ObjectiveComplete : Utility.ObjectiveIncomplete;
        QuestTitleText.SetText(icon + " " + label);

        if (!quest.IsBountyFinished)
        {
            Expiration.SetText(Utility.TimeCostIcon + " " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", quest.DaysUntilExpiring.ToString()));
        }
        else
        {
            Expiration.SetText("");
        }
    }

    public void SetQuest(CachedQuest quest)
    {
        CurrentQuest = quest;
        string label = ScriptedSceneUiPanel.ParseText(quest.Name, quest);
        // Complete icon only for quests that were not failed and are either complete-but-active or
        // closed. A failed closed quest shows the incomplete icon.
        string icon = (!quest.DidWeFailQuest && (quest.CurrentQuestState == QuestState.COMPLETE_BUT_STILL_ACTIVE || quest.CurrentQuestState == QuestState.CLOSED)) ? Utility.ObjectiveComplete : Utility.ObjectiveIncomplete;
        QuestTitleText.SetText(icon + " " + label);

        // Closed quests, a day count of -1 and counts above 99999 all leave the expiry text blank.
        if (quest.CurrentQuestState == QuestState.CLOSED || quest.DaysUntilExpiring == -1 || quest.DaysUntilExpiring > 99999)
        {
            Expiration.SetText("");
        }
        else
        {
            Expiration.SetText(Utility.TimeCostIcon + " " + I2.Loc.LocalizationManager.GetTranslation("tio_DaysX", quest.DaysUntilExpiring.ToString()));
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Highlight.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Highlight.SetActive(false);
    }
}
