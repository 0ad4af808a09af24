/*
 * Event arguments built from a move's source cell, destination cell and path.
 */
using System;
using System.Collections.Generic;

public class MovementEventArgs : EventArgs
{
	public MovementEventArgs(Cell sourceCell, Cell destinationCell, List<Cell> path)
	{
	}
}
