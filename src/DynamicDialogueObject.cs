/*
 * Holds one piece of dynamic dialogue: its lines, day window, triggers, priority, repeat delay and
 * party requirements, most of them readable outside but settable only inside the class. The long
 * constructor builds one from data, and the copy constructor clones another so subclasses can
 * start from it. Only the ID and the required party member ids are saved. LoadData reads them back
 * in that same order, and FakeLoadDataForMissingId reads the same values and discards them so the
 * reader stays in step.
 */
#pragma warning disable 414

using System.Collections.Generic;
using System;

public class DynamicDialogueObject
{
    public List<string> DialogueText { get; private set; }
    public int ExpireDay { get; private set; }
    public int DontTriggerBeforeDay { get; private set; }

    public DialogueTriggerEnum FiringTrigger { get; private set; }
    public DialogueTriggerEnum CatalystTrigger { get; private set; }

    public int Priority { get; private set; }
    public bool ClearQueueOnFinish { get; private set; }

    public string QuestName { get; private set; }

    public bool FireInstantly { get; private set; }

    public int DelayBeforeRepeatInDays { get; private set; }

    /// <summary>
    /// Each object gets a fresh id; the copy constructor overwrites it so copies keep the source's
    /// id, and LoadData replaces it from the save.
    /// </summary>
    public ShortGuid ID = Guid.NewGuid();

    /// <summary>
    /// Filled by LoadData from saved player ids; neither constructor fills it.
    /// </summary>
    public List<DialogueRequirementCharacterObject> RequiredPartyMembers = new List<DialogueRequirementCharacterObject>();
    public List<string> CharacterClassReq = new List<string>();

    public int NumPartyMembersRequired { get; private set; }

    public int AutoAdvanceTimer { get; private set; }
    public bool CurrentGuildMembersOnly { get; private set; }
    public string AdditionalData { get; private set; }

    public List<RandomDialogueRequirementTags> CatalystReqTags = new List<RandomDialogueRequirementTags>();
    public List<RandomDialogueRequirementTags> TriggeringTagReqs = new List<RandomDialogueRequirementTags>();

    public PartyMakeupEnum PartyMakeupReq;

    private int[] WhenCanWeRepeat = { 999999999, 0, 1, 7, 14, 21, 30, 60, 90, 90, 180, 270, 360, 440, 530, 1060, 1500 };

    private string[] mToolTip = new string[0];
    public string[] Tooltip
    {
        get
        {
            return mToolTip;
        }
        set
        {
            mToolTip = value;
        }
    }

    public bool RequireNewRelationship;
    public string UniqueName = "";

    /// <summary>
    /// Stores each setting as given. The dialogue array is copied into a new list, but classReq and
    /// the tag lists are kept as the caller's own lists.
    /// </summary>
    public DynamicDialogueObject(string[] dialogue, int expireDay, int dontTriggeBeforeDay, DialogueTriggerEnum firingTrigger, DialogueTriggerEnum catalystTrigger, int priority, bool clearQueueOnFinish, string questName, bool fireInstantly, int delayBeforeRepeating, List<string> classReq, bool currentGuildMembersOnly, string additionalData, List<RandomDialogueRequirementTags> catalystTags, List<RandomDialogueRequirementTags> triggerTags, PartyMakeupEnum partyMakeup, int numPartyMembersRequired, int advanceTimer, string[] tooltip, bool requireNewRelationship, string uniqueName)
    {
        DialogueText = new List<string>(dialogue);
        ExpireDay = expireDay;
        DontTriggerBeforeDay = dontTriggeBeforeDay;
        FiringTrigger = firingTrigger;
        CatalystTrigger = catalystTrigger;
        Priority = priority;
        ClearQueueOnFinish = clearQueueOnFinish;
        QuestName = questName;
        FireInstantly = fireInstantly;
        DelayBeforeRepeatInDays = delayBeforeRepeating;
        NumPartyMembersRequired = numPartyMembersRequired;
        AutoAdvanceTimer = advanceTimer;
        RequireNewRelationship = requireNewRelationship;
        UniqueName = uniqueName;

        CharacterClassReq = classReq;
        // Pads class requirements to four entries with None: a list of one gains three, and a list
        // of four or more is left as is, since the count is then zero or negative. Because
        // classReq is kept rather than copied, the caller's list gains the padding too.
        int missingClassReqs = 4 - classReq.Count;
        for (int i = 0; i < missingClassReqs; i++)
        {
            CharacterClassReq.Add("None");
        }

        CurrentGuildMembersOnly = currentGuildMembersOnly;
        AdditionalData = additionalData;

        CatalystReqTags = catalystTags;
        TriggeringTagReqs = triggerTags;

        PartyMakeupReq = partyMakeup;

        Tooltip = tooltip;
    }

