/*
 * Builds a triangle of hexagon cells from a prefab: column i holds Side - i cells, so Side 3 gives
 * 3 + 2 + 1 = 6 cells, each parented under CellsParent.
 */
using System.Collections.Generic;

using UnityEngine;
[ExecuteInEditMode]
public class TriangularHexGridGenerator : ICellGridGenerator {

    // Prefab of a hexagon
    public GameObject HexagonPrefab;

    public int Side;

    /// <summary>
    /// Generate HexaCell objects
    /// </summary>
    /// <returns>List of created hexagons</returns>
    public override List<Cell> GenerateGrid()
    {
        List<Cell> createdHexagons = new List<Cell>();

        if (HexagonPrefab.GetComponent<Hexagon>() == null)
        {
            Debug.LogError("Invalid hexagon prefab provided");
            return createdHexagons;
        }

        for (int i = 0; i < Side; i++)
        {
            for (int j = 0; j < Side - i; j++)
            {
                GameObject obj = GameObject.Instantiate<GameObject>(HexagonPrefab);
                Vector3 dms = obj.GetComponent<Cell>().GetCellDimensions();
                // Columns step three quarters of a cell width and rise half a cell height per
                // column, so the hexes interlock. The offset row uses integer division: Side 3, i
                // 1, j 0 gives (1, 2).
                obj.transform.position = new Vector3(i * dms.x * 0.75f, i * dms.y * 0.5f + j * dms.y);
                obj.GetComponent<Hexagon>().OffsetCoord = new Vector2(i, Side - j - 1 - (i / 2));
                obj.GetComponent<Hexagon>().HexGridType = HexGridType.odd_q;
                obj.GetComponent<Hexagon>().MovementCost = 1;

                createdHexagons.Add(obj.GetComponent<Cell>());
                obj.transform.parent = CellsParent;
            }
        }

        return createdHexagons;
    }
}
