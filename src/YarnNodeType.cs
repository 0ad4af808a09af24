/// <summary>
/// What kind of Yarn node is running, so lines go to the right panel. NONE means no node is running.
/// </summary>
public enum YarnNodeType
{
    NONE,
    EVENT,
    DYNAMIC_DIALOGUE,
    QUEST
}
