using System;
using System.Collections.Generic;
using System.Linq;
using TIO;
using TIO.Quests;
using UnityEngine;

/* Represents the quests available in the game, a static representation of possible quests */
public class Quest
{
    public ShortGuid ID;
    public string Name; //the quest name that players use
    public string NodeName; //the name that refers to the quest in the data as well as debug menus

    public string Description; //description of the quest

    public string ShortDescription; //a short description of the dungeon's goal
    public int dialogueId;

    public QuestInfoDetails questInfoDetails; //This contains all the cool things from the yarn variables that tell us how to show this quest on the Quest Screen

    public QuestGiverLoc QuestGiverLocation; //Which type of person is giving us this quest

    public bool OnlyNeed1RegionalEvent; //This means when we check requirements for a quest which has regional events listed we only need to fulfill 1 of them

    public MissionLocationEnum DungeonLocationArtType; //1 of 5 environments a mission can use. tileset = auto generated when generating mission, forest

    public OnPartyWipeType OnPartyWipe; //what happens if we fail the quest, lose, get imprisoned, get banished etc

    public string storeName; //What we call the variable in yarn so we can get/set it
    public string targetName; //Ordinal name for the target i.e a wolf for "kill a wolf" or the bandit leader for "capture the bandit leader"
    public string targetNameAlt; //Plural name, wolves for "kill a wolf" or the bandit for "capture the bandit leader"
    public string targetNameAlt2; //for when things need to be the target name but lowercase
    public string enemyGroupName; //name of the enemy for this quest, single or group of enemies, only global can be used
    public string enemyGroupDesc; //How we describe the enemy group for this quest
    public string endingSummary; //A summary of what happened during the quest

    public int NumTimesUsed; //A counter for how many times this quest has been assigned (when we generate a quest)

    public TravelDestinationObj QuestHub; //The special node on the world map for this quest


    public List<FindDungeonLocation> FindDungeonQualifiers { get; set; }

    public bool StartDungeonAutomatically { get; set; }
    public DungeonStartScenario DungeonStartScenario { get; private set; }

    private QuestRewards BaseRewards = new QuestRewards(); //standard rewards for quest, can be scaled up or down later on
    public QuestGoal QuestGoal { get; private set; } //goal of the quest 
    public int RandomSeed = -1;
    public List<QuestTags> Tags = new List<QuestTags>(); //tags relating to quest
    public string Theme = "Basic"; //visual theme of the quest
    public List<DungeonModsEnum> ForcedMods = new List<DungeonModsEnum>(); //any special rules this dungeon has
    public List<TimePartyModEnum> ForcedTimeMod = new List<TimePartyModEnum>();

    //Forcing a difficulty is very rare and should almost never be used
    public int ForcedDifficulty = -1; //if we want to force this quest to always be higher in difficulty than normal quests

    //This is for game designers, uses it for things like 'Rune Mage Crowning' which by design couldn't be done by anyone under level 3

    public int RequiredMinDifficulty = -1; //if we want to stop a quest being offered/shown to players unless they are capable

    public string QuestItem
    {
        get;
        set;
    }

    public QuestTurnInType TurnInType = QuestTurnInType.REQUIRES_MANUAL_TURN_IN; //do we turn in straight after mission or need to return make sure we are ready to turn in on quest screen
    public string TurnInEventNode = ""; //event node to head over to outside battle this is the critial path, a team wipe will prevent quest from being completed
    public string TurnInEventNodeOnFail = ""; //event node to head over to outside battle on a team wipe, this is non critical so the player can still complete the quest

    public List<WorldEventsMissionsGeneratedEnum> RequiredRegionalActivity = new List<WorldEventsMissionsGeneratedEnum>(); //A list of all the candidate regionalEvents this quest can spawn in

    public string DungeonLocationNameDescriptor = ""; //the dungeons base name, used in combination with tileset to form the dungeon name i.e Ornate Ruins
    public string BossEncounter = ""; //this can be configured per tileset to use different named bosses
    public string BossEvent = ""; //special event that triggers postbattle to rewards special bonus items
    public string EnemyCategoryGroup = ""; //global, specific and local are all enemy types that have enemygroups defined for them, used to drive what mobs spawn when starting combat encounters
    public string MetaData = ""; //quest relevant data, used for pumping in extra words that can be used in text

    public int DaysBeforeExpiring = 300; //0 means never, during time skip this will be evaluated so if it hits 1 you can no longer turn the quest in
    public string QuestIntro = ""; //a special introductory exchange that occurs when quest is accepted inside a city
    public string GoalMetEvent = ""; //when we turn it in a goal is met, this special event triggers when that goal is completed
    public string IntroEvent = ""; //inside dungeon, this is displayed when player first starts quest
    public string ExpirationEvent = ""; //If the quest expires we can show a message that we dont like this
    public string DungeonMarkerCustomArt = ""; //nightmares use this for their art

    public DungeonLength Length = DungeonLength.Any;
    public List<List<string>> DungeonEvents = new List<List<string>>(); //special events to fire that we can specify from quest data files, setup in the quest sim engine
    public List<List<string>> OptionalDungeonEvents = new List<List<string>>();
    public List<string> CampingEvents = new List<string>();
    public List<string> DungeonTags = new List<string>(); //quest sim uses this to determine what it can do in a dungeon, like spawn more monsters

    public string Shrine = ""; //load a special shrine per quest

    public List<QuestPartyRequirement> PartyRequirements = new List<QuestPartyRequirement>(); //party stuff, like make sure theres no women on this quest
    public List<QuestRequirement> Requirements = new List<QuestRequirement>(); //things we need to know, like does player have town reputation high enough to get access
    public RepeatableQuestDetails RepeatableDetails = new RepeatableQuestDetails(); //When quest is completed this defines what happens next, do we repeat it, single use? etc, mainly used for rumors

    public List<TileSetType> Tileset = new List<TileSetType>(); //We can make a quest spawn a group of tilesets and it will just pick one of them during generation. i.e small orc sets instead of big orc sets

