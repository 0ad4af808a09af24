/// <summary>
/// Base of the states of the combat grid. The grid passes the pointer's cell events to its
/// current state; the base only shows the plain hover highlight.
/// </summary>
public abstract class CellGridState
{
	protected CellGrid _cellGrid;

	protected CellGridState(CellGrid cellGrid)
	{
		_cellGrid = cellGrid;
	}

	/// <summary>
	/// Called by the grid when this state becomes current.
	/// </summary>
	public virtual void OnStateEnter()
	{
	}

	/// <summary>
	/// Called by the grid when another state takes over.
	/// </summary>
	public virtual void OnStateExit()
	{
	}

	/// <summary>
	/// States that mark cells redraw their markings here.
	/// </summary>
	public virtual void RefreshCellStates()
	{
	}

	/// <summary>
	/// The pointer left the cell: its highlight goes.
	/// </summary>
	public virtual void OnCellDeselected(Cell cell)
	{
		if (cell != null)
		{
			cell.UnMark();
		}
	}

	/// <summary>
	/// The pointer entered the cell: it is highlighted.
	/// </summary>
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
