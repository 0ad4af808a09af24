using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CellGrid : MonoBehaviour
{
	public static int WIDTH_OF_CELL = 134;
	public static int HEIGHT_OF_CELL = 75;
	private List<Cell> CellsToTryAndAvoid = new List<Cell>();


	[SerializeField]
	public GameObject PushPullArrowRightPrefab;

	[SerializeField]
	public GameObject PushPullArrowUpRightPrefab;

	[SerializeField]
	public GameObject PushPullArrowDownRightPrefab;

	[SerializeField]
	public GameObject MovePathPrefab;

	[SerializeField]
	public GameObject MovePathDotPrefab;

	[SerializeField]
	public Transform Floor;

	public Cell CurrentCellHighlighted;

	private CellGridState _cellGridState;

	public Transform PlayersParent;

	public bool IsSettingUpGrid;

	public bool IsCellGridSetup;

	public bool HasFinishedDeployment;

	public List<Cell> ExitCombatCells = new List<Cell>();

	public List<Cell> DeploymentCellsLeft = new List<Cell>();

	public List<Cell> DeploymentCellsRight = new List<Cell>();

	private List<MyHexagon> CellsToClearOfVisuals = new List<MyHexagon>();

	public bool AnimateWalkingToCells = true;

	public static float FarLeftX { get; private set; }

	public static float FarRightX { get; private set; }

	public static float TopY { get; private set; }

	public static float BottomY { get; private set; }

	public event EventHandler GameStarted;

	public event EventHandler GameEnded;

	public event EventHandler TurnEnded;

	public void AddCellToAvoid(Cell cell)
	{
		if (cell != null)
		{
			CellsToTryAndAvoid.Add(cell);
		}
	}

	public void RemoveCellToAvoid(Cell cell)
	{
		if (cell != null)
		{
			CellsToTryAndAvoid.Remove(cell);
		}
	}

	public List<Cell> GetCellsBetween(Cell c1, Cell c2)
	{
		List<Cell> list = new List<Cell>();
		Cell cell = c1;
		// This steps one neighbour at a time from c1 towards c2. It picks the axis with the larger
		// screen offset, so it follows screen position, not hex coordinates. The result leaves out
		// both c1 and c2. It stops early if a step leaves the grid, so the list can end before c2.
		while (cell.GetDistance(c2) > 1)
		{
			float num = Mathf.Abs(c2.transform.position.x - cell.transform.position.x);
			float num2 = Mathf.Abs(c2.transform.position.y - cell.transform.position.y);
			if (num > num2)
			{
				if (c2.transform.position.x > cell.transform.position.x)
				{
					cell = cell.GetCelInDirection(HexDirection.RIGHT);
				}
				else
				{
					cell = cell.GetCelInDirection(HexDirection.LEFT);
				}
			}
			else if (c2.transform.position.y > cell.transform.position.y)
			{
				if (c2.transform.position.x > cell.transform.position.x)
				{
					cell = cell.GetCelInDirection(HexDirection.UP_RIGHT);
				}
				else
				{
					cell = cell.GetCelInDirection(HexDirection.UP_LEFT);
				}
			}
			else if (c2.transform.position.x > cell.transform.position.x)
			{
				cell = cell.GetCelInDirection(HexDirection.DOWN_RIGHT);
			}
			else
			{
				cell = cell.GetCelInDirection(HexDirection.DOWN_LEFT);
			}
			if (!(cell == null))
			{
				list.Add(cell);
				continue;
			}
			break;
		}
		return list;
	}

	public void ShowPushPullArrow(Cell c1, Cell c2, Cell parent, bool showCollisionsWarning = true)
	{
		HexDirection hexDirection = Hexagon.GetHexDirection(c1, c2);
		GameObject gameObject = null;
		switch (hexDirection)
		{
			case HexDirection.RIGHT:
				gameObject = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowRightPrefab, Vector3.zero, Quaternion.identity);
				gameObject.transform.SetParent(parent.transform, false);
				gameObject.transform.localPosition = new Vector3(64f, 0f, -10f);
				break;
			case HexDirection.DOWN_RIGHT:
				gameObject = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowDownRightPrefab, Vector3.zero, Quaternion.identity);
				gameObject.transform.SetParent(parent.transform, false);
				gameObject.transform.localPosition = new Vector3(35f, -35f, -10f);
				break;
			case HexDirection.DOWN_LEFT:
				gameObject = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowDownRightPrefab, Vector3.zero, Quaternion.identity);
				gameObject.transform.SetParent(parent.transform, false);
				// The down-right prefab is mirrored on X to draw down-left. The same is done for
				// left and up-left.
				gameObject.transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
				gameObject.transform.localPosition = new Vector3(-35f, -35f, -10f);
				break;
			case HexDirection.LEFT:
				gameObject = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowRightPrefab, Vector3.zero, Quaternion.identity);
				gameObject.transform.SetParent(parent.transform, false);
				gameObject.transform.localPosition = new Vector3(-64f, 0f, -10f);
				gameObject.transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
				break;
			case HexDirection.UP_LEFT:
				gameObject = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowUpRightPrefab, Vector3.zero, Quaternion.identity);
				gameObject.transform.SetParent(parent.transform, false);
				gameObject.transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
				gameObject.transform.localPosition = new Vector3(-35f, 18f, -10f);
				break;
			case HexDirection.UP_RIGHT:
				gameObject = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowUpRightPrefab, Vector3.zero, Quaternion.identity);
				gameObject.transform.SetParent(parent.transform, false);
				gameObject.transform.localPosition = new Vector3(35f, 35f, -10f);
				break;
		}
		Cell celInDirection = c2.GetCelInDirection(hexDirection);
		// The collision warning child stays visible only when warnings are on and the cell beyond
		// c2 in the push direction blocks the move. That means it is missing, inactive, or taken
		// by a unit that is not a good guy or has no unit.
		if (!showCollisionsWarning || (!(celInDirection == null) && celInDirection.gameObject.activeInHierarchy && (!celInDirection.IsTaken || (celInDirection.Unit != null && celInDirection.Unit.CharacterClass.IsGoodGuy))))
		{
			gameObject.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
		}
		// Arrows are kept on the combat engine, so it owns them and is in charge of clearing them.
		CombatEngineTIO.Instance.PushPullObjects.Add(gameObject);
	}

	public IList<Cell> CellsToAvoid
	{
		get
		{
			return CellsToTryAndAvoid;
		}
	}

	public CellGridState CellGridState
	{
		get
		{
			return _cellGridState;
		}
		set
		{
			// The old state gets OnStateExit before the new state gets OnStateEnter. Setting null
			// throws at OnStateEnter.
			if (_cellGridState != null)
			{
				_cellGridState.OnStateExit();
			}
			_cellGridState = value;
			_cellGridState.OnStateEnter();
		}
	}

	public int NumberOfPlayers { get; private set; }

	public Unit GetUnitOfCell(Cell cell)
	{
		if (cell != null)
		{
			return cell.Unit;
		}
		return null;
	}

	public static bool IsAttackableCell(Cell c)
	{
		return IsAttackableCell(c, false);
	}

	public static bool IsValidEmptyCell(Cell c)
	{
		if (c == null || !c.CanWeStandHere)
		{
			return false;
		}
		return !c.IsTaken;
	}

	/// <summary>
	/// A cell can be attacked if it holds an enemy unit, or any unit when allies are allowed. It
	/// also counts if it holds a valid obstacle, or if it is empty and allowEmpty is set.
	/// ForceUntargettable overrides all of these. Invalid or null cells are never attackable.
	/// </summary>
	public static bool IsAttackableCell(Cell c, bool allowAttackingAllies, bool allowEmpty = false)
	{
		if (c == null || !c.ValidHexInCombat)
		{
			return false;
		}
		List<Cell> cellsWithObstacles = GetCellsWithObstacles();
		Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(c);
		if ((unitOfCell != null && (allowAttackingAllies || !unitOfCell.CharacterClass.IsGoodGuy)) || cellsWithObstacles.Contains(c) || (allowEmpty && !c.IsTaken))
		{
			if (!c.ForceUntargettable)
			{
				return true;
			}
		}
		return false;
	}

	public static List<Cell> GetCellsWithObstacles()
	{
		List<Cell> list = new List<Cell>();
		List<CombatGridObstacle> combatObstacles = CombatEngineTIO.Instance.CombatObstacles;
		for (int i = 0; i < combatObstacles.Count; i++)
		{
			MyHexagon hex = combatObstacles[i].GetHex();
			if (hex != null && hex.ValidHexInCombat)
			{
				list.Add(hex);
			}
		}
		return list;
	}

	public Player CurrentPlayer
	{
		get
		{
			return Players.Find((Player p) => p.PlayerNumber.Equals(CurrentPlayerNumber));
		}
	}

	public int CurrentPlayerNumber { get; private set; }

	public List<Player> Players { get; private set; }

	public List<Cell> Cells { get; private set; }

	public List<Unit> Units { get; private set; }

	public float CellGridWidth { get; private set; }

	public void Awake()
	{
		// The grid starts in the game-over state so that clicks do nothing until StartGame picks a
		// real state.
		CellGridState = new CellGridStateGameOver(this);
		Units = new List<Unit>();
		Players = new List<Player>();
		for (int i = 0; i < PlayersParent.childCount; i++)
		{
			Player component = PlayersParent.GetChild(i).GetComponent<Player>();
			if (component != null)
			{
				Players.Add(component);
				continue;
			}
			Debug.LogError("Invalid object in Players Parent game object");
		}
		NumberOfPlayers = Players.Count;
		// Players.Min throws if PlayersParent has no Player children.
		CurrentPlayerNumber = Players.Min((Player p) => p.PlayerNumber);
		Cells = new List<Cell>();
		float num = 99999f;
		float num2 = 0f;
		for (int j = 0; j < base.transform.childCount; j++)
		{
			Cell component2 = base.transform.GetChild(j).gameObject.GetComponent<Cell>();
			if (component2 != null)
			{
				if (component2.transform.position.x < num)
				{
					num = component2.transform.position.x;
				}
				if (component2.transform.position.x > num2)
				{
					num2 = component2.transform.position.x;
				}
				Cells.Add(component2);
				continue;
			}
			Debug.LogError("Invalid object in cells parent game object");
			Debug.LogError(" transform.GetChild(i).gameObject.name = " + base.transform.GetChild(j).gameObject.name);
		}
		// The width runs from the leftmost cell's x to the right edge of the rightmost cell. num2
		// starts at 0, so if every cell x is negative the width is measured up to 0 instead.
		CellGridWidth = num2 + (float)WIDTH_OF_CELL - num;
		foreach (Cell cell in Cells)
		{
			cell.CellClicked += OnCellClicked;
			cell.CellClickedReleased += OnCellClickedReleased;
			cell.CellHighlighted += OnCellHighlighted;
			cell.CellDehighlighted += OnCellDehighlighted;
			cell.CellMouseOver += OnCellMouseOver;
		}
	}

	/// <summary>
	/// This resets every cell to invalid and empty, then activates it, so that later setup can mark
	/// the valid combat cells again.
	/// </summary>
	public IEnumerator Initialize()
	{
		IsSettingUpGrid = true;
		DeploymentCellsLeft = new List<Cell>();
		DeploymentCellsRight = new List<Cell>();
		int num = 0;
		for (int i = 0; i < Cells.Count; i++)
		{
			(Cells[i] as MyHexagon).SetOccupiedObject(null);
			(Cells[i] as MyHexagon).ValidHexInCombat = false;
			(Cells[i] as MyHexagon).ObstructedByGround = false;
			(Cells[i] as MyHexagon).ForceUntargettable = false;
			(Cells[i] as MyHexagon).Obstacle = null;
			Cells[i].gameObject.SetActive(true);
			num++;
		}
		IsSettingUpGrid = false;
		yield return null;
	}

	/// <summary>
	/// IsCellGridSetup becomes true once any cell is valid. _finishDeployment waits for this flag.
	/// </summary>
	public IEnumerator CheckIfGridSetup()
	{
		int x = 0;
		for (int i = 0; i < Cells.Count; i++)
		{
			if ((Cells[i] as MyHexagon).ValidHexInCombat)
			{
				IsCellGridSetup = true;
				break;
			}
			x++;
		}
		yield return null;
	}

	public void PostInit(bool spawnUnits = true)
	{
		// These start values act as open bounds. If no cell is valid and targettable, they are
		// stored as they are.
		float num = 9999999f;
		float num2 = -9999999f;
		float num3 = -999999f;
		float num4 = 9999999f;
		DungeonTile currentCombatTile = TioDungeons.Instance.CurrentCombatTile;
		for (int i = 0; i < Cells.Count; i++)
		{
			MyHexagon myHexagon = Cells[i] as MyHexagon;
			// Cells[19] is the reference corner of the combat area: a cell is kept only if it lies
			// no further left than it, less than NumCols cell widths to its right, and no more
			// than NumRows cell heights below it. With a width of 134 and 8 columns, valid x runs
			// from the corner x up to, but not including, corner x + 1072. This needs at least 20
			// cells in the grid.
			if (myHexagon.transform.localPosition.x < Cells[19].transform.localPosition.x || myHexagon.transform.localPosition.x >= Cells[19].transform.localPosition.x + (float)WIDTH_OF_CELL * (float)currentCombatTile.NumCols || myHexagon.transform.localPosition.y < Cells[19].transform.localPosition.y - (float)HEIGHT_OF_CELL * (float)currentCombatTile.NumRows)
			{
				myHexagon.ValidHexInCombat = false;
			}
			bool flag = myHexagon.ValidHexInCombat && !myHexagon.ForceUntargettable;
			if (flag)
			{
				if (myHexagon.transform.position.x < num)
				{
					num = myHexagon.transform.position.x;
				}
				if (myHexagon.transform.position.x > num2)
				{
					num2 = myHexagon.transform.position.x;
				}
				if (myHexagon.transform.position.y > num3)
				{
					num3 = myHexagon.transform.position.y;
				}
				if (myHexagon.transform.position.y < num4)
				{
					num4 = myHexagon.transform.position.y;
				}
			}
			// Cells holding an obstacle stay active even when they are outside the valid area or
			// untargettable, so the obstacle still shows. Only valid, targettable cells widen the
			// bounds.
			Cells[i].gameObject.SetActive(flag || myHexagon.Obstacle != null);
		}

		FarLeftX = num;
		// Cell positions mark a cell's left edge, so a cell width is added to reach the right edge
		// of the rightmost cell.
		FarRightX = num2 + (float)WIDTH_OF_CELL;
		TopY = num3;
		// The bottom bound is lowered by WIDTH_OF_CELL, not HEIGHT_OF_CELL.
		// RecalculateTopAndBottomY uses the same offset, so change both together.
		BottomY = num4 - (float)WIDTH_OF_CELL;

		if (!spawnUnits)
		{
			return;
		}
		IUnitGenerator component = GetComponent<IUnitGenerator>();
		if (component != null)
		{
			Units = component.SpawnUnits(Cells);
		}
		else
		{
			Debug.LogError("No IUnitGenerator script attached to cell grid");
		}
	}

	public void RecalculateTopAndBottomY()
	{
		float num = -999999f;
		float num2 = 9999999f;
		DungeonTile currentCombatTile = TioDungeons.Instance.CurrentCombatTile;
		for (int i = 0; i < Cells.Count; i++)
		{
			MyHexagon myHexagon = Cells[i] as MyHexagon;
			if (myHexagon.ValidHexInCombat)
			{
				if (myHexagon.transform.position.y > num)
				{
					num = myHexagon.transform.position.y;
				}
				if (myHexagon.transform.position.y < num2)
				{
					num2 = myHexagon.transform.position.y;
				}
			}
		}
		TopY = num;
		BottomY = num2 - (float)WIDTH_OF_CELL;
	}

	public void AddUnit(Unit unit)
	{
		Units.Add(unit);
	}

	public List<Cell> GetCellsInRange(Cell cell, int range)
	{
		return Cells.FindAll((Cell c) => c.GetDistance(cell) <= range);
	}

	public Cell GetClosestCellToPosition(Vector3 pos)
	{
		return GetClosestCellToPosition(pos, true);
	}

	public Cell GetClosestCellToPosition(Vector3 pos, bool onlyNotOccupiedCells)
	{
		return GetClosestCellToPosition(pos, onlyNotOccupiedCells, Cells);
	}

	public Cell GetClosestCellToPosition(Vector3 pos, bool onlyNotOccupiedCells, List<Cell> onlyTheseCells)
	{
		// Cells are sorted by distance to pos, and the first one that passes the filter is
		// returned. If every cell is filtered out, or the list is empty, this returns null.
		List<Cell> list = (from c in onlyTheseCells
						   orderby Vector3.Distance(pos, c.transform.position)
						   select c).ToList();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].CanWeStandHere || !onlyNotOccupiedCells)
			{
				return list[i];
			}
		}
		Debug.LogWarning("Tried to find a cell closest to a position but no cells are active at the moment");
		return null;
	}

	public Cell GetRandomAdjacentCell(Cell cell)
	{
		return GetRandomAdjacentCell(cell, false, false, new List<Cell>());
	}

	public Cell GetRandomAdjacentCell(Cell cell, bool includeStartingCell, bool ensureItsNotTaken = false)
	{
		return GetRandomAdjacentCell(cell, includeStartingCell, ensureItsNotTaken, new List<Cell>());
	}
	

	public Cell GetRandomAdjacentCell(Cell cell, bool includeStartingCell, bool ensureItsNotTaken, List<Cell> avoidThese)
	{
		List<Cell> neighbours = cell.GetNeighbours();
		if (includeStartingCell)
		{
			neighbours.Add(cell);
		}
		for (int i = 0; i < neighbours.Count; i++)
		{
			// RemoveAt(i--) steps back so the element that moves into slot i is still checked.
			if (neighbours[i] == null || !(neighbours[i] as MyHexagon).ValidHexInCombat || (ensureItsNotTaken && neighbours[i].IsTaken) || avoidThese.Contains(neighbours[i]))
			{
				neighbours.RemoveAt(i--);
			}
		}
		if (neighbours.Count == 0)
		{
			return null;
		}
		return neighbours[UnityEngine.Random.Range(0, neighbours.Count)];
	}

	public Cell GetClosestCellNextToCell(Cell start, Cell end, bool allowBothSides, bool onlyIfNotTaken)
	{
		Cell result = null;
		float num = 99999f;
		// Unless both sides are allowed, neighbours of end on the same side as start are skipped.
		// Among the rest, the nearest to start wins. This returns null if none qualify.
		HexDirection hexDirectionSideOfCell = Cell.GetHexDirectionSideOfCell(start, end);
		List<Cell> validCellNeighbours = end.GetValidCellNeighbours();
		foreach (Cell item in validCellNeighbours)
		{
			if (!allowBothSides && Cell.GetHexDirectionSideOfCell(item, end) == hexDirectionSideOfCell)
			{
				continue;
			}
			float num2 = Vector2.Distance(item.transform.position, start.transform.position);
			if (num2 < num && (!onlyIfNotTaken || (onlyIfNotTaken && !item.IsTaken)))
			{
				result = item;
				num = num2;
			}
		}
		return result;
	}

	public void RefreshAllCellStates()
	{
		CellGridState.RefreshCellStates();
	}

	private void OnCellDehighlighted(object sender, EventArgs e)
	{
		CellGridState.OnCellDeselected(sender as Cell);
	}

	private void OnCellHighlighted(object sender, EventArgs e)
	{
		CellGridState.OnCellSelected(sender as Cell);
	}

	private void OnCellMouseOver(object sender, EventArgs e)
	{
		CellGridState.OnCellMouseOver(sender as Cell);
	}

	private void OnCellClicked(object sender, EventArgs e)
	{
		CellGridState.OnCellClicked(sender as Cell);
	}

	private void OnCellClickedReleased(object sender, EventArgs e)
	{
		CellGridState.OnCellClickedReleased(sender as Cell);
	}

	private void OnUnitDestroyed(object sender, AttackEventArgs e)
	{
		Units.Remove(sender as Unit);
		List<int> source = (from u in Units
							select u.PlayerNumber).Distinct().ToList();
		// The game ends once only one player number remains among the units.
		if (source.Count() == 1 && this.GameEnded != null)
		{
			this.GameEnded(this, new EventArgs());
		}
	}

	public void StartGame()
	{
		if (this.GameStarted != null)
		{
			this.GameStarted(this, new EventArgs());
		}
		EventManager.Instance.OnCombatEnd += OnCombatEnd;
		CurrentCellHighlighted = null;
		base.gameObject.SetActive(true);
		if (GuildManager.Instance.Upgrades.HasPerkById("readiness1"))
		{
			foreach (BaseClass item in PartyManager.Instance.GetCurrentAliveParty())
			{
				if (item.IsGoodGuy)
				{
					// The perk gives the good guys a speed modifier before the turn order is
					// calculated further down.
					item.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, new StatMod(1, 2, 0f, item));
				}
			}
		}
		if (CombatEngineTIO.Instance.Ambushed)
		{
			// Both ambush branches index the alive party at [0], which throws on an empty party.
			// Only the debuff loops are wrapped in try.
			EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.AMBUSHED_BY_ENEMY, PartyManager.Instance.GetCurrentAliveParty()[0]);
			DynamicDialogueManager.Instance.PlayDialogue();
			try
			{
				BaseClass[] currentAliveParty = PartyManager.Instance.GetCurrentAliveParty().ToArray();
				for (int i = 0; i < currentAliveParty.Length; i++)
				{
					if (currentAliveParty[i].IsGoodGuy)
					{
						currentAliveParty[i].AddDebuff(new DebuffAmbushed(currentAliveParty[i]), false);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex.Message);
			}
		}
		if (CombatEngineTIO.Instance.AmbushedEnemy)
		{
			CombatEngineTIO.Instance.PlayAmbushWarning(false);
			try
			{
				foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
				{
					enemy.AddDebuff(new DebuffAmbushed(enemy), false);
				}
			}
			catch (Exception ex2)
			{
				Debug.Log(ex2.Message);
			}
			EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.AMBUSHED_ENEMY, PartyManager.Instance.GetCurrentAliveParty()[0]);
			DynamicDialogueManager.Instance.PlayDialogue();
		}
		HasFinishedDeployment = false;
		// The turn order must be calculated before deployment, because FinishedDeployment reads
		// the current character.
		CombatEngineTIO.Instance.CalculateTurnOrder();
		if (CombatEngineTIO.Instance.DeploymentEnabled && !TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.DISORGANIZATION) && ConsoleInitializer.DebugAllowedDeployment)
		{
			CellGridState = new CellGridStateDeploymentPhase(this);
		}
		else
		{
			CombatEngineTIO.Instance.FinishedDeployment();
		}
	}

	public void FinishedDeployment()
	{
		StartCoroutine(_finishDeployment());
	}

	private IEnumerator _finishDeployment()
	{
		// This waits until cells are valid and event setup is done, then until no enemy is still
		// moving, before combat starts.
		while (!IsCellGridSetup || BasicEvent.IsEventSettingUpCombat)
		{
			yield return null;
		}
		while (true)
		{
			bool isMoving = false;
			foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
			{
				if (enemy.StageObject.isMoving)
				{
					isMoving = true;
				}
			}
			if (!isMoving)
			{
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		foreach (BaseEnemy item in CombatEngineTIO.Instance.GetEnemies())
		{
			item.StageObject.StartCombat();
		}
		HasFinishedDeployment = true;
		BaseClass[] currentAliveParty = PartyManager.Instance.GetCurrentAliveParty().ToArray();
		for (int i = 0; i < currentAliveParty.Length; i++)
		{
			currentAliveParty[i].LastThingBeforeStartOfCombat();
		}
		BaseClass character = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
		// Player number 0 is the good-guy side and 1 is the enemy side. Players must use these
		// numbers for CurrentPlayer to match.
		CurrentPlayerNumber = (character.IsGoodGuy ? 0 : 1);
		Unit unit = Units.Find((Unit c) => c.CharacterClass.UNIQUE_ID == character.UNIQUE_ID);
		if (unit != null)
		{
			unit.OnTurnStart();
		}
		foreach (Unit unit2 in Units)
		{
			unit2.OnNewTurn();
		}
		StartCoroutine(StartTheirTurn(character));
		CombatEngineTIO.Instance.ShowCurrentRound();
		CombatEngineTIO.Instance.SetupCurrentCharacter();
	}

	private IEnumerator StartTheirTurn(BaseClass character)
	{
		// A short delay before Play lets the setup calls that follow StartCoroutine run first.
		yield return new WaitForSeconds(0.05f);
		Players.Find((Player p) => p.PlayerNumber.Equals(CurrentPlayerNumber)).Play(this, character);
	}

	public void AddCellToClear(MyHexagon h)
	{
		if (!CellsToClearOfVisuals.Contains(h))
		{
			CellsToClearOfVisuals.Add(h);
		}
	}

	public void EndTurn()
	{
		Debug.Log("End current turn");
		// With a single side left, the turn is not ended and the game-end path handles it.
		if (Units.Select((Unit u) => u.PlayerNumber).Distinct().Count() == 1)
		{
			return;
		}
		CellGridState = new CellGridStateTurnChanging(this);
		Debug.Log("Changing to TurnChanging grid state");
		BaseClass currentCharactersTurn = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
		if (currentCharactersTurn == null)
		{
			Debug.LogError("Somehow we ended a characters turn but now they are null before we finished with them!");
		}
		else
		{
			currentCharactersTurn.EndOfTurn();
			Unit unit = Units.Find((Unit c) => c.CharacterClass.UNIQUE_ID == currentCharactersTurn.UNIQUE_ID);
			if (unit != null)
			{
				unit.OnTurnEnd();
			}
			else
			{
				Debug.LogWarning("Ending a turn but the unit was already missing from the list");
			}
		}
		// The list is replaced, not cleared, after each cell is marked, so every cell is cleared
		// once per turn.
		foreach (MyHexagon cellsToClearOfVisual in CellsToClearOfVisuals)
		{
			cellsToClearOfVisual.MarkAsTurnover();
		}
		CellsToClearOfVisuals = new List<MyHexagon>();
		StartCoroutine(_calculateTurnAndTransitionToNextTurn(currentCharactersTurn));
	}

	private IEnumerator _calculateTurnAndTransitionToNextTurn(BaseClass character)
	{
		// The turn order is not recalculated while a dramatic death is playing.
		while (BaseEnemy.DRAMATIC_DEATH_PLAYING)
		{
			yield return null;
		}
		bool flag = CombatEngineTIO.Instance.CalculateTurnOrder();
		character = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
		CurrentPlayerNumber = (character.IsGoodGuy ? 0 : 1);
		if (this.TurnEnded != null)
		{
			this.TurnEnded(this, new EventArgs());
		}
		// When CalculateTurnOrder returns false, or a channeling good guy is up, no unit or player
		// is started in this coroutine. Find throws if the character has no unit.
		if (flag && (!character.IsChanneling() || !character.IsGoodGuy))
		{
			Units.Find((Unit c) => c.CharacterClass.UNIQUE_ID == character.UNIQUE_ID).OnTurnStart();
			foreach (Unit unit in Units)
			{
				unit.OnNewTurn();
			}
			Player curPlayer = Players.Find((Player p) => p.PlayerNumber.Equals(CurrentPlayerNumber));
			foreach (Player item in Players)
			{
				if (item is TioAiFlow)
				{
					// Each AI player's run finishes before all player coroutines are stopped, so
					// an AI turn is not cut off partway.
					while ((item as TioAiFlow).IsRunning)
					{
						yield return true;
					}
				}
				item.StopAllCoroutines();
			}
			yield return new WaitForSeconds(0.1f);
			curPlayer.Play(this, character);
		}
		else
		{
			Debug.Log("Skipping this turn");
		}
	}

	public string GetNameOfCellGridState()
	{
		return CellGridState.ToString();
	}

	public void RemoveUnit(Unit unit)
	{
		Units.Remove(unit);
	}

	private void OnCombatEnd(EndOfCombatReason reason)
	{
		// The handler unsubscribes itself. StartGame subscribes again, so each combat gets exactly
		// one call.
		EventManager.Instance.OnCombatEnd -= OnCombatEnd;
		try
		{
			foreach (Cell cell in Cells)
			{
				if (cell != null && cell.IsTaken)
				{
					Unit unitOfCell = GetUnitOfCell(cell);
					// The cell and the unit are unlinked in both directions, so no stale occupancy
					// carries into the next combat.
					cell.SetOccupiedObject(null);
					if (unitOfCell != null)
					{
						unitOfCell.Cell = null;
					}
				}
				if ((object)cell != null)
				{
					cell.MarkAsTurnover();
				}
				if ((object)cell != null)
				{
					cell.HideAll();
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Something weird happend after combat : " + ex.Message);
		}
		try
		{
			CellGridState = new CellGridStateWaitingForInput(this, null);
		}
		catch (Exception ex2)
		{
			Debug.LogError("Gridstate probem : " + ex2.Message);
		}
		IsCellGridSetup = false;
	}

	/// <summary>
	/// This returns the target plus the one cell next to the caster that lies clockwise from the
	/// target. Cells off the grid are removed, so the list holds 1 or 2 cells.
	/// </summary>
	public static List<Cell> Get2CellsAroundUserNearTarget(Cell castingCell, Cell targetCell)
	{
		HexDirection hexDirection = Hexagon.GetHexDirection(castingCell, targetCell);
		List<Cell> list = new List<Cell>();
		list.Add(targetCell);
		switch (hexDirection)
		{
			case HexDirection.DOWN_LEFT:
				list.Add(castingCell.GetCelInDirection(HexDirection.LEFT));
				break;
			case HexDirection.DOWN_RIGHT:
				list.Add(castingCell.GetCelInDirection(HexDirection.DOWN_LEFT));
				break;
			case HexDirection.UP_LEFT:
				list.Add(castingCell.GetCelInDirection(HexDirection.UP_RIGHT));
				break;
			case HexDirection.UP_RIGHT:
				list.Add(castingCell.GetCelInDirection(HexDirection.RIGHT));
				break;
			case HexDirection.LEFT:
				list.Add(castingCell.GetCelInDirection(HexDirection.UP_LEFT));
				break;
			case HexDirection.RIGHT:
				list.Add(castingCell.GetCelInDirection(HexDirection.DOWN_RIGHT));
				break;
		}
		list.RemoveAll((Cell c) => c == null);
		return list;
	}

	/// <summary>
	/// This returns the target plus the caster's two neighbours on either side of it, a 3-cell arc.
	/// Missing cells are dropped.
	/// </summary>
	public static List<Cell> Get3CellsAroundUserNearTarget(Cell castingCell, Cell targetCell)
	{
		HexDirection hexDirection = Hexagon.GetHexDirection(castingCell, targetCell);
		List<Cell> list = new List<Cell>();
		list.Add(targetCell);
		switch (hexDirection)
		{
			case HexDirection.DOWN_LEFT:
				list.Add(castingCell.GetCelInDirection(HexDirection.LEFT));
				list.Add(castingCell.GetCelInDirection(HexDirection.DOWN_RIGHT));
				break;
			case HexDirection.DOWN_RIGHT:
				list.Add(castingCell.GetCelInDirection(HexDirection.RIGHT));
				list.Add(castingCell.GetCelInDirection(HexDirection.DOWN_LEFT));
				break;
			case HexDirection.UP_LEFT:
				list.Add(castingCell.GetCelInDirection(HexDirection.UP_RIGHT));
				list.Add(castingCell.GetCelInDirection(HexDirection.LEFT));
				break;
			case HexDirection.UP_RIGHT:
				list.Add(castingCell.GetCelInDirection(HexDirection.UP_LEFT));
				list.Add(castingCell.GetCelInDirection(HexDirection.RIGHT));
				break;
			case HexDirection.LEFT:
				list.Add(castingCell.GetCelInDirection(HexDirection.DOWN_LEFT));
				list.Add(castingCell.GetCelInDirection(HexDirection.UP_LEFT));
				break;
			case HexDirection.RIGHT:
				list.Add(castingCell.GetCelInDirection(HexDirection.DOWN_RIGHT));
				list.Add(castingCell.GetCelInDirection(HexDirection.UP_RIGHT));
				break;
		}
		list.RemoveAll((Cell c) => c == null);
		return list;
	}
}
