/*
 * Holds the per-campaign state for quests and bounties and the small value types they carry.
 * BountyQuest turns a bounty template into a CachedBounty tied to a city, while CachedQuest wraps
 * a Quest template with rolled rewards, objectives, dungeon settings and giver names. Both cached
 * types count their expiry down one step per AdvanceDay call, with -1 meaning they never expire.
 * They persist through ES2 writers and readers as flat sequential streams, so each LoadData must
 * read exactly the values its SaveData wrote, in the same order, and templates are found again by
 * node name through QuestEngine.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TIO.Quests;
using I2.Loc;
using Pathfinding;
using Random = UnityEngine.Random;


/// <summary>
/// Pairs a requirement kind with a free-form Data string whose meaning depends on that kind.
/// </summary>
public class QuestRequirement
{
    public QuestRequirementEnum Requirement = new QuestRequirementEnum();
    public string Data;
}

public class CachedBounty
{
    /// <summary>
    /// -1 means the bounty never expires; any other value counts down in AdvanceDay.
    /// </summary>
    public int DaysUntilExpiring = -1;
    public int DayQuestReceived = -1;
    public string TurnInLocation = "";
    public BountyQuest Bounty;
    public QuestRewards Rewards = new QuestRewards();
    /// <summary>
    /// Default goal only; CreateCachedBounty overwrites it with the template's GoalAmount.
    /// </summary>
    public int ProgressGoal = 5;
    
    public string Name;
    
    public bool HasExpired;
    public string Description;
    public string ShortDescription;

    public CityDetails CityAssociatedWithQuest;
    public SimRulingHouse HouseAssociatedWithQuest;
    public Kingdom KingdomAssociatedWithQuest;
    public int Difficulty { get; set; }

    public int RenownGainedOnQuest;
    public int ReputationGainedOnQuest;

    public int CurProgress;

    /// <summary>
    /// True once progress reaches or passes the goal, so overshooting still counts as finished.
    /// </summary>
    public bool IsBountyFinished
    {
        get { return CurProgress >= ProgressGoal; }
    }

    /// <summary>
    /// Returns true on every call made after the goal is reached, not only the one that crosses it;
    /// with a goal of 5 and progress 3, adding 2 gives 5 and returns true, and adding 1 more also
    /// returns true.
    /// </summary>
    public bool AddProgress(int amount)
    {
        CurProgress += amount;
        return CurProgress >= ProgressGoal;
    }

    /// <summary>
    /// Decrements the counter and reports true only on the call that brings it to exactly 0,
    /// setting HasExpired; for example 2 becomes 1 and returns false, then 0 and returns true. A -1
    /// counter is left untouched and returns false.
    /// </summary>
    public bool AdvanceDay()
    {
        if(DaysUntilExpiring != -1)
        {
            if((--DaysUntilExpiring) == 0)
            {
                HasExpired = true;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Writes a fixed field sequence that LoadData reads back one for one, so adding, removing or
    /// reordering a write here needs the matching change there or every later value is misread.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        // The template is stored only by its node name; LoadData resolves it through QuestEngine.
        writer.Write(Bounty.NodeName);
        writer.Write(Name);
        writer.Write(HasExpired);
        writer.Write(Description);
        writer.Write(ShortDescription);
        writer.Write(DaysUntilExpiring);
        writer.Write(DayQuestReceived);
        
        writer.Write(TurnInLocation);
        writer.Write(Difficulty);
        writer.Write(RenownGainedOnQuest);
        writer.Write(ReputationGainedOnQuest);
        Rewards.SaveData(writer);
        
        writer.Write(CurProgress);
        writer.Write(ProgressGoal);
        
        // Null associations are written as empty strings, which LoadData turns back into null.
        writer.Write(CityAssociatedWithQuest == null ? "" : CityAssociatedWithQuest.UniqueId);
        writer.Write(HouseAssociatedWithQuest == null ? "" : HouseAssociatedWithQuest.UNIQUE_ID);
        writer.Write(KingdomAssociatedWithQuest == null ? "" : KingdomAssociatedWithQuest.IdName);
    }

    /// <summary>
    /// Must be called after QuestEngine and the realm and house managers hold their data, because
    /// the bounty template, city, house and kingdom are looked up by id while reading.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        var bountyQuestNodeName = reader.Read<string>(); 
        Bounty = QuestEngine.Instance.GetBountyByNodeName(bountyQuestNodeName);
        Name = reader.Read<string>();
        HasExpired = reader.Read<bool>();
        Description = reader.Read<string>();
        ShortDescription = reader.Read<string>();
        DaysUntilExpiring = reader.Read<int>();
        DayQuestReceived = reader.Read<int>();
        
        TurnInLocation = reader.Read<string>();
        Difficulty = reader.Read<int>();
        RenownGainedOnQuest = reader.Read<int>();
        ReputationGainedOnQuest = reader.Read<int>();
        // A fresh QuestRewards is made before loading so the read replaces any items list already
        // present.
        Rewards = new QuestRewards();
        Rewards.LoadData(reader);

        CurProgress = reader.Read<int>();
        ProgressGoal = reader.Read<int>();
        
        string cityId = reader.Read<string>();
        string HouseId = reader.Read<string>();
        string KingdomId = reader.Read<string>();

        // An empty id restores null; an id no longer in CitiesDictionary falls back to a random
        // city instead of leaving the bounty without one.
        if (cityId == "")
        {
            CityAssociatedWithQuest = null;
        }
        else if (!RealmSimManager.Instance.CitiesDictionary.TryGetValue(cityId, out CityAssociatedWithQuest))
        {
            CityAssociatedWithQuest = RealmSimManager.Instance.GetRandomCity(true, true, true);
        }

        // Houses and kingdoms have no such fallback: a non-empty id is passed straight to the
        // lookup.
        HouseAssociatedWithQuest = HouseId == "" ? null : SimHouseDataManager.Instance.Houses[HouseId];
        KingdomAssociatedWithQuest = KingdomId == "" ? null : RealmSimManager.Instance.GetKingdom(KingdomId);

    }
}





/// <summary>
/// Experience, gold and item rewards attached to a quest or bounty; only xpReward, goldReward and
/// Items are persisted.
/// </summary>
public class QuestRewards
{
    public int xpReward = 0;
    public int goldReward = 0;
    public bool skipResults = false;

   public List<string> Items = new List<string>();

   public QuestRewards()
   {

   }

   /// <summary>
   /// Copies the two amounts but assigns the same Items list object, so adding or removing an item
   /// through either instance shows in both.
   /// </summary>
   public QuestRewards(QuestRewards r)
   {
       xpReward = r.xpReward;
       goldReward = r.goldReward;
       Items = r.Items;
   }
    
    /// <summary>
    /// Items are written as a count followed by that many strings, which is the layout LoadData
    /// expects.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(xpReward);
        writer.Write(goldReward);
        writer.Write(Items.Count);

        for (int i = 0; i < Items.Count; i++)
        {
            writer.Write(Items[i]);
        }
    }

    public void LoadData(ES2Reader reader)
    {
        xpReward = reader.Read<int>();
        goldReward = reader.Read<int>();

        // The count read here decides how many following strings belong to this list; a mismatch
        // shifts every later field in the stream.
        int count = reader.Read<int>();
        Items = new List<string>();
        for (int i = 0; i < count; i++)
        {
            Items.Add(reader.Read<string>());
        }
    }
}

/// <summary>
/// One line of quest progress shown to the player; only the description and status are saved, so
/// UniqueId returns to "primary" after loading.
/// </summary>
public class QuestObjective
{
    public string UniqueId = "primary";
   public string ShortDescription;
   public QuestObjectiveStatus Status;
    
    public void LoadData(ES2Reader reader)
    {
        ShortDescription = reader.Read<string>();
        // Status is stored as its integer value, so renumbering QuestObjectiveStatus changes what
        // existing saves load as.
        Status = (QuestObjectiveStatus)reader.Read<int>();
    }

    public void SaveData(ES2Writer writer)
    {
        writer.Write(ShortDescription);
        writer.Write((int)Status);
    }


}

/// <summary>
/// Parsed description of a repeatable quest: its generated type, optional extra detail and variant
/// list, each converted from text to an enum.
/// </summary>
public class RepeatableQuestDetails
{
    public WorldEventsMissionsGeneratedEnum Type;

    public RepeatableQuestExtraDetails ExtraDetails;

    public List<RepeatableQuestVariant> Variants = new List<RepeatableQuestVariant>();

    /// <summary>
    /// Each variant string becomes one enum entry in the same order; an empty other string leaves
    /// ExtraDetails at its default value.
    /// </summary>
    public RepeatableQuestDetails(string[] variants, string type, string other)
    {
        if (other != "")
        {
            ExtraDetails = Utility.GetEnumFromString<RepeatableQuestExtraDetails>(other);
        }

        for (int index = 0; index < variants.Length; index++)
        {
            Variants.Add(Utility.GetEnumFromString<RepeatableQuestVariant>(variants[index]));
        }

        Type = Utility.GetEnumFromString<WorldEventsMissionsGeneratedEnum>(type);
    }

    /// <summary>
    /// The parameterless form marks the details as having no generated type.
    /// </summary>
    public RepeatableQuestDetails()
    {
        Type = WorldEventsMissionsGeneratedEnum.None;
    }
}

/// <summary>
/// One offered or accepted contract built from a Quest template, holding everything rolled for this
/// run plus progress, rewards and associations.
/// </summary>
public class CachedQuest
{
    public Quest Quest;

    public QuestState CurrentQuestState = QuestState.ACTIVE;

    public DungeonLength DungeonLength = DungeonLength.Any;

    public string Description = "";
    
    /// <summary>
    /// -1 means no expiry; otherwise AdvanceDay counts it down and MarkObjectiveComplete may extend
    /// it.
    /// </summary>
    public int DaysUntilExpiring = -1;
    public int DayQuestReceived = -1;
    public string TurnInLocation = "";

    public string EnemyCategoryGroup = "";

    public string DungeonLocation
    {
        get; set;
    }
    public string DungeonLocationName = "";
    public TileSetType TileSet = TileSetType.plains;

    public MissionLocationEnum DungeonLocationArtType = MissionLocationEnum.BasedOnTileset;

    public List<DungeonModsEnum> DungeonMods = new List<DungeonModsEnum>();

    public List<TimePartyModEnum> TimeMods = new List<TimePartyModEnum>();

    /// <summary>
    /// Joined with a single space even when one part is empty.
    /// </summary>
    public string QuestGiverFirstLastName
    {
        get {return QuestGiverFirstName + " " + QuestGiverLastName;}
    }
    public List<FindDungeonLocation> FindDungeonQualifiers { get; set; }
    
    Dictionary<string, string> NpcNames = new Dictionary<string, string>();

    public List<string> MustNotSellitems = new List<string>();

    public QuestRewards Rewards = new QuestRewards();

    public int Difficulty { get; set; }

    public bool HasExpired;
    public bool HasLocation = true;

    public List<SynergyBonusObject> SynergyBonuses = new List<SynergyBonusObject>();

    public Dictionary<string, string> Vars = new Dictionary<string, string>();

    public List<String> QuestNotes = new List<string>();

    public string QuestGiverFirstName = "";
    public string QuestGiverLastName = "";
    
    public CityDetails CityAssociatedWithQuest;
    public SimRulingHouse HouseAssociatedWithQuest;
    public Kingdom KingdomAssociatedWithQuest;
    public string PrimaryFactionAssociated = "";
    
    public CityDetails CityNegativelyAssociatedWithQuest;
    public SimRulingHouse HouseNegativelyAssociatedWithQuest;

    
    /// <summary>
    /// Gold found in the dungeon; the GoldReceivedOnQuest total adds the contract reward on top of
    /// it.
    /// </summary>
    public int mGoldReceivedOnQuest;
    public int mRenownGainedOnQuest;
    public int ReputationGainedOnQuest;

    public int CompanyPerkPointsGainedOnQuest;

    /// <summary>
    /// Total gold for the contract: dungeon gold plus Rewards.goldReward, so it changes whenever
    /// CalculateRewards runs.
    /// </summary>
    public int GoldReceivedOnQuest
    {
        get { return mGoldReceivedOnQuest + Rewards.goldReward; }
    }

    public int GoldReceivedInDungeon
    {
        get { return mGoldReceivedOnQuest; }
    }

    /// <summary>
    /// Tracked renown plus Rewards.xpReward, so the contract's experience reward counts toward it.
    /// </summary>
    public int RenownGainedOnQuest
    {
        get { return mRenownGainedOnQuest + Rewards.xpReward; }
    }


    public string Name;

    public List<QuestObjective> Objectives = new List<QuestObjective>();

    /// <summary>
    /// Starts the objective flag at "0" and rolls one synergy bonus from each of the four tiers
    /// with Unity's Random, so two new quests usually differ; LoadData later discards these rolls.
    /// </summary>
    public CachedQuest()
    {
        Vars[VAR_OBJECTIVE_COMPLETE] = "0";
        DungeonLocation = "";
        SynergyBonuses.Add(new SynergyBonusObject(SynergyBonusObject.Tier1[Random.Range(0, SynergyBonusObject.Tier1.Length)]));
        SynergyBonuses.Add(new SynergyBonusObject(SynergyBonusObject.Tier2[Random.Range(0, SynergyBonusObject.Tier2.Length)]));
        SynergyBonuses.Add(new SynergyBonusObject(SynergyBonusObject.Tier3[Random.Range(0, SynergyBonusObject.Tier3.Length)]));
        SynergyBonuses.Add(new SynergyBonusObject(SynergyBonusObject.Tier4[Random.Range(0, SynergyBonusObject.Tier4.Length)]));
        Difficulty = 1;
    }

    /// <summary>
    /// Key under Vars where MarkObjectiveComplete stores "1" once the objective is done.
    /// </summary>
    static public string VAR_OBJECTIVE_COMPLETE = "ObjectiveComplete";

    /// <summary>
    /// Builds rewards from three independent parts, dungeon length, difficulty in skulls and the
    /// giver's location, then overwrites Rewards with the totals. Quest must be set first. For a
    /// Medium dungeon at difficulty 3 from a Vanguard giver, experience is 50 + 75 + 125 + 30 = 280
    /// and gold is ContractGoldMedium plus ContractGoldSkull3. DungeonLength.Any and difficulties
    /// outside 1 to 5 add nothing for their part.
    /// </summary>
    public void CalculateRewards()
    {
        int goldReward = 0;
        int xpReward = 50;

        switch (DungeonLength)
        {
            case DungeonLength.Short:
                goldReward += DynamicDataManager.Instance.MiscConfigData.ContractGoldShort;
                break;
            case DungeonLength.Medium:
                goldReward += DynamicDataManager.Instance.MiscConfigData.ContractGoldMedium;
                xpReward += 75;
                break;
            case DungeonLength.Long:
                goldReward += goldReward += DynamicDataManager.Instance.MiscConfigData.ContractGoldLong;
                xpReward += 150;
                break;
        };
        
        switch (Difficulty)
        {
            case 1:
                goldReward += DynamicDataManager.Instance.MiscConfigData.ContractGoldSkull1;
                break;
            case 2:
                goldReward += DynamicDataManager.Instance.MiscConfigData.ContractGoldSkull2;
                xpReward += 50;
                break;
            case 3:
                goldReward += DynamicDataManager.Instance.MiscConfigData.ContractGoldSkull3;
                xpReward += 125;
                break;
            case 4:
                goldReward += DynamicDataManager.Instance.MiscConfigData.ContractGoldSkull4;
                xpReward += 200;
                break;
            case 5:
                goldReward += DynamicDataManager.Instance.MiscConfigData.ContractGoldSkull5;
                xpReward += 300;
                break;
        };

        // Noble givers add configured gold but no extra experience, Vanguard adds 30 experience,
        // and every other location adds 15.
        switch (Quest.QuestGiverLocation)
        {
            case QuestGiverLoc.Noble:
                goldReward += DynamicDataManager.Instance.MiscConfigData.ContractGoldNoble;
                break;
            case QuestGiverLoc.Vanguard:
                xpReward += 30;
                break;
            default:
                xpReward += 15;
                break;
        };

        Rewards.xpReward = xpReward;
        Rewards.goldReward = goldReward;


    }
    
    
    
    
    /// <summary>
    /// Any length other than Medium or Long, including Any, shows the short label.
    /// </summary>
    public string GetDungeonLengthString()
    {
        switch (DungeonLength)
        {
            case DungeonLength.Short:
                return ScriptLocalization.tio_DungeonLengthShort;
            case DungeonLength.Medium:
                return ScriptLocalization.tio_DungeonLengthMedium;
            case DungeonLength.Long:
                return ScriptLocalization.tio_DungeonLengthLong;
            default:
                return ScriptLocalization.tio_DungeonLengthShort;
        }
    }
    

   

   /// <summary>
   /// Marks the objective done: outside the world map each living party member gets the
   /// objective-complete spirit change, and a quest that has an expiry and no "Quest.Campaign" in
   /// its node name gains 240 more days. The flag in Vars is set before the update event fires so
   /// listeners already see it as "1".
   /// </summary>
   public void MarkObjectiveComplete()
   {

       if (GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP)
       {
           foreach (var v in PartyManager.Instance.GetCurrentAliveParty(false, true))
           {
               CombatEngineTIO.Instance.GenerateSpirit(v, SpiritChangeAction.OBJECTIVE_COMPLETE);
           }
       }

       if (DaysUntilExpiring != -1 && !Quest.NodeName.Contains("Quest.Campaign"))
       {
           DaysUntilExpiring += 240;
       }

       Vars[VAR_OBJECTIVE_COMPLETE] = "1";
       EventManager.Instance.TriggerUpdateQuest(this);
       
    }

    /// <summary>
    /// Rebuilds the time modifiers from scratch: the template's forced list if it has any,
    /// otherwise two random ones from DynamicDataManager, with MORALE_LOSS appended in both cases.
    /// </summary>
    public static void SetTimeModsForQuest(CachedQuest quest)
    {
        quest.TimeMods = new List<TimePartyModEnum>();
        
        
        if (quest.Quest.ForcedTimeMod.Count != 0)
        {
            // Copying into a new list keeps the append of MORALE_LOSS below from changing the
            // template's ForcedTimeMod list.
            quest.TimeMods = new List<TimePartyModEnum>(quest.Quest.ForcedTimeMod);
        }
        else
        {
            quest.TimeMods.AddRange(DynamicDataManager.Instance.GetRandomTimeMod(2));
        }

        quest.TimeMods.Add(TimePartyModEnum.MORALE_LOSS);
        

    }
    
    
    
   /// <summary>
   /// Appends the objective and then raises the add-quest event, so listeners receive a quest that
   /// already contains it.
   /// </summary>
   public  void AddObjective(QuestObjective o)
   {
       Objectives.Add(o);
       EventManager.Instance.TriggerAddQuest(this);
   }


   /// <summary>
   /// Joins every objective's description with newlines and runs the result through ParseText and
   /// dialogue tag replacement. With onlyFirstActive set, it instead returns just the first ACTIVE
   /// objective's text, processed the same way; if none is active, the full joined text is
   /// returned. For objectives A (completed) and B (active), true gives "B" and false gives "A\nB"
   /// before parsing.
   /// </summary>
   public string GetObjectiveText(bool onlyFirstActive)
   {
       string fullObjtext = "";

       for (int index = 0; index < Objectives.Count; index++)
       {
           QuestObjective o = Objectives[index];
           fullObjtext +=  o.ShortDescription;
           if (index < Objectives.Count - 1 )
           {
               fullObjtext += "\n";
           }

           if (onlyFirstActive && o.Status == QuestObjectiveStatus.ACTIVE)
           {
               return Utility.ReplaceTagsInStringForDialogue(ScriptedSceneUiPanel.ParseText(o.ShortDescription, this));
           }
       }
       
       return Utility.ReplaceTagsInStringForDialogue(ScriptedSceneUiPanel.ParseText(fullObjtext, this));

   }

   /// <summary>
   /// Looks only at the first objective, so the list must hold at least one entry when this is
   /// read.
   /// </summary>
   public bool DidWeFailQuest
   {
       get
       {
           return Objectives[0].Status == QuestObjectiveStatus.FAILED;
       }
   }
   

    /// <summary>
    /// Counts the expiry down once per call and returns true only on the call that reaches 0. At
    /// expiry the template's ExpirationEvent plays if set; otherwise an advisor message is shown,
    /// with different text for node names containing "campaign". Before that, warnings fire when
    /// the counter equals exactly 180 or 90 for campaign quests and exactly 60 for all others.
    /// </summary>
    public bool AdvanceDay()
    {
        if(DaysUntilExpiring != -1)
        {
            if((--DaysUntilExpiring) == 0)
            {
                HasExpired = true;
                if (Quest.ExpirationEvent != "")
                {
                    ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(Quest.ExpirationEvent);
                }
                else
                {
                    if (Quest.NodeName.ToLowerInvariant().Contains("campaign"))
                    {
                        QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Campaign Expiration", "", "[myTitle], I'm afraid the trail on [FNameA0] has gone cold, and with it, our chance at vengeance. I will let you know if the situation changes. For the sake of our troops' morale, I hope it does.", "Thank you for bringing this to my attention.");
                    }
                    else
                    {
                        QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Contract Expiration", "", "[myTitle], I bring bad news. The following contract we took on has expired.\n\n" + Quest.Name,  "Thanks for letting me know.");
                    }
                    
                }
               

                return true;
            }
            
        }

        if(DaysUntilExpiring != -1)
        {
            if ( DaysUntilExpiring == 180 || DaysUntilExpiring == 90 ||  DaysUntilExpiring == 60)
            {
                // The campaign check here ignores case, unlike the one in MarkObjectiveComplete.
                bool campaignQuest = Quest.NodeName.ToLowerInvariant().Contains("campaign");
                
                if (DaysUntilExpiring == 180 || DaysUntilExpiring == 90)
                {
                    if(campaignQuest)
                    {
                        QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Campaign Contract Expiring", "", "[myTitle], we're running out of time to complete an important contract in our campaign against The Black Skull. We won't get a second chance at it should we fail to act.\n\n" + Quest.Name+ " " + DaysUntilExpiring + Utility.TimeCostIcon, "Thanks for bringing this to my attention.");
                    }
                }
               
                else
                {
                    if (!campaignQuest)
                    {

                        QuestAndDialogueLoader.Instance.ShowAdvisorMessage("Contract Expiration Warning", "", "[myTitle], I wanted to bring to your attention that the following contract is going to expire in " + DaysUntilExpiring + " days.\n\n" + Quest.Name  , "Thanks for bringing this to my attention.");
                    }
                }

            }
        }


        return false;
    }

    /// <summary>
    /// Uses the template's fixed giver name when it has a non-empty first name; otherwise generates
    /// a human first name matching questGiverIsMale and a human last name.
    /// </summary>
    public void GenerateQuestGiverDetails()
    {
        
        if (Quest.questGiverFirstName == null || Quest.questGiverFirstName == "" )
        {
            if (Quest.questGiverIsMale)
            {
                QuestGiverFirstName = IronOathNameGenerator.Instance.GetHumanMaleFirstName();
                QuestGiverLastName = IronOathNameGenerator.Instance.GetHumanLastName();
            }
            else
            {
                QuestGiverFirstName = IronOathNameGenerator.Instance.GetHumanFemaleFirstName();
                QuestGiverLastName = IronOathNameGenerator.Instance.GetHumanLastName();
            }
            
        }
        else 
        {
            QuestGiverFirstName = Quest.questGiverFirstName; 
            QuestGiverLastName = Quest.questGiverLastName;
        }
    }

    /// <summary>
    /// Write order is the save format: LoadData reads the same values in the same sequence, so both
    /// methods must change together.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(Quest.NodeName); 
        writer.Write(CurrentQuestState); 
        
        writer.Write(Name); 
        writer.Write(HasExpired);
        writer.Write(Description);

        writer.Write(DaysUntilExpiring);
        writer.Write(DayQuestReceived);
        
        writer.Write( TurnInLocation );

        writer.Write( EnemyCategoryGroup );
        writer.Write(DungeonLocationName);
        writer.Write(DungeonLength);
        writer.Write(TileSet);
        writer.Write(DungeonLocationArtType);
        // Written as a list so LoadData can read it back with ReadList.
        writer.Write(FindDungeonQualifiers);

        writer.Write(Objectives.Count);
        foreach (var objective in Objectives)
        {
            objective.SaveData(writer);
        }
        
        // Same empty-string convention for missing associations as CachedBounty.
        writer.Write(CityAssociatedWithQuest == null ? "" : CityAssociatedWithQuest.UniqueId);
        writer.Write(HouseAssociatedWithQuest == null ? "" : HouseAssociatedWithQuest.UNIQUE_ID);
        writer.Write(KingdomAssociatedWithQuest == null ? "" : KingdomAssociatedWithQuest.IdName);
        
        Rewards.SaveData(writer);

        writer.Write(CityNegativelyAssociatedWithQuest == null ? "" : CityNegativelyAssociatedWithQuest.UniqueId);
        writer.Write(HouseNegativelyAssociatedWithQuest == null ? "" : HouseNegativelyAssociatedWithQuest.UNIQUE_ID);

        writer.Write(HasLocation);
        writer.Write(DungeonLocation);

        // A constant false is written here and LoadData reads and ignores the matching bool, so
        // the slot must stay to keep later fields aligned.
        writer.Write(false);
        // Each bonus is stored as its id and current value, which LoadData uses to rebuild the
        // object and then restore the value.
        writer.Write(SynergyBonuses.Count);
        for (int i = 0; i < SynergyBonuses.Count; i++)
        {
            writer.Write(SynergyBonuses[i].BonusId);
            writer.Write(SynergyBonuses[i].value);
        }

        writer.Write<string,string>(Vars);
        writer.Write(QuestNotes);
        writer.Write(QuestGiverFirstName);
        writer.Write(QuestGiverLastName);
        writer.Write(Difficulty);
        writer.Write(mGoldReceivedOnQuest);
        writer.Write(mRenownGainedOnQuest);
        writer.Write(ReputationGainedOnQuest);
        writer.Write(CompanyPerkPointsGainedOnQuest);
        writer.Write(PrimaryFactionAssociated);
        writer.Write(MustNotSellitems);
        writer.Write(DungeonMods);
        writer.Write(TimeMods);


    }

    /// <summary>
    /// Expects a freshly constructed instance, since objectives are appended to the existing list,
    /// and needs QuestEngine and the realm managers loaded so templates and ids resolve. It ends by
    /// registering the quest's dungeon on the world map.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        var questName = reader.Read<string>();
        
        
        Quest = QuestEngine.Instance.GetQuestByNodeName(questName);
        CurrentQuestState = reader.Read<QuestState>();
        Name = reader.Read<string>();
        HasExpired = reader.Read<bool>();
        Description = reader.Read<string>();
        
        DaysUntilExpiring = reader.Read<int>();
        DayQuestReceived = reader.Read<int>();
        
        TurnInLocation = reader.Read<string>();
        EnemyCategoryGroup = reader.Read<string>();
        DungeonLocationName = reader.Read<string>();
        DungeonLength = reader.Read<DungeonLength>();
        TileSet = reader.Read<TileSetType>();
        DungeonLocationArtType = reader.Read<MissionLocationEnum>();
        FindDungeonQualifiers = reader.ReadList<FindDungeonLocation>();
        
        int numOfObject = reader.Read<int>();
        for (int i = 0; i < numOfObject; i++)
        {
            QuestObjective newObj = new QuestObjective();
            newObj.LoadData(reader);
            Objectives.Add(newObj);
        }
        
        string cityId = reader.Read<string>();
        string HouseId = reader.Read<string>();
        string KingdomId = reader.Read<string>();

        if (cityId == "")
        {
            CityAssociatedWithQuest = null;
        }
        else if (!RealmSimManager.Instance.CitiesDictionary.TryGetValue(cityId, out CityAssociatedWithQuest))
        {
            CityAssociatedWithQuest = RealmSimManager.Instance.GetRandomCity(true, true, true);
        }

        HouseAssociatedWithQuest = HouseId == "" ? null : SimHouseDataManager.Instance.Houses[HouseId];
        KingdomAssociatedWithQuest = KingdomId == "" ? null : RealmSimManager.Instance.GetKingdom(KingdomId);
        Rewards.LoadData(reader);
        
        string cityNegativeId = reader.Read<string>();
        string HouseNegativeId = reader.Read<string>();

        CityNegativelyAssociatedWithQuest = cityNegativeId == "" ? null : RealmSimManager.Instance.CitiesDictionary[cityNegativeId];
        HouseNegativelyAssociatedWithQuest = HouseNegativeId == "" ? null : SimHouseDataManager.Instance.Houses[HouseNegativeId];
        
        HasLocation = reader.Read<bool>();
        DungeonLocation = reader.Read<string>();


        // Reads and drops the bool that SaveData always writes as false.
        reader.Read<bool>();
        int bonusCount = reader.Read<int>();
        SynergyBonuses.Clear();
        for (int i = 0; i < bonusCount; i++)
        {
            // Each saved bonus replaces the bonuses rolled in the constructor.
            var bonus = reader.Read<SynergyBonuses>();
            SynergyBonusObject s = new SynergyBonusObject(bonus);
            s.value = reader.Read<float>();
            SynergyBonuses.Add(s);
        }

        // Replaces the whole Vars dictionary, including the "0" set by the constructor.
        Vars =  reader.ReadDictionary<string, string>();
        QuestNotes = reader.ReadList<string>();
        QuestGiverFirstName = reader.Read<string>();
        QuestGiverLastName = reader.Read<string>();
        Difficulty = reader.Read<int>();
        mGoldReceivedOnQuest = reader.Read<int>();
        mRenownGainedOnQuest = reader.Read<int>();
        ReputationGainedOnQuest = reader.Read<int>();
        CompanyPerkPointsGainedOnQuest = reader.Read<int>();
        PrimaryFactionAssociated = reader.Read<string>();
        MustNotSellitems = reader.ReadList<string>();


        // Saves from before the dungeon update have no dungeon-mod list in the stream, so mods are
        // assigned fresh instead of read.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate700BuildNumber)
        {
            DungeonMods = reader.ReadList<DungeonModsEnum>();
        }
        else
        {
            DynamicDataManager.Instance.AssignDungeonModsForQuest(this);
        }
        
        
        // Saves below DungeonUpdate7004 have no time-mod list and keep the empty list from the
        // field initializer. Saves from DungeonUpdate7004 up to but not including Update9005 must
        // still read the stored list to keep the stream aligned, then replace it with two random
        // mods plus MORALE_LOSS, the shape SetTimeModsForQuest gives when no forced mods exist.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7004BuildNumber)
        {
            TimeMods = reader.ReadList<TimePartyModEnum>();
            
            if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.Update9005BuildNumber)
            {
                TimeMods = new List<TimePartyModEnum>();
                TimeMods.AddRange(DynamicDataManager.Instance.GetRandomTimeMod(2));
                TimeMods.Add(TimePartyModEnum.MORALE_LOSS);
            }
        }
        
        // Repairs turn-in locations for quests that are complete but not handed in; any exception
        // is only logged, so loading still reaches SetDungeonActive.
        try
        {
             //Hot fix for stuck campaign quests.
            
            if (TurnInLocation == "" && CurrentQuestState == QuestState.COMPLETE_BUT_STILL_ACTIVE)
            {
                // An empty turn-in uses the associated city if any, else the city closest to the
                // guild's world map position.
                var closestCity = CityAssociatedWithQuest != null ? CityAssociatedWithQuest : RealmSimManager.Instance.GetClosestCity(GuildManager.Instance.GuildWorldMapLocation, new List<CityStatus>(), false);
                TurnInLocation = closestCity.UniqueId;
            }
            
            // If the turn-in city's kingdom is not visible, the turn-in moves to the city
            // GetClosestCity returns when called with true as its last argument.
            if (CurrentQuestState == QuestState.COMPLETE_BUT_STILL_ACTIVE && TurnInLocation != "" && RealmSimManager.Instance.GetCityDetails(TurnInLocation  ).kingdom.IsVisible == false)
            {
                var closestCity = RealmSimManager.Instance.GetClosestCity(GuildManager.Instance.GuildWorldMapLocation, new List<CityStatus>(), true);
                TurnInLocation = closestCity.UniqueId;
            }

        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        WorldInfo.Instance.WorldMap.SetDungeonActive(this);
    }
    
    
}


/// <summary>
/// A bounty template holding the item to collect and how many, which CreateCachedBounty stamps into
/// a CachedBounty for a chosen city.
/// </summary>
public class BountyQuest : Quest
{
    public string BountyItem = "";
    public int GoalAmount = 5;
    public string BountyCompletionText = "";
    
    public int DespawnTimer = 0;

    public QuestState CurrentQuestState;

    public CityDetails CityAssociatedWithQuest;
    public SimRulingHouse HouseAssociatedWithQuest;


    /// <summary>
    /// Builds a new tracked bounty from this template: the name is the city's display name followed
    /// by the template name, expiry comes from DaysBeforeExpiring, the goal from GoalAmount and
    /// rewards from GetCopyOfRewards, and the city, its ruler and its kingdom become the
    /// associations. DayQuestReceived records the current world day.
    /// </summary>
    public CachedBounty CreateCachedBounty(CityDetails city)
    {
        CachedBounty cb = new CachedBounty();
        cb.Name = city.CityNameDisplay + " " + Name;
        cb.Bounty = this;
        cb.Description = Description;
        cb.ShortDescription = ShortDescription;
        cb.DaysUntilExpiring = DaysBeforeExpiring;
        cb.ProgressGoal = GoalAmount;
        cb.Rewards = GetCopyOfRewards();
        cb.Difficulty = Quest.CalculateCachedQuestDifficulty();

        if(city != null)
        {
            cb.CityAssociatedWithQuest = city;
            cb.HouseAssociatedWithQuest = city.Ruler;
            cb.KingdomAssociatedWithQuest = city.kingdom;
        }

        cb.DayQuestReceived = WorldInfo.Instance.CurrentDaySinceStartOfTime;

        return cb;
    }

    public void SetDespawnTime(int days)
    {
        DespawnTimer = days;
    }

    /// <summary>
    /// Expects "item:amount" or "item:min-max". A plain number sets the goal directly; otherwise
    /// both range ends are parsed and UnityEngine.Random.Range picks an int from min up to but not
    /// including max, so a range of 3-6 gives 3, 4 or 5.
    /// </summary>
    public void SetBountyItem(String bountyItem)
    {
        string[] split = bountyItem.Split(new char[] { ':' });

        BountyItem = split[0];

        int amt = 0;
        if(!int.TryParse(split[1], out amt))
        {
            string[] split2 = split[1].Split(new char[] { '-' });
            amt = UnityEngine.Random.Range(int.Parse( split2[0]),int.Parse(split2[1]));
        }
        GoalAmount = amt;
    }

}
