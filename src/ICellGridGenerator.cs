/*
 * Base for components that generate a grid and return its cells, with a CellsParent transform.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ICellGridGenerator : MonoBehaviour
{
	public Transform CellsParent;

	public abstract List<Cell> GenerateGrid();
}
