/// <summary>
/// How a quest is shown on the quest screen. Quest keeps a reference; nothing reads it yet, so it
/// carries no members.
/// </summary>
public class QuestInfoDetails
{
}
