/*
 * Keeps the game calendar of four 30-day months and mirrors it as one absolute day number, which
 * every schedule in the class is compared against. While travel is simulating, Update calls
 * RunSimulation each frame; it turns the guild's map movement into simulated days and sets the
 * time scale. AdvanceDay is the per-day step: it rolls the date over, fires day, month and year
 * events, and starts coroutines for recruit reshuffles, reputation decay and enemy bounties. It
 * also assigns, chains and retires regional events per city. SaveData and LoadData persist this
 * state and must stay in matching order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using I2.Loc;
using TMPro;
using UnityEngine.InputSystem;

/// <summary>
/// Holds world information and manages world map sim state.
/// </summary>
public class WorldInfo : MonoBehaviour {

  /// <summary>
  /// Absolute day on which AdvanceDay next assigns a regional event; -1 keeps that step off until
  /// Initialize or a load sets a real day.
  /// </summary>
  private int mNextRegionalWorldEventDay = -1;
  /// <summary>
  /// Keyed by city unique id; AddRegionalEvent keeps at most one entry per event id in each city's
  /// list.
  /// </summary>
  public Dictionary<string, List<RegionalWorldEvent>> ActiveRegionalWorldEvents = new Dictionary<string, List<RegionalWorldEvent>>();
  /// <summary>
  /// Ended events, moved here from the active lists by AdvanceDay or EndWorldEvent, also keyed by
  /// city id.
  /// </summary>
  public Dictionary<string, List<RegionalWorldEvent>> PastRegionalWorldEvents = new Dictionary<string, List<RegionalWorldEvent>>();
  public List<TravelPathNode> NodesWithPotentialEvents = new List<TravelPathNode>();
  [SerializeField]
  public Transform PlayerMapIconTransform;
  [SerializeField]
  public WorldMap WorldMap;
  /// <summary>
  /// Absolute day when the next recruit shuffle is due; zero makes the next AdvanceDay shuffle at
  /// once.
  /// </summary>
  private int NextDayToShuffleRecruits;
  /// <summary>
  /// Day number at which this playthrough started; TotalDaysPlayed counts from it.
  /// </summary>
  public int InitialStartDay;

  public const int DAYS_IN_MONTH = 30;
  public const int MONTHS_IN_YEAR = 4;
  /// <summary>
  /// 120 days per year; all absolute-day arithmetic assumes every month has exactly 30 days.
  /// </summary>
  public const int DAYS_IN_YEAR = DAYS_IN_MONTH * MONTHS_IN_YEAR;

  /// <summary>
  /// Refreshed by UpdateCurDaySinceStartOfTime whenever AdvanceDay or LoadData changes CurrentDate.
  /// </summary>
  private int mCurDaySinceStartOfTime;

  private static WorldInfo _instance;
  private bool mSimulationRunning = false;
  /// <summary>
  /// Index 0 is month, 1 is day, 2 is year; the properties below, SaveData and LoadData all rely on
  /// this order.
  /// </summary>
  private int[] CurrentDate = new int[3] { 1, 18, 386};
  private int[] LastSimDate = new int[3] { 1, 18, 386};
  /// <summary>
  /// Pity counter for AssignEventToRandomRegion: it grows by one for each ordinary pick and resets
  /// to zero when the bad pool is used.
  /// </summary>
  private int ForcedBadWorldEventMod = 0;

  public string CurrentlyTravelingTo = "";
  /// <summary>
  /// Destination name read from a save, kept until UpdateCurrentDestinationNode can resolve it to a
  /// scene object.
  /// </summary>
  private string mDestinationNodeName = "";

  //This is the node we are currently traveling to.
  private TravelDestinationObj mDestinationNode = null;
  private bool IsDebugSimming = false;
  private bool IsShufflingRecruits = false;

  public static bool isActive {
    get { return _instance != null; }
  }
  /// <summary>
  /// Finds the scene component the first time it is requested and caches it; isActive only reports
  /// whether that cache has been filled.
  /// </summary>
  public static WorldInfo Instance {
    get {
      if( _instance == null )
        _instance = FindObjectOfType( typeof( WorldInfo ) ) as WorldInfo;

      return _instance;
    }
  }

  public int CurrentYear {
    get { return CurrentDate[2]; }
  }
  public int CurrentMonth {
    get { return CurrentDate[0]; }
  }
  public int CurrentDay {
    get { return CurrentDate[1]; }
  }
  public int CurrentDaySinceStartOfTime {
    get { return mCurDaySinceStartOfTime; }
  }

  public int GetCurrentAgeFromBirthday( int daysSinceStart ) {
    // Whole years since the given absolute day, rounded down; e.g. 250 days ago gives 250/120 =
    // 2.08, so 2.
    return Mathf.FloorToInt( ( ( CurrentDaySinceStartOfTime - daysSinceStart ) / (float)DAYS_IN_YEAR ) );
  }

  public void DebugResetYear() {
    CurrentDate = new int[3] { 1, 1, 1200 };
    LastSimDate = new int[3] { 1, 1, 1200 };
  }

  /// <summary>
  /// The result is the year difference, less one while this year's birthday is still to come. For
  /// example, on 5/10/400, a birthday of day 10, month 5, year 380 gives 20, and of day 11 gives 19.
  /// </summary>
  public int GetCurrentAgeFromBirthday( int day, int month, int year ) {
    int age = CurrentYear - year;
    int calcMonth = CurrentMonth - month;
    int calcDay = CurrentDay - day;

    if( calcMonth < 0 || ( calcMonth == 0 && calcDay < 0 ) ) {
      age--;
    }

    return age;
  }

  public bool IsSimRunning {
    get { return mSimulationRunning; }
  }

  /// <summary>
  /// Reading this resolves a pending saved destination name if no node is set yet, so callers see a
  /// node once the scene has one.
  /// </summary>
  public TravelDestinationObj DestinationNode {
    get {
      if( mDestinationNode == null ) {
        UpdateCurrentDestinationNode( null );
      }
      return mDestinationNode; 
    }
  }

  /// <summary>
  /// An explicit destination replaces the current one. Null only tries the saved-name lookup when
  /// no node is set, and the name is cleared after that one attempt even if nothing matched. Either
  /// way the travel label and the map UI are refreshed.
  /// </summary>
  public void UpdateCurrentDestinationNode( TravelDestinationObj destination ) {
    if( destination != null ) {
      mDestinationNode = destination;
    }
    else if( mDestinationNode == null ) {
      if( mDestinationNodeName != "" ) {
        var nodes = TravelDestinationObj.FindObjectsOfType<TravelDestinationObj>();
        mDestinationNode = nodes.FirstOrDefault(d => d.name == mDestinationNodeName);
        mDestinationNodeName = "";
      }
    }

    if( mDestinationNode != null ) {
      CurrentlyTravelingTo = mDestinationNode.Name;
    }
    else {
      CurrentlyTravelingTo = "";
    }

    GameObject canvasGo = GameObject.Find("Canvas/MapUi");
    if( canvasGo != null ) {
      canvasGo.GetComponent<WorldMapCanvasUi>().UpdateUiInfo();
    }
  }

  private void SetNextWorldEventDay() {
    // The integer range excludes its upper bound, so the gap is 25, 26 or 27 days.
    int nextDay = UnityEngine.Random.Range( 25, 28 );
    mNextRegionalWorldEventDay = Instance.CurrentDaySinceStartOfTime + nextDay;
  }

  private List<HistoricalEvent> mHistoryList = new List<HistoricalEvent>();

  public void Awake() {
    UpdateCurDaySinceStartOfTime();

    // Each war type is first allowed between 120 and 479 days after the start date, each drawn
    // independently.
    SimHouseDataManager.Instance.NextDayOfKingVsKingWarAllowed = CurrentDaySinceStartOfTime + UnityEngine.Random.Range( DAYS_IN_YEAR, DAYS_IN_YEAR * 4 );
    SimHouseDataManager.Instance.NextDayOfEconomicWarAllowed = CurrentDaySinceStartOfTime + UnityEngine.Random.Range( DAYS_IN_YEAR, DAYS_IN_YEAR * 4 );
    SimHouseDataManager.Instance.NextDayOfReligiousWarAllowed = CurrentDaySinceStartOfTime + UnityEngine.Random.Range( DAYS_IN_YEAR, DAYS_IN_YEAR * 4 );

    // Recorded after the absolute day is computed above, so TotalDaysPlayed is 1 on this day.
    Instance.InitialStartDay = Instance.CurrentDaySinceStartOfTime;

    GuildManager.Instance.AddHistoricalEvent( GuildManager.Instance.GuildName + " was founded and their journey began." );
  }

  public void Initialize() {
    // The first scheduled shuffle lands 20 to 34 days out, on top of the immediate shuffle started
    // below.
    NextDayToShuffleRecruits = CurrentDaySinceStartOfTime + UnityEngine.Random.Range( 20, 35 );
    StartCoroutine( ShuffleRecruits() );
    SetNextWorldEventDay();
    RefreshUiInfo();
  }

  /// <summary>
  /// Returns the stored list itself, so a caller's changes alter active state; a city with no entry
  /// gets a fresh list that is not stored.
  /// </summary>
  public List<RegionalWorldEvent> GetActiveRegionalEvents( string cityId ) {
    var result = new List<RegionalWorldEvent>();
    if( ActiveRegionalWorldEvents.TryGetValue( cityId, out result ) ) {
      return result;
    }

    //Return an empty list if the city doesn't have any active world events.
    return new List<RegionalWorldEvent>();
  }

  /// <summary>
  /// Collects the distinct mission types generated by the city's active events. If any of them is
  /// the dragon attack type, the result is narrowed to that single type. An empty city id yields an
  /// empty list.
  /// </summary>
  public List<WorldEventsMissionsGeneratedEnum> GetEventRelatedMissionsToRegion( string cityId ) {
    var result = new List<WorldEventsMissionsGeneratedEnum>();
    if( cityId != "" ) {
      var worldEvents = GetActiveRegionalEvents( cityId );
      foreach( var worldEvent in worldEvents ) {
        foreach( var missionType in worldEvent.EventData.GeneratedMissionTypes ) {
          if( !result.Contains( missionType ) ) {
            result.Add( missionType );
          }
        }
      }

      if( result.Contains( WorldEventsMissionsGeneratedEnum.DragonAttackRelated ) ) {
        result = new List<WorldEventsMissionsGeneratedEnum>();
        result.Add( WorldEventsMissionsGeneratedEnum.DragonAttackRelated );
      }
    }
    return result;
  }

  public void ClearDestination() {
    mDestinationNode = null;
  }

  public List<HistoricalEvent> GetWorldHistoricalEventsBetweenDates( int endDay, int endMonth, int endYear, int startDay, int startMonth, int startYear, HistoricalImportance importance ) {
    var result = new List<HistoricalEvent>();
    for( int i = 0; i < mHistoryList.Count; i++ ) {
      var evt = mHistoryList[i];

      if( evt.Importance == importance ) {
        result.Add( evt );
      }
    }
    return result;
  }

  public List<HistoricalEvent> GetLocalHistoricalEventsBetweenDates( string city, int endDay, int endMonth, int endYear, int startDay, int startMonth, int startYear, HistoricalImportance importance ) {
    var result = new List<HistoricalEvent>();
    for( int i = 0; i < mHistoryList.Count; i++ ) {
      var evt = mHistoryList[i];

      if( evt.City == city && evt.Importance == importance ) {
        result.Add( evt );
      }
    }
    return result;
  }

  /// <summary>
  /// Marks the simulation running so Update starts calling RunSimulation each frame, then starts
  /// map travel and tells the map UI.
  /// </summary>
  public void StartSim( TravelDestinationObj destination ) {
    mDestinationNode = destination;
    mSimulationRunning = true;

    WorldMap.StartSim();

    CurrentlyTravelingTo = ( destination != null ? destination.Name : "" );

    GameObject canvasGo = GameObject.Find("Canvas/MapUi");
    if( canvasGo != null ) {
      canvasGo.GetComponent<WorldMapCanvasUi>().OnStartSim();
    }
  }

  /// <summary>
  /// The date snapshot is only taken when a running sim stops. Time scale reset, map travel stop,
  /// the stop event and the UI refresh happen on every call.
  /// </summary>
  public void StopSim() {
    if( mSimulationRunning ) {
      LastSimDate[2] = CurrentYear;
      LastSimDate[0] = CurrentMonth;
      LastSimDate[1] = CurrentDay;

      mSimulationRunning = false;
    }

    Time.timeScale = 1;
    
    WorldMap.StopWorldMapTravel();

    EventManager.Instance.TriggerForceWorldSimStopped();

    GameObject canvasGo = GameObject.Find("Canvas/MapUi");
    if( canvasGo != null ) {
      canvasGo.GetComponent<WorldMapCanvasUi>().UpdateUiInfo();
    }
  }

  //This prepares and starts the camping.
  public void StartCamping() {
    //Check to see if we have any popups on the screen or a menu.
    if( GameObject.FindGameObjectWithTag( "UiBottom" ).transform.childCount > 0 ) {
      var genPop = PopupManager.Instance.SpawnGenPop( "Cannot Rest Right Now", "Can only rest on the world map screen." );
      genPop.AddOkButton();
      genPop.Show();
      return;
    }

    // The popup's confirm callback spawns the days-pass animation under the main canvas with the
    // number of days chosen in the popup, then shuts the popup; the daily upkeep cost is passed
    // along with it.
    GameObject popupGo = GameObject.Instantiate( Loader.Instance.LoadAsset( "Prefabs/UI/Popup/RestingPopup.prefab" ), new Vector2( 0, 0 ), Quaternion.identity );
    var popup = popupGo.GetComponent<RestingPopup>();
    popup.SetText(true, () => {
      GameObject AnimGo = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/WorldMap/DaysPassAnim/DaysPassAnim.prefab", BundleEnum.Prefabs), Vector3.zero, Quaternion.identity);
      AnimGo.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
      AnimGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
      AnimGo.GetComponent<DaysPassAnim>().ShowAnimAndSimDays(popup.GetDaysToRest());
      popup.Shutdown();
    }, GuildManager.Instance.GetDailyUpkeepCost() );


    // Place popup on top of menu UI.
    popupGo.transform.SetParent( GameObject.Find("Canvas").transform, false );
    popup.Show();
  }

  public void ResumeTravel() {
  }

  void OnResumeTravel() {
    RealmSimManager.Instance.TravelToDestination( mDestinationNode );
  }

  public static bool IS_DEBUG_SIMMING = false;

  private void Update() {
    // All per-frame work, debug keys included, runs only on the world map.
    if( GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP ) return;

    if( Boot.ALLOW_DEBUG ) {
      if( Keyboard.current.f5Key.wasPressedThisFrame ) {
        RealmSimManager.Instance.SimulateDay();
      }
      // Holding Ctrl+F5 simulates a day every frame and raises IS_DEBUG_SIMMING for that time. On
      // the frame F5 goes down with Ctrl held, both checks pass, so two days are simulated.
      if( Keyboard.current.f5Key.isPressed && Keyboard.current.ctrlKey.isPressed ) {
        IS_DEBUG_SIMMING = true;
        RealmSimManager.Instance.SimulateDay();
      }
      else {
        IS_DEBUG_SIMMING = false;
      }

      if( Keyboard.current.f6Key.wasPressedThisFrame ) {
        GuildManager.Instance.ModifyGold( 1000, GuildManager.GoldOriginType.MiscIncome, false );
      }
    }
    
    if( mSimulationRunning ) {
      RunSimulation();
    }
    else {
      // Keeps time at normal speed whenever travel is not simulating, undoing the speed set by
      // RunSimulation.
      Time.timeScale = 1;
    }
  }

  public void DebugAdvanceDay() {
    RealmSimManager.Instance.SimulateDay();
  }

  private void UpdateCurDaySinceStartOfTime() {
    // The year counts in full; month and day are 1-based, so each is reduced by one. E.g. 1/18/386
    // gives 386*120 + 0*30 + 17 = 46337.
    mCurDaySinceStartOfTime = ( CurrentYear * DAYS_IN_YEAR ) + ( (CurrentMonth-1) * DAYS_IN_MONTH ) + ( CurrentDay-1 );
  }

  /// <summary>
  /// The date rolls over first, and the absolute day is recomputed before any schedule check, since
  /// every check below compares against it.
  /// </summary>
  public void AdvanceDay() {
    CurrentDate[1]++;

    bool advanceMonth = false;
    // E.g. 4/30/386 becomes day 31, which overflows to 5/1 and then to 1/1/387, with advanceMonth
    // set.
    if( CurrentDay > DAYS_IN_MONTH ) {
      CurrentDate[1] = 1;
      CurrentDate[0]++;

      if( CurrentMonth > MONTHS_IN_YEAR ) {
        CurrentDate[0] = 1;
        CurrentDate[2]++;
      }
      advanceMonth = true;
    }

    UpdateCurDaySinceStartOfTime();
    //Check if it's a new month
    if( advanceMonth ) {
      GuildManager.Instance.AdvanceMonth();
      // The monthly reputation pass runs as a coroutine over several frames, so it finishes after
      // this method returns.
      StartCoroutine( _DoMonthlyWorldUpdateLogicOverTime() );
    }

    //If it's a new year.
    if( CurrentDay == 1 && CurrentMonth == 1 ) {
      // Day 1 of month 1 only arises from a year rollover here, so this runs once per new year
      // alongside the monthly work above.
      EventManager.Instance.TriggerEndOfYear();
      SimHouseDataManager.Instance.UpdateDiplomacyOpinions();
      StartCoroutine( _DoYearlyWorldUpdateLogicOverTime() );
    }

    if( CurrentDay == 1 ) {
      // Fires on the first day of every month, January 1 included.
      EventManager.Instance.TriggerEndOfMonth();
    }

    // With >=, a due day of zero or one already passed fires on the next day.
    if( CurrentDaySinceStartOfTime >= NextDayToShuffleRecruits ) {
      NextDayToShuffleRecruits = CurrentDaySinceStartOfTime + UnityEngine.Random.Range( 20, 35 );
      StartCoroutine( ShuffleRecruits() );
    }

    // The next event day is set before assigning, so an assignment that adds nothing still waits a
    // full gap.
    if( CurrentDaySinceStartOfTime >= mNextRegionalWorldEventDay && mNextRegionalWorldEventDay != -1 ) {
      SetNextWorldEventDay();
      AssignEventToRandomRegion();
    }

    // Ended events move to their city's past list; i-- keeps the index on the element that slid
    // into the removed slot.
    foreach( var regionEvents in ActiveRegionalWorldEvents.Values ) {
      for( int i = 0; i < regionEvents.Count; i++ ) {
        var evt = regionEvents[i];
        evt.AdvanceDay();

        if( !evt.IsActive ) {
          if( !PastRegionalWorldEvents.ContainsKey( evt.LocationId ) ) {
            PastRegionalWorldEvents[evt.LocationId] = new List<RegionalWorldEvent>();
          }

          //Check for 2nd chained event.
          if( evt.EventData.NextEvent != RegionalWorldEventEnum.Count && UnityEngine.Random.Range( 0, 100 ) <= ( evt.EventData.ChanceOfNextEvent * 100 ) ) {
            // Random.Range(0,100) gives 0 to 99 and passes when at most chance*100, so a chance of
            // 0.25 passes on rolls 0 through 25. A NextEvent of Count means no chained event.
            AddRegionalEvent( evt.EventData.NextEvent, evt.Location );
          }

          PastRegionalWorldEvents[evt.LocationId].Add( evt );
          regionEvents.RemoveAt( i-- );
          evt.Location.stageObject.RefreshOverheadTextAndGraphics();
        }
      }
    }

    DynamicDialogueManager.Instance.AdvanceDay();
    GuildManager.Instance.AdvanceDay();

    EventManager.Instance.TriggerNewDayPassed();

    RefreshUiInfo();
    // TotalDaysPlayed is 1 on the start day, so analytics are saved on days played 30, 60, 90 and
    // so on.
    if( TotalDaysPlayed % 30 == 0 ) {
      GuildManager.Instance.SaveAnalytics();
    }

    AchievementManager.Instance.DoAchievementCheck( TioAchievement.ACH_DAY_1000, TotalDaysPlayed );
  }

  /// <summary>
  /// Ends an event early with the same chained-event roll and bookkeeping as natural expiry in
  /// AdvanceDay; the city must already have an active list.
  /// </summary>
  public void EndWorldEvent( RegionalWorldEvent eventObject ) {
    if( !PastRegionalWorldEvents.ContainsKey( eventObject.LocationId ) ) {
      PastRegionalWorldEvents[eventObject.LocationId] = new List<RegionalWorldEvent>();
    }

    //Check for 2nd chained event.
    if( eventObject.EventData.NextEvent != RegionalWorldEventEnum.Count && UnityEngine.Random.Range( 0, 100 ) <= ( eventObject.EventData.ChanceOfNextEvent * 100 ) ) {
      AddRegionalEvent( eventObject.EventData.NextEvent, eventObject.Location );
    }

    PastRegionalWorldEvents[eventObject.LocationId].Add( eventObject );
    ActiveRegionalWorldEvents[eventObject.LocationId].Remove( eventObject );
    eventObject.Location.stageObject.RefreshOverheadTextAndGraphics();
  }

  public bool IsInPrologue() {
    // Any entry in the map's allowed-destination list counts as prologue, and
    // AssignEventToRandomRegion then never picks the bad pool.
    return WorldMap.DestinationsAllowedTravel.Count > 0;
  }

  private void AssignEventToRandomRegion() {
    var eventPool = new List<RegionalWorldEventEnum>();
    var city = RealmSimManager.Instance.GetRandomCityLessThanNumEvents(3);

    bool hasFood = false;
    if( GetActiveRegionalEvents( city.UniqueId ).Find( e => e.EventData.EventId == RegionalWorldEventEnum.ThrivingTrade ) != null ) {
      hasFood = true;
    }

    // The roll is 0 to 99 plus the pity counter. With the counter at 0, the bad pool is chosen on
    // 20 of 100 rolls, and after 80 ordinary picks the roll always passes. An active ThrivingTrade
    // event or the prologue blocks this pool, and the counter still grows then.
    if( UnityEngine.Random.Range( 0, 100 ) + ForcedBadWorldEventMod >= 80 && !hasFood && !IsInPrologue() ) {
      ForcedBadWorldEventMod = 0;
      eventPool = new List<RegionalWorldEventEnum>(new RegionalWorldEventEnum[] {
        RegionalWorldEventEnum.Famine,
        RegionalWorldEventEnum.Sickness
      });
    } else {
      ForcedBadWorldEventMod++;
      // EncroachingWildlife is listed twice, giving it 2 of 6 picks; Famine is dropped while
      // ThrivingTrade is active.
      eventPool = new List<RegionalWorldEventEnum>( new RegionalWorldEventEnum[] {
        RegionalWorldEventEnum.Earthquakes,
        RegionalWorldEventEnum.EncroachingWildlife,
        RegionalWorldEventEnum.EncroachingWildlife,
        RegionalWorldEventEnum.Famine,
        RegionalWorldEventEnum.Monsoon,
        RegionalWorldEventEnum.Wildfires,
      } );
      if( hasFood ) {
        eventPool.Remove( RegionalWorldEventEnum.Famine );
      }
    }

    //Remove event if the city excludes it.
    for( int i = 0; i < eventPool.Count; i++ ) {
      // Stepping i back re-checks the entry that slid into the removed slot.
      if( city.ExcludedEvents.Contains( eventPool[i] ) ) {
        eventPool.RemoveAt( i-- );
       }
    }

    // An emptied pool adds nothing this time.
    if( eventPool.Count > 0 ) {
      int cityEvtIndex = UnityEngine.Random.Range( 0, eventPool.Count );
      RegionalWorldEventEnum evt = eventPool[cityEvtIndex];
      AddRegionalEvent( evt, city );
    }
  }

  public void AddRegionalEvent( RegionalWorldEventEnum id, CityDetails city ) {
    AddRegionalEvent( id, city, true );
  }
  /// <summary>
  /// Makes sure the city has an active list, even when the event is then refused because the city
  /// excludes it. Otherwise it either replaces an existing event of the same id or keeps it and
  /// exits. Destroyed cities only accept events flagged as allowed there. An accepted event can
  /// force a recruit shuffle and restock trade goods, and it always repopulates repeatable quests.
  /// </summary>
  public void AddRegionalEvent( RegionalWorldEventEnum id, CityDetails city, bool replaceIfExists ) {
    if( !ActiveRegionalWorldEvents.ContainsKey( city.UniqueId ) ) {
      ActiveRegionalWorldEvents[city.UniqueId] = new List<RegionalWorldEvent>();
    }

    //Check if the destination has this event as excluded.
    if( city.ExcludedEvents.Contains( id ) ) {
      return;
    }

    if( replaceIfExists ) {
      RemoveRegionalEvent( id, city );
    }
    else {
      //If it already exists then exit out.
      if( ActiveRegionalWorldEvents[city.UniqueId].FirstOrDefault( c => c.EventData.EventId == id ) != null ) {
        return;
      }
    }

    var evt = new RegionalWorldEvent( id, city );
    if( city.Status != CityStatus.DESTROYED || evt.EventData.AllowDuringDestroyedRegion ) {
      
      ActiveRegionalWorldEvents[evt.LocationId].Add( evt );

      switch( evt.EventData.EventId ) {
      case RegionalWorldEventEnum.DisbandedLevies:
        // Zero makes the >= check in AdvanceDay fire on the next day.
        NextDayToShuffleRecruits = 0;
        break;
      }

      //Check and see if this region has changed any good prices and repopulate the pool and TradeManager items.
      if( evt.EventData.TradeGoodsEffects.Count > 0 ) {
        city.RepopulateItemsInStock();
      }

      RealmSimManager.Instance.RepopulateRepeatableQuestInHubs(city, true, false);
    }
  }

  public void RemoveRegionalEvent( RegionalWorldEventEnum id, CityDetails city ) {
    // Only the first event with this id is removed.
    if( ActiveRegionalWorldEvents.TryGetValue( city.UniqueId, out List<RegionalWorldEvent> cityEventsLs ) ) {
      var evt = cityEventsLs.Find( e => e.EventData.EventId == id );
      if( evt != null ) {
        ActiveRegionalWorldEvents[city.UniqueId].Remove( evt );
        city.stageObject.RefreshOverheadTextAndGraphics();
      }
    }
  }

  /// <summary>
  /// Polls every 5 seconds of scaled time until the world map is shown, then waits each frame for
  /// difficulty options. The flag makes a shuffle started while another runs end without doing
  /// anything.
  /// </summary>
  IEnumerator ShuffleRecruits() {
    while( GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP ) {
      yield return new WaitForSeconds( 5.0f );
    }

    while( SystemsManager.Instance.DifficultyOptions == null ) {
      yield return null;
    }

    if( !IsShufflingRecruits ) {
      IsShufflingRecruits = true;

      IList<CityDetails> cities = RealmSimManager.Instance.GetCitiesInRandomOrder();
      int numDefaultRecruits = RealmSimManager.Instance.Variables.Data.DefaultRecruitsPerCity;
      for( int i = 0; i < cities.Count; i++ ) {
        CityDetails city = cities[i];
        city.PotentialRecruits = new List<PlayerBaseClass>();

        if( !GuildManager.Instance.GetHasEventEffect( WorldEventEffectsEnum.NoRecruitsAvailable ) ) {
          // The target is default recruits per city, plus the guild's extra recruits, plus the
          // city's regional recruit-quantity modifier truncated to int; only a positive total adds
          // recruits. A NoRecruitsAvailable effect leaves every city's list empty.
          int amountLeftOver = numDefaultRecruits + GuildManager.Instance.ExtraPossibleRecruits - city.PotentialRecruits.Count + (int)GuildManager.Instance.GetTotalValueModifierFromRegionalEventEffect( city, WorldEventEffectsEnum.RecruitQuantity );
          if( amountLeftOver > 0 ) {
            city.AddPotentialRecruits( amountLeftOver );
          }
        }

        // One city per frame, so the shuffle is spread across frames.
        yield return null;
      }

      //Remove extra recruits above 6.
      for( int i = 0; i < cities.Count; i++ ) {
        CityDetails city = cities[i];
        // Caps each city at six recruits by dropping from the front of the list.
        while( city.PotentialRecruits.Count > 6 ) {
          city.PotentialRecruits.RemoveAt( 0 );
        }

        yield return null;
      }

      IsShufflingRecruits = false;
    }
  }

  void DebugEndOfYear() {
    var houses = SimHouseDataManager.Instance.GetActiveHouses();
    foreach( var house in houses ) {
      Debug.Log( "House " + house.HouseNameDisplay + " | Wealth = " + house.Seat.CityResources.GetResource( ResourceId.Wealth ) );
      Debug.Log( "House " + house.HouseNameDisplay + " | Food = " + house.Seat.CityResources.GetResource( ResourceId.Grain ).ResourceCur );
      Debug.Log( "House " + house.HouseNameDisplay + " | Stone = " + house.Seat.CityResources.GetResource( ResourceId.Stone ).ResourceCur );
      Debug.Log( "House " + house.HouseNameDisplay + " | Iron = " + house.Seat.CityResources.GetResource( ResourceId.Iron ).ResourceCur );
      Debug.Log( "House " + house.HouseNameDisplay + " | Wood = " + house.Seat.CityResources.GetResource( ResourceId.Wood ).ResourceCur );
      Debug.Log( "House " + house.HouseNameDisplay + "'s Seat (" + house.Seat.CityNameDisplay + ") Rep = " + house.Seat.ReputationWithRulers.Rep );
    }
  }

  Vector2 mLastPlayerPos = Vector2.zero;
  float mPlayerMovementLength = 0.0f;
  float mPlayerMovementLengthTotal = 0.0f;
  public void RunSimulation() {
    // A zero vector marks no previous position, so the first frame measures no distance.
    if( mLastPlayerPos == Vector2.zero ) {
      mLastPlayerPos = GuildManager.Instance.GuildWorldMapLocation;
    }
    float distance = ( mLastPlayerPos - new Vector2( GuildManager.Instance.GuildWorldMapLocation.x, GuildManager.Instance.GuildWorldMapLocation.y ) ).magnitude;
    mPlayerMovementLength += distance;
    GuildManager.Instance.DistanceTraveled += distance;

    var distToMoveDay = GuildManager.Instance.Upgrades.GetDistanceWeCanTravelInDay();
    // Leftover distance carries over: with 10 per day and 12.5 accumulated, one day is simulated
    // and 2.5 remains. At most one day is simulated per frame.
    if( mPlayerMovementLength >= distToMoveDay ) {
      mPlayerMovementLengthTotal += mPlayerMovementLength;
      mPlayerMovementLength -= distToMoveDay;

      RealmSimManager.Instance.SimulateDay();
    }

    // Speeds not listed here leave Time.timeScale unchanged.
    switch( GuildManager.Instance.WorldTravelSpeed ) {
      case WorldTravelSpeedAugment.Normal:
        Time.timeScale = 1;
        break;
      case WorldTravelSpeedAugment.Fast:
        Time.timeScale = 1.5f;
        break;
      case WorldTravelSpeedAugment.Extreme:
        Time.timeScale = 2f;
        break;
    }

    // The previous position is recorded before the guild location moves to the map icon, so next
    // frame's distance covers this frame's icon movement.
    mLastPlayerPos = GuildManager.Instance.GuildWorldMapLocation;
    GuildManager.Instance.UpdateWorldMapGuildLocation( Instance.PlayerMapIconTransform.transform.position );
  }

  public static string[] MONTH_NAMES = new string[4] {"Sunspell", "Harvestmoon", "Frostfell", "Spring"};
  /// <summary>
  /// Read at day minus one: day 21 reads index 20, "st", giving "21st".
  /// </summary>
  public static string[] DAY_ENDING = new string[30] { "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th",
    "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th"};

  public string GetMonthIcon() {
    string iconStr = "";
    // Months 1 to 3 map to the summer, autumn and winter icons; any other value, month 4 included,
    // takes the default branch.
    switch( CurrentMonth ) {
      case 0:
      default:
        iconStr = Utility.DateIconSpring;
        break;
      case 1:
        iconStr = Utility.DateIconSummer;
        break;
      case 2:
        iconStr = Utility.DateIconAutumn;
        break;
      case 3:
        iconStr = Utility.DateIconWinter;
        break;
    }
    return iconStr;
  }

  public string GetDateString( bool showSeasonIcon = false ) {
    // Month and day are 1-based, so both arrays are read at the value minus one.
    string monthStr = MONTH_NAMES[CurrentMonth - 1];
    string dayStr = CurrentDay.ToString() + DAY_ENDING[CurrentDay - 1];

    return ( showSeasonIcon ? GetMonthIcon() + " " : "" ) + LocalizationManager.GetTranslation( "tio_DateString", dayStr, monthStr, CurrentYear.ToString() );
  }

  public float TotalDaysPlayed {
    // Inclusive count, 1 on the start day.
    get { return (float)(CurrentDaySinceStartOfTime - InitialStartDay + 1); }
  }

  public string GetDateStringSimple() {
    return CurrentMonth + "/" + CurrentDay + "/" + CurrentYear;
  }

  IEnumerator _DoMonthlyWorldUpdateLogicOverTime() {
    //Reduce all negative house reputations by 1.

    var houses = SimHouseDataManager.Instance.Houses;
    // A negative reputation recovers by 1. A positive one drops by 2 when the house's last
    // assistance was at least 120 days ago, and zero stays put. One house is handled per frame.
    foreach( var house in houses.Values ) {
      if( house.GuildReputation.Reputation < 0 ) {
        house.GuildReputation.ModifyReputation( 1 );
      }
      else {
        //House should have assisted the guild in some way within the past year or they reduce rep.
        var days = WorldInfo.Instance.CurrentDaySinceStartOfTime - house.GuildReputation.DayOfLastAssistance;
        if( days >= WorldInfo.DAYS_IN_YEAR && house.GuildReputation.Reputation > 0 ) {
          house.GuildReputation.ModifyReputation( -2 );
        }
      }

      yield return null;
    }
  }

  IEnumerator _DoYearlyWorldUpdateLogicOverTime() {
    //Make all the enemies update.

    var houses = SimHouseDataManager.Instance.Houses;
    foreach( var house in houses.Values ) {
      // Houses without a seat or kingdom are skipped. Enemy houses get a medium realm bounty
      // covering the current roster, keyed by house id so later years don't duplicate it.
      if( house.Seat != null && house.Seat.kingdom != null ) {
        if( house.GuildReputation.Status == ReputationStatus.ENEMIES && !RealmSimManager.Instance.BountiesManager.CheckIfBountyExists( house.UniqueHouseId ) ) {
          RealmSimManager.Instance.BountiesManager.AddBounty( new List<BaseClass>( GuildManager.Instance.GetRoster() ),
            BountySource.REALM, BountySeverity.MEDIUM, new List<Kingdom>() { house.Seat.kingdom }, "Placeholder bounty notice, enemy of House " + house.HouseNameDisplay, house.HouseNameDisplay );
        }
      }

      yield return null;
    }

    var cities = RealmSimManager.Instance.CitiesDictionary;
    // Cities whose citizens count the guild as enemies get the same bounty, keyed by city id.
    foreach( var city in cities.Values ) {
      if( city.CitizenReputationOfGuild.Status == ReputationStatus.ENEMIES && !RealmSimManager.Instance.BountiesManager.CheckIfBountyExists( city.UniqueId ) ) {
        RealmSimManager.Instance.BountiesManager.AddBounty( new List<BaseClass>( GuildManager.Instance.GetRoster() ),
          BountySource.REALM, BountySeverity.MEDIUM, new List<Kingdom>() { city.kingdom }, "Placeholder bounty notice, enemy of city " + city.CityNameDisplay, city.CityNameDisplay );
      }

      yield return null;
    }
  }

  /// <summary>
  /// In a dungeon it shows the location name and blanks the resource text. Outside bootflow it
  /// refreshes the world map UI, and during bootflow it does nothing.
  /// </summary>
  public void RefreshUiInfo() {
    //Show dungeon information.
    if( GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON ) {
      var tioDungeons = TioDungeons.Instance;
      if( tioDungeons != null ) {
        //Display TIO dungeon info.
        var infoText = GameObject.Find( "Canvas/WorldInfo/Info" ).GetComponent<TextMeshProUGUI>();
        string header = TioDungeons.Instance.LocationName;
        infoText.SetText( header );
        var resourceText = GameObject.Find( "Canvas/Resources/Info" ).GetComponent<TextMeshProUGUI>();
        resourceText.SetText( "" );

        if( tioDungeons.WorldInfoUi != null ) {
          tioDungeons.WorldInfoUi.UpdateUiInfo();
        }
      }
    }
    else if( GameSceneManager.Instance.CurrentWorldState != WorldState.BOOTFLOW ) {
      GameObject canvasGo = GameObject.Find("Canvas/MapUi");
      if( canvasGo != null ) {
        canvasGo.GetComponent<WorldMapCanvasUi>().UpdateUiInfo();
      }
    }
  }

  /// <summary>
  /// Writes in a fixed order that LoadData reads back the same way, so any change must be mirrored
  /// there. The date goes out as year, month, day, and the destination by scene object name, empty
  /// when none.
  /// </summary>
  public void SaveData( ES2Writer writer ) {
    writer.Write( mNextRegionalWorldEventDay );

    writer.Write( ActiveRegionalWorldEvents.Keys.Count );
    foreach( var pair in ActiveRegionalWorldEvents ) {
      writer.Write( pair.Key );
      writer.Write( pair.Value.Count );

      foreach( var regionalEvent in pair.Value ) {
        regionalEvent.SaveData( writer );
      }
    }

    writer.Write( PastRegionalWorldEvents.Keys.Count );
    foreach( var pair in PastRegionalWorldEvents ) {
      writer.Write( pair.Key );
      writer.Write( pair.Value.Count );

      foreach( var regionalEvent in pair.Value ) {
        regionalEvent.SaveData( writer );
      }
    }

    writer.Write( NextDayToShuffleRecruits );

    writer.Write( CurrentYear );
    writer.Write( CurrentMonth );
    writer.Write( CurrentDay );
    if( mDestinationNode == null ) {
      writer.Write( "" );
    } else {
      writer.Write( mDestinationNode.name );
    }

    writer.Write( InitialStartDay );

    WorldMap.SaveData( writer );
    writer.Write( ForcedBadWorldEventMod );
  }

  public void LoadData( ES2Reader reader ) {
    // Rebuilt from scratch rather than merged with current state.
    ActiveRegionalWorldEvents = new Dictionary<string, List<RegionalWorldEvent>>();
    PastRegionalWorldEvents = new Dictionary<string, List<RegionalWorldEvent>>();

    mNextRegionalWorldEventDay = reader.Read<int>();

    int activeCount = reader.Read<int>();
    for( int i = 0; i < activeCount; i++ ) {
      var locationId = reader.Read<string>();
      var eventCount = reader.Read<int>();

      for( int j = 0; j < eventCount; j++ ) {
        // Empty event filled from the reader. Events whose city id is no longer in
        // CitiesDictionary are still read, which keeps the reader position, and are then
        // discarded.
        var evt = new RegionalWorldEvent( RegionalWorldEventEnum.Count, null );
        evt.LoadData( reader );

        CityDetails city;
        if( RealmSimManager.Instance.CitiesDictionary.TryGetValue( evt.LocationId, out city ) ) {
          //If the city still exists.
          if( !ActiveRegionalWorldEvents.ContainsKey( locationId ) ) {
            ActiveRegionalWorldEvents[locationId] = new List<RegionalWorldEvent>();
          }

          ActiveRegionalWorldEvents[locationId].Add( evt );
        }
      }
    }

    int pastCount = reader.Read<int>();
    for( int i = 0; i < pastCount; i++ ) {
      var locationId = reader.Read<string>();
      var eventCount = reader.Read<int>();

      for( int j = 0; j < eventCount; j++ ) {
        var evt = new RegionalWorldEvent( RegionalWorldEventEnum.Count, null );
        evt.LoadData( reader );

        CityDetails city;
        if( RealmSimManager.Instance.CitiesDictionary.TryGetValue( evt.LocationId, out city ) ) {
          //If the city still exists.
          if( !PastRegionalWorldEvents.ContainsKey( locationId ) ) {
            PastRegionalWorldEvents[locationId] = new List<RegionalWorldEvent>();
          }

          PastRegionalWorldEvents[locationId].Add( evt );
        }
      }
    }

    NextDayToShuffleRecruits = reader.Read<int>();

    CurrentDate[2] = reader.Read<int>();
    CurrentDate[0] = reader.Read<int>();
    CurrentDate[1] = reader.Read<int>();
    // The name is also kept in mDestinationNodeName, so a node not found now can be resolved later
    // through DestinationNode.
    string destination = reader.Read<string>();
    if( destination != "" ) {
      var nodes = TravelDestinationObj.FindObjectsOfType<TravelDestinationObj>();
      mDestinationNode = nodes.FirstOrDefault(d => d.name == destination);
      mDestinationNodeName = destination;
    }
    else {
      mDestinationNode = null;
    }

    InitialStartDay = reader.Read<int>();

    WorldMap.LoadData( reader );

    // Recomputes the absolute day after the date fields are restored.
    UpdateCurDaySinceStartOfTime();

    //Repopulate item pool lists.
    var cities = RealmSimManager.Instance.CitiesDictionary.Values;
    foreach( var city in cities ) {
      city.RepopulateItemsInStock();
    }

    // Saves from older builds end before the pity counter, so it is only read when the header's
    // build number says it is present; otherwise it keeps its current value.
    if( SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update8002BuildNumber ) {
      ForcedBadWorldEventMod = reader.Read<int>();
    }
  }
}
