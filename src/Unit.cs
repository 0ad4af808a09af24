/*
 * Base behaviour for a combat-grid unit. It tracks the unit's cell, movement points, state object
 * and turn lifecycle. Moves run as coroutines that walk or teleport along a path, and a walk can
 * resolve attacks of opportunity, revive a knocked-down character at the path's end, push an
 * occupant back and end the turn on a trap. It computes reachable cells and skill targets by
 * building weighted cell graphs for one shared static A* pathfinder, and it applies knockback and
 * pull. Initialize must run before state changes or animated movement, because it creates
 * UnitState and caches the cell grid that MovementAnimation reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Represents a unit within the engine.
/// </summary>
public abstract class Unit : TioStageObject {
	/// <summary>
	/// Backing field for CharacterClass, filled lazily by its getter or set directly by
	/// SetCharacterClassObject.
	/// </summary>
	protected BaseClass mCharacterClass;

	/// <summary>
	/// Cached in Initialize. MovementAnimation reads its Units to split allies from enemies.
	/// OnDestroyed reaches it through ?., so a unit that never ran Initialize skips the removal.
	/// </summary>
	private CellGrid _cellGrid;

	/// <summary>
	/// A value of 0 or less makes Move snap the unit to its destination instead of animating.
	/// Otherwise each walking frame advances Time.deltaTime * MovementSpeed * 1.75 world units.
	/// </summary>
	public float MovementSpeed;

	/// <summary>
	/// Compared in MovementAnimation: units with the same number count as this unit's side, and all
	/// others count as enemies for attacks of opportunity. The CharacterClass getter sets it to 1
	/// when the class resolves as an enemy.
	/// </summary>
	public int PlayerNumber;

	/// <summary>
	/// Set by knockback and pull, and cleared by OnNewTurn only when the unit has a cell.
	/// </summary>
	public bool IsBeingDisplaced;

	/// <summary>
	/// Lazy lookup that runs on first access. It asks the party manager first, then the combat
	/// engine's enemy list, and forces PlayerNumber to 1 only in the enemy case. If both lookups
	/// return null, the field stays null and the lookup repeats on every access.
	/// </summary>
	public BaseClass CharacterClass {
		get {
			if ( mCharacterClass == null ) {
				mCharacterClass = PartyManager.Instance.GetClassByStageObject( this.gameObject );
				if ( mCharacterClass == null ) {
					mCharacterClass         = CombatEngineTIO.Instance.GetEnemyByStageObject( this.gameObject );
					this.PlayerNumber = 1;
				}
			}

			return mCharacterClass;
		}
	}

	/// <summary>
	/// Skips the lazy lookup and leaves PlayerNumber untouched. bc is dereferenced at once, so it
	/// must not be null.
	/// </summary>
	public virtual void SetCharacterClassObject( BaseClass bc ) {
		mCharacterClass = bc;
		mCharacterClass.OnStageObjectSet();
	}

	/// <summary>
	/// Refilled in OnTurnStart, reduced by Move by the summed path cost, and zeroed when a walk
	/// ends by pushing an occupant off the final cell.
	/// </summary>
	public int MovPointsRemaining { get; set; }

	/// <summary>
	/// Can this unit still move this round?
	/// </summary>
	/// <value><c>true</c> if this instance can still move; otherwise, <c>false</c>. This will always be true with the current rules. Units can move multiple times throughout the round</value>
	public bool CanStillMove {
		// Hard-coded to true, so nothing that reads this property is ever blocked.
		get { return true; }
	}
	
	/// <summary>
	/// Reset to false in OnTurnStart. MovementAnimation sets it when a turn-ending trap triggers on
	/// the unit's own turn, or when a stop during an attack of opportunity ends the turn.
	/// </summary>
	public bool EndTurnPrematurely {
		get;
		set;
	}

	/// <summary>
	/// Set to -0.1 in OnTurnStart and back to 0 in Initialize and OnTurnEnd.
	/// </summary>
	public float AdditionalZ { get; set; }

	GameObject mAttackOfOpportunity;

	/// <summary>
	/// Triggered when the unit is clicked
	/// </summary>
	public event EventHandler UnitClicked;
	/// <summary>
	/// Triggered when the unit is selected
	/// </summary>
	public event EventHandler UnitSelected;
	/// <summary>
	/// Triggered when the unit is deselected
	/// </summary>
	public event EventHandler UnitDeselected;
	/// <summary>
	/// Triggered when the unit is highlighted
	/// </summary>
	public event EventHandler UnitHighlighted;
	/// <summary>
	/// Triggered when the unit is dehighlighted
	/// </summary>
	public event EventHandler UnitDehighlighted;
	/// <summary>
	/// Triggered when the unit is about to attack another
	/// </summary>
	public event EventHandler<AttackEventArgs> UnitAttacked;
	/// <summary>
	/// Triggered when the unit is about to move
	/// </summary>
	public event EventHandler<MovementEventArgs> UnitMoved;

	/// <summary>
	/// Raised at the end of both movement coroutines. Move also raises it at once, without moving,
	/// when it is called while isMoving is already true.
	/// </summary>
	public event EventHandler UnitFinishedMoving;

	/// <summary>
	/// Visual marking hooks for derived classes. Within this class only MarkAsDestroyed is called
	/// directly, from OnDestroyed.
	/// </summary>
	public abstract void MarkAsDefending( Unit other );
	public abstract void MarkAsAttacking( Unit other );
	public abstract void MarkAsDestroyed();
	public abstract void MarkAsFriendly();
	public abstract void MarkAsReachableEnemy();
	public abstract void MarkAsSelected();
	public abstract void MarkAsFinished();
	public abstract void UnMark();

	/// <summary>
	/// Created as UnitStateNormal in Initialize. SetState calls through it, so it must be set
	/// before any state change.
	/// </summary>
	public UnitState UnitState { get; set; }

	/// <summary>
	/// The current state object performs the transition to the new one.
	/// </summary>
	public void SetState( UnitState state ) {
		UnitState.MakeTransition( state );
	}

	/// <summary>
	/// Every assignment through the Cell setter first copies the old value into PreviousCell.
	/// </summary>
	private Cell mCell;
	/// <summary>
	/// PreviousCell updates even when the same cell is assigned again. For example, Move sets Cell
	/// to the destination, then TeleportAnimation assigns the destination again, which leaves
	/// PreviousCell equal to the destination rather than the start.
	/// </summary>
	public Cell Cell {
		get {
			return this.mCell;
		}
		set {
			PreviousCell = this.mCell;
			this.mCell = value;
		}
	}

	/// <summary>
	/// Written only by the Cell setter.
	/// </summary>
	public Cell PreviousCell { get; private set; }

	/// <summary>
	/// Snapshot taken in OnNewTurn and StartCombat.
	/// </summary>
	public Cell CellAtStartOfTurn { get; private set; }

	/// <summary>
	/// Are we facing right when the turn started?
	/// </summary>
	/// <value><c>true</c> if facing right on start of turn; otherwise, <c>false</c>.</value>
	protected bool FacingRightOnStartOfTurn {
		// Captured from the stage object in OnNewTurn, alongside CellAtStartOfTurn.
		get;
		set;
	}
	
	/// <summary>
	/// Add allows duplicates and Remove deletes one occurrence, so a name added twice stays locked
	/// until it is removed twice.
	/// </summary>
	List<string> AbilityLocks = new List<string>();
	public bool GetDoesAbilityLockExist(string abilityName)
	{
		return AbilityLocks.Contains(abilityName);
	}
	
	public void RemoveAbilityLock(string abilityName)
	{
		AbilityLocks.Remove(abilityName);
	}
	
	public void AddAbilityLock(string abilityName)
	{
		AbilityLocks.Add(abilityName);
	}
	
	
	/// <summary>
	/// Is this character flanked at the moment?
	/// </summary>
	/// <value><c>true</c> if this is flanked; otherwise, <c>false</c>.</value>
	public bool IsFlanked
	{
		get;
		set;
	}
	/// <summary>
	/// True while a movement coroutine runs. Move checks it to refuse a second concurrent move.
	/// </summary>
	public bool isMoving { get; set; }
	
	// KEEP SOME GENERAL PATHFINDING METHODS HERE
	private static IPathfinding _pathfinder = new AStarPathfinding();

	/// <summary>
	/// Initializes the unit. This is a separate method since it is meant to be called by the unit manager and not by the game manager since the game manager doesn't have as much info about this class. If this unit is of a derived class (i.e. Player), it may need additional setup which can be done overriding this method
	/// </summary>
	public virtual void Initialize() {
		// Clears the depth offset, enters the normal state and caches the grid. Derived overrides
		// should call this base so UnitState and _cellGrid get set.
		this.AdditionalZ = 0;
		UnitState = new UnitStateNormal( this );

		_cellGrid = CombatEngineTIO.Instance.CellGrid;
	}

	/// <summary>
	/// Handles user clicks on the unit.
	/// </summary>
	protected virtual void OnMouseDown() {
		// Unity calls this on a click over the unit's collider. Each mouse handler raises its
		// event only when something has subscribed.
		if ( UnitClicked != null )
			UnitClicked( this, new EventArgs() );
	}

	/// <summary>
	/// Handles called when cursors enters unit
	/// </summary>
	protected virtual void OnMouseEnter() {
		if ( UnitHighlighted != null )
			UnitHighlighted( this, new EventArgs() );
	}

	/// <summary>
	/// Is called when the cursor leaves the unit
	/// </summary>
	protected virtual void OnMouseExit() {
		if ( UnitDehighlighted != null )
			UnitDehighlighted( this, new EventArgs() );
	}

    /// <summary>
    /// Gradually moves the unit to the given cell
    /// </summary>
    /// <param name="newCell">Cell.</param>
	public void AttemptMoveToNewCell( Cell newCell, bool faceDirection, float delay ) {
        // Delegates the gradual move to the character's stage object. This unit's Cell and cell
        // occupancy are not changed here.
        CharacterClass.StageObject.MoveToNewLocationGradually(newCell, 0.1f, false, faceDirection, delay);
    }
	
	public void AttemptMoveToNewCell( HexDirection dir, bool faceDirection, float delay )
	{
		// The direction enum is cast to int to pick the neighbour, and the move then goes through
		// the same stage object call as the cell overload.
		Cell newC = this.Cell.GetCelInDirection((int)dir);
		CharacterClass.StageObject.MoveToNewLocationGradually(newC, 0.1f, false, faceDirection, delay);
	}
	
	
	public void SwapUnitsPositions(Unit unit)
	{
		// The swap happens only when the other unit has a cell and that cell is marked taken;
		// otherwise it only logs.
		Cell otherUnitCell = unit.Cell;
		// The implicit truth test on the cell rejects a missing cell before IsTaken is read.
		if (otherUnitCell && otherUnitCell.IsTaken)
		{
			Cell startingC = this.Cell;
			// Both Cell assignments go through the setter, so each unit's PreviousCell becomes its
			// own pre-swap cell. Occupancy is not updated here; only the Cell fields and
			// transforms swap.
			this.Cell = otherUnitCell;
			unit.Cell = startingC;
			
			// Positions snap at once, with no animation.
			this.transform.position = this.Cell.transform.position;
			unit.transform.position = unit.Cell.transform.position;
		}
		else
		{
			UnityEngine.Debug.Log("Tried to swap cells with a unit but something went wrong. Either we have the wrong unit or cell");
		}
	}
	

	/// <summary>
	/// A character already in MovedThisRound gets zero points and cannot undo. Otherwise its MOV
	/// sub-stat, rounded with Utility.RoundToInt, becomes the point budget.
	/// </summary>
	public virtual void OnTurnStart() {
		this.AdditionalZ = -0.1f;

		if ( CombatEngineTIO.Instance.MovedThisRound.Contains( CharacterClass ) ) {
			CharacterClass.CanUndoMovement = false;
			MovPointsRemaining = 0; //must have moved this round already so we can't move the character
		}
		else {
			MovPointsRemaining = Utility.RoundToInt( CharacterClass.GetCurrentSubStat( CharacterEnums.CharacterSubStats.MOV ) );
		}
		this.EndTurnPrematurely = false;
		
		// Highlights the cell for the current turn, coloured by the character's side.
		if ( Cell != null )
			Cell.MarkAsCurrentTurn(this.CharacterClass.IsGoodGuy);

		

		this.SetState( new UnitStateMarkedAsFriendly( this ) );
		CharacterClass.SetTriggerAnim( "CombatReady" );
	}

	/// <summary>
	/// Runs only for a unit placed on a cell. It re-registers the stage object as the cell's
	/// occupant, then records the start-of-turn cell and facing.
	/// </summary>
	public virtual void OnNewTurn() {
		if ( this.Cell != null ) {
			IsBeingDisplaced = false;

			this.Cell.SetOccupiedObject( CharacterClass.StageObject );
			CellAtStartOfTurn = this.Cell;
			FacingRightOnStartOfTurn = CharacterClass.StageObject.IsFacingRight;
		}
	}

	/// <summary>
	/// Switches the animator back to idle combat and keeps the knocked-down pose if needed. It then
	/// clears the cell's turn markings and returns to the normal state.
	/// </summary>
	public virtual void OnTurnEnd() {
		this.AdditionalZ = 0;
		CharacterClass.SetTriggerAnim( "CombatTurnOver" );
		
		if (CharacterClass.IsKnockedDown)
		{
			CharacterClass.SetAnimBool("IsKnockedDown", true);
		}

		if ( this.Cell != null ) {
			this.Cell.MarkAsTurnover();
			this.Cell.UnMark();
		}
		this.SetState( new UnitStateNormal( this ) );
	}

	/// <summary>
	/// Order of teardown: hide the outline, hide the stats panel, free the cell, run the derived
	/// destroyed marking, then drop the unit from the cached grid.
	/// </summary>
	public virtual void OnDestroyed() {
		if (CharacterClass != null && CharacterClass.StageObject != null)
		{
			CharacterClass.StageObject.ShowOutline(false);
		}
		PlayerStatsUI psUI = CombatEngineTIO.Instance.GetPlayerStatsUI(CharacterClass);
		if (psUI != null)
		{
			psUI.OnOff(false);
		}
		if ( this.Cell != null )
			this.Cell.SetOccupiedObject( null );

		this.MarkAsDestroyed();
		_cellGrid?.RemoveUnit(this);
	}

	/// <summary>
	/// The state change happens before subscribers are told, so handlers see the selected state.
	/// </summary>
	public virtual void OnUnitSelected() {
		SetState( new UnitStateMarkedAsSelected( this ) );

		if ( UnitSelected != null )
			UnitSelected( this, new EventArgs() );
	}

	/// <summary>
	/// Deselecting returns the unit to the friendly state, not the normal one.
	/// </summary>
	public virtual void OnUnitDeselected() {
		SetState( new UnitStateMarkedAsFriendly( this ) );

		if ( UnitDeselected != null )
			UnitDeselected( this, new EventArgs() );
	}

	/// <summary>
	/// Default melee rule: any unit within distance 1 of sourceCell is attackable, the same cell
	/// included, and the skill is ignored. Derived classes may override it.
	/// </summary>
	public virtual bool IsUnitAttackable( Unit other, Cell sourceCell, BaseSkill skill ) {
		if ( other.Cell != null && sourceCell.GetDistance( other.Cell ) <= 1 )
			return true;

		return false;
	}
	
	/// <summary>
	/// Convenience overload that allows attacks of opportunity and forces the grid into its waiting
	/// state.
	/// </summary>
	public virtual void Move( Cell destinationCell, List<Cell> path )
	{
		Move(destinationCell, path, true);
	}

	/// <summary>
	/// Movement points drop by the summed MovementCost of every cell in path. For example, cells
	/// costing 1, 1 and 2 spend 4 points.
	/// </summary>
	public virtual void Move( Cell destinationCell, List<Cell> path, bool allowAoO, bool forceGridStateToWaiting = true) {
		CombatEngineTIO.Instance.ClearLineOfSightObjects(false);
		// Movement points spent equal the summed MovementCost of the path cells.
		this.MovPointsRemaining -= path.Sum(c => c.MovementCost);

		// When requested, the grid is put into a waiting state bound to this unit so it cannot
		// take other input during the move.
		if (forceGridStateToWaiting) {
			CombatEngineTIO.Instance.CellGrid.CellGridState = new CellGridStateWaitingForInput(CombatEngineTIO.Instance.CellGrid, this);
		}

		// A move requested mid-animation only raises UnitFinishedMoving and returns.
		if ( isMoving ) {
			if (this.UnitFinishedMoving != null)
			{
				this.UnitFinishedMoving(this, new EventArgs());
			}
			return;
		}

		Cell startingCell = this.Cell;
		// The start cell is vacated before any animation, so the grid never shows the unit on two
		// cells.
		if (this.Cell != null)
		{
			this.Cell.SetOccupiedObject( null );
		}
		
		// True whenever it is this character's turn, whether or not it teleports. The turn
		// highlight then moves from the old cell to the destination.
		var teleportingOnOurTurn = CombatEngineTIO.Instance.GetCurrentCharactersTurn() == CharacterClass;
		if (teleportingOnOurTurn)
		{
			this.Cell.MarkAsTurnover();
			destinationCell.MarkAsCurrentTurn(this.CharacterClass.IsGoodGuy);
		}

		// Cell is set to the destination at once. Game logic sees the unit there while the sprite
		// is still travelling.
		this.Cell                   = destinationCell;
		// Three modes: a teleport coroutine, an animated walk when MovementSpeed is positive, or
		// an instant snap. Only the snap claims the destination cell here, and only when the
		// character is alive.
		if (CharacterClass.TeleportOnMove)
		{
			CharacterClass.HexesTraversedOnTurn = path.Count;
			StartCoroutine(this.TeleportAnimation(startingCell, destinationCell));
		}
		else if ( this.MovementSpeed > 0 ) { // if we want to make it instantaneous then set the movementSpeed to 0
			StartCoroutine( this.MovementAnimation( path, startingCell, allowAoO, teleportingOnOurTurn) );
		}
		else {
			if ( this.CharacterClass.IsAlive )
				destinationCell.SetOccupiedObject( this.CharacterClass.StageObject );
			this.transform.position = this.Cell.transform.position;
		}

		// Raised right after a coroutine is started, not when it ends. Because Cell was already
		// reassigned, both cell arguments are the destination.
		if ( this.UnitMoved != null )
			this.UnitMoved( this, new MovementEventArgs( this.Cell, destinationCell, path ) );
	}
	
	/// <summary>
	/// Waits for any camera animation, plays the teleport with a one-second pause, jumps the
	/// transform to the destination, then waits 1.5 seconds before finishing the move.
	/// </summary>
	IEnumerator TeleportAnimation(Cell startingCell, Cell destinationCell)
	{
		while(CameraAnimManager.Instance.IsCombatCameraAnimating)
		{
			yield return null;
		}

		this.isMoving = true;
		CharacterClass.SetTriggerAnim("Teleport");
		CharacterClass.OnTeleport();
		yield return new WaitForSeconds(1f);

		// The camera follows the character unless the PanToOnTurn option is 2 or 3.
		if (GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 3 && GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 2)
		{
			CameraAnimManager.Instance.FollowObject(CharacterClass.StageObject);
		}
		
		EventManager.Instance.TriggerOnExitCombatCellEvent(startingCell, CharacterClass);
		
		this.transform.position = destinationCell.transform.position;
		
		yield return new WaitForSeconds(1.50f);

		Debug.Log(CharacterClass.CharacterInfo.FirstLastName + " Finished moving");
		this.isMoving = false;

		// Restores normal time scale and releases the camera follow, the same way
		// MovementAnimation ends.
		Time.timeScale = 1;
		CameraAnimManager.Instance.FollowObject(null);
		if (CharacterClass.IsAlive)
		{
			// Reassigning the destination re-claims occupancy. Through the setter, it also makes
			// PreviousCell the destination.
			Cell = destinationCell;
			Cell.SetOccupiedObject(CharacterClass.StageObject);
		}

		// Finish order: re-check flanking, fire the cell-entered event, return combat to choosing
		// an action, notify listeners, then tell the character it stopped.
		CombatEngineTIO.Instance.CheckIfCharactersAreFlanked();
		EventManager.Instance.TriggerOnEnterCombatCellEvent(destinationCell, CharacterClass);

		CombatEngineTIO.Instance.SetCombatState(CombatState.CHOOSE_ACTION);

		if (UnitFinishedMoving != null)
		{
			UnitFinishedMoving(this, new EventArgs());
		}

		CharacterClass.StoppedMoving();
	}

	/// <summary>
	/// Gradually moves to the cell over time
	/// </summary>
	/// <returns>The animation.</returns>
	/// <param name="path">Path.</param>
	protected virtual IEnumerator MovementAnimation( List<Cell> path, Cell startingCell, bool allowAoO, bool isOurTurn) {
		// Movement runs at the engine's combat speed and is reset to 1 at the end of the
		// coroutine.
		Time.timeScale = CombatEngineTIO.Instance.CombatSpeed;
		
		
		// For a player-side character on its own turn, the ability bar is disabled for the whole
		// walk.
		if (this.CharacterClass.IsGoodGuy && isOurTurn)
		{
			CombatEngineTIO.Instance.DisableAllAbilitiesOnTaskBar();
		}
		while (CameraAnimManager.Instance.IsCombatCameraAnimating)
		{
			yield return null;
		}
		
		
		this.isMoving = true;
		
		// Camera following and the run animation start only when there is at least one step.
		// Player-side units use a speed float of 100, and others use 1.
		if (path.Count > 0)
		{
			if (GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 3 && GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 2)
			{
				CameraAnimManager.Instance.FollowObject(CharacterClass.StageObject);
			}
			while(CameraAnimManager.Instance.GetIsAnimating())
			{
				yield return null;
			}

			yield return new WaitForSeconds(0.25f);
			if (CharacterClass.IsGoodGuy)
			{
				CharacterClass.SetAnimFloat("Speed", 100f);
			}
			else
			{
				CharacterClass.SetAnimFloat("Speed", 1f);
			}
		}
		
		
		
		var sprite = this.CharacterClass.StageObject.GetStageObject().transform
				.Find("Render/character").GetComponent<SpriteRenderer>();


		// Reverses the caller's list in place. The loop below treats index 0 as the first step and
		// the last entry as the destination.
		path.Reverse();

		// Units sharing this PlayerNumber are allies, and every other unit on the grid is a
		// potential attacker.
		var playerUnits = _cellGrid.Units.FindAll(u => u.PlayerNumber.Equals(PlayerNumber)).ToList();
		var enemyUnits = _cellGrid.Units.Except(playerUnits).ToList();


		var potentialAOO = new List<BaseClass>();
		var newPotentialAOO = new List<BaseClass>();
		// Enemies adjacent to the start cell are the first candidates for attacks of opportunity
		// when the unit leaves it.
		GetNeighbordEnemies(ref newPotentialAOO, startingCell, enemyUnits);
		potentialAOO = newPotentialAOO;
		
		bool endTurnEarly = false;
		CharacterClass.HexesTraversedOnTurn = 0;
		Cell currentCell = startingCell;
		// Set only when the final cell holds a knocked-down character. The unit then stops one
		// cell short and heals that character after walking.
		BaseClass characterToRes = null;

		//if we're moving onto a hex with dead jobs on it, then we want to res them and then complete our movement to our destination
		if (path.Count > 0 && path[path.Count - 1].Unit != null && path[path.Count - 1].Unit.CharacterClass.IsKnockedDown)
		{
			//create a record of the character we want to heal
			characterToRes = path[path.Count - 1].Unit.CharacterClass;
			//remove the knocked down hex as a final destination
			path.RemoveAt(path.Count - 1);
			//update our cell. If our path is empty, then we should stay here, if not, then we should go to the last destination in our path
			if (path.Count == 0)
			{
				this.Cell = startingCell;
			}
			else
			{
				this.Cell = path[path.Count -1];
			}
		}
		
		
		// Latches once HP reaches zero during an attack of opportunity, so the knockdown plays
		// once and the unit stops walking.
		bool hasTriggeredKnockDown = false;
		
		for (int i = 0; i < path.Count; i++)
		{
			Cell nextCell = path[i];
			var nextCellIsLast = i == path.Count - 1;
			
			newPotentialAOO = new List<BaseClass>();
			// Each step compares enemies adjacent before and after it. An enemy adjacent to the
			// current cell but not to the next cell gets a chance to strike.
			GetNeighbordEnemies(ref newPotentialAOO, nextCell, enemyUnits);
			
			// An enemy standing on the cell being entered is removed from both lists, so it is
			// never treated as one being left behind.
			if (nextCell.Unit != null && nextCell.Unit.CharacterClass.IsGoodGuy == false)
			{
				potentialAOO.Remove(nextCell.Unit.CharacterClass);
				newPotentialAOO.Remove(nextCell.Unit.CharacterClass);
			}

			// Attacks of opportunity need the caller to allow them, the current cell to permit
			// them and the character to be hittable. The coroutine is awaited before the step
			// continues.
			if (allowAoO && currentCell.AllowsAoO && CharacterClass.CanBeHitWithAttackOfOpportunity)
			{
				yield return StartCoroutine( DoAttackOfOpportunity(potentialAOO, newPotentialAOO, nextCellIsLast, nextCell));


				if (!hasTriggeredKnockDown && CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue <= 0)
				{
					hasTriggeredKnockDown = true;
					CharacterClass.SetAnimFloat("Speed", 0);
					CharacterClass.SetTriggerAnim("TriggerKnockDown");
				}

                // The step is interrupted when HP is at or below zero, the character can no longer
                // attack, or it must end its turn at once. The turn ends early unless the
                // character is flagged to stop moving instead.
                if (CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue <= 0 || !CharacterClass.CanAttack || CharacterClass.EndCurrentTurnAsap)
                {
                    if (!CharacterClass.EarlyStopMoving)
                    {
                        endTurnEarly = true;
                    }
                        (CharacterClass.StageObject.Cell as MyHexagon).MarkAsTurnover();
                        (CharacterClass.StageObject.Cell as MyHexagon).HideAll();

                        //we should put the character in the previous hex so we dont look "stuck" in a hex with a unit
                        if (!CharacterClass.EndCurrentTurnAsap)
                        {
                            // Steps back to the cell just left: the start for the first step,
                            // otherwise the previous path entry. The loop index is decremented, so
                            // path[i + 1] below refers to the cell that was about to be entered.
                            if (i == 0)
                            {
                                nextCell = startingCell;
                            }
                            else
                            {
                                nextCell = path[--i];
                            }

                            if (CharacterClass.IsAlive)
                            {
                                // If the fallback cell is occupied, the code tries the cell that
                                // was about to be entered. Failing that, it takes the first free
                                // valid neighbour, and if none is found the occupied fallback
                                // stays chosen.
                                if (nextCell.IsTaken)
                                {
                                    if ((i + 1) < path.Count && !path[i + 1].IsTaken &&
                                        path[i + 1].ValidHexInCombat)
                                    {
                                        nextCell = path[i + 1];
                                    }
                                    else
                                    {
                                        //look for another unit that is clear to stand on
                                        List<Cell> neighbours = nextCell.GetNeighbours(true);
                                        foreach (var c in neighbours)
                                        {
                                            if (c != null && !c.IsTaken && c.ValidHexInCombat)
                                            {
                                                nextCell = c;
                                                break;
                                            }
                                        }
                                    }
                                }


                                // Occupancy is moved through the stage object's Cell, not this
                                // unit's Cell property.
                                CharacterClass.StageObject.Cell.SetOccupiedObject(null);

                                CharacterClass.StageObject.Cell = nextCell;
                                if (CharacterClass.IsAlive)
                                {
                                    nextCell.SetOccupiedObject(CharacterClass.StageObject);
                                }
                            }
                            else
                            {
                                // A dead character vacates its cell and is relocated without
                                // claiming the new one.
                                CharacterClass.StageObject.Cell.SetOccupiedObject(null);
                                CharacterClass.StageObject.Cell = nextCell;
                            }
                        }
                    }
                }

            if (!endTurnEarly)
            {
                CharacterClass.SetAnimFloat("Speed", 100);
            }
            // The post-step neighbour set becomes the "before" set for the next step.
            potentialAOO = newPotentialAOO;
            // The sprite moves frame by frame in x and y only, keeping its z. For example,
            // MovementSpeed 4 at a deltaTime of 0.02 advances 0.02 * 4 * 1.75 = 0.14 units per
            // frame.
            if (!hasTriggeredKnockDown)
            {
                //lets move to the next cell
                while (
                    new Vector2(this.transform.position.x, this.transform.position.y) !=
                    new Vector2(nextCell.transform.position.x, nextCell.transform.position.y)
                    && !CharacterClass.EndCurrentTurnAsap)
                {
                    // The sprite faces right when the target is not to its left, so an equal x
                    // counts as right.
                    bool isFacingRight = this.transform.position.x <= nextCell.transform.position.x;

                    CharacterClass.StageObject.SetFacing(isFacingRight);
                    this.transform.position = Vector3.MoveTowards(this.transform.position,
                        new Vector3(nextCell.transform.position.x, nextCell.transform.position.y,
                            this.transform.position.z),
                        Time.deltaTime * this.MovementSpeed * 1.75f);

                    if (CharacterClass.EarlyStopMoving)
                    {
                        CharacterClass.SetAnimFloat("Speed", 0f);
                        break;
                    }

                    yield return 0;
                    if (CharacterClass.EndCurrentTurnAsap)
                    {
                        break;
                    }
                }
            }

            // When the final cell is still occupied and this is not a revive, the occupant is
            // pushed to the cell this unit came from. A Clumsy occupant is staggered for 1, and
            // this unit loses sprinting and its remaining points.
            if (i == path.Count - 1 && characterToRes == null && nextCell.Unit != null)
            {
                // For a path A, B, C, the occupant of C moves to B. For a one-step path, it moves
                // to the start cell.
                Cell cellToSwapWith = i == 0 ? startingCell : path[i - 1];
                nextCell.Unit.MoveToNewLocationGradually(cellToSwapWith, 0.25f, true, true);
                if (nextCell.Unit.CharacterClass.HasTrait(CharacterTrait.Clumsy))
                {
                    nextCell.Unit.CharacterClass.AddDebuff(new DebuffStaggered(
                        nextCell.Unit.CharacterClass, null, 1));
                }
                CharacterClass.PreventSprintThisTurn = true;
                CharacterClass.StageObject.MovPointsRemaining = 0;

                if (CharacterClass.IsAlive)
                {
                    this.Cell.SetOccupiedObject(CharacterClass.StageObject);
                }
                CharacterClass.SetAnimFloat("Speed", 0);
                yield return new WaitForSeconds((0.25f + 0.001f));

            }

            // Hex count and cell exit and enter events fire only in the combat game state with the
            // grid set up.
            var teleportingHitTurnEndingTrap = nextCell.ContainsTurnEndingTrap;
			if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.Combat && CombatEngineTIO.Instance.CellGrid.IsCellGridSetup)
			{
				CharacterClass.HexesTraversedOnTurn++;
				EventManager.Instance.TriggerOnExitCombatCellEvent(currentCell, CharacterClass);
				EventManager.Instance.TriggerOnEnterCombatCellEvent(nextCell, CharacterClass);
			}
			// A triggered turn-ending trap on this unit's own turn, or an earlier forced stop,
			// ends the turn. The trap flag is cleared so the trap does not end another turn, undo
			// is disabled, and player-side characters report their ability finished.
			if ((teleportingHitTurnEndingTrap && nextCell.DidTurnEndingTrapTrigger && isOurTurn) || endTurnEarly)
			{
				Debug.Log("Ending turn early");
				nextCell.DidTurnEndingTrapTrigger = false;
				CharacterClass.CanUndoMovement = false;
				EndTurnPrematurely = true;

				if (CharacterClass.IsGoodGuy)
				{
					CharacterClass.AbilityFinished();
				}
				break;
			}
			else if (CharacterClass.EarlyStopMoving)
			{
				break;
			}

			// currentCell advances only after a step completes without breaking out.
			currentCell = nextCell;
		}
		
		this.transform.position = this.Cell.transform.position;
		
		if (!hasTriggeredKnockDown)
		{
			CharacterClass.SetAnimFloat("Speed", 0.0f);
		}

		// Healing is the MENDING sub-stat rounded up, with a minimum of 1. For example, 2.3 heals
		// 3, and 0 heals 1. Reviving also ends this character's turn.
		if (characterToRes != null)
		{
			CharacterClass.EndCurrentTurnAsap = true;
			FModSounds.Instance.PlayOneShot( FModEvents.UseHealingPotion);
			characterToRes.HealSelf(Mathf.Max(1, Mathf.CeilToInt(CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING))));
			yield return new WaitForSeconds(1.0f);
		}

		if (isOurTurn && !hasTriggeredKnockDown)
		{
			CharacterClass.SetTriggerAnim("CombatReady");
		}
		yield return new WaitForSeconds(0.15f);


		Debug.Log(CharacterClass.CharacterInfo.FirstLastName + " Finished moving");
		this.isMoving = false;

		Time.timeScale = 1;
		CameraAnimManager.Instance.FollowObject(null);

		// Occupancy of this.Cell is claimed again after the walk, only if the character survived.
		if (CharacterClass.IsAlive)
		{
			this.Cell.SetOccupiedObject( CharacterClass.StageObject);
		}
		CombatEngineTIO.Instance.CheckIfCharactersAreFlanked();

		CombatEngineTIO.Instance.SetCombatState( CombatState.CHOOSE_ACTION );
		
		// Only the stagger-on-move injury effect is checked. If any injury triggers, the character
		// gets one stagger.
		var injuryEffects = new InjuryEffectEnum[]
		{
			InjuryEffectEnum.StaggerOnMove
		};
		var triggeredInjuries = InjuriesManager.Instance.HandleLogic(injuryEffects, CharacterClass);
		if (triggeredInjuries.Count > 0)
		{
			CharacterClass.AddDebuff(new DebuffStaggered(CharacterClass, null, 1));
		}

		if (UnitFinishedMoving != null)
		{
			UnitFinishedMoving(this, new EventArgs());
		}

		CharacterClass.StoppedMoving();
	}

	/// <summary>
	/// Records the placement cell as the start-of-turn cell and fires its enter event, so effects
	/// tied to cells apply from the first turn.
	/// </summary>
	public void StartCombat()
	{
		CellAtStartOfTurn = Cell;
		EventManager.Instance.TriggerOnEnterCombatCellEvent(Cell, CharacterClass);
	}

	/// <summary>
	/// Appends to the list and never clears it. Each neighbouring cell contributes at most one
	/// enemy class, the first matching unit found on it.
	/// </summary>
	public void GetNeighbordEnemies( ref List<BaseClass> enemies, Cell cell, List<Unit> enemyUnits ) {
		var cellNeighbors = cell.GetNeighbours();


		for (var i = 0; i < cellNeighbors.Count; i++)
		{
			for (var j = 0; j < enemyUnits.Count; j++)
			{
				if (enemyUnits[j].Cell != cellNeighbors[i])
				{
					continue;
				}
				enemies.Add(enemyUnits[j].CharacterClass);
				break;
			}
		}
	}

	/// <summary>
	/// Does an attack of opportunity coroutine and interrupts the movement if the AoO causes the player to be surprised or to get destroyed!
	/// </summary>
	/// <returns>The attack of opportunity.</returns>
	/// <param name="potentialAOO">Potential AO.</param>
	/// <param name="newPotentialAOO">New potential AO.</param>
	/// <param name="nextCellIsLast">If set to <c>true</c> next cell is last.</param>
	/// <param name="cell">Cell.</param>
	public IEnumerator DoAttackOfOpportunity( List<BaseClass> potentialAOO, List<BaseClass> newPotentialAOO, bool nextCellIsLast, Cell cell) {
		// Skipped entirely when the next cell is the destination and holds a player-side unit,
		// which is the case where that unit is pushed aside rather than passed.
		if (!nextCellIsLast || cell.Unit == null || cell.Unit.CharacterClass.IsGoodGuy == false)
		{
			if ( CharacterClass.CanBeHitWithAttackOfOpportunity ) {
				for ( int aoo = 0; aoo < potentialAOO.Count; aoo++ ) {
					// An enemy strikes only if it was adjacent before the step, is not adjacent
					// after it, and is able to attack and make attacks of opportunity.
					if ( !newPotentialAOO.Contains( potentialAOO[aoo] ) && potentialAOO[aoo].CanAttack && potentialAOO[aoo].CanDoAttackOfOpportunity ) {
						Debug.Log( "ATTACK OF OPPORTUNITY against " + CharacterClass.CharacterInfo.FirstLastName );
						CharacterClass.SetAnimFloat( "Speed", 0.0f );
						// The current cell's occupant is temporarily set to this unit so the
						// attack finds its target there. It is restored after the attack.
						BaseUnitStageObject oldUnit = CharacterClass.StageObject.Cell.Unit;
						CharacterClass.StageObject.Cell.Unit = this.CharacterClass.StageObject;
						potentialAOO[aoo].DoAttackOfOpportunity( this.CharacterClass );
						var enemy = potentialAOO[aoo];
						// Waits until the engine clears its in-progress flag. If the attacker dies
						// first, the flag is cleared here so later checks are not blocked.
						while (CombatEngineTIO.Instance.AttackOfOpportunityInProgress && enemy.IsAlive)
						{
							yield return null;
						}

						if (!enemy.IsAlive)
						{
							CombatEngineTIO.Instance.AttackOfOpportunityInProgress = false;
						}
						
						Debug.Log( "Just did an AoO" );
						CharacterClass.StageObject.Cell.Unit = oldUnit;
						if (!CharacterClass.IsKnockedDown)
						{
							yield return new WaitForSeconds( 0.35f );
						}

						if ( CharacterClass != null ) {
							CharacterClass.SetAnimFloat( "Speed", CharacterClass.IsGoodGuy ? 100 : 1 );
							CharacterClass.CanUndoMovement = false;
							// A knocked-down target ends the loop, so no further enemies strike
							// during this step.
							if (CharacterClass.IsKnockedDown)
							{
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A cell holding a unit on the same side is always accepted, so paths may end on allies and
	/// trigger the push-aside swap. Otherwise the cell's own standability decides.
	/// </summary>
	public virtual bool IsCellMovableTo( Cell cell ) {
		Unit unit = cell.Unit;
		if ( cell.Unit != null && unit.CharacterClass != null && unit.CharacterClass.IsGoodGuy == CharacterClass.IsGoodGuy && true)
			return true;

		return cell.CanWeStandHere;
	}

	/// <summary>
	/// Like IsCellMovableTo, but a character able to move through enemies may also pass any
	/// occupied cell.
	/// </summary>
	public virtual bool IsCellTraversable( Cell cell )
	{
		Unit unit = cell.Unit;
		if ( unit != null && ((unit.CharacterClass != null && unit.CharacterClass.IsGoodGuy == CharacterClass.IsGoodGuy) || CharacterClass.CanMoveThroughEnemies))
			return true;

		return cell.CanWeStandHere;
	}

    /// <summary>
    /// Finds all available destinations for this unit given the others passed in
    /// </summary>
    /// <param name="cells">Cells.</param>
    /// <param name="movementPoints">The movement points the unit has at their disposal</param>
	public List<Cell> GetAvailableDestinations( List<Cell> cells, int movementPoints) {
		// Cells are prefiltered by hex distance at most movementPoints, which is only an upper
		// bound; real costs are checked per path. The unit's own cell is added so paths can start
		// there.
		List<Cell> availableCells = new List<Cell>();
        //first only include cells where we can end up on 
        List<Cell> validDestinationCells = cells.FindAll(c => IsCellMovableTo(c) && ((c.GetDistance(Cell)) <= movementPoints));
		//next all cells that are pathable
        List<Cell> validPathCells = cells.FindAll( c => IsCellTraversable(c) && (c.GetDistance( Cell ) <= movementPoints));
		validPathCells.Add(Cell);

		foreach (Cell destinationCell in validDestinationCells) {

			if ((destinationCell).Equals(Cell))
				continue;

			// A destination is accepted when its path cost is above 0 and within budget, and every
			// cell on that path is added. With 3 points, a path costing 1 then 2 is accepted, 1
			// then 3 is rejected, and an empty, unreachable path sums to 0 and is rejected.
			var path = this.FindPath(validPathCells , destinationCell);
            int costSum = path.Sum(c => c.MovementCost);

			if (costSum > 0 && costSum <= movementPoints) {
				availableCells.AddRange(path);
			}
		}

		// Intermediate path cells are filtered again by IsCellMovableTo, so ally-occupied or other
		// non-standable cells along the way are dropped, and duplicates are removed.
		return availableCells.FindAll(IsCellMovableTo).Distinct().ToList();
	}
	
	/// <summary>
	/// Same search from an arbitrary cell. With removeStartingLoc false, the starting cell is kept
	/// even though its path cost is zero. GetGraphEdges exempts only this unit's own Cell from the
	/// traversability check, so startingLoc gets outgoing edges only if it is traversable or is
	/// that Cell.
	/// </summary>
	public List<Cell> GetAvailableDestinationsFromCell(Cell startingLoc, List<Cell> cells, int movementPoints, bool removeStartingLoc = true) {
		List<Cell> availableCells = new List<Cell>();
		//first only include cells where we can end up on 
		List<Cell> validDestinationCells = cells.FindAll(c => IsCellMovableTo(c) && ((c.GetDistance(startingLoc)) <= movementPoints));
		//next all cells that are pathable
		List<Cell> validPathCells = cells.FindAll( c => IsCellTraversable(c) && (c.GetDistance( startingLoc ) <= movementPoints));
		validPathCells.Add(startingLoc);

		foreach (Cell destinationCell in validDestinationCells) {

			if ((destinationCell).Equals(startingLoc) && removeStartingLoc)
				continue;

			var path = this.FindPath(startingLoc, validPathCells , destinationCell);
			int costSum = path.Sum(c => c.MovementCost);

			if ((costSum > 0 && costSum <= movementPoints) || (destinationCell).Equals(startingLoc)) {
				availableCells.AddRange(path);
			}
		}

		return availableCells.FindAll(IsCellMovableTo).Distinct().ToList();
	}

	/// <summary>
	/// Finds all available targets with a given ability in mind. Currently we are not displaying a preview of the attack.
	/// </summary>
	/// <returns>The available targets.</returns>
	/// <param name="cells">Cells.</param>
	/// <param name="skill">Skill.</param>
	public List<Cell> GetAvailableTargets( List<Cell> cells, BaseSkill skill ) {
		// Every candidate starts within skill range and on a hex valid for combat. Skills with
		// custom targeting get this list unfiltered.
		List<Cell> availableTargets = cells.FindAll( c => (c.GetDistance( Cell ) <= skill.Range) && c.ValidHexInCombat);
		
		if (skill is PlayerSkill && (skill as PlayerSkill).UseCustomTargeting)
		{
			//we do our own targeting so lets just return this properly
			return availableTargets;
		}

		// Target-anyone skills keep any occupied cell not forced untargetable, and skip all the
		// remaining rules.
		if ( skill.CanTargetAnyone )
			availableTargets.RemoveAll( c => c.Unit == null || c.ForceUntargettable);
		else {
			//special case where we have something like Monk splash skill where we want to check whether or not we target self
			if ( !skill.CanTargetSelf )
				availableTargets.Remove( Cell );

			if ( !skill.CanTargetEmptyCell )
				availableTargets.RemoveAll( c => c.IsTaken == false );

			if (skill.CanOnlyTargetEmptyCell)
			{
				availableTargets.RemoveAll(c => c.IsTaken);
			}

			// Ally-only skills that cannot target empty cells drop cells with no unit or with a
			// non-player-side unit. The index is decremented after each removal so the shifted
			// element is rechecked.
			if ( skill.ForUseOnAlly && skill.CanTargetEmptyCell == false ) {
				for ( int i = 0; i < availableTargets.Count; i++ ) {
					Unit targetUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(availableTargets[i]);

					if ( targetUnit == null || targetUnit.CharacterClass.IsGoodGuy == false ) {
						availableTargets.RemoveAt( i-- );
					}
				}
			}

			// Offensive skills drop cells that have no obstacle and are empty or hold a
			// player-side unit that is not charmed. Cells with an obstacle stay targetable.
			if ( !skill.ForUseOnAlly && skill.CanTargetEmptyCell == false) {

				for ( int i = 0; i < availableTargets.Count; i++) {
					if ((availableTargets[i] as MyHexagon).Obstacle == null)
					 {
						
						 Unit available = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(availableTargets[i]);
						 if ((available == null || (available.CharacterClass.IsGoodGuy && !available.CharacterClass.HasDebuff(ResistType.CHARM)))) {
							availableTargets.RemoveAt( i-- );
						}
					}
				}
			}

			//regardless if we can target empty cells. If the targeted cell is flagged as untargettable, lets remove it
			availableTargets.RemoveAll( c => c.ForceUntargettable);
			
			// For enemy targets, the hex beyond the target, continuing in the direction from the
			// caster, must exist and be standable, or the target is dropped.
			if (skill.RequireEmptyCellBehind)
			{
				for ( int i = 0; i < availableTargets.Count; i++ ) {
					Unit targetUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(availableTargets[i]);

					if ( targetUnit != null && targetUnit.CharacterClass.IsGoodGuy == false ) {
						HexDirection hexBehindCell = Hexagon.GetHexDirection(skill.Caster.StageObject.Cell, targetUnit.Cell);
						Cell behindHex = targetUnit.Cell.GetCelInDirection(hexBehindCell);
						if (behindHex == null || behindHex.CanWeStandHere == false)
						{
							availableTargets.RemoveAt( i-- );
						}
					}
				}
			}

		}

		return availableTargets;
	}

	/// <summary>
	/// Uses the first hex returned, which is in random order. The push source is the neighbour
	/// opposite that hex, so a one-cell knockback away from it drives the unit toward the chosen
	/// side hex. IsBeingDisplaced is set even if the source cell turns out to be null.
	/// </summary>
	public void KnockbackCharacterToTheSide(Cell attackerCell, bool onlyHexesAwayFromDestination = false, bool onlyIfNotOccupied = true, bool overrideKnockbackResist = false)
	{
		List<MyHexagon> sideHexes = Hexagon.GetHexToSidesRandomly(attackerCell, this.Cell, onlyIfNotOccupied, onlyHexesAwayFromDestination);
		if (sideHexes.Count > 0)
		{
			IsBeingDisplaced = true;
			Cell pushFromCell = this.Cell.GetCelInDirection(Hexagon.GetHexDirection(sideHexes[0], this.Cell));
			if (pushFromCell != null)
			{
				KnockbackCharacter(pushFromCell, 1, 0, overrideKnockbackResist);
			}
		}
	}

	/// <summary>
	/// Returns true when the character is immune, with no movement at all, or when the knockback
	/// reached a non-standable cell. It returns false while an attack of opportunity is in
	/// progress, or when the full distance was clear.
	/// </summary>
	public bool KnockbackCharacter(Cell attackerCell, int numCellsToKnockback = 1, int additionalStagger = 0, bool overrideKnockbackResist = false)
	{
		if (CharacterClass.AreWeImmune(ResistType.KNOCKBACK) && !overrideKnockbackResist)
		{
			return true;
		}

		if (CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
		{
			return false;
		}

		IsBeingDisplaced = true;
		bool hitObstacle = false;
		Cell currentCell = this.Cell;
		List<Cell> knockbackPath = new List<Cell>();
		for (int i = 0; i < numCellsToKnockback; i++)
		{
			// Each step goes one cell further from the attacker. The blocking cell is added to the
			// path before the loop stops. For example, a knockback of 2 with the second cell
			// blocked yields a two-cell path and returns true.
			Cell cellBehind = currentCell.GetCellBehind(attackerCell, false);
			if (cellBehind != null)
			{
				currentCell = cellBehind;
				knockbackPath.Add(cellBehind);
			}

			if (cellBehind != null && !cellBehind.CanWeStandHere)
			{
				hitObstacle = true;
				break;
			}
		}

		// Staggers for 1 plus the extra amount and passes these four resist types to the casting
		// interrupt. This happens even when no cell behind exists.
		CharacterClass.AddDebuff(new DebuffStaggered(CharacterClass, null, 1 + additionalStagger));
		List<ResistType> interruptResists = new List<ResistType> { ResistType.TAUNT, ResistType.CHARM, ResistType.SLEEP, ResistType.FREEZE };
		CharacterClass.InterruptCasting(interruptResists);

		if (knockbackPath.Count > 0)
		{
			StartCoroutine(_doKnockback(knockbackPath));
		}

		return hitObstacle;
	}

	/// <summary>
	/// Issues each step 0.1 seconds apart. Every step is a stage object gradual move, and Cell and
	/// occupancy are not updated here.
	/// </summary>
	IEnumerator _doKnockback(List<Cell> cells)
	{
		IsBeingDisplaced = true;
		for (int i = 0; i < cells.Count; i++)
		{
			AttemptMoveToNewCell(cells[i], false, 0f);
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Returns false when an attack of opportunity is running or the character is immune to
	/// knockback. Otherwise it returns true only if no step found a valid free cell.
	/// </summary>
	public bool PullCharacter(Cell attackerCell, int numCellsToPull, float delay, int additionalStagger = 0)
	{
		if (CombatEngineTIO.Instance.AttackOfOpportunityInProgress || CharacterClass.AreWeImmune(ResistType.KNOCKBACK))
		{
			return false;
		}

		IsBeingDisplaced = true;
		bool blocked = true;
		Cell currentCell = this.Cell;
		for (int i = 0; i < numCellsToPull; i++)
		{
			// Direction is recomputed from the current cell toward the attacker at every step. The
			// pull advances through taken or invalid cells too, and the unit is moved to the last
			// cell reached.
			Cell nextCell = currentCell.GetCelInDirection(Hexagon.GetHexDirection(currentCell, attackerCell));
			if (nextCell != null && nextCell.ValidHexInCombat && !nextCell.IsTaken)
			{
				blocked = false;
			}

			if (nextCell != null)
			{
				currentCell = nextCell;
			}
		}

		CharacterClass.AddDebuff(new DebuffStaggered(CharacterClass, null, 1 + additionalStagger));
		List<ResistType> interruptResists = new List<ResistType> { ResistType.TAUNT, ResistType.CHARM, ResistType.SLEEP, ResistType.FREEZE };
		CharacterClass.InterruptCasting(interruptResists);

		if (currentCell != null)
		{
			AttemptMoveToNewCell(currentCell, false, delay);
		}

		return blocked;
	}

	/// <summary>
	/// Unit-occupied cells stay in the graph. Cells taken by something other than a unit, cells not
	/// valid in combat, and forced-untargetable cells are excluded. The search runs from this
	/// unit's Cell.
	/// </summary>
	public List<Cell> FindPathIgnoreOtherUnits(List<Cell> cells, Cell destination)
	{
		
		return _pathfinder.FindPath(GetGraphEdgesIgnoreUnits(cells.Where(c => c != null && c.ValidHexInCombat).ToList()), this.Cell , destination); // dictionary with specific connections and their costs
	}

	Dictionary<Cell, Dictionary<Cell, int>> GetGraphEdgesIgnoreUnits(List<Cell> cells)
	{
		var graphEdges = new Dictionary<Cell, Dictionary<Cell, int>>();
		foreach (Cell startingCellToEvaluate in cells)
		{	
			// Grouping: a cell qualifies if it is valid, not forced untargetable, and free or held
			// by a unit. The unit's own cell always qualifies.
			if (startingCellToEvaluate.ValidHexInCombat && (startingCellToEvaluate.ForceUntargettable == false && (startingCellToEvaluate.IsTaken == false || (startingCellToEvaluate.IsTaken && startingCellToEvaluate.Unit != null)))  || (startingCellToEvaluate).Equals(Cell)) {
				graphEdges[startingCellToEvaluate] = new Dictionary<Cell, int>();
				var neighboringCells = startingCellToEvaluate.GetValidCellNeighbours().FindAll(c => c.ValidHexInCombat && c.ForceUntargettable == false && (c.IsTaken == false || (c.IsTaken && c.Unit != null)));
				foreach (var neighbor in neighboringCells) {
					// The edge weight is the cost of entering the neighbour, so a path's cost is
					// the sum of the cells stepped onto.
					graphEdges[startingCellToEvaluate][neighbor] = neighbor.MovementCost;
				}
			}
		}
		return graphEdges;
	}
	
	public List<Cell> FindPath(List<Cell> cells, Cell destination) {
		// Both overloads build the graph the same way and differ only in the start cell, this
		// unit's Cell or the one given.
		return _pathfinder.FindPath(GetGraphEdges(cells), this.Cell , destination); // dictionary with specific connections and their costs
	}
	
	public List<Cell> FindPath(Cell startingCell, List<Cell> cells, Cell destination) {
		return _pathfinder.FindPath(GetGraphEdges(cells), startingCell , destination); // dictionary with specific connections and their costs
	}

	/// <summary>
	/// Only traversable cells, plus the unit's own cell, get outgoing edges, and only to
	/// traversable neighbours. Neighbours come from the grid, not from the cells list, so edges may
	/// point to cells outside that list that have no outgoing edges of their own.
	/// </summary>
	protected virtual Dictionary<Cell, Dictionary<Cell, int>> GetGraphEdges( List<Cell> cells ) {
		var graphEdges = new Dictionary<Cell, Dictionary<Cell, int>>();
		foreach ( var startingCellToEvaluate in cells ) {
			if ( IsCellTraversable( startingCellToEvaluate ) || startingCellToEvaluate.Equals( Cell ) ) {
				graphEdges[startingCellToEvaluate] = new Dictionary<Cell, int>();
				var neighboringCells = startingCellToEvaluate.GetNeighbours().FindAll( IsCellTraversable );
				foreach ( var neighbor in neighboringCells ) {
					graphEdges[startingCellToEvaluate][neighbor] = neighbor.MovementCost;
				}
			}
		}
		return graphEdges;
	}
}
