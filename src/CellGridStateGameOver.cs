/// <summary>
/// Class of the state when the combat ends
/// </summary>
public class CellGridStateGameOver : CellGridState
{
  public CellGridStateGameOver(CellGrid cellGrid) : base(cellGrid)
  {
  }

  /// <summary>
  /// Empty and without a base call, so entering this state changes nothing here.
  /// </summary>
  public override void OnStateEnter()
  {
  }
}