    public string questGiverFirstName = ""; //special first name for quest giver for ease of use
    public bool questGiverIsMale = true;   //special sex for quest giver for ease of use
    public string questGiverLastName = ""; //special lastname for quest giver for ease of use

    public int LastDateSeen = -1;
    public int LastDateFinished = -1;
    public int MaxTimesUsed = -1;
    public int MinDaysBeforeRepeat = 300;

    //Not all quests are introduced or started and ended from a location, but this is necessary to know what location to head back to when you do turn it in
    public string TurnInLocation = "nearesttown"; //which city do we need to turn in for this quest

    //Not all turn in locations should count as being quest associated, for example a dragon completist location should not count as a quest associated with that city because then it will demand some things which arent needed
    //The filter system which decides quest for city requires a valid "city associated"
    public string AssociatedCity = "nearesttown"; //what city is this quest associated with, typically used for vanguard/high rep quests and storylines 

    public Quest()
    {
        // Every template gets a fresh id on construction. The id is not part of SaveData, so it
        // does not survive reloading; saved counters are matched by NodeName instead.
        ID = ShortGuid.NewGuid();

        //By default quests should only ever look in the CLOSEST_AVAILABLE then complain that we couldnt spawn it
        FindDungeonQualifiers = new List<FindDungeonLocation>();
        //Always have at least 1 quest find dungeon in case it's not set
        FindDungeonQualifiers.Add(FindDungeonLocation.CLOSEST_AVAILABLE);
    }

    /// <summary>
    /// Returns a new QuestRewards built from the template, so callers can scale rewards without
    /// changing BaseRewards.
    /// </summary>
    public QuestRewards GetCopyOfRewards()
    {
        return new QuestRewards(this.BaseRewards);
    }


    /// <summary>
    /// An empty string adds nothing. Any '*' anywhere turns the whole list into an OR check and is
    /// stripped before splitting, so "A*,B" parses as A and B with OnlyNeed1RegionalEvent set.
    /// </summary>
    public void SetRequiredRegionalEvents(string eventIds)
    {
        if (eventIds != "")
        {
            //This means only 1 of the regional events needs to be met, an or statement as oppoesd to an AND so, A* OR B
            if (eventIds.Contains('*'))
            {
                eventIds = eventIds.Replace("*", "");
                OnlyNeed1RegionalEvent = true;
            }

            // Entries are not trimmed, so a space after a comma reaches the enum parser as part of
            // the name.
            string[] eventIdsArray = eventIds.Split(',');

            for (int i = 0; i < eventIdsArray.Length; i++)
            {
                RequiredRegionalActivity.Add(Utility.GetEnumFromString<WorldEventsMissionsGeneratedEnum>(eventIdsArray[i]));
            }
        }
    }

    /// <summary>
    /// We call to this when we want to save this quest into the save, it sets up our save variables here into the game.
    /// </summary>
    ///
    public void SaveData(ES2Writer writer)
    {
        if( Boot.EnableExtraLogging)
        {
            Debug.LogError(NodeName + " used : " + NumTimesUsed);
        }

        writer.Write(NodeName);
        writer.Write(NumTimesUsed);
        writer.Write(LastDateSeen);
        writer.Write(LastDateFinished);
    }

    public void SetRewards(QuestRewards rewards)
    {
        // Stores the reference as given, not a copy. Later changes to the passed object show
        // through in every quest created afterwards.
        BaseRewards = rewards;
    }

    /// <summary>
    /// this is based of the party levels for open world encounter
    /// </summary>
    /// <returns></returns>
    public static int CalculateDifficultyForOpenWorldEncounter()
    {
        float fivePercent = 0;
        float fourPercent = 0;
        float threePercent = 0;
        float twoPercent = 0;

        float maxAvgLevel;

        int maxLevel = MaxDifficultylevelWeCanDo(out maxAvgLevel);

        //Our very best level for a difficulty 5
        if( maxLevel >= 5 && maxAvgLevel >= 16f)
        {
            fivePercent = 20;
            fourPercent = 35;
            threePercent = 35;
            twoPercent = 10;
        }
        else if( maxAvgLevel >= 12f)
        {
            fivePercent = 0;
            fourPercent = 40;
            threePercent = 40;
            twoPercent = 15;
        }
        else if (maxAvgLevel >= 8f)
        {
            fivePercent = 0;
            fourPercent = 0;
            threePercent = 50;
            twoPercent = 40;
        }
        else if (maxAvgLevel >= 4.1f)
        {
            fivePercent = 0;
            fourPercent = 0;
            threePercent = 0;
            twoPercent = 75;
        }
        else
        {
            fivePercent = 0;
            fourPercent = 0;
            threePercent = 0;
            twoPercent = 0;
        }

        // Random.Range with int arguments excludes the upper bound, so randomNumber is 0..99. Each
        // band is a cumulative threshold, and whatever is left over falls to difficulty 1.
        int randomNumber = UnityEngine.Random.Range(0, 100);

        int difficulty = 0;

        if (randomNumber < fivePercent)
        {
            difficulty = 5;
        }
        else if (randomNumber < fivePercent + fourPercent)
        {
            difficulty = 4;
        }
        else if (randomNumber < fivePercent + fourPercent + threePercent)
        {
            difficulty = 3;
        }
        else if (randomNumber < fivePercent + fourPercent + threePercent + twoPercent)
        {
            difficulty = 2;
        }
        else
        {
            difficulty = 1;
        }

        return difficulty;
    }

