/// <summary>
/// Class of a state when we see cell details
/// </summary>
public class CellGridStateCellDetails : CellGridState
{
  public CellGridStateCellDetails(CellGrid cellGrid) : base(cellGrid)
  {
  }

  /// <summary>
  /// An empty override, so leaving a cell keeps its out-of-range mark.
  /// </summary>
  public override void OnCellDeselected(Cell cell)
  {
  }

  /// <summary>
  /// do the _doLogic() function when the state is entered
  /// </summary>
  public override void OnStateEnter()
  {
    base.OnStateEnter();
    _doLogic();
  }

  /// <summary>
  /// mark all cells as out of range and destroy Line of Sight and PushPull objects if they exist
  /// </summary>
  public void _doLogic()
  {
    // Every cell is greyed out while details are shown.
    foreach (Cell c in _cellGrid.Cells)
    {
      c.MarkAsOutOfRange();
    }

    CombatEngineTIO.Instance.ClearLineOfSightObjects();
    CombatEngineTIO.Instance.ClearPushPullObjects();
  }
}
