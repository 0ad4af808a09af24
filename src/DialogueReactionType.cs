/// <summary>
/// How a party member reacts to a dialogue choice; DisplayOnly shows the traits without a mood.
/// </summary>
public enum DialogueReactionType
{
    DisplayOnly,
    Positive,
    Negative,
    Neutral
}