    public static int CalculateCachedQuestDifficulty()
    {
        float fivePercent = 0;
        float fourPercent = 0;
        float threePercent = 0;
        float twoPercent = 0;

        float maxAvgLevel;

        // Only avgLevel drives the bands here; the returned max level is not used in this method.
        int maxLevel = MaxDifficultylevelWeCanDo(out maxAvgLevel);
        // The shares in each band add to less than 100, and the remainder goes to difficulty 1.
        // Example: at >= 18 it is 55+30+10+3 = 98, leaving 2 rolls out of 100 for difficulty 1.
        if (maxAvgLevel >= 18f)
        {
            fivePercent = 55;
            fourPercent = 30;
            threePercent = 10;
            twoPercent = 3;
        }
        else if (maxAvgLevel >= 16f)
        {
            fivePercent = 46;
            fourPercent = 32;
            threePercent = 14;
            twoPercent = 5;
        }
        else if (maxAvgLevel >= 14f)
        {
            fivePercent = 25;
            fourPercent = 45;
            threePercent = 20;
            twoPercent = 6;
        }
        else if (maxAvgLevel >= 12f)
        {
            fivePercent = 5;
            fourPercent = 46;
            threePercent = 25;
            twoPercent = 10;
        }
        else if (maxAvgLevel >= 10f)
        {
            fivePercent = 0;
            fourPercent = 30;
            threePercent = 50;
            twoPercent = 15;
        }
        else if (maxAvgLevel >= 8.1f)
        {
            fivePercent = 0;
            fourPercent = 5;
            threePercent = 48;
            twoPercent = 37;
        }
        else if (maxAvgLevel >= 6.1f)
        {
            fivePercent = 0;
            fourPercent = 0;
            threePercent = 30;
            twoPercent = 50;
        }
        else if (maxAvgLevel >= 4.1f)
        {
            fivePercent = 0;
            fourPercent = 0;
            threePercent = 5;
            twoPercent = 55;
        }
        else if (maxAvgLevel >= 3.1f)
        {
            fivePercent = 0;
            fourPercent = 0;
            threePercent = 0;
            twoPercent = 20;
        }
        else
        {
            fivePercent = 0;
            fourPercent = 0;
            threePercent = 0;
            twoPercent = 0;
        }

        int randomNumber = UnityEngine.Random.Range(0, 100);

        int difficulty = 0;

        // Same cumulative test as the open-world version. Changing one band's share shifts the
        // ranges of every lower difficulty.
        if (randomNumber < fivePercent)
        {
            difficulty = 5;
        }
        else if (randomNumber < fivePercent + fourPercent)
        {
            difficulty = 4;
        }
        else if (randomNumber < fivePercent + fourPercent + threePercent)
        {
            difficulty = 3;
        }
        else if (randomNumber < fivePercent + fourPercent + threePercent + twoPercent)
        {
            difficulty = 2;
        }
        else
        {
            difficulty = 1;
        }

        return difficulty;
    }

    public static int MaxDifficultylevelWeCanDo(out float avgLevel)
    {
        int difficulty = 0;

        // Only the five highest-level roster members count. They are sorted descending and
        // everything past index 5 is dropped.
        List<BaseClass> tempClassList = new List<BaseClass>(GuildManager.Instance.GetRoster(false).OrderByDescending(d => d.CurrentCharacterLevel));
        if( tempClassList.Count > 5)
        {
            tempClassList.RemoveRange(5, tempClassList.Count - 5);
        }

        // Divides by 5 even when the roster has fewer than 5 members, so a small roster reads as
        // lower level. Example: two characters at level 10 give 20 / 5 = 4.0, which falls to
        // difficulty 1.
        avgLevel = tempClassList.Sum(d => d.CurrentCharacterLevel) / 5f;

        // The thresholds are checked from highest down, so the first match wins. Example: avgLevel
        // 12.0 fails >= 13 and passes >= 10, giving 4.
        if (avgLevel >= 13f)
        {
            difficulty = 5;
        }
        else if (avgLevel >= 10f)
        {
            difficulty = 4;
        }
        else if (avgLevel >= 6.5f)
        {
            difficulty = 3;
        }
        else if (avgLevel >= 4.1f)
        {
            difficulty = 2;
        }
        else
        {
            difficulty = 1;
        }

        return difficulty;
    }

