using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class CellGridStateUnitSelected : CellGridState
{
	private Unit _unit;

	private List<Cell> _pathsInRange;
	
	private List<Cell> _pathsInRangeSprint;

	private List<Cell> _allPathsInRange;

	private List<Cell> _cellsAtStartInRange;

	private bool didWeSprint = false;

	private bool OnlyCanMoveMode = false;

	private BaseUnitStageObject MovementPreviewGhost;
	
	private Cell _unitCell;

	private bool PlanningPath = false;
	private Cell CurrentCellMouseOver;

	private bool HasExited;

	// Movepath doesn't actually show paths, it's more... pip pip pip
	private List<GameObject> MovementPathVisuals = new List<GameObject>();
	
	private List<Cell> AttackableCells = new List<Cell>();
	
	public List<Cell> mCurrentTargetPath = new List<Cell>();
	
	public List<Cell> mPath = new List<Cell>();
	
	private List<Cell> PlannedPath = new List<Cell>();

	/// <summary>
	/// Attack of Opportunity Icons
	/// </summary>
	private List<GameObject> aooIcons = new List<GameObject>();

	public CellGridStateUnitSelected(CellGrid cellGrid, Unit unit, bool canOnlyMove = false) : base(cellGrid)
	{
		_unit = unit;
		_pathsInRange = new List<Cell>();
		_pathsInRangeSprint = new List<Cell>();
		_allPathsInRange = new List<Cell>();
		OnlyCanMoveMode = canOnlyMove;
	}

	public override void OnCellClickedReleased(Cell cell)
	{
		if(CombatEngineTIO.Instance.CellHoverLogicHandledAlready){
			EventManager.Instance.TriggerSpecialMouseSelectedCombatCell(cell);
			return;
		}
		
		if (cell.Selectable)
		{
			if (mPath.Contains(cell) || AttackableCells.Contains(cell))
			{
				// If unit is clicking attack target, trigger the attack
				if (AttackableCells.Contains(cell))
				{
					if (_unit.isMoving)
					{
						return;
					}

					BaseSkill basicAttack = _unit.CharacterClass.GetSkills()[0];

					CombatEngineTIO.Instance.SetQueuedAbility(basicAttack);
					// Update to be waiting for input
					_cellGrid.CellGridState = new CellGridStateWaitingForInput(_cellGrid, _unit);
					// Trigger Combat Target Confirmed
					CombatEngineTIO.Instance.CombatTargetSelected(cell);
					
					FModSounds.Instance.PlayOneShot(FModEvents.MouseClick);

					return;
				}

				// Otherwise run move logic
				if (mPath.Count == 0)
				{
					// An empty mPath means no preview was built yet. Hovering is redone for the
					// cell under the mouse, and the next click acts on it.
					OnCellSelected(CurrentCellMouseOver);
					return;
				}

				if (_unit.isMoving)
				{
					return;
				}

				// If we clicked on the GoodGuy we want to swap with, or a knocked down character, don't allow them to run away
				if (cell.IsTaken && (cell.Unit == null || (cell.Unit.CharacterClass.IsGoodGuy || cell.Unit.CharacterClass.HasDebuff(ResistType.SLEEP)) == false))
				{
					_cellGrid.CellGridState = new CellGridStateWaitingForInput(_cellGrid, _unit);
					TioInputManager.Instance.SetCursor(CursorType.HAND);
					return;
				}

				bool inMoveRange = _pathsInRange.Contains(cell);
				bool inSprintRange = _pathsInRangeSprint.Contains(cell);

				if (!inMoveRange && !inSprintRange)
				{
					// Not allowed to go to this spot as it's already taken
					_cellGrid.CellGridState = new CellGridStateWaitingForInput(_cellGrid, _unit);
				}
				else
				{
					// Patrolling & going into Danger Weapon gives error in console, should not go in the weapon in patrol mode ideally
					if (mPath.Count > 1 && mPath[0].Unit != null && mPath[1].IsTaken)
					{
						return;
					}

					List<Cell> _mPath = mPath;
					// The callback unsubscribes itself, so each move attaches it exactly once.
					_unit.UnitFinishedMoving += FinishedMovingCallback;

					// A target outside walk range means sprinting. A sprint can't be undone and
					// ends the turn in FinishedMovingCallback.
					if (inMoveRange == false)
					{
						didWeSprint = true;
						_unit.CharacterClass.CanUndoMovement = false;
					}
					else
					{
						didWeSprint = false;
					}

					CombatEngineTIO.Instance.DisableAllAbilitiesOnTaskBar();
					cell.PlayClickToMove();
					_unit.Move(cell, _mPath);
				}

				TioInputManager.Instance.SetCursor(CursorType.HAND);
			}
		}
	}

	public void _CheckForAttackableTargets()
	{
		BaseSkill basicAttack = _unit.CharacterClass.GetSkills()[0];
		if (basicAttack == null)
		{
			Debug.LogError("_CheckForAttackableTargets basicAttack = null");
		}

		if (_unitCell == null)
		{
			Debug.LogError("_CheckForAttackableTargets _unitCell = null");
		}

		int range = basicAttack.Range;

		// Gundam special case, they can change their range if they are standing next to an enemy
		if (basicAttack.Range > 1 &&
		    _unit.Cell.GetNeighbourOpponents(false).Count > 0 &&
		    _unit.CharacterClass.CheckForAmuletOfStillness() == false)
		{
			range = 1;
		}

		foreach (var enemy in CombatEngineTIO.Instance.GetEnemies())
		{
			if(enemy.StageObject.Cell != null && enemy.StageObject.Cell.GetDistance(_unitCell) <= range && enemy.IsAlive)
			{
				AttackableCells.Add(enemy.StageObject.Cell);
			}
		}
		
		// For sleeping good guys add them to attackable list too
		var partyData = PartyManager.Instance.GetCurrentAliveParty(false, true);
		foreach (var goodGuy in partyData)
		{
			if(goodGuy.HasDebuff(ResistType.SLEEP) &&
				goodGuy.StageObject.Cell != null && 
				goodGuy.StageObject.Cell.GetDistance(_unitCell) <= range)
			{
				AttackableCells.Add(goodGuy.StageObject.Cell);
			}
		}

		foreach (var obstacle in CombatEngineTIO.Instance.CombatObstacles)
		{
			if (obstacle.Hex != null && obstacle.IsTargettable)
			{
				if (obstacle.Hex.GetDistance(_unitCell) <= range)
				{
					if (obstacle.RequireTargetingBeAdjacent == false || obstacle.Hex.GetDistance(_unitCell) == 1)
					{
						AttackableCells.Add(obstacle.Hex);
						obstacle.Hex.MarkAsAttackable();
					}
				}
			}
		}

		// Check for Line Of Sight
		if (basicAttack.RequiresLineOfSight != LineOfSightType.LOS_NOT_REQUIRED)
		{
			CombatEngineTIO.Instance.CalculateLineOfSight(basicAttack, ref AttackableCells);
		}
		else
		{
			CombatEngineTIO.Instance.ClearLineOfSightObjects();
		}

		// Mark all cells that are attackable
		for (int i = 0; i < AttackableCells.Count; i++)
		{
			AttackableCells[i].MarkAsAttackable();
		}
	}

	private void FinishedMovingCallback(object sender, EventArgs e)
	{
		_unit.UnitFinishedMoving -= FinishedMovingCallback;
		CombatEngineTIO.Instance.MovedCharacter(_unit.CharacterClass);

		// A sprint always ends the turn, unless combat is waiting or the turn has already moved
		// on. Sprinting applies both sprint and move injury damage.
		if (didWeSprint)
		{
			var affectedByInjuryList = InjuriesManager.Instance.HandleLogic(
				new InjuryEffectEnum []{ InjuryEffectEnum.SprintingTakesDamage, InjuryEffectEnum.MovingTakesDamage }, _unit.CharacterClass);
			float damages = 0;

			for (int i = 0; i < affectedByInjuryList.Count; i++)
			{
				damages += affectedByInjuryList[i].InjuryEffect.Amount;
			}

			if (damages > 0)
			{
				_unit.CharacterClass.TakeDamage(null, null, ResistType.CRUSHING, damages, null, false, false, true);
			}

			if (!CombatEngineTIO.Instance.IsCombatWaiting && _unit.CharacterClass == CombatEngineTIO.Instance.GetCurrentCharactersTurn())
			{
				CombatEngineTIO.Instance.GoToNextTurn(_unit.CharacterClass);
			}
		}
		else
		{
			var affectedByInjuryList = InjuriesManager.Instance.HandleLogic(
				new InjuryEffectEnum []{ InjuryEffectEnum.MovingTakesDamage, InjuryEffectEnum.MovingEndsTurn }, _unit.CharacterClass);
			float damages = 0;
			bool moverEndsTurn = false;

			for (int i = 0; i < affectedByInjuryList.Count; i++)
			{
				if (affectedByInjuryList[i].InjuryEffect.TypeEnum == InjuryEffectEnum.MovingEndsTurn)
				{
					moverEndsTurn = true;
				}
				else
				{
					damages += affectedByInjuryList[i].InjuryEffect.Amount;
				}
			}

			if (damages > 0)
			{
				_unit.CharacterClass.TakeDamage(null, null, ResistType.CRUSHING, damages, null, false, false, true);
			}

			// A walk ends the turn only through the MovingEndsTurn injury or EndCurrentTurnAsap.
			// Otherwise a fresh selected state is entered so the remaining points can be used.
			if (moverEndsTurn || _unit.CharacterClass.EndCurrentTurnAsap)
			{
				CombatEngineTIO.Instance.GoToNextTurn(_unit.CharacterClass);
			}
			else if (!_unit.CharacterClass.IsKnockedDown && _unit.CharacterClass.IsAlive && !_unit.EndTurnPrematurely)
			{
				var bar = GameObject.Find("Canvas/CombatUI/Skillbar").GetComponent<SkillbarUI>();
				bar.SetCurrentlySelectedCharacter(_unit.CharacterClass);
				_cellGrid.CellGridState = new CellGridStateUnitSelected(_cellGrid, _unit);
			}
		}
	}

	public override void OnUnitClicked(Unit unit){}

	public override void OnCellDeselected(Cell cell)
	{
		CombatEngineTIO.Instance.ClearLineOfSightObjects();
		DestroyMovementPathVisuals();
		foreach (var enemy in CombatEngineTIO.Instance.GetEnemies())
		{
			enemy.UpdateDamagePreview();
		}

		if (CombatEngineTIO.Instance.CellHoverLogicHandledAlready)
		{
			return;
		}
		
		// With MovingEndsTurn, walk-range cells are painted as sprint cells, since any move ends
		// the turn.
		var movingEndsTurn = InjuriesManager.Instance.HandleLogic(
			new InjuryEffectEnum []{ InjuryEffectEnum.MovingEndsTurn }, _unit.CharacterClass).Find(
			d => d.InjuryEffect.TypeEnum == InjuryEffectEnum.MovingEndsTurn) != null;
		
		if (!_unit.isMoving)
		{
			mPath = new List<Cell>();
			
			foreach (var reachableCell in _pathsInRange)
			{
				if (movingEndsTurn)
				{
					reachableCell.MarkAsReachableWithSprint();
				}
				else
				{
					reachableCell.MarkAsReachable();
				}
			}
			
			foreach (var reachableCell in _pathsInRangeSprint)
			{
				reachableCell.MarkAsReachableWithSprint();
			}

			foreach (var pathCell in mCurrentTargetPath.Where(pathCell => pathCell.IsTaken))
			{
				pathCell.MarkAsObstructed();
			}
			
			if (AttackableCells.Contains(cell))
			{
				cell.MarkAsAttackable();
			}
			
			TioInputManager.Instance.SetCursor(CursorType.HAND);
		}

		if (MovementPreviewGhost != null)
		{
			MovementPreviewGhost.gameObject.SetActive(false);
		}
	}

	public override void OnCellSelected(Cell cell)
	{
		CurrentCellMouseOver = cell;

		if (cell == _unitCell)
		{
			PlannedPath = new List<Cell>();
		}
		
		if (CombatEngineTIO.Instance.CellHoverLogicHandledAlready)
		{
			return;
		}

		if (AttackableCells.Contains(cell))
		{
			cell.MarkAsAttackableTarget();
			TioInputManager.Instance.SetCursor(CursorType.ATTACK);

			BaseSkill basicAttack = _unit.CharacterClass.GetSkills()[0];
			basicAttack.ShowDamagePreview(cell);
			
			if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy == false)
			{
				CombatEngineTIO.Instance.UpdateTargetDetailsUI(_unit.CharacterClass,
					new List<BaseClass>{cell.Unit.CharacterClass}, basicAttack);
			}
		}

		if (!_unit.isMoving && SystemsManager.Instance.StateManager.CurrentGameState == GameState.Combat)
		{
			DestroyAooIcons();

			mCurrentTargetPath = new List<Cell>();
			List<Cell> aooLocations = new List<Cell>();
			List<Cell> path = new List<Cell>();

			// Cells outside the range recorded at state entry get no preview. This stops planned
			// paths from reaching past the starting reach.
			if (!_cellsAtStartInRange.Contains(cell))
			{
				return;
			}

			if (PlanningPath)
			{
				// First check if the Cell is in the Planned Path
				for (int i = PlannedPath.Count - 1; i >= 0; i--)
				{
					if (PlannedPath[i] == cell)
					{
						// Path entries run from the newest cell at index 0 back to the first step,
						// so removing 0..i trims the hovered cell and everything planned after it.
						// Hovering back over a cell in the plan rewinds it to that point.
						PlannedPath.RemoveRange(0, i + 1);
						break;
					}
				}
				
				// If Clicked cell was not in path, we want to add it to the front, if it's adjacent to current Path start
				if (PlannedPath.Count < (_unit.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.SPRINT).CalculatedValue + _unit.CharacterClass.MovementPoints))
				{
					bool canAddToFront = PlannedPath.Count == 0;
					// If it's not adjacent, check if it's adjacent for ANY point in the Path
					for (int i = 0; i < PlannedPath.Count; i++)
					{
						if (PlannedPath[i].GetNeighbours().Contains(cell))
						{
							canAddToFront = true;
							break;
						}
					}

					// Add it to the front
					if (canAddToFront)
					{
						PlannedPath.Insert(0, cell);
					}
				}
				
				path = new List<Cell>(PlannedPath);

				int sprintPoints = Utility.RoundToInt(_unit.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.SPRINT).CalculatedValue);
				int movePoints = _unit.CharacterClass.MovementPoints;

				// Remove move points from the path
				movePoints -= path.Count;
				
				// If move points are zero then we take the remaning from sprint and set the move points to 0
				if (movePoints < 0)
				{
					sprintPoints += movePoints;
					movePoints = 0;
				}
				
				_UpdatePathsInRange(cell, sprintPoints, movePoints, true);
			}
			else
			{
				// Get Path
				path = _unit.FindPath(_cellGrid.Cells, cell);
			}

			List<Cell> detourPath = new List<Cell>();

			// Show the path where someone who just starts moving will have to avoid the Attacks of Opportunity
			if (path.Count > 0)
			{
				// Check for Attack of Opportunity
				if (_unit.CharacterClass.CanBeHitWithAttackOfOpportunity)
				{
					aooLocations = CheckForAttackOfOpportunity(path,
						CombatEngineTIO.Instance.GetEnemies());

					// Is there a situation when we can walk without getting hit by AoO...
					if (aooLocations.Count > 0 && PlanningPath == false)
					{
						// Disable the AoO tiles
						for (int i = 0; i < aooLocations.Count; i++)
						{
							// These cells are marked invalid only for the next FindPath call, so
							// the finder looks for a route around them.
							aooLocations[i].ValidHexInCombat = false;
						}
                       
						// See if the Pathfinding will find something new      
						detourPath = _unit.FindPath(_cellGrid.Cells, cell);

                       
						// Re-add all the tiles with AoO's because otherwise it could accidentally not have them for other paths...
						for (int i = 0; i < aooLocations.Count; i++)
						{
							// The flags must be restored straight away, because ValidHexInCombat
							// is shared grid state. Otherwise later searches would also avoid
							// these cells.
							aooLocations[i].ValidHexInCombat = true;
						}
                       
						// Keep track of how many AoO's we would get with the longer path, if it's longer
						if (path.Count == detourPath.Count)
						{
							List<Cell> detourAooLocations = CheckForAttackOfOpportunity(detourPath, CombatEngineTIO.Instance.GetEnemies());
                       
							if (detourAooLocations.Count < aooLocations.Count)
							{
								path = detourPath;
								aooLocations = detourAooLocations;
							}
						}
					}

					if (path.Count > 0 && !PlanningPath)
					{
						// Try to get rid of all hexes we should avoid
						IList<Cell> cellsToAvoid = CombatEngineTIO.Instance.CellGrid.CellsToAvoid;
						// Cells in CellsToAvoid and the AoO cells are turned off together for a
						// single search, then restored in the same way as above.
						if (cellsToAvoid.Count > 0)
						{
							foreach (var avoidedCell in cellsToAvoid)
							{
								avoidedCell.ValidHexInCombat = false;
							}

							// Disable the AoO tiles
							for (int i = 0; i < aooLocations.Count; i++)
							{
								aooLocations[i].ValidHexInCombat = false;
							}

							// See if the Pathfinding will find something new      
							detourPath = _unit.FindPath(_cellGrid.Cells, cell);
							
							// Re-add all the tiles with AoO's and the hexes to avoid so other paths still have them
							for (int i = 0; i < aooLocations.Count; i++)
							{
								aooLocations[i].ValidHexInCombat = true;
							}
							
							foreach (var avoidedCell in cellsToAvoid)
							{
								avoidedCell.ValidHexInCombat = true;
							}
							
							// Sometimes there is no path because of how we disable those cells... so we get the max distance we could sprint and see if it's within that
							int max = (_pathsInRange.Contains(cell)) ? _unit.CharacterClass.MovementPoints :
								Utility.RoundToInt(_unit.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.SPRINT).CalculatedValue) +
								Utility.RoundToInt(_unit.CharacterClass.MovementPoints);

							if(detourPath.Count > 0 && detourPath.Count <= max)
							{
								// Check if that path has any AoO's
								List<Cell> detourAooLocations = CheckForAttackOfOpportunity(detourPath, CombatEngineTIO.Instance.GetEnemies());
								// Here a route with an equal number of AoO cells is also accepted,
								// so cells to avoid win a tie.
								if (detourAooLocations.Count <= aooLocations.Count)
								{
									path = detourPath;
									aooLocations = detourAooLocations;
								}
							}
						}
					}

					// Change Cursor Depending on if we are drawing a path
					if (PlanningPath)
					{
						TioInputManager.Instance.SetCursor(CursorType.DRAW_PATH);
					}
					else
					{
						TioInputManager.Instance.SetCursor(CursorType.MOVE);
					}
				}
			}

			// Show movement arrows
			if (path.Count > 0)
			{
				var movingEndsTurn = InjuriesManager.Instance.HandleLogic(
					new InjuryEffectEnum []{ InjuryEffectEnum.MovingEndsTurn }, _unit.CharacterClass).Find(
					d => d.InjuryEffect.TypeEnum == InjuryEffectEnum.MovingEndsTurn) != null;
			
				if (_pathsInRange.Contains(path[0]) && !movingEndsTurn)
				{
					path[0].MarkMoveTarget();
				}
				else
				{
					path[0].MarkAsSprintTarget();
				}

				CellGrid grid = CombatEngineTIO.Instance.CellGrid;

				for (int i = path.Count - 1; i >= 0; --i)
				{
					Cell currentCell = path[i];
					// The path is stored destination first, so the walk backwards from the end
					// starts at the unit's own cell. Each arrow is drawn on the cell it leaves.
					Cell previousCell = i == path.Count - 1 ? _unitCell : path[i + 1];
					HexDirection direction = Hexagon.GetHexDirection(previousCell, currentCell);

					GameObject pathObject =
						UnityEngine.Object.Instantiate(grid.MovePathPrefab, Vector3.zero, Quaternion.identity);

					pathObject.transform.SetParent(grid.transform.parent);
					pathObject.transform.position = previousCell.transform.position;

					for (int j = 0; j < pathObject.transform.childCount; ++j)
					{
						// The children of the arrow prefab are indexed by HexDirection. Only the
						// child for this step's direction stays active.
						pathObject.transform.GetChild(j).gameObject.SetActive(j == (int) direction);
					}

					GameObject pathDotObject = UnityEngine.Object.Instantiate(grid.MovePathDotPrefab, Vector3.zero, Quaternion.identity);

					pathDotObject.transform.SetParent(grid.transform.parent);
					pathDotObject.transform.position = previousCell.transform.position;
					
					MovementPathVisuals.Add(pathDotObject);
					MovementPathVisuals.Add(pathObject);
				}

				GameObject finalDotObject =
					UnityEngine.Object.Instantiate(grid.MovePathDotPrefab, Vector3.zero, Quaternion.identity);

				finalDotObject.transform.SetParent(grid.transform.parent);
				finalDotObject.transform.position = path[0].transform.position;
					
				MovementPathVisuals.Add(finalDotObject);

				if (MovementPreviewGhost != null && cell.Unit == null)
				{
					MovementPreviewGhost.gameObject.SetActive(true);
					MovementPreviewGhost.CharacterSprite.color = new Color(
						MovementPreviewGhost.CharacterSprite.color.r, 
						MovementPreviewGhost.CharacterSprite.color.g, 
						MovementPreviewGhost.CharacterSprite.color.b, 0.5f);
					
					MovementPreviewGhost.transform.position = path[0].transform.position;
					MovementPreviewGhost.SetFacing(MovementPreviewGhost.transform.position.x > this._unit.transform.position.x);
				}

				// If we are a goodguy and we are hovering over a GoodGuy, we have to do a SWAP!
				if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy)
				{
					// Check the 2nd Cell in path because the first cell in the paths is the mouse over cell which has a GoodGuy
					Cell nextInPath = path.Count > 1 ? path[1] : _unit.Cell;

					// If their are 2 GoodGuys, or the GoodGuy, can't be swapped we mark as invalid.
					if ((nextInPath.Unit != null && nextInPath.Unit != _unit) ||
					    (cell.Unit.CharacterClass.CanBeSwappedOutOfPosition == false && cell.Unit.CharacterClass.IsKnockedDown == false))
					{
						// Mark cursor as Invalid
						TioInputManager.Instance.SetCursor(CursorType.SWAP_INVALID);
						aooLocations = new List<Cell>();
						path = new List<Cell>();
					}
					else if
						(cell.Unit.CharacterClass.IsKnockedDown) // Else if the GoodGuy is KnockedDown then show a move cursor
					{
						// Mark cursor
						TioInputManager.Instance.SetCursor(CursorType.PICKUP);
					}
					else
					{
						// Otherwise we can do a swap
						aooLocations.Remove(nextInPath);
						// Mark cursor
						TioInputManager.Instance.SetCursor(CursorType.SWAP);
						
						CombatEngineTIO.Instance.CellGrid.ShowPushPullArrow(cell, nextInPath, cell, false);
					}
				}
			}

			// Show an icon to indicated an Attack of Opportunity (AoO)
			for (int i = 0; i < aooLocations.Count; i++)
			{
				GameObject aoo = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/HexPrefabs/AttackofOpportunity.prefab"),
					Vector3.zero, Quaternion.identity);
				aoo.transform.SetParent(aooLocations[i].transform, false);
					
				aooIcons.Add(aoo);
			}

			// We should warn about Friendly Fire from the Aoo, if there are any
			if (aooLocations.Count > 0)
			{
				_unit.CharacterClass.StageObject.ShowFriendlyFireWarning();
			}

			mPath = path;

			// mCurrentTargetPath collects path cells outside walk range and outside sprint range.
			// A cell that lies in neither list is added twice.
			foreach (var path1 in path.Except(_pathsInRange))
			{
				mCurrentTargetPath.Add(path1);
			}

			foreach (var path1 in path.Except(_pathsInRangeSprint))
			{
				mCurrentTargetPath.Add(path1);
			}
		}
	}

	private void DestroyMovementPathVisuals()
	{
		while (MovementPathVisuals.Count > 0)
		{
			UnityEngine.Object.Destroy(MovementPathVisuals[0]);
			MovementPathVisuals.RemoveAt(0);
		}

		MovementPathVisuals = new List<GameObject>();
	}

	/// <summary>
	/// Returns if it moving would result in an Attack of Opportunity or not.
	/// Note: Won't trigger an attack if the unit is starting within an attack hex though.
	/// </summary>
	private List<Cell> CheckForAttackOfOpportunity(List<Cell> path, IList<BaseEnemy> enemyUnits)
	{
		List<Cell> aooLocations = new List<Cell>();
		List<BaseClass> attackOfOpp = new List<BaseClass>();

		path = new List<Cell>(path);
		// The incoming path runs destination first. It is reversed so the steps are checked in
		// walking order.
		path.Reverse();

		Cell lastNeighborWithOpponents = null;

		// Check the starting neighbor
		List<Cell> neighbors = _unit.Cell.GetNeighbours();
		// The enemies next to the start cell form the first set. Leaving one of them scores an AoO
		// at the start cell.
		for (int j = 0; j < neighbors.Count; j++)
		{
			for (int i = 0; i < enemyUnits.Count; i++)
			{
				if (enemyUnits[i].CanAttack && enemyUnits[i].CanDoAttackOfOpportunity
						&& enemyUnits[i].StageObject.CharacterUnit.Cell == neighbors[j])
				{
					lastNeighborWithOpponents = _unit.Cell;
					attackOfOpp.Add(enemyUnits[i]);
					break;
				}
			}
		}

		for (int z = 0; z < path.Count; z++)
		{
			Cell neighbor = path[z];

			// The last walked cell is the destination. If it holds an ally, the swap target, the
			// walk stops before checking it.
			if (z == path.Count - 1 && neighbor.Unit != null && neighbor.Unit.CharacterClass.IsGoodGuy)
			{
				// We want to ignore AoO if we're going to the awaiting GoodGuy
				break;
			}
			
			List<BaseClass> currentNeighborWithOpponents = new List<BaseClass>();

			neighbors = neighbor.GetNeighbours();
			for (int j = 0; j < neighbors.Count; j++)
			{
				for (int i = 0; i < enemyUnits.Count; i++)
				{
					if (enemyUnits[i].CanAttack && enemyUnits[i].CanDoAttackOfOpportunity
							&& enemyUnits[i].StageObject.CharacterUnit.Cell == neighbors[j])
					{
						currentNeighborWithOpponents.Add(enemyUnits[i]);
						break;
					}
				}
			}
				
			// An enemy standing on the path cell itself doesn't count
			if (neighbor.Unit != null && !neighbor.Unit.CharacterClass.IsGoodGuy)
			{
				attackOfOpp.Remove(neighbor.Unit.CharacterClass);
				currentNeighborWithOpponents.Remove(neighbor.Unit.CharacterClass);
			}

			for (int i = 0; i < attackOfOpp.Count; i++)
			{
				// If the current neighbor is present only in the last set, then we triggered AoO
				if (currentNeighborWithOpponents.Contains(attackOfOpp[i]) == false)
				{
					aooLocations.Add(lastNeighborWithOpponents);
				}
			}

			lastNeighborWithOpponents = neighbor;
			attackOfOpp = currentNeighborWithOpponents;
		}

		return aooLocations;
	}

	public void StartPlanningPath()
	{
		PlanningPath = true;
		// This shares the current preview list instead of copying it, so later edits change both.
		PlannedPath = mPath;
	}
  
	public void EndPlanningPath()
  	{
		PlanningPath = false;
		PlannedPath = new List<Cell>();

		DestroyMovementPathVisuals();
		mPath = new List<Cell>();
		
		try
		{
			// Walk and sprint ranges are rebuilt from the unit's cell with full points. A failure
			// is logged so the hover refresh below still runs.
			_UpdatePathsInRange(_unitCell, Utility.RoundToInt(_unit.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.SPRINT).CalculatedValue), _unit.CharacterClass.MovementPoints);  
		}
		catch (Exception e)
		{
			// path cost exceeds destination...
			Debug.LogError(e);
		}
		
		// Refresh the mouse over
		OnCellSelected(CurrentCellMouseOver);
	}
	
	public void DestroyAooIcons()
	{
		_unit.CharacterClass.StageObject.ShowingFriendlyFireWarning = false;
		for (int i = 0; i < aooIcons.Count; i++)
		{
			UnityEngine.Object.Destroy(aooIcons[i]);
		}
		aooIcons = new List<GameObject>();
	}

	public override void OnStateEnter()
	{
		base.OnStateEnter();
		DestroyMovementPathVisuals();
		CombatEngineTIO.Instance.TurnOrderUI.DestroyChannelPreview();
		
		if (MovementPreviewGhost != null)
		{
			UnityEngine.Object.Destroy(MovementPreviewGhost.gameObject);
		}

		setupLogic();
	}

	private void setupLogic()
	{
		CombatEngineTIO.Instance.SkillBarUiObject.UpdateInfoBar(InfoBarDetailEnum.None);

		if (MovementPreviewGhost == null)
		{
			MovementPreviewGhost = UnityEngine.Object.Instantiate(
					Loader.Instance.LoadAsset(_unit.CharacterClass.ResourceObject, BundleEnum.CharacterClasses) as GameObject,
					Vector3.zero, Quaternion.identity).
				GetComponent<BaseUnitStageObject>();

			MovementPreviewGhost.transform.SetParent(GameObject.FindGameObjectWithTag("DungeonFloor").transform);
			
			// This preview one is not selectable
			MovementPreviewGhost.AllowOffscreenPointer = false;
			MovementPreviewGhost.SetCharacterClassObject(_unit.CharacterClass);
			MovementPreviewGhost.SetStageObject(MovementPreviewGhost.gameObject);

			MovementPreviewGhost.GetAnimator().enabled = false;

			if (_unit.CharacterClass.HasAlternativePalettes)
			{
				MovementPreviewGhost.PaletteSwapper?.UpdatePalette(_unit.CharacterClass.CurrentSkinPaletteIndex,
					_unit.CharacterClass.CurrentOutfitPaletteIndex, _unit.CharacterClass.CurrentHairPaletteIndex);
			}
			
			MovementPreviewGhost.CharacterSprite.color = new Color(
				MovementPreviewGhost.CharacterSprite.color.r, 
				MovementPreviewGhost.CharacterSprite.color.g, 
				MovementPreviewGhost.CharacterSprite.color.b, 0.5f);

			MovementPreviewGhost.DisableCollision();

			MovementPreviewGhost.gameObject.SetActive(false);
		}

		_unit.OnUnitSelected();
		_unitCell = _unit.Cell;
		_unitCell.MarkAsCurrentTurn(_unit.CharacterClass.IsGoodGuy, true);
		
		_UpdatePathsInRange(_unitCell, 
			Utility.RoundToInt(_unit.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.SPRINT).CalculatedValue), 
			_unit.CharacterClass.MovementPoints);

		if (OnlyCanMoveMode == false)
		{
			_CheckForAttackableTargets();
		}

		DestroyAooIcons();
		
		var skillsList = CombatEngineTIO.Instance.GetCurrentCharactersTurn().GetSkills();
		CombatEngineTIO.Instance.SkillBarUiObject.ShowSelection(skillsList.FirstOrDefault(s => s is MoveSkill));
		
		// Monitor if we add any cells we didn't have at the start, this would mean you can run out of attack ranges
		_cellsAtStartInRange = new List<Cell>(_allPathsInRange);
		SystemsManager.Instance.StartChildCoroutine(RecheckCellsForMouseOver());

		if (HasExited && MovementPreviewGhost != null)
		{
			UnityEngine.Object.Destroy(MovementPreviewGhost.gameObject);
		}
		
		OnStateEnterPost();
	}

	private void _UpdatePathsInRange(Cell startingCell, int sprintPoints, int movePoints, bool isPlanningPath = false)
	{
		var affectedByInjuryList = InjuriesManager.Instance.HandleLogic(
			new InjuryEffectEnum []{ InjuryEffectEnum.UnableToSprint, InjuryEffectEnum.DisableMovementChance,
				InjuryEffectEnum.MovingEndsTurn }, _unit.CharacterClass);

		bool movementEndsTurn = false;
		
		foreach (var injury in affectedByInjuryList)
		{
			switch (injury.InjuryEffect.TypeEnum)
			{
				case InjuryEffectEnum.DisableMovementChance:
					if (_unit.CharacterClass.DoInjuryMovementChecks)
					{
						// Random.Range(0,100) gives 0..99, and <= is used. An Amount of 0.25
						// blocks on rolls 0..25, 26 of 100. The roll is made only once per
						// DoInjuryMovementChecks, and only while the move can still be undone.
						if (_unit.CharacterClass.CanUndoMovement &&
						    UnityEngine.Random.Range(0, 100) <=
						    Mathf.RoundToInt(injury.InjuryEffect.Amount * 100))
						{
							_unit.CharacterClass.AddStatusText("Unable to move from injury");
							movePoints = 0;
							sprintPoints = 0;
							_unit.CharacterClass.CanUndoMovement = false;
						}
						
						_unit.CharacterClass.DoInjuryMovementChecks = false;
					}
					break;
				case InjuryEffectEnum.MovingEndsTurn:
					movementEndsTurn = true;
					break;
			}
		}

		// Restrained check
		if (_unit.CanStillMove == false)
		{
			sprintPoints = 0;
			movePoints = 0;
		}
		
		var activateWalkLayer = true;
		var activateSprintLayer = true;

		if (isPlanningPath)
		{
			activateSprintLayer = false;
			// While planning, the sprint layer is hidden, and the walk layer too while walk points
			// remain.
			if (_unit.CharacterClass.MovementPoints - PlannedPath.Count >= 0)
			{
				activateWalkLayer = false;
			}
		}
		
		if (OnlyCanMoveMode == false)
		{
			_pathsInRange = _unit.GetAvailableDestinationsFromCell(startingCell, _cellGrid.Cells, movePoints, activateWalkLayer);
		}

		// A restrained unit with no walkable cells may still step onto an adjacent knocked-down
		// opponent.
		if (_unit.CharacterClass.HasDebuff(ResistType.RESTRAIN) && _pathsInRange.Count == 0)
		{
			// Only allow the character to walk to knocked down characters
			foreach (var neighbour in _unit.Cell.GetNeighbourOpponents(true))
			{
				if (neighbour.CharacterClass.IsKnockedDown)
				{
					_pathsInRange.Add(neighbour.Cell);
				}
			}
		}

		_pathsInRangeSprint = _unit.GetAvailableDestinationsFromCell(startingCell, _cellGrid.Cells, 
			movePoints + sprintPoints, activateSprintLayer);

		var notInAnyPath = _cellGrid.Cells.Except(_pathsInRange);
		// Sprint cells exclude walk cells, so the two lists never overlap.
		_pathsInRangeSprint = _pathsInRangeSprint.Except(_pathsInRange).ToList();

		_allPathsInRange = new List<Cell>();
		_allPathsInRange.AddRange(_pathsInRange);
		_allPathsInRange.AddRange(_pathsInRangeSprint);

		foreach (var path in notInAnyPath)
		{
			// Check if the Cell is Taken, only these need to be marked
			if (path.IsTaken)
			{
				// Unless it's the cell we are at we should mark it as obstructed.
				if(path != _unitCell)
					path.MarkAsObstructed();
			}
			else
			{
				path.MarkAsOutOfRange();
			}
		}
		
		foreach (var path in _pathsInRange)
		{
			if (movementEndsTurn)
			{
				path.MarkAsReachableWithSprint(true);
			}
			else
			{
				path.MarkAsReachable(true);
			}		
		}
		
		foreach (var path in _pathsInRangeSprint)
		{
			path.MarkAsReachableWithSprint(true);
		}
	}
	
	private IEnumerator RecheckCellsForMouseOver()
	{
		// HexCells with colliders turned off
		foreach (var path in _pathsInRange)
		{
			path.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
		}
		
		foreach (var path in _pathsInRangeSprint)
		{
			path.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
		}

		// Colliders are off for one frame and then back on. This lets hover be detected again on
		// cells already under the cursor.
		yield return null;
		
		// HexCells with colliders turned back on, so they are now mouse over aware
		foreach (var path in _pathsInRange)
		{
			path.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
		}
            
		foreach (var path in _pathsInRangeSprint)
		{
			path.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
		}
	}

	public override void OnStateExit()
	{
		foreach (var enemy in CombatEngineTIO.Instance.GetEnemies())
		{
			enemy.UpdateDamagePreview();
		}
		
		PlanningPath = false;
		PlannedPath = new List<Cell>();
		
		HasExited = true;

		if (MovementPreviewGhost != null)
		{
			UnityEngine.Object.Destroy(MovementPreviewGhost.gameObject);
		}

		if (CombatEngineTIO.Instance.QueuedAbility == null)
		{
			CombatEngineTIO.Instance.ClearLineOfSightObjects(false);
		}
		
		DestroyMovementPathVisuals();
		DestroyAooIcons();
		_unit.OnUnitDeselected();
		
		// Unmark previously highlighted cells
		try
		{
			// Errors while clearing marks are swallowed so that the cursor and skill bar reset
			// below still runs.
			foreach (var hexCell in _cellGrid.Cells)
			{
				hexCell.UnMark();
			}
		}
		catch (Exception)
		{
			// ignored
		}
		
		TioInputManager.Instance.SetCursor(CursorType.HAND);
		
		CombatEngineTIO.Instance.SkillBarUiObject.HideSelection();
	}

	public override void RefreshCellStates()
	{
		setupLogic();
	}
}
