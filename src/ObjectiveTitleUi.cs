/*
 * Shows an accepted quest's title, its objectives one per line and, in dungeons, difficulty
 * skulls. SetQuest stores the quest, which SetOptionalQuest later reads to rebuild the objective
 * text with an optional goal appended.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Ui for holding a quest, as in one that's been accepted.
/// </summary>
public class ObjectiveTitleUI : MonoBehaviour, IPointerClickHandler
{
    #region Public Fields

    public TextMeshProUGUI QuestTitleText;
    public TextMeshProUGUI QuestObjectiveText;
    public TextWithTooltip Difficulty;
    public GameObject BulletPointHilite;
    public GameObject TitleBullet;

    #endregion

    #region Private Fields

    private CachedQuest mCurrentQuest;
    private bool mSelected;

    #endregion

    #region Unity Callbacks
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
    }

    /// <summary>
    /// Only records the flag; nothing here changes what is shown.
    /// </summary>
    public void SetIsSelected(bool sel)
    {
       mSelected = sel;
    }
    #endregion

    void Start()
    {
    }

    public void SetQuest(CachedQuest quest)
    {
        mCurrentQuest = quest;

        // A null quest is still stored, but the element is hidden and no text is set.
        if (quest == null)
        {
            gameObject.SetActive(false);
            return;
        }

        string s = quest.Name;
       // Placeholders are resolved against this quest before tags are replaced for display.
       s = ScriptedSceneUiPanel.ParseText(s, quest);
        s = Utility.ReplaceTagsInStringForDialogue(s);
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            Difficulty.SetText(Utility.GetDifficultySkulls(quest.Difficulty, false), Utility.GetDifficultySkullTooltip(quest.Difficulty));
        }
        QuestTitleText.SetText(s);

        string str = "";
        // Joins short descriptions with newlines and no trailing one, so objectives A and B give
        // "A\nB".
        for (int i = 0; i < quest.Objectives.Count; i++)
        {
            str += quest.Objectives[i].ShortDescription;

            if (i + 1 < quest.Objectives.Count)
            {
                str += "\n";
            }
        }
      
            str = ScriptedSceneUiPanel.ParseText(str, quest);
            str = Utility.ReplaceTagsInStringForDialogue(str);
       
        //kill all the mosters!
        if (quest.Quest.QuestGoal == QuestGoal.CLEAR_COMBAT)
        {
            // Clear-combat quests get the encounter text as an extra last line.
            str += "\n" + DungeonUi.GetCombatEncounterText(true);
        }

        QuestObjectiveText.SetText(str);
    }

    /// <summary>
    /// Rebuilds from the objectives of the quest stored by SetQuest, so SetQuest must have run with
    /// a non-null quest first.
    /// </summary>
    public void SetOptionalQuest(OptionalDungeonQuest optionalQuest, bool finished)
    {
        string str = "";
        for (int i = 0; i < mCurrentQuest.Objectives.Count; i++)
        {
            str += mCurrentQuest.Objectives[i].ShortDescription;

            if (i + 1 < mCurrentQuest.Objectives.Count)
            {
                str += "\n";
            }
        }
        // Parsed without the quest argument, unlike in SetQuest.
        str = ScriptedSceneUiPanel.ParseText(str);
        str = Utility.ReplaceTagsInStringForDialogue(str);
        // A finished optional goal is wrapped in TextMeshPro strikethrough tags.
        if (finished)
        {
            QuestObjectiveText.SetText(str + "\n<s>Optional : "+ optionalQuest.Description + "</s>");
        }
        else
            QuestObjectiveText.SetText(str + "\nOptional : " + optionalQuest.Description);
    }
}