    /// <summary>
    /// This is how we create a cached quest, a temporay version of a quest ready to be used now on the current world map
    /// The reason its temporary is because it needs to generate a dungeon name and a few other things based of the map storyline at this time.
    /// </summary>
    /// <returns></returns>
    public CachedQuest CreateCachedQuest()
    {
        CachedQuest createdQuest = new CachedQuest();

        createdQuest.Name = Name;

        createdQuest.Quest = this;

        createdQuest.Description = Description;

        createdQuest.DaysUntilExpiring = DaysBeforeExpiring;


        CachedQuest.SetTimeModsForQuest(createdQuest);

        foreach (TimePartyModEnum timeMod in createdQuest.TimeMods)
        {
            Debug.Log("Time mods for quest = " + timeMod);
        }

        // Campaign quests are detected by substring in NodeName. With the timer off, expiry is
        // pushed effectively out of reach. With it on, only an expiry of exactly 240 is replaced
        // by the remaining campaign days.
        if (NodeName.Contains("Quest.Campaign"))
        {
            if (!SystemsManager.Instance.DifficultyOptions.CampaignTimerEnabled)
            {
                createdQuest.DaysUntilExpiring = 999999999;
            }
            else 
            {
                if (createdQuest.DaysUntilExpiring == 240)
                {
                    createdQuest.DaysUntilExpiring = GuildManager.Instance.GetCampaignDaysRemaining();
                }
            }
        }

        createdQuest.Rewards = new QuestRewards(BaseRewards);

        createdQuest.FindDungeonQualifiers = new List<FindDungeonLocation>(FindDungeonQualifiers);

        //City associated with quest is handled in CachedQuest class now

        createdQuest.GenerateQuestGiverDetails();

        // Entries are not trimmed after splitting, so only whitespace at the ends of the whole
        // string is removed. An empty EnemyCategoryGroup gives a single empty entry.
        string[] enemyCategories = EnemyCategoryGroup.Trim().Split(',');

        createdQuest.EnemyCategoryGroup = enemyCategories[UnityEngine.Random.Range(0, enemyCategories.Length)];

        // Throws if Tileset is empty, because Random.Range(0, 0) returns 0 and index 0 does not
        // exist. Every template used here needs at least one tileset.
        createdQuest.TileSet = Tileset[UnityEngine.Random.Range(0, Tileset.Count)];

        if (DungeonLocationArtType == MissionLocationEnum.BasedOnTileset)
        {
            createdQuest.DungeonLocationArtType = TileEngineHelper.GetLocationArtTypeFromTileset(createdQuest.TileSet);
        }
        else
        {
            createdQuest.DungeonLocationArtType = DungeonLocationArtType;
        }

        // "local" is resolved after the random pick, into the current kingdom's IdName plus
        // "Mobs".
        if (createdQuest.EnemyCategoryGroup == "local")
        {
            createdQuest.EnemyCategoryGroup = GuildManager.Instance.GetCurrentKingdom().IdName + "Mobs";
        }

        // A ForcedDifficulty other than -1 is used as is, with no clamping to 1..5.
        createdQuest.Difficulty = (ForcedDifficulty == -1) ? CalculateCachedQuestDifficulty() : ForcedDifficulty;

        createdQuest.DungeonLength = Length;

        if (createdQuest.DungeonLength == DungeonLength.Any)
        {
            // This runs before the turn-in check below, which may reset Difficulty to 1. The
            // length picked here is kept even then.
            switch(createdQuest.Difficulty)
            {
                case 1:
                    createdQuest.DungeonLength = DungeonLength.Short;
                    break;
                case 3:
                // Range(0,100) gives 0..99, so <= 15 is 16 of 100 rolls, about a 16% chance of
                // Short for difficulty 3.
                if (UnityEngine.Random.Range(0, 100) <= 15)
                {
                    createdQuest.DungeonLength = DungeonLength.Short;
                }
                else
                {
                    createdQuest.DungeonLength = DungeonLength.Medium;
                }
                break;
                case 4:
                case 5:
                    //there is no point adding short for 4 or 5 star, you should do the full mission
                    createdQuest.DungeonLength = DungeonLength.Medium;
                    break;
                // Difficulty 2, and any forced value outside 1..5, gets an even Short/Medium
                // split.
                default:
                    createdQuest.DungeonLength = (UnityEngine.Random.Range(0, 100) < 50) ? DungeonLength.Short : DungeonLength.Medium;
                    break;
            }
        }

        QuestObjective goal = new QuestObjective();

        goal.ShortDescription = ShortDescription;

        // Objectives[0] is this goal, and the text replacements below index it directly. If
        // Objectives already held entries, those earlier ones would be edited instead.
        createdQuest.Objectives.Add(goal);


        if (createdQuest.Quest.QuestGiverLocation == QuestGiverLoc.Vanguard ||
            createdQuest.Quest.QuestGiverLocation == QuestGiverLoc.VanguardCity ||
            TurnInLocation.Contains("Vanguard"))
        {
            createdQuest.PrimaryFactionAssociated = "vanguard";
        }

        TravelDestinationObj travelDestination = null;

        travelDestination = GuildManager.Instance.DestinationNode;

        CityDetails city = null;

        int distanceToCheck = -1;

        // A "$" marks a yarn variable whose value is looked up as a city id. Any unknown keyword
        // falls back to the current city.
        if (AssociatedCity.Contains("$"))
        {
            city = RealmSimManager.Instance.GetCityDetails(QuestAndDialogueLoader.Instance.GetVariable(AssociatedCity));
        }
        else
        {
            switch (AssociatedCity.ToLowerInvariant())
            {
                case "currentcapital":
                    city = GuildManager.Instance.GetCurrentCity().kingdom.Capital;
                    break;
                case "scourgecity":
                    city = RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege;
                    break;
                case "nearesttown":
                case "origin":
                default:
                    city = GuildManager.Instance.GetCurrentCity();
                    break;
            }
        }

        if (city != null)
        {

            createdQuest.CityAssociatedWithQuest = city;
            createdQuest.HouseAssociatedWithQuest = city.Ruler;
            createdQuest.KingdomAssociatedWithQuest = city.kingdom;

            // Each matching regional event overwrites HouseNegativelyAssociatedWithQuest, so the
            // last War or Plots entry in the list wins.
            foreach (WorldEventsMissionsGeneratedEnum eventEnum in RequiredRegionalActivity)
            {
                switch (eventEnum)
                {
                    case WorldEventsMissionsGeneratedEnum.War:

                        // Finds the first active war involving this city's liege. The opposing
                        // side becomes the negative house.
                        WarObject war = RealmSimManager.Instance.ActiveWars.Find(d => d.BothSides().Contains(city.Ruler.Faction.Liege));
                        if (war != null)
                        {
                            createdQuest.HouseNegativelyAssociatedWithQuest = (war.AttackerSide.Contains(city.Ruler.Faction.Liege) == true) ? war.Defender : war.Attacker;
                        }
                        else
                        {
                            Debug.LogWarning("Couldnt find a war for a quest");
                            createdQuest.HouseNegativelyAssociatedWithQuest = city.Ruler.GetHouseWithLowestRep(true);

                        }
                        break;
                    case WorldEventsMissionsGeneratedEnum.Plots:
                        createdQuest.HouseNegativelyAssociatedWithQuest = city.Ruler.GetHouseWithLowestRep(true);
                        break;
                }
            }
        }


        // A turn-in location is needed when there is no tileset, or for transport and delivery
        // quests. "auto" never needs one, and neither do the COMPANY_TIER5 and NO_GOAL goals, as
        // the next check shows.
        bool needsTurnInLocation = TurnInLocation != "auto" &&
             (createdQuest.TileSet == TileSetType.none ||
             (createdQuest.Quest.RepeatableDetails.Type == WorldEventsMissionsGeneratedEnum.TransportGoods ||
             createdQuest.Quest.RepeatableDetails.Type == WorldEventsMissionsGeneratedEnum.TransportPeople ||
             createdQuest.Quest.RepeatableDetails.ExtraDetails == RepeatableQuestExtraDetails.Delivery));

        if (QuestGoal == QuestGoal.COMPANY_TIER5 || QuestGoal == QuestGoal.NO_GOAL)
        {
            needsTurnInLocation = false;
        }

        if (!needsTurnInLocation)
        {
            if (DungeonLocationNameDescriptor == "")
            {
                Debug.LogWarning("Couldn't find a dungeon name descriptor so falling back to the tileset name");

                // With no descriptor, the name falls back to the city name followed by the tileset
                // name, or just the tileset name when there is no city.
                string cityName = (city != null) ? city.CityNameDisplay + " " : "";
                createdQuest.DungeonLocationName = cityName + TileEngineHelper.Instance.GetTilesetDetails(createdQuest.TileSet).Name;
            }
            else
            {
                createdQuest.DungeonLocationName = DungeonLocationNameDescriptor;

                createdQuest.DungeonLocationName = createdQuest.DungeonLocationName.Replace("[RandomLocationName]", Utility.GetRandomLocationName());
            }
        }
        else
        {
            // A quest that is only a trip to a city is set to difficulty 1 and marked
            // complete-but-active straight away. In that case no dungeon name is set.
            createdQuest.Difficulty = 1;
            QuestEngine.Instance.UpdateQuestState(createdQuest, QuestState.COMPLETE_BUT_STILL_ACTIVE);
        }

        string turnInLocation = TurnInLocation;


        // A "$" value is replaced by its yarn variable first, so the variable may itself hold
        // "Quest.x" or one of the keywords below.
        if ( turnInLocation.StartsWith("$") )
        {
            turnInLocation = QuestAndDialogueLoader.Instance.GetVariable(turnInLocation);
        }

        // "Quest." copies the turn-in city of an active or finished quest with that node name. If
        // none is found, TurnInLocation keeps whatever CachedQuest started with.
        if ( turnInLocation.StartsWith("Quest.") )
        {
           CachedQuest similarQuest =  GuildManager.Instance.GetActiveOrFinishedQuestByNodeName(turnInLocation);
           if( similarQuest != null )
            {
                createdQuest.TurnInLocation = similarQuest.TurnInLocation;
            }
        }
        else
        {
            switch (turnInLocation.ToLowerInvariant())
            {
                case "origin":
                    // "origin" needs the company to be standing in a city. Otherwise it falls back
                    // to the closest city of any status.
                    if (travelDestination is CityStageObject)
                    {
                        city = (travelDestination as CityStageObject).Data;
                        createdQuest.TurnInLocation = (travelDestination as CityStageObject).Data.UniqueId;

                    }
                    else
                    {
                        Debug.LogError("Got a quest that said to return to the origin city where we got the quest but we arent in a city to set the origin forcing a new one!");
                        city = RealmSimManager.Instance.GetClosestCity(GuildManager.Instance.GuildWorldMapLocation, new List<CityStatus>(), false);
                        createdQuest.TurnInLocation = city.UniqueId;
                    }
                    break;
                case "shortdistance":

                    // Distance values 1, 2 and 3 are resolved after the switch, from the closest
                    // normal city.
                    distanceToCheck = 1;

                    break;
                case "mediumdistance":

                    distanceToCheck = 2;

                    break;

                case "longdistance":

                    distanceToCheck = 3;

                    break;
                case "randominfaction":
                    if (RealmSimManager.Instance != null)
                    {
                        // This dereferences CityAssociatedWithQuest without a check, so it assumes
                        // the associated-city step above found a city. Getting back the same city
                        // is treated as a failure.
                        city = createdQuest.CityAssociatedWithQuest.Ruler.Faction.GetRandomCity(createdQuest.CityAssociatedWithQuest, new List<CityStatus> () { CityStatus.NORMAL});
                        if (city != null && city != createdQuest.CityAssociatedWithQuest)
                        {
                            createdQuest.TurnInLocation = city.UniqueId;
                        }
                        else
                        {
                            Debug.LogWarning("Couldn't find the nearesttown for a turn in location on a quest");
                            distanceToCheck = 1;
                        }
                    }
                    break;
                case "randomneighborfaction":
                    if (RealmSimManager.Instance != null)
                    {
                        city = createdQuest.CityAssociatedWithQuest.Ruler.Faction.GetRandomCityInNeighboringFaction(new List<CityStatus>() {CityStatus.NORMAL });
                        if (city != null)
                        {
                            createdQuest.TurnInLocation = city.UniqueId;

                        }
                        else
                        {
                            Debug.LogWarning("Couldn't find the nearesttown for a turn in location on a quest");
                            distanceToCheck = 1;
                        }
                    }
                    break;
                case "scourgecity":
                    if(RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege != null)
                    {
                        createdQuest.TurnInLocation = RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege.UniqueId;
                    }

                    break;
                case "currentcapital":
                    createdQuest.TurnInLocation = GuildManager.Instance.GetCurrentCity().kingdom.Capital.UniqueId;
                    break;
                case "nearesttown":
                    if (RealmSimManager.Instance != null)
                    {
                        city = RealmSimManager.Instance.GetClosestCity(GuildManager.Instance.GuildWorldMapLocation, new List<CityStatus>() { CityStatus.NORMAL }, true);
                        if (city != null)
                        {
                            createdQuest.TurnInLocation = city.UniqueId;
                        }
                        else
                        {
                            Debug.LogWarning("Couldn't find the nearesttown for a turn in location on a quest");
                            distanceToCheck = 1;
                        }
                    }
                    break;
                default:
                    
                    if (RealmSimManager.Instance != null)
                    {
                        // Vanguard locations are stored lowercased instead of as a city id. The
                        // lookup below then treats the exact value "vanguard" as valid.
                        if(turnInLocation.Contains("Vanguard"))
                        {
                            createdQuest.TurnInLocation = turnInLocation.ToLower();
                        }
                        else
                        {
                            city = RealmSimManager.Instance.GetCityDetails(turnInLocation);



                            // An unknown city id falls back to the closest city of any status.
                            if (city == null)
                            {
                                city = RealmSimManager.Instance.GetClosestCity(GuildManager.Instance.GuildWorldMapLocation, new List<CityStatus>() { CityStatus.NORMAL }, false);
                                if (city != null)
                                {
                                    createdQuest.TurnInLocation = city.UniqueId;
                                }
                                else
                                {
                                    Debug.LogWarning("Couldn't find the nearesttown for a turn in location on a quest");
                                    distanceToCheck = 1;
                                }
                            }
                            else
                            {
                                createdQuest.TurnInLocation = turnInLocation;
                            }
                        }
                    }
                    break;

            }
        }

        if(distanceToCheck != -1)
        {
            //Go looking for the travel destination

            city = RealmSimManager.Instance.GetClosestCity(GuildManager.Instance.GuildWorldMapLocation, new List<CityStatus>() { CityStatus.NORMAL}, false);

            if (city != null)
            {
                // The result is dereferenced without a null check.
                city = CityDetails.GetCityWithinDistanceOfX(city, distanceToCheck);
                createdQuest.TurnInLocation = city.UniqueId;
            }
            else
            {
                Debug.LogWarning("Couldn't find the nearesttown for a turn in location on a quest");
            }
        }

        CityDetails curCity = GuildManager.Instance.GetCurrentCity();

        CityDetails quest_TurnInCity = null;

        // Any turn-in that is still unresolved, other than "vanguard", is forced to the current
        // city.
        RealmSimManager.Instance.CitiesDictionary.TryGetValue(createdQuest.TurnInLocation, out quest_TurnInCity);

        if (quest_TurnInCity == null && createdQuest.TurnInLocation != "vanguard")
        {
            Debug.LogError("Couldnt find a city for this quest so setting it to the closest available");
            quest_TurnInCity = curCity;
            createdQuest.TurnInLocation = quest_TurnInCity.UniqueId;
        }


        // Placeholders are replaced in order: Description, then the objective text, then Name.
        // [otherHouse] in Name is filled by the negatively associated house when there is one.
        string creatureGroupName = CombatEncounterManager.Instance.GetCombatGroupnameDescriptor(createdQuest.EnemyCategoryGroup);

        if(createdQuest.CityAssociatedWithQuest != null)
        {
            createdQuest.Description = createdQuest.Description.Replace("[questTown]", createdQuest.CityAssociatedWithQuest.CityNameDisplay);
            createdQuest.Description = createdQuest.Description.Replace("[questCity]", createdQuest.CityAssociatedWithQuest.CityNameDisplay);
        }

        // This uses curCity without a null check; the fallback above also depends on the company
        // being in a city.
        createdQuest.Description = createdQuest.Description.Replace("[curTown]", curCity.CityNameDisplay);
        createdQuest.Description = createdQuest.Description.Replace("[creature]", creatureGroupName);
        createdQuest.Description = createdQuest.Description.Replace("[tilesetName]", TileEngineHelper.Instance.GetTilesetDetails(createdQuest.TileSet).Name);
        createdQuest.Description = createdQuest.Description.Replace("[DungeonLocationName]", createdQuest.DungeonLocationName);


        if (createdQuest.CityAssociatedWithQuest != null)
        {
            createdQuest.Objectives[0].ShortDescription = createdQuest.Objectives[0].ShortDescription.Replace("[questTown]", createdQuest.CityAssociatedWithQuest.CityNameDisplay);
            createdQuest.Objectives[0].ShortDescription = createdQuest.Objectives[0].ShortDescription.Replace("[questCity]", createdQuest.CityAssociatedWithQuest.CityNameDisplay);
        }

        createdQuest.Objectives[0].ShortDescription = createdQuest.Objectives[0].ShortDescription.Replace("[curTown]", curCity.CityNameDisplay);
        createdQuest.Objectives[0].ShortDescription = createdQuest.Objectives[0].ShortDescription.Replace("[creature]", creatureGroupName);
        createdQuest.Objectives[0].ShortDescription = createdQuest.Objectives[0].ShortDescription.Replace("[DungeonLocationName]", createdQuest.DungeonLocationName);

        createdQuest.Name = createdQuest.Name.Replace("[DungeonLocationName]", createdQuest.DungeonLocationName);

        if (createdQuest.KingdomAssociatedWithQuest != null)
        {
            createdQuest.Name = createdQuest.Name.Replace("[questKingdom]", createdQuest.KingdomAssociatedWithQuest.Name);

            createdQuest.Description = createdQuest.Description.Replace("[questKingdom]", createdQuest.KingdomAssociatedWithQuest.Name);
            createdQuest.Objectives[0].ShortDescription = createdQuest.Objectives[0].ShortDescription.Replace("[questKingdom]", createdQuest.KingdomAssociatedWithQuest.Name);
        }

        if (createdQuest.HouseNegativelyAssociatedWithQuest != null)
        {
            createdQuest.Name = createdQuest.Name.Replace("[otherHouse]", createdQuest.HouseNegativelyAssociatedWithQuest.HouseNameDisplay);

            createdQuest.Description = createdQuest.Description.Replace("[otherHouse]", createdQuest.HouseNegativelyAssociatedWithQuest.HouseNameDisplay);
            createdQuest.Objectives[0].ShortDescription = createdQuest.Objectives[0].ShortDescription.Replace("[otherHouse]", createdQuest.HouseNegativelyAssociatedWithQuest.HouseNameDisplay);
        }

        if (createdQuest.HouseAssociatedWithQuest != null)
        {
            createdQuest.Name = createdQuest.Name.Replace("[thisHouse]", createdQuest.HouseAssociatedWithQuest.HouseNameDisplay);

            createdQuest.Description = createdQuest.Description.Replace("[thisHouse]", createdQuest.HouseAssociatedWithQuest.HouseNameDisplay);
            createdQuest.Objectives[0].ShortDescription = createdQuest.Objectives[0].ShortDescription.Replace("[thisHouse]", createdQuest.HouseAssociatedWithQuest.HouseNameDisplay);
        }

        if(createdQuest.CityAssociatedWithQuest != null)
        {
            createdQuest.Name = createdQuest.Name.Replace("[questTown]", createdQuest.CityAssociatedWithQuest.CityNameDisplay);
            createdQuest.Name = createdQuest.Name.Replace("[questCity]", createdQuest.CityAssociatedWithQuest.CityNameDisplay);
        }

        createdQuest.Name = createdQuest.Name.Replace("[creature]", creatureGroupName);

        if (createdQuest.KingdomAssociatedWithQuest != null)
        {
            createdQuest.Name = createdQuest.Name.Replace("[questKingdom]", createdQuest.KingdomAssociatedWithQuest.Name);
        }

        createdQuest.CalculateRewards();

        // An empty ForcedMods list means mods are generated. Any forced entry replaces generation
        // completely, using a copy of the list.
        if (ForcedMods.Count == 0)
        {
            DynamicDataManager.Instance.AssignDungeonModsForQuest(createdQuest);
        }
        else
        {
            //For the rare case that we want to force the mods we just apply them, 
            createdQuest.DungeonMods = new List<DungeonModsEnum>(ForcedMods);
        }

        // The received day is stamped last, after all the generation steps.
        createdQuest.DayQuestReceived = WorldInfo.Instance.CurrentDaySinceStartOfTime;

        return createdQuest;
    }

