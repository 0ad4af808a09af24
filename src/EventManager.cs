/*
 * Central publish-subscribe hub reached through a lazily created singleton, so publishers and
 * subscribers reference only this instance and never each other. Each delegate type fixes a
 * handler signature, each event keeps its own handler list, and each Trigger method calls those
 * handlers synchronously on the caller's thread in the order they subscribed. The instance lives
 * for the whole run, and its events hold a reference to every subscriber until that subscriber
 * unsubscribes, so handlers on destroyed objects keep being called unless they detach. If a
 * handler throws, the handlers after it in that event are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager
{
    /// <summary>
    /// Null until Instance is first read, then the object that Instance returns on every later
    /// read.
    /// </summary>
    private static EventManager _instance;

    /// <summary>
    /// Delegate types fixing each event's handler signature; several are reused by more than one
    /// event, for example GearEquipmentChange backs the change, removal and zero-durability events.
    /// </summary>
    public delegate void AbilitySelectedOnTaskBar(BaseSkill skill);

    public delegate void AddQuest(CachedQuest q);

    public delegate void AdviserPopClose(DynamicDialogueObjectPrepared obj);

    /// <summary>
    /// percentHpRemaining is passed through as given; nothing in this class clamps or checks its
    /// range.
    /// </summary>
    public delegate void BaseClassHpChanged(BaseClass character, float percentHpRemaining);

    public delegate void BaseClassIsReadyToAttackTarget(BaseClass user, BaseClass target);

    public delegate void BaseClassTakeDamage(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount);

    public delegate void CastElementTypeOnCell(Cell cell, ElementType element);

    public delegate void CharacterDiedEvent(BaseClass character, Cell cell);

    public delegate void CharacterFinishedLevelingUp(BaseClass character);

    public delegate void CharacterInfoConfirmation(BaseClass characte, int metaData);

    public delegate void CharacterKnockedOutEvent(BaseClass character);

    public delegate void CharacterLevelUp(BaseClass character);

    public delegate void CharacterTargetted(BaseClass character, bool show);

    public delegate void CityRepModiedEvent(CityDetails city);

    public delegate void CivilianTaxesChanged(SimSizeEnum taxes, SimRulingHouse h);

    public delegate void ClosePrimaryPopup(InputHandlerBase go);

    public delegate void CombatCellTargetted(Cell cell, bool isHighlighted);

    public delegate void CombatEnd(EndOfCombatReason reason);

    public delegate void CombatStart();

    public delegate void ControlModeChanged(bool isUsingMouseKeyboard);

    public delegate void DialogueFinished(DynamicDialogueObjectPrepared obj);

    public delegate void DragEndCharacterPortraitUi();

    public delegate void DragStartCharacterPortraitUi(CharacterUiDraggable item);

    public delegate void DungeonComplete(bool exitImmediately);

    public delegate void DungeonExitted(bool missionSuccess);

    public delegate void DynamicDialogueEvent(DialogueTriggerEnum trigger, BaseClass character);

    public delegate void EffectTileAdded(EffectedTile cell);

    public delegate void EndOfCombatTurn(BaseClass bc);

    public delegate void EndOfMonth();

    public delegate void EndOfYear();

    public delegate void EnterCity(CityDetails city);

    public delegate void EnterCombatCell(Cell cell, BaseClass obj);

    public delegate void EnterNewDungeonFloor(bool isStartOfDungeon);

    public delegate void ForceWorldSimStopped();

    /// <summary>
    /// Handlers receive both the state being left and the one being entered, so they can react to
    /// particular transitions without tracking the previous state themselves.
    /// </summary>
    public delegate void GameStateChanged(GameState prevState, GameState newState);

    public delegate void GearEquipmentChange(BaseClass user, Equipment eq);

    public delegate void HintObjectInteraction(UiHintObject hint);

    public delegate void HouseSuccessionLawChanged(HouseSuccessionRules rules, SimRulingHouse h);

    public delegate void InventoryClosed(Inventory inv);

    public delegate void JustGotACrit(BaseClass characterThatTookDamage, BaseSkill attack);

    public delegate void MakePrimaryPopupFocus(InputHandlerBase go);

    public delegate void MouseExitCombatCell(Cell cell);

    public delegate void MouseOverCombatCell(Cell cell);

    public delegate void NewDayPassed();

    /// <summary>
    /// Worker is a ref parameter: every handler receives the caller's own variable, so a handler
    /// that reassigns it changes what later handlers and the caller see.
    /// </summary>
    public delegate void NewEmployeeHired(ref Worker worker, JobEnum job);

    public delegate void PathfindingComplete();

    public delegate void PersonalLeviesChanged(SimSizeEnum levies, SimRulingHouse h);

    public delegate void PlayerMoveToNewTile(TioDungeonTile t);

    public delegate void PlayerUndoMovement(BaseClass obj);

    public delegate void PopupShow();

    public delegate void RemoveQuest(CachedQuest q);

    public delegate void ScreenBlur();

    public delegate void ScriptedSceneUiPanelClose();
    public delegate void ScriptedSceneUiPanelOpen();

    public delegate void SpellOnTile(Cell cell, BaseSkill skill);

    public delegate void StartCombatTurn(BaseClass user);

    public delegate void StartOfNewRound();

    public delegate void StatusTextEnded(BaseClass bc, string data);

    public delegate void TakeDamageAndSurvived(BaseClass character, BaseClass attacker);

    public delegate void TutorialTooltipShown();

    public delegate void UpdateQuest(CachedQuest q);

    public delegate void VassalLeviesChanged(SimSizeEnum levies, SimRulingHouse h);

    public delegate void VassalTaxesChanged(SimSizeEnum taxes, SimRulingHouse h);

    public delegate void WarOver(WarObject war, WarResult result);

    /// <summary>
    /// The two object parameters are untyped; their meaning depends on the WorldEvent, and handlers
    /// must cast them.
    /// </summary>
    public delegate void WorldEventSent(WorldEvent e, object param0, object param1);

    /// <summary>
    /// Creates the hub on the first read and returns that same object afterwards.
    /// </summary>
    public static EventManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EventManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Hover-over, hover-exit and click on hint objects are three separate events sharing one
    /// signature, so a handler subscribed to one does not hear the others.
    /// </summary>
    public event HintObjectInteraction OnHintObjectInteractionHoverOver;
    public void TriggerHintObjectInteractionHoverOver(UiHintObject go)
    {
        // An event with no subscribers is null, and invoking it without this check would throw
        // NullReferenceException; the same guard appears in the other Trigger methods.
        if (OnHintObjectInteractionHoverOver != null)
            OnHintObjectInteractionHoverOver(go);
    }

    public event HintObjectInteraction OnHintObjectInteractionHoverExit;
    public void TriggerOnHintObjectInteractionHoverExit(UiHintObject go)
    {
        if (OnHintObjectInteractionHoverExit != null)
            OnHintObjectInteractionHoverExit(go);
    }


    public event HintObjectInteraction OnHintObjectInteractionClick;
    public void TriggerHintObjectInteractionClick(UiHintObject go)
    {
        if (OnHintObjectInteractionClick != null)
            OnHintObjectInteractionClick(go);
    }

    /// <summary>
    /// A focus request carries the InputHandlerBase that wants focus; the close event below carries
    /// the one being closed.
    /// </summary>
    public event MakePrimaryPopupFocus OnMakePrimaryPopupFocus;
    public void TriggerMakePrimaryPopupFocus(InputHandlerBase go)
    {
        if (OnMakePrimaryPopupFocus != null)
            OnMakePrimaryPopupFocus(go);
    }

    public event ClosePrimaryPopup OnClosePrimaryPopup;
    public void TriggerClosePrimaryPopup(InputHandlerBase go)
    {
        if (OnClosePrimaryPopup != null)
            OnClosePrimaryPopup(go);
    }

    /// <summary>
    /// Shares BaseClassTakeDamage with OnBaseClassTakeDamageEvent but keeps a separate handler
    /// list, so the order of the overshield check and the damage notification depends on which
    /// Trigger the caller runs first.
    /// </summary>
    public event BaseClassTakeDamage OnBaseClassCheckForOvershield;
    public void TriggerBaseClassCheckForOvershield(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
    {
        if (OnBaseClassCheckForOvershield != null)
            OnBaseClassCheckForOvershield(characterThatTookDamage, attack, dmgAmount);
    }

    public event BaseClassTakeDamage OnBaseClassTakeDamageEvent;
    public void TriggerBaseClassDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
    {
        // The ?.Invoke form reads the event once and skips the call when nothing is subscribed,
        // the same effect as the explicit null checks.
        OnBaseClassTakeDamageEvent?.Invoke(characterThatTookDamage, attack, dmgAmount);
    }

    public event JustGotACrit OnJustGotACritEvent;
    public void TriggerJustGotACritEvent(BaseClass characterThatTookDamage, BaseSkill attack)
    {
        OnJustGotACritEvent?.Invoke(characterThatTookDamage, attack);
    }

    public event BaseClassHpChanged OnBaseClassHpChanged;
    public void TriggerBaseClassHpChanged(BaseClass character, float percentHpRemaining)
    {
        if (OnBaseClassHpChanged != null)
            OnBaseClassHpChanged(character, percentHpRemaining);
    }

    public event CombatCellTargetted OnCombatCellTargettedEvent;
    public void TriggerBaseCombatCellTargettedEvent(Cell cell, bool isTargetted)
    {
        if (OnCombatCellTargettedEvent != null)
            OnCombatCellTargettedEvent(cell, isTargetted);
    }

    /// <summary>
    /// Carries the cell the character died in, so handlers can update that cell without searching
    /// for it.
    /// </summary>
    public event CharacterDiedEvent OnCharacterDiedEvent;
    public void TriggerCharacterDiedEvent(BaseClass character, Cell cell)
    {
        if (OnCharacterDiedEvent != null)
            OnCharacterDiedEvent(character, cell);
    }

    public event CharacterKnockedOutEvent OnCharacterKnockedOutEvent;
    public void TriggerCharacterKnockedOutEvent(BaseClass character)
    {
        if (OnCharacterKnockedOutEvent != null)
            OnCharacterKnockedOutEvent(character);
    }

    public event ForceWorldSimStopped OnForceWorldSimStopped;
    public void TriggerForceWorldSimStopped()
    {
        if (OnForceWorldSimStopped != null)
            OnForceWorldSimStopped();
    }

    /// <summary>
    /// Entering and leaving a city use the same EnterCity signature but are separate events with
    /// separate handler lists.
    /// </summary>
    public event EnterCity OnEnterCity;
    public void TriggerEnterCity(CityDetails city)
    {
        if (OnEnterCity != null)
            OnEnterCity(city);
    }

    public event EnterCity OnExitCity;
    public void TriggerOnExitCity(CityDetails city)
    {
        if (OnExitCity != null)
            OnExitCity(city);
    }

    public event CityRepModiedEvent OnCityRepModiedEvent;

    public void TriggerCityRepModiedEvent(CityDetails city)
    {
        if (OnCityRepModiedEvent != null)
            OnCityRepModiedEvent(city);
    }

    /// <summary>
    /// A plain delegate field rather than an event, so outside code can also invoke it or overwrite
    /// it with =; subscribe with += so other handlers stay attached.
    /// </summary>
    public AdviserPopClose OnAdviserPopClose;
    /// <summary>
    /// obj defaults to null; a null obj means the closed advisor message was not opened by a
    /// dynamic dialogue.
    /// </summary>
    public void TriggerAdviserPopClose(DynamicDialogueObjectPrepared obj = null)
    {
        if (OnAdviserPopClose != null)
            OnAdviserPopClose(obj);
    }

    /// <summary>
    /// An advisor message that no dynamic dialogue opened was closed.
    /// </summary>
    public void TriggerAdviserPopClose()
    {
        // A call with no arguments binds to this overload rather than to the one with the optional
        // parameter, and it forwards null.
        TriggerAdviserPopClose(null);
    }

    public event BaseClassIsReadyToAttackTarget OnBaseClassIsReadyToAttackTargetEvent;
    public void TriggerOnBaseClassIsReadyToAttackTargetEvent(BaseClass user, BaseClass target)
    {
        if (OnBaseClassIsReadyToAttackTargetEvent != null)
            OnBaseClassIsReadyToAttackTargetEvent(user, target);
    }

    /// <summary>
    /// Equipping, removal and durability reaching zero are three events that all pass the wearer
    /// and the piece of Equipment.
    /// </summary>
    public event GearEquipmentChange OnGearEquipmentChange;
    public void TriggerOnGearEquipmentChange(BaseClass user, Equipment eq)
    {
        if (OnGearEquipmentChange != null)
            OnGearEquipmentChange(user, eq);
    }

    public event GearEquipmentChange OnGearEquipmentRemoved;
    public void TriggerOnGearEquipmentRemoved(BaseClass user, Equipment eq)
    {
        if (OnGearEquipmentRemoved != null)
            OnGearEquipmentRemoved(user, eq);
    }

    public event GearEquipmentChange OnGearHit0Durability;
    public void TriggerOnGearHit0Durability(BaseClass user, Equipment eq)
    {
        if (OnGearHit0Durability != null)
            OnGearHit0Durability(user, eq);
    }

    public event StartCombatTurn OnStartCombatTurnEvent;
    public void TriggerOnStartCombatTurnEvent(BaseClass user)
    {
        if (OnStartCombatTurnEvent != null)
            OnStartCombatTurnEvent(user);
    }

    public event PlayerUndoMovement OnPlayerUndoMovement;
    public void TriggerPlayerUndoMovement(BaseClass obj)
    {
        if (OnPlayerUndoMovement != null)
            OnPlayerUndoMovement(obj);
    }

    /// <summary>
    /// Entering and leaving a combat cell are separate events with the same signature; obj is the
    /// BaseClass that moved.
    /// </summary>
    public event EnterCombatCell OnEnterCombatCellEvent;
    public void TriggerOnEnterCombatCellEvent(Cell cell, BaseClass obj)
    {
        if (cell == null) Debug.Log("wtf");
        if (OnEnterCombatCellEvent != null)
            OnEnterCombatCellEvent(cell, obj);
    }

    public event EnterCombatCell OnExitCombatCellEvent;
    public void TriggerOnExitCombatCellEvent(Cell cell, BaseClass obj)
    {
        if (OnExitCombatCellEvent != null)
            OnExitCombatCellEvent(cell, obj);
    }

    public event NewEmployeeHired OnNewEmployeeHired;
    public void TriggerOnNewEmployeeHired(ref Worker worker, JobEnum job)
    {
        // worker is forwarded by reference to each handler in turn.
        if (OnNewEmployeeHired != null)
            OnNewEmployeeHired(ref worker, job);
    }

    public event PathfindingComplete OnPathfindingComplete;
    public void TriggerPathfindingComplete()
    {
        if (OnPathfindingComplete != null)
            OnPathfindingComplete();
    }

    /// <summary>
    /// Combat start carries no data; combat end carries the EndOfCombatReason.
    /// </summary>
    public event CombatStart OnCombatStart;
    public void TriggerCombatStart()
    {
        if (OnCombatStart != null)
            OnCombatStart();
    }

    public event CombatEnd OnCombatEnd;
    public void TriggerCombatEnd(EndOfCombatReason reason)
    {
        if (OnCombatEnd != null)
            OnCombatEnd(reason);
    }

    public event GameStateChanged OnGameStateChanged;
    public void TriggerGameStateChanged(GameState prevState, GameState newState)
    {
        if (OnGameStateChanged != null)
            OnGameStateChanged(prevState, newState);
    }

    /// <summary>
    /// Fired on hover enter and exit of a combat cell, each with its own handler list.
    /// </summary>
    public event MouseOverCombatCell OnMouseOverCombatCell;
    public void TriggerMouseOverCombatCell(Cell cell)
    {
        if (OnMouseOverCombatCell != null)
            OnMouseOverCombatCell(cell);
    }

    public event MouseExitCombatCell OnMouseExitCombatCell;
    public void TriggerMouseExitCombatCell(Cell cell)
    {
        if (OnMouseExitCombatCell != null)
            OnMouseExitCombatCell(cell);
    }

    /// <summary>
    /// Reuses the MouseExitCombatCell signature for a different notification; exit handlers do not
    /// receive it unless subscribed here as well.
    /// </summary>
    public event MouseExitCombatCell OnSpecialMouseSelectedCombatCell;
    public void TriggerSpecialMouseSelectedCombatCell(Cell cell)
    {
        if (OnSpecialMouseSelectedCombatCell != null)
            OnSpecialMouseSelectedCombatCell(cell);
    }

    public event EffectTileAdded OnEffectTileAdded;
    public void TriggerEffectTileAdded(EffectedTile cell)
    {
        if (OnEffectTileAdded != null)
            OnEffectTileAdded(cell);
    }

    public event SpellOnTile OnSpellOnTile;
    public void TriggerSpellOnTile(Cell cell, BaseSkill skill)
    {
        if (OnSpellOnTile != null)
            OnSpellOnTile(cell, skill);
    }

    public event InventoryClosed OnInventoryClosed;
    public void TriggerInventoryClosed(Inventory inv)
    {
        if (OnInventoryClosed != null)
            OnInventoryClosed(inv);
    }

    /// <summary>
    /// Handlers get the trigger kind and the character involved; filtering by trigger is left to
    /// each handler.
    /// </summary>
    public event DynamicDialogueEvent OnDynamicDialogueEvent;
    public void TriggerDynamicDialogueEvent(DialogueTriggerEnum trigger, BaseClass character)
    {
        if (OnDynamicDialogueEvent != null)
            OnDynamicDialogueEvent(trigger, character);
    }

    public event DialogueFinished OnDialogueFinished;
    public void TriggerDialogueFinished(DynamicDialogueObjectPrepared obj)
    {
        if (OnDialogueFinished != null)
            OnDialogueFinished(obj);
    }

    /// <summary>
    /// Public mirror of the handlers attached to the private OnEndOfCombatTurn event; the Add and
    /// Remove methods keep the two in step, and changing this list directly would make them
    /// disagree.
    /// </summary>
    public List<EndOfCombatTurn> EndOfCombatTurnListeners = new List<EndOfCombatTurn>();
    /// <summary>
    /// Private, so outside code can attach only through AddEndOfTurnCombatListener.
    /// </summary>
    private event EndOfCombatTurn OnEndOfCombatTurn;
    public void AddEndOfTurnCombatListener(EndOfCombatTurn f)
    {
        // Adding the same handler twice stores it twice in both the list and the event, and it
        // then runs twice at each turn end.
        this.EndOfCombatTurnListeners.Add(f);
        this.OnEndOfCombatTurn += f;
    }

    public void RemoveEndOfTurnCombatListener(EndOfCombatTurn f)
    {
        // List.Remove and -= each drop a single matching occurrence, so a handler added twice
        // needs two removals; removing one that was never added changes neither.
        this.EndOfCombatTurnListeners.Remove(f);
        this.OnEndOfCombatTurn -= f;
    }

    public void TriggerEndOfCombatTurn(BaseClass bc)
    {
        // Handlers run in the order they were added through AddEndOfTurnCombatListener.
        if (OnEndOfCombatTurn != null)
            OnEndOfCombatTurn(bc);
    }

    public event PlayerMoveToNewTile OnPlayerMoveToNewTile;

    public void TriggerPlayerMoveToNewTile(TioDungeonTile t)
    {
        if (OnPlayerMoveToNewTile != null)
            OnPlayerMoveToNewTile(t);
    }

    /// <summary>
    /// Dungeon completion passes whether to leave at once; the exit event below passes whether the
    /// mission succeeded.
    /// </summary>
    public event DungeonComplete OnDungeonComplete;
    public void TriggerDungeonComplete(bool exitImmediately)
    {
        if (OnDungeonComplete != null)
            OnDungeonComplete(exitImmediately);
    }

    public event DungeonExitted OnDungeonExit;
    public void TriggerOnDungeonExit(bool missionSuccess)
    {
        if (OnDungeonExit != null)
            OnDungeonExit(missionSuccess);
    }

    public event EnterNewDungeonFloor OnEnterNewDungeonFloor;

    /// <summary>
    /// isStartOfDungeon lets handlers tell the first floor of a run apart from later floors.
    /// </summary>
    public void TriggerEnterNewDungeonFloor(bool isStartOfDungeon)
    {
        if (OnEnterNewDungeonFloor != null)
            OnEnterNewDungeonFloor(isStartOfDungeon);
    }

    public event NewDayPassed OnNewDayPassed;

    public void TriggerNewDayPassed()
    {
        if (OnNewDayPassed != null)
            OnNewDayPassed();
    }

    public event StatusTextEnded OnStatusTextEnded;
    /// <summary>
    /// data is passed through unchanged alongside the character whose status text ended.
    /// </summary>
    public void TriggerStatusTextEnded(BaseClass bc, string data)
    {
        if (OnStatusTextEnded != null)
            OnStatusTextEnded(bc, data);
    }
    /// <summary>
    /// For when you switch from keyboard/mouse to controller
    /// </summary>
    public event ControlModeChanged OnControlModeChanged;
    public void TriggerControlModeChanged(bool isUsingMouseKeyboard)
    {
        if (OnControlModeChanged != null)
            OnControlModeChanged(isUsingMouseKeyboard);
    }

    public event CharacterInfoConfirmation OnCharacterInfoConfirmation;
    /// <summary>
    /// metaData is an int passed through untouched; its meaning is agreed between caller and
    /// handler.
    /// </summary>
    public void TriggerCharacterInfoConfirmation(BaseClass character, int metaData)
    {
        if (OnCharacterInfoConfirmation != null)
            OnCharacterInfoConfirmation(character, metaData);
    }

    /// <summary>
    /// Drag start passes the dragged item, drag end passes nothing, so a handler that needs the
    /// item at drop time must keep it from the start event.
    /// </summary>
    public event DragStartCharacterPortraitUi OnDragStartCharacterPortraitUi;
    public void TriggerDragStartCharacterPortraitUi(CharacterUiDraggable item)
    {
        if (OnDragStartCharacterPortraitUi != null)
            OnDragStartCharacterPortraitUi(item);
    }

    public event DragEndCharacterPortraitUi OnDragEndCharacterPortraitUi;
    public void TriggerDragEndCharacterPortraitUi()
    {
        if (OnDragEndCharacterPortraitUi != null)
            OnDragEndCharacterPortraitUi();
    }

    /// <summary>
    /// Open and close of the scripted-scene panel are separate events with no payload.
    /// </summary>
    public event ScriptedSceneUiPanelClose OnScriptedSceneUiPanelClose;
    public void TriggerScriptedSceneUiPanelClose()
    {
        if (OnScriptedSceneUiPanelClose != null)
            OnScriptedSceneUiPanelClose();
    }

    public event ScriptedSceneUiPanelOpen OnScriptedSceneUiPanelOpen;
    public void TriggerScriptedSceneUiPanelOpen()
    {
        if (OnScriptedSceneUiPanelOpen != null)
            OnScriptedSceneUiPanelOpen();

    }

    /// <summary>
    /// Quest update, add and remove are three events that each pass the affected CachedQuest.
    /// </summary>
    public event UpdateQuest OnUpdateQuest;
    public void TriggerUpdateQuest(CachedQuest q)
    {
        if (OnUpdateQuest != null)
            OnUpdateQuest(q);
    }

    public event AddQuest OnAddQuest;
    public void TriggerAddQuest(CachedQuest q)
    {
        if (OnAddQuest != null)
            OnAddQuest(q);
    }

    public event RemoveQuest OnRemoveQuest;
    public void TriggerRemoveQuest(CachedQuest q)
    {
        if (OnRemoveQuest != null)
            OnRemoveQuest(q);
    }

    /// <summary>
    /// Unlike the other Trigger methods, this one also changes game state: after notifying handlers
    /// it can put a water puddle on the cell.
    /// </summary>
    public event CastElementTypeOnCell OnCastElementTypeOnCell;
    public void TriggerCastElementTypeOnCell(Cell cell, ElementType element)
    {
        // A null cell or an attack of opportunity in progress stops everything, so neither
        // handlers nor puddle logic run.
        if (cell == null || CombatEngineTIO.Instance.AttackOfOpportunityInProgress) return;
        if(OnCastElementTypeOnCell != null)
            OnCastElementTypeOnCell(cell, element);
        // Only water makes puddles; any other element ends here, after the handlers.
        if(element == ElementType.WATER)
        {
            // Collects every effected tile on this cell; List.FindAll returns an empty list, not
            // null, when none match.
            var cellTiles = CombatEngineTIO.Instance.EffectedTiles.FindAll(c => c.OurCell == cell);

            if (cellTiles != null)
            {
                //prevent a puddle being created when a wall already exists in that tile
                for(int i = 0; i < cellTiles.Count; i++)
                {
                    // An existing puddle or ice wall on the cell ends the method without adding a
                    // puddle.
                    if (cellTiles[i] is PuddleTile || cellTiles[i] is IceWallTile) return;
                }
                // Example: water on a cell with no effected tiles skips the loop and lands here;
                // water on a cell holding an IceWallTile returns above after only the handlers
                // ran.
                cell.ApplyPuddleToCell();
            }   
        }
    }

    public event WorldEventSent OnWorldEventSent;
    /// <summary>
    /// param0 and param1 are forwarded as untyped objects, exactly as passed.
    /// </summary>
    public void TriggerWorldEventSent(WorldEvent e, object param0, object param1)
    {
        if (OnWorldEventSent != null)
            OnWorldEventSent(e, param0, param1);
    }

    public event WarOver OnWarOver;
    /// <summary>
    /// Passes the war and its WarResult together so handlers need no separate lookup.
    /// </summary>
    public void TriggerWarOver(WarObject war, WarResult result)
    {
        if (OnWarOver != null)
            OnWarOver(war, result);
    }

    /// <summary>
    /// Year end and month end are separate events, so a handler on one is not called for the other.
    /// </summary>
    public event EndOfYear OnEndOfYear;
    public void TriggerEndOfYear()
    {
        if (OnEndOfYear != null)
            OnEndOfYear();
    }

    public event EndOfMonth OnEndOfMonth;
    public void TriggerEndOfMonth()
    {
        if (OnEndOfMonth != null)
            OnEndOfMonth();
    }

    public static void PrintEventListeners()
    {
        Debug.LogError("PrintEventListeners in EventManager is empty! Needs to be filled out");
    }

    /// <summary>
    /// Vassal taxes, civilian taxes, personal levies and vassal levies each pass the new
    /// SimSizeEnum value and the SimRulingHouse it applies to.
    /// </summary>
    public event VassalTaxesChanged OnVassalTaxesChanged;
    public void TriggerVassalTaxesChanged(SimSizeEnum taxes, SimRulingHouse h)
    {
        if (OnVassalTaxesChanged != null)
            OnVassalTaxesChanged(taxes, h);
    }

    public event CivilianTaxesChanged OnCivilianTaxesChanged;
    public void TriggerCivilianTaxesChanged(SimSizeEnum taxes, SimRulingHouse h)
    {
        if (OnCivilianTaxesChanged != null)
            OnCivilianTaxesChanged(taxes, h);
    }

    public event PersonalLeviesChanged OnPersonalLeviesChanged;
    public void TriggerPersonalLeviesChanged(SimSizeEnum levies, SimRulingHouse h)
    {
        if (OnPersonalLeviesChanged != null)
            OnPersonalLeviesChanged(levies, h);
    }

    public event VassalLeviesChanged OnVassalLeviesChanged;
    public void TriggerVassalLeviesChanged(SimSizeEnum levies, SimRulingHouse h)
    {
        if (OnVassalLeviesChanged != null)
            OnVassalLeviesChanged(levies, h);
    }

    /// <summary>
    /// Passes the new succession rules together with the house they now govern.
    /// </summary>
    public event HouseSuccessionLawChanged OnHouseSuccessionLawChanged;
    public void TriggerHouseSuccessionLawChanged(HouseSuccessionRules rules, SimRulingHouse h)
    {
        if (OnHouseSuccessionLawChanged != null)
            OnHouseSuccessionLawChanged(rules, h);
    }

    /// <summary>
    /// show is forwarded as given with the character, for handlers to show or hide targeting.
    /// </summary>
    public event CharacterTargetted OnCharacterTargetted;
    public void TriggerCharacterTargetted(BaseClass character, bool show)
    {
        if (OnCharacterTargetted != null)
            OnCharacterTargetted(character, show);
    }

    /// <summary>
    /// Level-up and finished-leveling-up are separate events raised by separate Trigger calls, so
    /// handlers that must act once leveling is done subscribe to the second.
    /// </summary>
    public event CharacterLevelUp OnCharacterLevelUp;
    public void TriggerCharacterLevelUp(BaseClass bc)
    {
        OnCharacterLevelUp?.Invoke(bc);
    }

    public event CharacterFinishedLevelingUp OnCharacterFinishedLevelingUp;
    public void TriggerCharacterFinishedLevelingUp(BaseClass bc)
    {
        OnCharacterFinishedLevelingUp?.Invoke(bc);
    }

    /// <summary>
    /// Passes both the surviving character and its attacker.
    /// </summary>
    public event TakeDamageAndSurvived OnTakeDamageAndSurvived;
    public void TriggerOnTakeDamageAndSurvived(BaseClass bc, BaseClass attacker)
    {
        if (OnTakeDamageAndSurvived != null)
            OnTakeDamageAndSurvived(bc, attacker);
    }

    /// <summary>
    /// Carries no data; handlers needing round details must read them from elsewhere.
    /// </summary>
    public event StartOfNewRound OnStartOfNewRound;
    public void TriggerStartOfNewRound()
    {
        if (OnStartOfNewRound != null)
            OnStartOfNewRound();
    }

    /// <summary>
    /// Passes the BaseSkill chosen on the task bar.
    /// </summary>
    public event AbilitySelectedOnTaskBar OnAbilitySelectedOnTaskBar;
    public void TriggerAbilitySelectedOnTaskBar(BaseSkill skill)
    {
        if (OnAbilitySelectedOnTaskBar != null)
            OnAbilitySelectedOnTaskBar(skill);
    }
    /// <summary>
    /// Popup show and close share the PopupShow signature but keep separate handler lists.
    /// </summary>
    public event PopupShow OnPopupShow;
    public void TriggerPopupShow()
    {
        if (OnPopupShow != null)
            OnPopupShow();
    }

    public event PopupShow OnPopupClose;
    public void TriggerPopupClose()
    {
        if (OnPopupClose != null)
            OnPopupClose();
    }

    /// <summary>
    /// Carries no data; handlers learn only that a tutorial tooltip appeared.
    /// </summary>
    public event TutorialTooltipShown OnTutorialTooltipShown;
    public void TriggerOnTutorialTooltipShown()
    {
        if (OnTutorialTooltipShown != null)
            OnTutorialTooltipShown();
    }

    /// <summary>
    /// Blur and unblur share the ScreenBlur signature but keep separate handler lists, so undoing a
    /// blur needs a subscription to the unblur event.
    /// </summary>
    public event ScreenBlur OnScreenBlur;
    public void TriggerScreenBlur()
    {
        if (OnScreenBlur != null)
            OnScreenBlur();
    }

    public event ScreenBlur OnScreenUnBlur;
    public void TriggerScreenUnBlur()
    {
        if (OnScreenUnBlur != null)
            OnScreenUnBlur();
    }
}
