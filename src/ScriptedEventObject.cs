/*
 * Defines one scripted event's configuration, built from text fields and used for trigger checks
 * and repeat limits. The main constructor parses comma-separated lists, enum names and a single
 * "Type:Data" requirement. Trap, blocked-path and secret requirements also register objects with
 * the quest loader's trap or secret managers. IncrementUsage records each use and sets the next
 * day the event may run, and IsAvailable checks that day against the world clock. SaveData writes
 * the usage state in a fixed order that ScriptedEventLoadDataTempHolder reads back.
 */
using System.Collections.Generic;
using TIO;
using TIO.Quests;
using UnityEngine;
using static EventManager;

public class ScriptedEventObject
{
    public List<string> TriggerReqTags = new List<string>();
    /// <summary>
    /// When true, one entry of RequiredRegionalActivity is enough; SetRequiredRegionalEvents sets
    /// it when the list contains "*".
    /// </summary>
    public bool OnlyNeed1RegionalEvent = false;
    public string EventNameId { get; private set; }
    public string EventTitle { get; private set; }
    public List<ScriptedEventRequirement> Requirements = new List<ScriptedEventRequirement>();
    public string GroupName = "";
    public ScriptedEventTriggers ScriptedTrigger { get; private set; }

    public void UpdateTrigger(ScriptedEventTriggers t)
    {
        ScriptedTrigger = t;
    }

    public int Priority { get; private set; }
    public int DelayBeforeRepeatInDays { get; private set; }
    public TileEventIcon EventIcon { get; set; }
    public bool StopWorldTravel { get; set; } = false;
    public int RequiredMinDifficulty { get; set; } = -1;
    public WorldMapTerrainType TerrainType { get; set; } = WorldMapTerrainType.Total;
    public List<string> VariableCheck = new List<string>();
    public string RequiredLoc { get; set; } = null;
    public EventClassificationEnum EventClassification { get; set; } = EventClassificationEnum.Unknown;
    public int TimesUsed { get; set; }
    public int LastUsedDay { get; set; }
    /// <summary>
    /// -1 means the event never becomes available again; see IncrementUsage.
    /// </summary>
    public int NextCanUseDate { get; set; }
    public bool IsConversation { get; private set; }

    public bool IsAvailable
    {
        get
        {
            // Example: NextCanUseDate 13 makes an enabled event available from day 13 onward,
            // while -1 blocks it permanently.
            return (IsEnabled && (NextCanUseDate != -1) && (WorldInfo.Instance.CurrentDaySinceStartOfTime >= NextCanUseDate));
        }
    }

    public string QuestToCheckFor { get; private set; }
    public string CompletedQuestToCheckFor { get; private set; }
    public string TriggerMetaData { get; set; }
    public bool ReactionsEnabled { get; private set; }
    public List<string> PreviousNodes = new List<string>();
    public List<string> DisqualifyingNodes = new List<string>();
    public List<string> LastDungeonActionsRequired = new List<string>();
    public int RandomChanceToTrigger { get; private set; }
    public List<TileSetType> RequiredTileset = new List<TileSetType>();
    public bool IsEnabled { get; private set; }
    public string AssociatedQuestName { get; set; }

    public List<BaseClass> CharactersInvolved = new List<BaseClass>();

    public List<WorldEventsMissionsGeneratedEnum> RequiredRegionalActivity = new List<WorldEventsMissionsGeneratedEnum>();

