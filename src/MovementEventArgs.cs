using System;
using System.Collections.Generic;

/// <summary>
/// Sent when a unit starts a move: where it came from, where it goes and the path between.
/// </summary>
public class MovementEventArgs : EventArgs
{
	public MovementEventArgs(Cell sourceCell, Cell destinationCell, List<Cell> path)
	{
	}
}
