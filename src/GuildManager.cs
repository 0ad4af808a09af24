/*
 * Keeps the player's company state as a scene singleton: the roster, dead and temporary members,
 * the guild inventory, coin, quests and bounties, monthly ledgers, mentorships and the world-map
 * position. Other code reaches it through Instance and calls AdvanceDay and AdvanceMonth as time
 * passes. Those two drive upkeep, contract payments, healing, quest timers and random overworld
 * encounters. Coin and items go either to the company stores or, while in a dungeon outside a
 * city, to PartyManager's coin and inventory, so the inventory and coin mutators check the world
 * state first. Quest turn-in runs through coroutines that wait for scripted scenes before showing
 * results, and SaveData and LoadData move every list in one fixed order that must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TIO.Quests;
using UnityEngine;
using UnityEngine.UI;
using CharacterEnums;
using static TIO.Quests.QuestAndDialogueLoader;

/// <summary>
/// Scene component holding the company's persistent state; the static Instance finds it on first
/// use, and its own methods also reach shared state through Instance.
/// </summary>
public class GuildManager : MonoBehaviour
{
    /// <summary>
    /// Every hired character, including those who retired or left. GetRoster and the retired and
    /// departed queries filter by RetiredState instead of removing entries. Within this class only
    /// KillCharacter removes an entry directly, and it moves that entry to mDeadCharacters.
    /// </summary>
    private List<BaseClass> mRoster = new List<BaseClass>();
    /// <summary>
    /// Characters moved here by KillCharacter; lifetime stats still count them, GetCharacterById
    /// and GetSpecialCharacter still search them, and they are saved separately from the roster.
    /// </summary>
    private List<BaseClass> mDeadCharacters = new List<BaseClass>();

    // uses when you press "save the character from dying" and just remove it
    // from the active dungeons for that quest
    public List<BaseClass> TempBenchedCharacters = new List<BaseClass>();
    /// <summary>
    /// Filled by ForceToTeam with living characters only. Like TempBenchedCharacters, it is
    /// replaced by a new empty list whenever OnDungeonExit fires, so both last for a single dungeon
    /// run.
    /// </summary>
    public List<ForcedToTeamClass> ForcedToTeamList = new List<ForcedToTeamClass>();

    /// <summary>
    /// Pairs a character with the team number passed to ForceToTeam.
    /// </summary>
    public class ForcedToTeamClass
    {
        public BaseClass Bc;
        public int Team;
    }

    /// <summary>
    /// Callback passed to TurnInQuest; it runs when the results screen closes, or at once when
    /// ShowEndOfQuestScreen skips that screen.
    /// </summary>
    public delegate void FunctionDelegate();

    /// <summary>
    /// Characters whose death went through AddToRecentlyMurdered. AdvanceDay drops each one more
    /// than 15 days after its DeathDay, and GetCharacterByReq reads the list for RecentDeath and
    /// DeathOfSpecialId. It is saved as ids and rebuilt through GetCharacterById once the roster
    /// and dead lists have loaded.
    /// </summary>
    private List<BaseClass> mRecentlyMurdered = new List<BaseClass>();

	/// <summary>
	/// Day of the latest contract payment the company could not cover, set as each can't-afford
	/// screen opens in DoContractNegotiations; -1 means that has not happened yet.
	/// </summary>
	public int LastLatePayment = -1;

	/// <summary>
	/// ModifyGold switches on this to pick which CurrentMonthlyData field records an amount and
	/// whether a notification shows. Repair has no case there, so it changes coin without touching
	/// the monthly ledger.
	/// </summary>
	public enum GoldOriginType
    {
        MissionReward,
        Looted,
        Stolen,
        SoldItems,
        ItemsPurchased,
        InfirmaryCosts,
        TravelCosts,
        MiscExpenses,
        MiscIncome,
        GuildCouncil,
        SalaryCosts,
        SalaryBonusCosts,
        PayBountyBribe,
        BuyBooze,
        DailyUpkeep,
        Repair,
		BroughtToDungeon,
	}

    static GuildManager _instance;

    /// <summary>
    /// Reads only the cached field, so it reports false until something has read Instance at least
    /// once, even when the component already exists in the scene.
    /// </summary>
    public static bool isActive
    {
        get
        {
            return _instance != null;
        }
    }
    /// <summary>
    /// While nothing is cached, every read searches the scene with FindObjectOfType; once something
    /// is found, that reference is reused.
    /// </summary>
    public static GuildManager Instance
    {
        get
        {
            //We have to do this here because we cannot override the instance 
            //getter function the way we run things!
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GuildManager)) as GuildManager;
            }
            return _instance;
        }
    }

    public bool LastEncounterInDungeon = true;

    
    [SerializeField] GameObject RosterEquippmentScreenPrefab, RosterDetailsScreenPrefab, RosterAbilityScreenPrefab, LevelupPrefab;
    public EndOfCombatReason LastCombatEncounterResult;
    /// <summary>
    /// These three counters are written at the end of SaveData but read back only when the save's
    /// version reaches the matching build gate, so older saves leave them at their defaults.
    /// </summary>
    public int JobUnlockBonus, JournalUnlockBonus, LegendaryShowingBonus;
	/// <summary>
	/// Dated notes appended by AddHistoricalEvent; Awake starts a new list and LoadData rebuilds it
	/// from the save.
	/// </summary>
	public List<GuildHistoryNote> History;

    public int TotalBattles = 0;

    /// <summary>
    /// Encounter pressure. AdvanceDay raises it by 0.5 every day, plus another 0.5 when the region
    /// has a hostile mission type. A roll from 55 to 99 at or below it triggers an overworld
    /// encounter and resets it to 0.
    /// </summary>
    public float EncounterCheck = 0f;
    /// <summary>
    /// Allies outside the roster, each tagged with a quest node. The end-of-quest coroutine and
    /// RemoveTempNpcsForQuest drop those tied to that node, along with any whose node is null or
    /// empty. GetCharacterById searches this list last.
    /// </summary>
    private List<TempPartyMember> TempPartyMembers = new List<TempPartyMember>();

	public List<CharacterJobEnum> UnlockedJobs = new List<CharacterJobEnum>();

	/// <summary>
	/// Saved counter reported by GetTotalMissionFails and written into the analytics rows.
	/// </summary>
	public int DefeatedInCombatTotal;

    private GuildSkillsManager GuildSkills = new GuildSkillsManager();
    /// <summary>
    /// Closed months appended by AdvanceMonth. Lifetime totals, averages and analytics sum over
    /// these, and GoldReceivedAllTime also adds the open CurrentMonthlyData.
    /// </summary>
    public List<GuildMonthlyReportData> MonthlyReports = new List<GuildMonthlyReportData>();
    /// <summary>
    /// MarkTutorialDone appends ids without checking for duplicates.
    /// </summary>
    public List<string> TutorialsCompleted = new List<string>();
    /// <summary>
    /// On each positive ModifyGold call, every contract is asked for its share of the gross amount,
    /// and the summed shares are subtracted before the coin is stored.
    /// </summary>
    public List<OwnershipContract> OwnershipContracts = new List<OwnershipContract>();
    /// <summary>
    /// Every mentorship ever started, kept after it ends with its end day set; the two dictionaries
    /// below index only the ongoing ones, by mentor id and by student id.
    /// </summary>
    public List<GuildMentorObject> Mentorships = new List<GuildMentorObject>();

	/// <summary>
	/// AddMentorship overwrites any earlier entry under the same id rather than failing. LoadData
	/// rebuilds both maps from the records whose EndDayOfMentorship is -1.
	/// </summary>
	public Dictionary<ShortGuid, GuildMentorObject> ActiveMentorshipsTeacher = new Dictionary<ShortGuid, GuildMentorObject>();
	public Dictionary<ShortGuid, GuildMentorObject> ActiveMentorshipsStudent = new Dictionary<ShortGuid, GuildMentorObject>();
	public WanderingMerchant WanderingMerchant = new WanderingMerchant();
    public bool EnterClosestFactionOnWorldMapLoad = false;
    /// <summary>
    /// Candidate held while ShowNewRecruitNegotiationsScreen shows its hiring screen.
    /// </summary>
    public BaseClass RecruitableNpc;

    /// <summary>
    /// Day at or after which AdvanceDay fires the company-moment scene and rolls the next one 60 to
    /// 119 days ahead. Starting at -1 makes the first AdvanceDay fire it unless a scene change is
    /// under way. AddToRecentlyMurdered pulls it to three days out.
    /// </summary>
    int NextCompanyMomentDay = -1;
    /// <summary>
    /// Backing field for DestinationNode; set it through the property so the enter buttons on the
    /// old and new nodes are updated.
    /// </summary>
    TravelDestinationObj mDestinationNode;
    /// <summary>
    /// City whose region the company counts as being in. AttemptEntryToRegion and
    /// ForceUpdateCurrentCity set it, and GetCurrentCity and GetCurrentKingdom fill it with the
    /// closest city when it is null.
    /// </summary>
    CityDetails CurrentCity;

    /// <summary>
    /// Mission types produced by the current region's events, rebuilt on region change and on load;
    /// AdvanceDay reads it to speed up EncounterCheck.
    /// </summary>
    public List<WorldEventsMissionsGeneratedEnum> CachedMissionsRelationToRegion = new List<WorldEventsMissionsGeneratedEnum>();

    /// <summary>
    /// Backing field for LastWorldMapNode. SaveData writes this field, not the property, so a node
    /// the getter never resolved is saved as an empty name.
    /// </summary>
    TravelPathNode mLastWorldMapNode;
    [SerializeField] CharacterCustomizerScreen CharacterCustomizerPrefab;
    [SerializeField] SpriteRenderer CompanyFlagBgImage, CompanyFlagSigilImage;
    
    public WorldTravelSpeedAugment WorldTravelSpeed;
    /// <summary>
    /// CheckForCampaignProgressTier recomputes slots 0 and 2 on every call but only ever sets slots
    /// 1, 3 and 4 to true, so those stay reached once earned; this class never assigns slot 5.
    /// </summary>
    List<bool> CampaignProgressTier = new List<bool> { false, false, false, false, false, false }; //Each bool represents a tier 1-5 of progress on the campaign
    int MaxDifficultyWeCanDo = 1;
    public bool HaveWeFailedTheCampaign = false;
    /// <summary>
    /// Day on which MaxDifficultyWeCanDo was last recomputed. Because it starts at 0, asking on day
    /// 0 returns the initial value 1 without computing anything.
    /// </summary>
    int _DaysSinceLastCachedMaxDifficulty = 0;

    public float DistanceTraveled;
    public GuildUpgrades Upgrades = new GuildUpgrades();
    /// <summary>
    /// Open ledger for the current month that ModifyGold and TurnInQuest add to; AdvanceMonth turns
    /// it into a report and replaces it with a fresh one.
    /// </summary>
    public GuildMonthlyReportData CurrentMonthlyData = new GuildMonthlyReportData();

    /// <summary>
    /// Accepted quests in acceptance order. GetQuestByIndex, GetSuggestedQuest's tie-breaking and
    /// the save order all depend on this order. TurnInQuest moves entries to mFinishedQuests.
    /// </summary>
    private List<CachedQuest> mActiveQuests = new List<CachedQuest>();
    /// <summary>
    /// Turned-in quests, failed or not. The same node can appear more than once, and
    /// GetActiveOrFinishedQuestByNodeName returns the latest one.
    /// </summary>
    private List<CachedQuest> mFinishedQuests = new List<CachedQuest>();
    /// <summary>
    /// Offered quests not yet taken; AddActiveQuest(ShortGuid) moves an entry from here into
    /// mActiveQuests when one exists.
    /// </summary>
    private List<CachedQuest> mPendingQuests = new List<CachedQuest>();
    /// <summary>
    /// Bounties being worked on. AdvanceDay and TurnInBounty move entries to mFinishedBounties, and
    /// AddActiveBounty keeps at most one entry per Bounty.ID.
    /// </summary>
    private List<CachedBounty> mActiveBounties = new List<CachedBounty>();
    private List<CachedBounty> mFinishedBounties = new List<CachedBounty>();

    /// <summary>
    /// The one handler currently attached to OnScriptedSceneUiPanelClose to show a pending results
    /// screen. It is kept so it can be detached before a replacement is attached, and again when
    /// the results screen opens, which makes it fire once.
    /// </summary>
    private EventManager.ScriptedSceneUiPanelClose ScriptedSceneUiClose;

    /// <summary>
    /// Snaps the stored position and the map icon onto the current city, or onto Andilon when no
    /// city is known or the current one belongs to the Dragate kingdom. Only x and y change; z is
    /// kept from the old position. Exceptions are logged and not rethrown.
    /// </summary>
    public void ForceToClosestCity()
    {
        try
        {
            Debug.LogError("we are here somehow " + Instance.GuildWorldMapLocation);
            // GetCurrentCity falls back to the closest city when none is stored.
            CityDetails currentCityClosest = Instance.GetCurrentCity();

            //if currentCityClosest is null or it's in dragate make it Andilon because the player is no longer in dragate
            if (currentCityClosest == null || currentCityClosest.kingdom.IdName == "Dragate")
            {
                currentCityClosest = RealmSimManager.Instance.GetCityDetails("andilon");
            }

            Vector3 cityLocation = currentCityClosest.stageObject.transform.position;
            Debug.LogError("we are going hoere now " + cityLocation);

            Instance.GuildWorldMapLocation = new Vector3(cityLocation.x, cityLocation.y, Instance.GuildWorldMapLocation.z);
            WorldInfo.Instance.PlayerMapIconTransform.position = Instance.GuildWorldMapLocation;
        }
        catch (System.Exception e)
        {
            Debug.LogError("ForceToClosestCity:: " + e.Message);
        }
    }
    /// <summary>
    /// Capacity comes entirely from the guild upgrades.
    /// </summary>
    public int MaxRosterSize
    {
        get
        {
            return Upgrades.GetRosterCapacity();
        }
    }

    /// <summary>
    /// Builds a fresh list on each read: the roster (retired and departed included) followed by the
    /// dead. Callers can loop over it while the underlying lists change, at the cost of one
    /// allocation per read.
    /// </summary>
    public IList<BaseClass> AllPastAndPresentGuildMembers
    {
        get { return mRoster.Concat(mDeadCharacters).ToList(); }
    }

    // the way we should tell if we are currently in the prologue
    public bool AreWeInPrologue
    {
        // True while the world map still limits travel to a listed set of destinations, or while
        // the prologue quest is active.
        get
        {
            if (WorldInfo.Instance.WorldMap.DestinationsAllowedTravel.Count > 0)
            {
                return true;
            }

            if (GetActiveQuestByNodeName("Quest.CampaignPrologue") != null)
            {
                return true;
            }

            return false;
        }
    }

    public GuildCouncil GuildCouncil { get; set; }
    /// <summary>
    /// Setting hides the enter button on the old node before showing it on the new one; assigning
    /// null only hides.
    /// </summary>
    public TravelDestinationObj DestinationNode
    {
        get
        {
            return mDestinationNode;
        }
        set
        {
            if (mDestinationNode != null)
            {
                mDestinationNode.ShowEnterButton(false);
            }
            mDestinationNode = value;
            if (mDestinationNode != null)
            {
                mDestinationNode.ShowEnterButton(true);
            }
        }
    }

    /// <summary>
    /// An empty name is ignored and the old one kept; a null name throws when Length is read.
    /// </summary>
    public void SetGuildName(string name)
    {
        if(name.Length > 0)
        {
            GuildName = name;
        }
    }

    /// <summary>
    /// When nothing is stored, the getter picks the node in NodesWithPotentialEvents nearest in 2D
    /// to GuildWorldMapLocation and keeps it. It stays null when the list is empty or no node is
    /// closer than 999999.
    /// </summary>
    public TravelPathNode LastWorldMapNode
    {
        get
        {
            if(mLastWorldMapNode == null)
            {
                float closestDistance = 999999;

                foreach (var obj in WorldInfo.Instance.NodesWithPotentialEvents)
                {
                    float distance = Vector2.Distance(obj.transform.position, GuildWorldMapLocation);
                    if (distance < closestDistance)
                    {
                        mLastWorldMapNode = obj;
                        closestDistance = distance;
                    }
                }
            }

            return mLastWorldMapNode;
        }
        set
        {
            mLastWorldMapNode = value;
        }
    }

    /// <summary>
    /// Clears the flag, then sets it again only if some finished quest was failed and its node is
    /// in the campaign list below. On the first such quest it also writes false to
    /// $CampaignSabotagePhaseActive and stops. That variable is not touched when no failure is
    /// found.
    /// </summary>
    public void DoTheHaveWeFailedTheCampaignCheck()
    {
        HaveWeFailedTheCampaign = false;

        List<string> campaignNodeNames = new List<string>()
        {
            "Quest.CampaignPathOfVengeanceRep",

            "Quest.CampaignPathOfVengeanceA1",

            "Quest.CampaignPathOfVengeanceA2",
            "Quest.CampaignPathOfVengeanceA2Pt2",

            "Quest.CampaignPathOfVengeanceA3",
            "Quest.CampaignPathOfVengeanceA3Pt2",

            "Quest.CampaignStrengthInNumbers",

            "Quest.CampaignSabotageStorehouse",

            "Quest.CampaignBSWarSaveKing",
            "Quest.CampaignBSWarReturnToKing",
            "Quest.CampaignBSWarRaidBaggage",
            "Quest.CampaignBSWarFinalResume",
            "Quest.CampaignBSWarFinal",

            "Quest.CampaignSabotageMeetVahn",
            "Quest.CampaignKillTorin",
        };

        // GetAllFinishedQuests returns a read-only view of mFinishedQuests.
        var finishedQuests = GetAllFinishedQuests();
        foreach (CachedQuest cachedQuest in finishedQuests)
        {
            if (cachedQuest != null && cachedQuest.DidWeFailQuest)
            {
                // we have failed a campaign quest!
                if (campaignNodeNames.Contains(cachedQuest.Quest.NodeName))
                {
                    HaveWeFailedTheCampaign = true;
                    QuestAndDialogueLoader.Instance.VariableStorage.SetValue("$CampaignSabotagePhaseActive", new Yarn.Value("false"));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Brackets are stripped, so [X] and X match alike. SpecialId is a collection, and the first
    /// character in AllPastAndPresentGuildMembers order that holds the id wins, which can be a dead
    /// character. Returns null when none does.
    /// </summary>
    public BaseClass GetSpecialCharacter(string id)
    {
        id = id.Replace("[", "");
        id = id.Replace("]", "");

        foreach (BaseClass character in AllPastAndPresentGuildMembers)
        {
            if (character.SpecialId.Contains(id))
            {
                return character;
            }
        }

        return null;
    }

	/// <summary>
	/// Days left out of a fixed 3600: after 1000 days played it returns 2600, and it goes negative
	/// once play passes 3600 days.
	/// </summary>
	public int GetCampaignDaysRemaining()
	{
		return 3600 - (int)WorldInfo.Instance.TotalDaysPlayed;
	}

    /// <summary>
    /// Recomputes through Quest.MaxDifficultylevelWeCanDo at most once per game day, on the first
    /// call made on a later day than the cached one. The kingdom average it outputs is discarded.
    /// </summary>
    public int GetCurrentMaxDifficultyWeCanDo()
    {
        if (WorldInfo.Instance.CurrentDaySinceStartOfTime > _DaysSinceLastCachedMaxDifficulty)
        {
			_DaysSinceLastCachedMaxDifficulty = WorldInfo.Instance.CurrentDaySinceStartOfTime;
            MaxDifficultyWeCanDo = Quest.MaxDifficultylevelWeCanDo(out float kingdomStatsAvg);			
        }

        return MaxDifficultyWeCanDo;
    }

    //We really don't need this to run as often as it does however to determine the difficulty level of any current quests for the Overworld Encounter Quest Links haven't been built at the time of the scourge progress being triggered so we need it to run every time it changes
	public void CheckForCampaignProgressTier()
    {
		// Tier 0 needs ten non-retired roster members, tier 1 renown level 10, tier 2 any member
		// at level 8, and tiers 3 and 4 the A2 or A3 second-part quest finished or its dialogue
		// flag set. With at least five slots true, the first active COMPANY_TIER5 quest is
		// completed and the scan stops.
		CampaignProgressTier[0] = false;

        //gets roster and checks number
        if (GetRoster(false).Count >= 10)
            CampaignProgressTier[0] = true;

        if (Upgrades.RenownLevel >= 10)
            CampaignProgressTier[1] = true;

		CampaignProgressTier[2] = false;
		//gets roster and checks character levels
		foreach (BaseClass character in GetRoster(false))
		{
			if (character.CurrentCharacterLevel >= 8)
			{
				CampaignProgressTier[2] = true;
				break;
			}
		}

		//checks to see if A2 Pt2 done && A3 Pt2 done
		if (QuestAndDialogueLoader.Instance.GetVariable("$QuestA2Complete").ToLowerInvariant() == "true" || GuildManager.Instance.GetAllFinishedQuests().FirstOrDefault(d => d.Quest.NodeName == "Quest.CampaignPathOfVengeanceA2Pt2") != null)
            CampaignProgressTier[3] = true;
        
        if (QuestAndDialogueLoader.Instance.GetVariable("$QuestA3Complete").ToLowerInvariant() == "true" || GuildManager.Instance.GetAllFinishedQuests().FirstOrDefault(d => d.Quest.NodeName == "Quest.CampaignPathOfVengeanceA3Pt2") != null)
            CampaignProgressTier[4] = true;

        //if at least 5 are true
        int howManyTrue = CampaignProgressTier.FindAll(d => d == true).Count;
        // Since slot 5 is never set here, reaching five means slots 0 to 4 all hold. For example,
        // ten members, renown 10 and both act flags but nobody at level 8 gives four, and nothing
        // completes.
        for (int i = 0; i < mActiveQuests.Count; i++)
        {
            var cachedQuest = mActiveQuests[i];
            //finds quest by node name Quest.CampaignFinalStand
            if (cachedQuest.Quest.QuestGoal == QuestGoal.COMPANY_TIER5 && howManyTrue >= 5)
            {
                //completes the quest
                QuestAndDialogueLoader.Instance.CompleteQuest(cachedQuest.Quest.NodeName);
                break;
            }
        }
    }

    /// <summary>
    /// Base of 35 plus the upgrade bonus, truncated: a bonus of 7.8 gives 42.
    /// </summary>
    public int GetStashSize()
    {
        return 35 + (int)Upgrades.GetBonusCarryingCapacity();
    }
    /// <summary>
    /// Compares the number of unequipped stack entries, not units, against the stash size. Reading
    /// GuildInventoryItemsNotEquipped can also remove some equipment from the store.
    /// </summary>
    public bool AreWeOverencumbered()
    {
        return GuildManager.Instance.GuildInventoryItemsNotEquipped.Count > GetStashSize();
    }

    /// <summary>
    /// Council slot changes are handed straight to GuildCouncil.
    /// </summary>
    public void ReplaceBattlemaster(GuildCouncilBattlemaster maa)
    {
        GuildCouncil.SetBattlemaster(maa);
        //If we are in a mission/combat we may need to trigger combat effects at this point
    }
    public void ReplaceEmissary(GuildCouncilEmissary emissary)
    {
        GuildCouncil.SetMasterEmissary(emissary);
    }
    public void ReplaceSpymaster(GuildCouncilSpymaster moi)
    {
        GuildCouncil.SetSpymaster(moi);
    }

    /// <summary>
    /// Sums over the roster, including retired and departed members, and over the dead.
    /// </summary>
    public int GetTotalEnemiesKilled()
    {
        int totalKills = 0;

        foreach (var character in AllPastAndPresentGuildMembers)
        {
            totalKills += character.TotalKills;
        }

        return totalKills;
    }
    public int GetTotalBattles()
    {
        return TotalBattles;
    }
    public int GetTotalDamageDealt()
    {
        int dmg = 0;

        foreach (var character in AllPastAndPresentGuildMembers)
        {
            dmg += character.TotalDamageDealt;
        }

        return dmg;
    }

    //Updated to Trigger the UI Overlay Roster Equippment Screen
    public void GoToGearScreen(Transform canvas, BaseClass character, IList<BaseClass> allCharacters, bool isRestrictiveMode, bool minMode)
    {
        // Opens guild management focused on this character through SystemsManager.
        SystemsManager.Instance.ShowGuildManagement("", character);
    }

    public void GoToDetailsScreen(Transform canvas, BaseClass character, IList<BaseClass> allCharacters, bool isRestrictiveMode, bool minMode)
    {
    }

    //Updated to Trigger the UI Overlay Roster Ability Screen
    public void GoToAbilityScreen(Transform canvas, BaseClass character, IList<BaseClass> allCharacters, bool isRestrictiveMode, bool minMode)
    {
        // Instantiates the ability screen under the given canvas and centers it. Restrictive mode
        // is applied only when asked, with minMode passed through, before the character and the
        // list are handed over.
        GuildManagementAbilityScreen roster = GameObject.Instantiate(RosterAbilityScreenPrefab, canvas).GetComponent<GuildManagementAbilityScreen>();
        RectTransform rect = roster.GetComponent<RectTransform>();
        rect.anchoredPosition = Vector3.zero;
        if (isRestrictiveMode)
            roster.SetRestrictiveMode(minMode);

        roster.SetCharacter(allCharacters, character);
    }

    /// <summary>
    /// Stamps the start day, appends the record to the history and indexes it under both ids,
    /// overwriting any earlier active entry for the mentor or the student.
    /// </summary>
    public void AddMentorship(BaseClass mentor, BaseClass student)
    {
		GuildMentorObject mentorShip = new GuildMentorObject();
		mentorShip.Mentor = mentor;
		mentorShip.Student = student;
		mentorShip.StartDayOfMentorship = WorldInfo.Instance.CurrentDaySinceStartOfTime;
		Mentorships.Add(mentorShip);

        ActiveMentorshipsTeacher[mentor.UNIQUE_ID] = mentorShip;
        ActiveMentorshipsStudent[student.UNIQUE_ID] = mentorShip;
    }

    /// <summary>
    /// Looks the record up through the student's id only; the dictionary indexer throws
    /// KeyNotFoundException when that student has no active mentorship. Both index entries are
    /// removed, while the record stays in Mentorships with its end day set.
    /// </summary>
    public void EndMentorship(BaseClass mentor, BaseClass student)
    {
        ActiveMentorshipsStudent[student.UNIQUE_ID].EndDayOfMentorship = WorldInfo.Instance.CurrentDaySinceStartOfTime;

        ActiveMentorshipsStudent.Remove(student.UNIQUE_ID);
        ActiveMentorshipsTeacher.Remove(mentor.UNIQUE_ID);
    }

    /// <summary>
    /// Integer division over members who are on duty: eight members cost 2 gold a day, and two cost
    /// 0.
    /// </summary>
    public int GetDailyUpkeepCost()
    {
		// 1 gold a day for every three roster members.
        return GetRoster(true).Count / 3;
	}

    /// <summary>
    /// Each entry is one stack holding itenCount units. Several stacks can share a uniqueID, the
    /// item template, while generatedUniqueId identifies a single stack.
    /// </summary>
    List<Item> mGuildInventoryItems = new List<Item>();

    //Updated to include Items in the Inventory or the Guild Inventory
    public IList<Item> GuildInventoryItems
    {
        // Read-only only as a list. The items are shared objects, and RemoveScrap edits their
        // counts through this view.
        get
		{
			return mGuildInventoryItems.AsReadOnly();
		}        
    }

    /// <summary>
    /// Copies the store and drops equipment someone is wearing. It then passes each non-Unique
    /// equipment piece whose durability cannot break to RemoveItemFromGuildInventory, so reading
    /// this property changes the inventory as well as filtering the copy.
    /// </summary>
    public IList<Item> GuildInventoryItemsNotEquipped
    {
        get
        {
            List<Item> guildInventory = new List<Item>(mGuildInventoryItems);

            // remove equipped gear
            guildInventory.RemoveAll(r => r is Equipment && (GuildManager.Instance.GetWhoItemIsCurrentlyEquippedWith(r as Equipment) != null));

            for (int i = 0;i< guildInventory.Count;i++)
                if ((guildInventory[i]  is Equipment) && ( !(guildInventory[i] as Equipment).Durability.CanBreak && guildInventory[i].rarity != RarityTier.Unique))
                {
                    RemoveItemFromGuildInventory(guildInventory[i]);
                    // Stepping i back keeps the element that shifted into slot i from being
                    // skipped.
                    guildInventory.RemoveAt(i--);
                }

            return guildInventory;
        }
    }

    //Updated to accept an ShortGuid generatedUniqueId instead of uniqueID string
    public Item GetItemByID(ShortGuid generatedUniqueId)
    {
        // Searches guild stacks by generatedUniqueId. In a dungeon outside a city it then searches
        // the party inventory, and it returns null when neither has the item.
        Item item = mGuildInventoryItems.Find(d => d.generatedUniqueId == generatedUniqueId);
        if (item == null)
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !CityViewerController.Instance.IsInCity)
            {
                foreach (var inventoryItem in PartyManager.Instance.InventoryItems)
                {
                    if(inventoryItem.generatedUniqueId == generatedUniqueId)
                    {
                        item = inventoryItem;
                        break;
                    }
                }
            }
        }

        return item;
    }

    public string GuildName { get; private set; }
    public string YourTitle { get; private set; }

    /// <summary>
    /// Sums the income of every closed month plus the open one.
    /// </summary>
    public int GoldReceivedAllTime
    {
        get
        {
            int gold = 0;
            foreach (var monthlyData in MonthlyReports)
            {
                gold += monthlyData.TotalGold;
            }

            return gold + CurrentMonthlyData.TotalGold;
        }
    }
    public float GoldSpentThisMonth
    {
        get
        {
            return CurrentMonthlyData.TotalGoldExpenses;
        }
    }
    public float GoldReceivedThisMonth
    {
        get
        {
            return CurrentMonthlyData.TotalGoldIncome;
        }
    }

    /// <summary>
    /// Company coin is stored as a float and ModifyGold clamps it at 0. Gold rounds it with
    /// Mathf.Round, which sends halves to the even neighbour.
    /// </summary>
    float mGold;
    public int Gold
    {
        get
        {
            return (int)Mathf.Round(mGold);
        }
    }

    public int LastBoozePurchaseDate { get; set; }
    public int LastRestAtInn { get; set; }
    /// <summary>
    /// With the two properties below, this forms a three-step position history that
    /// UpdateWorldMapGuildLocation shifts on each move.
    /// </summary>
    public Vector3 GuildWorldMapLocation { get; set; }
    public Vector3 PrevGuildWorldMapLocation { get; set; }
    public Vector3 LastKnownGoodGuildWorldMapLocation { get; set; }

    public IList<CachedBounty> ActiveBounties
    {
        get
        {
            return mActiveBounties.AsReadOnly();
        }
    }

    /// <summary>
    /// Seeds the position and previous position from the map icon, picks the closest city using an
    /// empty status list, and leaves council setup to DelayedSetup, which waits for loaded data and
    /// cities.
    /// </summary>
    public void Awake()
    {
        GuildCouncil = new GuildCouncil();
        GuildWorldMapLocation = WorldInfo.Instance.PlayerMapIconTransform.position;
        PrevGuildWorldMapLocation = GuildWorldMapLocation;
        CurrentCity = RealmSimManager.Instance.GetClosestCity(GuildWorldMapLocation, new List<CityStatus>(), false);
        LastBoozePurchaseDate = 0;
        LastRestAtInn = 0;
        History = new List<GuildHistoryNote>();
        StartCoroutine(DelayedSetup());        
    }

    /// <summary>
    /// Starting coin goes through ModifyGold as MiscIncome, so it lands in this month's ledger and
    /// any ownership contract already present takes its share.
    /// </summary>
    public void InitNewGame()
    {
        GuildName = SystemsManager.Instance.DifficultyOptions.CompanyName;
        YourTitle = SystemsManager.Instance.DifficultyOptions.MyTitle;
        ModifyGold((int)SystemsManager.Instance.DifficultyOptions.StartingCoin, GoldOriginType.MiscIncome);
        ReplaceEmissary(GuildCouncil.CreatePotentialEmissary(null, 0));
    }
    /// <summary>
    /// The subscriptions made here are removed in OnDisable, so a disabled manager stops reacting
    /// to level-ups, dungeon exits and reputation changes.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.OnCharacterLevelUp += Instance_OnCharacterLevelUp;
        EventManager.Instance.OnDungeonExit += Instance_OnDungeonExit;
        EventManager.Instance.OnCityRepModiedEvent += Instance_OnCityRepModiedEvent;
    }

    /// <summary>
    /// A reputation change runs the same high-reputation check as entering a city.
    /// </summary>
    private void Instance_OnCityRepModiedEvent(CityDetails city)
    {
        OnEnterCityQuestCheck(city);
    }

    /// <summary>
    /// For each active CITY_HIGH_REP quest whose own associated city now rates the guild GOOD or
    /// better, marks it COMPLETE_BUT_STILL_ACTIVE and points the primary objective at its turn-in
    /// city. Quests with no associated city are skipped.
    /// </summary>
    public void OnEnterCityQuestCheck(CityDetails city)
    {
        foreach (var quest in mActiveQuests)
        {
            if(quest.CurrentQuestState == QuestState.ACTIVE && quest.Quest.QuestGoal == QuestGoal.CITY_HIGH_REP)
            {
                if (quest.CityAssociatedWithQuest != null && quest.CityAssociatedWithQuest.CitizenReputationOfGuild.Status >= ReputationStatus.GOOD)
                {
                    QuestEngine.Instance.UpdateQuestState(quest, QuestState.COMPLETE_BUT_STILL_ACTIVE);
                    QuestAndDialogueLoader.Instance.UpdateQuestObjective(quest.Quest.NodeName, "primary", "success", "Go to " + RealmSimManager.Instance.GetCityDetails(quest.TurnInLocation).CityNameDisplay);
                }
            }
        }
    }

    /// <summary>
    /// New lists are assigned instead of clearing the old ones, so any caller still holding an old
    /// list keeps its contents.
    /// </summary>
    private void Instance_OnDungeonExit(bool missionSuccess)
    {
        TempBenchedCharacters = new List<BaseClass>();
        ForcedToTeamList = new List<ForcedToTeamClass>();
    }

    private void OnDisable()
    {
        EventManager.Instance.OnCharacterLevelUp -= Instance_OnCharacterLevelUp;
        EventManager.Instance.OnDungeonExit -= Instance_OnDungeonExit;
        EventManager.Instance.OnCityRepModiedEvent -= Instance_OnCityRepModiedEvent;
    }

    private void Instance_OnCharacterLevelUp(BaseClass character)
    {
        ShowLevelUpScreen(character);
    }

    public void ShowLevelUpScreen(BaseClass character)
    {
    }

    /// <summary>
    /// Dated with the current day, with a renown change of 0.
    /// </summary>
    public void AddHistoricalEvent(string description)
    {
        GuildHistoryNote note = new GuildHistoryNote();
        note.Date = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        note.RenownChange = 0;
        note.Description = description;
        History.Add(note);
    }

    /// <summary>
    /// Shifts the history one step. With previous B and current C, calling with D leaves
    /// last-known-good B, previous C and current D.
    /// </summary>
    public void UpdateWorldMapGuildLocation(Vector3 pos)
    {
        LastKnownGoodGuildWorldMapLocation = PrevGuildWorldMapLocation;
        PrevGuildWorldMapLocation = GuildWorldMapLocation;
        GuildWorldMapLocation = pos;
    }

    /// <summary>
    /// Yields one frame at a time until DynamicDataManager reports loading done and RealmSimManager
    /// has at least one city, then sets up the council.
    /// </summary>
    IEnumerator DelayedSetup()
    {
        while (!DynamicDataManager.Instance.FinishedLoading)
        {
            yield return null;
        }

        while (RealmSimManager.Instance.GetCities().Count == 0)
        {
            yield return null;
        }        
        
        GuildCouncil.Setup();
    }

    /// <summary>
    /// Sprite indices come from the difficulty options chosen for the company.
    /// </summary>
    public void UpdateCompanyFlag()
    {
        CompanyFlagBgImage.sprite  = GlobalPrefabs.Instance.CompanyFlagBG[SystemsManager.Instance.DifficultyOptions.FlagBGId].Art;
        CompanyFlagSigilImage.sprite = GlobalPrefabs.Instance.CompanySigil[SystemsManager.Instance.DifficultyOptions.SigilId].Art;
    }

    /// <summary>
    /// The battlemaster bonus is added to 1 and scaled by the difficulty multiplier: XpRate 0.25
    /// with multiplier 2 gives 2.5. Without a battlemaster the result is just the multiplier.
    /// </summary>
    public float GetXpRate()
    {
        if (GuildCouncil.Battlemaster == null)
            return 1f * SystemsManager.Instance.DifficultyOptions.XpMultiplier;

        return (1f + GuildCouncil.Battlemaster.XpRate) * SystemsManager.Instance.DifficultyOptions.XpMultiplier;
    }

    /// <summary>
    /// Parents the customizer under the object tagged CanvasScreenSpace and hands it the calling
    /// screen before the character.
    /// </summary>
    public void ShowCharacterCustomizer(BaseClass character, BaseGuildManagementScreen screen)
    {
        CharacterCustomizerScreen ccS = GameObject.Instantiate(CharacterCustomizerPrefab, GameObject.FindGameObjectWithTag("CanvasScreenSpace").transform).GetComponent<CharacterCustomizerScreen>();
        ccS.Screen = screen;
        ccS.SetCharacter(character);
    }

    //Updated parameter to accept ShortGuid instead of priorId string, which was unused anyway ¯\(ツ)/¯
    public BaseClass GetCharacterById(ShortGuid guid)
    {
        // Compares the string forms of the ids. Searches the roster (retired and departed
        // included), then the dead, then temporary party members, and returns null if none match.
        // LoadData relies on this once both character lists are restored.
        for (int i = 0; i < mRoster.Count; i++)
        {
            if (mRoster[i].UNIQUE_ID.ToString() == guid.ToString())
                return mRoster[i];
        }
        for (int i = 0; i < mDeadCharacters.Count; i++)
        {
            if (mDeadCharacters[i].UNIQUE_ID.ToString() == guid.ToString())
                return mDeadCharacters[i];
        }

        // if we haven't found a proper character then maybe it's in this list?
        foreach (var character in TempPartyMembers)
        {
            if (character.CharacterClass.UNIQUE_ID.ToString() == guid.ToString())
                return character.CharacterClass;
        }

        return null;
    }

    /// <summary>
    /// No bounds check; an out-of-range index throws from the list indexer.
    /// </summary>
    public CachedQuest GetQuestByIndex(int index)
    {
        return mActiveQuests[index];
    }
    /// <summary>
    /// Exact match on NodeName, without the quote stripping that GetActiveQuestByNodeName does.
    /// </summary>
    public bool IsQuestActive(string questName)
    {
        for (int i = 0; i < mActiveQuests.Count; i++)
        {
            if (mActiveQuests[i].Quest.NodeName == questName)
                return true;
        }
        return false;
    }

    public bool IsBountyActive(string questName)
    {
        for (int i = 0; i < mActiveBounties.Count; i++)
        {
            if (mActiveBounties[i].Bounty.NodeName == questName)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Works only in a dungeon outside a city. It picks uniformly among stealable resources and
    /// consumables in the party inventory, removes one unit and returns that item. Otherwise, or
    /// when nothing is stealable, it returns null.
    /// </summary>
    public Item LoseRandomItem()
    {
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !CityViewerController.Instance.IsInCity)
        {
            List<Item> stealable = new List<Item>();
            foreach (var item in PartyManager.Instance.InventoryItems)
            {
                if (item.itemType == ItemType.Resource || item.itemType == ItemType.Consumable)
                {
                    if (item.IsStealable)
                    {
                        stealable.Add(item);
                    }
                }
            }

            if (stealable.Count > 0)
            {
                Item stealMe = stealable[UnityEngine.Random.Range(0, stealable.Count)];
                // In a dungeon this removal is routed to the party inventory.
                RemoveItemFromGuildInventory(stealMe);

                return stealMe;
            }
        }
        return null;
    }

    //Changed parameters to handle removing all of an item vs one of an item
    public void RemoveItemFromGuildInventory(string uniqueId, bool isSellingItem = false, bool removeAll = false, float sellPercent = 1f)
    {
        // Matches stacks by template uniqueID, in the party inventory while in a dungeon outside a
        // city and in the guild store otherwise. Without removeAll it takes one unit from the
        // first matching stack; with removeAll it empties each matching stack it reaches. The loop
        // bound is captured here and resynced after removals, because emptying a stack shortens
        // the list being walked.
        int mGuildInventoryItemsCount = Instance.mGuildInventoryItems.Count;

        bool isFromParty = false;
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !CityViewerController.Instance.IsInCity)
        {
            mGuildInventoryItemsCount = PartyManager.Instance.InventoryItems.Count;
            isFromParty = true;
        }

        for (int i = 0; i < mGuildInventoryItemsCount; i++)
        {
            Item item = isFromParty ? PartyManager.Instance.InventoryItems[i] : Instance.mGuildInventoryItems[i];
            
            // this is a potential issue as we need to pick the right item with the correct number in each stack
            if (item.uniqueID == uniqueId)
            {
                // Each pass removes one unit and, when selling, pays GetCost(true) × sellPercent
                // rounded. A stack of 5 costing 12, sold at 0.5 with removeAll, pays 6 five times,
                // 30 in all.
                int loopCount = removeAll ? item.itenCount : 1;
                for (int j = 0; j < loopCount; j++)
                {
                    //Only validators we need for an item marked as selling is whether or not selling it causes a positive gold amount
                    if (isSellingItem)
                    {
                        float sellPriceOfItem = item.GetCost(true) * sellPercent;
                        Instance.ModifyGold(Utility.RoundToInt(sellPriceOfItem), GoldOriginType.SoldItems);
                    }
                    
                    RemoveItemFromGuildInventory(item);
                }
                
                if (isFromParty)
                {
                    // count − (count − newLength) leaves the bound equal to the list's current
                    // length.
                    mGuildInventoryItemsCount -= (mGuildInventoryItemsCount - PartyManager.Instance.InventoryItems.Count);
                }
                else
                {
                    mGuildInventoryItemsCount -= (mGuildInventoryItemsCount - Instance.mGuildInventoryItems.Count);
                }              

                if (removeAll == false)
                {
                    break;
                }
            }
        }
    }

    public void RemoveAllOfItemFromGuildInventory(string uniqueId, bool isSellingItems, float sellPercent)
    {
        RemoveItemFromGuildInventory(uniqueId, isSellingItems, true, sellPercent);
    }

    public void RemoveItemFromGuildInventory(Item item)
    {
        RemoveItemFromGuildInventory(item, false);
    }

    /// <summary>
    /// Removes one unit. Equipment is unequipped first. In a dungeon outside a city the party
    /// inventory handles the removal unless forceFromGuildInventory is set. Otherwise the stack's
    /// count drops, and the stack leaves the store at 0.
    /// </summary>
    public void RemoveItemFromGuildInventory(Item item, bool forceFromGuildInventory)
    {
        if (item != null)
        {
            if (item is Equipment)
            {
                // is anyone currently equipping this?
                BaseClass c = GetWhoItemIsCurrentlyEquippedWith(item as Equipment);
                if (c != null)
                    c.UnequpItem(item);
            }

            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && forceFromGuildInventory == false && !CityViewerController.Instance.IsInCity)
            {
                PartyManager.Instance.RemoveItemFromInventory(item, false);
            }
            else
            {
                // Read before the decrement, because the refill below applies only to a stack that
                // was full.
                bool wasTheStackFull = item.itenCount == item.maxStack;
                
                item.itenCount--;
                if (item.itenCount <= 0)
                {
                    // Removes by generatedUniqueId, so every entry for this stack goes, not just
                    // the first.
                    mGuildInventoryItems.RemoveAll(d => d.generatedUniqueId == item.generatedUniqueId);
                }

                else
                {
                    // Keeps full stacks full by borrowing a unit from the smallest other stack of
                    // the same template. Stacks of 10 and 3 become 9 and 3 after the removal, then
                    // 10 and 2; a stack borrowed down to 0 is removed.
                    if (wasTheStackFull)
                    {
                        var sameIdItems = mGuildInventoryItems.FindAll(d => d.uniqueID == item.uniqueID);
                        Item notEmptyItem = null;
                        for (int i = 0; i < sameIdItems.Count; i++)
                        {
                            if (sameIdItems[i].uniqueID == item.uniqueID && item.generatedUniqueId != sameIdItems[i].generatedUniqueId)
                            {
                                if (notEmptyItem == null || sameIdItems[i].itenCount < notEmptyItem.itenCount)
                                {
                                    notEmptyItem = sameIdItems[i];
                                }
                            }
                        }

                        // take item frm the notemptyindex
                        if (notEmptyItem != null)
                        {
                            item.itenCount++;
                            notEmptyItem.itenCount--;
                            if (notEmptyItem.itenCount <= 0)
                            {
                                mGuildInventoryItems.Remove(notEmptyItem);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// In a dungeon, even inside a city, the party inventory is searched first. Then the first
    /// guild stack with that template id is returned, or null.
    /// </summary>
    public Item GetItemFromGuildInventory(string itemId)
    {
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            Item item = PartyManager.Instance.GetItemFromInventory(itemId);
            if (item != null)
                return item;
        }
        for (int i = 0; i < mGuildInventoryItems.Count; i++)
        {
            if (mGuildInventoryItems[i].uniqueID == itemId)
                return mGuildInventoryItems[i];
        }

        return null;
    }
    /// <summary>
    /// Records the amount in this month's ledger, reduces positive amounts by ownership shares and
    /// shows a gain or loss notice. It then applies the result to party coin in a dungeon, unless
    /// forceToCompany is set, or to company coin otherwise; both totals are floored at 0.
    /// </summary>
    public void ModifyGold(int numGold, GoldOriginType origin, bool forceToCompany = false, bool sendNotification = true)
    {
        bool shouldShowPlusorMinusNotification = sendNotification;

        // Expense buckets add the negated amount, so costs are stored as positive figures:
        // ModifyGold(-50, SalaryCosts) adds 50 to SalaryCosts.
        switch (origin)
        {
            case GoldOriginType.BroughtToDungeon:
                Instance.CurrentMonthlyData.BroughtToDungeon += -numGold;
                break;
            case GoldOriginType.GuildCouncil:
                Instance.CurrentMonthlyData.CouncilCosts += -numGold;
                break;
            case GoldOriginType.MissionReward:
                Instance.CurrentMonthlyData.MissionIncome += numGold;
                break;
            // The active quest's gold tally receives the amount before any bonus.
            case GoldOriginType.Looted:
                if (QuestEngine.Instance.CurrentlyActiveQuest != null)
                {
                    QuestEngine.Instance.CurrentlyActiveQuest.mGoldReceivedOnQuest += numGold;
                }

                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
                {
                    // Each living MidasTouch member adds 1.2 × the current amount, truncated, so
                    // the bonus compounds. 10 with one such member becomes 22, and with two it
                    // becomes 22 + 26 = 48. The ledger's GoldLooted gets the boosted figure.
                    foreach (BaseClass caller in PartyManager.Instance.GetCurrentAliveParty(false, true))
                    {
                        if (numGold > 0 && caller.HasTrait(CharacterTrait.MidasTouch))
                        {
                            numGold += (int)(numGold * 1.2f);
                        }
                    }
                }
                Instance.CurrentMonthlyData.GoldLooted += numGold;
                break;
            case GoldOriginType.Stolen:
                Instance.CurrentMonthlyData.GoldStolen += numGold;
                break;
            case GoldOriginType.DailyUpkeep:
                // Upkeep, infirmary and travel costs change coin quietly, with no on-screen
                // notice.
                shouldShowPlusorMinusNotification = false;
                Instance.CurrentMonthlyData.DailyUpkeep += -numGold;
                break;
            case GoldOriginType.SoldItems:
                Instance.CurrentMonthlyData.SoldItemsGold += numGold;
                break;
            case GoldOriginType.ItemsPurchased:
                Instance.CurrentMonthlyData.GoldSpentOnItems += -numGold;
                break;
            case GoldOriginType.InfirmaryCosts:
                shouldShowPlusorMinusNotification = false;
                Instance.CurrentMonthlyData.InfirmaryCosts += -numGold;
                break;
            case GoldOriginType.TravelCosts:
                shouldShowPlusorMinusNotification = false;

                Instance.CurrentMonthlyData.TravelCosts += -numGold;
                break;
            case GoldOriginType.MiscIncome:
                Instance.CurrentMonthlyData.MiscIncome += numGold;
                break;
            case GoldOriginType.MiscExpenses:
            case GoldOriginType.PayBountyBribe:
                Instance.CurrentMonthlyData.MiscExpenses += -numGold;
                break;
            case GoldOriginType.SalaryBonusCosts:
                Instance.CurrentMonthlyData.SalaryBonusCosts += -numGold;
                break;
            case GoldOriginType.SalaryCosts:
                Instance.CurrentMonthlyData.SalaryCosts += -numGold;
                break;
            case GoldOriginType.BuyBooze:
                // CheckForAlcoholicTrait reads the previous purchase day, so it has to run before
                // LastBoozePurchaseDate is overwritten.
                CheckForAlcoholicTrait();
                LastBoozePurchaseDate = WorldInfo.Instance.CurrentDaySinceStartOfTime;
                Instance.CurrentMonthlyData.BoozeExpenses += -numGold;
                break;
        }
        
        //This section is the ownership goldshare, it should only apply when the party is 
        //taking actual income. Money coming off the top should not trigger an ownership payment.
        if (numGold > 0)
        {
            // Each contract is given the full gross amount, not what earlier contracts left; the
            // shares are summed and then deducted. So 100 with contracts returning 10 and 20 nets
            // 70, while the ledger entries above keep the gross figure.
            int totalGold = numGold;
            int totalGoldToOthers = 0;

            foreach (OwnershipContract contract in OwnershipContracts)
            {
                totalGoldToOthers += contract.ProcessPayment(totalGold);
            }


            Debug.Log("Got " + numGold + " but after ownership payments we are left with a profit of " + (numGold - totalGoldToOthers));
            numGold -= totalGoldToOthers;

            if(shouldShowPlusorMinusNotification)
                QuestAndDialogueLoader.Instance.InsertTextIntoScriptedEvent("Received " + numGold + Utility.CoinAbbrev);
        }
        else if(numGold < 0)
        {
            if (shouldShowPlusorMinusNotification)
            {
                // In a dungeon the loss shown is capped at the coin on hand: with 30 carried, a
                // loss of 50 reads as Lost 30.
                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !forceToCompany)
                {
                    if (PartyManager.Instance.CoinOnHand + numGold < 0)
                    {
                        QuestAndDialogueLoader.Instance.InsertTextIntoScriptedEvent("Lost " + (-1 * PartyManager.Instance.CoinOnHand) + Utility.CoinAbbrev);
                    }
                    else
                    {
                        QuestAndDialogueLoader.Instance.InsertTextIntoScriptedEvent("Lost " + (-1 * numGold) + Utility.CoinAbbrev);
                    }
                }
                else
                {
                    QuestAndDialogueLoader.Instance.InsertTextIntoScriptedEvent("Lost " + (-1 * numGold) + Utility.CoinAbbrev);
                }
            }
        }


        // Only the net amount reaches the store, and the UI of whichever store changed is
        // refreshed.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !forceToCompany)
        {
            PartyManager.Instance.CoinOnHand += numGold;
            PartyManager.Instance.CoinOnHand = Mathf.Max(0, PartyManager.Instance.CoinOnHand);
            TioDungeons.Instance.DungeonUi.UpdateText();            
        }
        else
        {
            mGold += numGold;
            mGold = Mathf.Max(0, mGold);
            WorldInfo.Instance.RefreshUiInfo();
        }

        // Checked against company coin even when this change went to the party.
        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_LOTS_OF_COIN, mGold);
    }    

    /// <summary>
    /// Already owning an unequipped stack of the same template means no. Otherwise, for a weapon
    /// the first roster member whose class can use it decides. For armor and offhands the scan
    /// continues through members until one qualifies.
    /// </summary>
    public bool DoWeRecommendPurchasingItem(Item item)
    {
        if (GuildInventoryItemsNotEquipped.ToList().Find(d => d.uniqueID == item.uniqueID) != null)
        {
            return false;
        }        
        
        if (item.itemType == ItemType.Weapon)
        {
            WeaponEquipment Gun = item as WeaponEquipment;

            foreach (BaseClass character in Instance.GetRoster())
            {
                if (Gun.ClassRequirement.Contains(character.ClassName))
                {
                    // A common weapon is recommended while that member still carries their default
                    // weapon. Any other weapon is recommended only when it is exactly one rarity
                    // tier above the member's current weapon.
                    if (Gun.rarity == RarityTier.Common && character.Gear.WeaponItem.uniqueID == character.DefaultWeapon)
                    {
                        return true;
                    }

                    return (character.Gear.WeaponItem.rarity == (Gun.rarity - 1));
                }
            }
        }
        else if (item.itemType == ItemType.Armor)
        {
            ArmorEquipment armor = item as ArmorEquipment;

            foreach (BaseClass character in Instance.GetRoster())
            {
                if (armor.ClassRequirement.Contains(character.ClassName))
                {
                    // Members without armor count only for common pieces; armor exactly one tier
                    // above a member's current armor also counts.
                    if (character.Gear.ArmorItem == null)
                    {
                        return armor.rarity == RarityTier.Common;
                    }

                    if (character.Gear.ArmorItem.rarity == (armor.rarity - 1))
                    {
                        return true;
                    }
                }
            }
        }
        else if (item.itemType == ItemType.OffHand)
        {
            OffhandEquipment offhand = item as OffhandEquipment;

            foreach (BaseClass character in Instance.GetRoster())
            {
                if (offhand.ClassRequirement.Contains(character.ClassName))
                {
                    if (character.Gear.ArmorItem == null)
                    {
                        return offhand.rarity == RarityTier.Common;
                    }

                    if (character.Gear.WeaponItem.rarity == (offhand.rarity - 1))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Compares against the running total, not the per-level amount: at level 2 the XP must reach
    /// table entries 0, 1 and 2 added together.
    /// </summary>
    public static bool CheckForLevelUp(int xp, int curLevel)
    {
        int neededForLevelup = GetXpTotalToReachLevel(curLevel + 1);
        return xp >= neededForLevelup;
    }

    /// <summary>
    /// Level 1 and below cost nothing, and level 100 and above is effectively unreachable. In
    /// between, the level's own table entry is used, with indices past the end reusing the last
    /// entry.
    /// </summary>
    public static int GetXpForLevel(int level)
    {
        if (level <= 1)
        {
            return 0;
        }
        if (level >= 100)
        {
            return 9999999;
        }
        return SystemsManager.Instance.LevelUpDetails[Mathf.Min(SystemsManager.Instance.LevelUpDetails.Count - 1, level)].XpNeeded;
    }

    /// <summary>
    /// Adds up the first level entries of the table, reusing the last entry past its end; level 0
    /// or below gives 0.
    /// </summary>
    public static int GetXpTotalToReachLevel(int level)
    {
        int totalXp = 0;
        for (int i = 0; i < level; i++)
        {
            totalXp += SystemsManager.Instance.LevelUpDetails[Mathf.Min(SystemsManager.Instance.LevelUpDetails.Count - 1, i)].XpNeeded;
        }
        return totalXp;
    }
    
    void CheckForAlcoholicTrait()
    {
        int numDaysSincePurchase = WorldInfo.Instance.CurrentDaySinceStartOfTime - LastBoozePurchaseDate;
        if (numDaysSincePurchase < 3)
        {
            if (UnityEngine.Random.Range(0, 100) <= 30)
            {
            }
        }
        else if (numDaysSincePurchase < 15)
        {
            UnityEngine.Random.Range(0, 100);
        }

        if (numDaysSincePurchase < 30)
        {
            UnityEngine.Random.Range(0, 100);
        }
    }

    /// <summary>
    /// Compares by reference against the slot matching the item's type on each non-retired roster
    /// member, and returns null when nobody wears it.
    /// </summary>
    public BaseClass GetWhoItemIsCurrentlyEquippedWith(Equipment item)
    {
        foreach (BaseClass character in GetRoster(false))
        {
            if (character.GetEquippedItem(item.itemType) == item)
            {
                return character;
            }
        }
        return null;
    }

    /// <summary>
    /// Only items held in the guild store are sold. The price is taken before removal, and the
    /// removal is forced to the guild store even in a dungeon. The coin sound plays only while a
    /// scripted scene panel is open and the price is positive.
    /// </summary>
    public void SellItem(Item item, float multiplier = 1f)
    {
        if (mGuildInventoryItems.Contains(item))
        {
            float pos = item.GetCost(true) * multiplier;
            RemoveItemFromGuildInventory(item, true);
            Instance.ModifyGold(Utility.RoundToInt(pos), GoldOriginType.SoldItems);

            if (QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() != null)
            {
                if (pos > 0)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.Coins);
                }
            }
        }
    }

    /// <summary>
    /// Defaults to the current city, which GetCurrentCity fills with the closest one when none is
    /// set.
    /// </summary>
    public List<RegionalWorldEvent> GetCurrentRegionalWorldEvents(CityDetails city = null)
    {
        if (city == null)
        {
            city = GetCurrentCity();
        }
        return WorldInfo.Instance.GetActiveRegionalEvents(city.UniqueId);
    }

    public float GetTotalValueModifierFromRegionalEventEffect(CityDetails city, WorldEventEffectsEnum effect)
    {
        return city.GetTotalValueModifierFromRegionalEventEffect(effect);
    }

    /// <summary>
    /// Collects the mission types of every active regional event, each type once, in first-seen
    /// order.
    /// </summary>
    public List<WorldEventsMissionsGeneratedEnum> GetEventRelatedMissionsToRegion(CityDetails city = null)
    {
        List<WorldEventsMissionsGeneratedEnum> relatedMissions = new List<WorldEventsMissionsGeneratedEnum>();

        List<RegionalWorldEvent> currentEvents = GetCurrentRegionalWorldEvents(city);
        foreach (var currentEvent in currentEvents)
        {
            foreach (var missionType in currentEvent.EventData.GeneratedMissionTypes)
            {
                if (relatedMissions.Contains(missionType) == false)
                {
                    relatedMissions.Add(missionType);
                }
            }
        }

        return relatedMissions;
    }

    /// <summary>
    /// True as soon as any active event in the current region carries the effect.
    /// </summary>
    public bool GetHasEventEffect(WorldEventEffectsEnum effect)
    {
        List<RegionalWorldEvent> currentEvents = GetCurrentRegionalWorldEvents();
        for (int i = 0; i < currentEvents.Count; i++)
        {
            for (int j = 0; j < currentEvents[i].EventData.Effects.Count; j++)
            {
                if (currentEvents[i].EventData.Effects[j].EffectId == effect)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first event in the region's list that carries the effect, or null.
    /// </summary>
    public RegionalWorldEvent GetFirstEventWithEffect(WorldEventEffectsEnum effect)
    {
        List<RegionalWorldEvent> currentEvents = GetCurrentRegionalWorldEvents();
        for (int i = 0; i < currentEvents.Count; i++)
        {
            for (int j = 0; j < currentEvents[i].EventData.Effects.Count; j++)
            {
                if (currentEvents[i].EventData.Effects[j].EffectId == effect)
                {
                    return currentEvents[i];
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Multiplies together the values of every matching effect across events, starting from 1:
    /// effects of 1.2 and 0.5 give 0.6, and no match gives 1.
    /// </summary>
    public float GetValueMultipliedTogetherModifierFromRegionalEventEffect(WorldEventEffectsEnum effect)
    {
        List<RegionalWorldEvent> currentEvents = GetCurrentRegionalWorldEvents();

        float returnValue = 1f;

        for (int i = 0; i < currentEvents.Count; i++)
        {
            for (int j = 0; j < currentEvents[i].EventData.Effects.Count; j++)
            {
                if (currentEvents[i].EventData.Effects[j].EffectId == effect)
                {
                    // order of PEMDAS is what I want here and not having Mathf.Abs some event which might makes things cheaper might end up causing something to cost less as I would have to implement some big property which states how to 
                    returnValue = returnValue * currentEvents[i].EventData.Effects[j].Value;
                }
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Add item to our guild inventory most of the time
    /// But sometimes if we are in a dungeon add it to the party inventory
    /// </summary>
    /// <param name="item"></param>
    public void AddItemToGuildInventory(Item item)
    {
        AddItemToGuildInventory(item, false, false);
    }
    /// <summary>
    /// Same as AddItemToGuildInventory, but marks the item as new; that flag is passed along only
    /// on the party-inventory path.
    /// </summary>
    public void AddNewItemToGuildInventory(Item item)
    {
        AddItemToGuildInventory(item, false, true);
    }

    /// <summary>
    /// Allowed only on the world map, and then only with the jobRetraining1 perk or while in a
    /// city.
    /// </summary>
    public bool CanWeTrainInJobs()
    {
        return GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP && (Upgrades.HasPerkById("jobRetraining1") || CityViewerController.Instance.IsInCity);
    }

    /// <summary>
    /// Adds to the party inventory in a dungeon or while the mission gear screen is up, unless
    /// forced to the guild store. Consumables are refused by the guild store and only logged. The
    /// item counts toward a matching bounty before it is stored.
    /// </summary>
    public void AddItemToGuildInventory(Item item, bool forceToGuildInv, bool isNew = false)
    {
        if (item != null)
        {
            // While a save is loading, a Unique item already in the store is dropped. Otherwise it
            // is replaced by a fresh asset copy that carries the saved stack id and, for
            // equipment, the saved enchantments.
            if (item.rarity == RarityTier.Unique && SaveLoadManager.Instance.IsCurrentlyLoadingFile)
            {
                // are we currently loading and is this unique item only viewing this unique item  if not then  we cant pick it up!           
                if (mGuildInventoryItems.Find(d => d.uniqueID == item.uniqueID) != null)
                {
                    return;
                }
                // uniuqe item we need to copy data from assets!!!
                Item j = DynamicDataManager.Instance.LootManager.GetCopyOfItem(item.uniqueID);
                j.generatedUniqueId = item.generatedUniqueId;

                if (item is Equipment)
                {
                    Equipment equipItem = item as Equipment;
                    (j as Equipment).Enchantments = new List<EnchantmentItemEffectsData>(equipItem.Enchantments);
                }

                item = j;
            }

            Boot.Log("Item obtained = " + item.rarity + " | " + item.DisplayName);            

            // Only the first unfinished bounty wanting this template gains the whole stack count.
            // Completion is checked right away only on the world map or in a city.
            for (int i = 0; i < ActiveBounties.Count; i++)
            {
                if (ActiveBounties[i].IsBountyFinished == false)
                {
                    if (ActiveBounties[i].Bounty.BountyItem == item.uniqueID)
                    {
                        ActiveBounties[i].AddProgress(item.itenCount);
                        Debug.Log("TODO : Show bounty progress updated somewhere. [Bounty progress: " + ActiveBounties[i].CurProgress + " / " + ActiveBounties[i].ProgressGoal + "]");
                        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP || CityViewerController.Instance.IsInCity)
                        {
                            Instance.CheckForBountiesComplete();
                        }
                        break;
                    }
                }
            }

            if ((GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON || MissionGearSelectScreen.IsUp) && forceToGuildInv == false)
            {
                Debug.Log("+Adding " + item.DisplayName + " to PARTY inventory");
                // were in a dungeon add to inventory of party
                PartyManager.Instance.AddItemToInventory(item, isNew);
            }
            else if (item is ConsumableEquipment)
            {
                Debug.LogError("Tried to add a consumable to our guild inv which we shouldnt be able to do! " + item.DisplayName);
            }
            else
            {
                Debug.Log("+Adding " + item.DisplayName + " to GUILD inventory");
                // Outside a load, stackable items top up the first existing stack with room. With
                // maxStack 10, an existing stack of 8 and 5 incoming give a full 10 plus a new
                // stack of 3. Leftover never goes into a second existing stack, and a new stack is
                // capped at maxStack. During a load, stacks are kept as saved.
                if (item.maxStack > 1 && !SaveLoadManager.Instance.IsCurrentlyLoadingFile)
                {
                    var itemOccurrences = mGuildInventoryItems.FindAll(i => i.uniqueID == item.uniqueID);
                    bool addedIntoSlot = false;
                    for (int i = 0; i < itemOccurrences.Count; i++)
                    {
                        if (itemOccurrences[i].itenCount < item.maxStack)
                        {
                            addedIntoSlot = true;
                            // space in one instance of an occurence
                            itemOccurrences[i].itenCount += item.itenCount;
                            if (itemOccurrences[i].itenCount > itemOccurrences[i].maxStack)
                            {
                                int extras = itemOccurrences[i].itenCount - itemOccurrences[i].maxStack;
                                itemOccurrences[i].itenCount = itemOccurrences[i].maxStack;

                                // something left over?
                                if (extras > 0)
                                {
                                    // reset back to 0 and find another instance it all
                                    item.itenCount = extras;
                                    addedIntoSlot = false;
                                    i = 0;
                                }
                            }
                            break;
                        }
                    }

                    // we need bigger stacks
                    if (!addedIntoSlot)
                    {
                        item.itenCount = Mathf.Min(item.itenCount, item.maxStack);
                        mGuildInventoryItems.Add(item);
                    }

                }
                else
                {
                    // Non-stackables, and every item during a load, are capped at maxStack. They
                    // are added only when neither the same object nor a stack with the same
                    // generatedUniqueId is already present.
                    item.itenCount = Mathf.Min(item.itenCount, item.maxStack);
                    if ((!mGuildInventoryItems.Contains(item)) && (mGuildInventoryItems.Find(d => d.generatedUniqueId.Value == item.generatedUniqueId.Value) == null))
                        mGuildInventoryItems.Add(item);
                }
            }
        }

        // Achievement checks run on every call, even for a null item.
        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_LEGENDARY);
        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_5_LEGENDARY);
    }

    /// <summary>
    /// Null when no month has closed yet.
    /// </summary>
    public GuildMonthlyReportData GetLatestMonthlyReport()
    {
        if (MonthlyReports.Count == 0)
            return null;

        return MonthlyReports[MonthlyReports.Count - 1];
    }

    /// <summary>
    /// Runs once per month over non-retired members. It ticks contracts, pays the salaries that
    /// fall due and sorts members into expired, unaffordable and zero-loyalty lists for
    /// DoContractNegotiations, then closes the monthly ledger.
    /// </summary>
    public void AdvanceMonth()
	{
		// subtract contract month

		List<BaseClass> cannotAfford = new List<BaseClass>();
		List<BaseClass> expiredContracts = new List<BaseClass>();
        List<BaseClass> charactersWithZeroLoyalty = new List<BaseClass>();
		foreach (BaseClass rosterMember in GetRoster(false))
		{
			// Members resting at the infirmary do not use up contract time that month.
			if (rosterMember.RestingAtInfirmaryDetails == null) 
			{
				rosterMember.Contract.RemainingContractTime--;
			}

			if (rosterMember.Contract.RemainingContractTime == 0)
			{
				// contract expired message appears.!
				expiredContracts.Add(rosterMember);
			}

			// time to pay time!
			if (rosterMember.Contract.RemainingContractTime % 4 == 0)
			{
                // Salary falls due whenever the remaining time is a multiple of 4, including 0. A
                // member going 5, 4 … 0 is paid at 4 and again at 0, the month the contract
                // expires. Pay is skipped entirely, not paid in part, when company coin is short.
                if (Instance.Gold - rosterMember.Contract.YearlySalaryAfterPerks < 0)
				{
					//cant afford it!
					cannotAfford.Add(rosterMember);
				}
				else
				{
					ModifyGold(-rosterMember.Contract.YearlySalaryAfterPerks, GoldOriginType.SalaryCosts);
				}

				// 0 loyalty, characters leaves at first chance
				if (rosterMember.Loyalty == 0)
				{
					// Checked only on pay months. A zero-loyalty member is taken off the expired
					// and unaffordable lists so they are handled once, by leaving; if they could
					// be paid, the salary was already taken above.
					charactersWithZeroLoyalty.Add(rosterMember);
                    expiredContracts.Remove(rosterMember);
                    cannotAfford.Remove(rosterMember);                       
                }
			}

            // Runs once per roster member, inside the loop.
            DoTheHaveWeFailedTheCampaignCheck();
		}

        // A debug fast-forward is switched off as soon as any contract needs the player's
        // attention.
        if(WorldInfo.IS_DEBUG_SIMMING)
        {
            if (expiredContracts.Count > 0 || cannotAfford.Count > 0)
            {
                WorldInfo.IS_DEBUG_SIMMING = false;
            }
        }
        
        // The report is generated and appended before CurrentMonthlyData is replaced, and the new
        // ledger starts the next month from zero.
        MonthlyReports.Add(GuildMonthlyReport.GenerateMonthlyReport());

        CurrentMonthlyData = new GuildMonthlyReportData();

		// Negotiations run as a coroutine so they can wait for scene changes and scripted events.
		StartCoroutine(DoContractNegotiations(expiredContracts, cannotAfford, charactersWithZeroLoyalty));
	}

	/// <summary>
	/// Pauses the simulation when anything needs handling and waits for scene changes and scripted
	/// events to finish. It then removes zero-loyalty members on bad terms and shows one
	/// negotiation screen at a time, first for unaffordable members and then for expired contracts,
	/// waiting for each screen to be destroyed.
	/// </summary>
	IEnumerator DoContractNegotiations(List<BaseClass> expiredContracts, List<BaseClass> cannotAfford, List<BaseClass> charactersWithZeroLoyalty)
	{
        if(expiredContracts.Count > 0 || cannotAfford.Count > 0 || charactersWithZeroLoyalty.Count > 0)
        {
            WorldInfo.Instance.StopSim();                                         
        }

        while (GameSceneManager.Instance.IsChangingScenes)
        {
            yield return null;
        }

        while (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent)
        {
            yield return null;
        }

        if (charactersWithZeroLoyalty.Count > 0)
        {
            for (int i = 0; i < charactersWithZeroLoyalty.Count; i++)
            {
                charactersWithZeroLoyalty[i].LeaveGuild(RetiredState.LEFT_GUILD_BAD_TERMS);
            }

            ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_LEAVE_LOW_REP);
        }

        yield return null;

        // Also waits out the scourge-attack camera animation before any screen opens.
        while (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent || WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera)
        {
            yield return null;
        }

        for (int i = 0; i < cannotAfford.Count; i++)
        {
            // Each screen is loaded fresh from the asset path and parented under the object tagged
            // UiBottom.
            GameObject go = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Screens/ContractNegotiationsScreen.prefab", BundleEnum.Prefabs) as GameObject, GameObject.FindGameObjectWithTag("UiBottom").transform);
            ContractNegotiationsScreen script = go.GetComponent<ContractNegotiationsScreen>();
            script.InitAsCantAfford();
            script.SetCharacter(cannotAfford[i]);

            // Written for each unaffordable member, so the value ends as today.
            LastLatePayment = WorldInfo.Instance.CurrentDaySinceStartOfTime;

            // The screen is hidden while the scourge-attack camera animates and shown again
            // afterwards; the loop ends when the screen object is destroyed.
            while (go != null)
            {
                if(WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera)
                {
                    go.SetActive(false);
                }
                else
                {
                    go.SetActive(true);
                }
                yield return null;
            }
        }

        for (int i = 0; i < expiredContracts.Count; i++)
        {
            // Members who already left or retired in the meantime get no renewal screen.
            if (expiredContracts[i].RetiredState == RetiredState.NONE)
            {
                GameObject go = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Screens/ContractNegotiationsScreen.prefab", BundleEnum.Prefabs) as GameObject, GameObject.FindGameObjectWithTag("UiBottom").transform);
                go.GetComponent<ContractNegotiationsScreen>().SetCharacter(expiredContracts[i]);

                while (go != null)
                {
                    if (WorldInfo.Instance.WorldMap._animatingScourgeAttackCamera)
                    {
                        go.SetActive(false);
                    }
                    else
                    {
                        go.SetActive(true);
                    }
                    yield return null;
                }
            }
        }

        // Travel resumes only if the simulation is still stopped.
        if (!WorldInfo.Instance.IsSimRunning)
        {
            WorldInfo.Instance.ResumeTravel();
        }
    }

    // returns the average profits of all recorded months
    public float GetAverageProfits()
    {
        return GetAverageProfits(MonthlyReports.Count);
    }

    /// <summary>
    /// Walks back from the newest report and stops once numMonths have been counted: with 5 reports
    /// and numMonths 3, the newest 3 are averaged. With no reports it returns 0, and a numMonths of
    /// 0 or less still counts the newest month.
    /// </summary>
    public float GetAverageProfits(int numMonths)
    {
        float avgProfits = 0;
        int monthsCounted = 0;
        for (int i = MonthlyReports.Count - 1; i >= 0; i--)
        {
            GuildMonthlyReportData data = MonthlyReports[i];
            avgProfits += data.Profit;
            monthsCounted++;

            if (MonthlyReports.Count - i >= numMonths)
            {
                break;
            }
        }
        // sum / num
        if (monthsCounted > 0)
        {
            avgProfits /= monthsCounted;
        }

        return avgProfits;
    }

    public enum QuestSuggestionCriteria
    {
        GOLD, XP
    }

    // of the available quests find the one that offers the best gold or xp to the party
    public CachedQuest GetSuggestedQuest(QuestSuggestionCriteria criteria)
    {
        // Returns the active quest with the largest gold or XP reward, keeping the earlier quest
        // on ties; returns null when no quest is active.
        if (mActiveQuests.Count == 0)
            return null;

        int index = 0;
        for (int i = 1; i < mActiveQuests.Count; i++)
        {
            switch (criteria)
            {
                case QuestSuggestionCriteria.GOLD:
                    if (mActiveQuests[i].Rewards.goldReward > mActiveQuests[index].Rewards.goldReward)
                    {
                        index = i;
                    }
                    break;
                case QuestSuggestionCriteria.XP:
                    if (mActiveQuests[i].Rewards.xpReward > mActiveQuests[index].Rewards.xpReward)
                    {
                        index = i;
                    }
                    break;
            }
        }

        return mActiveQuests[index];
    }

    /// <summary>
    /// Non-retired members whose loyalty is below 15.
    /// </summary>
    public List<BaseClass> GetUnitsLowOnLoyalty()
    {
        List<BaseClass> retVal = new List<BaseClass>();

        foreach (BaseClass member in GetRoster(false))
        {
            if (member.Loyalty < 15)
            {
                retVal.Add(member);
            }
        }

        return retVal;
    }

    /// <summary>
    /// Clears all injuries on each returning member, then posts one notification that names a
    /// single member or lists several on separate lines.
    /// </summary>
    void CharacterRejoinGuildFromInfirmary(List<BaseClass> characters)
    {
        foreach (BaseClass c in characters)
        {
            c.RemoveAllInjuries();
        }

        string textToDisplay = "";

        if (characters.Count == 1)
        {
            textToDisplay = characters[0].CharacterInfo.FirstLastName + " has rejoined the company after recovering from " + characters[0].CharacterInfo.pronounPossessive + " injuries.";
        }
        else
        {
            textToDisplay = "The following character's injuries have healed and have returned to active duty.\n\n";
            for (int i = 0; i < characters.Count; i++)
            {
                textToDisplay += characters[i].CharacterInfo.FirstLastName;
                if(i < characters.Count - 1)
                {
                    textToDisplay += "\n";
                }
            }
        }

        NotificationManager.Instance.AddNotification(new NotificationEvent(NotificationType.GuildEvent, WorldInfo.Instance.CurrentDaySinceStartOfTime, textToDisplay));
    }

    // returns the total amount of scrap
    public int GetTotalScrap()
    {
        // Sums units across every guild stack whose template id is tioScrap.
        int scrap = 0;
        IList<Item> all = GuildInventoryItems;
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].uniqueID == "tioScrap")
            {
                scrap += all[i].itenCount;
            }
        }

        return scrap;
    }

    // removes an amount of scrap
    public void RemoveScrap(int scrap)
    {
        // Drains scrap stacks in store order: stacks of 4 and 10 with 6 requested become 0 and 8.
        // Emptied stacks are removed afterwards, since removing them mid-loop would shift the list
        // being walked.
        List<Item> itemsToRemove = new List<Item>();
        IList<Item> all = GuildInventoryItems;
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].uniqueID == "tioScrap")
            {
                if (scrap <= 0)
                {
                    break;
                }

                if (all[i].itenCount - scrap >= 0)
                {
                    all[i].itenCount -= scrap;

                    if (all[i].itenCount == 0)
                    {
                        itemsToRemove.Add(all[i]);
                    }
                    break;
                }
                else 
                {
                    scrap -= all[i].itenCount;
                    all[i].itenCount = 0;
                    itemsToRemove.Add(all[i]);
                }
            }
        }

        // Outside a dungeon, a drained stack already at 0 is taken below zero by the unit removal,
        // which drops the whole stack.
        for (int i = 0; i < itemsToRemove.Count; i++)
        {
            RemoveItemFromGuildInventory(itemsToRemove[i]);
        }
    }

    // repair equipment and remove scrap from stash
    public void OnRepairGearWithScrap(bool equippedOnly = true)
    {
        // Prices repairs for gear equipped across the roster, or for the whole guild store,
        // leaving out Unique items. It asks for confirmation, and on yes it repairs every piece it
        // could afford and takes the scrap.
        int scrapTotalToUse = 0;
        int scrap = GetTotalScrap();
        List<Item> gearToSearch = new List<Item>();

        if (equippedOnly)
        {
            foreach (BaseClass everyBodyCanFixIt in Instance.GetRoster())
            {
                gearToSearch.AddRange(everyBodyCanFixIt.Gear.GetEquippedItems());
            }
        }
        else
        {
            gearToSearch = new List<Item>(Instance.GuildInventoryItems.ToList());
        }

        List<Equipment> gearToRepair = new List<Equipment>();
        bool hasEnough = true;
        for (int i = 0; i < gearToSearch.Count; i++)
        {
            if (gearToSearch[i] is Equipment)
            {
                Equipment e = gearToSearch[i] as Equipment;
                if (e.rarity != RarityTier.Unique)
                {
                    // Scrap scales with missing durability, with a minimum of 1: RepairScrapCount
                    // 10 at 70% durability costs 3, and at 99% it costs 1.
                    if (e.Durability.DurabilityPercent < 1f)
                    {
                        // repair it!

                        // we want minimum of 1 scrap to repair and at maximum 10% of where the scrap represent the difference between it's full durability as a perecentage
                        int scrapRequired = Mathf.Max(1, Mathf.RoundToInt(e.RepairScrapCount * (1f - e.Durability.DurabilityPercent)));
                        // Pieces are accepted greedily in list order. A piece too expensive for
                        // the scrap left is skipped and marks the repair as partial, but cheaper
                        // pieces later in the list can still fit.
                        if ((scrapRequired + scrapTotalToUse) <= scrap)
                        {
                            scrapTotalToUse += scrapRequired;
                            gearToRepair.Add(e);
                        }
                        else
                        {
                            // no more scrap so we dont have enough
                            hasEnough = false;
                        }
                    }
                }
            }

        }
        
        // When nothing was both damaged and affordable, an information popup ends the flow.
        if(gearToRepair.Count == 0)
        {
            var popNotEnough = PopupManager.Instance.SpawnGenPop("Repair Gear", "You don't have any gear that can be repaired with scrap at this time.");
            popNotEnough.AddOkButton();
            popNotEnough.Show();
            return;
        }

        string msg = "";

        if (equippedOnly)
        {
            if (hasEnough)
            {
                msg = "Repair all equipped gear with " + scrapTotalToUse + " scrap?";
            }
            else
            {
                msg = "You don't have enough Scrap to repair all of your equipped gear. Would you like to repair some of your gear with your " + scrapTotalToUse + " scrap.";
            }
        }
        else
        {
            if (hasEnough)
            {
                msg = "Repair all gear with " + scrapTotalToUse + " scrap?";
            }
            else
            {
                msg = "You don't have enough Scrap to repair all of your gear. Would you like to repair some of your gear with your " + scrapTotalToUse + " scrap.";
            }
        }


        var pop = PopupManager.Instance.SpawnGenPop("Repair Gear", msg);
        // The confirmed action repairs the chosen pieces, then removes exactly the scrap priced
        // above.
        pop.AddYesButton(delegate { 
            FModSounds.Instance.PlayOneShot(FModEvents.RepairItem);
            foreach (Equipment item in gearToRepair)
            {                
                item.RepairItem();
            }
            RemoveScrap(scrapTotalToUse);

            pop.Shutdown(); });
        pop.AddCancelButton();
        pop.Show();
    }

    /// <summary>
    /// Daily tick: charges upkeep, may fire a company moment and expires recent deaths. It advances
    /// each member and collects those healed from infirmary treatment, advances quests and
    /// bounties, then raises EncounterCheck and rolls for an overworld encounter.
    /// </summary>
    public void AdvanceDay()
    {
        // at the start of each day subtract gold for each contracted character
        // every 3 characters in your roster subtract 1 gold a day upkeep cost
        ModifyGold(-GetDailyUpkeepCost(), GoldOriginType.DailyUpkeep);

        // Skipped during scene changes. When it fires, the next moment is set 60 to 119 days
        // ahead, since Random.Range with ints excludes the upper bound.
        if (WorldInfo.Instance.CurrentDaySinceStartOfTime >= NextCompanyMomentDay && !GameSceneManager.Instance.IsChangingScenes)
        {
            ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_COMPANY_MOMENT);
            NextCompanyMomentDay = WorldInfo.Instance.CurrentDaySinceStartOfTime + UnityEngine.Random.Range(60, 120);
        }

        // Deaths older than 15 days leave the list, and i steps back after each removal so the
        // shifted entry is checked.
        for (int i = 0; i < mRecentlyMurdered.Count; i++)
        {
            if (WorldInfo.Instance.CurrentDaySinceStartOfTime - mRecentlyMurdered[i].DeathDay > 15)
            {
                mRecentlyMurdered.RemoveAt(i--);
                continue;
            }
        }

		List<BaseClass> healedMembers = new List<BaseClass>();

        for (int i = 0; i < mRoster.Count; i++)
        {
            BaseClass c = mRoster[i];
            // Records whether an injury was under treatment before the member's day advances, so
            // the day treatment finishes can be detected.
            BodyPartInjuryTier injury = c.GetInjuries().FirstOrDefault(d => d.Status == InjuryStatus.IS_BEING_TREATED);
            bool wasBeingTreatedAtFiftyPercent = injury != null;
            // A true result steps i back and skips the rest, treating the entry as gone from
            // mRoster.
            if (c.AdvanceDay())
            {
                i--;
                continue;
            }

			// A member who was under treatment before and has no treated injury now counts as
			// healed and is taken out of the infirmary.
			if (wasBeingTreatedAtFiftyPercent)
            {
				injury = c.GetInjuries().FirstOrDefault(d => d.Status == InjuryStatus.IS_BEING_TREATED);
				if (injury == null)
				{
					healedMembers.Add(c);

                    if (c.RestingAtInfirmaryDetails != null)
                    {
                        c.RestingAtInfirmaryDetails.RemovePatient(c);
                    }
                }
            }
        }
        
        // Fatigue ends for each healed member before the single rejoin notification is posted.
        if (healedMembers.Count > 0)
        {
            foreach(BaseClass hm in healedMembers)
            {
                hm.OnFatigueEnded();
            }            
            
			CharacterRejoinGuildFromInfirmary(healedMembers);
		}

        // A quest whose timer runs out is failed by node name, and i is stepped back, treating
        // that quest as gone from the active list.
        for (int i = 0; i < mActiveQuests.Count; i++)
        {
            // we return true to auto fail
            if (mActiveQuests[i].AdvanceDay())
            {
                // timer ran out on this quest, auto fail it.
                QuestAndDialogueLoader.Instance.FailQuest(mActiveQuests[i--].Quest.NodeName);
            }
        }

        // Expired bounties move to the finished list.
        for (int i = 0; i < mActiveBounties.Count; i++)
        {
            if (mActiveBounties[i].AdvanceDay())
            {
                mFinishedBounties.Add(mActiveBounties[i]);
                mActiveBounties.RemoveAt(i--);
            }
        }

        // Only the first hostile mission type found adds its 0.5, so a region with several hostile
        // types still adds 0.5 just once per day.
        bool breakIt = false;
        for (int i = 0; i < CachedMissionsRelationToRegion.Count; i++)
        {
            switch (CachedMissionsRelationToRegion[i])
            {
                case WorldEventsMissionsGeneratedEnum.Blighted:

                    break;
                case WorldEventsMissionsGeneratedEnum.PlagueRelated:

					break;
                case WorldEventsMissionsGeneratedEnum.Sickness:

                    break;
                case WorldEventsMissionsGeneratedEnum.FamineRelated:

                    break;
                case WorldEventsMissionsGeneratedEnum.SafeguardingShipments:

                    break;
                case WorldEventsMissionsGeneratedEnum.Smuggling:

                    break;

                // as these grow/lessen will influence how much encounter check everyday adjusts by 
                case WorldEventsMissionsGeneratedEnum.Voidspawn:
                case WorldEventsMissionsGeneratedEnum.Undead:
                case WorldEventsMissionsGeneratedEnum.Bandits:
                case WorldEventsMissionsGeneratedEnum.EncroachingWildlife:
                case WorldEventsMissionsGeneratedEnum.PatrollingForBandits:
                case WorldEventsMissionsGeneratedEnum.PatrollingForAttackers:
                case WorldEventsMissionsGeneratedEnum.War:
                case WorldEventsMissionsGeneratedEnum.SkirmishEncounters:
                case WorldEventsMissionsGeneratedEnum.PatrolEncounters:
                case WorldEventsMissionsGeneratedEnum.BanditsSearchingForMedicine:
                case WorldEventsMissionsGeneratedEnum.BanditsSearchingForFood:
                case WorldEventsMissionsGeneratedEnum.WildlifeEncounters:

                    breakIt = true;
                    EncounterCheck += 0.5f;
					break;

                default:
                    if (CachedMissionsRelationToRegion[i] == WorldEventsMissionsGeneratedEnum.PatrolCity || CachedMissionsRelationToRegion[i] == WorldEventsMissionsGeneratedEnum.PatrolCity)
                    {
                        breakIt = true;
						EncounterCheck += 0.5f;
					}
					break;
            }

            if (breakIt)
                break;
        }

        // Base daily increase, applied on every call.
        EncounterCheck += 0.5f;
        Debug.Log("EncounterCheck = " + EncounterCheck);
        // The roll is an integer from 55 to 99, so nothing can trigger until EncounterCheck
        // reaches 55: about 110 days at the base rate, or 55 in a hostile region. At 60, six of
        // the 45 possible rolls succeed.
        if (UnityEngine.Random.Range(55, 100) <= EncounterCheck)
        {
            // The reset happens whenever the roll succeeds, even when the distance check below
            // suppresses the encounter.
            EncounterCheck = 0f;

            Debug.Log("Overworld encounter!");
            float distance = 0;
            CityStageObject CityClosest = RealmSimManager.Instance.GetClosestCityWithDistance(GuildWorldMapLocation, out distance).stageObject;

            // Encounters happen only more than 180 units from the nearest city. LastWorldMapNode
            // falls back to that city when its getter finds no node.
            if (distance > 180)
            {
				if (LastWorldMapNode == null)
				{
					LastWorldMapNode = CityClosest;
				}

				ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ENCOUNTER_ON_WORLD_MAP);
			}
		}
    }

    /// <summary>
    /// Pending quests first, then active ones, both filtered by giver location.
    /// </summary>
    public List<CachedQuest> GetQuestsByLoc(QuestGiverLoc loc)
    {
        List<CachedQuest> quests = new List<CachedQuest>();
        foreach (CachedQuest q in mPendingQuests)
        {
            if (q.Quest.QuestGiverLocation == loc)
            {
                quests.Add(q);
            }
        }

        foreach (CachedQuest q in mActiveQuests)
        {
            if (q.Quest.QuestGiverLocation == loc)
            {
                quests.Add(q);
            }
        }

        return quests;
    }

    /// <summary>
    /// Zero without a battlemaster.
    /// </summary>
    public int ExtraPossibleRecruits
    {
        get
        {
            if (GuildCouncil.Battlemaster == null)
                return 0;

            return GuildCouncil.Battlemaster.ExtraRecruitsInCities;
        }
    }

	/// <summary>
	/// When the bounty has an item, takes GoalAmount units of it one at a time by template id. It
	/// then records the finish day, moves the bounty to the finished list and pays a flat 100 as
	/// MissionReward, which ownership shares still reduce.
	/// </summary>
	public void TurnInBounty(CachedBounty bounty)
	{
		if (mActiveBounties.Contains(bounty))
		{
            if(bounty.Bounty.BountyItem != "")
            {
                for (int i = 0; i < bounty.Bounty.GoalAmount; i++)
                {
                    RemoveItemFromGuildInventory(bounty.Bounty.BountyItem, false, false);
                }
            }            

            bounty.Bounty.LastDateFinished = WorldInfo.Instance.CurrentDaySinceStartOfTime;
            mFinishedBounties.Add(bounty);
			mActiveBounties.Remove(bounty);
			ModifyGold(100, GoldOriginType.MissionReward);
		}
		else
		{
			Debug.LogWarning("Tried to remove bounty but it isn't an active bounty at the moment");
		}
	}

    public void CheckForBountiesComplete()
    {
        StartCoroutine(_checkForBountiesComplete());
    }

    /// <summary>
    /// Snapshots the finished bounties first. For each one it shows an advisor message and turns
    /// the bounty in only after the message object is destroyed, one bounty at a time.
    /// </summary>
    IEnumerator _checkForBountiesComplete()
    {
        List<CachedBounty> finishedBounties = new List<CachedBounty>();

		for (int i = 0; i < ActiveBounties.Count; i++)
		{
            CachedBounty cb = ActiveBounties[i];
			if (cb.IsBountyFinished)
			{
                finishedBounties.Add(cb);
			}
		}

        if(finishedBounties.Count > 0)
        {
            for (int i = 0; i < finishedBounties.Count; i++)
            {
                GameObject go = AdvisorMessage.CreateAdvisorMessage(I2.Loc.LocalizationManager.GetTranslation("tio_BountyCompleteHeader")
                    , finishedBounties[i].Description, finishedBounties[i].Bounty.BountyCompletionText,
                    I2.Loc.LocalizationManager.GetTranslation("tio_advisorConfirmationButton"));

                while (go != null)
                {
                    yield return null;
                }


                Instance.TurnInBounty(finishedBounties[i]);
            }
        }
    }

    public int GetTotalSpentOnItems()
    {
        int spent = 0;
        for (int i = 0; i < MonthlyReports.Count; i++)
        {
            spent += MonthlyReports[i].GoldSpentOnItems;
        }

        return spent;
    }
    public int GetTotalSellingItems()
    {
        int sale = 0;
        for (int i = 0; i < MonthlyReports.Count; i++)
        {
            sale += MonthlyReports[i].SoldItemsGold;
        }

        return sale;
    }

    public int GetTotalMissionFails()
    {
		return DefeatedInCombatTotal;
	}

    /// <summary>
    /// Sums the first five difficulty buckets over all closed months into a comma-separated string
    /// such as 3,1,0,0,0; each report must hold at least five buckets.
    /// </summary>
    public string GetTotalQuestsAtDifficultyLevels()
    {
        List<int> totals = new List<int>() { 0, 0, 0, 0, 0};
        for (int i = 0; i < MonthlyReports.Count; i++)
        {
            for (int j = 0; j < totals.Count; j++)
            {
                totals[j] += MonthlyReports[i].QuestsCompletedAtDifficulty[j];
            }
        }

        string result = "";

        for (int i = 0; i < totals.Count; i++)
        {
            if (i != 0)
            {
                result += ",";
            }

            result += totals[i];
        }

        return result;
    }
    // turns in a quest, executes Func once we have gotten the users confirmation
    // (even if there is a delay as we have some outros on some quests) 
    public void TurnInQuest(CachedQuest quest, FunctionDelegate func, bool forceSkipEndOfQuestScreen = false, bool forceSkipTurnInEvent = false)
    {
        // Quests that are not active are only warned about. An active quest is closed, gains
        // reputation on success, is recorded in the monthly stats, moves to the finished list and
        // starts the results coroutine, so func runs later, once results are dismissed or skipped.
        Boot.Log("Turn In Quest");
        if (quest != null && mActiveQuests.Contains(quest))
        {
            Boot.Log("Quest Turned Info :: " + quest.Quest.NodeName);
            // A skipresults tag in the metadata, in any letter case, forces the results screen to
            // be skipped.
            if(quest.Quest.MetaData.ToLowerInvariant().Contains("skipresults"))
            {
                forceSkipEndOfQuestScreen = true;
            }

            WorldInfo.Instance.WorldMap.SetDungeonInactive(quest.Quest.NodeName);
            // One unit of the quest item is taken, by template id.
            if (quest.Quest.QuestItem != "")
            {
                RemoveItemFromGuildInventory(quest.Quest.QuestItem, false, false);
            }

            QuestEngine.Instance.UpdateQuestState(quest, QuestState.CLOSED);

            if (quest.CityAssociatedWithQuest != null)
            {
                // we gained rep with our completing this quest
                if (!quest.DidWeFailQuest)
                {
                    // Each reputation gain is 5 scaled by the emissary bonus, so a 0.2 bonus gives
                    // 6. A failed quest gains nothing from its city or house.
                    quest.CityAssociatedWithQuest.CitizenReputationOfGuild.ModifyReputation(5f * (1 + GuildCouncil.Emissary.FactionRepGainBonus));
                    
                    //This is about a bit more than relations
                    EventManager.Instance.TriggerCityRepModiedEvent(quest.CityAssociatedWithQuest);
                }
            }
            
            if (quest.HouseAssociatedWithQuest != null)
            {
                // we gained rep with our completing this quest
                if (!quest.DidWeFailQuest)
                {
                    quest.HouseAssociatedWithQuest.GuildReputation.ModifyReputation(5f * (1 + GuildCouncil.Emissary.FactionRepGainBonus));
                }
            }

            // Quest faction associated increases your reputation slightly!
            if (quest.PrimaryFactionAssociated != null)
            {
                WorldFactionDetails otherFactionDetails;
                // This faction gain is applied whenever the faction is known, including when the
                // quest was failed.
                if (DynamicDataManager.Instance.WorldFactions.TryGetValue(quest.PrimaryFactionAssociated, out otherFactionDetails))
                {
                    otherFactionDetails.ReputationWithGuild.ModifyReputation(5f * (1 + GuildCouncil.Emissary.FactionRepGainBonus));
                }
            }

            // Attempted and completed both count up here, whether or not the quest was failed.
            CurrentMonthlyData.TotalAttemptedQuests++;

            CurrentMonthlyData.QuestsCompleted++;
            // Difficulty 1 lands in bucket 0; difficulties outside the list's range are not
            // bucketed.
            if (quest.Difficulty > 0 && quest.Difficulty <= CurrentMonthlyData.QuestsCompletedAtDifficulty.Count)
            {
                CurrentMonthlyData.QuestsCompletedAtDifficulty[quest.Difficulty - 1]++;
            }                

            mFinishedQuests.Add(quest);
            mActiveQuests.Remove(quest);

            _DoQuestAchievementChecks();

            // The coroutine runs over later frames, so the quest-removal event below fires before
            // any results appear.
            StartCoroutine(_showEndOfQuestScreen(quest, func, forceSkipEndOfQuestScreen, forceSkipTurnInEvent));
            EventManager.Instance.TriggerRemoveQuest(quest);

            // On the world map, the MapUi panel is refreshed if it is found.
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
            {
                GameObject go = GameObject.Find("Canvas/MapUi");
                if (go != null)
                {
                    WorldMapCanvasUi ui = go.GetComponent<WorldMapCanvasUi>();
                    ui.UpdateUiInfo();
                }
            }

        }
        else
        {
            Debug.LogWarning("Tried to remove quest but it isn't an active quest at the moment");
        }
    }

    private void _DoQuestAchievementChecks()
    {
        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_PROLOGUE);
        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_CAMPAIGN_STRENGTH);
        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_CAMPAIGN_FINISHED);
        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_CAMPAIGN_SAVE_ANDILON);
        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_SCOURGE_ENDED);
    }

    /// <summary>
    /// Items tagged turnToCoinOnQuestEnd:&lt;node&gt; for this quest are turned into coin at
    /// GetCost(true) and lose one unit each. Only the first such tag on an item is examined.
    /// </summary>
    void _DoEndOfQuestItemCheck(CachedQuest quest)
    {
        // see if any items turn into coin on quest end
        List<Item> lootForCoin = new List<Item>();
        for (int i = 0; i < mGuildInventoryItems.Count; i++)
        {
            foreach (var itemMetaData in mGuildInventoryItems[i].tags)
            {
                if (itemMetaData.Contains("turnToCoinOnQuestEnd"))
                {
                    if (itemMetaData.Split(':')[1] != quest.Quest.NodeName)
                        break;
                    else
                    {
                        lootForCoin.Add(mGuildInventoryItems[i]);
                        break;
                    }
                }
            }
        }

        // loot turned into coin
        foreach (var xChangesY in lootForCoin)
        {
            int coin = xChangesY.GetCost(true);
            Debug.Log("A quest completed causing us to turn an item into coins (most likely a coin pouch) " + coin);
            ModifyGold(coin, GoldOriginType.MiscIncome);
            RemoveItemFromGuildInventory(xChangesY);
        }
    }

    // shows end of screen stats
    IEnumerator _showEndOfQuestScreen(CachedQuest quest, FunctionDelegate func, bool forceSkipEndOfQuestScreen, bool forceSkipTurnInEvent)
    {
        // Blocks input, pushes any scripted scene panel to the top and waits for pauses, scripted
        // events and tutorials. It removes quest-bound temporary allies, then either shows results
        // at once or shows the turn-in scene and defers results until that panel closes.
        Transform blocker = GlobalPrefabs.Instance.CreateUiBlocker(false);

        Boot.Log("_showEndOfQuestScreen = " + QuestAndDialogueLoader.Instance.WaitOnPauseToFinish + ", " + SystemsManager.Instance.StateManager.CurrentGameState);
        var scriptedSceneUi = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();
        if (scriptedSceneUi != null && scriptedSceneUi.TryGetComponent(out ForceToLastSiblingIndex mScript))
        {
            mScript.PushToLastIndex = true;
        }

        while (QuestAndDialogueLoader.Instance.WaitOnPauseToFinish || SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent)
        {
            Boot.Log("WaitOnPauseToFinish " + QuestAndDialogueLoader.Instance.WaitOnPauseToFinish + " | " + SystemsManager.Instance.StateManager.CurrentGameState, true);
            yield return null;
        }

        Boot.Log("_showEndOfQuestScreen check for tutorial");
        // Raised while results are pending; both branches below lower it again.
        QuestAndDialogueLoader.Instance.WaitOnPauseToFinish = true;
        yield return null;
        while (TutorialTooltip.IsShown)
        {
            Boot.Log("! TutorialTooltip.IsShown = " + TutorialTooltip.IsShown, true);
            yield return true;
        }

        // remove any temp npcs for this specific quest
        for (int i = 0; i < TempPartyMembers.Count; i++)
        {
            // Allies tied to this quest, or to no quest at all, are removed.
            if (TempPartyMembers[i].QuestNodeId == quest.Quest.NodeName || TempPartyMembers[i].QuestNodeId == null || TempPartyMembers[i].QuestNodeId == "")
            {
                TempPartyMembers.RemoveAt(i--);
                continue;
            }
        }

        if (blocker != null)
            Destroy(blocker.gameObject);

        string tieEventToRead = forceSkipTurnInEvent ? "" : quest.Quest.TurnInEventNode;
        Debug.Log("_showEndOfQuestScreen | forceSkipTurnInEvent = " + forceSkipTurnInEvent + " | TurnInEvent = " + quest.Quest.TurnInEventNode + " | DidWeFailQuest = " + quest.DidWeFailQuest + " | TurnInEventNodeOnFail = " + quest.Quest.TurnInEventNodeOnFail);
        // Results show directly when a success has no turn-in event (or it was skipped), or when a
        // failure has no failure event; otherwise the matching event plays first.
        if ((tieEventToRead == "" && !quest.DidWeFailQuest) || (quest.DidWeFailQuest && quest.Quest.TurnInEventNodeOnFail == ""))
        {
            _DoEndOfQuestItemCheck(quest);
            ContractCompletedUI co = ShowEndOfQuestScreen(quest, func, forceSkipEndOfQuestScreen);

            while (co != null && co.gameObject != null)
            {
                yield return null;
            }

            QuestAndDialogueLoader.Instance.WaitOnPauseToFinish = false;
        }
        else
        {
            QuestAndDialogueLoader.Instance.WaitOnPauseToFinish = false;
            ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(quest.DidWeFailQuest ? quest.Quest.TurnInEventNodeOnFail : tieEventToRead, quest);

            // A handler left from an earlier quest is detached, so only one results screen can
            // follow this scene.
            if (ScriptedSceneUiClose != null)
            {
                EventManager.Instance.OnScriptedSceneUiPanelClose -= ScriptedSceneUiClose;
            }

            // Captures this quest and its callback; ShowEndOfQuestScreen detaches the handler, so
            // it fires once.
            ScriptedSceneUiClose = () =>
            {
                _DoEndOfQuestItemCheck(quest);

                // RESULTS SCREEN
                ShowEndOfQuestScreen(quest, func, forceSkipEndOfQuestScreen);
            };

            EventManager.Instance.OnScriptedSceneUiPanelClose += ScriptedSceneUiClose;
        }

        if (quest != null)
        {
            // Temporary allies registered for this quest in the dialogue loader are removed on
            // both paths.
            QuestAndDialogueLoader.Instance.RemoveTempAlliesFromThisQuest(quest.Quest.NodeName);
        }
    }

    /// <summary>
    /// Refreshes campaign tiers and detaches any pending close handler. When results are skipped,
    /// it runs func immediately and returns null. Otherwise it instantiates the results screen,
    /// which calls func on close and is returned so callers can wait for it.
    /// </summary>
    public ContractCompletedUI ShowEndOfQuestScreen(CachedQuest quest, FunctionDelegate func, bool forceSkipEndOfQuestScreen)
    {        
        CheckForCampaignProgressTier();

        if (ScriptedSceneUiClose != null)
        {
            EventManager.Instance.OnScriptedSceneUiPanelClose -= ScriptedSceneUiClose;
        }

        if (forceSkipEndOfQuestScreen || quest.Rewards.skipResults)
        {
            if (func != null)
                func();
            return null;
        }

        // Parented under the object named Canvas.
        GameObject screenGo = Instantiate(Loader.Instance.LoadObjectAsset(
            "Prefabs/UI/Dungeon/MissionComplete/MissionCompleteScreen.prefab", BundleEnum.Prefabs) as GameObject
            , GameObject.Find("Canvas").transform);
        ContractCompletedUI screen = screenGo.GetComponent<ContractCompletedUI>();
        screen.OnCloseCallback = func;
        
        screen.SetQuest(quest);
        
        return screen;
    }

    public IList<CachedQuest> GetAllActiveQuests()
    {
        return mActiveQuests.AsReadOnly();
    }
	public IList<CachedQuest> GetAllPendingQuests()
	{
		return mPendingQuests.AsReadOnly();
	}
	public IList<CachedQuest> GetAllFinishedQuests()
    {
        return mFinishedQuests.AsReadOnly();
    }

    /// <summary>
    /// Double quotes become spaces and are trimmed away, so a quoted name such as "Quest.X" finds
    /// Quest.X.
    /// </summary>
    public CachedQuest GetActiveQuestByNodeName(string node)
    {
        node = node.Replace('"', ' ').Trim();
        return mActiveQuests.FirstOrDefault(q => q.Quest.NodeName == node);
    }

    /// <summary>
    /// Sets the region without the music, Dragate or mission-cache handling that
    /// AttemptEntryToRegion does.
    /// </summary>
    public void ForceUpdateCurrentCity(CityDetails city)
    {
        CurrentCity = city;
    }


    // changes the background music
    public void AttemptEntryToRegion(CityDetails city)
    {
        AttemptEntryToRegion(city, false);
    }
    /// <summary>
    /// Does nothing for null or for the current city. Crossing into Dragate from a differently
    /// ruled city, when the entry scene triggers, stops the sim and moves the company back to its
    /// last known good position without changing CurrentCity, so the next attempt checks again.
    /// Otherwise the city becomes current, regional music changes when the kingdom differs and the
    /// cached mission types are rebuilt.
    /// </summary>
    public void AttemptEntryToRegion(CityDetails city, bool forceAllowEntry)
    {
        if (city != CurrentCity && city != null)
        {
            bool triggeredDragateScene = false;
            if (CurrentCity != null && CurrentCity.Ruler.Faction != city.Ruler.Faction && city.kingdom.IdName == "Dragate"
                && ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_ENTER_DRAGATE))
            {
                // we just went to dragate from legal lands
                AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_TRAVEL_TO_DRAGATE);
                WorldInfo.Instance.StopSim();

                triggeredDragateScene = true;

                // moves by to tax docks, not whereever you entered.
                // we entered this city in the first time, enroute to allowing us to enter Dragate
                WorldInfo.Instance.PlayerMapIconTransform.transform.position = LastKnownGoodGuildWorldMapLocation;
                // Shifting the history here makes the restored spot the current position.
                UpdateWorldMapGuildLocation(LastKnownGoodGuildWorldMapLocation);
            }

            if (!triggeredDragateScene)
            {
                // With no previous city, music starts for the new one. oldCity then equals city,
                // so the kingdom check below does not play it a second time.
                if(CurrentCity == null)
                {
                    CurrentCity = city;
                    FModSounds.Instance.PlayRegionalSpecificMusic(false);
                }

                CityDetails oldCity = CurrentCity;

                // consider not setting current city here, slowly update it as the player goes on the world map
                CurrentCity = city;

                // update songs too if needed.
                if (oldCity == null || CurrentCity.kingdom != oldCity.kingdom)
                {
                    FModSounds.Instance.PlayRegionalSpecificMusic(false);
                }

                // Has to follow the assignment above, because GetEventRelatedMissionsToRegion
                // reads the current city.
                CachedMissionsRelationToRegion = GetEventRelatedMissionsToRegion();
            }
        }
    }

    List<string> EconomyAnalytics = new List<string>();

    /// <summary>
    /// Builds a CSV export: a fixed header, then one row per SaveAnalytics call, joined with
    /// newlines and encoded as ASCII, so any non-ASCII character becomes a question mark.
    /// </summary>
    public byte[] GetAnalyticsExport()
    {
        string data = "Current Day,Difficulty,Avg LV,Dead,Coin,Salary Costs,Coin Spent,Coin From Selling,Times Defeated,Skull 1,Skull 2,Skull 3,Skull 4,Skull 5,Hours Played,Roster,Jobs Unlocked\n";
        
        for (int i = 0; i < EconomyAnalytics.Count; i++)
        {
            if (i > 0)
            {
                data += "\n";
            }
            data += EconomyAnalytics[i];
        }

        return System.Text.Encoding.ASCII.GetBytes(data);
    }

	public bool IsJobUnlocked(CharacterJobEnum job)
	{
		return UnlockedJobs.Contains(job);
	}

	/// <summary>
	/// Appends one CSV row matching the export header. Any exception is caught and logged, and
	/// because the row is added in a single call at the end, no partial row is kept.
	/// </summary>
	public void SaveAnalytics()
    {
        // do not log analytic data if any of the included variables are garbage
        try
        {
            IList<BaseClass> roster = GuildManager.Instance.GetRoster(false);

            float avgLevel = 0;
            int totalSalary = 0;
            for (int i = 0; i < roster.Count; i++)
            {
                avgLevel += roster[i].CurrentCharacterLevel;
                totalSalary += roster[i].Contract.YearlySalaryAfterPerks;
            }

            // Float division: an empty roster yields NaN here rather than throwing.
            avgLevel /= roster.Count;

            SystemsManager.Instance.UpdatePlaytime();

            // PlayTime divided by 60 is shown as minutes, and divided by 60 again as hours. 7500
            // gives 125, shown as 2 hrs 5 mins.
            float pTime = SystemsManager.Instance.PlayTime / 60f;
            float hTime = pTime / 60f;
            string mins = Mathf.Floor(pTime % 60f).ToString();
            string hours = Mathf.FloorToInt(hTime).ToString();

            if (mins == "1")
            {
                mins = "1 min";
            }
            else
            {
                mins += " mins";
            }

            if (hours == "1")
            {
                hours = "1 hr";
            }
            else
            {
                hours += " hrs";
            }

            // Fields follow the header order; GetTotalQuestsAtDifficultyLevels supplies the five
            // skull columns as its own comma-separated piece.
            EconomyAnalytics.Add(WorldInfo.Instance.TotalDaysPlayed.ToString() + "," + (int)SystemsManager.Instance.DifficultyOptions.DifficultyPreset + "," + avgLevel + "," + Instance.GetDeadCharacters().Count + "," + Instance.Gold + "," + totalSalary 
                + "," + Instance.GetTotalSpentOnItems() + "," + Instance.GetTotalSellingItems() + "," + Instance.GetTotalMissionFails() + "," + Instance.GetTotalQuestsAtDifficultyLevels()
                + "," + hours + " " + mins + "," + Instance.GetRoster().Count + "," + UnlockedJobs.Count);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Problem saving out analytics info : " + e.Message);
        }

    }

    /// <summary>
    /// Same lazy closest-city fill as GetCurrentCity.
    /// </summary>
    public Kingdom GetCurrentKingdom()
    {
        if (CurrentCity == null)
        {
            CurrentCity = RealmSimManager.Instance.GetClosestCity(Instance.GuildWorldMapLocation, new List<CityStatus>(), false);
        }
        return CurrentCity.kingdom;
    }

    public CityDetails GetCurrentCity()
    {
        if (CurrentCity == null)
        {
            CurrentCity = RealmSimManager.Instance.GetClosestCity(Instance.GuildWorldMapLocation, new List<CityStatus>(), false);
        }
        return CurrentCity;
    }

    public void MarkTutorialDone(string tutorialId)
    {
        TutorialsCompleted.Add(tutorialId);
    }

    // gets a quest whether it's active of has already been completed
    public CachedQuest GetActiveOrFinishedQuestByNodeName(string node)
    {
        // Active quests are searched first; otherwise the most recent finished run of that node is
        // returned.
        CachedQuest q = mActiveQuests.FirstOrDefault(q => q.Quest.NodeName == node);
        if (q == null)
        {
            return mFinishedQuests.LastOrDefault(q => q.Quest.NodeName == node);
        }
        return q;
    }

    // When the player presses down(mouse) or A(gamepad) on a Bounty, we do:
    public bool AddActiveBounty(CachedBounty bounty)
    {
        // Adds the bounty only if no active bounty has the same Bounty.ID, marking it active and
        // counting a use; returns whether it was added.
        if (!mActiveBounties.Exists(q => q.Bounty.ID == bounty.Bounty.ID))
        {
            bounty.Bounty.CurrentQuestState = QuestState.ACTIVE;
            bounty.Bounty.NumTimesUsed++;
            mActiveBounties.Add(bounty);
            return true;
        }
        return false;
    }
        
    public bool HasQuest(ShortGuid id)
    {
        return mActiveQuests.Exists(q => q.Quest.ID == id) || mPendingQuests.Exists(q => q.Quest.ID == id);
    }
    public bool HasActiveQuest(ShortGuid id)
    {
        return mActiveQuests.Exists(q => q.Quest.ID == id);
    }
    public bool HasPendingQuest(ShortGuid id)
    {
        return mPendingQuests.Exists(q => q.Quest.ID == id);
    }

    // adds a new plot hook to the available quests list
    public bool AddPendingQuest(ShortGuid id)
    {
        // Adds the quest only if it is neither active nor pending, counting a use on the shared
        // Quest definition before caching a copy.
        if (!HasQuest(id))
        {
            Quest q = QuestEngine.Instance.GetQuestById(id);
            q.NumTimesUsed++;
            CachedQuest cachedQuest = q.CreateCachedQuest();
            mPendingQuests.Add(cachedQuest);
            return true;
        }
        return false;
    }

    // activate a quest
    public bool AddActiveQuest(ShortGuid id)
    {
        // Prefers the pending copy and moves it over; otherwise creates a fresh cached quest.
        // Returns false when the quest is already active.
        if (!HasActiveQuest(id))
        {
            CachedQuest quest = null;
            bool fromPending = HasPendingQuest(id);
            if (fromPending)
            {
                quest = mPendingQuests.Find(q => q.Quest.ID == id);
                mPendingQuests.Remove(quest);
            }
            else
            {
                quest = QuestEngine.Instance.GetQuestById(id).CreateCachedQuest();
            }
            return AddActiveQuest(quest);
        }
        return false;
    }

    /// <summary>
    /// Duplicate check is by reference only. Quests with no tileset count as located. On the world
    /// map the others get a dungeon now; elsewhere they stay unlocated until
    /// CheckForQuestsWithoutDungeons assigns one.
    /// </summary>
    public bool AddActiveQuest(CachedQuest cachedQuest)
    {
        if (mActiveQuests.Contains(cachedQuest) == false)
        {
            mActiveQuests.Add(cachedQuest);
            if (cachedQuest.TileSet == TileSetType.none)
            {
                cachedQuest.HasLocation = true;
            }
            else if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
            {
                AssignDungeonForQuest(cachedQuest);
            }
            else
            {
                cachedQuest.HasLocation = false;
            }

            // Transport and delivery quests go straight to COMPLETE_BUT_STILL_ACTIVE once
            // accepted.
            if (cachedQuest.Quest.RepeatableDetails.Type == WorldEventsMissionsGeneratedEnum.TransportGoods || cachedQuest.Quest.RepeatableDetails.Type == WorldEventsMissionsGeneratedEnum.TransportPeople
                || cachedQuest.Quest.RepeatableDetails.ExtraDetails == RepeatableQuestExtraDetails.Delivery
                )
            {
                // this is just event
                QuestEngine.Instance.UpdateQuestState(cachedQuest, QuestState.COMPLETE_BUT_STILL_ACTIVE);
            }

            EventManager.Instance.TriggerAddQuest(cachedQuest);

            // Accepting the final-tier quest rechecks the tiers at once, so it can complete
            // immediately when all are met.
            if (cachedQuest.Quest.QuestGoal == QuestGoal.COMPANY_TIER5)
            {
                CheckForCampaignProgressTier();
            }

            // removes quest from all cities as we are doing it
            foreach (CityDetails city in RealmSimManager.Instance.GetCities())
            {
                // The accepted Quest is taken off every city's offer list for its giver location.
                if (city.QuestByLoc[cachedQuest.Quest.QuestGiverLocation].Contains(cachedQuest.Quest))
                {
                    city.QuestByLoc[cachedQuest.Quest.QuestGiverLocation].Remove(cachedQuest.Quest);
                }
            }
            
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks the quest located, then either starts the enter-dungeon flow at once or, when the
    /// quest has a tileset, asks the world map for a dungeon site.
    /// </summary>
    public void AssignDungeonForQuest(CachedQuest quest)
    {
        quest.HasLocation = true;
        if (quest.Quest.StartDungeonAutomatically)
        {
            SystemsManager.Instance.StartEnterDungeonScreenFlow(quest.Quest.NodeName);
        }
        else
        {
            // assign a dungeon to this quest as we are on the world map
            // try and find a dungeon site that has the correct tileset and no active quest
            if (quest.TileSet != TileSetType.none)
            {
                WorldInfo.Instance.WorldMap.AssignDungeonToQuest(quest);
            }
        }
    }

    /// <summary>
    /// Applies a consumable's attributes to one character, or to the whole living party when
    /// character is null. Returns whether any attribute took effect, and only then removes one unit
    /// from the party inventory. isPotion reports whether an HP or Spirit restore was present.
    /// </summary>
    private bool ConsumedItemUsed(BaseClass character, Item item, out bool isPotion)
    {
        isPotion = false;
        List<BaseClass> affected = new List<BaseClass>();
        if (character == null)
        {
            affected.AddRange(PartyManager.Instance.GetCurrentAliveParty(false, true));
        }
        else
        {
            affected.Add(character);
        }
        ConsumableEquipment equipment = item as ConsumableEquipment;
        // A trait-gated item cannot be party-wide. When the character lacks the trait, their
        // position in the living party is found for the [playerN] speaker tag and the
        // lack-of-trait line is spoken.
        if (equipment.RequiredTrait != CharacterTrait.NONE)
        {
            if (affected.Count > 1)
            {
                Debug.LogError("We cant have an item that requires a trait and also effects the entire party!");
                return false;
            }
            if (affected[0].HasTrait(equipment.RequiredTrait) == false)
            {
                int rosterSpot = 0;
                foreach (BaseClass c1 in PartyManager.Instance.GetCurrentAliveParty(false, true))
                {
                    if (c1 == character)
                        break;
                    rosterSpot++;
                }
                QuestAndDialogueLoader.Instance.Talk("[player" + rosterSpot + "]", equipment.LackTraitToUseMessage);
                return false;
            }
        }
        bool didWeUse = false;
        // right here we have a consumable that actually matters!
        for (int z = 0; z < item.itemAttributes.Count; z++)
        {
            // Heals only members below full HP, by (value + mending rounded up) × herb modifier,
            // rounded. In combat the mending comes from whoever's turn it is. Value 20, mending
            // 3.2 and herbs 1.5 give (20 + 4) × 1.5 = 36.
            if (item.itemAttributes[z].attributeName == "RestoreHP")
            {
                isPotion = true;
                float dungeonModValue = 1f;
                if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.MedicinalHerbs))
                {
                    dungeonModValue = PartyManager.Instance.GetDungeonMod(DungeonModsEnum.MedicinalHerbs).Value;
                }
                foreach (BaseClass character1 in affected)
                {
                    if (character1.GetSubStat(CharacterSubStats.HP).Percent < 1f)
                    {
                        didWeUse = true;
                        int mending = 0;

                        if (CombatEngineTIO.Instance.IsCombatActive)
                        {
                            BaseClass curBc = CombatEngineTIO.Instance.GetCurrentCharactersTurn();

                            if (curBc != null)
                            {
                                mending = Mathf.CeilToInt(curBc.GetCurrentSubStat(CharacterSubStats.MENDING));
                            }
                        }
                        else
                        {
                            mending = Mathf.CeilToInt(character1.GetCurrentSubStat(CharacterSubStats.MENDING));
                        }

                        character1.HealSelf(Mathf.RoundToInt(((item.itemAttributes[z].attributeValue + mending) * dungeonModValue)), true, false);
                    }
                }

                if (didWeUse)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.UseHealingPotion);
                }
            }
            else if (item.itemAttributes[z].attributeName == "RestoreBleedout")
            {
                // Adds the attribute value to the bleed-out pips of members below full HP.
                foreach (BaseClass character1 in affected)
                {
                    if (character1.GetSubStat(CharacterSubStats.HP).Percent < 1f)
                    {
                        didWeUse = true;

                        int mending = 0;

                        if (CombatEngineTIO.Instance.IsCombatActive)
                        {
                            BaseClass curBc = CombatEngineTIO.Instance.GetCurrentCharactersTurn();

                            if (curBc != null)
                            {
                                mending = Mathf.CeilToInt(curBc.GetCurrentSubStat(CharacterSubStats.MENDING));
                            }
                        }
                        else
                        {
                            mending = Mathf.CeilToInt(character1.GetCurrentSubStat(CharacterSubStats.MENDING));
                        }

                        character1.ModifyCurrentBleedoutPips(item.itemAttributes[z].attributeValue);
                    }
                }
            }
            else if (item.itemAttributes[z].attributeName == "RestoreSpirit")
            {
                isPotion = true;
                float dungeonModValue = 1f;
                if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.MedicinalHerbs))
                {
                    dungeonModValue = PartyManager.Instance.GetDungeonMod(DungeonModsEnum.MedicinalHerbs).Value;
                }

                foreach (BaseClass character1 in affected)
                {
                    if (character1.GetSubStat(CharacterSubStats.SPIRIT).Percent < 1f)
                    {
                        didWeUse = true;
                        character1.ModifySpirit(Mathf.RoundToInt(item.itemAttributes[z].attributeValue * dungeonModValue), true, false);
                    }
                }
                if (didWeUse)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.UseSpiritPotion);
                }
            }
            else if (item.itemAttributes[z].attributeName == "Adrenaline")
            {
                // Gives one use back to every unlocked skill below its maximum. Each character who
                // gained a use loses one bleed-out pip if they have more than one.
                didWeUse = false;
                List<BaseClass> aportion = new List<BaseClass>();
                foreach (BaseClass character1 in affected)
                {
                    List<BaseSkill> baseSkills = (character1 as PlayerBaseClass).GetCombatActiveSkills();
                    for (int i = 0; i < baseSkills.Count; i++)
                    {
                        if (baseSkills[i] is PlayerSkill)
                        {
                            PlayerSkill skill = baseSkills[i] as PlayerSkill;
                            if (skill.IsUnlocked && skill.UpgradeData.CurrentUsesRemaining < skill.UpgradeData.MaxUses)
                            {
                                didWeUse = true;
                                skill.UpgradeData.GiveNumUses(1);
                                if (aportion.Contains(character1) == false)
                                    aportion.Add(character1);
                            }
                        }
                    }
                }

                foreach (BaseClass character1 in aportion)
                {
                    if (character1.CurrentBleedOutPips > 1)
                    {
                        character1.ModifyCurrentBleedoutPips(-1);
                    }
                    CombatEngineTIO.Instance.UpdatePlayerStatsUI(character1);
                }
                if (didWeUse)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.UseSpiritPotion);
                }
            }
            else if (item.itemAttributes[z].attributeName.Contains("Resist"))
            {
                // Works only in combat. The attribute name after Resist, upper-cased, names the
                // resist type (ResistFire would look up FIRE), and it is applied for 999.
                if (CombatEngineTIO.Instance.IsCombatActive)
                {
                    didWeUse = true;
                    ResistType type = Utility.GetEnumFromString<ResistType>(item.itemAttributes[z].attributeName.Substring("Resist".Length).ToUpperInvariant());
                    foreach (BaseClass character1 in affected)
                    {
                        character1.AddTempResist(type, 999);
                    }
                }

            }
            else if (item.itemAttributes[z].attributeName.Contains("Bonus"))
            {
                // Works only in combat. Adds a 999-duration stat mod equal to the attribute value
                // to speed, crit chance or defence, chosen by the text that follows Bonus.
                if (CombatEngineTIO.Instance.IsCombatActive)
                {
                    didWeUse = true;
                    FModSounds.Instance.PlayOneShot(FModEvents.UseSpiritPotion);
                    string type = item.itemAttributes[z].attributeName.Substring("Bonus".Length);
                    int val = item.itemAttributes[z].attributeValue;
                    foreach (BaseClass character2 in affected)
                    {
                        if (type.Contains("Speed"))
                        {
                            character2.GetSubStat(CharacterSubStats.SPD).StatMods.Add(new StatMod(999, val));
                        }
                        else if (type.Contains("Crit"))
                        {
                            character2.GetSubStat(CharacterSubStats.CRIT_CHANCE).StatMods.Add(new StatMod(999, val));
                        }
                        else if (type.Contains("Def"))
                        {
                            character2.GetSubStat(CharacterSubStats.DEF).StatMods.Add(new StatMod(999, val));
                        }
                    }
                }
            }
            else if (item.itemAttributes[z].attributeName == "Antidote")
            {
                // Clears conditions, in combat only.
                if (CombatEngineTIO.Instance.IsCombatActive)
                {
                    didWeUse = true;
                    FModSounds.Instance.PlayOneShot(FModEvents.UseSpiritPotion);
                    foreach (BaseClass character2 in affected)
                    {
                        character2.ClearConditions(false, true, true);
                    }
                }
            }
            else if (item.itemAttributes[z].attributeName == "ConditionImmunity")
            {
                if (CombatEngineTIO.Instance.IsCombatActive)
                {
                    didWeUse = true;
                    foreach (BaseClass character2 in affected)
                    {
                        character2.AddBuff(new BuffConditionalImmunity(character2, item.itemAttributes[z].attributeValue));
                    }
                }
            }
            else if (item.itemAttributes[z].attributeName == "StabilizeInjuries")
            {
                // Bandages only unbandaged members who have injuries, but every affected member
                // gains bleed immunity for the attribute value.
                foreach (BaseClass character2 in affected)
                {
                    if (!character2.IsBandaged && character2.GetInjuries().Count > 0)
                    {
                        didWeUse = true;
                        FModSounds.Instance.PlayOneShot(FModEvents.UseBandage);
                        character2.ApplyBandage(true);
                    }
                    character2.AddTempImmunity(ResistType.BLEED, item.itemAttributes[z].attributeValue);
                }
            }
            else if (item.itemAttributes[z].attributeName == "DispelBleed")
            {
                foreach (BaseClass character2 in affected)
                {
                    if (character2.HasDebuff(ResistType.BLEED))
                    {
                        didWeUse = true;
                        character2.RemoveDebuffByType(ResistType.BLEED);
                    }
                }
            }
            else if (item.itemAttributes[z].attributeName == "DispelGrievousWounds")
            {
                foreach (BaseClass character2 in affected)
                {
                    if (character2.HasDebuff(ResistType.GRIEVOUSWOUNDS))
                    {
                        didWeUse = true;
                        character2.RemoveDebuffByType(ResistType.GRIEVOUSWOUNDS);
                    }
                }
            }
            else if (item.itemAttributes[z].attributeName == "UseIdol")
            {
            }
            else if (item.itemAttributes[z].attributeName == "ActivateTools")
            {
            }
            else if (item.itemAttributes[z].attributeName == "Camp")
            {
                // Camp never counts as used here, so this call does not consume the item.
                if (CombatEngineTIO.Instance.IsCombatActive)
                {
                    GenPop pop = PopupManager.Instance.SpawnGenPop("Can't use In Combat", "Unable to use this item while in combat.");
                    pop.AddOkButton();
                    pop.Show();
                }
                else
                {
                    RestingManager.Instance.ShowPreCampingPopup();
                }                
            }
        }
        foreach (BaseClass character2 in affected)
        {
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(character2);
        }

        if (didWeUse)
        {
            PartyManager.Instance.RemoveItemFromInventory(item, false);
        }

        return didWeUse;
    }

    /// <summary>
    /// In combat the game state is set to Combat first. An Addict who drinks a potion at once
    /// drinks another copy of the same template from the party inventory, if one exists; the return
    /// value reflects only the first use.
    /// </summary>
    public bool OnConsumeItem(Item item, BaseClass character)
    {
        if (CombatEngineTIO.Instance.IsCombatActive)
        {
            SystemsManager.Instance.StateManager.ChangeGameState(GameState.Combat);
        }

        bool toReturn = ConsumedItemUsed(character, item, out bool isPotion);
        // does a person have addict?
        if (isPotion && character != null && character.HasTrait(CharacterTrait.Addict))
        {
            // do it again?
            Item another = null;
            foreach (Item i in PartyManager.Instance.InventoryItems)
            {
                if (i.IsConsumable && i.uniqueID == item.uniqueID && item != i)
                {
                    another = i;
                    break;
                }
            }

            if (another != null)
            {
                ConsumedItemUsed(character, another, out bool oIsPotion);
            }
        }
        return toReturn;
    }

    /// <summary>
    /// Shows the hiring screen only for characters not already on the non-retired roster,
    /// remembering the candidate in RecruitableNpc.
    /// </summary>
    public void ShowNewRecruitNegotiationsScreen(BaseClass bc)
    {
        if (!GetRoster(false).Contains(bc))
        {
            RecruitableNpc = bc;
            UnityEngine.Object.Instantiate(
                Loader.Instance.LoadAsset("Prefabs/UI/Screens/ContractNegotiationsScreen.prefab", BundleEnum.Prefabs) as GameObject
                , GameObject.FindGameObjectWithTag("UiBottom").transform).GetComponent<ContractNegotiationsScreen>().SetCharacter(RecruitableNpc);
        }
    }
    /// <summary>
    /// Hires on the standard terms: a four-year contract at the base salary, starting today.
    /// </summary>
    public void AddNewRecruit(BaseClass classObj)
    {
        AddNewRecruit(classObj, new CharacterContract(4, CharacterContract.CalculateBaseSalary(classObj), WorldInfo.Instance.CurrentDaySinceStartOfTime));
    }

    /// <summary>
    /// Clears retirement, attaches the contract and charges its sign-on bonus before adding the
    /// recruit to the roster. Relationships are then added both ways with every member, the recruit
    /// included, since it is already in the list.
    /// </summary>
    public void AddNewRecruit(BaseClass classObj, CharacterContract contract)
    {
        classObj.RetiredState = RetiredState.NONE;
        classObj.RetireDate = 0;
        classObj.Contract = contract;
        ModifyGold(-contract.SignOnBonus, GoldOriginType.SalaryBonusCosts);
        mRoster.Add(classObj);
		AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_HIRE_10, mRoster.Count);
		classObj.OnJoinGuild();
        for (int i = 0; i < mRoster.Count; i++)
        {
            classObj.AddRelationship(mRoster[i]);
            mRoster[i].AddRelationship(classObj);
        }

        float bonus = Upgrades.GetLoyaltyBonusToNewRecruits();

        // Starting loyalty is 40 plus the upgrade bonus.
        classObj.SetLoyalty(LoyaltyEvents.Recruited, bonus + 40f);
        // In a dungeon outside a city with fewer than four living party members, the recruit joins
        // the party and is spawned on the current tile.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !CityViewerController.Instance.IsInCity && PartyManager.Instance.GetCurrentAliveParty(true, true).Count < 4)
        {
            PartyManager.Instance.AddPartyMember(classObj);
            CombatEngineTIO.Instance.AddCharacterToTeamStats(classObj);
            TioDungeons.Instance.SpawnPartyOnField(TioDungeons.Instance.CurrentCombatTile);
        }
        CheckForCampaignProgressTier();
    }
    /// <summary>
    /// The chance is (upgrade chance − 0.25 × difficulty) × 100, rounded, against a roll of 0 to
    /// 99. A chance of 0.6 at difficulty 1 gives 35, so 36 rolls in 100 succeed, and a threshold of
    /// 0 still succeeds on a roll of 0.
    /// </summary>
    public bool GetWasBribeIntimidateOrPursuasionSuccessful(float difficulty)
    {
        // rng for bribe
        if (UnityEngine.Random.Range(0, 100) <= Utility.RoundToInt((Instance.Upgrades.GetChanceToBribeIntimidatePursuadeSomeone()- (0.25f * difficulty)) * 100))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Moves the character to the dead list. If no on-duty member is alive afterwards, which
    /// includes an empty roster, the game-over sequence starts.
    /// </summary>
    public void KillCharacter(BaseClass character)
    {
        mRoster.Remove(character);
        mDeadCharacters.Add(character);

        bool wipedOut = true;
        foreach (BaseClass c in GetRoster(true))
        {
            if (c.IsAlive)
            {
                wipedOut = false;
                break;
            }
        }
        if (wipedOut)
        {
            QuestAndDialogueLoader.Instance.TriggerGameOver();
            
            Debug.Log("Triggering game over!");
            SystemsManager.Instance.JustHitGameOver = true;
            FModSounds.Instance.PlayMusic(FModEvents.GameOver);
        }
    }
    /// <summary>
    /// Temporary allies are ignored. Otherwise the death is recorded, the murder event cooldown is
    /// updated and the next company moment is set three days out. Unless game over was just hit,
    /// the ally-death scene is triggered, and the method returns whether a scene fired.
    /// </summary>
    public bool AddToRecentlyMurdered(BaseClass character)
    {
        // if we arent a temp party character
        if (TempPartyMembers.Find(d => d.CharacterClass == character) == null)
        {
            mRecentlyMurdered.Add(character);
            ScriptedDialogueSceneManager.Instance.OnEventToChangeCooldown("characterMurdered");
            NextCompanyMomentDay = WorldInfo.Instance.CurrentDaySinceStartOfTime + 3;
            if (!SystemsManager.Instance.JustHitGameOver)
                return ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_ALLY_DEATH);
        }
        return false;
    }
    /// <summary>
    /// Uniform pick from on-duty members, or from all non-retired ones; null when the list is
    /// empty.
    /// </summary>
    public BaseClass GetRandomPerson(bool activeOnly = true)
    {
        IList<BaseClass> classes = GetRoster(activeOnly);
        if (classes.Count > 0)
        {
            return classes[UnityEngine.Random.Range(0, classes.Count)];
        }
        return null;
    }
    /// <summary>
    /// Shuffles the new list that GetRoster returns, not mRoster itself, and returns up to num
    /// members.
    /// </summary>
    public List<BaseClass> GetRandomActiveRoster(int num)
	{
		IList<BaseClass> classes = GetRoster(true);
		Utility.Shuffle(classes);
		List<BaseClass> bc = new List<BaseClass>();

		for (int i = 0; i < num; i++)
		{
			if (i < classes.Count)
			{
				bc.Add(classes[i]);
			}
		}

		return bc;
	}

	public IList<TempPartyMember> GetTempPartyMembers()
	{
		return TempPartyMembers.AsReadOnly();
	}
	public void AddTempPartyMember(TempPartyMember tpm)
	{
        TempPartyMembers.Add(tpm);
	}

    /// <summary>
    /// Same rule as at quest end: entries for this node or for no node are removed.
    /// </summary>
    public void RemoveTempNpcsForQuest(string nodeName)
    {
        for (int i = 0; i < TempPartyMembers.Count; i++)
        {
            if (TempPartyMembers[i].QuestNodeId == nodeName || TempPartyMembers[i].QuestNodeId == null || TempPartyMembers[i].QuestNodeId == "")
            {
                TempPartyMembers.RemoveAt(i--);
                continue;
            }
        }
    }

    /// <summary>
    /// onlyActive adds IsAvailableForDuty to the not-retired filter; both branches return new
    /// lists.
    /// </summary>
    public IList<BaseClass> GetRoster(bool onlyActive)
    {
        if (onlyActive)
        {
            return mRoster.FindAll(c => (c.RetiredState == RetiredState.NONE && c.IsAvailableForDuty()));
        }
        else
        {
            return mRoster.FindAll(c => c.RetiredState == RetiredState.NONE);
        }
    }

    /// <summary>
    /// Newest retirement first.
    /// </summary>
    public IList<BaseClass> GetRetiredRoster()
    {
        return mRoster.FindAll(c => c.RetiredState == RetiredState.RETIRE).OrderByDescending(d => d.RetireDate).ToList();
    }

    public IList<BaseClass> GetThoseThatLeftGuild(bool leftOnGoodTerms)
    {
        return mRoster.FindAll(c => c.RetiredState == (leftOnGoodTerms ? RetiredState.LEFT_GUILD_GOOD_TERMS : RetiredState.LEFT_GUILD_BAD_TERMS));
    }
    public IList<BaseClass> GetRoster()
    {
        return GetRoster(false);
    }
    public List<BaseClass> GetRecentlyMurdered()
    {
        return new List<BaseClass>(mRecentlyMurdered);
    }

    /// <summary>
    /// Only living characters are benched, and duplicates are not checked.
    /// </summary>
    public void RemoveFromActiveRosterTemporarily(BaseClass bc)
    {
        if (bc.IsAlive)
        {
            TempBenchedCharacters.Add(bc);
        }
    }
    //Standard 0 is companion(b-5), standard 1 is attack(a-5), standard 2 is protect/heal(c-5)
    public void ForceToTeam(BaseClass bc, int team)
    {
        // Null or dead characters are ignored, and duplicates are not checked.
        if (bc != null)
        {
            if (bc.IsAlive)
            {
                ForcedToTeamClass fc = new ForcedToTeamClass();
                fc.Bc = bc;
                fc.Team = team;

                ForcedToTeamList.Add(fc);
            }
        }
    }

    /// <summary>
    /// Debug list of every quest, labeled with the cities offering it. Choosing one plays its intro
    /// event if it has one; otherwise the quest is activated directly.
    /// </summary>
    public void DEBUG_ShowAddQuestPopup()
    {
        GenPop pop = PopupManager.Instance.SpawnGenPop("Add Quest", "Select quest to start", 1200, "Prefabs/UI/Popup/Popup.prefab");
        foreach (var quest in QuestEngine.Instance.GetAllQuests())
        {
            string append = " [";
            if (quest.QuestGiverLocation == QuestGiverLoc.Citizen || quest.QuestGiverLocation == QuestGiverLoc.Noble || quest.QuestGiverLocation == QuestGiverLoc.VanguardCity)
            {
                foreach (var city in RealmSimManager.Instance.GetCities())
                {
                    foreach (Quest q in city.GetAllQuests())
                    {
                        if (q == quest)
                        {
                            append += city.CityNameDisplay + " ";
                        }
                    }
                }
                append = append.TrimEnd(',');
                append += "]";
            }
            else
            {
                append = " [Unavailable In Cities]";
            }
            CachedQuest cq = quest.CreateCachedQuest();
            pop.AddButton(cq.Name + append, delegate
            {
                if (cq.Quest.IntroEvent != "")
                {
                    ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(cq.Quest.IntroEvent, cq);
                }
                else
                {
                    Instance.AddActiveQuest(cq);
                }
                pop.Shutdown();
            });
        }
        pop.Show();
    }
    /// <summary>
    /// Resolves a requirement string from scripted events to one character. Guild-wide keys
    /// (LastRetiree, LastLeave, Random, LotsOfDamage and the special-id keys) return early.
    /// Otherwise filters narrow the given roster in turn and a random survivor is returned.
    /// Substring tests are ordered so a longer key is checked before the shorter one it contains.
    /// </summary>
    public BaseClass GetCharacterByReq(string req, IList<BaseClass> roster, IList<BaseClass> involvedInEventSoFar)
    {
        int curDay = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        // GetRetiredRoster lists the newest first, so the last entry is the earliest retiree.
        if (req.Contains("LastRetiree"))
        {
            IList<BaseClass> retirees = Instance.GetRetiredRoster();
            if (retirees.Count > 0)
            {
                return retirees[retirees.Count - 1];
            }
            else
            {
                return null;
            }
        }
        if (req.Contains("LastLeave"))
        {
            IList<BaseClass> leavers = Instance.GetThoseThatLeftGuild(req.Contains("GoodTerms"));
            if (leavers.Count > 0)
            {
                // 1Year picks the last leaver, in roster order, who has been gone at least 120
                // days and served on five or more missions; without it, the last leaver in roster
                // order is returned.
                if (req.Contains("1Year"))
                {
                    for (int i = leavers.Count - 1; i >= 0; i--)
                    {
                        if (WorldInfo.Instance.CurrentDaySinceStartOfTime - leavers[i].RetireDate >= 120 && leavers[i].NumMissions >= 5)
                        {
                            return leavers[i];
                        }
                    }
                    return null;
                }
                else
                {
                    return leavers[leavers.Count - 1];
                }
            }
            else
            {
                return null;
            }
        }
        // NonLowRepThem is tested before LowRepThem because it contains that text. "Them" is the
        // first character already involved in the event.
        if (req.Contains("NonLowRepThem"))
        {
            BaseClass them = 0 < involvedInEventSoFar.Count ? involvedInEventSoFar[0] : null;

            if (them != null)
            {
                roster = roster.Where(d => d.GetRelationShip(them.UNIQUE_ID).Status >= RelationshipStatus.NEUTRAL).ToList();
            }
        }
        else if (req.Contains("HighRepThem"))
        {
            BaseClass them = 0 < involvedInEventSoFar.Count ? involvedInEventSoFar[0] : null;

            if (them != null)
            {
                roster = roster.Where(d => d.GetRelationShip(them.UNIQUE_ID).Status >= RelationshipStatus.FRIENDS).ToList();
            }

            // Closeby variants return the first filtered member standing one cell from them, and
            // only during dungeon combat.
            if (req.Contains("HighRepThemIsCloseby"))
            {
                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance.IsCombatActive)
                {
                    foreach (BaseClass x in roster)
                    {
                        if (x.StageObject.Cell.GetDistance(them.StageObject.Cell) == 1)
                        {
                            return x;
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
        }
        else if (req.Contains("LowRepThem"))
        {
            BaseClass them = 0 < involvedInEventSoFar.Count ? involvedInEventSoFar[0] : null;
            if (them != null)
            {
                roster = roster.Where(d => d.GetRelationShip(them.UNIQUE_ID).Status < RelationshipStatus.NEUTRAL).ToList();
            }

            if (req.Contains("LowRepThemIsCloseby"))
            {
                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance.IsCombatActive)
                {
                    foreach (BaseClass x in roster)
                    {
                        if (x.StageObject.Cell.GetDistance(them.StageObject.Cell) == 1)
                        {
                            return x;
                        }
                    }
                }
                return null;
            }
        }

        // Case-insensitive match, so Random and RandomNonSpecial both land here.
        if (req.ToLowerInvariant().Contains("random"))
        {
            if (req.Contains("RandomNonSpecial"))
            {
                roster = roster.Where(d => d.SpecialId.Count == 0).ToList();
            }
            if (roster.Count == 0)
            {
                return null;
            }
            int i = UnityEngine.Random.Range(0, roster.Count);
            return roster[i];
        }
        else if (req.Contains("LotsOfDamage"))
        {
            // Returns a member whose last dungeon, within the past 30 days, cost them over 2000
            // damage taken.
            for (int i = 0; i < roster.Count; i++)
            {
                BaseClass bc = roster[i];
                if (bc.LastDungeonStats != null && bc.LastDungeonStats.DayOfUsage > 0 && bc.LastDungeonStats.DayOfUsage + 30 >= curDay && bc.LastDungeonStats.DamageTaken > 2000)
                {
                    return bc;
                }
            }
            return null;
        }
        else if (req.Contains("DeathOfSpecialId"))
        {
            // Tested before SpecialId, which it contains; it returns the special character only if
            // they are among the recent deaths.
            if (mRecentlyMurdered.Count > 0)
            {
                string specialId = req.Replace("DeathOfSpecialId", "");
                BaseClass c = GetSpecialCharacter(specialId);
                if (mRecentlyMurdered.Contains(c))
                {
                    return c;
                }

            }
            return null;
        }
        else if (req.Contains("SpecialId"))
        {
            string specialId = req.Replace("SpecialId", "");
            BaseClass c = GetSpecialCharacter(specialId);
            if (c != null && c.IsAlive)
            {
                return c;
            }
            return null;
        }
        else 
        {
            if (req.Contains("NonSpecial"))
            {
                roster = roster.Where(d => d.SpecialId.Count == 0).ToList();
            }

            // RecentDeath returns the latest recorded death before any of the filters below are
            // applied.
            if (req.Contains("RecentDeath"))
            {
                if (mRecentlyMurdered.Count > 0)
                {
                    return mRecentlyMurdered[mRecentlyMurdered.Count - 1];
                }
                return null;
            }

            if (req.Contains("AgeOver50"))
            {
                // Only the first age key present applies; AgeOver50 wins over the smaller
                // thresholds because it is tested first.
                roster = roster.Where(d => d.CharacterInfo.GetAge() >= 50).ToList();
            }
            else if (req.Contains("AgeOver40"))
            {
                roster = roster.Where(d => d.CharacterInfo.GetAge() >= 40).ToList();
            }
            else if (req.Contains("AgeOver30"))
            {
                roster = roster.Where(d => d.CharacterInfo.GetAge() >= 30).ToList();
            }
            else if (req.Contains("AgeUnder21"))
            {
                roster = roster.Where(d => d.CharacterInfo.GetAge() < 21).ToList();
            }

            if (req.Contains("BornNearby"))
            {
                // Keeps members born in the current city, compared by id.
                roster = roster.Where(d => d.CharacterInfo.PlaceOfBirth == CurrentCity.UniqueId).ToList();
            }

            // GreaterThan10 means hired at least 1200 days ago, and the other keys scale at 120
            // days per unit.
            if (req.Contains("GreaterThan10"))
            {
                roster = roster.Where(d => d.Contract.HireDate <= curDay - 1200).ToList();
            }
            else if (req.Contains("GreaterThan20"))
            {
                roster = roster.Where(d => d.Contract.HireDate <= curDay - 2400).ToList();
            }
            else if (req.Contains("GreaterThan30"))
            {
                roster = roster.Where(d => d.Contract.HireDate <= curDay - 3600).ToList();
            }
            else if (req.Contains("GreaterThan50"))
            {
                roster = roster.Where(d => d.Contract.HireDate <= curDay - 6000).ToList();
            }

            if (req.Contains("HighLoyalty"))
            {
                // Loyalty above 80; LowLoyalty instead keeps loyalty below 20.
                roster = roster.Where(d => d.Loyalty > 80).ToList();
            }
            else if (req.Contains("LowLoyalty"))
            {
                roster = roster.Where(d => d.Loyalty < 20).ToList();
            }
            if (req.Contains("LowAcc"))
            {
                // Keeps members whose current accuracy is below 75.
                roster = roster.Where(d => d.GetCurrentSubStat(CharacterSubStats.ACCURACY) < 75f).ToList();
            }
            // Keeps members who have a leg injury and no injury above tier 2.
            if (req.Contains("MinorInjuryLeg"))
            {
                List<BaseClass> newRoster = new List<BaseClass>();
                for (int i = 0; i < roster.Count; i++)
                {
                    bool takeMeOut = false;

                    foreach (var injury in roster[i].GetInjuries())
                    {
                        if (injury.InjuryTier > 2)
                        {
                            takeMeOut = false;
                            break;
                        }
                        if (injury.InjuryCategory == InjuryLocationCategory.leg)
                        {
                            takeMeOut = true;
                        }
                    }
                    if (takeMeOut)
                    {
                        newRoster.Add(roster[i]);
                    }

                }

                roster = newRoster;
            }

            // Job(A|B) keeps members whose job is any listed one, grouped in the order the jobs
            // are listed.
            if (req.Contains("Job("))
            {
                int start = req.IndexOf("Job(");
                int end = req.IndexOf(")", start);
                string[] jobs = req.Substring(start + "Job(".Length, end - start - "Job(".Length).Split('|');

                List<CharacterJobEnum> extractedJobs = new List<CharacterJobEnum>();
                List<BaseClass> newRoster = new List<BaseClass>();

                for (int i = 0; i < jobs.Length; i++)
                {
                    extractedJobs.Add(Utility.GetEnumFromString<CharacterJobEnum>(jobs[i]));
                }

                for (int i = 0; i < extractedJobs.Count; i++)
                {
                    foreach (var c in roster)
                    {
                        if (c.Job == extractedJobs[i])
                        {
                            newRoster.Add(c);
                        }
                    }
                }

                roster = newRoster;
            }
            
            // LowUsage and HighUsage ignore the filters above and scan the on-duty roster.
            if (req.Contains("LowUsage")) //If we want to bring a person on an adventure onto a low usage mission
            {
                foreach (BaseClass bc in Instance.GetRoster(true))
                {
                    if (bc.LastDungeonStats != null && bc.LastDungeonStats.DayOfUsage > 0 && bc.LastDungeonStats.DayOfUsage + 240 < curDay)
                    {
                        return bc;
                    }
                }
                return null;
            }
            // Five or more missions within the last 120 days, skipping WorkHorse members.
            if (req.Contains("HighUsage"))
            {
                foreach (BaseClass bc in Instance.GetRoster(true))
                {
                    if (!bc.HasTrait(CharacterTrait.WorkHorse)) // if they have traits like workhorse they counteract the debuffs of high usage
                    {
                        int numDungeonsInTheLastHundredDays = 0;

                        for (int i = bc.DatesUsedOnMissions.Count - 1; i >= 0; i--)
                        {
                            if (curDay - bc.DatesUsedOnMissions[i] <= 120)
                            {
                                numDungeonsInTheLastHundredDays++;
                            }
                        }

                        if (numDungeonsInTheLastHundredDays >= 5)
                        {
                            return bc;
                        }
                    }
                }
                return null;
            }

            // Any member left after the filters is picked at random; an empty result gives null.
            if (roster.Count > 0)
            {
                return (roster[UnityEngine.Random.Range(0, roster.Count)]);
            }
        }
        return null;
    }

    public IList<BaseClass> GetDeadCharacters()
    {
        return mDeadCharacters.AsReadOnly();
    }

    // check all quests that have location not going to have location and see if we can fix it!
    public void CheckForQuestsWithoutDungeons()
    {
        // Quests marked as located but with no dungeon name are reset, then every unlocated quest
        // tries AssignDungeonForQuest again.
        for (int i = 0; i < mActiveQuests.Count; i++)
        {
            CachedQuest agravatingQuest = mActiveQuests[i];
            // We have a location for this quest but no actual location.
            if (agravatingQuest.HasLocation && agravatingQuest.DungeonLocation == "")
            {
                Debug.Log(agravatingQuest.Name + " has a location but no actual location set so lets check if we can add one");
                agravatingQuest.HasLocation = false;
            }

            if (!agravatingQuest.HasLocation)
            {
                AssignDungeonForQuest(agravatingQuest);
            }
        }
    }
    /// <summary>
    /// True if any non-retired member has the job.
    /// </summary>
    public bool HasJob(CharacterJobEnum job)
    {
        foreach (BaseClass c in GetRoster())
        {
            if (c.Job == job)
                return true;
        }
        return false;
    }

    // returns true if we have someone we can bring along with the traits we have or the combination
    // of both
    public bool ParseTraitsAndFindMultipleCharacters(string traitsText)
    {
        // Takes comma-separated traits, with any as a wildcard. Each trait must be matched by a
        // different non-retired member who has a combat stats panel. For each match, the member's
        // roster position and first name go to $PersonN and $PersonNName. Returns true only when
        // every trait was matched.
        List<BaseClass> foundList = new List<BaseClass>();
        string[] traitBreakup = traitsText.Trim().Split(',');
        List<CharacterTrait> traits = new List<CharacterTrait>();
        foreach (string trait in traitBreakup)
        {
            if (trait.ToLowerInvariant() == "any")
            {
                traits.Add(CharacterTrait.NONE);
            }
            else
            {
                traits.Add(Utility.GetEnumFromString<CharacterTrait>(trait));
            }
        }

        foreach (CharacterTrait trait in traits)
        {
            int index = 0;
            foreach (BaseClass bc in GetRoster())
            {
                if (!foundList.Contains(bc))
                {
                    if (bc.GetPersonalityTraits().Contains(trait) || trait == CharacterTrait.NONE)
                    {
                        // we found someone with this trait, they start to talk.
                        PlayerStatsUI ui = CombatEngineTIO.Instance.GetPlayerStatsUI(bc);
                        if (ui != null)
                        {
                            ui.ShowReaction(DialogueReactionType.DisplayOnly, new List<CharacterTrait>() { trait });

                            // Send over information about the ally with the trait to the quest.
                            QuestAndDialogueLoader.Instance.SetVariable("$Person" + foundList.Count, new Yarn.Value(index));
                            QuestAndDialogueLoader.Instance.SetVariable("$Person" + foundList.Count + "Name", new Yarn.Value(bc.CharacterInfo.FirstName));

                            foundList.Add(bc);
                            break;
                        }
                    }
                }
                // index counts roster position, including members that were skipped.
                index++;
            }
        }

        if (foundList.Count >= traits.Count)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Searches the current scripted scene's involved characters, skipping position excludingIndex.
    /// The first one with any listed trait sets $CharacterWithTrait to their on-duty roster
    /// position, along with their first name and the last of their traits that matches.
    /// </summary>
    public bool ParseTraitsAndFindCharacter(string traitsText, int excludingIndex = -1)
    {
        List<BaseClass> charsInvolved = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel().ScriptedEventObject.CharactersInvolved;

        string[] traitBreakup = traitsText.Trim().Split(',');

        //First and foremost, parse the traits being given to this
        List<CharacterTrait> traits = new List<CharacterTrait>();
        foreach (string trait in traitBreakup)
        {
            traits.Add(Utility.GetEnumFromString<CharacterTrait>(trait));
        }

        //Next, look through the characters involved, since we don't want to mess with the roster order
        int i = 0;
        foreach (BaseClass bc in charsInvolved)
        {
            //if we need to ignore them, skip
            if (i != excludingIndex)
            {
                //Separate check for the character's personality traits
                if (bc.GetPersonalityTraits().Any(x => traits.Any(y => y == x)))
                {
                    // i is reused for the roster position; when the character is not on the
                    // on-duty roster, it ends equal to that roster's count.
                    i = 0;
                    foreach (BaseClass b in GetRoster(true))
                    {
                        if (b == bc)
                        {
                            break;
                        }
                        else
                        {
                            i++;
                        }
                    }

                    QuestAndDialogueLoader.Instance.SetVariable("$CharacterWithTrait", new Yarn.Value(i));
                    QuestAndDialogueLoader.Instance.SetVariable("$CharacterWithTraitName", new Yarn.Value(bc.CharacterInfo.FirstName));

                    //store the trait?
                    string foundTrait = "";
                    foreach (CharacterTrait t in bc.GetPersonalityTraits())
                    {
                        foreach (CharacterTrait tr in traits)
                        {
                            if (tr == t)
                            {
                                foundTrait = tr.ToString();
                            }
                        }
                    }
                    QuestAndDialogueLoader.Instance.SetVariable("$CharacterTraitSearched", new Yarn.Value(foundTrait));

                    return true;
                }
            }

            i++;
        }

        //we did not find the character with this trait
        return false;
    }

    /// <summary>
    /// Writes everything in a fixed order that LoadData reads back field by field, so any change
    /// here must be mirrored there.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write<string>(GuildName);
        writer.Write(GuildWorldMapLocation);
        writer.Write(DistanceTraveled);
        writer.Write(WorldTravelSpeed);

        // save out guild inv
        writer.Write<int>(GuildInventoryItems.Count);
        // Each item is preceded by a type tag from the first matching type test, so LoadData can
        // construct the right class before reading the item's data.
        for (int i = 0; i < GuildInventoryItems.Count; i++)
        {
            if (GuildInventoryItems[i] is WeaponEquipment)
            {
                writer.Write<string>("Weapon");
            }
            else if (GuildInventoryItems[i] is ArmorEquipment)
            {
                writer.Write<string>("Armor");
            }
            else if (GuildInventoryItems[i] is ReadableItem)
            {
                writer.Write<string>("Readable");
            }
            else if (GuildInventoryItems[i] is TradeGoodItem)
            {
                writer.Write<string>("TradeGood");
            }
            else if (GuildInventoryItems[i] is OffhandEquipment)
            {
                writer.Write<string>("Offhand");
            }
            else if (GuildInventoryItems[i] is RelicEquipment)
            {
                writer.Write<string>("Relic");
            }
            else if (GuildInventoryItems[i] is EnchantmentEquipmentItem)
            {
                writer.Write<string>("Enchantment");
            }
            else
            {
                writer.Write<string>("Item");
            }
            GuildInventoryItems[i].SaveData(writer);
        }

        // save out roster
        writer.Write<int>(mRoster.Count);
        // All class names are written before any character data, so LoadData can collect the names
        // first and instantiate each type by name.
        for (int i = 0; i < mRoster.Count; i++)
        {
            writer.Write<string>(mRoster[i].ClassName);
        }
        for (int i = 0; i < mRoster.Count; i++)
        {
            mRoster[i].SaveData(writer);
        }

        // save out dead roster
        writer.Write<int>(mDeadCharacters.Count);
        for (int i = 0; i < mDeadCharacters.Count; i++)
        {
            writer.Write<string>(mDeadCharacters[i].ClassName);
        }
        for (int i = 0; i < mDeadCharacters.Count; i++)
        {
            mDeadCharacters[i].SaveData(writer);
        }

        //save temp npcs.
        writer.Write<int>(TempPartyMembers.Count);
        for (int i= 0; i < TempPartyMembers.Count; i++)
        {
            TempPartyMembers[i].SaveData(writer);
        }

        writer.Write(TutorialsCompleted);

        GuildCouncil.SaveData(writer);
        GuildSkills.SaveData(writer);

        // save the months
        writer.Write<int>(MonthlyReports.Count);
        for (int i = 0; i < MonthlyReports.Count; i++)
        {
            MonthlyReports[i].SaveData(writer);
        }
        // save the mentorships
        writer.Write<int>(Mentorships.Count);
        for (int i = 0; i < Mentorships.Count; i++)
        {
            Mentorships[i].SaveData(writer);
        }

        CurrentMonthlyData.SaveData(writer);

        writer.Write(mGold);
        writer.Write(LastBoozePurchaseDate);
        writer.Write(LastRestAtInn);

        writer.Write<int>(mActiveQuests.Count);
        for (int i = 0; i < mActiveQuests.Count; i++)
        {
            mActiveQuests[i].SaveData(writer);
        }

        writer.Write<int>(mFinishedQuests.Count);
        for (int i = 0; i < mFinishedQuests.Count; i++)
        {
            mFinishedQuests[i].SaveData(writer);
        }

        writer.Write<int>(mPendingQuests.Count);
        for (int i = 0; i < mPendingQuests.Count; i++)
        {
            mPendingQuests[i].SaveData(writer);
        }

        writer.Write<int>(mActiveBounties.Count);
		for (int i = 0; i < mActiveBounties.Count; i++)
		{
			mActiveBounties[i].SaveData(writer);
		}
		writer.Write<int>(mFinishedBounties.Count);
        for (int i = 0; i < mFinishedBounties.Count; i++)
		{
			mFinishedBounties[i].SaveData(writer);
		}

		writer.Write<int>(History.Count);
		for (int i = 0; i < History.Count; i++)
		{
			History[i].SaveData(writer);
		}

		writer.Write<int>(TotalBattles);
        writer.Write<int>(NextCompanyMomentDay);

        Upgrades.SaveData(writer);


        // Recent deaths are saved as ids and resolved after both character lists have loaded.
        writer.Write(mRecentlyMurdered.Count);
        for (int i = 0; i < mRecentlyMurdered.Count; i++)
        {
            writer.Write(mRecentlyMurdered[i].UNIQUE_ID.ToString());
        }

        // World nodes are saved by name, with an empty string for none.
        if (DestinationNode == null)
            writer.Write("");
        else writer.Write(DestinationNode.name);

        if (mLastWorldMapNode == null)
            writer.Write("");
        else writer.Write(mLastWorldMapNode.name);

        writer.Write(CurrentCity.UniqueId);

        writer.Write(EnterClosestFactionOnWorldMapLoad);

        writer.Write(YourTitle);

        writer.Write(OwnershipContracts.Count);
        foreach(OwnershipContract contract in OwnershipContracts)
        {
            contract.SaveData(writer);
        }

        writer.Write(LastLatePayment);

        // company stats analytical data
        writer.Write<int>(DefeatedInCombatTotal);
        writer.Write(UnlockedJobs);

        writer.Write(JobUnlockBonus);

        writer.Write<int>(JournalUnlockBonus);

        writer.Write<int>(LegendaryShowingBonus);
    }

    /// <summary>
    /// Reads in the same order SaveData writes, then repairs campaign state: it reassigns missing
    /// second parts of A2 and A3, converts old enchantments and continues the prologue chain.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        GuildName = reader.Read<string>();
        GuildWorldMapLocation = reader.Read<Vector3>();
        DistanceTraveled = reader.Read<float>();
        WorldTravelSpeed = reader.Read<WorldTravelSpeedAugment>();
        // The map icon and camera are moved to the loaded position right away.
        WorldInfo.Instance.PlayerMapIconTransform.position = GuildWorldMapLocation;
        WorldInfo.Instance.WorldMap.mCameraPos = GuildWorldMapLocation;
		WorldInfo.Instance.WorldMap.PlaceCameraNow();

        // load guild inv
        int numInventoryItems = reader.Read<int>();
        // Items go through AddItemToGuildInventory forced to the guild store; while a load is in
        // progress, that path skips stack merging and refreshes Unique items from assets.
        mGuildInventoryItems = new List<Item>();
        for (int i = 0; i < numInventoryItems; i++)
        {
            string itemTypeName = reader.Read<string>();
            switch (itemTypeName)
            {
                case "Weapon":
                    WeaponEquipment w = new WeaponEquipment();
                    w.LoadData(reader);
                    AddItemToGuildInventory(w, true, false);
                    break;
                case "Armor":
                    ArmorEquipment a = new ArmorEquipment();
                    a.LoadData(reader);
                    AddItemToGuildInventory(a, true, false);
                    break;
                case "Readable":
                    ReadableItem ri = new ReadableItem();
                    ri.LoadData(reader);
                    AddItemToGuildInventory(ri, true, false);
                    break;
                case "TradeGood":
                    TradeGoodItem tgi = new TradeGoodItem();
                    tgi.LoadData(reader);
                    AddItemToGuildInventory(tgi, true, false);
                    break;
                case "Offhand":
                    OffhandEquipment ob = new OffhandEquipment();
                    ob.LoadData(reader);
                    AddItemToGuildInventory(ob, true, false);
                    break;
                case "Relic":
                    RelicEquipment re = new RelicEquipment();
                    re.LoadData(reader);
                    AddItemToGuildInventory(re, true, false);
                    break;
                case "Enchantment":
                    EnchantmentEquipmentItem ee = new EnchantmentEquipmentItem();
                    ee.LoadData(reader);
                    AddItemToGuildInventory(ee, true, false);
                    break;
                default:
                    Item loadedItem = new Item();
                    loadedItem.LoadData(reader);
                    AddItemToGuildInventory(loadedItem, true, false);
                    break;
            }
        }

        // load roster        
        List<string> names = new List<string>();
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            names.Add(reader.Read<string>());
        }
        List<BaseClass> bcs = new List<BaseClass>();
        for (int i = 0; i < names.Count; i++)
        {
            // Type.GetType resolves the saved class name to the concrete character class.
            BaseClass bc = Activator.CreateInstance(Type.GetType(names[i])) as BaseClass;
            bc.Init(true, "", "", -1, false);
            bc.LoadData(reader);
            bcs.Add(bc);
        }
        mRoster = bcs;


        // load dead roster
        names = new List<string>();
        count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            names.Add(reader.Read<string>());
        }
        bcs = new List<BaseClass>();
        for (int i = 0; i < names.Count; i++)
        {
            BaseClass bc = Activator.CreateInstance(Type.GetType(names[i])) as BaseClass;
            bc.Init(false, "", "", -1, false);
            bc.LoadData(reader);
            bcs.Add(bc);
        }
        mDeadCharacters = bcs;

        // temp npcs
        TempPartyMembers = new List<TempPartyMember>();
        count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            TempPartyMember tpm = new TempPartyMember();
            tpm.LoadData(reader);
            TempPartyMembers.Add(tpm);
        }

        TutorialsCompleted = reader.ReadList<string>();
        
        GuildCouncil.LoadData(reader);
        GuildSkills.LoadData(reader);

        // load the months
        int months = reader.Read<int>();
        MonthlyReports = new List<GuildMonthlyReportData>();
        for (int i = 0; i < months; i++)
        {
            GuildMonthlyReportData data = new GuildMonthlyReportData();
            data.LoadData(reader);
            MonthlyReports.Add(data);
        }

        // load the mentorships
        int mentorshipsCount = reader.Read<int>();
        Mentorships = new List<GuildMentorObject>();

        ActiveMentorshipsTeacher = new Dictionary<ShortGuid, GuildMentorObject>();
        ActiveMentorshipsStudent = new Dictionary<ShortGuid, GuildMentorObject>();

        for (int i = 0; i < mentorshipsCount; i++)
        {
            GuildMentorObject data = new GuildMentorObject();
            data.LoadData(reader);
            Mentorships.Add(data);

            // An end day of -1 marks a mentorship that is still running.
            if (data.EndDayOfMentorship == -1)
            {
                ActiveMentorshipsTeacher[data.Mentor.UNIQUE_ID] = data;
                ActiveMentorshipsStudent[data.Student.UNIQUE_ID] = data;
            }
        }

        CurrentMonthlyData.LoadData(reader);

        mGold = reader.Read<float>();
        LastBoozePurchaseDate = reader.Read<int>();
        LastRestAtInn = reader.Read<int>();

        count = reader.Read<int>();
        mActiveQuests = new List<CachedQuest>();
        for (int i = 0; i < count; i++)
        {
            CachedQuest cq = new CachedQuest();
            cq.LoadData(reader);
            // Cached quests whose Quest did not resolve are dropped.
            if (cq.Quest != null)
            {
                mActiveQuests.Add(cq);
            }
        }


        count = reader.Read<int>();
        mFinishedQuests = new List<CachedQuest>();
        for (int i = 0; i < count; i++)
        {
            CachedQuest cq = new CachedQuest();
            cq.LoadData(reader);
            if (cq.Quest != null)
            {
                mFinishedQuests.Add(cq);
            }
        }

        count = reader.Read<int>();
        mPendingQuests = new List<CachedQuest>();
        for (int i = 0; i < count; i++)
        {
            CachedQuest cq = new CachedQuest();
            cq.LoadData(reader);
            if (cq.Quest != null)
            {
                mPendingQuests.Add(cq);
            }
        }

        count = reader.Read<int>();
        mActiveBounties = new List<CachedBounty>();
        for (int i = 0; i < count; i++)
        {
            CachedBounty cq = new CachedBounty();
            cq.LoadData(reader);
            mActiveBounties.Add(cq);
        }

        count = reader.Read<int>();
        mFinishedBounties = new List<CachedBounty>();
        for (int i = 0; i < count; i++)
        {
            CachedBounty cq = new CachedBounty();
            cq.LoadData(reader);
            mFinishedBounties.Add(cq);
        }

        count = reader.Read<int>();
        History = new List<GuildHistoryNote>();
        for (int i = 0; i < count; i++)
        {
            GuildHistoryNote ghn = new GuildHistoryNote();
            ghn.LoadData(reader);
            History.Add(ghn);
        }

        TotalBattles = reader.Read<int>();
        NextCompanyMomentDay = reader.Read<int>();
		Upgrades.LoadData(reader);


        mRecentlyMurdered = new List<BaseClass>();
        count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            ShortGuid uniqueIdToLookup = new ShortGuid(reader.Read<string>());
            mRecentlyMurdered.Add(GetCharacterById(uniqueIdToLookup));
        }

        // A saved name not found among the map nodes leaves DestinationNode unchanged.
        string destination = reader.Read<string>();
        if (destination != "")
        {
            TravelDestinationObj foundNode;
            if (WorldInfo.Instance.WorldMap.AllNodes.TryGetValue(destination, out foundNode))
            {
                DestinationNode = foundNode;
            }
        }
        else
        {
            DestinationNode = null;
        }

        string lastwml = reader.Read<string>();
        if (lastwml != "")
        {
            TravelDestinationObj foundNode;
            if (WorldInfo.Instance.WorldMap.AllNodes.TryGetValue(lastwml, out foundNode))
            {
                LastWorldMapNode = foundNode;
            }
        }
        else
        {
            LastWorldMapNode = null;
        }

        CachedMissionsRelationToRegion = GetEventRelatedMissionsToRegion();
        CurrentCity = RealmSimManager.Instance.GetCityDetails(reader.Read<string>());

        EnterClosestFactionOnWorldMapLoad = reader.Read<bool>();

        YourTitle = reader.Read<string>();

        OwnershipContracts = new List<OwnershipContract>();
        count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            OwnershipContract contract = new OwnershipContract();
            contract.LoadData(reader);
            OwnershipContracts.Add(contract);
        }
        
        LastLatePayment = reader.Read<int>();

        // analytics
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7006BuildNumber)
        {
            // Fields added in later builds are read only when the save's version reaches that
            // build; DefeatedInCombatTotal and UnlockedJobs arrive together.
            DefeatedInCombatTotal = reader.Read<int>();
            UnlockedJobs = new List<CharacterJobEnum>(reader.ReadList<CharacterJobEnum>());
        }

        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7008BuildNumber)
        {
            JobUnlockBonus = reader.Read<int>();
        }

		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update9011BuildNumber)
		{
			JournalUnlockBonus = reader.Read<int>();
		}

		if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update9016BuildNumber)
		{
			LegendaryShowingBonus = reader.Read<int>();
		}

		//Find out if A2Pt2 is active
		IList<CachedQuest> activeQuests = GetAllActiveQuests();
        // If the first part of A2 or A3 is finished but its second part is neither active nor
        // finished, that second part is assigned again.
        bool foundA2 = false;
        bool foundA3 = false;
        bool foundA2Active = false;
        bool foundA3Active = false;

        for (int i = 0; i < activeQuests.Count; i++)
        {
            if (activeQuests[i].Quest.NodeName == "Quest.CampaignPathOfVengeanceA2Pt2")
            {
                foundA2Active = true;
            }
            else if (activeQuests[i].Quest.NodeName == "Quest.CampaignPathOfVengeanceA3Pt2")
            {
                foundA3Active = true;
            }
        }

		//Check to see if A2/A3 Pt2 are active in the saved load data
		IList<CachedQuest> finishedQuests = GetAllFinishedQuests();
		for (int i = 0; i < finishedQuests.Count; i++)
		{
            //Find A2 pt1 or A3 pt1 complete, while the pt 2s aren't in the active/finished list
			if (finishedQuests[i].Quest.NodeName == "Quest.CampaignPathOfVengeanceA2" && !foundA2Active)
			{
                foundA2 = true;
			}
			else if (finishedQuests[i].Quest.NodeName == "Quest.CampaignPathOfVengeanceA3" && !foundA3Active)
			{
                foundA3 = true;
			}

            //Find A2 pt2 or A3 pt2 in the list
			if (finishedQuests[i].Quest.NodeName == "Quest.CampaignPathOfVengeanceA2Pt2")
			{
				foundA2Active = true;
			}
			else if (finishedQuests[i].Quest.NodeName == "Quest.CampaignPathOfVengeanceA3Pt2")
			{
				foundA3Active = true;
			}
		}

        if(foundA2 && !foundA2Active)
        {
			finishedQuests = GetAllFinishedQuests();
			for (int i = 0; i < finishedQuests.Count; i++)
			{
				if (finishedQuests[i].Quest.NodeName == "Quest.CampaignPathOfVengeanceA2Pt2")
				{
					foundA2Active = true;
                    break;
				}
			}
		}

        if(foundA3 && !foundA3Active)
        {
			finishedQuests = GetAllFinishedQuests();
			for (int i = 0; i < finishedQuests.Count; i++)
			{
				if (finishedQuests[i].Quest.NodeName == "Quest.CampaignPathOfVengeanceA3Pt2")
				{
					foundA3Active = true;
					break;
				}
			}
		}

        //if A2 isn't present, add it
		if (foundA2 && !foundA2Active)
        {
            QuestAndDialogueLoader.Instance.AssignQuestToParty("Quest.CampaignPathOfVengeanceA2Pt2");
        }

        if (foundA3 && !foundA3Active)
        {
			QuestAndDialogueLoader.Instance.AssignQuestToParty("Quest.CampaignPathOfVengeanceA3Pt2");
		}

        // Repeatable quests in hubs are repopulated once the quest lists are loaded.
        RealmSimManager.Instance.RepopulateRepeatableQuestInHubs(true, false);

        // Saves older than that build kept enchantments on equipment; each one is turned into a
        // copy of its scroll in the store, and the equipment's enchantments are cleared.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.FriendsFoesContentUpdate600BuildNumber)
        {
            try
            {
                // handle old enchants because they were just stored by unique id, they aren't the same as the apparatus at all
                for (int i = 0; i < mGuildInventoryItems.Count; i++)
                {
                    if (mGuildInventoryItems[i] is Equipment)
                    {
                        Equipment eInv = mGuildInventoryItems[i] as Equipment;
                        for (int j = 0; j < eInv.Enchantments.Count; j++)
                        {
                            // we need to convert this into the scroll needed?
                            Item scroll = DynamicDataManager.Instance.LootManager.GetCopyOfItem(eInv.Enchantments[j].EnchantmentScrollId);
                            if (scroll != null)
                            {
                                AddItemToGuildInventory(scroll, true, false);
                            }
                        }
                        (mGuildInventoryItems[i] as Equipment).Enchantments = new List<EnchantmentItemEffectsData>();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        _DoQuestAchievementChecks();

        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_ALL_JOBS);

        // in prologue
        if (mActiveQuests.Count == 0 && AreWeInPrologue && mFinishedQuests.Count > 0)
        {
            // get last finished quest.
            CachedQuest lastFinishedQuest = mFinishedQuests[mFinishedQuests.Count - 1];
            
            // checl last quest node to see if we need to proceed to another prologue
            // we exited before exiting the last other quest
            if (lastFinishedQuest.Quest.NodeName == "Quest.CampaignBetrayedAndBroken")
            {
                // When nothing is active during the prologue, the chain continues from the last
                // finished quest: BetrayedAndBroken leads to BackOnYourFeet, and that leads to
                // BackOnYourFeetRefugees.
                TIO.Quests.QuestAndDialogueLoader.Instance.AssignQuestToParty("Quest.CampaignBackOnYourFeet");
            }
            // we completed the preivous one like we should have.
            else if (lastFinishedQuest.Quest.NodeName == "Quest.CampaignBackOnYourFeet")
            {
                TIO.Quests.QuestAndDialogueLoader.Instance.AssignQuestToParty("Quest.CampaignBackOnYourFeetRefugees");
            }
        }

        // Campaign failure is recomputed from the loaded quests.
        DoTheHaveWeFailedTheCampaignCheck();
		AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_LV_10_ALL_CLASSES);
    }
}
