/*
 * Manages a Unity hex combat grid: it gathers its child cells and the players, resets and sizes
 * the playable area for each combat tile, and routes cell input events to whichever CellGridState
 * is current. A combat runs in a set order: Initialize clears every cell, CheckIfGridSetup and
 * PostInit mark the valid area and spawn units, and StartGame either enters deployment or goes
 * straight to FinishedDeployment. From there EndTurn and its coroutine advance the turn order kept
 * by CombatEngineTIO and hand control to the Player whose number matches the current character's
 * side. OnCombatEnd clears cell occupancy and resets the setup flag for the next combat. Static
 * helpers answer targeting questions such as which cells are attackable or which cells flank a
 * caster.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CellGrid : MonoBehaviour
{
	/// <summary>
	/// Size of one cell in world units. It is used for the grid width, the right and bottom bounds
	/// and the tile-sized valid area in PostInit.
	/// </summary>
	public static int WIDTH_OF_CELL = 134;
	public static int HEIGHT_OF_CELL = 75;
	/// <summary>
	/// Cells added by AddCellToAvoid, exposed through CellsToAvoid as this same list. Duplicates
	/// are kept, and each RemoveCellToAvoid removes just one occurrence.
	/// </summary>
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

	/// <summary>
	/// Hexes queued by AddCellToClear; EndTurn calls MarkAsTurnover on each and then replaces the
	/// list.
	/// </summary>
	private List<MyHexagon> CellsToClearOfVisuals = new List<MyHexagon>();

	public bool AnimateWalkingToCells = true;

	/// <summary>
	/// Bounds of the valid, targettable area, set by PostInit; RecalculateTopAndBottomY updates
	/// TopY and BottomY only.
	/// </summary>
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

	/// <summary>
	/// Walks from c1 toward c2 one neighbour at a time and collects each cell stepped onto,
	/// excluding c1. The walk stops once GetDistance to c2 is 1 or less, so c2 is not added when
	/// its neighbour is reached. If GetDistance starts at 3 and drops by one per step, two cells
	/// are returned. A missing neighbour ends the walk early with the cells found so far.
	/// </summary>
	public List<Cell> GetCellsBetween(Cell c1, Cell c2)
	{
		List<Cell> cellsBetween = new List<Cell>();
		Cell cell = c1;
		while (cell.GetDistance(c2) > 1)
		{
			float xDistance = Mathf.Abs(c2.transform.position.x - cell.transform.position.x);
			float yDistance = Mathf.Abs(c2.transform.position.y - cell.transform.position.y);
			// A wider horizontal gap steps straight left or right. Otherwise the step is diagonal:
			// up when c2 is higher, down in every other case, with the side chosen by comparing x.
			if (xDistance > yDistance)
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
				cellsBetween.Add(cell);
				continue;
			}
			break;
		}
		return cellsBetween;
	}

	/// <summary>
	/// Places an arrow on parent for the direction from c1 to c2, then decides whether its
	/// collision warning stays visible by looking at the cell one further step past c2. The arrow
	/// is stored in CombatEngineTIO.Instance.PushPullObjects.
	/// </summary>
	public void ShowPushPullArrow(Cell c1, Cell c2, Cell parent, bool showCollisionsWarning = true)
	{
		HexDirection hexDirection = Hexagon.GetHexDirection(c1, c2);
		GameObject arrow = null;
		switch (hexDirection)
		{
			case HexDirection.RIGHT:
				arrow = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowRightPrefab, Vector3.zero, Quaternion.identity);
				arrow.transform.SetParent(parent.transform, false);
				arrow.transform.localPosition = new Vector3(64f, 0f, -10f);
				break;
			case HexDirection.DOWN_RIGHT:
				arrow = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowDownRightPrefab, Vector3.zero, Quaternion.identity);
				arrow.transform.SetParent(parent.transform, false);
				arrow.transform.localPosition = new Vector3(35f, -35f, -10f);
				break;
			case HexDirection.DOWN_LEFT:
				arrow = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowDownRightPrefab, Vector3.zero, Quaternion.identity);
				arrow.transform.SetParent(parent.transform, false);
				// Left-facing arrows reuse the right-facing prefabs and flip child 0 on x.
				arrow.transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
				arrow.transform.localPosition = new Vector3(-35f, -35f, -10f);
				break;
			case HexDirection.LEFT:
				arrow = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowRightPrefab, Vector3.zero, Quaternion.identity);
				arrow.transform.SetParent(parent.transform, false);
				arrow.transform.localPosition = new Vector3(-64f, 0f, -10f);
				arrow.transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
				break;
			case HexDirection.UP_LEFT:
				arrow = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowUpRightPrefab, Vector3.zero, Quaternion.identity);
				arrow.transform.SetParent(parent.transform, false);
				arrow.transform.GetChild(0).localScale = new Vector3(-1f, 1f, 1f);
				arrow.transform.localPosition = new Vector3(-35f, 18f, -10f);
				break;
			case HexDirection.UP_RIGHT:
				arrow = UnityEngine.Object.Instantiate(CombatEngineTIO.Instance.CellGrid.PushPullArrowUpRightPrefab, Vector3.zero, Quaternion.identity);
				arrow.transform.SetParent(parent.transform, false);
				arrow.transform.localPosition = new Vector3(35f, 35f, -10f);
				break;
		}
		Cell celInDirection = c2.GetCelInDirection(hexDirection);
		// The warning (child 1 of child 0) is hidden when warnings are off, or when the next cell
		// exists, is active, and is free or holds a good-guy unit. It stays shown when that cell
		// is missing, inactive, or taken by anything else.
		if (!showCollisionsWarning || (!(celInDirection == null) && celInDirection.gameObject.activeInHierarchy && (!celInDirection.IsTaken || (celInDirection.Unit != null && celInDirection.Unit.CharacterClass.IsGoodGuy))))
		{
			arrow.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
		}
		CombatEngineTIO.Instance.PushPullObjects.Add(arrow);
	}

	public IList<Cell> CellsToAvoid
	{
		get
		{
			return CellsToTryAndAvoid;
		}
	}

	/// <summary>
	/// Assigning a state calls OnStateExit on the old one and then OnStateEnter on the new one. A
	/// null value cannot be assigned, because OnStateEnter is called on it.
	/// </summary>
	public CellGridState CellGridState
	{
		get
		{
			return _cellGridState;
		}
		set
		{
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
	/// A valid, not force-untargettable cell counts as attackable if it holds an enemy unit (any
	/// unit when allowAttackingAllies is set), is an obstacle hex, or is empty and allowEmpty is
	/// set. The one-argument overload allows neither allies nor empty cells.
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

	/// <summary>
	/// Builds a new list on each call, holding only obstacle hexes that are valid in combat.
	/// </summary>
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

	/// <summary>
	/// Returns null when no player has CurrentPlayerNumber.
	/// </summary>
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

	/// <summary>
	/// Starts in the game-over state and collects players and cells from child objects. Children
	/// without the expected component are logged and skipped. Enumerable.Min throws if no Player
	/// was found, so PlayersParent needs at least one Player child.
	/// </summary>
	public void Awake()
	{
		CellGridState = new CellGridStateGameOver(this);
		Units = new List<Unit>();
		Players = new List<Player>();
		for (int i = 0; i < PlayersParent.childCount; i++)
		{
			Player player = PlayersParent.GetChild(i).GetComponent<Player>();
			if (player != null)
			{
				Players.Add(player);
				continue;
			}
			Debug.LogError("Invalid object in Players Parent game object");
		}
		NumberOfPlayers = Players.Count;
		CurrentPlayerNumber = Players.Min((Player p) => p.PlayerNumber);
		Cells = new List<Cell>();
		float minX = 99999f;
		float maxX = 0f;
		for (int j = 0; j < base.transform.childCount; j++)
		{
			Cell childCell = base.transform.GetChild(j).gameObject.GetComponent<Cell>();
			if (childCell != null)
			{
				if (childCell.transform.position.x < minX)
				{
					minX = childCell.transform.position.x;
				}
				if (childCell.transform.position.x > maxX)
				{
					maxX = childCell.transform.position.x;
				}
				Cells.Add(childCell);
				continue;
			}
			Debug.LogError("Invalid object in cells parent game object");
			Debug.LogError(" transform.GetChild(i).gameObject.name = " + base.transform.GetChild(j).gameObject.name);
		}
		// The width runs from the leftmost cell's x to the right edge of the rightmost cell. maxX
		// starts at 0, so if every cell x is negative the width is measured up to 0 instead.
		CellGridWidth = maxX + (float)WIDTH_OF_CELL - minX;
		foreach (Cell cell in Cells)
		{
			// Each cell event is forwarded to the current CellGridState by the handlers below, so
			// input behaviour changes whenever the state is swapped.
			cell.CellClicked += OnCellClicked;
			cell.CellClickedReleased += OnCellClickedReleased;
			cell.CellHighlighted += OnCellHighlighted;
			cell.CellDehighlighted += OnCellDehighlighted;
			cell.CellMouseOver += OnCellMouseOver;
		}
	}

	/// <summary>
	/// Coroutine that resets every cell within one frame, clearing occupancy, validity,
	/// obstruction, untargettable flags and obstacle, and reactivating it. It treats every entry of
	/// Cells as a MyHexagon.
	/// </summary>
	public IEnumerator Initialize()
	{
		IsSettingUpGrid = true;
		DeploymentCellsLeft = new List<Cell>();
		DeploymentCellsRight = new List<Cell>();
		int cellsReset = 0;
		for (int i = 0; i < Cells.Count; i++)
		{
			(Cells[i] as MyHexagon).SetOccupiedObject(null);
			(Cells[i] as MyHexagon).ValidHexInCombat = false;
			(Cells[i] as MyHexagon).ObstructedByGround = false;
			(Cells[i] as MyHexagon).ForceUntargettable = false;
			(Cells[i] as MyHexagon).Obstacle = null;
			Cells[i].gameObject.SetActive(true);
			cellsReset++;
		}
		IsSettingUpGrid = false;
		yield return null;
	}

	/// <summary>
	/// Sets IsCellGridSetup once any cell is valid in combat. The flag is never cleared here, only
	/// in OnCombatEnd. _finishDeployment waits on this flag.
	/// </summary>
	public IEnumerator CheckIfGridSetup()
	{
		int cellsChecked = 0;
		for (int i = 0; i < Cells.Count; i++)
		{
			if ((Cells[i] as MyHexagon).ValidHexInCombat)
			{
				IsCellGridSetup = true;
				break;
			}
			cellsChecked++;
		}
		yield return null;
	}

	/// <summary>
	/// Marks cells outside the current tile's area as invalid, records the bounds of what remains
	/// valid and targettable, and shows only those cells plus cells holding an obstacle. This can
	/// only clear ValidHexInCombat, never set it.
	/// </summary>
	public void PostInit(bool spawnUnits = true)
	{
		float minX = 9999999f;
		float maxX = -9999999f;
		float maxY = -999999f;
		float minY = 9999999f;
		DungeonTile currentCombatTile = TioDungeons.Instance.CurrentCombatTile;
		for (int i = 0; i < Cells.Count; i++)
		{
			MyHexagon myHexagon = Cells[i] as MyHexagon;
			// Cells[19] is the anchor for the area: cells left of its x, at or beyond x plus
			// WIDTH_OF_CELL times NumCols, or below its y minus HEIGHT_OF_CELL times NumRows are
			// excluded. With NumCols 5, local x from the anchor up to anchor + 670 stays eligible.
			if (myHexagon.transform.localPosition.x < Cells[19].transform.localPosition.x || myHexagon.transform.localPosition.x >= Cells[19].transform.localPosition.x + (float)WIDTH_OF_CELL * (float)currentCombatTile.NumCols || myHexagon.transform.localPosition.y < Cells[19].transform.localPosition.y - (float)HEIGHT_OF_CELL * (float)currentCombatTile.NumRows)
			{
				myHexagon.ValidHexInCombat = false;
			}
			bool validAndTargettable = myHexagon.ValidHexInCombat && !myHexagon.ForceUntargettable;
			if (validAndTargettable)
			{
				if (myHexagon.transform.position.x < minX)
				{
					minX = myHexagon.transform.position.x;
				}
				if (myHexagon.transform.position.x > maxX)
				{
					maxX = myHexagon.transform.position.x;
				}
				if (myHexagon.transform.position.y > maxY)
				{
					maxY = myHexagon.transform.position.y;
				}
				if (myHexagon.transform.position.y < minY)
				{
					minY = myHexagon.transform.position.y;
				}
			}
			Cells[i].gameObject.SetActive(validAndTargettable || myHexagon.Obstacle != null);
		}

		FarLeftX = minX;
		// The rightmost cell's position plus one cell width gives the right edge.
		FarRightX = maxX + (float)WIDTH_OF_CELL;
		TopY = maxY;
		BottomY = minY - (float)WIDTH_OF_CELL;

		if (!spawnUnits)
		{
			return;
		}
		// The IUnitGenerator on this object replaces the Units list with the units it spawns.
		IUnitGenerator unitGenerator = GetComponent<IUnitGenerator>();
		if (unitGenerator != null)
		{
			Units = unitGenerator.SpawnUnits(Cells);
		}
		else
		{
			Debug.LogError("No IUnitGenerator script attached to cell grid");
		}
	}

	/// <summary>
	/// Recomputes TopY and BottomY from every valid cell, including force-untargettable ones that
	/// PostInit skips. With no valid cells the sentinel values are left in place.
	/// </summary>
	public void RecalculateTopAndBottomY()
	{
		float maxY = -999999f;
		float minY = 9999999f;
		DungeonTile currentCombatTile = TioDungeons.Instance.CurrentCombatTile;
		for (int i = 0; i < Cells.Count; i++)
		{
			MyHexagon myHexagon = Cells[i] as MyHexagon;
			if (myHexagon.ValidHexInCombat)
			{
				if (myHexagon.transform.position.y > maxY)
				{
					maxY = myHexagon.transform.position.y;
				}
				if (myHexagon.transform.position.y < minY)
				{
					minY = myHexagon.transform.position.y;
				}
			}
		}
		TopY = maxY;
		BottomY = minY - (float)WIDTH_OF_CELL;
	}

	public void AddUnit(Unit unit)
	{
		Units.Add(unit);
	}

	public List<Cell> GetCellsInRange(Cell cell, int range)
	{
		// Does a linear scan of every cell, keeping those whose GetDistance to cell is within
		// range.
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

	/// <summary>
	/// Orders the candidates by 3D distance to pos and returns the nearest one that CanWeStandHere,
	/// or the nearest one of any kind when onlyNotOccupiedCells is false. Returns null with a
	/// warning when nothing qualifies, including for an empty list.
	/// </summary>
	public Cell GetClosestCellToPosition(Vector3 pos, bool onlyNotOccupiedCells, List<Cell> onlyTheseCells)
	{
		List<Cell> cellsByDistance = (from c in onlyTheseCells
						   orderby Vector3.Distance(pos, c.transform.position)
						   select c).ToList();
		for (int i = 0; i < cellsByDistance.Count; i++)
		{
			if (cellsByDistance[i].CanWeStandHere || !onlyNotOccupiedCells)
			{
				return cellsByDistance[i];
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
	

	/// <summary>
	/// Drops null, invalid, taken (when ensureItsNotTaken is set) and avoided entries, then picks
	/// one at random. Returns null when nothing is left.
	/// </summary>
	public Cell GetRandomAdjacentCell(Cell cell, bool includeStartingCell, bool ensureItsNotTaken, List<Cell> avoidThese)
	{
		List<Cell> neighbours = cell.GetNeighbours();
		if (includeStartingCell)
		{
			neighbours.Add(cell);
		}
		for (int i = 0; i < neighbours.Count; i++)
		{
			if (neighbours[i] == null || !(neighbours[i] as MyHexagon).ValidHexInCombat || (ensureItsNotTaken && neighbours[i].IsTaken) || avoidThese.Contains(neighbours[i]))
			{
				// The index is decremented after removal so the element shifted into slot i is
				// checked next.
				neighbours.RemoveAt(i--);
			}
		}
		if (neighbours.Count == 0)
		{
			return null;
		}
		// Random.Range with int arguments excludes the upper bound, so every remaining index can
		// be chosen.
		return neighbours[UnityEngine.Random.Range(0, neighbours.Count)];
	}

	/// <summary>
	/// Returns the valid neighbour of end nearest to start by 2D distance, or null if none
	/// qualifies. Unless allowBothSides is set, neighbours on the same side of end as start are
	/// skipped.
	/// </summary>
	public Cell GetClosestCellNextToCell(Cell start, Cell end, bool allowBothSides, bool onlyIfNotTaken)
	{
		Cell result = null;
		float closestDistance = 99999f;
		HexDirection hexDirectionSideOfCell = Cell.GetHexDirectionSideOfCell(start, end);
		List<Cell> validCellNeighbours = end.GetValidCellNeighbours();
		foreach (Cell neighbour in validCellNeighbours)
		{
			if (!allowBothSides && Cell.GetHexDirectionSideOfCell(neighbour, end) == hexDirectionSideOfCell)
			{
				continue;
			}
			float distance = Vector2.Distance(neighbour.transform.position, start.transform.position);
			if (distance < closestDistance && (!onlyIfNotTaken || (onlyIfNotTaken && !neighbour.IsTaken)))
			{
				result = neighbour;
				closestDistance = distance;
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

	/// <summary>
	/// Fires GameEnded when the units left all share one player number. An empty Units list gives a
	/// count of 0 and does not fire it.
	/// </summary>
	private void OnUnitDestroyed(object sender, AttackEventArgs e)
	{
		Units.Remove(sender as Unit);
		List<int> playerNumbers = (from u in Units
							select u.PlayerNumber).Distinct().ToList();
		if (playerNumbers.Count() == 1 && this.GameEnded != null)
		{
			this.GameEnded(this, new EventArgs());
		}
	}

	/// <summary>
	/// Fires GameStarted and subscribes OnCombatEnd, which unsubscribes itself, so there is one
	/// subscription per combat. Then it applies the perk and ambush effects and calculates the turn
	/// order before choosing between the deployment state and ending deployment at once.
	/// </summary>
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
			foreach (BaseClass member in PartyManager.Instance.GetCurrentAliveParty())
			{
				if (member.IsGoodGuy)
				{
					member.AddSubStatMod(CharacterEnums.CharacterSubStats.SPD, new StatMod(1, 2, 0f, member));
				}
			}
		}
		if (CombatEngineTIO.Instance.Ambushed)
		{
			// Indexing [0] requires at least one living party member when either ambush flag is
			// set.
			EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.AMBUSHED_BY_ENEMY, PartyManager.Instance.GetCurrentAliveParty()[0]);
			DynamicDialogueManager.Instance.PlayDialogue();
			// An exception while applying debuffs is logged and stops the rest of that loop, but
			// the combat still starts.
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

	/// <summary>
	/// Waits each frame until the grid is set up and no event is still setting up combat. Then it
	/// polls every 0.1 seconds until no enemy StageObject is moving, and only then starts enemy
	/// combat and the first turn.
	/// </summary>
	private IEnumerator _finishDeployment()
	{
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
		foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
		{
			enemy.StageObject.StartCombat();
		}
		HasFinishedDeployment = true;
		BaseClass[] currentAliveParty = PartyManager.Instance.GetCurrentAliveParty().ToArray();
		for (int i = 0; i < currentAliveParty.Length; i++)
		{
			currentAliveParty[i].LastThingBeforeStartOfCombat();
		}
		BaseClass character = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
		// Players are picked by side: 0 for good guys and 1 otherwise. The Player children must
		// use these numbers.
		CurrentPlayerNumber = (character.IsGoodGuy ? 0 : 1);
		Unit unit = Units.Find((Unit c) => c.CharacterClass.UNIQUE_ID == character.UNIQUE_ID);
		if (unit != null)
		{
			unit.OnTurnStart();
		}
		foreach (Unit gridUnit in Units)
		{
			gridUnit.OnNewTurn();
		}
		// StartTheirTurn yields on its first line, so ShowCurrentRound and SetupCurrentCharacter
		// run before Play is called.
		StartCoroutine(StartTheirTurn(character));
		CombatEngineTIO.Instance.ShowCurrentRound();
		CombatEngineTIO.Instance.SetupCurrentCharacter();
	}

	/// <summary>
	/// Looks up the player after the 0.05 second delay, using CurrentPlayerNumber as it is at that
	/// time.
	/// </summary>
	private IEnumerator StartTheirTurn(BaseClass character)
	{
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

	/// <summary>
	/// Does nothing once every unit belongs to one player. Otherwise it switches to the
	/// turn-changing state, ends the current character's turn, clears queued hex visuals and lets
	/// the coroutine pick the next character.
	/// </summary>
	public void EndTurn()
	{
		Debug.Log("End current turn");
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
		foreach (MyHexagon hex in CellsToClearOfVisuals)
		{
			hex.MarkAsTurnover();
		}
		CellsToClearOfVisuals = new List<MyHexagon>();
		StartCoroutine(_calculateTurnAndTransitionToNextTurn(currentCharactersTurn));
	}

	/// <summary>
	/// Waits for any dramatic death to finish before recalculating the turn order. TurnEnded fires
	/// before the next character is started.
	/// </summary>
	private IEnumerator _calculateTurnAndTransitionToNextTurn(BaseClass character)
	{
		while (BaseEnemy.DRAMATIC_DEATH_PLAYING)
		{
			yield return null;
		}
		bool characterShouldAct = CombatEngineTIO.Instance.CalculateTurnOrder();
		character = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
		CurrentPlayerNumber = (character.IsGoodGuy ? 0 : 1);
		if (this.TurnEnded != null)
		{
			this.TurnEnded(this, new EventArgs());
		}
		// A channeling good guy is skipped, and so is any character whose turn CalculateTurnOrder
		// reports should not act. Enemies act even while channeling.
		if (characterShouldAct && (!character.IsChanneling() || !character.IsGoodGuy))
		{
			Units.Find((Unit c) => c.CharacterClass.UNIQUE_ID == character.UNIQUE_ID).OnTurnStart();
			foreach (Unit unit in Units)
			{
				unit.OnNewTurn();
			}
			Player curPlayer = Players.Find((Player p) => p.PlayerNumber.Equals(CurrentPlayerNumber));
			foreach (Player player in Players)
			{
				if (player is TioAiFlow)
				{
					// Yielding a plain value waits one frame, so this polls each AI flow until it
					// stops running, before the coroutines of every player, the next one included,
					// are stopped.
					while ((player as TioAiFlow).IsRunning)
					{
						yield return true;
					}
				}
				player.StopAllCoroutines();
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

	/// <summary>
	/// Unsubscribes first so the handler runs once per StartGame. Each cell's occupancy is cleared
	/// both ways, and its visuals are reset and hidden. An exception is logged and ends the cell
	/// loop. Clearing IsCellGridSetup makes the next _finishDeployment wait for CheckIfGridSetup
	/// again.
	/// </summary>
	private void OnCombatEnd(EndOfCombatReason reason)
	{
		EventManager.Instance.OnCombatEnd -= OnCombatEnd;
		try
		{
			foreach (Cell cell in Cells)
			{
				if (cell != null && cell.IsTaken)
				{
					Unit unitOfCell = GetUnitOfCell(cell);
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
	/// Returns the target plus the caster's neighbour one step clockwise from the direction to the
	/// target. A target to the RIGHT adds the DOWN_RIGHT cell. Missing cells are removed, and an
	/// unmatched direction leaves only the target.
	/// </summary>
	public static List<Cell> Get2CellsAroundUserNearTarget(Cell castingCell, Cell targetCell)
	{
		HexDirection hexDirection = Hexagon.GetHexDirection(castingCell, targetCell);
		List<Cell> cells = new List<Cell>();
		cells.Add(targetCell);
		switch (hexDirection)
		{
			case HexDirection.DOWN_LEFT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.LEFT));
				break;
			case HexDirection.DOWN_RIGHT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.DOWN_LEFT));
				break;
			case HexDirection.UP_LEFT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.UP_RIGHT));
				break;
			case HexDirection.UP_RIGHT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.RIGHT));
				break;
			case HexDirection.LEFT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.UP_LEFT));
				break;
			case HexDirection.RIGHT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.DOWN_RIGHT));
				break;
		}
		cells.RemoveAll((Cell c) => c == null);
		return cells;
	}

	/// <summary>
	/// Returns the target plus the caster's two neighbours on either side of the direction to the
	/// target. A target to the LEFT adds the DOWN_LEFT and UP_LEFT cells. Null cells are dropped.
	/// </summary>
	public static List<Cell> Get3CellsAroundUserNearTarget(Cell castingCell, Cell targetCell)
	{
		HexDirection hexDirection = Hexagon.GetHexDirection(castingCell, targetCell);
		List<Cell> cells = new List<Cell>();
		cells.Add(targetCell);
		switch (hexDirection)
		{
			case HexDirection.DOWN_LEFT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.LEFT));
				cells.Add(castingCell.GetCelInDirection(HexDirection.DOWN_RIGHT));
				break;
			case HexDirection.DOWN_RIGHT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.RIGHT));
				cells.Add(castingCell.GetCelInDirection(HexDirection.DOWN_LEFT));
				break;
			case HexDirection.UP_LEFT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.UP_RIGHT));
				cells.Add(castingCell.GetCelInDirection(HexDirection.LEFT));
				break;
			case HexDirection.UP_RIGHT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.UP_LEFT));
				cells.Add(castingCell.GetCelInDirection(HexDirection.RIGHT));
				break;
			case HexDirection.LEFT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.DOWN_LEFT));
				cells.Add(castingCell.GetCelInDirection(HexDirection.UP_LEFT));
				break;
			case HexDirection.RIGHT:
				cells.Add(castingCell.GetCelInDirection(HexDirection.DOWN_RIGHT));
				cells.Add(castingCell.GetCelInDirection(HexDirection.UP_RIGHT));
				break;
		}
		cells.RemoveAll((Cell c) => c == null);
		return cells;
	}
}
