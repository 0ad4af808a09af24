using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The combat grid on the engine stand-in: a rectangle of hexes in rows (odd rows half a cell to the
/// right), as the Dungeon scene lays them out under the CellGrid object.
/// </summary>
[Collection("Engine")]
public class CombatTests
{
	const int Cols = 6;
	const int Rows = 5;

	static MyHexagon[,] MakeGrid(Transform parent)
	{
		var cells = new MyHexagon[Cols, Rows];
		for (int row = 0; row < Rows; row++)
		{
			for (int col = 0; col < Cols; col++)
			{
				var go = new GameObject("Hex" + col + "_" + row);
				go.transform.SetParent(parent, false);
				go.transform.localPosition = new Vector3(col * CellGrid.WIDTH_OF_CELL + (row % 2) * CellGrid.WIDTH_OF_CELL / 2f, -row * CellGrid.HEIGHT_OF_CELL, 0);
				var hex = go.AddComponent<MyHexagon>();
				hex.OffsetCoord = new Vector2(col, row);
				hex.MovementCost = 1;
				hex.ValidHexInCombat = true;
				cells[col, row] = hex;
			}
		}
		return cells;
	}

	static List<Cell> All(MyHexagon[,] grid)
	{
		var list = new List<Cell>();
		foreach (var c in grid)
		{
			list.Add(c);
		}
		return list;
	}

	[Fact]
	public void HexGridFindsNeighboursDirectionsAndDistances()
	{
		Program.Start(false);
		var grid = MakeGrid(new GameObject("CellGrid").transform);

		Assert.Same(grid[3, 2], grid[2, 2].GetCelInDirection(HexDirection.RIGHT));
		// Even row: the cells above are one column to the left; odd row: the same column.
		Assert.Same(grid[1, 1], grid[2, 2].GetCelInDirection(HexDirection.UP_LEFT));
		Assert.Same(grid[2, 0], grid[2, 1].GetCelInDirection(HexDirection.UP_LEFT));
		Assert.Same(grid[3, 0], grid[2, 1].GetCelInDirection(HexDirection.UP_RIGHT));
		Assert.Equal(6, grid[2, 2].GetNeighbours().Count);
		Assert.Equal(2, grid[0, 0].GetNeighbours().Count);

		Assert.Equal(4, grid[0, 0].GetDistance(grid[3, 2]));
		Assert.Equal(HexDirection.RIGHT, Hexagon.GetHexDirection(grid[0, 2], grid[4, 2]));
		Assert.Equal(HexDirection.DOWN_RIGHT, Hexagon.GetOppositeDirection(HexDirection.UP_LEFT));
		// One step on from a cell, away from an attacker next to it.
		Assert.Same(grid[4, 2], grid[3, 2].GetCellBehind(grid[2, 2]));
	}

	[Fact]
	public void UnitPathGoesAroundTakenCellsAndStopsAtWalls()
	{
		Program.Start(false);
		var grid = MakeGrid(new GameObject("CellGrid").transform);
		var unit = new GameObject("Unit").AddComponent<BaseUnitStageObject>();

		// A wall across the middle row with one gap at column 5.
		var wall = new GameObject("Wall");
		for (int col = 0; col < 5; col++)
		{
			grid[col, 2].SetOccupiedObject(wall);
		}

		List<Cell> path = unit.FindPath(grid[0, 0], All(grid), grid[0, 4]);
		Assert.NotEmpty(path);
		Assert.Same(grid[0, 4], path[0]);
		Assert.Contains(grid[5, 2], path);
		foreach (Cell step in path)
		{
			Assert.False(step.IsTaken);
		}
		// Each step of the path is one hex on from the next.
		for (int i = 0; i + 1 < path.Count; i++)
		{
			Assert.Equal(1, path[i].GetDistance(path[i + 1]));
		}

		grid[5, 2].SetOccupiedObject(wall);
		Assert.Empty(unit.FindPath(grid[0, 0], All(grid), grid[0, 4]));
	}

	[Fact]
	public void PathPrefersCheaperCells()
	{
		Program.Start(false);
		var grid = MakeGrid(new GameObject("CellGrid").transform);
		var unit = new GameObject("Unit").AddComponent<BaseUnitStageObject>();
		// The straight line along row 0 is mud; the detour through row 1 is cheaper.
		for (int col = 1; col < 5; col++)
		{
			grid[col, 0].MovementCost = 10;
		}

		List<Cell> path = unit.FindPath(grid[0, 0], All(grid), grid[5, 0]);
		int cost = 0;
		foreach (Cell step in path)
		{
			cost += step.MovementCost;
		}
		Assert.True(cost < 10, "cost " + cost);
	}

	[Fact]
	public void NeighbourOpponentsSkipIgnoredAndEmptyCells()
	{
		Program.Start(false);
		var grid = MakeGrid(new GameObject("CellGrid").transform);
		Assert.Empty(grid[2, 2].GetNeighbourOpponents(true, null));
		Assert.Empty(grid[2, 2].GetValidCellNeighboursWithUnits());
		grid[3, 2].ValidHexInCombat = false;
		Assert.Equal(5, grid[2, 2].GetValidCellNeighbours().Count);
		Assert.Equal(2, grid[2, 2].GetValidCellNeighboursInArc(HexDirection.RIGHT).Count);
	}

	[Fact]
	public void MovementRangeCountsPathCostNotDistance()
	{
		Program.Start(false);
		var grid = MakeGrid(new GameObject("CellGrid").transform);
		var unit = new GameObject("Unit").AddComponent<BaseUnitStageObject>();

		List<Cell> open = unit.GetAvailableDestinationsFromCell(grid[2, 2], All(grid), 2);
		int withinTwo = 0;
		foreach (Cell c in All(grid))
		{
			if (c != grid[2, 2] && c.GetDistance(grid[2, 2]) <= 2)
			{
				withinTwo++;
			}
		}
		Assert.Equal(withinTwo, open.Count);

		// Mud right of the unit: it and the cell beyond it (only reached through it) drop out.
		grid[3, 2].MovementCost = 3;
		List<Cell> muddy = unit.GetAvailableDestinationsFromCell(grid[2, 2], All(grid), 2);
		Assert.DoesNotContain(grid[3, 2], muddy);
		Assert.DoesNotContain(grid[4, 2], muddy);
		Assert.Contains(grid[3, 1], muddy);
		Assert.Equal(withinTwo - 2, muddy.Count);
	}

	[Fact]
	public void SweepArcsTakeTheCasterNeighboursBesideTheTarget()
	{
		Program.Start(false);
		var grid = MakeGrid(new GameObject("CellGrid").transform);
		List<Cell> three = CellGrid.Get3CellsAroundUserNearTarget(grid[2, 2], grid[3, 2]);
		Assert.Equal(new List<Cell> { grid[3, 2], grid[2, 3], grid[2, 1] }, three);
		// At the grid's edge the missing neighbour is left out.
		Assert.Equal(2, CellGrid.Get3CellsAroundUserNearTarget(grid[0, 0], grid[1, 0]).Count);
	}

	class RecordingState : CellGridState
	{
		public readonly List<string> Calls = new List<string>();
		public RecordingState(CellGrid grid) : base(grid) { }
		public override void OnStateEnter() { Calls.Add("enter"); }
		public override void OnStateExit() { Calls.Add("exit"); }
		public override void OnCellClicked(Cell cell) { Calls.Add("clicked " + cell.name); }
		public override void OnCellClickedReleased(Cell cell) { Calls.Add("released " + cell.name); }
	}

	[Fact]
	public void CellGridCollectsItsCellsAndSidesAndHandsClicksToItsState()
	{
		Program.Start(false);
		var gridObject = new GameObject("CellGrid");
		gridObject.SetActive(false);
		var grid = gridObject.AddComponent<CellGrid>();
		var sides = new GameObject("Players");
		foreach (int number in new[] { 1, 0 })
		{
			var side = new GameObject("Player" + number);
			side.transform.SetParent(sides.transform, false);
			side.AddComponent<Player>().PlayerNumber = number;
		}
		grid.PlayersParent = sides.transform;
		var cells = MakeGrid(gridObject.transform);
		gridObject.SetActive(true);

		Assert.Equal(Cols * Rows, grid.Cells.Count);
		Assert.Equal(2, grid.NumberOfPlayers);
		Assert.Equal(0, grid.CurrentPlayerNumber);
		Assert.IsType<CellGridStateGameOver>(grid.CellGridState);

		var first = new RecordingState(grid);
		grid.CellGridState = first;
		var second = new RecordingState(grid);
		grid.CellGridState = second;
		Assert.Equal(new List<string> { "enter", "exit" }, first.Calls);

		cells[2, 3].OnClick();
		Assert.Equal(new List<string> { "enter", "clicked Hex2_3", "released Hex2_3" }, second.Calls);
		// A corner cell and its two neighbours.
		Assert.Equal(3, grid.GetCellsInRange(cells[0, 0], 1).Count);
	}
}
