/*
 * Keeps the quest catalogue and hands quests out. AddQuest files each quest into a flat list and a
 * per-giver pool; repeatable quests also go into rotating per-type, per-variant lists that
 * GetRepeatableQuestByType cycles through. GetQuestByLoc filters a giver's pool by cooldowns, use
 * limits, active guild quests, difficulty and regional events, then picks one quest.
 * GetCachedQuestsForCity keeps a city's quest and cached-quest lists in step and prunes them, and
 * bounties sit in their own sorted list that is sampled for city boards. Awake must run before
 * AddQuest, and SaveData/LoadData persist only usage counters, dates and the lockout flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class QuestEngine : MonoBehaviour
{
    /// <summary>
    /// Written by SaveData and restored by LoadData; no other code in this class reads it.
    /// </summary>
    public bool LockoutTownQuests = false;
    /// <summary>
    /// Replaced as a whole by AddInvestigations; GetInvestigation draws from it.
    /// </summary>
    public List<string> InvestigationNodeNames = new List<string>();
    /// <summary>
    /// Awake creates one list for each of its seven giver locations; indexing a location without
    /// one throws KeyNotFoundException in AddQuest and GetQuestByLoc.
    /// </summary>
    private Dictionary<QuestGiverLoc, List<Quest>> QuestDictionaryByGiver = new Dictionary<QuestGiverLoc, List<Quest>>();
    /// <summary>
    /// Two-level index from repeatable type, then variant, to a rotation list; a quest with several
    /// variants sits in several lists.
    /// </summary>
    private Dictionary<WorldEventsMissionsGeneratedEnum, Dictionary<RepeatableQuestVariant, RepeatableQuestList>> RepeatableQuests = new Dictionary<WorldEventsMissionsGeneratedEnum, Dictionary<RepeatableQuestVariant, RepeatableQuestList>>();
    /// <summary>
    /// Hands its quests out in order and reshuffles after each full pass, so each quest is given
    /// once per cycle before any repeats. AddQuest creates each list together with its first quest.
    /// </summary>
    class RepeatableQuestList
    {
        public int CurrentIndex = 0;
        public List<Quest> Quests = new List<Quest>();
        public Quest GetNextQuest()
        {
            // With three quests, calls return indices 0, 1 and 2; the third call pushes
            // CurrentIndex to 3, which resets it to 0 and shuffles the list for the next pass.
            Quest returnQuest = Quests[CurrentIndex++];
            if (CurrentIndex >= Quests.Count)
            {
                CurrentIndex = 0;
                Utility.Shuffle(Quests);
            }

            return returnQuest;
        }
    }
    public static ShortGuid DEBUG_QUEST_ID;

    private static System.Random Rand;

    /// <summary>
    /// AddBounty keeps this in descending order of RequiredRegionalActivity count.
    /// </summary>
    private List<BountyQuest> mBounties = new List<BountyQuest>();

    /// <summary>
    /// Lazy scene lookup cached in _instance; while no QuestEngine exists the result is null and
    /// the search repeats on the next access.
    /// </summary>
    public static QuestEngine Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(QuestEngine)) as QuestEngine;
            }
            return _instance;
        }
    }
    private static QuestEngine _instance;

    /// <summary>
    /// Created in Awake and null until then, which GetQuestById and GetQuestByNodeName check for.
    /// </summary>
    private List<Quest> mQuests;

    /// <summary>
    /// Returns the stored list itself, so changes made through it alter the catalogue.
    /// </summary>
    public List<Quest> GetAllQuests()
    {
        return mQuests;
    }

    /// <summary>
    /// Non-repeatable quests go only into the giver pool and the flat list. There is no duplicate
    /// check, so adding a quest twice lists it twice everywhere.
    /// </summary>
    public void AddQuest(Quest q)
    {
        if(q.RepeatableDetails.Type != WorldEventsMissionsGeneratedEnum.None)
        {
            for(int i = 0; i < q.RepeatableDetails.Variants.Count; i++)
            {
                // A repeatable quest with an empty Variants list gets no rotation entry at all.
                if (!RepeatableQuests.ContainsKey(q.RepeatableDetails.Type))
                    RepeatableQuests[q.RepeatableDetails.Type] = new Dictionary<RepeatableQuestVariant, RepeatableQuestList>();

                if (!RepeatableQuests[q.RepeatableDetails.Type].ContainsKey(q.RepeatableDetails.Variants[i]))
                {
                    RepeatableQuests[q.RepeatableDetails.Type][q.RepeatableDetails.Variants[i]] = new RepeatableQuestList();
                }

                RepeatableQuests[q.RepeatableDetails.Type][q.RepeatableDetails.Variants[i]].Quests.Add(q);
            }
        }

        QuestDictionaryByGiver[q.QuestGiverLocation].Add(q);
        mQuests.Add(q);
    }

    public void AddInvestigations(List<string> investigationNodeNames)
    {
        // Keeps the caller's list object, so later changes the caller makes show up here.
        this.InvestigationNodeNames = investigationNodeNames;
    }

    public string GetInvestigation()
    {
        // Integer Range excludes its upper bound, giving an index from 0 to Count-1; at least one
        // name is needed.
        int rand = UnityEngine.Random.Range(0, InvestigationNodeNames.Count);
        return InvestigationNodeNames[rand];
    }
    
    /// <summary>
    /// Advances and returns the next quest in that rotation, or null when the type or the variant
    /// was never registered.
    /// </summary>
    public Quest GetRepeatableQuestByType(WorldEventsMissionsGeneratedEnum type, RepeatableQuestVariant variant)
    {
        Dictionary<RepeatableQuestVariant, RepeatableQuestList> variants;

        if(RepeatableQuests.TryGetValue(type, out variants))
        {
            RepeatableQuestList list;
            if(variants.TryGetValue(variant, out list))
            {
                return list.GetNextQuest();
            }
        }

        return null;
    }

    /// <summary>
    /// Restarts every rotation from a new random order, discarding how far each cycle had got.
    /// </summary>
    public void ShuffleRepeatableQuests()
    {
        foreach(KeyValuePair<WorldEventsMissionsGeneratedEnum, Dictionary<RepeatableQuestVariant, RepeatableQuestList>> kpv in RepeatableQuests)
        {
            foreach(KeyValuePair<RepeatableQuestVariant, RepeatableQuestList> valuePair in kpv.Value)
            {
                valuePair.Value.CurrentIndex = 0;
                Utility.Shuffle(valuePair.Value.Quests);
            }
        }
    }

    public void AddBounty(BountyQuest bounty)
    {
        // we sort the bounties based on the number of requirements, the higher the number the further forward we go
        int placeToInsert = 0;
        // The new bounty goes before the first one with no more requirements than it, so ties put
        // the newest first: with counts [3,1,0], a bounty with 1 stops at index 1, giving
        // [3,1(new),1,0].
        for(int i = 0; i < mBounties.Count; i++)
        {
            if (bounty.RequiredRegionalActivity.Count >= mBounties[i].RequiredRegionalActivity.Count)
                break;

            placeToInsert++;
        }
        mBounties.Insert(placeToInsert, bounty);
    }

    /// <summary>
    /// Scans bounties in their sorted order, so those with more regional requirements fill the
    /// ten-candidate cap first; then one or two distinct candidates are drawn at random.
    /// </summary>
    public List<BountyQuest> GetRandomBountiesForBountyBoard (CityDetails city)
    {
        List<BountyQuest> potentialBounties = new List<BountyQuest>();
        if (ConsoleInitializer.AreBountiesEnabled)
        {
            List<WorldEventsMissionsGeneratedEnum> regionalEventsFor = WorldInfo.Instance.GetEventRelatedMissionsToRegion(city.UniqueId);
            for (int i = 0; i < mBounties.Count; i++)
            {
                // Bounties the guild is already running, or that have reached MaxTimesUsed, are
                // skipped.
                if (!GuildManager.Instance.IsBountyActive(mBounties[i].NodeName) && mBounties[i].NumTimesUsed < mBounties[i].MaxTimesUsed)
                {
                    // A LastDateFinished of zero or less counts as never finished; otherwise the
                    // cooldown must have passed, so a bounty finished on day 40 with
                    // MinDaysBeforeRepeat 5 is eligible from day 45.
                    if (mBounties[i].LastDateFinished <= 0 || WorldInfo.Instance.CurrentDaySinceStartOfTime >= mBounties[i].LastDateFinished + mBounties[i].MinDaysBeforeRepeat)
                    {
                        bool canAdd = true;
                        if (mBounties[i].RequiredRegionalActivity.Count > 0)
                        {
                            // With OnlyNeed1RegionalEvent false, every listed event must be active
                            // in the region and the first miss ends the check. With it true, the
                            // first hit accepts; misses before it leave canAdd false, so a list
                            // with no hits is rejected.
                            for (int j = 0; j < mBounties[i].RequiredRegionalActivity.Count; j++)
                            {
                                if (!regionalEventsFor.Contains(mBounties[i].RequiredRegionalActivity[j]))
                                {
                                    canAdd = false;

                                    if (mBounties[i].OnlyNeed1RegionalEvent == false)
                                        break;
                                }
                                else if (mBounties[i].OnlyNeed1RegionalEvent == true)
                                {
                                    canAdd = true;
                                    break;
                                }
                            }
                        }
                        if (canAdd)
                        {
                            // A bounty whose item the city already stocks is dropped.
                            foreach (string itemString in city.ItemsInStock)
                            {
                                if (mBounties[i].BountyItem == itemString)
                                {
                                    canAdd = false;
                                    break;
                                }
                            }
                        }

                        if (canAdd)
                        {
                            potentialBounties.Add(mBounties[i]);

                            // let's only over a list of 10 bounties to the player
                            if (potentialBounties.Count >= 10)
                                break;
                        }
                    }
                }
            }

            List<BountyQuest> returnBounties = new List<BountyQuest>();
            // Integer Range excludes 3, so one or two are drawn; removing each pick prevents
            // duplicates, and fewer come back if candidates run out.
            int number = UnityEngine.Random.Range(1, 3);
            for (int i = 0; i < number; i++)
            {
                if (potentialBounties.Count == 0)
                    break;

                int rand = UnityEngine.Random.Range(0, potentialBounties.Count);
                returnBounties.Add(potentialBounties[rand]);
                potentialBounties.RemoveAt(rand);
            }
            return returnBounties;
        }
        else
        {
            // When bounties are switched off the board gets an empty list.
            return new List<BountyQuest>();
        }
    }

    
    /// <summary>
    /// Returns the first bounty with this ID, or null when the list is empty or nothing matches.
    /// </summary>
    public BountyQuest GetBountyById(ShortGuid id)
    {
        if (mBounties != null && mBounties.Count > 0)
        {
            return mBounties.Find(q => q.ID == id);
        }
        else
            return null;

    }
    public BountyQuest GetBountyByNodeName(string name)
    {
        if (mBounties != null && mBounties.Count > 0)
        {
            return mBounties.Find(q => q.NodeName == name);
        }
        else
            return null;

    }

    private void InitQuests()
    {
        mQuests = new List<Quest>();
    }

    private QuestGenerator mQuestGenerator = new QuestGenerator();

    /// <summary>
    /// Reads straight through to the party's current cached quest; nothing is stored here.
    /// </summary>
    public CachedQuest CurrentlyActiveQuest
    {
        get
        {
            return PartyManager.Instance.CurrentCachedQuest;
        }

    }

    /// <summary>
    /// First records which known tags occur in the text, then replaces each found tag with its
    /// quest field. A found tag with no case in the switch stays in the text unchanged. Null or
    /// empty input returns an empty string after a warning.
    /// </summary>
    public string ReplaceTextTags(Quest quest, string fullText)
    {
        if (fullText == null || fullText == "")
        {
            Debug.LogWarning("Tried to replace tags on an empty or null string. Might be ok but might want to look into it.");
            return "";
        }

        string returnString = fullText;

        List<QuestTextTags> tagListHit = new List<QuestTextTags>();
        // The cast relies on the array's index order matching QuestTextTags, so index 0 becomes
        // QUEST_GIVER_FIRST_NAME.
        for (int i = 0; i < QuestGenerator.QuestTagStrings.Length; ++i)
        {
            // Detection runs once against the original text; Replace then swaps every occurrence
            // of a found tag, not only the first.
            if (fullText.Contains("[" + QuestGenerator.QuestTagStrings[i] + "]"))
            {
                tagListHit.Add((QuestTextTags)i);
            }
        }

        for (int i = 0; i < tagListHit.Count; ++i)
        {
            switch (tagListHit[i])
            {
                case QuestTextTags.QUEST_GIVER_FIRST_NAME:
                    // These cases address the tag array by fixed indices 0 to 5, and the later
                    // cases by enum casts; both rely on the same ordering.
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[0] + "]", quest.questGiverFirstName);
                    break;
                case QuestTextTags.QUEST_GIVER_LAST_NAME:
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[1] + "]", quest.questGiverLastName);
                    break;
                case QuestTextTags.QUEST_GIVER_FIRST_LAST_NAME:
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[2] + "]", quest.questGiverFirstName + " " + quest.questGiverLastName);
                    break;
                case QuestTextTags.QUEST_ENEMY_GROUP_NAME:
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[3] + "]", quest.enemyGroupName);
                    break;
                case QuestTextTags.QUEST_ENEMY_GROUP_DESC:
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[4] + "]", quest.enemyGroupDesc);
                    break;
                case QuestTextTags.QUEST_ENDING_SUMMARY:
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[5] + "]", quest.endingSummary);
                    break;
                case QuestTextTags.QUEST_TARGET_NAME:
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[(int)QuestTextTags.QUEST_TARGET_NAME] + "]", quest.targetName);
                    break;
                case QuestTextTags.QUEST_TARGET_NAME_ALT:
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[(int)QuestTextTags.QUEST_TARGET_NAME_ALT] + "]", quest.targetNameAlt);
                    break;
                case QuestTextTags.QUEST_TARGET_NAME_ALT2:
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[(int)QuestTextTags.QUEST_TARGET_NAME_ALT2] + "]", quest.targetNameAlt2);
                    break;
                case QuestTextTags.QUEST_RANDOM_STORE_NAME:
                    returnString = returnString.Replace("[" + QuestGenerator.QuestTagStrings[(int)QuestTextTags.QUEST_RANDOM_STORE_NAME] + "]", quest.storeName);
                    break;
            }
        }

        return returnString;
    }

    public List<Quest> GetQuestByLoc(QuestGiverLoc loc, List<Quest> curQuests, bool excludeGuildQuests, string cityId)
    {
        // Same as the full overload, with no extra regional events.
        return GetQuestByLoc(loc, curQuests, excludeGuildQuests, cityId, new List<WorldEventsMissionsGeneratedEnum>());
    }
    /// <summary>
    /// Returns a list of at most one quest, preferring a quest never used before, or an empty list
    /// when every candidate is filtered out.
    /// </summary>
    public List<Quest> GetQuestByLoc(QuestGiverLoc loc, List<Quest> curQuests, bool excludeGuildQuests, string cityId, List<WorldEventsMissionsGeneratedEnum> additionalEvents)
    {
        IList<CachedQuest> guildActiveQuest = GuildManager.Instance.GetAllActiveQuests();

        // The stored pool is shuffled and then copied, so the filters below remove from a random
        // order and leave the pool's contents intact.
        Utility.Shuffle(QuestDictionaryByGiver[loc]);
        List<Quest> quests = new List<Quest>(QuestDictionaryByGiver[loc]);

        List<WorldEventsMissionsGeneratedEnum> cityRegionalOccurences = WorldInfo.Instance.GetEventRelatedMissionsToRegion(cityId);
        // The extra events count as active in the city's region for the requirement check below.
        cityRegionalOccurences.AddRange(additionalEvents);

        // filter down the possible quests
        for(int i = 0; i < quests.Count; i++)
        {
            // Each removal uses RemoveAt(i--), so the next pass revisits the same index, which now
            // holds the following quest.
            Quest quest = quests[i];

            // filter out quests that we've already given OR are waiting for a cooldown
            if (quest.RepeatableDetails.Type != WorldEventsMissionsGeneratedEnum.None ||
                quest.IntroEvent == "" || 
                (quest.MaxTimesUsed != -1 && quest.NumTimesUsed >= quest.MaxTimesUsed) || 
                (quest.NumTimesUsed > 0 && WorldInfo.Instance.CurrentDaySinceStartOfTime < quest.LastDateFinished + quest.MinDaysBeforeRepeat) ||
                (curQuests != null && curQuests.Contains(quest)))
            {
                quests.RemoveAt(i--);
                quest = null;
                continue;
            }

            // With excludeGuildQuests set, a quest sharing a node name with any guild-active quest
            // is dropped.
            if(excludeGuildQuests && guildActiveQuest.FirstOrDefault(q => q.Quest.NodeName == quests[i].NodeName) != null)
            {
                quests.RemoveAt(i--);
                quest = null;
                continue;
            }

            
            // filter out quests we already have active
            foreach (CachedQuest guildQuest in guildActiveQuest)
            {
                // This match is by display name and runs whatever excludeGuildQuests says.
                if (guildQuest.Quest.Name == quest.Name)
                {
                    // Breaking here leaves the outer iteration running, so nulling quest is what
                    // makes the later checks skip this entry.
                    quest = null;
                    quests.RemoveAt(i--);
                    break;
                }
            }
            
            // -1 means no minimum difficulty.
            if (quest != null && quest.RequiredMinDifficulty != -1 && GuildManager.Instance.GetCurrentMaxDifficultyWeCanDo() < quest.RequiredMinDifficulty)
            {
                quests.RemoveAt(i--);
                quest = null;
                continue;
            }

            // Same all-or-any rule as for bounties, checked against the region's events plus the
            // extra ones.
            if (quest != null && quest.RequiredRegionalActivity.Count > 0)
            {
                bool canAdd = true;
                foreach(WorldEventsMissionsGeneratedEnum evt in quest.RequiredRegionalActivity)
                {
                    if(!cityRegionalOccurences.Contains(evt))
                    {
                        canAdd = false;

                        if (quest.OnlyNeed1RegionalEvent == false)
                            break;
                    }
                    else if(quest.OnlyNeed1RegionalEvent == true)
                    {
                        canAdd = true;
                        break;
                    }
                }

                if(!canAdd)
                {
                    quests.RemoveAt(i--);
                    quest = null;
                    continue;
                }
            }

            if (quest != null)
            {
                int currentCountOfQuestInstances = 0;
                // A quest already offered at this giver location in three or more cities is held
                // back. Each city needs a QuestByLoc entry for this location, which
                // GetCachedQuestsForCity creates.
                foreach (CityDetails city in RealmSimManager.Instance.GetCities())
                {
                    if (city.QuestByLoc[loc].Find(qu => qu.NodeName == quest.NodeName) != null)
                    {
                        currentCountOfQuestInstances++;
                    }
                }

                if (currentCountOfQuestInstances >= 3)
                {
                    quests.RemoveAt(i--);
                    continue;
                }
            }
        }

        // find a quest
        if (quests.Count > 0)
        {
            List<Quest> returnQuests = new List<Quest>();

            // Never-used quests win outright, and one is picked among them at random; only when
            // every remaining quest has been used is the pick made over all of them.
            List<Quest> questsNeverUsed = quests.FindAll(d => d.NumTimesUsed == 0);
            if (questsNeverUsed.Count > 0)
            {
                Quest xx = questsNeverUsed[UnityEngine.Random.Range(0, questsNeverUsed.Count)];
                Boot.Log(xx.NodeName + " being added as it hasnt been used yet!", true);
                returnQuests.Add(xx);
                return returnQuests;
            }

            returnQuests.Add(quests[UnityEngine.Random.Range(0, quests.Count)]);
            return returnQuests;
        }
        else
            return new List<Quest>();
    }

    /// <summary>
    /// Creates both lists for this location if missing and adds a cached entry, matched by node
    /// name, for each quest that lacks one. Then it drops quests the guild already runs and quests
    /// whose location requirements exclude this city. Returns the city's stored cached list itself,
    /// not a copy.
    /// </summary>
    public List<CachedQuest> GetCachedQuestsForCity(CityDetails city, QuestGiverLoc loc)
    {
        if (!city.QuestByLoc.ContainsKey(loc))
            city.QuestByLoc[loc] = new List<Quest>();

        if(!city.CachedQuestByLoc.ContainsKey(loc))
            city.CachedQuestByLoc[loc] = new List<CachedQuest>();

        List<Quest> quests = city.QuestByLoc[loc];
        List<CachedQuest> cachedQuests = city.CachedQuestByLoc[loc];

        for (int i = 0; i < quests.Count; i++)
        {
            if(city.CachedQuestByLoc[loc].Find(c => c.Quest.NodeName == quests[i].NodeName) == null)
            {
                city.CachedQuestByLoc[loc].Add(quests[i].CreateCachedQuest());
            }
        }

        string lowerCaseCityId = city.UniqueId.ToLowerInvariant();
        foreach (CachedQuest guildQuest in GuildManager.Instance.GetAllActiveQuests())
        {
            // RemoveAll edits the city's stored lists in place.
            if (quests.RemoveAll(q => q.NodeName == guildQuest.Quest.NodeName) > 0)
                Debug.Log("Removing a quest we have 1");
            if (cachedQuests.RemoveAll(q => q.Quest.NodeName == guildQuest.Quest.NodeName) > 0)
                Debug.Log("Removing a quest we have");
        }

        // Remove quests if they don't apply to us
        for (int i = 0; i < quests.Count; ++i)
        {
            // Only LOCATION requirements are tested here; quests without any are kept.
            List<QuestRequirement> reqs = quests[i].Requirements.FindAll(r => r.Requirement == QuestRequirementEnum.LOCATION);
            if (reqs.Count > 0)
            {
                bool removeQuest = true;
                foreach (QuestRequirement req in reqs)
                {
                    if (req.Requirement == QuestRequirementEnum.LOCATION)
                    {

                        // The quest stays if any location requirement names this city's id, names
                        // capital while the ruler is a faction leader, or names the city's kingdom
                        // id, ignoring case. Because && binds tighter than ||, the capital test
                        // forms one pair.
                        if (req.Data.ToLowerInvariant() == lowerCaseCityId ||
                            req.Data.ToLowerInvariant() == "capital" && city.Ruler.IsFactionLeader ||
                            req.Data.ToLowerInvariant() == city.kingdom.IdName.ToLowerInvariant())
                        {
                            removeQuest = false;
                            break;
                        }
                    }
                }

                if (removeQuest)
                {
                    // The cached entry goes first, while quests[i] still refers to the quest being
                    // dropped.
                    cachedQuests.RemoveAll(q => q.Quest.NodeName == quests[i].NodeName);
                    quests.RemoveAt(i--);
                    Debug.Log("Removing a quest from town");
                }
            }
        }

        return cachedQuests;
    }

    /// <summary>
    /// Creates mQuests and one pool per giver location, so it must run before any AddQuest, and
    /// subscribes to dungeon exits.
    /// </summary>
    private void Awake()
    {
        InitQuests();

        QuestDictionaryByGiver[QuestGiverLoc.None] = new List<Quest>();
        QuestDictionaryByGiver[QuestGiverLoc.Citizen] = new List<Quest>();
        QuestDictionaryByGiver[QuestGiverLoc.Noble] = new List<Quest>();
        QuestDictionaryByGiver[QuestGiverLoc.Battlemaster] = new List<Quest>();
        QuestDictionaryByGiver[QuestGiverLoc.Rumor] = new List<Quest>();
        QuestDictionaryByGiver[QuestGiverLoc.Vanguard] = new List<Quest>();
        QuestDictionaryByGiver[QuestGiverLoc.VanguardCity] = new List<Quest>();

        EventManager.Instance.OnDungeonExit += OnDungeonExit;
    }

    public void OnDisable()
    {
        // Removes the handler that Awake registered.
        EventManager.Instance.OnDungeonExit -= OnDungeonExit;
    }

    /// <summary>
    /// Only validates: it logs an error for each event name the scripted dialogue manager cannot
    /// resolve. Empty single-event fields are skipped, but every entry of the camping and dungeon
    /// event lists is checked, empty ones included.
    /// </summary>
    public void FinishedLoading()
    {
        foreach(Quest quest in GetAllQuests())
        {
            if(quest.IntroEvent != "" && ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(quest.IntroEvent) == null)
            {
                Debug.LogError(quest.NodeName + " has an invalid scripted event set for its IntroEvent = " + quest.IntroEvent);
            }
            if(quest.TurnInEventNode != "" && ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(quest.TurnInEventNode) == null)
            {
                Debug.LogError(quest.NodeName + " has an invalid scripted event set for its TurnInEventNode = " + quest.TurnInEventNode);
            }
            if(quest.TurnInEventNodeOnFail != "" && ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(quest.TurnInEventNodeOnFail) == null)
            {
                Debug.LogError(quest.NodeName + " has an invalid scripted event set for its TurnInEventNodeOnFail = " + quest.TurnInEventNodeOnFail);
            }
            if(quest.BossEvent != "" && ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(quest.BossEvent) == null)
            {
                Debug.LogError(quest.NodeName + " has an invalid scripted event set for its BossEvent = " + quest.BossEvent);
            }

            foreach(string e in quest.CampingEvents)
            {
                if(ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(e) == null)
                {
                    Debug.LogError(quest.NodeName + " has an invalid scripted event set for its CampingEvents = " + e);
                }
            }

            foreach(List<string> eventList in quest.DungeonEvents)
            {
                foreach(string e in eventList)
                {
                    if (ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(e) == null)
                    {
                        Debug.LogError(quest.NodeName + " has an invalid scripted event set for its DungeonEvents = " + e);
                    }
                }
            }

            if(quest.ExpirationEvent != "" && ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(quest.ExpirationEvent) == null)
            {
                Debug.LogError(quest.NodeName + " has an invalid scripted event set for its ExpirationEvent = " + quest.ExpirationEvent);
            }
            if (quest.GoalMetEvent != "" && ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(quest.GoalMetEvent) == null)
            {
                Debug.LogError(quest.NodeName + " has an invalid scripted event set for its GoalMetEvent = " + quest.GoalMetEvent);
            }

            foreach (List<string> eventList in quest.OptionalDungeonEvents)
            {
                foreach (string e in eventList)
                {
                    if (ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(e) == null)
                    {
                        Debug.LogError(quest.NodeName + " has an invalid scripted event set for its OptionalDungeonEvents = " + e);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes every node name, then a blank line, NAMES and another blank line, then every display
    /// name, in catalogue order, to QuestNodeInfo.txt in the working directory.
    /// </summary>
    public void DebugWriteQuestsToFile()
    {
        List<string> questNodes = new List<string>();
        foreach (Quest q in GetAllQuests())
        {
            questNodes.Add(q.NodeName);
        }

        // write an empty line
        questNodes.Add("");
        questNodes.Add("NAMES");
        questNodes.Add("");

        foreach (Quest q in GetAllQuests())
        {
            questNodes.Add(q.Name);
        }

        File.WriteAllLines("QuestNodeInfo.txt", questNodes);
    }

    /// <summary>
    /// Decides on the party's primary-objective flag rather than missionSuccessful, and acts only
    /// if the running quest is among the guild's active ones.
    /// </summary>
    private void OnDungeonExit(bool missionSuccessful)
    {
        if (PartyManager.Instance.IsPrimaryObjectiveComplete)
        {
            CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(PartyManager.Instance.CurrentlActiveQuestBeingRun);
            if (quest != null)
            {
                if(quest.Quest.QuestItem != null && quest.Quest.QuestItem != "")
                {
                    // The item is looked up again in the catalogue by the running quest's node
                    // name, and the loot manager's copy of it goes into guild inventory.
                    GuildManager.Instance.AddItemToGuildInventory(DynamicDataManager.Instance.LootManager.GetCopyOfItem(GetQuestByNodeName(PartyManager.Instance.CurrentlActiveQuestBeingRun).QuestItem));
                }

                // Automatic and manual turn-in types both move to COMPLETE_BUT_STILL_ACTIVE; other
                // types keep their state.
                switch (quest.Quest.TurnInType)
                {
                    case QuestTurnInType.FINISHED_AUTOMATICALLY:
                    case QuestTurnInType.REQUIRES_MANUAL_TURN_IN:
                        UpdateQuestState(quest, QuestState.COMPLETE_BUT_STILL_ACTIVE);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the state, then applies side effects. COMPLETE_BUT_STILL_ACTIVE marks the objective
    /// done, and CLOSED stamps the current day and counts one more use, which feed the cooldown and
    /// use-limit checks in GetQuestByLoc.
    /// </summary>
    public void UpdateQuestState(CachedQuest quest, QuestState state)
    {
        quest.CurrentQuestState = state;

        if (state == QuestState.COMPLETE_BUT_STILL_ACTIVE)
        {
            quest.MarkObjectiveComplete();
        }

        if(state == QuestState.CLOSED)
        {
            quest.Quest.LastDateFinished = WorldInfo.Instance.CurrentDaySinceStartOfTime;
            quest.Quest.NumTimesUsed++;
        }
    }

    /// <summary>
    /// Null when the catalogue is missing or empty, or when no quest has this ID.
    /// </summary>
    public Quest GetQuestById(ShortGuid id)
    {
        if (mQuests != null && mQuests.Count > 0)
        {
            return mQuests.Find(q => q.ID == id);
        }
        else
            return null;
    }

    public Quest GetQuestByNodeName(string name)
    {
        if (mQuests != null && mQuests.Count > 0)
        {
            return mQuests.Find(q => q.NodeName == name);
        }
        else
            return null;
    }

    /// <summary>
    /// Writes the count, then each quest's data, then the lockout flag; LoadData reads them back in
    /// this order.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(mQuests.Count);
        foreach (Quest quest in mQuests)
        {
            quest.SaveData(writer);
        }

        writer.Write(LockoutTownQuests);
    }

    /// <summary>
    /// Copies only dates and the use count onto catalogue quests found by node name, so the
    /// catalogue must be loaded first. Each saved entry is read even without a match, which keeps
    /// the stream aligned.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        int numQuests = reader.Read<int>();
        for (int i = 0; i < numQuests; i++)
        {
            Quest.QuestLoadeDataTempHolder holder = new Quest.QuestLoadeDataTempHolder();
            holder.LoadData(reader);
            Quest quest = mQuests.Find(q => q.NodeName == holder.NodeName);
            if (quest != null)
            {
                quest.LastDateFinished = holder.LastDateFinished;
                quest.LastDateSeen = holder.LastDateSeen;
                quest.NumTimesUsed = holder.NumTimesUsed;
            }
        }

        LockoutTownQuests = reader.Read<bool>();
    }
}
