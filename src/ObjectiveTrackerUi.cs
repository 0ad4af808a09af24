/*
 * Shows the party's current quest and its optional quests through one title widget.
 */
using UnityEngine;

public class ObjectiveTrackerUi : MonoBehaviour
{
    public ObjectiveTitleUI QuestTitle;

    public void InitObjectiveTracker()
    {
        // Activates the title before filling it, using the quest that PartyManager keeps cached.
        QuestTitle.gameObject.SetActive(true);
        QuestTitle.SetQuest(PartyManager.Instance.CurrentCachedQuest);
    }

    public void AddOptionalQuest(OptionalDungeonQuest optionalQuest)
    {
        // Adding and ending an optional quest use the same call and differ only in the second
        // argument.
        QuestTitle.SetOptionalQuest(optionalQuest, false);
    }

    public void EndOptionalQuest(OptionalDungeonQuest optionalQuest)
    {
        QuestTitle.SetOptionalQuest(optionalQuest, true);
    }
}
