/*
 * Marks the Cell above this object as one for the combat grid to avoid while the object is
 * enabled, and removes the mark when it is disabled.
 */
using UnityEngine;

public class AvoidCell : MonoBehaviour
{
	private Cell mRegisteredCell;

	public Cell OurCell
	{
		get { return GetComponentInParent<Cell>(); }
	}

	private void OnEnable()
	{
		// The cell is kept so OnDisable removes the same cell it added, even if the parent has
		// changed.
		mRegisteredCell = OurCell;
		CellGrid grid = GetGrid();
		if (grid != null && mRegisteredCell != null)
		{
			grid.AddCellToAvoid(mRegisteredCell);
		}
	}

	private void OnDisable()
	{
		CellGrid grid = GetGrid();
		if (grid != null && mRegisteredCell != null)
		{
			grid.RemoveCellToAvoid(mRegisteredCell);
		}
		mRegisteredCell = null;
	}

	private static CellGrid GetGrid()
	{
		return CombatEngineTIO.Instance != null ? CombatEngineTIO.Instance.CellGrid : null;
	}
}
