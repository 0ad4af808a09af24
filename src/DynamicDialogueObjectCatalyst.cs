/*
 * Adds usage tracking to dynamic dialogue: how often a line was used, on which day, and the first
 * day it may be used again, derived from the repeat delay in days. IsAvailable compares the
 * current day with that date. The three counters are saved after the base data and read back in
 * the same order, and a static reader consumes and discards them for a skipped record.
 * DialogueRequirementCharacterObject just carries the player id saved for each required party
 * member.
 */
using System.Collections.Generic;

public class DialogueRequirementCharacterObject
{
    public ShortGuid playerId;
}

public class DynamicDialogueObjectCatalyst : DynamicDialogueObject
{
    /// <summary>
    /// Wraps an existing object, keeping its id and settings, with usage counters starting at zero.
    /// </summary>
    public DynamicDialogueObjectCatalyst(DynamicDialogueObject editorDialogueObj)
        : base(editorDialogueObj)
    {
    }

    /// <summary>
    /// A one-off line said on request (the Talk command): no triggers or requirements, played
    /// once, shown for four seconds.
    /// </summary>
    public DynamicDialogueObjectCatalyst(string[] text)
        : this(text, -1, -1, DialogueTriggerEnum.NONE, DialogueTriggerEnum.NONE, 1, false, "", true, -1,
            new List<string>(), false, "", new List<RandomDialogueRequirementTags>(), new List<RandomDialogueRequirementTags>(),
            PartyMakeupEnum.ANY, 1, 4, new string[0], false, "")
    {
    }

    public DynamicDialogueObjectCatalyst(string[] text, int expireDay, int dontTriggeBeforeDay, DialogueTriggerEnum firingTrigger, DialogueTriggerEnum catalystTrigger, int priority, bool clearQueueOnFinish, string questName, bool fireInstantly, int delayBeforeRepeating, List<string> classReq, bool currentGuildMembersOnly, string additionalData, List<RandomDialogueRequirementTags> catalystTags, List<RandomDialogueRequirementTags> triggerTags, PartyMakeupEnum partyMakeup, int numPartyMembersRequired, int advanceTimer, string[] tooltip, bool requireNewRelationship, string uniqueName)
        : base(text, expireDay, dontTriggeBeforeDay, firingTrigger, catalystTrigger, priority, clearQueueOnFinish, questName, fireInstantly, delayBeforeRepeating, classReq, currentGuildMembersOnly, additionalData, catalystTags, triggerTags, partyMakeup, numPartyMembersRequired, advanceTimer, tooltip, requireNewRelationship, uniqueName)
    {
    }


    public int TimesUsed { get; private set; }
    public int LastUsedDay { get; private set; }

    public int NextCanUseDate { get; private set; }

    /// <summary>
    /// True once the current day reaches NextCanUseDate; a new object holds 0 there, so it is
    /// available from day 0 on.
    /// </summary>
    public bool IsAvailable
    {
        get
        {
            return (WorldInfo.Instance.CurrentDaySinceStartOfTime >= NextCanUseDate);
        }
    }

    public void IncrementUsage()
    {
        TimesUsed++;
        LastUsedDay = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        // A delay of -1 pushes the next date to 9999999, in effect never again. Otherwise, used on
        // day 100 with a 7-day delay, the line is available again from day 107.
        if (DelayBeforeRepeatInDays == -1)
        {
            NextCanUseDate = 9999999;
        }
        else
        {
            NextCanUseDate = LastUsedDay + DelayBeforeRepeatInDays;
        }
    }

    /// <summary>
    /// Usage counters follow the base record, matching the read order in LoadData and
    /// FakeLoadDataForMissingId.
    /// </summary>
    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        writer.Write(TimesUsed);
        writer.Write(LastUsedDay);
        writer.Write(NextCanUseDate);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);
        TimesUsed = reader.Read<int>();
        LastUsedDay = reader.Read<int>();
        NextCanUseDate = reader.Read<int>();
    }

    public static void FakeLoadDataForMissingId(ES2Reader reader)
    {
        DynamicDialogueObject.FakeLoadDataForMissingId(reader);

        int TimesUsed = reader.Read<int>();
        int LastUsedDay = reader.Read<int>();
        int NextCanUseDate = reader.Read<int>();
    }

}
