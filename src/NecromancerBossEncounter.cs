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

        Cell firstNpcCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(position);
        firstNpcCell.SetOccupiedObject(NPCs[0].GetComponent<BaseUnitStageObject>());

        NpcCells.Add(firstNpcCell);
        NPCs[0].GetComponent<BaseUnitStageObject>().Cell = firstNpcCell;
        NPCs[0].transform.position = firstNpcCell.transform.position;
        NPCs[0].GetComponent<BaseUnitStageObject>().SetFacing(false);

        // Queries the position one cell to the left of the first NPC, so each NPC gets its own cell,
        // and that cell's occupant is the second NPC.
        Cell secondNpcCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(position + new Vector3(-CellGrid.WIDTH_OF_CELL, 0, 0));
        secondNpcCell.SetOccupiedObject(NPCs[1].GetComponent<BaseUnitStageObject>());

        NpcCells.Add(secondNpcCell);
        NPCs[1].GetComponent<BaseUnitStageObject>().Cell = secondNpcCell;
        NPCs[1].transform.position = secondNpcCell.transform.position;
        NPCs[1].GetComponent<BaseUnitStageObject>().SetFacing(false);
    }
}
