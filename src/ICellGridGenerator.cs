using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the scripts that build the cells of a grid under CellsParent.
/// </summary>
public abstract class ICellGridGenerator : MonoBehaviour
{
	public Transform CellsParent;

	public abstract List<Cell> GenerateGrid();
}
