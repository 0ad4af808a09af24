/// <summary>
/// class of a state when its AI turn
/// </summary>
public class CellGridStateAiTurn : CellGridState
{
  public CellGridStateAiTurn(CellGrid cellGrid) : base(cellGrid)
  {
  }

  /// <summary>
  /// when enter in the state, unmark all hexes
  /// </summary>
  public override void OnStateEnter()
  {
    base.OnStateEnter();
    // The computer's turn shows no highlights, so every cell is unmarked.
    foreach (Cell c in _cellGrid.Cells)
    {
      c.UnMark();
    }
  }
}
