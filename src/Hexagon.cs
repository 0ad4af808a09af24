/*
 * Gives hex cells their geometry. Offset coordinates are converted to cube coordinates for
 * distances and direction steps, and each step is converted back to offset coordinates to find the
 * neighbouring cell among the children of the same parent. That lookup uses a static index per
 * parent transform, shared by all cells of one grid. The index is rebuilt when the child count
 * changes or when a found entry no longer matches. Every neighbour query goes through
 * GetCelInDirection; the static helpers add direction finding, flanking checks and the cells
 * beside an attack.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hex cell. Neighbours and distances come from the offset coordinates (column, row; rows count
/// downwards) of the cells that share this cell's parent (the cell grid), converted to cube
/// coordinates. Directions are numbered around the hex (see HexDirection).
/// </summary>
public abstract class Hexagon : Cell
{
	public HexGridType HexGridType;

	// Cube steps (x, z) for LEFT, UP_LEFT, UP_RIGHT, RIGHT, DOWN_RIGHT, DOWN_LEFT; y = -x - z.
	private static readonly int[] DirX = { -1, 0, 1, 1, 0, -1 };
	/// <summary>
	/// Index d is HexDirection d, and entries d and d + 3 are negatives of each other: RIGHT (3)
	/// steps (1, 0) and LEFT (0) steps (-1, 0).
	/// </summary>
	private static readonly int[] DirZ = { 0, -1, -1, 0, 1, 1 };

	private class SiblingIndex
	{
		public int ChildCount;
		public Dictionary<(int, int), Hexagon> ByCoord = new Dictionary<(int, int), Hexagon>();
	}

	/// <summary>
	/// Keyed by the parent transform, so one index serves every cell of a grid.
	/// </summary>
	private static readonly Dictionary<Transform, SiblingIndex> Indexes = new Dictionary<Transform, SiblingIndex>();

	#region Coordinates

	private (int x, int z) Cube
	{
		get
		{
			int col = Mathf.RoundToInt(OffsetCoord.x);
			int row = Mathf.RoundToInt(OffsetCoord.y);
			if (HexGridType == HexGridType.odd_q)
			{
				// odd_q: col 3, row 4 gives cube (3, 4 - 1) = (3, 3). Subtracting col & 1 first
				// keeps the division exact for negative columns too.
				return (col, row - (col - (col & 1)) / 2);
			}
			// odd_r: col 2, row 3 gives cube (2 - 1, 3) = (1, 3).
			return (col - (row - (row & 1)) / 2, row);
		}
	}

	private (int col, int row) ToOffset(int x, int z)
	{
		if (HexGridType == HexGridType.odd_q)
		{
			return (x, z + (x - (x & 1)) / 2);
		}
		// Inverse of Cube: cube (1, 3) under odd_r gives back col 2, row 3.
		return (x + (z - (z & 1)) / 2, z);
	}

	/// <summary>
	/// The distance is the largest absolute cube delta, with y taken as -x - z. From (0, 0) to (2,
	/// -1) the deltas are -2, 1 and 1, so the distance is 2.
	/// </summary>
	private static int CubeDistance((int x, int z) a, (int x, int z) b)
	{
		int dx = a.x - b.x;
		int dz = a.z - b.z;
		int dy = -dx - dz;
		return Mathf.Max(Mathf.Abs(dx), Mathf.Max(Mathf.Abs(dy), Mathf.Abs(dz)));
	}

	private Hexagon FindSibling(int col, int row)
	{
		Transform parent = transform.parent;
		if (parent == null)
		{
			return null;
		}
		SiblingIndex index;
		// A parent not seen before, or one whose child count has changed, gets a new index.
		if (!Indexes.TryGetValue(parent, out index) || index.ChildCount != parent.childCount)
		{
			index = BuildIndex(parent);
		}
		Hexagon hex;
		if (index.ByCoord.TryGetValue((col, row), out hex))
		{
			// A cell that was destroyed or given new coordinates since the index was built makes
			// the index stale: build it again.
			if (hex == null || Mathf.RoundToInt(hex.OffsetCoord.x) != col || Mathf.RoundToInt(hex.OffsetCoord.y) != row)
			{
				index = BuildIndex(parent);
				// If the cell is not in the rebuilt index, hex ends up null.
				index.ByCoord.TryGetValue((col, row), out hex);
			}
		}
		return hex;
	}

	/// <summary>
	/// Keys every hexagon child by its rounded offset coordinates; when two children share a
	/// coordinate, the later child wins. The result replaces any cached index for that parent.
	/// </summary>
	private static SiblingIndex BuildIndex(Transform parent)
	{
		SiblingIndex index = new SiblingIndex { ChildCount = parent.childCount };
		for (int i = 0; i < parent.childCount; i++)
		{
			Hexagon hex = parent.GetChild(i).GetComponent<Hexagon>();
			if (hex != null)
			{
				index.ByCoord[(Mathf.RoundToInt(hex.OffsetCoord.x), Mathf.RoundToInt(hex.OffsetCoord.y))] = hex;
			}
		}
		Indexes[parent] = index;
		return index;
	}

	#endregion

	#region Cell

	public override int GetDistance(Cell other)
	{
		Hexagon hex = other as Hexagon;
		if (hex == null)
		{
			return int.MaxValue;
		}
		return CubeDistance(Cube, hex.Cube);
	}

	public override Cell GetCelInDirection(int direction)
	{
		// Directions outside 0..5, TOTAL_DIRECTIONS included, give null. A step off the grid gives
		// null as well.
		if (direction < 0 || direction >= (int)HexDirection.TOTAL_DIRECTIONS)
		{
			return null;
		}
		var cube = Cube;
		var offset = ToOffset(cube.x + DirX[direction], cube.z + DirZ[direction]);
		return FindSibling(offset.col, offset.row);
	}

	public override Cell GetCelInDirection(HexDirection direction)
	{
		return GetCelInDirection((int)direction);
	}

	/// <summary>
	/// Tries the six directions in HexDirection order and skips missing cells, so edge cells have
	/// fewer than six neighbours.
	/// </summary>
	public override List<Cell> GetNeighbours()
	{
		List<Cell> neighbours = new List<Cell>();
		for (int d = 0; d < (int)HexDirection.TOTAL_DIRECTIONS; d++)
		{
			Cell cell = GetCelInDirection(d);
			if (cell != null)
			{
				neighbours.Add(cell);
			}
		}
		return neighbours;
	}

	public override List<Cell> GetNeighbours(List<Cell> cells)
	{
		List<Cell> neighbours = new List<Cell>();
		foreach (Cell cell in cells)
		{
			if (cell != null && cell != this && GetDistance(cell) == 1)
			{
				neighbours.Add(cell);
			}
		}
		return neighbours;
	}

	public override List<Cell> GetNeighbours(bool randomizeOrder)
	{
		List<Cell> neighbours = GetNeighbours();
		if (randomizeOrder)
		{
			// Fisher-Yates shuffle. Random.Range with int bounds excludes its upper bound, hence i
			// + 1.
			for (int i = neighbours.Count - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				Cell t = neighbours[i];
				neighbours[i] = neighbours[j];
				neighbours[j] = t;
			}
		}
		return neighbours;
	}

	public override List<Cell> GetValidCellNeighbours()
	{
		return GetNeighbours().FindAll(c => c.ValidHexInCombat);
	}

	public override List<Cell> GetValidCellNeighboursWithUnits()
	{
		return GetNeighbours().FindAll(c => c.ValidHexInCombat && c.Unit != null);
	}

	public override List<Cell> GetValidCellNeighboursNotOccupied()
	{
		return GetNeighbours().FindAll(c => c.ValidHexInCombat && c.CanWeStandHere);
	}

	public override List<Cell> GetValidCellNeighboursInArc(HexDirection dir)
	{
		List<Cell> arc = new List<Cell>();
		if (dir == HexDirection.TOTAL_DIRECTIONS)
		{
			return arc;
		}
		int total = (int)HexDirection.TOTAL_DIRECTIONS;
		// Takes the given direction and the two beside it, wrapping around: LEFT (0) gives 5, 0
		// and 1.
		foreach (int d in new[] { ((int)dir + total - 1) % total, (int)dir, ((int)dir + 1) % total })
		{
			Cell cell = GetCelInDirection(d);
			if (cell != null && cell.ValidHexInCombat)
			{
				arc.Add(cell);
			}
		}
		return arc;
	}

	public override List<Unit> GetNeighbourOpponents(bool onlyIncludePlayers = false, Cell ignoreCell = null, bool includeFriendlies = false)
	{
		List<Unit> units = new List<Unit>();
		foreach (Cell cell in GetNeighbours())
		{
			if (cell == ignoreCell || cell.Unit == null || !cell.ValidHexInCombat)
			{
				continue;
			}
			BaseClass character = cell.Unit.CharacterClass;
			if (character == null || !character.IsAlive)
			{
				continue;
			}
			// Without includeFriendlies, a living unit is kept when IsGoodGuy equals
			// onlyIncludePlayers. The default therefore keeps units whose IsGoodGuy is false.
			if (includeFriendlies || character.IsGoodGuy == onlyIncludePlayers)
			{
				units.Add(cell.Unit);
			}
		}
		return units;
	}

	/// <summary>
	/// Picks the free, valid neighbour whose nearest living opponent, searched over all sibling
	/// cells, is farthest away; on a tie the first neighbour stays. With no opponents every
	/// candidate scores int.MaxValue, so the first free neighbour wins. With no free neighbour the
	/// result is null.
	/// </summary>
	public override Cell GetNeighbourFarthestFromEnemy(bool isGoodGuy)
	{
		List<Cell> opponentCells = new List<Cell>();
		foreach (Cell cell in transform.parent != null ? SiblingCells() : new List<Cell>())
		{
			if (cell.Unit != null && cell.Unit.CharacterClass != null && cell.Unit.CharacterClass.IsAlive && cell.Unit.CharacterClass.IsGoodGuy != isGoodGuy)
			{
				opponentCells.Add(cell);
			}
		}
		Cell best = null;
		int bestDistance = -1;
		foreach (Cell cell in GetValidCellNeighboursNotOccupied())
		{
			int nearest = int.MaxValue;
			foreach (Cell opponent in opponentCells)
			{
				nearest = Mathf.Min(nearest, cell.GetDistance(opponent));
			}
			if (nearest > bestDistance)
			{
				bestDistance = nearest;
				best = cell;
			}
		}
		return best;
	}

	/// <summary>
	/// Walks the parent's children directly, without the index, and keeps every Cell, not only
	/// hexagons.
	/// </summary>
	private List<Cell> SiblingCells()
	{
		List<Cell> cells = new List<Cell>();
		for (int i = 0; i < transform.parent.childCount; i++)
		{
			Cell cell = transform.parent.GetChild(i).GetComponent<Cell>();
			if (cell != null)
			{
				cells.Add(cell);
			}
		}
		return cells;
	}

	public override Vector3 GetCellDimensions()
	{
		return new Vector3(CellGrid.WIDTH_OF_CELL, CellGrid.HEIGHT_OF_CELL, 0f);
	}

	#endregion

	#region Directions

	/// <summary>
	/// The direction from one cell towards another: exact for neighbours, else the direction
	/// whose step points closest to the line between them (cube coordinates, so the answer does
	/// not depend on where the cells are drawn). A cell towards itself gives TOTAL_DIRECTIONS.
	/// </summary>
	public static HexDirection GetHexDirection(Cell from, Cell to)
	{
		Hexagon a = from as Hexagon;
		Hexagon b = to as Hexagon;
		if (a == null || b == null)
		{
			return HexDirection.TOTAL_DIRECTIONS;
		}
		var ca = a.Cube;
		var cb = b.Cube;
		int dx = cb.x - ca.x;
		int dz = cb.z - ca.z;
		if (dx == 0 && dz == 0)
		{
			return HexDirection.TOTAL_DIRECTIONS;
		}
		// Turns the cube delta into a flat vector and picks the direction whose step has the
		// largest dot product with it. The 0.0001 margin keeps the lower-numbered direction on a
		// near tie.
		Vector2 v = Flat(dx, dz);
		int best = 0;
		float bestDot = float.MinValue;
		for (int d = 0; d < (int)HexDirection.TOTAL_DIRECTIONS; d++)
		{
			float dot = Vector2.Dot(v, Flat(DirX[d], DirZ[d]));
			if (dot > bestDot + 0.0001f)
			{
				bestDot = dot;
				best = d;
			}
		}
		return (HexDirection)best;
	}

	private static Vector2 Flat(int x, int z)
	{
		// z moves half a unit across and sqrt(3)/2 down, so RIGHT (1, 0) lies at (1, 0) and
		// DOWN_RIGHT (0, 1) at (0.5, -0.866), sixty degrees apart.
		return new Vector2(x + z * 0.5f, -z * 0.8660254f);
	}

	public static HexDirection GetOppositeDirection(HexDirection dir)
	{
		if (dir == HexDirection.TOTAL_DIRECTIONS)
		{
			return dir;
		}
		return (HexDirection)(((int)dir + 3) % (int)HexDirection.TOTAL_DIRECTIONS);
	}

	/// <summary>
	/// A character is flanked when two opponents able to flank stand on opposite sides of its
	/// cell. A flanking ice wall counts as a good-guy opponent. The "IgnoreFlank" buff protects.
	/// </summary>
	public static bool CheckIfFlanked(BaseClass character)
	{
		if (character == null || !character.IsAlive || character.StageObject == null || character.StageObject.Cell == null)
		{
			return false;
		}
		if (character.HasBuff("IgnoreFlank"))
		{
			return false;
		}
		Cell cell = character.StageObject.Cell;
		// d and d + 3 together cover the three opposite pairs, each checked once.
		for (int d = 0; d < 3; d++)
		{
			if (IsFlankerFor(character, cell.GetCelInDirection(d)) && IsFlankerFor(character, cell.GetCelInDirection(d + 3)))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsFlankerFor(BaseClass character, Cell cell)
	{
		if (cell == null || !cell.ValidHexInCombat)
		{
			return false;
		}
		// An occupied cell is decided by its unit alone and never falls through to the ice wall
		// check.
		if (cell.Unit != null && cell.Unit.CharacterClass != null)
		{
			BaseClass other = cell.Unit.CharacterClass;
			return other.IsAlive && other.IsGoodGuy != character.IsGoodGuy && other.CanFlank;
		}
		// An empty cell can flank through an ice wall on it only when the character is not a good
		// guy.
		if (!character.IsGoodGuy && CombatEngineTIO.Instance != null)
		{
			foreach (EffectedTile tile in CombatEngineTIO.Instance.EffectedTiles)
			{
				IceWallTile wall = tile as IceWallTile;
				if (wall != null && wall.CanFlank && wall.OurCell == cell)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the cells beside the target, seen from the attacker. First comes the pair one step
	/// either side of the attack direction; then, unless onlyHexesAwayFromDestination is set, the
	/// pair two steps either side. Each pair is in random order. Cells that are not a valid
	/// MyHexagon are dropped, and so are occupied ones when onlyIfNotOccupied is set.
	/// </summary>
	public static List<MyHexagon> GetHexToSidesRandomly(Cell attackerCell, Cell cell, bool onlyIfNotOccupied, bool onlyHexesAwayFromDestination)
	{
		List<MyHexagon> sides = new List<MyHexagon>();
		HexDirection dir = GetHexDirection(attackerCell, cell);
		if (dir == HexDirection.TOTAL_DIRECTIONS)
		{
			return sides;
		}
		int d = (int)dir;
		int total = (int)HexDirection.TOTAL_DIRECTIONS;
		// For an attack going RIGHT (3), the first pair is 4 and 2 and the second is 5 and 1.
		List<int[]> pairs = new List<int[]> { new[] { (d + 1) % total, (d + total - 1) % total } };
		if (!onlyHexesAwayFromDestination)
		{
			pairs.Add(new[] { (d + 2) % total, (d + total - 2) % total });
		}
		foreach (int[] pair in pairs)
		{
			if (Random.Range(0, 2) == 1)
			{
				int t = pair[0];
				pair[0] = pair[1];
				pair[1] = t;
			}
			foreach (int side in pair)
			{
				MyHexagon hex = cell.GetCelInDirection(side) as MyHexagon;
				if (hex == null || !hex.ValidHexInCombat)
				{
					continue;
				}
				if (onlyIfNotOccupied && !hex.CanWeStandHere)
				{
					continue;
				}
				sides.Add(hex);
			}
		}
		return sides;
	}

	#endregion
}
