/*
 * Runs scripted dialogue events, many of its methods being called from Lua. AddEvent files each
 * loaded event under several indexes: by trigger and priority, by unique name, by dungeon icon and
 * by prefixed tag. An event is chosen in one of two ways. GetScriptedScene searches a trigger's
 * priority buckets when that trigger's day cooldown has reached zero; for dungeon tiles,
 * InitRepeatableEventsForCurrentDungeon first builds shuffled per-dungeon decks and the
 * Get…ForDungeon methods then pop from them. A chosen event is played through a coroutine that
 * passes it to the quest and dialogue loader and switches the game state to ScriptedEvent; closing
 * the scene panel restores the earlier state. SaveData and LoadData write and read the same
 * sections in the same order, so the two must change together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TinyTween;

//The purpose of this class is to control scripted scenes, you'll find that a lot of these functions are exposed to Lua.
public class ScriptedDialogueSceneManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for the singleton; it is set only by the Instance getter, through a scene
    /// search.
    /// </summary>
    private static ScriptedDialogueSceneManager _instance;

    /// <summary>
    /// Awake reads indices 0, 1 and 2 of this list as fixed effect names, so the inspector list
    /// needs at least three prefabs in that order.
    /// </summary>
    [SerializeField]
    private List<GameObject> AnimationsContainer = new List<GameObject>();

    /// <summary>
    /// Maps an effect name to its prefab. It is filled in Awake and used only by
    /// PlayAnimationEffect, which ignores names not in it.
    /// </summary>
    private Dictionary<string, GameObject> Animations = new Dictionary<string, GameObject>();

    /// Stores every event from every json
    private Dictionary< ScriptedEventTriggers, SortedList<int, List<ScriptedEventObject>>> mScriptedScenes = new Dictionary<ScriptedEventTriggers, SortedList<int, List<ScriptedEventObject>>>();

    /// <summary>
    /// Contains every scripted event by unique name. 
    /// </summary>
    private Dictionary< string, ScriptedEventObject> AllScriptedScenes = new Dictionary<string, ScriptedEventObject>();

    /// <summary>
    /// Keyed by EventNpcData.IdName. A later entry with the same IdName replaces the earlier one,
    /// both in AddGlobalEventNpc and in LoadData.
    /// </summary>
    public Dictionary< string, EventNpcData> GlobalEventNpcData = new Dictionary<string, EventNpcData>();

    /// <summary>
    /// Holds one list per icon value from None up to Total, created in Awake. AddEvent fills it
    /// only for events whose icon is not None, and GetEventByIconType draws from it.
    /// </summary>
    private Dictionary<TileEventIcon, List<ScriptedEventObject>> DungeonEventsByType = new Dictionary<TileEventIcon, List<ScriptedEventObject>>();

    /// <summary>
    /// Spawned NPC objects of the event now on screen. "[npcN]" names in GetCharacter and the index
    /// given to RemoveNpcFromCurrentEvent both point into this list; it is replaced with an empty
    /// list when an event is shown and when its panel closes.
    /// </summary>
    public List<GameObject> NpcCharactersForCurrentEvent = new List<GameObject>();

    /// <summary>
    /// One cooldown per trigger, counting down one day at a time through each object's own day
    /// subscription. TriggerScriptedScene searches for an event only when the trigger's
    /// DaysRemaining is zero or less.
    /// </summary>
    private Dictionary<ScriptedEventTriggers, TriggerEventDaysRemainingObj> TriggerEventDaysRemaining = new Dictionary<ScriptedEventTriggers, TriggerEventDaysRemainingObj>();

    /// <summary>
    /// Tag index built by AddEvent. Keys are trigger tags, prefixed with "Lock.", "Door.", "Key."
    /// or "BlockedPath." when the event name holds that word; values are event name ids. Example:
    /// an event named "SE.Door.Rubble" with tag "cave" is stored under "Door.cave".
    /// </summary>
    private Dictionary<string, List<string>> ScriptedScenesByTag = new Dictionary<string, List<string>>();

    /// <summary>
    /// History of played events, each entry "name|day". PreviousNodes and DisqualifyingNodes checks
    /// split entries on '|', while HaveWeSeenThisEvent matches by substring.
    /// </summary>
    private List<string> ScriptedEventsRunPreviously = new List<string>();

    /// <summary>
    /// Quest filter set from Lua. When it is empty every event is allowed; when it is not,
    /// GetScriptedScene only passes quest-tied events whose quest is listed, plus GAME_OVER events.
    /// </summary>
    private List<string> AllowOnlyEventsFromThisQuest = new List<string>();

    /// <summary>
    /// Every name passed to RemoveEventFromFutureUse, including repeats. It is saved so that
    /// LoadData can run each removal again on the freshly loaded events.
    /// </summary>
    private List<string> EventsThatHaveBeenRemoveFromActiveUse = new List<string>();

    /// <summary>
    /// Events waiting for a day. Instance_OnNewDayPassed enables each one once its day is reached
    /// and drops it from the list.
    /// </summary>
    private List<QueuedEvent> EventsQueued = new List<QueuedEvent>();

    //Events relating to Trap/Hookers/Remains/Debris/Chest etc in that order. Used to create the dungeon order instead of a square message
    private List<ScriptedEventObject> RepeatableEventsForCurrentDungeon = new List<ScriptedEventObject>();
    /// <summary>
    /// Positive events for this dungeon, popped from the front by GetRepeatableEventForDungeon.
    /// Dungeon mods may move some of them to the front after the shuffle.
    /// </summary>
    private List<ScriptedEventObject> PositiveEventsForCurrentDungeon = new List<ScriptedEventObject>();
    /// <summary>
    /// Door events for this dungeon. GetRepeatableDoorEventForDungeon never removes the last one,
    /// so once a single event is left it is handed out on every call.
    /// </summary>
    private List<ScriptedEventObject> RepeatableDoorEventsForCurrentDungeon = new List<ScriptedEventObject>();
    /// <summary>
    /// Key events for this dungeon, drawn in the same way as the door deck: the last remaining one
    /// repeats.
    /// </summary>
    private List<ScriptedEventObject> RepeatableKeyEventsForCurrentDungeon = new List<ScriptedEventObject>();
    /// <summary>
    /// Shrine-icon events for this dungeon; GetRepeatableEventForDungeon takes them from the front
    /// when a shrine roll succeeds.
    /// </summary>
    private List<ScriptedEventObject> ShrineEventsForDungeon = new List<ScriptedEventObject>();
    /// <summary>
    /// Rune-icon events for this dungeon; at most one is taken per dungeon, because numRunes must
    /// stay below 1.
    /// </summary>
    private List<ScriptedEventObject> RuneEventsForDungeon = new List<ScriptedEventObject>();
    /// <summary>
    /// Trap and Hazard icon events that are not classed Positive. GetHazards and GetTraps read this
    /// list without removing anything.
    /// </summary>
    private List<ScriptedEventObject> TrapsForDungeon = new List<ScriptedEventObject>();

    /// <summary>
    /// Percent chances that GetRepeatableEventForDungeon compares against Random.Range(0, 100). It
    /// is rebuilt by ResetChanceForTypeOnCritPath and changed during the dungeon as rolls succeed.
    /// </summary>
    private Dictionary<TileEventIcon, int> ChanceForTypeOnCritPath = new Dictionary<TileEventIcon, int>();

    /// <summary>
    /// Shrines handed out in this dungeon. The roll path allows at most two; the PresenceOfGods
    /// path applies only while it is zero.
    /// </summary>
    private int numShrines;
    /// <summary>
    /// Runes handed out in this dungeon; the rune roll needs this to be below 1.
    /// </summary>
    private int numRunes;

    /// <summary>
    /// True only after some call to Instance has found a manager in the scene; it does not search
    /// by itself.
    /// </summary>
    public static bool isActive { get { return _instance != null; } }

    /// <summary>
    /// Gets the instance of this singleton
    /// </summary>
    public static ScriptedDialogueSceneManager Instance
    {
        get
        {
            // Searches the scene only while no instance is cached. If none exists the getter
            // returns null and the next call searches again.
            if( _instance == null )
            {
                _instance = FindObjectOfType( typeof( ScriptedDialogueSceneManager ) ) as ScriptedDialogueSceneManager;
            }
            return _instance;
        }
    }
    /// <summary>
    /// Called when a new event is loaded... pushes that data into a dictionary to access at different points
    /// </summary>
    /// <param name="data"></param>
    public void AddGlobalEventNpc(EventNpcData data)
    {
        // A duplicate IdName is reported as a warning and the new data still replaces the old.
        if (GlobalEventNpcData.ContainsKey(data.IdName))
        {
            Debug.LogWarning("Adding an NPC with the name " + data.IdName + " which already exists. Overwritting old data. (this might be fine just letting you know!)");
        }
        GlobalEventNpcData[data.IdName] = data;
    }

    /// <summary>
    /// Gets an EventNPC object by its unique idname
    /// </summary>
    /// <param name="idName"></param>
    /// <returns></returns>
    public EventNpcData GetGlobalNpc(string idName)
    {
        // TryGetValue overwrites the placeholder in every case, so an unknown idName returns null,
        // not the empty object.
        EventNpcData newData = new EventNpcData("", "", "", "");
        if(GlobalEventNpcData.TryGetValue(idName, out newData))
        {
            return newData;
        }

        return null;
    }

    /// <summary>
    /// Gathers the names of all world-map travel events across every priority bucket, in ascending
    /// priority order because the buckets are held in a SortedList.
    /// </summary>
    public List<string> DEBUG_ALL_TRAVELING_EVENTS()
    {
        List<string> debugEvents = new List<string>();

        foreach(List<ScriptedEventObject> list in mScriptedScenes[ScriptedEventTriggers.TRAVELING_ON_WORLD_MAP].Values)
        {
            foreach(ScriptedEventObject obj in list)
            {
                debugEvents.Add(obj.EventNameId);
            }
        }

        return debugEvents;
    }

    /// <summary>
    /// Constructor, init all the events
    /// </summary>
    public void Awake()
    {
        // Fixed index-to-name mapping; PlayAnimationEffect and any Lua script calling it must use
        // these three names exactly.
        Animations["SmokeBomb"] = AnimationsContainer[0];
        Animations["Tempest"] = AnimationsContainer[1];
        Animations["FloorExplosion"] = AnimationsContainer[2];

        // Walks the trigger enum from ENTER_TOWN_HUB up to COUNT, so every trigger in that range
        // gets an empty priority table and a zero cooldown. Lookups such as
        // mScriptedScenes[trigger] therefore cannot miss for those triggers.
        for ( ScriptedEventTriggers i = ScriptedEventTriggers.ENTER_TOWN_HUB ; i < ScriptedEventTriggers.COUNT ; i++ )
        {
            mScriptedScenes[ i ] = new SortedList<int, List<ScriptedEventObject>>();
            TriggerEventDaysRemaining[i] = new TriggerEventDaysRemainingObj(0, 0, 0);
        }

        // These entries replace the defaults above. The arguments are (days remaining now, low,
        // high), and ResetEvent later draws the next cooldown from low to high.
        TriggerEventDaysRemaining[ScriptedEventTriggers.ENTER_TOWN_HUB] = new TriggerEventDaysRemainingObj(0, 0, 0);
        // UnityEngine.Random.Range with ints excludes the upper bound, so a reset of the travel
        // trigger yields 50 to 74 days.
        TriggerEventDaysRemaining[ScriptedEventTriggers.TRAVELING_ON_WORLD_MAP] = new TriggerEventDaysRemainingObj(0, 50, 75);
        TriggerEventDaysRemaining[ScriptedEventTriggers.ENCOUNTER_ON_WORLD_MAP] = new TriggerEventDaysRemainingObj(0, 3, 5);
        // Company moments start with 30 days to wait and reset to 60 to 89 days after each one
        // fires.
        TriggerEventDaysRemaining[ScriptedEventTriggers.ON_COMPANY_MOMENT] = new TriggerEventDaysRemainingObj(30, 60, 90);
        TriggerEventDaysRemaining[ScriptedEventTriggers.ENTER_INN] = new TriggerEventDaysRemainingObj(0, 10, 30);
        TriggerEventDaysRemaining[ScriptedEventTriggers.ON_RETIREMENT] = new TriggerEventDaysRemainingObj(0, 0, 0);
        TriggerEventDaysRemaining[ScriptedEventTriggers.ON_LEAVE_BAD_TERMS] = new TriggerEventDaysRemainingObj(0, 30, 30);
        TriggerEventDaysRemaining[ScriptedEventTriggers.ON_LEAVE_GOOD_TERMS] = new TriggerEventDaysRemainingObj(0, 30, 30);
        TriggerEventDaysRemaining[ScriptedEventTriggers.ON_ALLY_DEATH] = new TriggerEventDaysRemainingObj(0, 0, 0);
        TriggerEventDaysRemaining[ScriptedEventTriggers.GAME_OVER] = new TriggerEventDaysRemainingObj(0, 0, 0);

        // Creates one empty list per icon value, so DungeonEventsByType[icon] lookups in AddEvent
        // and GetEventByIconType find a list for every icon below Total.
        for (int i = (int)TileEventIcon.None; i < (int)TileEventIcon.Total; i++)
        {
            DungeonEventsByType[(TileEventIcon)i] = new List<ScriptedEventObject>();
        }

    }

    /// <summary>
    /// Draws a fresh random cooldown for the trigger from its stored range.
    /// </summary>
    public void ResetEventTrigger(ScriptedEventTriggers t)
    {
        TriggerEventDaysRemaining[t].ResetEvent();
    }

    /// <summary>
    /// Gets the dungeon event icon type of an event
    /// </summary>
    /// <param name="scriptedEvent"></param>
    /// <returns></returns>
    public TileEventIcon GetIconForEvent(string scriptedEvent)
    {
        // Returns None for names that were never added.
        ScriptedEventObject seo;
        if(AllScriptedScenes.TryGetValue(scriptedEvent, out seo))
        {
            return seo.EventIcon;
        }

        return TileEventIcon.None;
    }

    /// <summary>
    /// Changes the number of days required to pass before the specified event is able to trigger
    /// </summary>
    /// <param name="trigger"></param>
    /// <param name="days"></param>
    public void SetDaysRemainingForTrigger(ScriptedEventTriggers trigger, int days)
    {
        // A value above 90 is taken as a mistake and replaced with 0, which makes the trigger
        // eligible at once rather than late.
        if(days > 90)
        {
            Debug.LogWarning("Tried to change a trigger to a really high day. if we meant to then we'll need to up this value in code from 90");
            days = 0;
        }

        TriggerEventDaysRemaining[trigger].DaysRemaining = days;
    }

    /// <summary>
    /// Call this when an event occurs that should adjust the delay (SEE NOTES FOR EACH TYPE)
    /// </summary>
    /// <param name="eventName"></param>
    public void OnEventToChangeCooldown(string eventName)
    {
        // Only "characterMurdered" is recognised. It sets the company-moment cooldown to one day,
        // so the next day tick brings it to zero and the trigger can fire.
        if (eventName == "characterMurdered")
        {
            TriggerEventDaysRemaining[ScriptedEventTriggers.ON_COMPANY_MOMENT].DaysRemaining = 1;
        }
    }

    /// <summary>
    /// Sets which events are allowed to play (in quest form) this is used in very specific cases when you are about to duel with a company member and we need a scripted event to play!
    /// </summary>
    /// <param name="questName"></param>
    public void SetAllowOnlyEventsFromThisQuest(string questName)
    {
        // Quotes and backslashes are stripped because the name arrives as a Lua string. The rest
        // is split on commas without trimming: "\"QA,QB\"" becomes ["QA", "QB"], while "QA, QB"
        // keeps a leading space on "QB". An empty string clears the filter.
        questName = questName.Replace("\"", "");
        questName = questName.Replace("\\", "");
        AllowOnlyEventsFromThisQuest = new List<string>();
        if (questName != "")
        {
            AllowOnlyEventsFromThisQuest.AddRange(questName.Split(','));
        }
    }

    /// <summary>
    /// Simply checks if a quest is in the allowonlyeventsfromthisquest list. Or if that list is empty.
    /// </summary>
    /// <param name="questName"></param>
    /// <returns></returns>
    public bool CheckIfAllowedEventsFromQuest(string questName)
    {
        // An empty filter allows every quest.
        if(AllowOnlyEventsFromThisQuest.Count == 0)
        {
            return true;
        }

        return AllowOnlyEventsFromThisQuest.Contains(questName);
    }

    /// <summary>
    /// Plays a prefab effect, animation only tho... see the scriptededitordialogue node "playAnimation" for showing an entire Macro
    /// </summary>
    /// <param name="name"></param>
    public void PlayAnimationEffect(string name, Vector3 pos)
    {
        // Names that are not in Animations are ignored. The effect is placed under the object
        // tagged DungeonFloor and then put at the world position pos.
        if (Animations.ContainsKey(name))
        {
            GameObject effect = Instantiate(Animations[name]);
            effect.transform.SetParent(GameObject.FindGameObjectWithTag("DungeonFloor").transform);
            effect.transform.position = pos;
        }
    }

    /// <summary>
    /// Gradually moves a character over time!
    /// </summary>
    /// <param name="character"></param>
    /// <param name="dx"></param>
    /// <param name="speed"></param>
    public void MoveNpc(BaseUnitStageObject stageObj, Vector3 dx, float speed)
    {
        // A zero speed would divide by zero in the duration below, so it is replaced by 0.1.
        if(speed == 0)
        {
            speed = .1f;
        }

        // dx is an offset from the character's current position, not an absolute target.
        Vector3 position = stageObj.transform.position + dx;

        // Clears the occupant of the old cell before the move. A character without a cell is first
        // snapped to the cell nearest its position.
        if( stageObj.Cell != null )
        {
            stageObj.Cell.SetOccupiedObject( null );
        }
        else
        {
            stageObj.Cell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition( stageObj.transform.position , true );
        }
        // Restarts Idle on layer 0 before the move starts.
        stageObj.GetAnimator().Play( "Idle" , 0 );
        Cell newTargetedCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition( position, true );
        
        // Duration = distance / 300 / speed. Example: a distance of 600 at speed 1 gives 2; at
        // speed 0.1 it gives 20.
        stageObj.MoveToNewLocationGradually( newTargetedCell , Vector2.Distance( newTargetedCell.transform.position , stageObj.transform.position ) / 300f / speed );
    }

    public void QueueEvent(string name, int days)
    {
        QueuedEvent newEvent = new QueuedEvent();
        newEvent.name = name;
        // Stores an absolute day, the current day plus the days given. The event is not disabled
        // here; it is only set enabled once that day comes.
        newEvent.day = (WorldInfo.Instance.CurrentDaySinceStartOfTime + days);
        EventsQueued.Add(newEvent);
    }

    /// <summary>
    /// Returns true if a scripted event is playing right now
    /// </summary>
    public bool IsEventRunning { get; private set; }

    /// <summary>
    /// This should be set internally and not publicly but used to store the game state pre-scripted event to return to it afterwards.
    /// </summary>
    private GameState mPreviousState;

    /// <summary>
    /// Registers events
    /// Called when object is enabled
    /// </summary>
    public void OnEnable()
    {
        // Both handlers are removed again in OnDisable, so each subscription lasts only while the
        // component is enabled.
        EventManager.Instance.OnScriptedSceneUiPanelClose += CloseScriptedUiPanel;
        EventManager.Instance.OnNewDayPassed += Instance_OnNewDayPassed;
    }

    /// <summary>
    /// Loops all the queued events that are waiting on a day
    /// </summary>
    private void Instance_OnNewDayPassed()
    {
        // Runs once per new day. Each queued event whose day has come is enabled and removed.
        int currentDay = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        for (int i = 0; i < EventsQueued.Count; i++)
        {
            if (currentDay >= EventsQueued[i].day)
            {
                // The name must be a loaded event id, because the dictionary indexer is used here
                // rather than TryGetValue.
                ScriptedEventObject seo = AllScriptedScenes[EventsQueued[i].name];

                if (seo != null)
                {
                    seo.SetEnabled(true);
                }

                // The post-decrement puts the index back by one, so the item that shifts into slot
                // i is checked on the next pass.
                EventsQueued.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// Unregisters events!
    /// </summary>
    public void OnDisable()
    {
        EventManager.Instance.OnScriptedSceneUiPanelClose -= CloseScriptedUiPanel;
        EventManager.Instance.OnNewDayPassed -= Instance_OnNewDayPassed;
    }


    /// <summary>
    /// Called when a scripted panel is closed
    /// </summary>
    private void CloseScriptedUiPanel()
    {
        // In a dungeon with combat running, the camera moves back to the character whose turn it
        // is once the scene panel closes.
        if (GameSceneManager.Instance != null && GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && CombatEngineTIO.Instance != null && CombatEngineTIO.Instance.IsCombatActive)
        {
            BaseClass curPlayerChar = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
            if (curPlayerChar != null && curPlayerChar.StageObject != null && curPlayerChar.StageObject.gameObject != null)
            {
                CameraAnimManager.Instance.AddCameraFocus(curPlayerChar.StageObject.GetCameraFocusPosition(), .3f, .3f);
            }
        }

        // Ends the event: the NPC list is cleared, IsEventRunning is lowered, and the game returns
        // to the state saved in EventFinishedSettingUp.
        NpcCharactersForCurrentEvent = new List<GameObject>();
        IsEventRunning = false;
        SystemsManager.Instance.StateManager.ChangeGameState(mPreviousState);
    }

    /// <summary>
    /// Just sets the game state previously to return to after the scripted event company has been performed
    /// </summary>
    /// <param name="state"></param>
    public void UpdatePreviousState(GameState state)
    {
        // Replaces the state that the panel returns to. Any actual change is logged as an error,
        // even when it was intended.
        if (state != mPreviousState)
        {
            Debug.LogError("We needed to update the panels previous state to " + state + " | old state was " + mPreviousState);
            mPreviousState = state;
        }
    }

    /// <summary>
    /// Gets a random negative reaction
    /// </summary>
    /// <param name="traits"></param>
    /// <param name="character"></param>
    /// <returns></returns>
    public string GetReaction(List<CharacterTrait> traits, BaseClass character)
    {
        //Negative reactions. char shouldnt have conflicting traits!
        string[] negativeReaction = new string[]
        {
            "I can't agree to this.",
            "This seems unwise.",
            "Why should we concern ourselves with this?",
            "Ughhhh",
            "Hmmmm...",
            "Not the decision I would have made.",
            "Terrible...",
        };

        //Positive reactions. char should have ALL traits!
        string[] positiveReactions = new string[]
        {
            "Great idea.",
            "I agree.",
            "Splendid.",
            "Excellent!",
            "Very good.",
            "Right away.",
            "A fine idea.",
            "I concur.",
            "Agreed.",
        };

        // An empty string means a neutral reaction: the character passes neither the HasTraits
        // check on the listed traits nor the one on their conflicting traits.
        string response = "";

        if(character.HasTraits(traits))
        {
            return positiveReactions[UnityEngine.Random.Range(0, positiveReactions.Length)];
        }
        else
        {
            //Get all conflicting traits and see if they match!
            List<CharacterTrait> conflicting = new List<CharacterTrait>();
            // Builds the conflicting traits of every listed trait into one list, which may hold
            // repeats.
            for (int i = 0; i < traits.Count; i++)
            {
                conflicting.AddRange(CharacterTraitObject.GetConflictingTraits(traits[i]));
            }

            if (character.HasTraits(conflicting))
            {
                return negativeReaction[UnityEngine.Random.Range(0, negativeReaction.Length)];
            }
        }

        //Neutral?
        return response;
    }

    /// <summary>
    /// Returns an enum specifiying whether a character would be negative/positive or care not for a reaction based on a trait.
    /// Also extracts the traits the user has... (in case this matters, was required for blood brother check)
    /// </summary>
    /// <param name="traits"></param>
    /// <param name="character"></param>
    /// <returns></returns>
    public DialogueReactionType GetReactionType(List<CharacterTrait> traits, BaseClass character, out List<CharacterTrait> traitsWeHave)
    {
        // Positive as soon as the character has any listed trait, and traitsWeHave then holds
        // those traits. Otherwise it is overwritten with the matching conflicting traits:
        // non-empty means Negative, empty means Neutral.
        traitsWeHave = character.GetTraitsWeHaveFromList(traits);
        if (traitsWeHave.Count > 0)
        {
            return DialogueReactionType.Positive;
        }
        else
        {
            //Get all conflicting traits and see if they match!
            List<CharacterTrait> conflicting = new List<CharacterTrait>();
            // Conflicts are gathered only when the character has none of the listed traits.
            for (int i = 0; i < traits.Count; i++)
            {
                conflicting.AddRange(CharacterTraitObject.GetConflictingTraits(traits[i]));
            }

            traitsWeHave = character.GetTraitsWeHaveFromList(conflicting);

            if (traitsWeHave.Count > 0)
            {
                return DialogueReactionType.Negative;
            }
        }

        //Neutral?
        return DialogueReactionType.Neutral;
    }

    /// <summary>
    /// Hides an NPC from the current event (and kills them if not in combat)
    /// </summary>
    /// <param name="index"></param>
    public void RemoveNpcFromCurrentEvent(int index)
    {
        // An index at or past the end of the list is ignored. The list entry is kept after its
        // object is destroyed, so the indices of the other NPCs do not shift.
        if (index < Instance.NpcCharactersForCurrentEvent.Count)
        {
            // Clears the NPC's combat permission and frees its grid cell before the object is
            // destroyed.
            NpcEventManager.Instance.AllowNpcInCombatInCurrentEvent(index, false);
            BaseUnitStageObject baseUnitStageObject = Instance.NpcCharactersForCurrentEvent[index].GetComponent<BaseUnitStageObject>();
            Cell cell = baseUnitStageObject.Cell;
            if (cell != null)
            {
                cell.SetOccupiedObject(null);
            }
            Destroy(Instance.NpcCharactersForCurrentEvent[index].gameObject);
        }
    }

    /// <summary>
    /// Called when an event is added from a json file
    /// We only store the data in the right dictionaries for the right uses to save on program runtime
    /// </summary>
    /// <param name="obj"></param>
    public void AddEvent(ScriptedEventObject obj)
    {
        // Creates the priority bucket on first use. Events of equal priority share one list, which
        // RandomizeEventOrder can shuffle.
        if (!mScriptedScenes[obj.ScriptedTrigger].ContainsKey(obj.Priority))
        {
            mScriptedScenes[obj.ScriptedTrigger][obj.Priority] = new List<ScriptedEventObject>();
        }

        mScriptedScenes[obj.ScriptedTrigger][obj.Priority].Add(obj);
        // A repeated EventNameId only logs an error; the newer object replaces the older one in
        // the by-name map.
        if (AllScriptedScenes.ContainsKey(obj.EventNameId))
        {
            Debug.LogError(obj.EventNameId + " EventNameId is already in the dictionary! Overwritting previous one");
        }

        AllScriptedScenes[obj.EventNameId] = obj;

        // Only events with an icon are filed for GetEventByIconType.
        if(obj.EventIcon != TileEventIcon.None)
        {
            DungeonEventsByType[obj.EventIcon].Add(obj);
        }

        // Picks one prefix from the event name, tested case-insensitively in this order: lock,
        // door, key, blockedpath. A name holding both "lock." and "door." is filed under "Lock.";
        // a name holding none gets no prefix.
        string addE = "";
        if (obj.EventNameId.ToLowerInvariant().Contains("lock."))
        {
            addE = "Lock.";
        }
        else if (obj.EventNameId.ToLowerInvariant().Contains("door."))
        {
            addE = "Door.";
        }
        else if (obj.EventNameId.ToLowerInvariant().Contains("key."))
        {
            addE = "Key.";
        }
        else if (obj.EventNameId.ToLowerInvariant().Contains("blockedpath."))
        {
            addE = "BlockedPath.";
        }

        // Every trigger tag is indexed with the same prefix. Example: "SE.Key.Chest" with tags
        // ["cave", "key"] is stored under "Key.cave" and "Key.key".
        for (int i = 0; i < obj.TriggerReqTags.Count; i++)
        {
            if (!ScriptedScenesByTag.ContainsKey(addE + obj.TriggerReqTags[i]))
            {
                ScriptedScenesByTag[addE + obj.TriggerReqTags[i]] = new List<string>();
            }

            ScriptedScenesByTag[addE + obj.TriggerReqTags[i]].Add(obj.EventNameId);
        }
    }

    /// <summary>
    /// Returns a list of events that are mining events!
    /// </summary>
    /// <returns></returns>
    public List<string> GetMiningEvent()
    {
        // Returns the usable events stored under the exact key "Mining" in the tag index, in load
        // order. That key must exist, because the indexer is used.
        List<string> miningRewards = new List<string>();
        for (int i = 0; i < ScriptedScenesByTag["Mining"].Count; i++)
        {
            if (CheckIfEventIsUsable(AllScriptedScenes[ScriptedScenesByTag["Mining"][i]]))
            {
                miningRewards.Add(ScriptedScenesByTag["Mining"][i]);
            }
        }
        return miningRewards;
    }

    /// <summary>
    /// Same filtering as GetMiningEvent, for the "legendaryQuest" tag.
    /// </summary>
    public List<string> GetLegendaryEvents()
    {
        List<string> returnValue = new List<string>();
        for (int i = 0; i < ScriptedScenesByTag["legendaryQuest"].Count; i++)
        {
            if (CheckIfEventIsUsable(AllScriptedScenes[ScriptedScenesByTag["legendaryQuest"][i]]))
            {
                returnValue.Add(ScriptedScenesByTag["legendaryQuest"][i]);
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Same filtering for the "codexJournal" tag.
    /// </summary>
    public List<string> GetCodexJournalEvents()
    {
        List<string> returnValue = new List<string>();
        for (int i = 0; i < ScriptedScenesByTag["codexJournal"].Count; i++)
        {
            if (CheckIfEventIsUsable(AllScriptedScenes[ScriptedScenesByTag["codexJournal"][i]]))
            {
                returnValue.Add(ScriptedScenesByTag["codexJournal"][i]);
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Returns a list of events to populate the job uprade event with
    /// </summary>
    /// <returns></returns>
    public List<string> GetJobUnlockEvents()
    {
        // Same filtering for the "job" tag.
        List<string> JobEvents = new List<string>();
        for (int i = 0; i < ScriptedScenesByTag["job"].Count; i++)
        {
            if (CheckIfEventIsUsable(AllScriptedScenes[ScriptedScenesByTag["job"][i]]))
            {
                JobEvents.Add(ScriptedScenesByTag["job"][i]);
            }
        }
        return JobEvents;
    }

    /// <summary>
    /// Returns a list of hazard events (a subset of the trap event directive)
    /// </summary>
    /// <returns></returns>
    public List<string> GetHazards()
    {
        // Reads the trap deck built by InitRepeatableEventsForCurrentDungeon and keeps the usable
        // Hazard-icon events. GetTraps takes the rest.
        List<string> Hazards = new List<string>();

        for(int i = 0; i < TrapsForDungeon.Count; i++)
        {
            if(CheckIfEventIsUsable(TrapsForDungeon[i]) && TrapsForDungeon[i].EventIcon == TileEventIcon.Hazard)
            {
                Hazards.Add(TrapsForDungeon[i].EventNameId);
            }
        }

        return Hazards;
    }

    /// <summary>
    /// Returns a list of trap events (a subset of the trap event directive)
    /// </summary>
    /// <returns></returns>
    public List<string> GetTraps()
    {
        // The counterpart of GetHazards: usable trap-deck events whose icon is not Hazard.
        List<string> Traps = new List<string>();

        for (int i = 0; i < TrapsForDungeon.Count; i++)
        {
            if (CheckIfEventIsUsable(TrapsForDungeon[i]) && TrapsForDungeon[i].EventIcon != TileEventIcon.Hazard)
            {
                Traps.Add(TrapsForDungeon[i].EventNameId);
            }
        }

        return Traps;
    }

    /// <summary>
    /// Resets the per-dungeon counters and the percent chances. The shrine chance rises from 15 to
    /// 45 under the PresenceOfGods mod.
    /// </summary>
    private void ResetChanceForTypeOnCritPath()
    {
        numShrines = 0;
        numRunes = 0;
        ChanceForTypeOnCritPath = new Dictionary<TileEventIcon, int>();
        ChanceForTypeOnCritPath[TileEventIcon.Fortified] = 10;
        ChanceForTypeOnCritPath[TileEventIcon.Reading] = 8;
        ChanceForTypeOnCritPath[TileEventIcon.Mining] = 8;
        ChanceForTypeOnCritPath[TileEventIcon.Runes] = 8;
        ChanceForTypeOnCritPath[TileEventIcon.Shrine] = PartyManager.Instance.HasDungeonMod(DungeonModsEnum.PresenceOfGods) ? 45 : 15;
    }

    /// <summary>
    /// Called before a dungeon and discards every non relevant scripted event
    /// </summary>
    /// <param name="tags"></param>
    public void InitRepeatableEventsForCurrentDungeon(List<string> tags)
    {
        // Must run before any Get…ForDungeon call for a new dungeon. It rebuilds every deck from
        // the dungeon tags, then shuffles the decks and applies mod-based reordering.
        ResetChanceForTypeOnCritPath();
        PositiveEventsForCurrentDungeon = new List<ScriptedEventObject>();
        RepeatableEventsForCurrentDungeon = new List<ScriptedEventObject>();
        ShrineEventsForDungeon = new List<ScriptedEventObject>();
        RuneEventsForDungeon = new List<ScriptedEventObject>();
        TrapsForDungeon = new List<ScriptedEventObject>();

        // Each dungeon tag is also searched with the "Lock." prefix. Example: ["cave"] becomes
        // ["cave", "Lock.cave"], so lock events join the main decks.
        List<string> reqTags = new List<string>(tags);
        for (int i = 0; i < tags.Count; i++)
        {
            reqTags.Add("Lock." + tags[i]);
        }

        TileSetType tileSet = TioDungeons.Instance.GetCurrentTileSettingsDetails().Type;

        foreach (string tag in reqTags)
        {
            List < string > eventNames;
            if (ScriptedScenesByTag.TryGetValue(tag, out eventNames))
            {
                foreach (string eventName in eventNames)
                {
                    // An event indexed under several of the searched tags is placed only once,
                    // into whichever deck took it first.
                    if((RepeatableEventsForCurrentDungeon.Contains(AllScriptedScenes[eventName])) || 
                        (PositiveEventsForCurrentDungeon.Contains(AllScriptedScenes[eventName])) ||
                        (RuneEventsForDungeon.Contains(AllScriptedScenes[eventName])) ||
                        (TrapsForDungeon.Contains(AllScriptedScenes[eventName]))||
                        (ShrineEventsForDungeon.Contains(AllScriptedScenes[eventName])))
                    {
                        continue;
                    }

                    // An empty tileset list, or one that holds none, allows any tileset; otherwise
                    // the dungeon's tileset must be listed.
                    if (AllScriptedScenes[eventName].RequiredTileset.Count > 0)
                    {
                        if (!(AllScriptedScenes[eventName].RequiredTileset.Contains(TileSetType.none) || AllScriptedScenes[eventName].RequiredTileset.Contains(tileSet)))
                        {
                            continue;
                        }
                    }

                    if (AllScriptedScenes[eventName].IsAvailable)
                    {
                        //All tags are required so only a subsection will actually be rolled into future events
                        bool tagsContained = true;
                        // All of the event's own trigger tags must be among the searched tags.
                        // Example: an event tagged [cave, undead] in a dungeon tagged only cave is
                        // left out.
                        foreach (string triggerTag in AllScriptedScenes[eventName].TriggerReqTags)
                        {
                            if (!reqTags.Contains(triggerTag))
                            {
                                tagsContained = false;
                                break;
                            }
                        }

                        if (tagsContained && CheckIfEventIsUsable(AllScriptedScenes[eventName]))
                        {
                            // Decks are chosen in this order: Shrine icon, Runes icon, Positive
                            // classification, Trap or Hazard icon, and everything else to the
                            // repeatable deck. A Positive event with a Trap icon therefore goes to
                            // the positive deck.
                            if (AllScriptedScenes[eventName].EventIcon == TileEventIcon.Shrine)
                            {
                                ShrineEventsForDungeon.Add(AllScriptedScenes[eventName]);
                            }
                            else if (AllScriptedScenes[eventName].EventIcon == TileEventIcon.Runes)
                            {
                                RuneEventsForDungeon.Add(AllScriptedScenes[eventName]);
                            }
                            else if (AllScriptedScenes[eventName].EventClassification == EventClassificationEnum.Positive)
                            {
                                PositiveEventsForCurrentDungeon.Add(AllScriptedScenes[eventName]);
                            }
                            else if(AllScriptedScenes[eventName].EventIcon == TileEventIcon.Trap || AllScriptedScenes[eventName].EventIcon == TileEventIcon.Hazard)
                            {
                                TrapsForDungeon.Add(AllScriptedScenes[eventName]);
                            }
                            else
                            {
                                RepeatableEventsForCurrentDungeon.Add(AllScriptedScenes[eventName]);
                            }
                        }
                    }
                }
            }
            else
            {
                // Logs one warning for each searched tag with no events, including the "Lock."
                // forms.
                Debug.LogWarning("No events with tag " + tag);
            }
        }

        // The door deck searches "Door." plus every searched tag, so "Door.Lock.cave" keys are
        // looked up as well, and the same tileset and tag rules apply.
        RepeatableDoorEventsForCurrentDungeon = new List<ScriptedEventObject>();
        foreach (string tag in reqTags)
        {
            string searchTag = "Door." + tag;
            List<string> eventNames;
            if (ScriptedScenesByTag.TryGetValue(searchTag, out eventNames))
            {
                foreach (string eventName in eventNames)
                {
                    if (!RepeatableDoorEventsForCurrentDungeon.Contains(AllScriptedScenes[eventName]))
                    {
                        if (AllScriptedScenes[eventName].RequiredTileset.Count > 0)
                        {
                            if (!(AllScriptedScenes[eventName].RequiredTileset.Contains(TileSetType.none) || AllScriptedScenes[eventName].RequiredTileset.Contains(tileSet)))
                            {
                                continue;
                            }
                        }

                        if (AllScriptedScenes[eventName].IsAvailable)
                        {
                            //All tags are required so only a subsection will actually be rolled into future events
                            bool tagsContained = true;
                            foreach (string triggerTag in AllScriptedScenes[eventName].TriggerReqTags)
                            {
                                if (!reqTags.Contains(triggerTag))
                                {
                                    tagsContained = false;
                                    break;
                                }
                            }

                            if (tagsContained && CheckIfEventIsUsable(AllScriptedScenes[eventName]))
                            {
                                RepeatableDoorEventsForCurrentDungeon.Add(AllScriptedScenes[eventName]);
                            }

                        }
                    }
                }
            }
        }

        // The key deck skips the tileset check and adds a plain "key" tag, so "Key.key" events and
        // events that require the tag "key" can qualify.
        RepeatableKeyEventsForCurrentDungeon = new List<ScriptedEventObject>();

        List<string> KeyTags = new List<string>(reqTags);
        KeyTags.Add("key");
        foreach (string tag in KeyTags)
        {
            string searchTag = "Key." + tag;
            List<string> eventNames;
            if (ScriptedScenesByTag.TryGetValue(searchTag, out eventNames))
            {
                foreach (string eventName in eventNames)
                {
                    if (!RepeatableKeyEventsForCurrentDungeon.Contains(AllScriptedScenes[eventName]))
                    {
                        //All tags are required so only a subsection will actually be rolled into future events
                        bool tagsContained = true;
                        foreach (string triggerTag in AllScriptedScenes[eventName].TriggerReqTags)
                        {
                            if (!KeyTags.Contains(triggerTag))
                            {
                                tagsContained = false;
                                break;
                            }
                        }

                        if (tagsContained && CheckIfEventIsUsable(AllScriptedScenes[eventName]))
                        {
                            RepeatableKeyEventsForCurrentDungeon.Add(AllScriptedScenes[eventName]);
                        }

                    }
                }
            }
        }
        
        //Randomize them now
        Utility.Shuffle(RepeatableEventsForCurrentDungeon);
        Utility.Shuffle(RepeatableKeyEventsForCurrentDungeon);
        Utility.Shuffle(RepeatableDoorEventsForCurrentDungeon);
        Utility.Shuffle(PositiveEventsForCurrentDungeon);
        Utility.Shuffle(ShrineEventsForDungeon);
        Utility.Shuffle(RuneEventsForDungeon);
        Utility.Shuffle(TrapsForDungeon);

        // WealthOfKnowledge pulls rune and journal events to the front of the shuffled positive
        // deck. Each qualifying event moves with a chance that falls to 30% after every move: 100,
        // then 30, 9, 2.7. Moving the item at i to slot 0 shifts the items before it up by one, so
        // no item is checked twice or skipped.
        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.WealthOfKnowledge))
        {
            float rolloff = 100;
            for (int i = 0; i < PositiveEventsForCurrentDungeon.Count; i++)
            {
                if (PositiveEventsForCurrentDungeon[i].IsRuneOrJournal() && UnityEngine.Random.Range(0f, 100f) <= rolloff)
                {
                    rolloff = rolloff * .3f;
                    ScriptedEventObject remove = PositiveEventsForCurrentDungeon[i];
                    PositiveEventsForCurrentDungeon.RemoveAt(i);
                    PositiveEventsForCurrentDungeon.Insert(0,remove);
                }
            }
        }

        // Bounty does the same for loot events, with the same 30% falloff.
        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.Bounty))
        {
            float rolloff = 100;
            for (int i = 0; i < PositiveEventsForCurrentDungeon.Count; i++)
            {
                if (PositiveEventsForCurrentDungeon[i].IsLoot() && UnityEngine.Random.Range(0f, 100f) <= rolloff)
                {
                    rolloff = rolloff * .3f;
                    ScriptedEventObject remove = PositiveEventsForCurrentDungeon[i];
                    PositiveEventsForCurrentDungeon.RemoveAt(i);
                    PositiveEventsForCurrentDungeon.Insert(0, remove);
                }
            }
        }

        // RichVeins does the same for mining events. It runs last, so when several mods apply, the
        // events it moves end up foremost.
        if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.RichVeins))
        {
            float rolloff = 100;
            for (int i = 0; i < PositiveEventsForCurrentDungeon.Count; i++)
            {
                if (PositiveEventsForCurrentDungeon[i].IsMining() && UnityEngine.Random.Range(0f, 100f) <= rolloff)
                {
                    rolloff = rolloff * .3f;
                    ScriptedEventObject remove = PositiveEventsForCurrentDungeon[i];
                    PositiveEventsForCurrentDungeon.RemoveAt(i);
                    PositiveEventsForCurrentDungeon.Insert(0, remove);
                }
            }
        }
    }

    public string GetRepeatableKeyEventForDungeon()
    {
        // Returns the front key event but removes it only while more than one remains, so the last
        // event repeats. An empty deck gives "".
        if (RepeatableKeyEventsForCurrentDungeon.Count > 0)
        {
            string value = RepeatableKeyEventsForCurrentDungeon[0].EventNameId;
            if (RepeatableKeyEventsForCurrentDungeon.Count > 1)
            {
                RepeatableKeyEventsForCurrentDungeon.RemoveAt(0);
            }

            return value;
        }

        return "";
    }

    public string GetRepeatableDoorEventForDungeon()
    {
        // Same draw rule as the key deck: the last door event is never removed.
        if (RepeatableDoorEventsForCurrentDungeon.Count > 0)
        {
            string value = RepeatableDoorEventsForCurrentDungeon[0].EventNameId;
            if (RepeatableDoorEventsForCurrentDungeon.Count > 1)
            {
                RepeatableDoorEventsForCurrentDungeon.RemoveAt(0);
            }

            return value;
        }

        return "";
    }

    /// <summary>
    /// Chooses a random usable event with the given icon. The shuffle is followed by a random
    /// index, so the pick is uniform either way.
    /// </summary>
    public string GetEventByIconType(TileEventIcon icon)
    {
        List<ScriptedEventObject> allEvents = DungeonEventsByType[icon];
        List<ScriptedEventObject> availableEvents = new List<ScriptedEventObject>();
        for (int i = 0; i < allEvents.Count; i++)
        {
            if (Instance.CheckIfEventIsUsable(allEvents[i]))
            {
                availableEvents.Add(allEvents[i]);
            }
        }

        Utility.Shuffle(availableEvents);
        return availableEvents[UnityEngine.Random.Range(0, availableEvents.Count)].EventNameId;
    }

    /// <summary>
    /// Called and returns an event from the list of repeatable events for the current dungeon (prepop in en entering dungeon function)
    /// 
    /// The function takes into account which events have already triggered etc so that we dont have duplicates in a dungeon etc.
    /// </summary>
    /// <returns></returns>
    public string GetRepeatableEventForDungeon(TileObject tile, EventClassificationEnum type, List<TileEventIcon> ignore)
    {
        // Very short quests never get a fortified tile. The ignore list belongs to the caller and
        // is extended in place.
        if(PartyManager.Instance.CurrentCachedQuest != null && PartyManager.Instance.CurrentCachedQuest.DungeonLength == DungeonLength.VeryShort)
        {
            ignore.Add(TileEventIcon.Fortified);
        }

        //Runes and portal and fortified are special and come at the start of queues here
        if (type == EventClassificationEnum.Positive)
        {
            if (!ignore.Contains(TileEventIcon.Runes))
            {
                // The roll gives an integer from 0 to 99 and passes when it is at most the chance,
                // so 8 means 9 in 100. The chance then drops to 0 and numRunes blocks any second
                // rune.
                if (UnityEngine.Random.Range(0, 100) <= ChanceForTypeOnCritPath[TileEventIcon.Runes] && numRunes < 1)
                {
                    numRunes++;
                    ChanceForTypeOnCritPath[TileEventIcon.Runes] = 0;

                    // Takes the first rune event if one exists. If the rune deck is empty, nothing
                    // returns here and the counter stays spent.
                    for(int i = 0; i < RuneEventsForDungeon.Count; i++)
                    {
                        string value = RuneEventsForDungeon[i].EventNameId;
                        RuneEventsForDungeon.RemoveAt(i);
                        return value;
                    }
                }
            }

            if (!ignore.Contains(TileEventIcon.Shrine))
            {
                // && binds tighter than ||: with PresenceOfGods the first shrine is certain;
                // otherwise a shrine needs a passing roll and fewer than two shrines so far. After
                // any shrine the chance is set to 10, which means 11 in 100.
                if (PartyManager.Instance.HasDungeonMod(DungeonModsEnum.PresenceOfGods) && numShrines == 0 || UnityEngine.Random.Range(0, 100) <= ChanceForTypeOnCritPath[TileEventIcon.Shrine] && numShrines < 2)
                {
                    numShrines++;
                    ChanceForTypeOnCritPath[TileEventIcon.Shrine] = 10;

                    for (int i = 0; i < ShrineEventsForDungeon.Count; i++)
                    {
                        string value = ShrineEventsForDungeon[i].EventNameId;
                        ShrineEventsForDungeon.RemoveAt(i);
                        return value;
                    }
                }
            }

            if (!ignore.Contains(TileEventIcon.Fortified))
            {
                // The fortified chance is first 10, or 11 in 100. A hit then sets it to 0 with 86
                // in 100 odds; at 0 a roll of exactly 0 still passes.
                if (UnityEngine.Random.Range(0, 100) <= ChanceForTypeOnCritPath[TileEventIcon.Fortified])
                {
                    if (UnityEngine.Random.Range(0, 100) <= 85)
                    {
                        ChanceForTypeOnCritPath[TileEventIcon.Fortified] = 0;
                    }
                    // Takes the first fortified event in the repeatable deck, marks the tile as
                    // fortified and removes every other fortified event. If none is left, nothing
                    // is returned here.
                    for (int i = 0; i < RepeatableEventsForCurrentDungeon.Count; i++)
                    {
                        if (RepeatableEventsForCurrentDungeon[i].EventIcon == TileEventIcon.Fortified)
                        {
                            tile.isFortified = true;
                            string value = RepeatableEventsForCurrentDungeon[i].EventNameId;
                            RepeatableEventsForCurrentDungeon.RemoveAt(i);
                            RepeatableEventsForCurrentDungeon.RemoveAll((d) => { return d.EventIcon == TileEventIcon.Fortified; });
                            return value;
                        }
                    }
                }
            }

            // Hands out the first positive event whose icon is not ignored.
            if(PositiveEventsForCurrentDungeon.Count > 0)
            {
                for(int i = 0; i < PositiveEventsForCurrentDungeon.Count; i++)
                {
                    if (!ignore.Contains(PositiveEventsForCurrentDungeon[i].EventIcon))
                    {
                        ScriptedEventObject remove = PositiveEventsForCurrentDungeon[i];
                        string value = PositiveEventsForCurrentDungeon[i].EventNameId;
                        PositiveEventsForCurrentDungeon.RemoveAt(i);
                        // After a LootLocked event, all other LootLocked events are dropped with
                        // 86 in 100 odds.
                        if(remove.EventIcon == TileEventIcon.LootLocked && UnityEngine.Random.Range(0,100)<=85)
                        {
                            //Remove all other copies of the loot locked event from the decking since we basically will never want 2
                            PositiveEventsForCurrentDungeon.RemoveAll((d) => { return d.EventIcon == TileEventIcon.LootLocked; });
                        }
                        return value;
                    }
                }
            }
        }
        else if (type == EventClassificationEnum.Negative)
        {
            // Negative requests take only the first repeatable event whose icon is not ignored, or
            // "" when there is none.
            for (int i = 0; i < RepeatableEventsForCurrentDungeon.Count; i++)
            {
                if (!ignore.Contains(RepeatableEventsForCurrentDungeon[i].EventIcon))
                {
                    string value = RepeatableEventsForCurrentDungeon[i].EventNameId;
                    RepeatableEventsForCurrentDungeon.RemoveAt(i);
                    return value;
                }
            }

            return "";
        }


        // Reached by Positive requests that found nothing above, and by any other classification;
        // both draw from the repeatable deck.
        if(RepeatableEventsForCurrentDungeon.Count > 0)
            {
                for (int i = 0; i < RepeatableEventsForCurrentDungeon.Count; i++)
                    {
                        if (!ignore.Contains(RepeatableEventsForCurrentDungeon[i].EventIcon))
                        {
                            string value = RepeatableEventsForCurrentDungeon[i].EventNameId;
                            RepeatableEventsForCurrentDungeon.RemoveAt(i);
                            return value;
                        }
                    }

            }

        return "";

    }

    /// <summary>
    /// Returns 0 for any text.
    /// </summary>
    public static int GetEnumFromScriptedEventTriggerString(string text)
    {

        return 0;
    }
    /// <summary>
    /// Returns 0 for any text.
    /// </summary>
    public static int GetEnumFromScriptedEventReqTagString(string text)
    {

        return 0;
    }

    /// <summary>
    /// Plays the scripted event by string, usually event name
    /// </summary>
    /// <param name="eventName"></param>
    public void ShowScriptedEvent(string eventName)
    {
        // Shows the event with no associated quest.
        ShowScriptedEvent(eventName, null);
    }
    /// <summary>
    /// plays the scripted event by name, with quest instance
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="questAssociated"></param>
    public void ShowScriptedEvent(string eventName, CachedQuest questAssociated)
    {
        // Quotes are stripped from the Lua-supplied name, and the NPC list is cleared before
        // anything can return early.
        eventName = eventName.Replace("\"", "");
        Debug.Log("Playing the scripted event " + eventName);
        NpcCharactersForCurrentEvent = new List<GameObject>();
        if (WorldInfo.IS_DEBUG_SIMMING)
        {
            return;
        }

        // An empty or unknown name logs an error and sends control back to DungeonTileView in a
        // dungeon, or to PlayerControl elsewhere, so the game is not left waiting on a scene.
        if (eventName == "")
        {
            Debug.LogError("Tried to show an event but it doesnt exist " + eventName);
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON) SystemsManager.Instance.StateManager.ChangeGameState(GameState.DungeonTileView);
            else SystemsManager.Instance.StateManager.ChangeGameState(GameState.PlayerControl);
            return;
        }

        //Find the event to use...
        ScriptedEventObject obj;
        AllScriptedScenes.TryGetValue(eventName, out obj);

        if (obj == null)
        {
            Debug.LogError("Tried to show an event but it doesnt exist " + eventName);
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON) SystemsManager.Instance.StateManager.ChangeGameState(GameState.DungeonTileView);
            else SystemsManager.Instance.StateManager.ChangeGameState(GameState.PlayerControl);
            return;
        }

        // StartCoroutine runs EventFinishedSettingUp up to its first yield. Unless the loader is
        // paused, the event has therefore already been passed to the loader before the cast below
        // is filled.
        PlayScriptedScene(obj, questAssociated);

        Debug.Log("obj.CharactersInvoled.Count " + obj.CharactersInvolved.Count);
        // An event whose cast is empty gets the alive party in a dungeon, or the guild roster
        // elsewhere, shuffled.
        if (obj.CharactersInvolved.Count == 0)
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
            {
                obj.CharactersInvolved.AddRange(new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false,false)));
            }
            else
            {
                obj.CharactersInvolved.AddRange(new List<BaseClass>(GuildManager.Instance.GetRoster()));

            }

            bool AddNormalPeopleFirst = true;
            // If the first requirement's data contains "nonspecial" in any case, a shuffled first
            // character who has a SpecialId is moved to the end. Only that first slot is checked.
            if (obj.Requirements.Count > 0)
            {
                if (obj.Requirements[0] != null)
                {
                    if (obj.Requirements[0].Data.ToLowerInvariant().Contains("nonspecial"))
                    {
                        AddNormalPeopleFirst = false;
                    }
                }
            }


            Utility.Shuffle(obj.CharactersInvolved);



            if (!AddNormalPeopleFirst)
            {
                if (obj.CharactersInvolved.Count > 0)
                {
                    if (obj.CharactersInvolved[0].SpecialId.Count > 0)
                    {
                        BaseClass specialGuy = obj.CharactersInvolved[0];
                        obj.CharactersInvolved.RemoveAt(0);
                        obj.CharactersInvolved.Add(specialGuy);
                    }
                }



            }

        }
    }


    /// <summary>
    /// Used to navigate the event chain based on some triggers (which are severed by a call in the ScriptedSceneManager [all.lua])
    /// </summary>
    /// <param name="trigger"></param>
    public bool TriggerScriptedScene(ScriptedEventTriggers trigger, bool requireEventTiedToQuest = false)
    {
        // Returns whether an event was found and started. Nothing runs during debug simulation or
        // while scenes are changing.
        Debug.Log("TriggerScriptedScene = " + trigger);
        if (WorldInfo.IS_DEBUG_SIMMING || GameSceneManager.Instance.IsChangingScenes)
        {
            return false;
        }

        // The trigger must be off cooldown. GetScriptedScene resets the cooldown itself when it
        // finds an event.
        if(TriggerEventDaysRemaining[trigger].DaysRemaining <= 0)
        {
            ScriptedEventObject scriptedScene = GetScriptedScene(trigger, requireEventTiedToQuest);
            if (scriptedScene != null)
            {

                Debug.Log("Searched for an event and found " + scriptedScene.EventNameId);
                PlayScriptedScene(scriptedScene);
            }

            Debug.Log("We found an event " + (scriptedScene != null));
            return scriptedScene != null;
        }
        else
        {
            Debug.Log("TriggerScriptedScene was called but need to wait for more days to pass before this one can trigger again");
            return false;
        }

        
    }

    /// <summary>
    /// Starts playing a scripted event
    /// </summary>
    /// <param name="obj"></param>
    private void PlayScriptedScene(ScriptedEventObject obj)
    {
        // Plays the event with no associated quest.
        PlayScriptedScene(obj, null);
    }
    /// <summary>
    /// starts playing a scripted event with quest
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="questAssociated"></param>
    private void PlayScriptedScene(ScriptedEventObject obj, CachedQuest questAssociated)
    {
        if (obj != null)
        {
            // No event starts once game over has been hit. A null event is ignored.
            if (SystemsManager.Instance.JustHitGameOver)
            {
                return;
            }

            // The setup is a coroutine because it may have to wait out the loader's pause flag.
            StartCoroutine(EventFinishedSettingUp(obj, questAssociated));
        }
    }

    /// <summary>
    /// Removes an event from future use.
    /// 
    /// We store this in a dungeon if we respawn we can ignore
    /// </summary>
    /// <param name="eventName"></param>
    public void RemoveEventFromFutureUse(string eventName)
    {
        // Takes the event out of its trigger's priority bucket, so GetScriptedScene can no longer
        // pick it, and sets its trigger to NONE. It stays in the by-name map and the tag index, so
        // it can still be shown by name. Each call appends the name to the removed list, which is
        // saved.
        ScriptedEventObject obj;
        if(AllScriptedScenes.TryGetValue(eventName, out obj))
        {
            List<ScriptedEventObject> list;
            if (mScriptedScenes[obj.ScriptedTrigger].TryGetValue(obj.Priority, out list))
            {
                if(list.Contains(obj))
                {
                    list.Remove(obj);
                }
            }  
            
            obj.UpdateTrigger(ScriptedEventTriggers.NONE);
            EventsThatHaveBeenRemoveFromActiveUse.Add(eventName);
        }
        else
        {
            Debug.LogError("Couldnt find " + eventName + " event");
        }
    }

    /// <summary>
    /// Called before the scripted event has begun
    /// </summary>
    /// <param name="eventObject"></param>
    /// <param name="questAssociated"></param>
    /// <returns></returns>
    private IEnumerator EventFinishedSettingUp(ScriptedEventObject eventObject, CachedQuest questAssociated)
    {
        // Events flagged StopWorldTravel halt the world simulation first.
        if (eventObject.StopWorldTravel == true )
        {
            WorldInfo.Instance.StopSim();
        }

        Debug.Log( "Preparing to show event, ensuring world sim has stopped." );
        // Polls every 0.1 seconds while the loader asks scripts to pause.
        while(TIO.Quests.QuestAndDialogueLoader.Instance.ForceScriptToPause)
        {
            Debug.Log("ScriptedEvent has been forced to pause..");
            yield return new WaitForSeconds(.1f);
        }

        // Logged as "name|day". The PreviousNodes, DisqualifyingNodes and HaveWeSeenThisEvent
        // checks read these entries.
        ScriptedEventsRunPreviously.Add(eventObject.EventNameId + "|" + WorldInfo.Instance.CurrentDaySinceStartOfTime);

        TIO.Quests.QuestAndDialogueLoader.Instance.PlayScriptedEvent(eventObject, questAssociated);

        IsEventRunning = true;
        // The current state is saved before switching to ScriptedEvent; CloseScriptedUiPanel
        // returns to this saved value.
        mPreviousState = SystemsManager.Instance.StateManager.CurrentGameState;
        SystemsManager.Instance.StateManager.ChangeGameState(GameState.ScriptedEvent);
    }

    /// <summary>
    /// This is kinda hacky, but we can store a variable "quest" in the metadata of quests assigned to the event. When this quest is played back through events we assign the "metadata: RequiredCity: " to the event so that we can check if a city is in a target city.
    /// 
    /// This wasnt done properly (will get expensive) or baked into a new field in case the idea failed, but we might want to make this cleaner to make this flow more natural!
    /// </summary>
    /// <param name="eventNode"></param>
    /// <param name="questNode"></param>
    public void GrabQuestDataForEvent(string eventNode, string questNode)
    {
        // Reads the quest's comma-separated metadata. Each item containing "RequiredCity:" sets
        // TriggerMetaData to the rest of that item, so the last such item wins. Example:
        // "a:1,RequiredCity:CityA" gives "CityA". The ENTER_TOWN_HUB check in GetScriptedScene
        // later compares it with the current town.
        ScriptedEventObject obj = AllScriptedScenes[eventNode];
        if(obj != null)
        {
            Quest q = QuestEngine.Instance.GetQuestByNodeName(questNode);
            if (q != null)
            {
                string yankingData = q.MetaData;
                string[] data = yankingData.Split(',');
                foreach (string d in data)
                {
                    yankingData = d;
                    if (yankingData.Contains("RequiredCity:"))
                    {
                        obj.TriggerMetaData = yankingData.Replace("RequiredCity:", "");
                    }
                }
            }
            
        }
    }

    /// <summary>
    /// Randomizes the order of events within each priority
    /// </summary>
    public void RandomizeEventOrder()
    {
        // Shuffles events within each priority bucket only. GetScriptedScene still tries higher
        // priorities first, but the order of equal-priority events changes.
        for (ScriptedEventTriggers i = ScriptedEventTriggers.ENTER_TOWN_HUB; i < ScriptedEventTriggers.COUNT; i++)
        {
            foreach( List<ScriptedEventObject> list in mScriptedScenes[ i ].Values )
            {
                Utility.Shuffle( list );
            }
        }
    }

    /// <summary>
    /// Doesnt do anything
    /// </summary>
    public void FinishedLoading()
    {

    }

    /// <summary>
    /// Debug function
    /// </summary>
    /// <param name="obs"></param>
    public void DebugWriteEventsToFile(List<ScriptedEventObject> obs)
    {
        // Writes each event's GroupName, one per line, to ScriptedEventNodes.txt in the working
        // directory, replacing the file.
        List<string> data = new List<string>();
        foreach(ScriptedEventObject ob in obs)
        {
            data.Add(ob.GroupName);
        }
        File.WriteAllLines("ScriptedEventNodes.txt", data);
    }

    /// <summary>
    /// Checks if an event is usable, defined as not being disabled, within difficulty range, within terrain, within variable check, within tileset, within OccupiedTiles (this checks you dont get double events in one room), or IsAvailable (bool)
    /// </summary>
    /// <param name="seo"></param>
    /// <returns></returns>
    public bool CheckIfEventIsUsable(ScriptedEventObject seo)
    {
        // Checks run in order, and the first failure returns false.
        if (!seo.IsAvailable)
        {
            return false;
        }

        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            // A minimum difficulty of -1 means none. In a dungeon it is compared with the
            // dungeon's difficulty; elsewhere with the highest difficulty the guild can take on.
            if (seo.RequiredMinDifficulty != -1 && PartyManager.Instance.CurrentDungeonDifficulty < seo.RequiredMinDifficulty)
            {
                return false;
            }
        }
        else
        {
            if (seo.RequiredMinDifficulty != -1 &&  GuildManager.Instance.GetCurrentMaxDifficultyWeCanDo() < seo.RequiredMinDifficulty)
            {
                return false;
            }
        }

        // A terrain of Total means any terrain. The check is skipped while no world map node is
        // known.
        if ( seo.TerrainType != WorldMapTerrainType.Total && GuildManager.Instance.LastWorldMapNode != null && GuildManager.Instance.LastWorldMapNode.Terrain != seo.TerrainType )
        {
            return false;
        }

        // A two-item VariableCheck is (variable name, expected value), compared as exact strings
        // against the loader variable.
        if (seo.VariableCheck.Count == 2)
        {
            if(TIO.Quests.QuestAndDialogueLoader.Instance.GetVariable(seo.VariableCheck[0]) != seo.VariableCheck[1])
            {
                return false;
            }
        }

        // A tileset requirement without none allows the event only in a dungeon of a listed
        // tileset. A match returns true at once, which skips the occupied-tile check below.
        if (seo.RequiredTileset.Count > 0)
        {
            if (!seo.RequiredTileset.Contains(TileSetType.none))
            {
                if (GameSceneManager.Instance.CurrentWorldState != WorldState.DUNGEON)
                {
                    return false;
                }

                TilesetDetails detail = TioDungeons.Instance.GetCurrentTileSettingsDetails();
                if (seo.RequiredTileset.Contains(detail.Type))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        // In a dungeon, an "SE." event already placed on a tile is not usable again, which
        // prevents duplicates across rooms.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            for (int i = 0; i < TioDungeons.Instance.OccupiedTiles.Count; i++)
            {
                if (TioDungeons.Instance.OccupiedTiles[i].scriptedEventName.StartsWith("SE."))
                {
                    if (TioDungeons.Instance.OccupiedTiles[i].scriptedEventName == seo.EventNameId)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Checks if an event node has been seen previously as a string
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    public bool HaveWeSeenThisEvent(string e)
    {
        // Matches by substring over "name|day" entries, so "SE.Foo" also matches an entry for
        // "SE.FooBar".
        foreach (string n in ScriptedEventsRunPreviously)
        {
            if (n.Contains(e))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gets an event based on the requested trigger, and we ensure all requirements are met to play that scripted event!
    /// </summary>
    /// <param name="trigger"></param>
    /// <returns></returns>
    private ScriptedEventObject GetScriptedScene(ScriptedEventTriggers trigger, bool requireEventTiedToQuest = false)
    {
        // The SortedList keeps its keys ascending, so walking back from the end tries the highest
        // priority first. The first event to pass every check is chosen, which leaves at most one
        // candidate for the random pick at the end.
        List<ScriptedEventObject> possibleScenes = new List<ScriptedEventObject>();
        bool found = false;

        //This gets us priority order..
        for (int i = mScriptedScenes[trigger].Keys.Count - 1; i >= 0; i--)
        {
            List<ScriptedEventObject> obs = mScriptedScenes[trigger].Values[i].Where(a => a.IsAvailable).ToList();
            // The region's mission types are fetched once per priority bucket and reused for each
            // event in it.
            List<WorldEventsMissionsGeneratedEnum> types = GuildManager.Instance.GetEventRelatedMissionsToRegion();

            for (int j = 0; j < obs.Count; j++)
            {
                bool check = true;
                // Regional activity needs one listed type when OnlyNeed1RegionalEvent is set, and
                // every listed type otherwise.
                if (obs[j].RequiredRegionalActivity.Count > 0)
                {
                    if(obs[j].OnlyNeed1RegionalEvent)
                    {
                        check = false;
                        foreach (WorldEventsMissionsGeneratedEnum type in obs[j].RequiredRegionalActivity)
                        {
                            if (types.Contains(type))
                            {
                                check = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (WorldEventsMissionsGeneratedEnum type in obs[j].RequiredRegionalActivity)
                        {
                            if (!types.Contains(type))
                            {
                                check = false;
                                break;
                            }
                        }
                    }
                    
                }

                if (check)
                {
                    check = CheckIfEventIsUsable(obs[j]);
                }

                CachedQuest cQ = null;

                //Does the event or the bounty attached to it have to meet conditions >::(
                if (check && obs[j].QuestToCheckFor != null && obs[j].QuestToCheckFor != "")
                {
                    string questToFind = obs[j].QuestToCheckFor;
                    bool wantsToBeTrue = false;
                    bool wantsToBeFalse = false;
                    bool wantsToTurnIn = false;
                    if(obs[j].QuestToCheckFor.Contains("[TurnIn]"))
                    {
                        questToFind = questToFind.Replace("[TurnIn]", "");
                        wantsToTurnIn = true;
                    }
                    else if (obs[j].QuestToCheckFor.Contains("[Var0]"))
                    {
                        questToFind = questToFind.Replace("[Var0]", "");
                        wantsToBeTrue = true;
                    }
                    else if (obs[j].QuestToCheckFor.Contains("[!Var0]"))
                    {
                        questToFind = questToFind.Replace("[!Var0]", "");
                        wantsToBeFalse = true;
                    }
                    // The quest must be active; otherwise the event fails.
                    cQ = GuildManager.Instance.GetActiveQuestByNodeName(questToFind);
                    check = cQ != null;

                    if(check && wantsToTurnIn)
                    {
                        check = cQ.CurrentQuestState == QuestState.COMPLETE_BUT_STILL_ACTIVE;
                    }

                    if (check && wantsToBeTrue)
                    {
                        string answer;
                        if(cQ.Vars.TryGetValue("Var0", out answer))
                        {
                            check = answer.ToLowerInvariant() == "1";
                        }
                        else
                        {
                            check = false;
                        }
                    }
                    else if (check && wantsToBeFalse)
                    {
                        string answer;
                        if (cQ.Vars.TryGetValue("Var0", out answer))
                        {
                            check = answer.ToLowerInvariant() == "0";
                        }
                        else
                        {
                            check = true;
                        }
                        
                    }

                    if(check)
                    {
                        // World-map triggers also obey the quest filter, by the quest's node name.
                        if (trigger == ScriptedEventTriggers.TRAVELING_ON_WORLD_MAP || trigger == ScriptedEventTriggers.ENCOUNTER_ON_WORLD_MAP)
                        {
                            if (AllowOnlyEventsFromThisQuest.Count > 0)
                            {
                                if (!AllowOnlyEventsFromThisQuest.Contains(cQ.Quest.NodeName))
                                {
                                    check = false;
                                }
                            }
                        }

                        // Destination-arrival events need the current destination to be a dungeon
                        // destination for the same quest name, markers removed.
                        if(check && trigger == ScriptedEventTriggers.ON_QUEST_DESTINATION_ARRIVAL)
                        {
                            if ( GuildManager.Instance.DestinationNode is DungeonTravelDestinationObj )
                            {
                                if ((GuildManager.Instance.DestinationNode as DungeonTravelDestinationObj).QuestNodeName != questToFind)
                                {
                                    check = false;
                                }
                            }
                            else
                            {
                                check = false;
                            }
                        }
                    }

                    // In a dungeon, the current quest's node name is compared with QuestToCheckFor
                    // as written, markers included.
                    if( GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON )
                    {
                        if( PartyManager.Instance.CurrentCachedQuest == null || PartyManager.Instance.CurrentCachedQuest.Quest.NodeName != obs[ j ].QuestToCheckFor )
                        {
                            check = false;
                        }
                    }

                    if (check)
                    {
                        // Copies any RequiredCity metadata from the quest onto the event before
                        // the town check below.
                        GrabQuestDataForEvent(obs[j].EventNameId, obs[j].QuestToCheckFor);
                    }
                }
                else if (requireEventTiedToQuest)
                {
                    // Reached only by events without a quest: they fail when a quest-tied event is
                    // required, or when the quest filter is active on any trigger other than
                    // GAME_OVER.
                    check = false;
                }
                else if (check && AllowOnlyEventsFromThisQuest.Count > 0 && trigger != ScriptedEventTriggers.GAME_OVER)
                {
                    check = false;
                }
                else if (check && obs[j].CompletedQuestToCheckFor != "")
                {
                    // Every comma-separated quest must be among the finished quests and not
                    // failed.
                    string[] questNodeNames = obs[j].CompletedQuestToCheckFor.Split(',');

                    for (int k = 0; k < questNodeNames.Length; k++)
                    {
                        if (check)
                        {
                            check = GuildManager.Instance.GetAllFinishedQuests().FirstOrDefault(q => q.Quest.NodeName == questNodeNames[k] && !q.DidWeFailQuest) != null;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                // "[destinationCity]": the current city must be the quest's turn-in city and
                // differ from the quest's own city. "[questTown]": the current city must be the
                // quest's city. Both fail without a quest.
                if (check && obs[j].RequiredLoc != "")
                {
                    string locRequired = obs[j].RequiredLoc;
                    check = false;
                    if (locRequired == ("[destinationCity]"))
                    {
                        if(cQ != null)
                        {
                            string uniqueid = GuildManager.Instance.GetCurrentCity().UniqueId;
                            if (cQ.TurnInLocation == uniqueid && cQ.CityAssociatedWithQuest != null && cQ.CityAssociatedWithQuest.UniqueId != uniqueid)
                            {
                                check = true;
                            }
                        }
                        else
                        {
                            check = false;
                        }

                        
                    }
                    else if (locRequired == ("[questTown]"))
                    {
                        if (cQ != null)
                        {
                            string uniqueid = GuildManager.Instance.GetCurrentCity().UniqueId;
                            if (cQ.CityAssociatedWithQuest.UniqueId == uniqueid)
                            {
                                check = true;
                            }
                        }
                        else
                        {
                            check = false;
                        }
                    }
                    else if(locRequired.Contains("[$"))
                    {
                        //This is a global variable from the Quest & Dialogue loader that we then use as a check!
                        locRequired = locRequired.Replace("[", "").Replace("]", "");
                        locRequired = TIO.Quests.QuestAndDialogueLoader.Instance.GetVariable(locRequired);
                        check = GuildManager.Instance.GetCurrentCity().UniqueId == locRequired;
                    }
                    else
                    {
                        // Any other value is taken as a literal city unique id.
                        check = GuildManager.Instance.GetCurrentCity().UniqueId == locRequired;
                    }

                }

                if (check && obs[j].PreviousNodes.Count > 0)
                {
                    for (int k = 0; k < obs[j].PreviousNodes.Count; k++)
                    {
                        // Each entry reads "node" or "node|days". Example: "SE.Intro|5" with
                        // SE.Intro run on day 10 fails on day 14 (4 < 5) and passes on day 15.
                        string[] strSplit = obs[j].PreviousNodes[k].Split('|');
                        string nodeRequired = strSplit[0];

                        int numDaysRequired = 0;
                        if(strSplit.Length > 1)
                        {
                            numDaysRequired = int.Parse(strSplit[1]);
                        }
                        bool found1 = false;
                        for (int v = 0; v < ScriptedEventsRunPreviously.Count; v++)
                        {
                            string[] strSplit2 = ScriptedEventsRunPreviously[v].Split('|');
                            //strSplit2[0] = nodename
                            //strSplit2[1] = day to complete it.

                            int dayToComplete = WorldInfo.Instance.CurrentDaySinceStartOfTime;

                            if(strSplit2.Length == 1)
                            {
                                // A history entry without a day is stamped with today, so it
                                // counts as run today.
                                ScriptedEventsRunPreviously[v] = ScriptedEventsRunPreviously[v] + "|" + WorldInfo.Instance.CurrentDaySinceStartOfTime;
                            }
                            else
                            {
                                dayToComplete = int.Parse(strSplit2[1]);
                            }

                            if (strSplit2[0] == nodeRequired && WorldInfo.Instance.CurrentDaySinceStartOfTime - dayToComplete >= numDaysRequired)
                            {
                                found1 = true;
                                break;
                            }
                        }

                        if (!found1)
                        {
                            check = false;
                            break;
                        }
                    }
                }

                // The event fails if any history entry names one of its disqualifying nodes.
                if (check && obs[j].DisqualifyingNodes.Count > 0)
                {
                    for (int k = 0; k < obs[j].DisqualifyingNodes.Count; k++)
                    {
                        if (!check)
                        {
                            break;
                        }
                        for (int v = 0; v < ScriptedEventsRunPreviously.Count; v++)
                        {
                            string[] strSplit = ScriptedEventsRunPreviously[v].Split('|');
                            if (strSplit[0] == obs[j].DisqualifyingNodes[k])
                            {
                                check = false;
                                break;
                            }
                        }
                    }
                }

                if (check)
                {
                    //Get the list of all characters we can use roster of the guild or current party should both be valid?
                    obs[j].CharactersInvolved = new List<BaseClass>();

                    for (int k = 0; k < obs[j].Requirements.Count; k++)
                    {
                        if (!check)
                        {
                            break;
                        }
                        // Each requirement gets a fresh roster: a new copy of the alive party in a
                        // dungeon, or the guild roster elsewhere.
                        IList<BaseClass> rosterAvailable = GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON ? new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false,true)) as IList<BaseClass> : GuildManager.Instance.GetRoster();

                        // Each requirement starts as failed and must set check to true. A failure
                        // ends the requirement loop through the test at its top.
                        check = false;
                        //This switch case and the 'no characters found check will free us up to loosen up the requirements and add in more extended things later on... for now all i need to be is the
                        switch (obs[j].Requirements[k].Type)
                        {
                            case ScriptedEventRequirementType.CompanyMoment:
                            case ScriptedEventRequirementType.Party:
                                {
                                    //This is going to get expensive
                                    string[] characterReq = obs[j].Requirements[k].Data.Split(',');

                                    for (int m = 0; m < characterReq.Length; m++)
                                    {
                                        // "RestOfParty" adds the whole remaining roster when more
                                        // than three remain, and fails otherwise. Entries after it
                                        // are not read.
                                        if (characterReq[m] == "RestOfParty")
                                        {
                                            if (rosterAvailable.Count > 3)
                                            {
                                                obs[j].CharactersInvolved.AddRange(rosterAvailable);
                                                check = true;
                                                break;
                                            }
                                            else
                                            {
                                                check = false;
                                                break;
                                            }
                                        }

                                        BaseClass character = GuildManager.Instance.GetCharacterByReq(characterReq[m], rosterAvailable, obs[j].CharactersInvolved);
                                        if (character != null)
                                        {
                                            rosterAvailable.Remove(character);
                                            obs[j].CharactersInvolved.Add(character);
                                            check = true;
                                        }
                                        else
                                        {
                                            check = false;
                                            break;
                                        }
                                    }
                                }
                                break;
                            case ScriptedEventRequirementType.Trap:
                                {
                                    //We assume if we pinged this event that we have a good trap
                                    check = true;
                                    break;
                                }
                            case ScriptedEventRequirementType.HasItem:
                                {
                                    if (GuildManager.Instance.GetItemFromGuildInventory(obs[j].Requirements[k].Data) != null)
                                    {
                                        check = true;
                                    }
                                }
                                break;
                            case ScriptedEventRequirementType.DoesNotHaveItem:
                                {
                                    if (GuildManager.Instance.GetItemFromGuildInventory(obs[j].Requirements[k].Data) == null)
                                    {
                                        check = true;
                                    }
                                }
                                break;
                            case ScriptedEventRequirementType.NumAllies:
                                {
                                    int numAllies = PartyManager.Instance.GetCurrentAliveParty(false,true).Count;
                                    // Compared as text: data "3" passes only when exactly three
                                    // allies are alive.
                                    if (numAllies.ToString() == obs[j].Requirements[k].Data)
                                    {
                                        check = true;
                                    }
                                }
                                break;
                            case ScriptedEventRequirementType.Location:
                                {
                                    // The data is a kingdom id. Reading-icon events also need a
                                    // journal available in that region.
                                    if (GuildManager.Instance.GetCurrentCity().kingdom.IdName == obs[j].Requirements[k].Data)
                                    {
                                        check = true;
                                        if(obs[j].EventIcon == TileEventIcon.Reading)
                                        {
                                            check = CodexDatabase.Instance.HasJournalAvailableInRegion(obs[j].Requirements[k].Data);
                                        }
                                    }
                                    else
                                    {
                                        check = false;
                                    }
                                }
                                break;
                            case ScriptedEventRequirementType.HasFailedCampaign:
                                {
                                    // Passes only when the campaign has failed and the named
                                    // kingdom is not visible.
                                    check = GuildManager.Instance.HaveWeFailedTheCampaign && !RealmSimManager.Instance.GetKingdom("Dragate").IsVisible;
                                }
                                break;

                            case ScriptedEventRequirementType.EnemyOfLocalCivilians:
                                {
                                    check = true;
                                    // Passes while the townsfolk's reputation status is ENEMIES or
                                    // any lower value.
                                    if (GuildManager.Instance.GetCurrentCity().CitizenReputationOfGuild.Status > ReputationStatus.ENEMIES)
                                    {
                                        check = false;
                                    }
                                }
                                break;
                            case ScriptedEventRequirementType.EnemyOfLocalHouse:
                                {
                                    check = true;
                                    // Same rule as above, for the ruling house's reputation.
                                    if (GuildManager.Instance.GetCurrentCity().Ruler.GuildReputation.Status > ReputationStatus.ENEMIES)
                                    {
                                        check = false;
                                    }
                                }
                                break;

                            case ScriptedEventRequirementType.CharacterInjury:
                                {
                                    //I'm going to assume i want to know that we have an injured character...
                                    int tier;
                                    // Unparseable data counts as tier 0. The requirement passes if
                                    // any roster member has an injury at or above the tier; the
                                    // break leaves only the inner loop.
                                    if (!int.TryParse(obs[j].Requirements[k].Data, out tier))
                                    {
                                        Debug.LogWarning("Had a scripted event with an injury requirement that we couldn't parse! Setting to tier 0");
                                        tier = 0;
                                    }

                                    for (int m = 0; m < rosterAvailable.Count; m++)
                                    {
                                        IList<BodyPartInjuryTier> injuries = rosterAvailable[m].GetInjuries();
                                        for (int m2 = 0; m2 < injuries.Count; m2++)
                                        {
                                            if (injuries[m2].InjuryTier >= tier)
                                            {
                                                //We at least have _1_ character with an injury that matches our tier... good enough.. we need to refetch them in the next part so no adding them here
                                                check = true;
                                                break;
                                            }
                                        }
                                    }


                                }
                                break;
                        }
                    }

                    // If the requirements picked nobody, the cast becomes the alive party in a
                    // dungeon, or the roster elsewhere, shuffled.
                    if (obs[j].CharactersInvolved.Count == 0)
                    {
                        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
                        {
                            obs[j].CharactersInvolved.AddRange(new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false, false)));
                        }
                        else
                        {
                            obs[j].CharactersInvolved.AddRange(new List<BaseClass>(GuildManager.Instance.GetRoster()));
                        }


                        Utility.Shuffle(obs[j].CharactersInvolved);
                    }
                }

                if(check)
                {
                    //Only valid for a town when its not in HUB
                    if(obs[j].ScriptedTrigger == ScriptedEventTriggers.ENTER_TOWN_HUB)
                    {
                        // Town-hub events with RequiredCity metadata pass only inside that town;
                        // the ids are compared case-insensitively.
                        if(obs[j].TriggerMetaData != "")
                        {
                            if (RealmSimManager.Instance.GetCityDetails(CityViewerController.Instance.InsideTownHubScreen.City.UniqueId).UniqueId.ToLowerInvariant() != obs[j].TriggerMetaData.ToLowerInvariant())
                            {
                                //Not valid, the event has a metadata requirement 'RequiredCity: none/Vesper/TandolCity' and we arent playing this in this location so we can continue checking for others
                                check = false;
                            }
                        }
                        
                    }
                }

                // Random.Range(0, 100) gives 0 to 99, so a chance of 100 always passes, 50 passes
                // 51 times in 100, and 0 passes once in 100.
                if (check && Random.Range(0,100) > obs[j].RandomChanceToTrigger)
                {
                    Debug.Log("Scripted Event almost fired off but random chance dice roll was too low");
                    check = false;
                }

                if (check)
                {
                    possibleScenes.Add(obs[j]);
                    found = true;


                    //Reset event delay
                    TriggerEventDaysRemaining[trigger].ResetEvent();
                    break;
                }
            }

            if (found)
            {
                break;
            }
        }

        //We didnt find a valid event
        if (!found)
        {
            return null;
        }

        return possibleScenes[UnityEngine.Random.Range(0, possibleScenes.Count)];
    }

    /// <summary>
    /// Sets an animator trigger on a characters stage object
    /// </summary>
    /// <param name="character"></param>
    /// <param name="trigger"></param>
    public void SetAnimTrigger(string character, string trigger)
    {
        // Unknown characters are ignored. Idle is jumped to its end so the trigger starts from a
        // known state.
        BaseUnitStageObject baseUnitStageObject = GetCharacter(character);
        if (baseUnitStageObject != null)
        {
            baseUnitStageObject.LastTriggerUsed = trigger;
            baseUnitStageObject.GetAnimator().Play("Idle", 0, 1f);
            baseUnitStageObject.GetAnimator().SetTrigger(trigger);
            if (trigger == "IsDead" && baseUnitStageObject.CharacterClass != null)
            {
                baseUnitStageObject.CharacterClass.PlayDeathSound();
            }
            if (trigger == "BlockAttack" && baseUnitStageObject.CharacterClass != null)
            {
                FModSounds.Instance.PlayOneShot(baseUnitStageObject.CharacterClass.BlockDodgeSoundEffect, null, null);
            }
            // Outside combat, death or damage on a character that can bleed drops blood near it.
            // The blood is parented to this manager.
            if (trigger == "IsDead" || trigger == "TakeDamage")
            {
                //Spawn a bloody footsplat in their zone....
                if (!CombatEngineTIO.Instance.IsCombatActive && baseUnitStageObject.CharacterClass.CanBleed)
                {
                    GameObject footBlood = GlobalPrefabs.Instance.CreateRandomBlood(BLOOD_EFFECT.MEDIUM_AMOUNT, baseUnitStageObject.GetCenterOfCharacter().position + Utility.RandomPointInBox(new Vector2(5f, 5f)), -1);

                    //Parent it so we can clean it up easily post battle
                    footBlood.transform.SetParent(transform);
                }
            }
        }
    }

    /// <summary>
    /// pulls a scripted event from our database based on nodename
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public ScriptedEventObject GetScriptedEventInfo(string obj)
    {
        // Returns null for unknown names.
        ScriptedEventObject newData;
        if(AllScriptedScenes.TryGetValue(obj, out newData))
        {
            return newData;
        }
        return null;
    }

    /// <summary>
    /// Moves the camera to focus on a character by name
    /// </summary>
    /// <param name="character"></param>
    public void FocusCameraOnCharacter(string character)
    {
        // Aims 65 units above the character. When no character is found, the loader's wait flag is
        // cleared at once so the script can go on; a target that works out to exactly zero is
        // treated the same way.
        Vector3 targetPosition = Vector3.zero;
        BaseUnitStageObject unit = GetCharacter(character);
        if (unit != null)
        {
            targetPosition = unit.transform.position + new Vector3(0f, 65f, 0f);
        }
        if (targetPosition != Vector3.zero)
        {
            StartCoroutine(_moveCamera(targetPosition));
        }
        else
        {
            TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnCameraFocusToFinish = false;
        }
    }

    /// <summary>
    /// Gets a character by its unique name
    /// </summary>
    /// <param name="character"></param>
    /// <returns></returns>
    public BaseUnitStageObject GetCharacter(string character)
    {
        // Names are resolved by form: "[playerN]" selects the Nth alive party member, "[npcN]" the
        // Nth NPC of the event, a name containing "mainChar0" a special character, and anything
        // else an enemy with that ClassName. Unmatched names return null.
        BaseUnitStageObject returnValue = null;

        if (character.Contains("[player"))
        {
            // Substring(7) drops "[player" and the closing bracket is removed, so "[player2]"
            // gives 2. This assumes the name starts with the bracket. A bad number means 0, and an
            // index past the party selects the last alive member.
            string playerIndexText = character.Substring(7).Replace("]", "");
            int playerIndex = 0;
            if (!int.TryParse(playerIndexText, out playerIndex))
            {
                playerIndex = 0;
            }
            IList<BaseClass> nonDefeatedParty = PartyManager.Instance.GetCurrentAliveParty(false,true);
            if (playerIndex >= nonDefeatedParty.Count)
            {
                playerIndex = nonDefeatedParty.Count - 1;
            }
            returnValue = nonDefeatedParty[playerIndex].StageObject;
        }
        else if (character.Contains("[npc"))
        {
            // Substring(4) drops "[npc", so "[npc1]" gives 1. The index is clamped to the last
            // NPC, and any lookup exception is logged and returns null.
            string npcIndexText = character.Substring(4).Replace("]", "");
            int npcIndex = 0;
            if (!int.TryParse(npcIndexText, out npcIndex))
            {
                npcIndex = 0;
            }
            if (npcIndex >= Instance.NpcCharactersForCurrentEvent.Count)
            {
                npcIndex = Instance.NpcCharactersForCurrentEvent.Count - 1;
            }
            try
            {
                returnValue = Instance.NpcCharactersForCurrentEvent[npcIndex].GetComponent<BaseUnitStageObject>();
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
        else if (character.Contains("mainChar0"))
        {
            returnValue = GuildManager.Instance.GetSpecialCharacter(character).StageObject;
        }
        else
        {
            List<BaseEnemy> enemies = CombatEngineTIO.Instance.GetEnemies();
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i].ClassName == character)
                {
                    returnValue = enemies[i].StageObject;
                    break;
                }
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Coroutine for moving the camera to focus on a character
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    private IEnumerator _moveCamera(Vector3 position)
    {
        // Stops the event's own camera updates while the tween drives CameraPosition.
        BasicEvent curEvent = NpcEventManager.Instance.CurrentEvent;
        curEvent.UpdateCamera = false;
        float moveDistance = Vector3.Distance(curEvent.CameraPosition, position);
        Vector3Tween tween = new Vector3Tween();
        if (moveDistance > 0f)
        {
            // Takes distance / 500 seconds with sine easing: a 1000-unit move lasts 2 seconds. A
            // zero distance skips the tween.
            tween.Start(curEvent.CameraPosition, position, moveDistance / 500f, ScaleFuncs.SineEaseInOut);
            while (tween.State == TweenState.Running)
            {
                tween.Update(Time.deltaTime);
                curEvent.CameraPosition = tween.CurrentValue;
                yield return null;
            }
        }
        // Clears the loader's wait flag once the camera is in place, so the script continues.
        TIO.Quests.QuestAndDialogueLoader.Instance.WaitOnCameraFocusToFinish = false;
        yield break;
    }

    /// <summary>
    /// Saves event scripted events out...
    /// </summary>
    /// <param name="writer"></param>
    public void SaveData(ES2Writer writer)
    {
        // The order is NPC data, event states, history, trigger cooldowns, quest filter and
        // removed events. LoadData must read the sections in exactly this order.
        writer.Write(GlobalEventNpcData.Keys.Count);
        foreach (KeyValuePair<string, EventNpcData> evnpc in GlobalEventNpcData)
        {
            evnpc.Value.SaveData(writer);
        }

        writer.Write(AllScriptedScenes.Keys.Count);
        foreach (ScriptedEventObject seo in AllScriptedScenes.Values)
        {
            seo.SaveData(writer);
        }

        writer.Write(ScriptedEventsRunPreviously.Count);
        foreach (string s in ScriptedEventsRunPreviously)
        {
            writer.Write(s);
        }

        writer.Write(TriggerEventDaysRemaining.Values.Count);
        // Cooldowns are written in the dictionary's enumeration order, with no keys. LoadData
        // assigns them back by walking the keys in the same way.
        foreach ( TriggerEventDaysRemainingObj v in TriggerEventDaysRemaining.Values )
        {
            writer.Write( v.DaysRemaining );
        }

        writer.Write(AllowOnlyEventsFromThisQuest);
        writer.Write(EventsThatHaveBeenRemoveFromActiveUse);
    }

    /// <summary>
    /// Loads event scripted data
    /// </summary>
    /// <param name="reader"></param>
    public void LoadData(ES2Reader reader)
    {
        // Each saved NPC is read into a fresh object and stored by IdName, replacing any loaded
        // entry.
        int count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            EventNpcData eventData = new EventNpcData("","","","");
            eventData.LoadData(reader);
            GlobalEventNpcData[eventData.IdName] = eventData;
        }

        count = reader.Read<int>();
        for (int i = 0; i < count; i++)
        {
            ScriptedEventObject.ScriptedEventLoadDataTempHolder data = new ScriptedEventObject.ScriptedEventLoadDataTempHolder();
            data.LoadData(reader);
            // Saved state is applied only to events still loaded under the same name; other
            // records are read and discarded.
            if(AllScriptedScenes.ContainsKey(data.EventNodeName))
            {
                AllScriptedScenes[data.EventNodeName].SetEnabled(data.IsEnabled);
                AllScriptedScenes[data.EventNodeName].LastUsedDay = data.LastUsedDay;
                AllScriptedScenes[data.EventNodeName].NextCanUseDate = data.NextCanUseDate;
                AllScriptedScenes[data.EventNodeName].TimesUsed = data.TimesUsed;
            }

            
        }

        count = reader.Read<int>();
        // The history is replaced, not merged.
        ScriptedEventsRunPreviously = new List<string>();
        for (int i = 0; i < count; i++)
        {
            ScriptedEventsRunPreviously.Add(reader.Read<string>());
        }
        // Saves from a build at or above one threshold hold 25 cooldowns and older saves hold 21;
        // from a later build the count is stored in the file. Keys past the count keep their
        // current values.
        int numTrigger = (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.SpringContentUpdate5205BuildNumber ) ? 25 : 21;
        if ( SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update8003BuildNumber )
        {
            numTrigger = reader.Read<int>();
        }
        int total = 0;
        foreach ( ScriptedEventTriggers key in TriggerEventDaysRemaining.Keys)
        {
            if ( total++ < numTrigger )
            {
                TriggerEventDaysRemaining[key].DaysRemaining = reader.Read<int>();
            }
        }

        // Restores the quest filter, then reruns each recorded removal. This takes the events out
        // of their buckets again and rebuilds the removed list.
        this.AllowOnlyEventsFromThisQuest = reader.ReadList<string>();
        List<string> removedEvents = reader.ReadList<string>();
        for (int i = 0; i < removedEvents.Count; i++)
        {
            RemoveEventFromFutureUse(removedEvents[i]);
        }

    }



    /// <summary>
    /// A container for triggers, there was 1 of these objects going depending on how we desgined it.. this object is now pretty redundant to contain this data but an object to contain multiple triggers days remaining + event cooldown
    /// </summary>
    class TriggerEventDaysRemainingObj
    {
        /// <summary>
        /// Days until the trigger may fire again; AdvanceDay never lets it drop below zero.
        /// </summary>
        public int DaysRemaining;
        /// <summary>
        /// The low and high bounds for ResetEvent.
        /// </summary>
        public int[] DaysRange = new int[2];

        /// <summary>
        /// Each instance subscribes its own AdvanceDay to the day event, so every trigger counts
        /// down on its own.
        /// </summary>
        public TriggerEventDaysRemainingObj(int daysRemaining, int low, int high)
        {
            EventManager.Instance.OnNewDayPassed += AdvanceDay;
            DaysRemaining = daysRemaining;
            DaysRange[0] = low;
            DaysRange[1] = high;
        }



        /// <summary>
        /// Removes the day subscription when the runtime finalizes the object.
        /// </summary>
        ~TriggerEventDaysRemainingObj()
        {
            EventManager.Instance.OnNewDayPassed -= AdvanceDay;
        }

        /// <summary>
        /// Called when a new day passes to reduce the event cooldown
        /// </summary>
        private void AdvanceDay()
        {
            // Counts down once per day and stops at zero.
            DaysRemaining--;

            if (DaysRemaining < 0)
            {
                DaysRemaining = 0;
            }
        }

        /// <summary>
        /// Sets a new event cooldown by adjusting DaysRemaining
        /// </summary>
        public void ResetEvent()
        {
            // The integer Random.Range excludes the high bound: (10, 30) gives 10 to 29, while
            // equal bounds such as (30, 30) give that value.
            DaysRemaining = UnityEngine.Random.Range(DaysRange[0], DaysRange[1]);
        }
    }

    /// <summary>
    /// An event waiting to be enabled on a given day
    /// </summary>
    public class QueuedEvent
    {
        /// <summary>
        /// The event's EventNameId, looked up in AllScriptedScenes when its day comes.
        /// </summary>
        public string name;
        /// <summary>
        /// The absolute day number on which the event is enabled.
        /// </summary>
        public int day;
    }

}