    public void SetQuestGiverLocation(string loc)
    {
        // Matching is case-insensitive. Several aliases map to one giver type, and unknown strings
        // give None.
        switch(loc.ToLowerInvariant())
        {
            case "city":
            case "citizen":
            case "civilian":
            QuestGiverLocation = QuestGiverLoc.Citizen;
            break;
            case "noble":
            case "house":
            QuestGiverLocation = QuestGiverLoc.Noble;
            break;
            case "battlemaster":
            QuestGiverLocation = QuestGiverLoc.Battlemaster;
            break;
            case "rumor":
            QuestGiverLocation = QuestGiverLoc.Rumor;
            break;
            case "vanguard":
            QuestGiverLocation = QuestGiverLoc.Vanguard;
            break;
            case "vanguardcity":
            QuestGiverLocation = QuestGiverLoc.VanguardCity;
            break;
            default:
            QuestGiverLocation = QuestGiverLoc.None;
            break;
        }      
    }

    public void SetDungeonStartScenario(string scenario)
    {
        String scenarioLowerCase = scenario.ToLowerInvariant();
        // Only "startwithfight", in any case, starts with a fight. Everything else is NORMAL.
        if (scenarioLowerCase == "startwithfight")
        {
            DungeonStartScenario = DungeonStartScenario.START_WITH_FIGHT;
        }
        else
        {
            DungeonStartScenario = DungeonStartScenario.NORMAL;
        }
    }

