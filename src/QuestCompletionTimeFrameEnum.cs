/// <summary>
/// When a quest counts as done; ImmediatelyAfterCombat ends it right after its fight.
/// </summary>
public enum QuestCompletionTimeFrameEnum
{
    ImmediatelyAfterCombat
}
