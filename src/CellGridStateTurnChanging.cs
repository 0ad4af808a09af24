/// <summary>
/// Class of the state when we are transitioning from a character turn to another
/// </summary>
class CellGridStateTurnChanging : CellGridState
{
	/// <summary>
	/// This state adds no behaviour of its own to the base state.
	/// </summary>
	public CellGridStateTurnChanging(CellGrid cellGrid)
		: base(cellGrid)
	{
	}

}