    /// <summary>
    /// Clones another object, keeping its ID. Given null, it returns at once, leaving properties at
    /// their defaults and DialogueText null.
    /// </summary>
    public DynamicDialogueObject(DynamicDialogueObject dialogueObj)
    {
        if (dialogueObj==null)
        {
            return;
        }
        ID = dialogueObj.ID;
        // DialogueText and Tooltip are shared with the source, while class requirements and tag
        // lists are copied entry by entry into this object's own lists.
        DialogueText = dialogueObj.DialogueText;
        ExpireDay = dialogueObj.ExpireDay;
        DontTriggerBeforeDay = dialogueObj.DontTriggerBeforeDay;
        FiringTrigger = dialogueObj.FiringTrigger;
        CatalystTrigger = dialogueObj.CatalystTrigger;
        Priority = dialogueObj.Priority;
        ClearQueueOnFinish = dialogueObj.ClearQueueOnFinish;
        QuestName = dialogueObj.QuestName;
        FireInstantly = dialogueObj.FireInstantly;
        DelayBeforeRepeatInDays = dialogueObj.DelayBeforeRepeatInDays;
        NumPartyMembersRequired = dialogueObj.NumPartyMembersRequired;
        AutoAdvanceTimer = dialogueObj.AutoAdvanceTimer;
        RequireNewRelationship = dialogueObj.RequireNewRelationship;
        UniqueName = dialogueObj.UniqueName;

        for (int i = 0; i < dialogueObj.CharacterClassReq.Count; i++)
        {
            CharacterClassReq.Add(dialogueObj.CharacterClassReq[i]);
        }

        CurrentGuildMembersOnly = dialogueObj.CurrentGuildMembersOnly;
        AdditionalData = dialogueObj.AdditionalData;

        for (int i = 0; i < dialogueObj.CatalystReqTags.Count; i++)
        {
            CatalystReqTags.Add(dialogueObj.CatalystReqTags[i]);
        }
        for (int i = 0; i < dialogueObj.TriggeringTagReqs.Count; i++)
        {
            TriggeringTagReqs.Add(dialogueObj.TriggeringTagReqs[i]);
        }

        PartyMakeupReq = dialogueObj.PartyMakeupReq;

        Tooltip = dialogueObj.Tooltip;
    }

    /// <summary>
    /// Writes the ID, then the count, then each required member's player id; LoadData and
    /// FakeLoadDataForMissingId must read in exactly this order.
    /// </summary>
    public virtual void SaveData(ES2Writer writer)
    {
        writer.Write(ID.ToString());
        writer.Write(RequiredPartyMembers.Count);
        foreach (DialogueRequirementCharacterObject r in RequiredPartyMembers)
        {
            writer.Write(r.playerId.ToString());
        }
    }

    /// <summary>
    /// Appends to RequiredPartyMembers rather than replacing its contents.
    /// </summary>
    public virtual void LoadData(ES2Reader reader)
    {
        ID = new ShortGuid(reader.Read<string>());
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            DialogueRequirementCharacterObject r = new DialogueRequirementCharacterObject();
            r.playerId = new ShortGuid(reader.Read<string>());
            RequiredPartyMembers.Add(r);
        }
    }

    /// <summary>
    /// Reads and discards the same values LoadData reads, in the same order, so the next record
    /// starts where expected.
    /// </summary>
    public static void FakeLoadDataForMissingId(ES2Reader reader)
    {
        string ID;
        ID = reader.Read<string>();
        int numRequirements = reader.Read<int>();
        for (int i = 0; i < numRequirements; i++)
        {
            string id = reader.Read<string>();
        }
    }
}
