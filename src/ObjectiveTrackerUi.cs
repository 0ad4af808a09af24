using UnityEngine;

/// <summary>
/// The objective tracker shown in dungeons: the running quest's title and objectives, plus the
/// optional goal of the current floor.
/// </summary>
public class ObjectiveTrackerUi : MonoBehaviour
{
    public ObjectiveTitleUI QuestTitle;

    /// <summary>
    /// Shows the party's current quest; with no quest the title hides itself.
    /// </summary>
    public void InitObjectiveTracker()
    {
        QuestTitle.gameObject.SetActive(true);
        QuestTitle.SetQuest(PartyManager.Instance.CurrentCachedQuest);
    }

    public void AddOptionalQuest(OptionalDungeonQuest optionalQuest)
    {
        QuestTitle.SetOptionalQuest(optionalQuest, false);
    }

    /// <summary>
    /// The optional goal stays listed, struck through.
    /// </summary>
    public void EndOptionalQuest(OptionalDungeonQuest optionalQuest)
    {
        QuestTitle.SetOptionalQuest(optionalQuest, true);
    }
}
