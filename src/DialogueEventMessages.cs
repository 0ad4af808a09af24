/*
 * Lazily created singleton mapping dialogue command names to DialogueEventEnum values; its
 * constructor registers CommandChangeLoc as CHANGE_LOCATION.
 */
using System.Collections.Generic;

public class DialogueEventMessages
{
    private static DialogueEventMessages _instance;

    public static DialogueEventMessages Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DialogueEventMessages();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Public and mutable, so callers can add or overwrite mappings.
    /// </summary>
    public Dictionary<string, DialogueEventEnum> EventNames = new Dictionary<string, DialogueEventEnum>();

    public DialogueEventMessages()
    {
        EventNames["CommandChangeLoc"] = DialogueEventEnum.CHANGE_LOCATION;
    }
}
