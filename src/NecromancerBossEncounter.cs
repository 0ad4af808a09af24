using UnityEngine;
using TIO;

public class NecromancerBossEncounter : BossEncounter
{
    protected override void SetNpcPositions()
    {
        // Target point is one cell in from the right edge, halfway up the grid.
        float x = CellGrid.FarRightX - CellGrid.WIDTH_OF_CELL;
        float y = CellGrid.BottomY + (CellGrid.TopY - CellGrid.BottomY) * 0.5f;

        Vector3 position = new Vector3(x, y, 0);

        Cell cell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(position);
        cell.SetOccupiedObject(NPCs[0].GetComponent<BaseUnitStageObject>());

        NpcCells.Add(cell);
        NPCs[0].GetComponent<BaseUnitStageObject>().Cell = cell;
        NPCs[0].transform.position = cell.transform.position;
        NPCs[0].GetComponent<BaseUnitStageObject>().SetFacing(false);

        // Queries the position one cell to the left of the first NPC, so each NPC gets its own cell,
        // and that cell's occupant is the second NPC.
        Cell cell2 = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(position + new Vector3(-CellGrid.WIDTH_OF_CELL, 0, 0));
        cell2.SetOccupiedObject(NPCs[1].GetComponent<BaseUnitStageObject>());

        NpcCells.Add(cell2);
        NPCs[1].GetComponent<BaseUnitStageObject>().Cell = cell2;
        NPCs[1].transform.position = cell2.transform.position;
        NPCs[1].GetComponent<BaseUnitStageObject>().SetFacing(false);
    }
}
