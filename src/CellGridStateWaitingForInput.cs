/// <summary>
/// Idle grid state. On entry it marks the cell of the unit whose combat turn it is. A click on a
/// unit, or on its cell, switches to the unit-selected state only for a good-guy unit of the
/// current player whose turn it is.
/// </summary>
public class CellGridStateWaitingForInput : CellGridState
{
	private Unit _unit;

	public CellGridStateWaitingForInput(CellGrid cellGrid, Unit unit = null) : base(cellGrid)
	{
		_unit = unit;
	}

	public override void OnStateEnter()
	{
		base.OnStateEnter();
		if (IsUnitsTurn(_unit) && _unit.Cell != null)
		{
			_unit.Cell.MarkAsCurrentTurn(_unit.CharacterClass.IsGoodGuy);
		}
	}

	public override void OnCellClicked(Cell cell)
	{
		if (cell != null && cell.Unit != null)
		{
			OnUnitClicked(cell.Unit);
		}
	}

	public override void OnUnitClicked(Unit unit)
	{
		if (IsUnitsTurn(unit) && unit.CharacterClass.IsGoodGuy && unit.PlayerNumber == _cellGrid.CurrentPlayerNumber)
		{
			_cellGrid.CellGridState = new CellGridStateUnitSelected(_cellGrid, unit);
		}
	}

	private static bool IsUnitsTurn(Unit unit)
	{
		// False on any null along the chain, so callers may pass a null unit, and on entry nothing
		// is marked.
		return unit != null && unit.CharacterClass != null && CombatEngineTIO.Instance != null
			&& CombatEngineTIO.Instance.IsCombatActive
			&& CombatEngineTIO.Instance.GetCurrentCharactersTurn() == unit.CharacterClass;
	}
}
