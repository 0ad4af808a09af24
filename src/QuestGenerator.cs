/*
 * Holds the tag names ReplaceTextTags looks for inside square brackets; each index must match its
 * QuestTextTags value. GenerateNewQuest ignores its tags and returns a fresh Quest.
 */
using UnityEngine;

class QuestGenerator
{
    public static string[] QuestTagStrings = {
        "QuestGiverFirst",
        "QuestGiverLast",
        "QuestGiverFirstLast",
        "EnemyGroupName",
        "EnemyGroupDesc",
        "EndingSummary",
        "EnemyFirst",
        "EnemyLast",
        "EnemyFirstLast",
        "TargetName",
        "TargetNameAlt",
        "TargetNameAlt2",
        "RegionalLeader",
        "CurrentYear",
        "LocalRegion",
        "RandomStoreName"
    };

    public Quest GenerateNewQuest(QuestTags[] tags)
    {
        return new Quest();
    }
}
