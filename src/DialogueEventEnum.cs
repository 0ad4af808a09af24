/// <summary>
/// Two dialogue event kinds: changing location and opening a city's inside.
/// </summary>
public enum DialogueEventEnum
{
    CHANGE_LOCATION,
    OPEN_INSIDECITY
}
