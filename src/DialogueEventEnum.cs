/// <summary>
/// Events a scripted scene command can ask for (see DialogueEventMessages.EventNames).
/// </summary>
public enum DialogueEventEnum
{
    CHANGE_LOCATION,
    OPEN_INSIDECITY
}