    public ScriptedEventObject(string id, ScriptedEventTriggers triggerEnum, int priority, int daysUntilRepeat,
        string tags, string eventName, bool isConversation, string checkForActiveQuest, string triggerMetaData, bool reactionsEnabled,
        string prevNode, string lastDungeonActionsReq, int randomChanceToTrigger, string disqualifyingNodes,
        string requirements, bool isEnabled, string questName, string requiredLoc, string checkForCompletedQuest, string tilesets, string eventIcon
    )
    {
        EventNameId = id;
        ScriptedTrigger = triggerEnum;
        Priority = priority;
        DelayBeforeRepeatInDays = daysUntilRepeat;
        EventTitle = eventName;
        IsConversation = isConversation;
        QuestToCheckFor = checkForActiveQuest;
        CompletedQuestToCheckFor = checkForCompletedQuest;
        TriggerMetaData = triggerMetaData;
        ReactionsEnabled = reactionsEnabled;
        RandomChanceToTrigger = randomChanceToTrigger;
        IsEnabled = isEnabled;
        RequiredLoc = requiredLoc;

        // The icon decides IsLoot, IsMining and IsRuneOrJournal.
        EventIcon = eventIcon.GetEnumFromString<TileEventIcon>();
        RequiredTileset = new List<TileSetType>();
        foreach (string t in tilesets.Trim().Split(','))
        {
            RequiredTileset.Add(t.GetEnumFromString<TileSetType>());
        }

        // Only one requirement is parsed, as type before the first ':' and data after it; text
        // after a second ':' is dropped.
        if (requirements != "")
        {
            string[] split = requirements.Split(':');

            ScriptedEventRequirement r = new ScriptedEventRequirement();
            r.Type = split[0].GetEnumFromString<ScriptedEventRequirementType>();

            // Trap and BlockedPath never keep data, and a requirement with no ':' keeps its
            // default Data.
            if ((r.Type != ScriptedEventRequirementType.Trap) && (r.Type != ScriptedEventRequirementType.BlockedPath) && (split.Length > 1))
            {
                r.Data = split[1];
            }

            Requirements.Add(r);

            switch (r.Type)
            {
                case ScriptedEventRequirementType.CompanyMoment:
                case ScriptedEventRequirementType.Party:
                case ScriptedEventRequirementType.Category:
                case ScriptedEventRequirementType.Tileset:
                case ScriptedEventRequirementType.EnemyOfLocalCivilians:
                case ScriptedEventRequirementType.EnemyOfLocalHouse:
                case ScriptedEventRequirementType.Location:
                case ScriptedEventRequirementType.HasItem:
                case ScriptedEventRequirementType.DoesNotHaveItem:
                case ScriptedEventRequirementType.NumAllies:
                    break;

                case ScriptedEventRequirementType.Trap:
                    // Registers a trap keyed by this event's id as a side effect of building the
                    // event.
                    TrapObject traP = new TrapObject(TrapType.Generic, EventNameId);
                    QuestAndDialogueLoader.Instance.TrapManager.AddTrap(traP);
                    break;

                case ScriptedEventRequirementType.BlockedPath:
                    TrapObject traPath = new TrapObject(TrapType.BlockedPath, EventNameId);
                    QuestAndDialogueLoader.Instance.TrapManager.AddTrap(traPath);
                    break;

                // Secrets data is space-separated: an optional pipe-joined tileset list, then the
                // secret type. For example "stone|sand Chest" limits the secret to two
                // tilesets, while "Chest" alone takes the default range.
                case ScriptedEventRequirementType.Secrets:

                    // The first space-separated token is a tileset list only if it contains '|';
                    // otherwise it is taken as the secret type.
                    string[] hSplit = r.Data.Split(' ');

                    int argIndex = 0;
                    List<TileSetType> secretTileSets = new List<TileSetType>();

                    if(hSplit[argIndex].Contains("|"))
                    {
                        string[] tSets = hSplit[argIndex].Split('|');
                        foreach(string st in tSets)
                        {
                            secretTileSets.Add(st.GetEnumFromString<TileSetType>());
                        }
                        argIndex++;
                    }
                    else
                    {
                        //Success with no args
                        for (TileSetType ttt = TileSetType.stone; ttt < TileSetType.sand; ttt++)
                        {
                            // Default range covers every tileset from stone up to but not
                            // including sand, so its contents depend on the enum's declared
                            // order.
                            secretTileSets.Add(ttt);
                        }
                    }

                    // argIndex is 1 after a tileset list and 0 otherwise, so the type is always
                    // the token after the optional list.
                    SecretTypeEnum sType = hSplit[argIndex].GetEnumFromString<SecretTypeEnum>();
                    SecretEvent sEvent = new SecretEvent(EventNameId, secretTileSets, sType);

                    //Just dump it in there, woot
                    QuestAndDialogueLoader.Instance.SecretManager.Secrets[sType].Add(sEvent);
                    break;
            }
        }

        // Empty means none; otherwise comma-split with empty entries kept, so "a,,b" gives three
        // entries.
        if (prevNode != "")
        {
            string[] split = prevNode.Split(',');
            PreviousNodes.AddRange(split);
        }

        if (disqualifyingNodes != "")
        {
            string[] split = disqualifyingNodes.Split(',');
            DisqualifyingNodes.AddRange(split);
        }

        if (lastDungeonActionsReq != "")
        {
            string[] split = lastDungeonActionsReq.Split(',');
            LastDungeonActionsRequired.AddRange(split);
        }

        string[] split2 = tags.Split(',');

        // Unlike the node lists, empty tags are dropped, so "a,,b" gives just "a" and "b".
        for (int i = 0; i < split2.Length; i++)
        {
            if (split2[i] != "")
            {
                TriggerReqTags.Add(split2[i]);
            }
        }
        AssociatedQuestName = questName;

        // Always starts empty; SetRequiredRegionalEvents fills it after construction.
        RequiredRegionalActivity = new List<WorldEventsMissionsGeneratedEnum>();
    }

