/*
 * Models one city in a realm simulation: which ruling house holds it, its quest boards, its market
 * stock and coin, its recruits, its garrison and how its citizens feel about their rulers. The
 * constructor registers the city and hooks it to shared month, year, tax, levy and quest-added
 * events. AdvanceDay, OnEndOfMonth and OnEndOfYear then step it, adjusting garrison, coin, stock
 * and revolt state. Citizen sentiment is held as opinion modifiers in ReputationWithRulers, and
 * many methods remove one family of modifiers before adding the one that now applies. SaveData and
 * LoadData must write and read fields in the same fixed order, and LoadData skips fields that
 * older saves lack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// The constructor and most members reach shared singletons such as RealmSimManager,
/// SimHouseDataManager, WorldInfo, GuildManager and DynamicDataManager, so a city can only be built
/// and stepped once those instances exist.
/// </summary>
public class CityDetails
{
    /// <summary>
    /// Adjacency used by the random walk in GetCityWithinDistanceOfX; nothing in this class fills
    /// it.
    /// </summary>
    public List<CityDetails> NeighborCities = new List<CityDetails>();
    public Kingdom kingdom;
    /// <summary>
    /// Cached result of the last Ruler read, kept so the getter can tell when the ruling house has
    /// changed.
    /// </summary>
    private SimRulingHouse _ruler;

    /// <summary>
    /// Ruler is recomputed from faction data on every read and can trigger OnRulerChanged as a side
    /// effect, so reading it is not free and not always pure.
    /// </summary>
    public SimRulingHouse Ruler
    {
        get
        {
            var prevRuler = _ruler;
            // Every faction is scanned and a later matching faction overwrites an earlier one; if
            // no faction lists this city, _ruler keeps its previous value.
            foreach (var faction in SimHouseDataManager.Instance.Factions)
            {
                if (faction.GetCitiesInFaction().Contains(this))
                {
                    // Find returns null when the faction lists the city but none of its houses
                    // does, and in that case the cached ruler becomes null.
                    _ruler = faction.AllHouses.Find(d => d.GetCities().Contains(this));
                }
            }

            // _ruler is already updated here, so the nested Ruler reads inside OnRulerChanged see
            // no change and do not re-enter it. Changes to null, and changes made before loading
            // has finished, are applied silently with no handover.
            if (prevRuler != _ruler && _ruler != null && DynamicDataManager.Instance.FinishedLoading)
            {
                OnRulerChanged();
            }

            return _ruler;
        }
    }

    public string RulerLastName
    {
        get
        {
            var ruler = Ruler;
            // The result is the ruler's last name, a space and the number of generations reigned,
            // for example "<LastName> 3"; with no ruler it is an empty string.
            return ruler != null ? ruler.PersonInCharge.LastName + " " + ruler.GetNumGenerationsReigned() : "";
        }
    }

    /// <summary>
    /// Looked up by UniqueId on every read, so the city's entry must exist in CityData before this
    /// is used.
    /// </summary>
    public string CodexData => DynamicDataManager.Instance.CityData[UniqueId].Codex;

    public string UniqueId;
    public CityStageObject stageObject;
    public Text info;
    /// <summary>
    /// Replaced by a random value in the constructor and afterwards set only through ModifySize or
    /// LoadData.
    /// </summary>
    public CitySize Size = CitySize.Small;
    public ReligionDetails MajorReligion;
    private string mCityNameDisplay = "";
    public List<PlayerBaseClass> PotentialRecruits = new List<PlayerBaseClass>();
    /// <summary>
    /// Read from the other city in CanTradeWithCity, so it limits how far away a trading partner of
    /// this city may be; it is saved and loaded.
    /// </summary>
    private float MaxTradeDistance = 700;

    public string CityNameDisplay => DynamicDataManager.Instance.CityData[UniqueId].Name;

    /// <summary>
    /// Appends an inline sprite tag only when this city is its kingdom's capital; kingdom must be
    /// set before this is read.
    /// </summary>
    public string CityNameDisplayWithIcons => kingdom.Capital == this ? CityNameDisplay + "<sprite name=\"cityCapitalIcon\">" : CityNameDisplay;

    public CityStatus Status { get; set; } = CityStatus.NORMAL;
    /// <summary>
    /// Despite the name this holds an absolute day number (today plus the delay), set by
    /// ChangeCityStatus and checked only while the city is DESTROYED.
    /// </summary>
    public int RevertToNormalInNumDays = 0;
    /// <summary>
    /// Counts unrest days while relations are hostile, reaches 60 when a revolt starts and keeps
    /// counting during the revolt; it is cleared only when a revolt ends.
    /// </summary>
    private int NumDaysRevolting = 0;
    public PortCity Port = null;
    public string CultureName = "Nurren";
    public bool CanTravelTo = true;
    public string ReasonForTravelBan = "";
    /// <summary>
    /// Market coin the city can spend; player purchases raise it and OnEndOfMonth overwrites it
    /// with a fresh amount capped at 5000.
    /// </summary>
    public int CoinOnHand = 800;
    /// <summary>
    /// Item ids for sale, rebuilt by RepopulateItemsInStock; ids may repeat because the stock
    /// builder can reuse the last remaining id.
    /// </summary>
    public List<string> ItemsInStock = new List<string>();
    public List<TradeGoodItem> TradeGoodItems = new List<TradeGoodItem>();
    /// <summary>
    /// Derived from TradeGoodItems on restock and searched by GetClosestCityWithTradeItem in other
    /// cities.
    /// </summary>
    public List<ResourceId> TradeGoodItemsAllowed = new List<ResourceId>();

    public List<ResourceNodeBase> ContestedResourceNodes = new List<ResourceNodeBase>();
    public int LastLocalDungeonIndexAccessed;

    /// <summary>
    /// GetNearbyCities stops at the first entry beyond its range and GetClosestCityWithTradeItem
    /// returns the first match, so both rely on this list being in ascending distance order.
    /// </summary>
    public List<CityDistanceObject> DistanceBetweenCities = new List<CityDistanceObject>();
    /// <summary>
    /// Keyed by the other city's UniqueId; CanTradeWithCity treats a missing key as no trade route.
    /// </summary>
    public Dictionary<string, CityDistanceObject> DistanceBetweenCitiesDictionary = new Dictionary<string, CityDistanceObject>();

    public List<BountyQuest> BountyBoardNotices = new List<BountyQuest>();
    /// <summary>
    /// One list per quest-giver location, created for every location in the constructor and
    /// LoadData so indexing never misses; the populate methods keep each board to at most four
    /// quests.
    /// </summary>
    public Dictionary<QuestGiverLoc, List<Quest>> QuestByLoc = new Dictionary<QuestGiverLoc, List<Quest>>();
    public Dictionary<QuestGiverLoc, List<CachedQuest>> CachedQuestByLoc = new Dictionary<QuestGiverLoc, List<CachedQuest>>();
    /// <summary>
    /// The garrison: each unit contributes Strength times MilitaryUnit.Amount, and units are added
    /// monthly, lost in revolts and failed raids, or handed out by GetMilitaryUnits.
    /// </summary>
    private List<MilitaryUnit> MilitaryUnits = new List<MilitaryUnit>();
    public List<RegionalWorldEventEnum> ExcludedEvents = new List<RegionalWorldEventEnum>();
    /// <summary>
    /// Absolute day after which AdvanceDay reshuffles the repeatable quests, rescheduled 30 to 45
    /// days ahead each time.
    /// </summary>
    public int NextQuestShuffleDay;
    public ICityResourceManager CityResources;
    public GuildReputation CitizenReputationOfGuild = new GuildReputation();
    /// <summary>
    /// Citizens' opinion of the current ruling house; it is created in OnRulerChanged or LoadData,
    /// and most daily and monthly logic dereferences it, so it must exist before AdvanceDay runs.
    /// </summary>
    public SimHouseReputationData ReputationWithRulers;
    /// <summary>
    /// Keyed by the other house's UNIQUE_ID; LoadData rebuilds the keys from each entry's Them.
    /// </summary>
    public Dictionary<string, SimHouseReputationData> ReputationWithFaction = new Dictionary<string, SimHouseReputationData>();
    /// <summary>
    /// Cleared by any month with a bad economy and reset each year, so during the year it means
    /// every month so far had a good economy.
    /// </summary>
    public bool HasHadGoodEconomy = true;
    /// <summary>
    /// Empty until GetNameOfInn picks a name, and saved afterwards so the name stays stable.
    /// </summary>
    private string InnName = "";
    public bool HaveWeBeenToWarThisYear = false;
    public CityInfirmaryDetails Infirmary = new CityInfirmaryDetails();
    public int LastDayOfBanditActivity = 0;
    public bool ActiveCity = true;
    /// <summary>
    /// True while the CalculateCityDistances coroutine is still walking the city list.
    /// </summary>
    public bool IsSearchingForCityDistances;
    /// <summary>
    /// Counted down by one per day in AdvanceDay and held at zero.
    /// </summary>
    public int DaysUntilWeCanRequestCriticalFoodSupport = 0;
    /// <summary>
    /// Countdown to the next ten-day refresh of port ships and bounty notices.
    /// </summary>
    public int DaysUntilEventUpdates = 10;

    /// <summary>
    /// The id "dontAdd" builds a detached city that is not registered in CitiesDictionary and not
    /// subscribed to events. Order matters: CityResources must exist before OnCitySizeUpdate, which
    /// also runs UpdateMilitaryStrength and may charge wealth for new units.
    /// </summary>
    public CityDetails(string uniqueId)
    {
        UniqueId = uniqueId;
        if (UniqueId != "dontAdd") RealmSimManager.Instance.CitiesDictionary[UniqueId] = this;
        Status = CityStatus.NORMAL;
        CityResources = (ICityResourceManager) new SimplifiedResourceManager();
        CityResources.SetCity(this);
        // Unity's integer Random.Range excludes its upper bound, so this picks the CitySize cast
        // from 0 or 1, never 2.
        Size = (CitySize) UnityEngine.Random.Range(0, 2);
        OnCitySizeUpdate(true);
        // Creates empty boards for quest-giver locations 0 to 6 in both dictionaries.
        for (var i = 0; i < 7; ++i)
        {
            QuestByLoc[(QuestGiverLoc) i] = new List<Quest>();
            CachedQuestByLoc[(QuestGiverLoc) i] = new List<CachedQuest>();
        }

        // Starting units are added with costWealth false, so the initial garrison is free.
        for (var i = 0; i < RealmSimManager.Instance.Variables.Data.MilitaryResourceStartingAmount; ++i) AddMilitaryUnit(false);

        if (UniqueId != "dontAdd")
        {
            EventManager.Instance.OnEndOfMonth += OnEndOfMonth;
            EventManager.Instance.OnEndOfYear += OnEndOfYear;
            EventManager.Instance.OnCivilianTaxesChanged += OnCivilianTaxesChanged;
            EventManager.Instance.OnPersonalLeviesChanged += OnPersonalLeviesChanged;
            EventManager.Instance.OnAddQuest += Instance_OnAddQuest;
        }

        // Replaces the instance made by the field initialiser so the infirmary is bound to this
        // city through SetCity.
        Infirmary = new CityInfirmaryDetails();
        Infirmary.SetCity(this);
    }

    /// <summary>
    /// Runs at finalization and detaches the five handlers the constructor attached; removing a
    /// handler that was never added leaves an event unchanged.
    /// </summary>
    ~CityDetails()
    {
        EventManager.Instance.OnEndOfMonth -= OnEndOfMonth;
        EventManager.Instance.OnEndOfYear -= OnEndOfYear;
        EventManager.Instance.OnCivilianTaxesChanged -= OnCivilianTaxesChanged;
        EventManager.Instance.OnPersonalLeviesChanged -= OnPersonalLeviesChanged;
        EventManager.Instance.OnAddQuest -= Instance_OnAddQuest;
    }

    /// <summary>
    /// Chooses culture and religion from the kingdom id, falling back to a random religion for any
    /// other kingdom; nothing is set while kingdom is null.
    /// </summary>
    public void SetDefaultReligion()
    {
        if (kingdom != null)
        {
            switch (kingdom.IdName)
            {
                case "NorthernHold":
                    CultureName = "Nurren";
                    MajorReligion = new ReligionDetails(ReligionDataManager.Instance.ReligionsDictionary["vismyr"]);
                    break;
                case "Midland":
                    CultureName = "Midian";
                    MajorReligion = new ReligionDetails(ReligionDataManager.Instance.ReligionsDictionary["ascended"]);
                    break;
                case "Redlands":
                    CultureName = "Tyrosene";
                    MajorReligion = new ReligionDetails(ReligionDataManager.Instance.ReligionsDictionary["divines"]);
                    break;
                case "Westmire":
                    CultureName = "Midian";
                    MajorReligion = new ReligionDetails(ReligionDataManager.Instance.ReligionsDictionary["elderGods"]);
                    break;
                default:
                    CultureName = "Nurren";
                    MajorReligion = new ReligionDetails(ReligionDataManager.Instance.GetRandomReligion());
                    break;
            }

            // Copies the chosen religion id onto the ruling house's data, so a registered city
            // must already have a ruler here.
            if (UniqueId != "dontAdd") Ruler.Data.Religion = MajorReligion.UniqueId;
        }
    }

    /// <summary>
    /// Counts quests the player can take: location 0 is skipped, noble quests count only at
    /// sufficient renown, and a quest with location requirements counts only if one of them
    /// matches.
    /// </summary>
    public int NumQuestsAvailable
    {
        get
        {
            var numQuests = 0;
            for (var j = 1; j < (int) QuestGiverLoc.Total; ++j)
            {
                var loc = (QuestGiverLoc) j;

                // The renown gate applies to the Noble location only; every other location from 1
                // upward is always counted.
                if (loc != QuestGiverLoc.Noble || GuildManager.Instance.Upgrades.RenownLevel >= GuildUpgrades.UNLOCK_NOBLE_QUEST_LV)
                    for (int i = 0; i < QuestByLoc[loc].Count; ++i)
                    {
                        var quest = QuestByLoc[loc][i];
                        var valid = true;
                        // A quest with no LOCATION requirement is valid everywhere; one with
                        // several counts if any single requirement matches.
                        var locationRequirements = quest.Requirements.FindAll(r => r.Requirement == QuestRequirementEnum.LOCATION);
                        if (locationRequirements.Count > 0)
                        {
                            valid = false;
                            foreach (var questRequirement in locationRequirements)
                            {
                                if (questRequirement.Requirement == QuestRequirementEnum.LOCATION)
                                {
                                    // Only the requirement text is lowercased, so it matches
                                    // UniqueId as stored, "capital" when the ruler leads its
                                    // faction, or the lowercased kingdom id.
                                    if (questRequirement.Data.ToLowerInvariant() == UniqueId ||
                                        questRequirement.Data.ToLowerInvariant() == "capital" && Ruler.IsFactionLeader ||
                                        questRequirement.Data.ToLowerInvariant() == kingdom.IdName.ToLowerInvariant())
                                    {
                                        valid = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (valid) numQuests++;
                    }
            }

            return numQuests;
        }
    }

    /// <summary>
    /// Unlike NumQuestsAvailable, this includes location 0 and applies no renown or location
    /// filtering.
    /// </summary>
    public List<Quest> GetAllQuests()
    {
        var returnQuests = new List<Quest>();
        for (var j = 0; j < (int) QuestGiverLoc.Total; ++j)
        {
            returnQuests.AddRange(QuestByLoc[(QuestGiverLoc) j]);
        }

        return returnQuests;
    }

    /// <summary>
    /// When a quest is added for another city, the first quest on this city's boards with the same
    /// ID is removed and the search stops, so at most one copy is removed per event.
    /// </summary>
    private void Instance_OnAddQuest(CachedQuest q)
    {
        if (q.CityAssociatedWithQuest != this)
            for (var i = 0; i < (int) QuestGiverLoc.Total; ++i)
            {
                var loc = (QuestGiverLoc) i;
                for (var j = 0; j < QuestByLoc[loc].Count; j++)
                    if (QuestByLoc[loc][j].ID == q.Quest.ID)
                    {
                        QuestByLoc[loc].RemoveAt(j--);
                        return;
                    }
            }
    }

    /// <summary>
    /// Requires a current ruler; there is no null check on Ruler.
    /// </summary>
    public Sprite GetHouseFlagImage()
    {
        return Ruler.GetHouseFlagImage();
    }

    /// <summary>
    /// Sells one unit of a stack to the guild: the copy gets count 1 and the city's stack loses
    /// one. discount multiplies the cost, so a cost of 200 with discount 0.85 gives 170 coin to the
    /// city and takes 170 gold from the guild.
    /// </summary>
    public void PurchaseItem(Item it, float discount)
    {
        var newItem = it.getCopy();
        newItem.itenCount = 1;
        --it.itenCount;
        newItem.PurchasedFromRegion = UniqueId;

        var price = Utility.RoundToInt(newItem.GetCost(false, true) * discount);
        CoinOnHand += price;
        GuildManager.Instance.ModifyGold(-price, GuildManager.GoldOriginType.ItemsPurchased, false);

        GuildManager.Instance.AddItemToGuildInventory(newItem, true, false);
        // Once the stack is used up, its id leaves ItemsInStock and a trade good also leaves
        // TradeGoodItems.
        if (it.itenCount <= 0)
        {
            ItemsInStock.Remove(it.uniqueID);
            if (it is TradeGoodItem) TradeGoodItems.Remove(it as TradeGoodItem);
        }

        FModSounds.Instance.PlayOneShot(FModEvents.LootItems);
    }

    /// <summary>
    /// Returns the first other city in DistanceBetweenCities that allows the resource, or null; it
    /// is the closest only because that list is in ascending distance order.
    /// </summary>
    public CityDistanceObject GetClosestCityWithTradeItem(ResourceId id)
    {
        foreach (var cdo in DistanceBetweenCities)
        {
            if (cdo.City.TradeGoodItemsAllowed.Contains(id) && cdo.City != this) return cdo;
        }

        return null;
    }

    /// <summary>
    /// Returns a fraction by citizen reputation: 0.15 for FRIENDS, 0.30 for GREAT_FRIENDS, -0.25
    /// for HOSTILE, and 0 for any other status.
    /// </summary>
    public float GetReputationDiscount()
    {
        var discount = 0f;
        if (CitizenReputationOfGuild.Status == ReputationStatus.FRIENDS)
            discount = .15f;
        else if (CitizenReputationOfGuild.Status == ReputationStatus.GREAT_FRIENDS)
            discount = .30f;
        else if (CitizenReputationOfGuild.Status == ReputationStatus.HOSTILE) //discount is negative
            discount = -.25f;
        return discount;
    }

    /// <summary>
    /// Adds scripted quests for one location, skipping node names already on the board and stopping
    /// additions once the board holds four; nothing is added while the guild has the
    /// NoUnrelatedMisions effect.
    /// </summary>
    public void PopulateWithScriptedQuests(QuestGiverLoc loc)
    {
        if (GuildManager.Instance.GetHasEventEffect(WorldEventEffectsEnum.NoUnrelatedMisions))
            return;
        var qs = QuestEngine.Instance.GetQuestByLoc(loc, null, true, UniqueId);
        for (var i = 0; i < qs.Count; ++i)
        {
            if (QuestByLoc[loc].Find(d => d.NodeName == qs[i].NodeName) == null)
                if (QuestByLoc[loc].Count < 4)
                    QuestByLoc[loc].Add(qs[i]);
        }
    }

    /// <summary>
    /// Adds the quest unless the guild has already finished one with the same node name; it
    /// bypasses the four-quest limit and duplicate check used by the populate methods.
    /// </summary>
    public void ForceQuestIntoCity(QuestGiverLoc loc, string questId)
    {
        var q = QuestEngine.Instance.GetQuestByNodeName(questId);
        var finishedQuests = GuildManager.Instance.GetAllFinishedQuests();
        foreach (var cq in finishedQuests)
        {
            if (cq.Quest.NodeName == q.NodeName) return;
        }

        QuestByLoc[loc].Add(q);
    }

    /// <summary>
    /// Resets only the Citizen, Noble, Vanguard and VanguardCity boards and their cached lists;
    /// other locations keep their quests.
    /// </summary>
    public void PrepareToPopulateWithNewQuests()
    {
        QuestByLoc[QuestGiverLoc.Citizen] = new List<Quest>();
        QuestByLoc[QuestGiverLoc.Noble] = new List<Quest>();
        QuestByLoc[QuestGiverLoc.Vanguard] = new List<Quest>();
        QuestByLoc[QuestGiverLoc.VanguardCity] = new List<Quest>();
        CachedQuestByLoc[QuestGiverLoc.Citizen] = new List<CachedQuest>();
        CachedQuestByLoc[QuestGiverLoc.Noble] = new List<CachedQuest>();
        CachedQuestByLoc[QuestGiverLoc.Vanguard] = new List<CachedQuest>();
        CachedQuestByLoc[QuestGiverLoc.VanguardCity] = new List<CachedQuest>();
    }

    /// <summary>
    /// Random walk of up to distance steps across NeighborCities, never stepping back to a visited
    /// city or into a hidden kingdom's city or a destroyed one. A distance of zero or less returns
    /// the starting city unchanged.
    /// </summary>
    public static CityDetails GetCityWithinDistanceOfX(CityDetails city, int distance)
    {
        var visitedCities = new List<CityDetails>();
        for (var i = 0; i < distance; i++)
        {
            visitedCities.Add(city);
            var neighborCities = new List<CityDetails>(city.NeighborCities);
            // Remove drops one occurrence per visited city, which is enough because each visited
            // city is added once per step.
            foreach (var cd in visitedCities) neighborCities.Remove(cd);
            neighborCities.RemoveAll(d => !d.kingdom.IsVisible || d.Status == CityStatus.DESTROYED);
            if (neighborCities.Count > 0)
                city = neighborCities[Random.Range(0, neighborCities.Count)];
            else
            {
                // At a dead end the walk gives up and returns the first city in random order that
                // differs from the current one, which may be the starting city.
                foreach (var cA in RealmSimManager.Instance.GetCitiesInRandomOrder())
                {
                    if (cA != city) return cA;
                }
            }
        }

        return city;
    }

    /// <summary>
    /// Fills boards with repeatable quests, at most four mission types per call. requiredLoc left
    /// at Total accepts any location; otherwise only quests for that location are placed.
    /// </summary>
    public void PopulateWithRepeatableQuests(QuestGiverLoc requiredLoc = QuestGiverLoc.Total)
    {
        // A NoUnrelatedMisions effect on any active regional event stops the whole fill.
        var regionalEvents = WorldInfo.Instance.GetActiveRegionalEvents(UniqueId);
        foreach (var rwe in regionalEvents)
        {
            foreach (var we in rwe.EventData.Effects)
            {
                if (we.EffectId == WorldEventEffectsEnum.NoUnrelatedMisions)
                    return;
            }
        }

        // Event-related missions come first in shuffled order, then Any; if that gives fewer than
        // four, the five generic mission types are appended in shuffled order.
        var missionsToPick = GuildManager.Instance.GetEventRelatedMissionsToRegion(this);
        Utility.Shuffle(missionsToPick);
        missionsToPick.Add(WorldEventsMissionsGeneratedEnum.Any);
        if (missionsToPick.Count < 4)
        {
            List<WorldEventsMissionsGeneratedEnum> temp = new List<WorldEventsMissionsGeneratedEnum>
            {
                WorldEventsMissionsGeneratedEnum.TransportGoods, WorldEventsMissionsGeneratedEnum.TransportPeople,
                WorldEventsMissionsGeneratedEnum.FindItem, WorldEventsMissionsGeneratedEnum.FindPerson,
                WorldEventsMissionsGeneratedEnum.RetrieveStolenGoods
            };
            Utility.Shuffle(temp);
            missionsToPick.AddRange(temp);
        }

        // Scourge missions are moved to the front so they are the first type tried.
        if (missionsToPick.Contains(WorldEventsMissionsGeneratedEnum.Scourge))
        {
            missionsToPick.Remove(WorldEventsMissionsGeneratedEnum.Scourge);
            missionsToPick.Insert(0, WorldEventsMissionsGeneratedEnum.Scourge);
        }

        // A dragon attack mission replaces every other candidate, so only that one type is tried.
        if (missionsToPick.Contains(WorldEventsMissionsGeneratedEnum.DragonAttackRelated))
        {
            missionsToPick = new List<WorldEventsMissionsGeneratedEnum>();
            missionsToPick.Add(WorldEventsMissionsGeneratedEnum.DragonAttackRelated);
        }

        var activeQuests = GuildManager.Instance.GetAllActiveQuests();

        // Retry budget shared across slots: a quest already active elsewhere retries the same
        // slot, and after five consecutive misses the slot is skipped. It refills only when a
        // quest is actually added.
        var tooMany = 0;
        for (var j = 0; j < 4 && j < missionsToPick.Count; ++j)
        {
            // Each retry asks again for the same mission type.
            var quest = QuestEngine.Instance.GetRepeatableQuestByType(missionsToPick[j], RepeatableQuestVariant.Common);
            if (quest != null)
                if (requiredLoc == QuestGiverLoc.Total || requiredLoc == quest.QuestGiverLocation)
                {
                    if (activeQuests.FirstOrDefault(q => q.Quest.NodeName == quest.NodeName) != null)
                    {
                        tooMany++;
                        if (tooMany <= 5)
                            j--;
                    }
                    else
                    {
                        // A quest already on this city's board for its location is rejected;
                        // otherwise the other cities holding it are counted, and the quest is
                        // placed only if fewer than three have it.
                        var numMatches = 0; //check that this quest isn't already contained in any region
                        var valid = true;
                        foreach (var c in RealmSimManager.Instance.GetCities())
                            if (c.QuestByLoc[quest.QuestGiverLocation].Find(qu => qu.NodeName == quest.NodeName) !=
                                null)
                            {
                                if (c == this)
                                {
                                    valid = false; //don't populate more than once in the same region
                                    break;
                                }

                                numMatches++;
                            }


                        // Quests needing a higher difficulty than the guild can currently handle
                        // are rejected; -1 means no minimum.
                        if (valid)
                            if (quest.RequiredMinDifficulty != -1 && GuildManager.Instance.GetCurrentMaxDifficultyWeCanDo() < quest.RequiredMinDifficulty)
                                valid = false;

                        // A quest used before stays off the boards until MinDaysBeforeRepeat days
                        // after its last finish, for example finished on day 100 with 30 days
                        // means allowed from day 130.
                        if (valid)
                            if (quest.NumTimesUsed > 0 && WorldInfo.Instance.CurrentDaySinceStartOfTime < quest.LastDateFinished + quest.MinDaysBeforeRepeat)
                                valid = false;

                        // Quests tied to the scourge target are kept only for the city under siege
                        // while the scourge is active or breaches are open.
                        if (valid && quest.AssociatedCity == "ScourgeTarget")
                        {
                            valid = false;
                            if (RealmSimManager.Instance.ScourgeDragonManager.WorldState == ScourgeWorldState.ScourgeActive ||
                                RealmSimManager.Instance.ScourgeDragonManager.WorldState == ScourgeWorldState.VoidBreaches)
                                if (UniqueId == RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege.UniqueId)
                                    valid = true;
                        }

                        if (valid && numMatches < 3)
                            if (QuestByLoc[quest.QuestGiverLocation].Count < 4)
                            {
                                tooMany = 0;
                                QuestByLoc[quest.QuestGiverLocation].Add(quest);
                            }
                    }
                }
        }
    }

    /// <summary>
    /// Sums the Value of every matching effect across this city's active regional events; with none
    /// the result is 0.
    /// </summary>
    public float GetTotalValueModifierFromRegionalEventEffect(WorldEventEffectsEnum effect)
    {
        var activeEvents = WorldInfo.Instance.GetActiveRegionalEvents(UniqueId);
        var amount = 0f;
        for (var i = 0; i < activeEvents.Count; ++i)
        for (var j = 0; j < activeEvents[i].EventData.Effects.Count; j++)
            if (activeEvents[i].EventData.Effects[j].EffectId == effect)
                amount += activeEvents[i].EventData.Effects[j].Value;
        return amount;
    }

    /// <summary>
    /// Rebuilds the market: two common and two uncommon slots are guaranteed, and the city's extra
    /// gear slots beyond four are rolled into tiers. Common slots draw armor, uncommon draw
    /// weapons, rare draw offhand items.
    /// </summary>
    public void RepopulateItemsInStock()
    {
        var numCommonGear = 2;
        var numUncommonGear = 2;
        var numRareGear = 0;
        // Example: 7 gear slots plus a +1 event modifier gives 8, minus 4 leaves 4 extra rolls; a
        // negative result is clamped to 0.
        var numGearItems = DynamicDataManager.Instance.CityData[UniqueId].GearSlots;
        numGearItems += (int) GetTotalValueModifierFromRegionalEventEffect(WorldEventEffectsEnum
            .GearQuantity);
        numGearItems -= 4;
        numGearItems = Mathf.Max(0, numGearItems);
        for (var i = 0; i < numGearItems; ++i)
        {
            // Rolls 0 to 9: 0 to 4 adds a common slot (50%), 5 to 8 an uncommon one (40%), and 9 a
            // rare one (10%).
            var typeRoll = Random.Range(0, 10);
            if (typeRoll <= 4)
                numCommonGear++;
            else if (typeRoll <= 8)
                numUncommonGear++;
            else
                numRareGear++;
        }

        var minEquipLv = 0;
        // Minimum equipment level steps up with renown: up to 3 gives 0, up to 9 gives 1, up to 20
        // gives 2, up to 30 gives 3, and above 30 gives 4.
        if (GuildManager.Instance.Upgrades.RenownLevel <= 3)
            minEquipLv = 0;
        else if (GuildManager.Instance.Upgrades.RenownLevel <= 9)
            minEquipLv = 1;
        else if (GuildManager.Instance.Upgrades.RenownLevel <= 20)
            minEquipLv = 2;
        else if (GuildManager.Instance.Upgrades.RenownLevel <= 30)
            minEquipLv = 3;
        else
            minEquipLv = 4;

        // The cast applies to the modifier before the comparison, so a total of 0.5 truncates to 0
        // and adds nothing; only a total of at least 1 raises the level by one.
        minEquipLv += (int) GuildManager.Instance.GetTotalValueModifierFromRegionalEventEffect(this,
            WorldEventEffectsEnum.GearQualityChange) > 0
            ? 1
            : 0;

        var eqp = new List<string>(DynamicDataManager.Instance.CityData[UniqueId].KnownForGear);
        // Cities known for shields that rolled fewer than two rare slots get two more rare slots,
        // each paid for by one common and one uncommon slot when those are above zero.
        if (eqp.Contains("shield") && numRareGear < 2)
        {
            numRareGear += 2;
            if (numUncommonGear > 0)
                numUncommonGear--;
            if (numCommonGear > 0)
                numCommonGear--;
        }

        ItemsInStock = new List<string>();
        var itemIds = DynamicDataManager.Instance.LootManager.GetArmorIds(minEquipLv, true, eqp);
        // Ids are taken from the front of each list and the last remaining id is never removed, so
        // a short list repeats its last id until the tier count is met.
        if (itemIds != null)
            for (var idx = 0; idx < numCommonGear && itemIds.Count > 0; idx++)
            {
                ItemsInStock.Add(itemIds[0]);
                if (itemIds.Count > 1)
                    itemIds.RemoveAt(0);
            }

        itemIds = DynamicDataManager.Instance.LootManager.GetWeaponIds(minEquipLv, true, eqp);
        for (var idx = 0; idx < numUncommonGear && itemIds.Count > 0; idx++)
        {
            ItemsInStock.Add(itemIds[0]);
            if (itemIds.Count > 1)
                itemIds.RemoveAt(0);
        }

        itemIds = DynamicDataManager.Instance.LootManager.GetOffhand(minEquipLv, true, eqp);
        for (var idx = 0; idx < numRareGear && itemIds.Count > 0; idx++)
        {
            ItemsInStock.Add(itemIds[0]);
            // Offhand ids are dropped only when the roll is 51 to 99, a 49% chance, so the same
            // offhand often fills several rare slots.
            if (itemIds.Count > 1 && Random.Range(0, 100) > 50)
                itemIds.RemoveAt(0);
        }

        // The allowed-goods list is rebuilt from the fresh trade goods so the two lists always
        // match after a restock.
        TradeGoodItems = DynamicDataManager.Instance.LootManager.GetRegionalResources(this, false, true);
        TradeGoodItemsAllowed = new List<ResourceId>();
        foreach (var tg in TradeGoodItems)
            TradeGoodItemsAllowed.Add(tg.TradeGood);
    }

    /// <summary>
    /// Reacts only when the house that changed taxes rules this city. All three tax opinions are
    /// cleared first so exactly one remains, and any tax level outside Low, Medium and High falls
    /// back to the Low opinion.
    /// </summary>
    public void OnCivilianTaxesChanged(SimSizeEnum amount, SimRulingHouse house)
    {
        if (house == Ruler)
        {
            ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.CivilianTaxesLow);
            ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.CivilianTaxesMedium);
            ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.CivilianTaxesHigh);
            var m = OpinionModifierEnum.CivilianTaxesLow;
            switch (amount)
            {
                case SimSizeEnum.Low:
                    m = OpinionModifierEnum.CivilianTaxesLow;
                    break;
                case SimSizeEnum.Medium:
                    m = OpinionModifierEnum.CivilianTaxesMedium;
                    break;
                case SimSizeEnum.High:
                    m = OpinionModifierEnum.CivilianTaxesHigh;
                    break;
            }

            ReputationWithRulers.AddOpinionMod(m);
        }
    }

    /// <summary>
    /// Same pattern as the tax handler, applied to the three personal-levy opinions.
    /// </summary>
    public void OnPersonalLeviesChanged(SimSizeEnum amount, SimRulingHouse house)
    {
        if (house == Ruler)
        {
            ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.PersonalLeviesLow);
            ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.PersonalLeviesMedium);
            ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.PersonalLeviesHigh);
            var m = OpinionModifierEnum.PersonalLeviesLow;
            switch (amount)
            {
                case SimSizeEnum.Low:
                    m = OpinionModifierEnum.PersonalLeviesLow;
                    break;
                case SimSizeEnum.Medium:
                    m = OpinionModifierEnum.PersonalLeviesMedium;
                    break;
                case SimSizeEnum.High:
                    m = OpinionModifierEnum.PersonalLeviesHigh;
                    break;
            }

            ReputationWithRulers.AddOpinionMod(m);
        }
    }

    /// <summary>
    /// Applies a handover to a new ruling house. Both snapshots below must be taken before Them
    /// changes and before OnRulerFaithChanged rewrites the religion opinions, because the
    /// carry-over opinions compare old and new state.
    /// </summary>
    public void OnRulerChanged()
    {
        if (stageObject != null) stageObject.OnRulingHouseUpdated();

        // If Them is already set and matches the current ruler, there is no handover to apply.
        if (ReputationWithRulers != null && ReputationWithRulers.Them != null && Ruler.UNIQUE_ID == ReputationWithRulers.Them.UNIQUE_ID)
            return;
        
        // On first creation Us is set to the ruler; later handovers change only Them.
        if (ReputationWithRulers == null)
        {
            ReputationWithRulers = new SimHouseReputationData();
            ReputationWithRulers.Us = Ruler;
        }

        // If the previous house is at war with the new one, the previous house gains a TookMyCity
        // opinion of the new ruler.
        if (ReputationWithRulers.Them != null && Ruler.GetAreWeAtWarWithHouse(ReputationWithRulers.Them) != null)
        {
            SimHouseDataManager.Instance.HouseRep[ReputationWithRulers.Them.UNIQUE_ID][Ruler.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.TookMyCity);
        }
            
        var wasMartyr = ReputationWithRulers.HasOpinion(OpinionModifierEnum.OfficialReligionIsMine);
        var revered = ReputationWithRulers.GetRelationshipStatus() >= RelationshipStatus.GREAT_FRIENDS;
        ReputationWithRulers.Them = Ruler;
        // The else binds to the inner if, so NewGovernmentWorse is added only when the city
        // already has a reputation entry for the new house and its Rep is below zero; with no
        // entry neither opinion is added.
        if (ReputationWithFaction.ContainsKey(Ruler.UNIQUE_ID))
            if (ReputationWithFaction[Ruler.UNIQUE_ID].Rep >= 0)
            ReputationWithRulers.AddOpinionMod(OpinionModifierEnum.NewGovernmentBetter);
            else
            {
                ReputationWithRulers.AddOpinionMod(OpinionModifierEnum.NewGovernmentWorse);
            }

        OnRulerFaithChanged();
        var chosen = ReputationWithRulers.HasOpinion(OpinionModifierEnum.OfficialReligionIsMine);
        // A city that shared the old ruler's faith but not the new one's records the former ruler
        // as a martyr.
        if (wasMartyr && !chosen)
            ReputationWithRulers.AddOpinionMod(OpinionModifierEnum.FormerRulerWasMartyr);
        // If relations with the old ruler were GREAT_FRIENDS or better, the city records the
        // former ruler as revered.
        if (revered)
            ReputationWithRulers.AddOpinionMod(OpinionModifierEnum.FormerRulerWasRevered);
        CityResources.OnRulerChange();
    }

    /// <summary>
    /// Re-evaluates faith opinions after a ruler or religion change; it assigns a default religion
    /// first when none is set, and it requires Ruler and ReputationWithRulers to exist.
    /// </summary>
    public void OnRulerFaithChanged()
    {
        if (MajorReligion == null) SetDefaultReligion();
        if (MajorReligion != null)
        {
            // Matching faiths replace the two "not mine" opinions with OfficialReligionIsMine,
            // then one of the enforced or not-enforced opinions replaces the other.
            if (MajorReligion.ReligionName == Ruler.PersonInCharge.ReligionName)
            {
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.AnotherReligionIsEnforced);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.OfficialReligionIsNotMine);
                ReputationWithRulers.AddOpinionMod(
                    DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.OfficialReligionIsMine]);
                if (Ruler.PersonInCharge.IsReligionEnforced)
                {
                    ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.MyReligionIsNotEnforced);
                    ReputationWithRulers.AddOpinionMod(
                        DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.MyReligionIsEnforced]);
                }
                else
                {
                    ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.MyReligionIsEnforced);
                    ReputationWithRulers.AddOpinionMod(
                        DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.MyReligionIsNotEnforced]);
                }
            }
            else
            {
                // A differing faith clears the three matching-faith opinions, adds
                // OfficialReligionIsNotMine, and adds AnotherReligionIsEnforced only when the
                // ruler enforces a religion.
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.MyReligionIsNotEnforced);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.MyReligionIsEnforced);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.OfficialReligionIsMine);
                ReputationWithRulers.AddOpinionMod(
                    DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.OfficialReligionIsNotMine]);
                if (Ruler.PersonInCharge.IsReligionEnforced)
                    ReputationWithRulers.AddOpinionMod(
                        DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.AnotherReligionIsEnforced]);
            }

            // For each city with a different ruler, both houses' opinions of each other switch
            // between SameFaith and DifferentFaith. The test compares the other ruler's personal
            // faith with this city's MajorReligion, and SimHouseDataManager.HouseRep needs entries
            // for both directions.
            if (kingdom != null)
                foreach (var it in RealmSimManager.Instance.GetCities())
                {
                    if (it.Ruler != Ruler)
                        if (it.Ruler.PersonInCharge.ReligionName == MajorReligion.ReligionName)
                        {
                            SimHouseDataManager.Instance.HouseRep[it.Ruler.UNIQUE_ID][Ruler.UNIQUE_ID]
                                .RemoveOpinionsByType(OpinionModifierEnum.DifferentFaith);
                            SimHouseDataManager.Instance.HouseRep[it.Ruler.UNIQUE_ID][Ruler.UNIQUE_ID].AddOpinionMod(
                                DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.SameFaith]);

                            SimHouseDataManager.Instance.HouseRep[Ruler.UNIQUE_ID][it.Ruler.UNIQUE_ID]
                                .RemoveOpinionsByType(OpinionModifierEnum.DifferentFaith);
                            SimHouseDataManager.Instance.HouseRep[Ruler.UNIQUE_ID][it.Ruler.UNIQUE_ID].AddOpinionMod(
                                DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.SameFaith]);
                        }
                        else
                        {
                            SimHouseDataManager.Instance.HouseRep[it.Ruler.UNIQUE_ID][Ruler.UNIQUE_ID]
                                .RemoveOpinionsByType(OpinionModifierEnum.SameFaith);
                            SimHouseDataManager.Instance.HouseRep[it.Ruler.UNIQUE_ID][Ruler.UNIQUE_ID].AddOpinionMod(
                                DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.DifferentFaith]);

                            SimHouseDataManager.Instance.HouseRep[Ruler.UNIQUE_ID][it.Ruler.UNIQUE_ID]
                                .RemoveOpinionsByType(OpinionModifierEnum.SameFaith);
                            SimHouseDataManager.Instance.HouseRep[Ruler.UNIQUE_ID][it.Ruler.UNIQUE_ID].AddOpinionMod(
                                DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.DifferentFaith]);
                        }
                }

            if (Ruler.Faction != null) UpdateFactionReligiousOpinions();
        }
    }

    /// <summary>
    /// Creates a reputation entry for each other house in the ruler's faction when missing, then
    /// sets SameFaith or DifferentFaith by comparing that house's MajorReligion with this city's.
    /// </summary>
    public void UpdateFactionReligiousOpinions()
    {
        for (var i = 0; i < Ruler.Faction.AllHouses.Count; ++i)
            if (Ruler.Faction.AllHouses[i] != Ruler)
            {
                if (!ReputationWithFaction.ContainsKey(Ruler.Faction.AllHouses[i].UNIQUE_ID))
                {
                    ReputationWithFaction[Ruler.Faction.AllHouses[i].UNIQUE_ID] = new SimHouseReputationData();
                    ReputationWithFaction[Ruler.Faction.AllHouses[i].UNIQUE_ID].Us = Ruler;
                    ReputationWithFaction[Ruler.Faction.AllHouses[i].UNIQUE_ID].Them = Ruler.Faction.AllHouses[i];
                }

                if (Ruler.Faction.AllHouses[i].MajorReligion.ReligionName == MajorReligion.ReligionName)
                {
                    ReputationWithFaction[Ruler.Faction.AllHouses[i].UNIQUE_ID].RemoveOpinionsByType(OpinionModifierEnum.DifferentFaith);
                    ReputationWithFaction[Ruler.Faction.AllHouses[i].UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.SameFaith);
                }
                else
                {
                    ReputationWithFaction[Ruler.Faction.AllHouses[i].UNIQUE_ID].RemoveOpinionsByType(OpinionModifierEnum.SameFaith);
                    ReputationWithFaction[Ruler.Faction.AllHouses[i].UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.DifferentFaith);
                }
            }
    }

    /// <summary>
    /// Walks the distance list in ascending order and stops at the first city beyond distance or
    /// the first city without a ruler, which is logged; with excludeThoseWithSameRuler, cities of
    /// this city's ruler are skipped but the walk continues.
    /// </summary>
    public List<CityDistanceObject> GetNearbyCities(float distance, bool excludeThoseWithSameRuler)
    {
        var results = new List<CityDistanceObject>();
        foreach (var cdo in DistanceBetweenCities)
        {
            if (cdo.City.Ruler == null)
                Debug.LogError("c.City.Ruler = null");
            if (cdo.Distance > distance) break;
            if (cdo.City.Ruler == null) break;
            if (excludeThoseWithSameRuler && cdo.City.Ruler == Ruler)
            {
                //don't add
            }
            else
            {
                results.Add(cdo);
            }
        }

        return results;
    }

    /// <summary>
    /// Builds recruits and appends them to PotentialRecruits without clearing it. The city's common
    /// classes are taken first, one per remaining count, and each raises that class's weight by 50;
    /// the rest are drawn by weight.
    /// </summary>
    public void AddPotentialRecruits(int recruitCount)
    {
        var vec = new List<PlayerBaseClass>();
        // Demo mode adds a Huntress and a Valkyrie up front and then requests three more, while
        // the prologue overrides the count to four.
        if (Boot.DEMO_MODE)
        {
            vec.Add(new Huntress());
            vec.Add(new Valkyrie());
            recruitCount = 3;
        }
        
        if (GuildManager.Instance.AreWeInPrologue)
            recruitCount = 4;

        var tank_included = false;
        // Weights for Guardian, Stormcaller, Pyrolancer, Pugilist, Huntress, Icebinder, Balladeer
        // and Valkyrie, in that order, each starting at 100.
        int[] npc_types = { 100, 100, 100, 100, 100, 100, 100, 100 };
        foreach (var cls in DynamicDataManager.Instance.CityData[UniqueId].CommonClassToRecruit)
        {
            if (recruitCount > 0)
            {
                recruitCount--;
                switch (cls.ToLowerInvariant())
                {
                    case "guardian":
                        npc_types[0] += 50;
                        vec.Add(new Guardian());
                        tank_included = true;
                        break;
                    case "stormcaller":
                        npc_types[1] += 50;
                        vec.Add(new Stormcaller());
                        break;
                    case "pyrolancer":
                        npc_types[2] += 50;
                        vec.Add(new Pyrolancer());
                        break;
                    case "pugilist":
                        npc_types[3] += 50;
                        vec.Add(new Pugilist());
                        break;
                    case "huntress":
                        npc_types[4] += 50;
                        vec.Add(new Huntress());
                        break;
                    case "icebinder":
                        npc_types[5] += 50;
                        vec.Add(new Icebinder());
                        break;
                    case "balladeer":
                        npc_types[6] += 50;
                        vec.Add(new Balladeer());
                        break;
                    case "valkyrie":
                        npc_types[7] += 50;
                        vec.Add(new Valkyrie());
                        break;
                }
            }
        }

        // Weighted draw over cumulative weights: with all weights at 100 the sum is 800, and a
        // roll of 150 fails the first test (150 > 100), then passes the second (150 <= 200) and
        // picks Stormcaller. Each pick lowers that class's weight by 75 so repeats become less
        // likely.
        for (var i = 0; i < recruitCount; ++i)
        {
            var idx = UnityEngine.Random.Range(0, npc_types.Sum());
            var tmp = 0;
            if (idx <= npc_types[0] + tmp)
            {
                npc_types[0] -= 75;
                vec.Add(new Guardian());
                tank_included = true;
            }
            else
            {
                tmp += npc_types[0];
                if (idx <= npc_types[1] + tmp)
                {
                    npc_types[1] -= 75;
                    vec.Add(new Stormcaller());
                }
                else
                {
                    tmp += npc_types[1];
                    if (idx <= npc_types[2] + tmp)
                    {
                        npc_types[2] -= 75;
                        vec.Add(new Pyrolancer());
                    }
                    else
                    {
                        tmp += npc_types[2];
                        if (idx <= npc_types[3] + tmp)
                        {
                            npc_types[3] -= 75;
                            vec.Add(new Pugilist());
                        }
                        else
                        {
                            tmp += npc_types[3];
                            // In demo mode any draw that reaches this branch becomes a Huntress,
                            // so Icebinder, Balladeer and Valkyrie are never drawn.
                            if (idx <= npc_types[4] + tmp || Boot.DEMO_MODE)
                            {
                                npc_types[4] -= 75;
                                vec.Add(new Huntress());
                            }
                            else
                            {
                                tmp += npc_types[4];
                                if (idx <= npc_types[5] + tmp)
                                {
                                    npc_types[5] -= 75;
                                    vec.Add(new Icebinder());
                                }
                                else
                                {
                                    tmp += npc_types[5];
                                    if (idx <= npc_types[6] + tmp)
                                    {
                                        npc_types[6] -= 75;
                                        vec.Add(new Balladeer());
                                    }
                                    else
                                    {
                                        // Anything beyond the first seven cumulative bands falls
                                        // through to Valkyrie.
                                        npc_types[7] -= 75;
                                        vec.Add(new Valkyrie());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // During the prologue a Guardian is put at the front when no Guardian was produced, which
        // adds one recruit beyond the count.
        if (!tank_included && GuildManager.Instance.AreWeInPrologue)
            vec.Insert(0, new Guardian());

        var adjustment =
            Utility.RoundToInt(GuildManager.Instance.GetTotalValueModifierFromRegionalEventEffect(this, WorldEventEffectsEnum.RecruitLevel));
        var cgl = GuildManager.Instance.Upgrades.RenownLevel;
        // Bonus levels grow with renown and are capped at 13; renown 9 gives 9 / 2.25 = 4.
        var max_bonus_lv = Utility.RoundToInt(Mathf.Min(13, GuildManager.Instance.Upgrades.RenownLevel / 2.25f));
        var promote_pts = 0;
        // Each renown tier passed gives a 76% chance (rolls 0 to 75 of 0 to 99) of more promotion
        // points, 1 point for the first two tiers and 2 for each later tier.
        if (cgl >= 3 && UnityEngine.Random.Range(0, 100) <= 75)
            promote_pts++;
        if (cgl >= 6 && UnityEngine.Random.Range(0, 100) <= 75)
            promote_pts++;
        if (cgl >= 10 && UnityEngine.Random.Range(0, 100) <= 75)
            promote_pts += 2;
        if (cgl >= 16 && UnityEngine.Random.Range(0, 100) <= 75)
            promote_pts += 2;
        if (cgl >= 25 && UnityEngine.Random.Range(0, 100) <= 75)
            promote_pts += 2;
        if (cgl >= 32 && UnityEngine.Random.Range(0, 100) <= 75)
            promote_pts += 2;
        if (cgl >= 40 && UnityEngine.Random.Range(0, 100) <= 75)
            promote_pts += 2;

        // Per recruit, bonus steps fall between promote_pts plus the event adjustment and the
        // capped bonus. Example: 3 steps give a base level from 19 up to 25 (max 26 exclusive),
        // after which three forced level-ups are applied on top.
        foreach (var new_recruit in vec)
        {
            var bonus_steps = Mathf.Max(0, max_bonus_lv + adjustment);
            bonus_steps = UnityEngine.Random.Range(promote_pts + adjustment, bonus_steps);
            var min = 18 + bonus_steps / 2;
            var max = Mathf.Min(35, 20 + bonus_steps * 2);
            var lv = UnityEngine.Random.Range(min, max);
            new_recruit.Init(false, "", "", lv, false);
            for (var i = 0; i < bonus_steps; i++) new_recruit.ForceLevelUp(true);
            PotentialRecruits.Add(new_recruit);
        }
    }

    /// <summary>
    /// Each unit's Strength times MilitaryUnit.Amount, summed; an empty garrison gives 0.
    /// </summary>
    public float GetMilitaryStrength()
    {
        return MilitaryUnits.Sum(s => s.Strength) * MilitaryUnit.Amount;
    }

    /// <summary>
    /// Removes and returns the first units in garrison order; the count is truncated, so 0.5 of 7
    /// units hands over 3, and 0 hands over none.
    /// </summary>
    public List<MilitaryUnit> GetMilitaryUnits(float percentOfUnits)
    {
        var units = new List<MilitaryUnit>();
        var unitsToTake = (int) (percentOfUnits * MilitaryUnits.Count);
        units.AddRange(MilitaryUnits.GetRange(0, unitsToTake));
        MilitaryUnits.RemoveRange(0, unitsToTake);
        return units;
    }

    /// <summary>
    /// Compares faction references, so two rulers with no faction count as the same faction; both
    /// cities need a ruler.
    /// </summary>
    public bool AreWeInSameFaction(CityDetails city)
    {
        return city.Ruler.Faction == Ruler.Faction;
    }

    public ResourceTracker FindResourceWeNeedTheMost(ResourceId exclude)
    {
        return CityResources.FindResourceWeNeedTheMost(exclude);
    }

    /// <summary>
    /// Trade needs a known distance that is within the other city's MaxTradeDistance (700 unless
    /// loaded otherwise); a null city or an unknown distance returns false.
    /// </summary>
    public bool CanTradeWithCity(CityDetails city)
    {
        if (city == null) return false;

        if (!DistanceBetweenCitiesDictionary.ContainsKey(city.UniqueId))
        {
            return false;
        }
        
        var curDistance = DistanceBetweenCitiesDictionary[city.UniqueId].Distance;

        if (curDistance > city.MaxTradeDistance)
            return false;

        return true;
    }

    /// <summary>
    /// Starts the distance search as a coroutine; callers can poll IsSearchingForCityDistances to
    /// know when it is done.
    /// </summary>
    public void InitCityDistances()
    {
        IsSearchingForCityDistances = true;
        SystemsManager.Instance.StartChildCoroutine(CalculateCityDistances());
    }

    /// <summary>
    /// Requests distances one city at a time and yields a frame while the manager's shared search
    /// flag is set, so only one request is in flight. This city is in the list too.
    /// </summary>
    private IEnumerator CalculateCityDistances()
    {
        var cityList = RealmSimManager.Instance.GetCities();
        for (var i = 0; i < cityList.Count; ++i)
        {
            RealmSimManager.Instance.GetDistanceBetweenCities(this, cityList[i]);
            while (RealmSimManager.Instance.IsSearchingDistancesBetweenCities) yield return null;
        }

        IsSearchingForCityDistances = false;
    }

    /// <summary>
    /// Yearly step: a good economy adds StableEconomy, suspicion is cleared and then re-added with
    /// a 20% chance (rolls 0 to 19), and peace or war opinions are refreshed before the economy
    /// flag, war flag and market stock are reset.
    /// </summary>
    public void OnEndOfYear()
    {
        if (DoWeHaveAGoodEconomy())
                ReputationWithRulers.AddOpinionMod(
                    DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.StableEconomy]);

        ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.SuspiciousOpinion); //Remove suspicion

        if (UnityEngine.Random.Range(0, 100) < 20)
            ReputationWithRulers.AddOpinionMod(
                DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.SuspiciousOpinion]);


        // Without a CityAtWar opinion the city gains CityAtPeace; with one, a negative yearly
        // change on it is flipped to positive, so that opinion's drift reverses each year.
        if (!ReputationWithRulers.HasOpinion(OpinionModifierEnum.CityAtWar))
        {
            ReputationWithRulers.AddOpinionMod(OpinionModifierEnum.CityAtPeace, true, true);
        }
        else
        {
            var cAtWar = ReputationWithRulers.GetOpinionIfExists(OpinionModifierEnum.CityAtWar);
            if (cAtWar.Count > 1)
                Debug.LogError("We should never have more than 1 of these");
            if (cAtWar[0].YearlyChange < 0)
                cAtWar[0].YearlyChange *= -1;
        }
        
        HasHadGoodEconomy = true;
        HaveWeBeenToWarThisYear = RealmSimManager.Instance.GetIsInActiveWar(Ruler);
        RepopulateItemsInStock();
    }

    private bool DoWeHaveAGoodEconomy()
    {
        return CityResources.DoWeHaveAGoodEconomy();
    }

    /// <summary>
    /// Works out how many units to add this month (or remove, if the result is negative) from ruler
    /// traits, war, claims and regional events. Example: a Militant ruler with a good economy at
    /// war gains 2 + 3 = 5, plus 1 per HouseTensions-type event.
    /// </summary>
    private void UpdateMilitaryStrength()
    {
        var activeEvents = WorldInfo.Instance.GetActiveRegionalEvents(UniqueId);
        var atwar = RealmSimManager.Instance.GetIsInActiveWar(Ruler);
        var amt = 0;
        if (Ruler != null)
        {
            if (Ruler.PersonInCharge.Stats.Traits.ContainsKey(RulerTraitsEnum.Militant))
                amt += HasHadGoodEconomy ? 2 : 1;
            else if (Ruler.PersonInCharge.Stats.Traits.ContainsKey(RulerTraitsEnum.Pacifist))
                amt += HasHadGoodEconomy ? 1 : 0;
            if (Ruler.PersonInCharge.Stats.Traits.ContainsKey(RulerTraitsEnum.Thrifty))
                amt +=  HasHadGoodEconomy ? 0 : -1;
            if (Ruler.PersonInCharge.Stats.Traits.ContainsKey(RulerTraitsEnum.Tyrant))
                amt +=  HasHadGoodEconomy ? 2 : 1;
            if (atwar)
                amt += 3;
            else if (Ruler.Faction != null && Ruler.Faction.CheckIfCanRebelAgainstLiege(Ruler, false))
                amt += 1;
            // A ruler who has not gone to war in over 1000 days loses one point.
            if (WorldInfo.Instance.CurrentDaySinceStartOfTime - Ruler.LastDayWeWentToWar > 1000) amt -= 1;
            if (Ruler.PersonInCharge.Claims.Count > 0)
                amt += 1;
        }

        foreach (var activeEvent in activeEvents)
            switch (activeEvent.EventData.EventId)
            {
                case RegionalWorldEventEnum.HouseTensions:
                case RegionalWorldEventEnum.ResourceDispute:
                case RegionalWorldEventEnum.Rebellion:
                case RegionalWorldEventEnum.Revolt:
                case RegionalWorldEventEnum.VoidspawnActivity:
                    amt++;
                    break;
                case RegionalWorldEventEnum.PreWar:
                    amt += 2;
                    break;
            }

        // Negative totals shrink only garrisons above 15 units, removing one random unit per
        // point; smaller garrisons are left unchanged.
        if (MilitaryUnits.Count > 15 && amt < 0)
        {
            while (amt++ < 0) MilitaryUnits.RemoveAt(Random.Range(0, MilitaryUnits.Count));
            return;
        }

        // The cap check lets Count reach max + 1: with max 10, units are added until there are 11.
        // Every unit added here costs wealth.
        var max = (int) (RealmSimManager.Instance.Variables.Data.MilitaryResourceLargeCityMax / MilitaryUnit.Amount);
        for (var i = 0; i < amt; ++i)
        {
            if (MilitaryUnits.Count - 1 >= max) break;
            AddMilitaryUnit();
        }
    }

    /// <summary>
    /// Monthly step: one bad month clears the yearly good-economy flag, then the garrison is
    /// adjusted and market coin is reset.
    /// </summary>
    public void OnEndOfMonth()
    {
        var good = DoWeHaveAGoodEconomy();
        if (!good)
            HasHadGoodEconomy = false;
        
        UpdateMilitaryStrength();

        // Base coin is 3000 for high, 2000 for medium, and 1500 for low or unrecognised. A good
        // economy adds 500, then the regional multiplier applies, so medium with a good economy
        // and a 1.2 multiplier gives 2500 × 1.2 = 3000; the result is capped at 5000.
        var normCoin = 1500;
        switch (DynamicDataManager.Instance.CityData[UniqueId].MarketCoin.ToLowerInvariant())
        {
            case "high":
                normCoin = 3000;
                break;
            case "medium":
                normCoin = 2000;
                break;
            case "low":
                normCoin = 1500;
                break;
        }

        if (good) normCoin += 500;
        CoinOnHand = Utility.RoundToInt(normCoin * GuildManager.Instance.GetValueMultipliedTogetherModifierFromRegionalEventEffect(
            WorldEventEffectsEnum.MarketCoinChange));
        CoinOnHand = Mathf.Min(5000, CoinOnHand);
    }


    /// <summary>
    /// The parameterless form always charges wealth.
    /// </summary>
    public void AddMilitaryUnit()
    {
        AddMilitaryUnit(true);
    }

    /// <summary>
    /// Each new unit has Strength 1 and carries this city's id; with costWealth,
    /// MilitaryUnit.Amount is removed from the city's Wealth resource.
    /// </summary>
    public void AddMilitaryUnit(bool costWealth)
    {
        var unit = new MilitaryUnit();
        unit.CityId = UniqueId;
        unit.Strength = 1;
        MilitaryUnits.Add(unit);
        if (costWealth) CityResources.GetResource(ResourceId.Wealth).RemoveResource(MilitaryUnit.Amount);
    }

    /// <summary>
    /// Raids for a scarce resource. With no target yet, the first nearby city within 1500 whose
    /// ruler can be warred on is chosen; if none qualifies, the tracker's raid timers reset. This
    /// method does not clear RaidTarget once set.
    /// </summary>
    public void RaidForResource(ResourceTracker r)
    {
        if (r.RaidTarget == null)
        {
            var nearby = GetNearbyCities(1500, false);
            for (var i = 0; i < nearby.Count; i++)
            {
                if (Ruler.CanWeGoToWarWithHouse(nearby[i].City.Ruler))
                {
                    r.RaidTarget = nearby[i].City;
                    break;
                }
            }

            if (r.RaidTarget == null)
            {
                r.NextDayOfRaid = 0;
                r.DaysRunningLow = 0;
            }
        }

        // A raid happens only after the tracker's own raid day and the shared cooldown have both
        // passed; a successful trigger pushes the shared cooldown 240 days ahead for every city.
        if (WorldInfo.Instance.CurrentDaySinceStartOfTime > r.NextDayOfRaid &&
            WorldInfo.Instance.CurrentDaySinceStartOfTime > SimHouseDataManager.Instance.NextDayOfResourceRaidAllowed)
        {
            r.NextDayOfRaid = 0;
            r.DaysRunningLow = 0;
            if (r.RaidTarget != null)
            {
                var atkr = Ruler;
                var defndrRlr = r.RaidTarget.Ruler;
                var atkrCity = this;
                var defCity = r.RaidTarget;
                if (defndrRlr != null)
                {
                    WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.ResourceDispute, this);
                    WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.ResourceDispute, r.RaidTarget);
                    SimHouseDataManager.Instance.NextDayOfResourceRaidAllowed =
                        WorldInfo.Instance.CurrentDaySinceStartOfTime + 240;
                    // Strength is garrison strength plus (Warfare + Scheming) × 10; for example 40
                    // + (3 + 2) × 10 = 90. Ties count as failure.
                    var attackStrength = atkr.GetMilitaryStrength(false) +
                                 (atkr.PersonInCharge.Stats.Warfare + atkr.PersonInCharge.Stats.Scheming) * 10f;
                    var defenseStrength = defndrRlr.GetMilitaryStrength(false) +
                                 (defndrRlr.PersonInCharge.Stats.Warfare + defndrRlr.PersonInCharge.Stats.Scheming) *
                                 10f;
                    SimHouseDataManager.Instance.HouseRep[defndrRlr.UNIQUE_ID][atkr.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.RaidedMyLands, false);
                    // Every ruler of a city within 2000 of the defender, except the attacker,
                    // gains a Raider opinion of the attacker, including the defender's own house
                    // when its city lies inside that range.
                    var houseRaiders = new List<SimRulingHouse>();
                    var defenderNeighborCities = defCity.GetNearbyCities(2000, false);
                    foreach (var cdo in defenderNeighborCities)
                        if (!houseRaiders.Contains(cdo.City.Ruler))
                            houseRaiders.Add(cdo.City.Ruler);
                    houseRaiders.Remove(atkr);
                    foreach (var house in houseRaiders)
                    {
                        SimHouseDataManager.Instance.HouseRep[house.UNIQUE_ID][atkr.UNIQUE_ID].AddOpinionMod(OpinionModifierEnum.Raider, true);
                    }
                    if (attackStrength > defenseStrength)
                    {
                        Debug.Log("Raid was a success Raider " + atkrCity.CityNameDisplay + " | Defender " + defCity.CityNameDisplay);
                        // Success moves the configured resource amount and wealth amount from the
                        // defender to this city.
                        var rTrk = atkrCity.GetResource(r.ResourceId);
                        defCity.GetResource(r.ResourceId)
                            .RemoveResource(RealmSimManager.Instance.Variables.Data.ResourceLostFromRaid);
                        rTrk.AddResource(RealmSimManager.Instance.Variables.Data.ResourceLostFromRaid);
                        defCity.GetResource(ResourceId.Wealth)
                            .RemoveResource(RealmSimManager.Instance.Variables.Data.WealthLostFromRaid);
                        atkrCity.GetResource(ResourceId.Wealth)
                            .AddResource(RealmSimManager.Instance.Variables.Data.WealthLostFromRaid);
                    }
                    else
                    {
                        Debug.Log("Raid was a failure Raider " + atkrCity.CityNameDisplay + " | Defender " + defCity.CityNameDisplay);
                        // Failure costs units: two units lose one, three or more lose two, and a
                        // garrison of one or none ends empty.
                        if (MilitaryUnits.Count >= 2)
                            MilitaryUnits.RemoveRange(0, Mathf.Min(2, MilitaryUnits.Count - 1));
                        else
                            MilitaryUnits = new List<MilitaryUnit>();
                    }
                }
            }
        }
    }

    public ResourceTracker GetResource(ResourceId id)
    {
        return CityResources.GetResource(id);
    }

    /// <summary>
    /// Daily step. Its order matters: quest shuffle, reputation updates, status handling,
    /// resources, ten-day refreshes, raids, the revolt tick, then daily consumption.
    /// </summary>
    public void AdvanceDay()
    {
        // Repeatable quests are reshuffled only while the world map is showing; otherwise the
        // reshuffle waits until it is.
        if (WorldInfo.Instance.CurrentDaySinceStartOfTime > NextQuestShuffleDay)
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
            {
                RealmSimManager.Instance.RepopulateRepeatableQuestInHubs(this, true, false);
                NextQuestShuffleDay = WorldInfo.Instance.CurrentDaySinceStartOfTime + (int) Random.Range(30f, 45f);
            }

        ReputationWithRulers.UpdateLogic();
        foreach (var keyVal in ReputationWithFaction) keyVal.Value.UpdateLogic();
        // A destroyed city is rebuilt once its revert day passes: Razed is swapped for Rebuilding
        // and the status returns to NORMAL.
        if (Status == CityStatus.DESTROYED)
        {
            if (WorldInfo.Instance.CurrentDaySinceStartOfTime > RevertToNormalInNumDays)
            {
                WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.Razed, this);
                WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.Rebuilding, this);
                ChangeCityStatus(CityStatus.NORMAL, 0);
            }
        }
        else
        {
            // Hostile relations, outside the prologue and outside the "Dragate" kingdom, start
            // unrest on the first day. The counter then climbs daily, and exactly at 60 the city
            // starts revolting.
            if (ReputationWithRulers.GetRelationshipStatus() <= RelationshipStatus.HOSTILE
                && !GuildManager.Instance.AreWeInPrologue 
                && kingdom.IdName != "Dragate")
            {
                if (Status == CityStatus.NORMAL && NumDaysRevolting <= 0)
                {
                    NumDaysRevolting = 1;
                    WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.CivilianUnrest, this, false);
                }
                else if (Status == CityStatus.NORMAL)
                {
                    NumDaysRevolting++;
                    if (NumDaysRevolting == 60)
                        ChangeCityStatus(CityStatus.REVOLTING, 99999);
                }
            }
        }

        CityResources.AdvanceDay();

        // Every tenth day the port's ships and the bounty board are refreshed.
        if (--DaysUntilEventUpdates <= 0)
        {
            DaysUntilEventUpdates = 10;
            if (Port != null)
                Port.UpdateShipsForHire();
            BountyBoardNotices = QuestEngine.Instance.GetRandomBountiesForBountyBoard(this);
        }

        DaysUntilWeCanRequestCriticalFoodSupport = Mathf.Max(0, DaysUntilWeCanRequestCriticalFoodSupport - 1);

        CityResources.RaidCheckLogic();

        if (Status == CityStatus.REVOLTING)
        {
            // The counter was already 60 when the revolt began, so adding 60 to the configured
            // duration measures the revolt's own length; reaching it ends the revolt as a failure.
            if (++NumDaysRevolting > RealmSimManager.Instance.Variables.Data.DaysToLastToPutDownRevolt + 60)
            {
                NumDaysRevolting = 0;
                WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.FailedRevolution, this);
                ChangeCityStatus(CityStatus.NORMAL, 0);
            }
            else
            {
                // Each day the garrison loses units on a roll from 0 to 99: up to 10 loses four,
                // up to 30 three, up to 50 two, and up to 75 one. A roll of 40 costs two units,
                // and a Militant ruler's +15 lowers the losses.
                var chance = Random.Range(0, 100);
                if (Ruler.PersonInCharge.Stats.Traits.ContainsKey(RulerTraitsEnum.Militant)) chance += 15;
                // Each removal checks the count, so an empty garrison loses nothing here.
                if (chance <= 75 && MilitaryUnits.Count > 0) MilitaryUnits.RemoveAt(0);
                if (chance <= 50 && MilitaryUnits.Count > 0) MilitaryUnits.RemoveAt(0);
                if (chance <= 30 && MilitaryUnits.Count > 0) MilitaryUnits.RemoveAt(0);
                if (chance <= 10 && MilitaryUnits.Count > 0) MilitaryUnits.RemoveAt(0);
                // An emptied garrison means the revolt succeeded: a new house takes over. The news
                // is built after the handover, so it names the new house, and an opinion whose
                // message contains "revolt:" replaces the default text with that prefix removed.
                if (MilitaryUnits.Count == 0)
                {
                    NumDaysRevolting = 0;
                    ChangeCityStatus(CityStatus.NORMAL, 0);
                    SimHouseDataManager.Instance.SetNewHouseAsActive(this, ReasonForNewHouse.RevoltSuccess, Ruler.Faction);
                    var strNews = CityNameDisplay + " has successfully led a revolt and the citizens have seized control. " +
                                  Ruler.HouseNameDisplay + " now controls the region.";
                    foreach (var op in ReputationWithRulers.GetAllOpinions())
                        if (op.SpecialNotificationMessage.Contains("revolt:"))
                        {
                            strNews = "Citizen revolt in " + CityNameDisplay + ". " + op.SpecialNotificationMessage.Replace("revolt:", "");
                            break;
                        }

                    NotificationManager.Instance.AddNotification(new NotificationEvent(NotificationType.WorldEvent,
                        WorldInfo.Instance.CurrentDaySinceStartOfTime,
                        strNews));
                    ReputationWithRulers.RemoveAllOpinions();
                }
            }
        }

        UseDailyResources();
    }

    /// <summary>
    /// Keeps exactly one stores opinion per Grain, Wood, Stone or Iron, based on bands: zero, below
    /// low, below medium, or at medium and above. An old value of -1 forces the opinion to be
    /// applied again; other resources are ignored.
    /// </summary>
    public void OnResourceUpdated(ResourceId id, float old, float newVal)
    {
        var low = 0f;
        var med = 0f;

        switch (id)
        {
            case ResourceId.Grain:
                low = RealmSimManager.Instance.Variables.Data.FoodResourceLowValue;
                med = RealmSimManager.Instance.Variables.Data.FoodResourceMediumValue;
                break;
            case ResourceId.Wood:
                low = RealmSimManager.Instance.Variables.Data.WoodResourceLowValue;
                med = RealmSimManager.Instance.Variables.Data.WoodResourceMediumValue;
                break;
            case ResourceId.Stone:
                low = RealmSimManager.Instance.Variables.Data.StoneResourceLowValue;
                med = RealmSimManager.Instance.Variables.Data.StoneResourceMediumValue;
                break;
            case ResourceId.Iron:
                low = RealmSimManager.Instance.Variables.Data.IronResourceLowValue;
                med = RealmSimManager.Instance.Variables.Data.IronResourceMediumValue;
                break;
            default:
                return;
        }

        // Example with low 20 and medium 50: moving from 30 to 10 crosses into the low band and
        // swaps the medium opinion for the low one, while moving from 15 to 10 stays in the band
        // and changes nothing.
        if (newVal == 0)
        {
            if (old > 0 || old == -1)
            {
                RemoveResourceRelatedOpinionMods(id);
                switch (id)
                {
                    case ResourceId.Grain:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.StarvingNoFood]);
                        // Only grain has a separate empty-stores opinion; for wood, stone and
                        // iron, reaching zero applies the same low opinion as the below-low band.
                        break;
                    case ResourceId.Wood:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.LowWoodStores]);
                        break;
                    case ResourceId.Stone:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.LowStoneStores]);
                        break;
                    case ResourceId.Iron:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.LowIronStores]);
                        break;
                }
            }
        }
        else if (newVal < low)
        {
            if (old == 0 || old >= low || old == -1)
            {
                RemoveResourceRelatedOpinionMods(id);
                switch (id)
                {
                    case ResourceId.Grain:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.LowFoodStores]);
                        break;
                    case ResourceId.Wood:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.LowWoodStores]);
                        break;
                    case ResourceId.Stone:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.LowStoneStores]);
                        break;
                    case ResourceId.Iron:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.LowIronStores]);
                        break;
                }
            }
        }
        else if (newVal < med)
        {
            if (old < low || old >= med || old == -1)
            {
                RemoveResourceRelatedOpinionMods(id);
                switch (id)
                {
                    case ResourceId.Grain:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.MediumFoodStores]);
                        break;
                    case ResourceId.Wood:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.MediumWoodStores]);
                        break;
                    case ResourceId.Stone:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.MediumStoneStores]);
                        break;
                    case ResourceId.Iron:
                        ReputationWithRulers.AddOpinionMod(
                            DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.MediumIronStores]);
                        break;
                }
            }
        }
        else if (old < med || old == -1)
        {
            RemoveResourceRelatedOpinionMods(id);
            switch (id)
            {
                case ResourceId.Grain:
                    ReputationWithRulers.AddOpinionMod(
                        DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.HighFoodStores]);
                    break;
                case ResourceId.Wood:
                    ReputationWithRulers.AddOpinionMod(
                        DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.HighWoodStores]);
                    break;
                case ResourceId.Stone:
                    ReputationWithRulers.AddOpinionMod(
                        DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.HighStoneStores]);
                    break;
                case ResourceId.Iron:
                    ReputationWithRulers.AddOpinionMod(
                        DynamicDataManager.Instance.OpinionModifiers[OpinionModifierEnum.HighIronStores]);
                    break;
            }
        }
    }

    /// <summary>
    /// Clears every band opinion for one resource so the caller can add a single replacement.
    /// </summary>
    private void RemoveResourceRelatedOpinionMods(ResourceId id)
    {
        switch (id)
        {
            case ResourceId.Grain:
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.StarvingNoFood);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.LowFoodStores);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.MediumFoodStores);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.HighFoodStores);
                break;
            case ResourceId.Wood:
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.LowWoodStores);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.MediumWoodStores);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.HighWoodStores);
                break;
            case ResourceId.Stone:
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.LowStoneStores);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.MediumStoneStores);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.HighStoneStores);
                break;
            case ResourceId.Iron:
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.LowIronStores);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.MediumIronStores);
                ReputationWithRulers.RemoveOpinionsByType(OpinionModifierEnum.HighIronStores);
                break;
        }
    }

    /// <summary>
    /// Returns 1 for every resource.
    /// </summary>
    public float GetSellCostOfResource(ResourceId resource)
    {
        return 1;
    }

    public void UseDailyResources()
    {
        CityResources.UseDailyResources();
    }

    public float RequestTradeDeal(ResourceId resourceId, CityDetails city, float priceMult)
    {
        return CityResources.RequestTradeDeal(resourceId, city, priceMult);
    }

    /// <summary>
    /// Writes one log line with the name (tagged [C] for a capital), ruling house, liege, wealth
    /// and current/max grain; it needs a ruler, and a faction for rulers that are not faction
    /// leaders.
    /// </summary>
    public void PrintDetails()
    {
        var cityName = CityNameDisplay;
        if (kingdom.Capital == this) cityName += "[C]";
        var rulingStr = Ruler.IsFactionLeader ? Ruler.HouseNameDisplay + "[L:None]" : Ruler.HouseNameDisplay + "[L:" + Ruler.Faction.Liege.HouseNameDisplay + "]";
        var ss =
            cityName + " (" + kingdom.Name + ") " + rulingStr + " : $ = " + CityResources.GetResource(ResourceId.Wealth).ResourceCur + " | Food = " + CityResources.GetResource(ResourceId.Grain).ResourceCur + "/" + CityResources.GetResource(ResourceId.Grain).ResourceMax;
        RealmSimManager.Instance.AddLogText(ss);
    }

    public void ModifySize(int change)
    {
        ModifySize(change, false);
    }

    /// <summary>
    /// change is the new size, not a delta: it is clamped to 0 to 2, so 5 gives 2 and -1 gives 0,
    /// and the kingdom's capital is always Large.
    /// </summary>
    public void ModifySize(int change, bool forceMilitarySize)
    {
        Size = (CitySize) Mathf.Max(0, Mathf.Min(2, change));
        //Capitals should always be large
        if (kingdom != null && kingdom.Capital == this) Size = CitySize.Large;
        OnCitySizeUpdate(forceMilitarySize);
    }

    /// <summary>
    /// Stores the status and an absolute revert day (today plus the delay). Razed and Revolt are
    /// always cleared first so a status change never leaves both; NORMAL adds no event.
    /// </summary>
    public void ChangeCityStatus(CityStatus status, int revertToNormalInDays)
    {
        Status = status;
        RevertToNormalInNumDays =
            WorldInfo.Instance.CurrentDaySinceStartOfTime + revertToNormalInDays;

        WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.Razed, this);
        WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.Revolt, this);
        switch (status)
        {
            case CityStatus.REVOLTING:
                WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.Revolt, this);
                break;
            case CityStatus.DESTROYED:
            {
                // Destroying a city removes every active regional event not allowed in a destroyed
                // region before Razed is added.
                var events = WorldInfo.Instance.GetActiveRegionalEvents(UniqueId);
                for (var i = 0; i < events.Count; ++i)
                    if (!events[i].EventData.AllowDuringDestroyedRegion)
                        WorldInfo.Instance.RemoveRegionalEvent(events[i].EventData.EventId, this);
                WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.Razed, this);
                break;
            }
        }

        if (stageObject != null)
        {
            stageObject.UpdateCityArt();
            stageObject.RefreshOverheadTextAndGraphics();
        }
    }

    /// <summary>
    /// Refreshes the art and resource limits after a size change; the garrison is re-evaluated only
    /// when forceSetMilitary is set.
    /// </summary>
    private void OnCitySizeUpdate(bool forceSetMilitary)
    {
        if (stageObject != null)
            stageObject.UpdateCityArt();
        
        CityResources.OnCitySizeUpdate();

        if (forceSetMilitary)
        {
            UpdateMilitaryStrength();
        }
    }

    /// <summary>
    /// Field order here is the file format and must match LoadData exactly. Quests are stored by
    /// node name, cached quests in full, and faction reputations without their keys, since LoadData
    /// rebuilds the keys from each entry.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(kingdom.IdName);
        writer.Write(Size);
        writer.Write(MaxTradeDistance);

        MajorReligion.SaveData(writer);
        writer.Write(CanTravelTo);
        writer.Write(ReasonForTravelBan);
        writer.Write(CultureName);
        writer.Write(Status);
        writer.Write(RevertToNormalInNumDays);
        writer.Write(NumDaysRevolting);
        writer.Write(CoinOnHand);
        writer.Write(ItemsInStock);
        writer.Write(TradeGoodItemsAllowed);
        writer.Write(TradeGoodItems.Count);
        for (int i = 0; i < TradeGoodItems.Count; i++)
        {
            TradeGoodItems[i].SaveData(writer);
        }

        writer.Write(BountyBoardNotices.Count);
        foreach (var bq in BountyBoardNotices)
            writer.Write(bq.NodeName);

        writer.Write(QuestByLoc.Keys.Count);
        foreach (var key in QuestByLoc.Keys)
        {
            writer.Write(key);
            writer.Write(QuestByLoc[key].Count);
            foreach (var q in QuestByLoc[key])
                writer.Write(q.NodeName);
        }

        writer.Write(CachedQuestByLoc.Keys.Count);
        foreach (var key in CachedQuestByLoc.Keys)
        {
            writer.Write(key);
            writer.Write(CachedQuestByLoc[key].Count);
            foreach (var q in CachedQuestByLoc[key])
                q.SaveData(writer);
        }

        CitizenReputationOfGuild.SaveData(writer);
        ReputationWithRulers.SaveData(writer);

        writer.Write(ReputationWithFaction.Values.Count);
        foreach (var rep in ReputationWithFaction.Values) rep.SaveData(writer);

        writer.Write(HasHadGoodEconomy);
        writer.Write(HaveWeBeenToWarThisYear);
        writer.Write(InnName);
        Infirmary.SaveData(writer);
        writer.Write(ActiveCity);
        writer.Write(LastLocalDungeonIndexAccessed);
        writer.Write(LastDayOfBanditActivity);
        writer.Write(NextQuestShuffleDay);
        
        // Runs after all fields are written and needs a stage object.
        stageObject.UpdateCityArt();
    }

    /// <summary>
    /// Reads in SaveData's order into a city whose MajorReligion already exists. Version checks
    /// skip fields that older saves lack, and those fields keep their current values.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        kingdom = RealmSimManager.Instance.GetKingdom(reader.Read<string>());
        Size = reader.Read<CitySize>();
        MaxTradeDistance = reader.Read<float>();
        MajorReligion.LoadData(reader);
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update9001BuildNumber)
        {
            CanTravelTo = reader.Read<bool>();
            ReasonForTravelBan = reader.Read<string>();
        }
        CultureName = reader.Read<string>();
        Status = reader.Read<CityStatus>();
        RevertToNormalInNumDays = reader.Read<int>();
        NumDaysRevolting = reader.Read<int>();
        CoinOnHand = reader.Read<int>();
        ItemsInStock = reader.ReadList<string>();
        TradeGoodItemsAllowed = reader.ReadList<ResourceId>();
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.AddedRepairItemsBuildNumber)
        {
            TradeGoodItems = new List<TradeGoodItem>();
            var numTGs = reader.Read<int>();
            for (int i = 0; i < numTGs; ++i)
            {
                var tg = new TradeGoodItem();
                tg.LoadData(reader);
                TradeGoodItems.Add(tg);
            }
        }

        // A saved religion id that no longer exists is replaced by the kingdom's default religion.
        if (!ReligionDataManager.Instance.ReligionsDictionary.TryGetValue(MajorReligion.UniqueId,
            out var val))
            SetDefaultReligion();
        var count = reader.Read<int>();
        BountyBoardNotices = new List<BountyQuest>();
        for (var i = 0; i < count; ++i)
        {
            var bqNodeName = reader.Read<string>();
            var bq = QuestEngine.Instance.GetBountyByNodeName(bqNodeName);
            // Bounties and quests whose node names no longer resolve are dropped silently.
            if (bq != null)
                BountyBoardNotices.Add(bq);
        }

        QuestByLoc = new Dictionary<QuestGiverLoc, List<Quest>>();
        // Every location gets an empty board before the saved ones are read, so lookups by
        // location never miss.
        for (var loc = QuestGiverLoc.None; loc < QuestGiverLoc.Total; ++loc)
            QuestByLoc[loc] = new List<Quest>();
        count = reader.Read<int>();
        for (var i = 0; i < count; i++)
        {
            var loc = reader.Read<QuestGiverLoc>();
            QuestByLoc[loc] = new List<Quest>();
            var numQuests = reader.Read<int>();
            for (var j = 0; j < numQuests; ++j)
            {
                var q = QuestEngine.Instance.GetQuestByNodeName(reader.Read<string>());
                if (q != null)
                    QuestByLoc[loc].Add(q);
            }
        }

        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.AddedCachedQuestToCitiesBuildNumber)
        {
            CachedQuestByLoc = new Dictionary<QuestGiverLoc, List<CachedQuest>>();
            for (var loc = QuestGiverLoc.None; loc < QuestGiverLoc.Total; ++loc)
                CachedQuestByLoc[loc] = new List<CachedQuest>();
            count = reader.Read<int>();
            for (var i = 0; i < count; i++)
            {
                var loc = reader.Read<QuestGiverLoc>();
                CachedQuestByLoc[loc] = new List<CachedQuest>();
                var numQuests = reader.Read<int>();
                for (var j = 0; j < numQuests; ++j)
                {
                    var cq = new CachedQuest();
                    cq.LoadData(reader);
                    CachedQuestByLoc[loc].Add(cq);
                }
            }
        }

        CitizenReputationOfGuild = new GuildReputation();
        CitizenReputationOfGuild.LoadData(reader);
        ReputationWithRulers = new SimHouseReputationData();
        ReputationWithRulers.LoadData(reader);

        count = reader.Read<int>();
        for (var i = 0; i < count; ++i)
        {
            var rep = new SimHouseReputationData();
            rep.LoadData(reader);
            // The dictionary key comes from each entry's Them, so every saved faction reputation
            // must name its other house.
            ReputationWithFaction[rep.Them.UNIQUE_ID] = rep;
        }

        HasHadGoodEconomy = reader.Read<bool>();
        HaveWeBeenToWarThisYear = reader.Read<bool>();
        InnName = reader.Read<string>();
        Infirmary = new CityInfirmaryDetails();
        Infirmary.LoadData(reader);
        ActiveCity = reader.Read<bool>();
        LastLocalDungeonIndexAccessed = reader.Read<int>();
        LastDayOfBanditActivity = reader.Read<int>();
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update8002BuildNumber)
        {
            NextQuestShuffleDay = reader.Read<int>();
        }
    }

    /// <summary>
    /// Picks a random inn name on first use and returns the same one afterwards.
    /// </summary>
    public string GetNameOfInn()
    {
        if (InnName == "") InnName = DynamicDataManager.Instance.InnNames.GetRandomInnName();

        return InnName;
    }
}