    public void SetTurnInSpot(string spot, string associatedCity)
    {
        TurnInLocation = spot;
        AssociatedCity = associatedCity;
    }

    public void SetExpiration(int expiration)
    {
        this.DaysBeforeExpiring = expiration;
    }

    public void SetRequirements(string req)
    {
        if (req != "")
        {
            string[] fullCommandSent = req.Split(',');

            for (int i = 0; i < fullCommandSent.Length; i++)
            {

                // Any entry containing "location" in any case must have a ':'; otherwise [1]
                // throws. Only the text between the first and second ':' is kept, and other
                // requirement kinds are ignored.
                if (fullCommandSent[i].ToLowerInvariant().Contains("location"))
                {
                    QuestRequirement locationRequirement = new QuestRequirement();

                    locationRequirement.Requirement = QuestRequirementEnum.LOCATION;
                    locationRequirement.Data = fullCommandSent[i].Split(':')[1];
                    Requirements.Add(locationRequirement);
                }
            }
        }
    }

    public void SetPartyRequirements(string req)
    {
        if (req != "")
        {
            string[] fullCommandSent = req.Split(',');

            for (int i = 0; i < fullCommandSent.Length; i++)
            {
                // Names are matched case-sensitively and exactly. Unknown entries are dropped
                // without a warning, and duplicates are added twice.
                if (fullCommandSent[i] == "AgeUnder21")
                {
                    PartyRequirements.Add(QuestPartyRequirement.AGE_UNDER_21);
                }
                else if (fullCommandSent[i] == "AgeUnder30")
                {
                    PartyRequirements.Add(QuestPartyRequirement.AGE_UNDER_30);
                }
                else if (fullCommandSent[i] == "AgeOver30")
                {
                    PartyRequirements.Add(QuestPartyRequirement.AGE_OVER_30);
                }
                else if (fullCommandSent[i] == "AgeOver50")
                {
                    PartyRequirements.Add(QuestPartyRequirement.AGE_OVER_50);
                }
                else if (fullCommandSent[i] == "AgeOver70")
                {
                    PartyRequirements.Add(QuestPartyRequirement.AGE_OVER_70);
                }
                else if (fullCommandSent[i] == "Male")
                {
                    PartyRequirements.Add(QuestPartyRequirement.SEX_MALE);
                }
                else if (fullCommandSent[i] == "Female")
                {
                    PartyRequirements.Add(QuestPartyRequirement.SEX_FEMALE);
                }
            }
        }
    }