    /// <summary>
    /// Copies configuration into fresh lists so the copy's lists can change without affecting the
    /// source. TimesUsed, LastUsedDay and NextCanUseDate stay at zero, so the copy starts unused.
    /// </summary>
    public ScriptedEventObject(ScriptedEventObject dialogueObj)
    {
        EventNameId = dialogueObj.EventNameId;
        ScriptedTrigger = dialogueObj.ScriptedTrigger;
        Priority = dialogueObj.Priority;
        DelayBeforeRepeatInDays = dialogueObj.DelayBeforeRepeatInDays;
        IsConversation = dialogueObj.IsConversation;
        QuestToCheckFor = dialogueObj.QuestToCheckFor;
        CompletedQuestToCheckFor = dialogueObj.CompletedQuestToCheckFor;
        TriggerMetaData = dialogueObj.TriggerMetaData;
        LastDungeonActionsRequired = new List<string>(dialogueObj.LastDungeonActionsRequired);
        RandomChanceToTrigger = dialogueObj.RandomChanceToTrigger;
        PreviousNodes = new List<string>(dialogueObj.PreviousNodes);
        DisqualifyingNodes = new List<string>(dialogueObj.DisqualifyingNodes);
        TriggerReqTags = new List<string>(dialogueObj.TriggerReqTags);
        EventTitle = dialogueObj.EventTitle;
        // A new list is created, but the requirement entries inside it are the same objects as the
        // source's.
        Requirements = new List<ScriptedEventRequirement>(dialogueObj.Requirements);
        IsEnabled = dialogueObj.IsEnabled;
        AssociatedQuestName = dialogueObj.AssociatedQuestName;
        RequiredLoc = dialogueObj.RequiredLoc;
        RequiredRegionalActivity = new List<WorldEventsMissionsGeneratedEnum>(dialogueObj.RequiredRegionalActivity);
        OnlyNeed1RegionalEvent = dialogueObj.OnlyNeed1RegionalEvent;
        RequiredTileset = new List<TileSetType>(dialogueObj.RequiredTileset);
        EventIcon = dialogueObj.EventIcon;
        GroupName = dialogueObj.GroupName;
        EventClassification = dialogueObj.EventClassification;
        RequiredMinDifficulty = dialogueObj.RequiredMinDifficulty;
        TerrainType = dialogueObj.TerrainType;
        VariableCheck = new List<string>(dialogueObj.VariableCheck);
        StopWorldTravel = dialogueObj.StopWorldTravel;
    }

    public bool IsRuneOrJournal()
    {
        return (EventIcon == TileEventIcon.Reading);
    }

    public bool IsLoot()
    {
        return (EventIcon == TileEventIcon.Loot || EventIcon == TileEventIcon.LootLocked || EventIcon == TileEventIcon.WeakLoot);
    }

    public bool IsMining()
    {
        return (EventIcon == TileEventIcon.Mining);
    }

    public void SetRequiredRegionalEvents(string eventIds)
    {
        if (eventIds != "")
        {
            // Any "*" anywhere is removed and switches on OnlyNeed1RegionalEvent; for example
            // "*A,B" requires A or B rather than both.
            if (eventIds.Contains("*"))
            {
                eventIds = eventIds.Replace("*", "");
                OnlyNeed1RegionalEvent = true;
            }
            string[] split2 = eventIds.Split(',');
            for (int i = 0; i < split2.Length; i++)
            {
                // Appends to the existing list rather than replacing it.
                RequiredRegionalActivity.Add(split2[i].GetEnumFromString<WorldEventsMissionsGeneratedEnum>());
            }
        }
    }

    public void IncrementUsage()
    {
        TimesUsed++;
        // Example: used on day 10 with a 3-day delay gives NextCanUseDate 13; a delay of -1 sets
        // -1 and the event is never available again.
        LastUsedDay = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        if (DelayBeforeRepeatInDays == -1)
        {
            NextCanUseDate = -1;
            return;
        }
        NextCanUseDate = LastUsedDay + DelayBeforeRepeatInDays;
    }

    public void SetEnabled(bool e)
    {
        IsEnabled = e;
    }

    /// <summary>
    /// Writes five values in this order; ScriptedEventLoadDataTempHolder.LoadData must read the
    /// same types in the same order.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(EventNameId);
        writer.Write(TimesUsed);
        writer.Write(LastUsedDay);
        writer.Write(NextCanUseDate);
        writer.Write(IsEnabled);
    }

    /// <summary>
    /// Holds one event's saved usage state as read from a save, keyed by EventNodeName.
    /// </summary>
    public class ScriptedEventLoadDataTempHolder
    {
        public string EventNodeName;
        public int TimesUsed;
        public int LastUsedDay;
        public int NextCanUseDate;
        public bool IsEnabled;

        public void LoadData(ES2Reader reader)
        {
            EventNodeName = reader.Read<string>();
            TimesUsed = reader.Read<int>();
            LastUsedDay = reader.Read<int>();
            NextCanUseDate = reader.Read<int>();
            IsEnabled = reader.Read<bool>();
        }
    }
}
