public abstract class CellGridState
{
	protected CellGrid _cellGrid;

	protected CellGridState(CellGrid cellGrid)
	{
		_cellGrid = cellGrid;
	}

	public virtual void OnStateEnter()
	{
	}

	public virtual void OnStateExit()
	{
	}

	public virtual void RefreshCellStates()
	{
	}

	public virtual void OnCellDeselected(Cell cell)
	{
		if (cell != null)
		{
			cell.UnMark();
		}
	}

	public virtual void OnCellSelected(Cell cell)
	{
		if (cell != null)
		{
			cell.MarkAsHighlighted();
		}
	}

	public virtual void OnCellMouseOver(Cell cell)
	{
	}

	public virtual void OnCellClicked(Cell cell)
	{
	}

	public virtual void OnCellClickedReleased(Cell cell)
	{
	}

	public virtual void OnUnitClicked(Unit unit)
	{
	}

	/// <summary>
	/// Run at the end of a state's OnStateEnter: a cell that the pointer is already over gets the
	/// hover handling of the new state, as if the pointer had just entered it.
	/// </summary>
	protected void OnStateEnterPost()
	{
		Cell hovered = _cellGrid.CurrentCellHighlighted;
		if (hovered != null)
		{
			OnCellSelected(hovered);
		}
	}

	public override string ToString()
	{
		return GetType().Name;
	}
}
