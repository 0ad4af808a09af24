/// <summary>
/// Holds the fixed party make-up requirement names as strings, from Any through combinations of
/// target, allies and non-target allies.
/// </summary>
public class DialogueHelperUtility
{
	public static string[] PartyMakeUpStrings = {
        "Any",
        "SameParty",
        "Target",
        "Target+RandAlly",
        "Target+RandGoodAlly",
        "Target+RandEvilAlly",
        "Target+RandFriendly",
        "Target+RandRival",
        "Target+2RandAlly",
        "Target+2GoodAllies",
        "2NonTargetFriendlyAllies",
        "2NonTargetAllies"
    };
}