    public void SetDungeonStartScenario(DungeonStartScenario scenario)
    {
        DungeonStartScenario = scenario;
    }

    public virtual void SetQuestItem(string variable)
    {

    }

    public void SetQuestGoal(string goal)
    {
        // Unrecognised or empty goal strings default to KILL_BOSS.
        switch (goal.ToLowerInvariant())
        {
            case "singlefight":
                QuestGoal = QuestGoal.SINGLE_FIGHT;
                break;
            case "open":
                QuestGoal = QuestGoal.OPEN;
                break;
            case "clearenemies":
                QuestGoal = QuestGoal.CLEAR_COMBAT;
                break;
            case "cityhighrep":
                QuestGoal = QuestGoal.CITY_HIGH_REP;
                break;
            case "companytier5":
                QuestGoal = QuestGoal.COMPANY_TIER5;
                break;
            case "nogoal":
                QuestGoal = QuestGoal.NO_GOAL;
                break;
            default:
                QuestGoal = QuestGoal.KILL_BOSS;
                break;

        }
    }

    public void SetQuestGoal(QuestGoal goal)
    {
        QuestGoal = goal;
    }


    public static List<FindDungeonLocation> SetWhereToFindDungeon(string yarnVariable)
    {
        if(yarnVariable == "")
        {
            yarnVariable = "CLOSEST_AVAILABLE";
        }

        List<FindDungeonLocation> findLocations = new List<FindDungeonLocation>();

        // IN_CITY on its own gets CLOSEST_AVAILABLE appended as a fallback. IN_CITY combined with
        // other values does not.
        if(yarnVariable == "IN_CITY")
        {
            yarnVariable += ",CLOSEST_AVAILABLE";
        }

        string[] argumentsSplit = yarnVariable.Split(',');

        for (int i = 0; i < argumentsSplit.Length; i++)
        {
            switch (argumentsSplit[i])
            {
                // NONE is skipped, so a value of only "NONE" returns an empty list.
                case "NONE":
                    continue;
                case "SCOURGE_CITY":
                    findLocations.Add(FindDungeonLocation.SCOURGE_CITY);
                    break;
                case "CLOSEST_AVAILABLE":
                    findLocations.Add(FindDungeonLocation.CLOSEST_AVAILABLE);
                    break;
                case "ON_PATH":
                    findLocations.Add(FindDungeonLocation.ON_PATH);
                    break;
       
                // Specific locations go to the front and generic ones to the back, so specific
                // entries come first in the list. Among front inserts the last one parsed ends up
                // first. Example: "ON_PATH,LITHUS,IN_CITY" gives IN_CITY, LITHUS, ON_PATH.
                case "LITHUS":
                    findLocations.Insert(0, FindDungeonLocation.LITHUS);
                    break;
                case "NEIGHBORING_REGION":
                    findLocations.Insert(0, FindDungeonLocation.NEIGHBORING_REGION);
                    break;
                case "RANDOM_IN_REGION_NOT_CURRENT_COUNTY":
                    findLocations.Insert(0, FindDungeonLocation.RANDOM_IN_REGION_NOT_CURRENT_COUNTY);
                    break;
                case "BLACK_SKULL_FORT":
                    findLocations.Insert(0, FindDungeonLocation.BLACK_SKULL_FORT);
                    break;
                case "WEALDEN_1":
                    findLocations.Insert(0, FindDungeonLocation.WEALDEN_1);
                    break;
                case "WEALDEN_2":
                    findLocations.Insert(0, FindDungeonLocation.WEALDEN_2);
                    break;
                case "WEALDEN_3":
                    findLocations.Insert(0, FindDungeonLocation.WEALDEN_3);
                    break;
                case "WEALDEN_4":
                    findLocations.Insert(0, FindDungeonLocation.WEALDEN_4);
                    break;
                case "WEALDEN_5":
                    findLocations.Insert(0, FindDungeonLocation.WEALDEN_5);
                    break;
                case "RANDOM_IN_REGION":
                    findLocations.Insert(0, FindDungeonLocation.RANDOM_IN_REGION);
                    break;
                case "RANDOM_IN_COUNTY":
                    findLocations.Insert(0, FindDungeonLocation.RANDOM_IN_COUNTY);
                    break;
                case "CAMPAIGN_WAR_HOUSE":
                    findLocations.Insert(0, FindDungeonLocation.CAMPAIGN_WAR_HOUSE);
                    break;
                case "TOTAL_RANDOM":
                    findLocations.Insert(0, FindDungeonLocation.TOTAL_RANDOM);
                    break;
                case "IN_CITY":
                    findLocations.Insert(0, FindDungeonLocation.IN_CITY);
                    break;
                case "RIVAL_HOUSE":
                    findLocations.Insert(0, FindDungeonLocation.RIVAL_HOUSE);
                    break;
                case "TERRAIN_SNOW":
                    findLocations.Insert(0, FindDungeonLocation.TERRAIN_SNOW);
                    break;
                case "TERRAIN_SAND":
                    findLocations.Insert(0, FindDungeonLocation.TERRAIN_SAND);
                    break;
                case "TERRAIN_GRASS":
                    findLocations.Insert(0, FindDungeonLocation.TERRAIN_GRASS);
                    break;
                case "TERRAIN_MARSH":
                    findLocations.Insert(0, FindDungeonLocation.TERRAIN_MARSH);
                    break;
                default:
                    // The warning prints the whole input, not the unknown token. Matching is
                    // case-sensitive and untrimmed.
                    Debug.LogWarning("Made a quest with a dungeon location set to " + yarnVariable + " which doesn't exist in code");
                    break;
            }
        }

        return findLocations;
    }

    /* Used by save system in ES2 so we can load quests after the fact, do not touch or you dont need a new save version */
    public class QuestLoadeDataTempHolder
    {
        public string NodeName;
        public int NumTimesUsed;
        public int LastDateSeen;
        public int LastDateFinished;

        public void LoadData(ES2Reader reader)
        {
            // The reads mirror Quest.SaveData field for field. Keep both in step.
            NodeName = reader.Read<string>();
            NumTimesUsed = reader.Read<int>();

            LastDateSeen = reader.Read<int>();
            LastDateFinished = reader.Read<int>();
        }
    }

}
