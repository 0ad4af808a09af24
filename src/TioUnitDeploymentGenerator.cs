/*
 * Places combat units on a hex grid at the start of an encounter. SpawnUnits picks a random spawn
 * set from the current combat tile. It turns the set's offsets into shuffled deployment cells for
 * the player's side and world points for the other side. Then it moves each alive unit under
 * UnitsParent into place, snaps it to a nearby free cell and initializes it. The cell list copied
 * in SpawnUnits is the one SnapToGrid searches, so SnapToGrid finds no cells until SpawnUnits has
 * run; for escape encounters SpawnUnits also marks exit cells at the far edge of the grid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TioUnitDeploymentGenerator : MonoBehaviour, IUnitGenerator
{
    public Transform UnitsParent;
    public Transform CellsParent;
    /// <summary>
    /// Cells for the player's side, filled and shuffled by SpawnUnits; units without a set battle
    /// position take them in this order.
    /// </summary>
    public List<Cell> DeploymentHexList = new List<Cell>();
    /// <summary>
    /// World points for the opposing side, filled and shuffled alongside DeploymentHexList.
    /// </summary>
    public List<Vector3> EnemyPositions = new List<Vector3>();
    /// <summary>
    /// Working copy of the grid's cells; SnapToGrid searches only this list.
    /// </summary>
    private List<Cell> cells = new List<Cell>();
    /// <summary>
    /// Spawn Units
    /// </summary>
    /// <param name="unit"></param>
    public Unit SpawnUnit(BaseClass character, Cell cell, Unit unit)
    {
        // Occupies the cell with the character's stage object, then binds the unit to it and
        // initializes it; the unit is returned so the caller can collect it in one expression.
        cell.SetOccupiedObject(character.StageObject);
        unit.Cell = cell;
        unit.Initialize();
        return unit;
    }

    public List<Cell> GetDeploymentHexList()
    {
        // Returns a copy, so callers can change the list without altering the deployment order.
        return DeploymentHexList.ToList();
    }

    public List<Unit> SpawnUnits(List<Cell> originalCells)
    {
        
        // Clears the lists from any earlier encounter before they are rebuilt.
        DeploymentHexList = new List<Cell>();
        EnemyPositions = new List<Vector3>();
        CombatEngineTIO.Instance.CellGrid.ExitCombatCells = new List<Cell>();
        var DeploymentVectorList = new List<Vector3>();
        
        // Copied so SnapToGrid works on this encounter's cells without changing the caller's list.
        cells = new List<Cell>(originalCells);
        
        var party = PartyManager.Instance.GetCurrentAliveParty(false, true);
        for (int i = 0; i < party.Count; i++)
        {
            DeploymentVectorList.Add(party[i].StageObject.GetPosition());
        }
        var Units = new List<Unit>(); //List to return with all units
        var init = 0; //used to track item placement in the deployment list
        var init2 = 0; //used to track item placement in the unitsparent list
        var count = 0;

        for (int i = 0; i < UnitsParent.childCount; i++)
        {
            var unit = UnitsParent.GetChild(i).GetComponent<Unit>();
            if (unit != null)
            {
                var characterObj = unit.CharacterClass;
                if (characterObj != null && characterObj.IsAlive)
                {
                    if(!characterObj.IsGoodGuy)
                    {
                        count++;
                    }
                }
            }
        }
        List<UnitCollectionTileSpawnSet> spawnSets = new List<UnitCollectionTileSpawnSet>();
        UnitCollectionTileSpawnSet sel = null;
        // An ambush on either side uses the ambush layouts; otherwise the side the combat starts
        // on picks the left or right layouts.
        if(CombatEngineTIO.Instance.Ambushed || CombatEngineTIO.Instance.AmbushedEnemy)
        {
            spawnSets = TioDungeons.Instance.CurrentCombatTile.UnitSpawnCollectionsAmbushed.ToList();
        } else
        {
            if(CombatEngineTIO.Instance.StartCombatOnLeft)
            {
                spawnSets = TioDungeons.Instance.CurrentCombatTile.UnitSpawnCollectionsLeft.ToList();
            } else
            {
                spawnSets = TioDungeons.Instance.CurrentCombatTile.UnitSpawnCollectionsRight.ToList();
            }
        }
        // Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 may come
        // up; the chosen collection needs at least one set.
        sel = spawnSets[Random.Range(0, spawnSets.Count)];
        
        // When the party is ambushed the groupings swap, so the party takes the villain positions
        // and the enemies take the good-guy ones. AmbushedEnemy only chooses the collection above
        // and does not swap.
        List<UnitTileSpawnGrouping> goodGuyList = (CombatEngineTIO.Instance.Ambushed) ? sel.Villains : sel.GoodGuys;
        List<UnitTileSpawnGrouping> villainList = (CombatEngineTIO.Instance.Ambushed) ? sel.GoodGuys : sel.Villains;

        foreach (var spawnSet in goodGuyList)
        {
            foreach (var vector in spawnSet.Positions)
            {
                // Positions are offsets from the combat tile; each is turned into the nearest grid
                // cell.
                var cell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(TioDungeons.Instance.CurrentCombatTile.transform.position + vector, true);
                DeploymentHexList.Add(cell);
            }
        }
        EnemyPositions = new List<Vector3>();
       
        foreach (var spawnSet in villainList)
        {
            foreach (var vector in spawnSet.Positions)
            {
                // Enemy positions stay as world points here; SnapToGrid later moves each unit onto
                // a cell.
                EnemyPositions.Add(TioDungeons.Instance.CurrentCombatTile.transform.position + vector);
            }
        }

        init = 0;
        init2 = 0;


        // Shuffling randomizes which unit gets which spot, since spots are handed out in list
        // order below.
        Utility.Shuffle(DeploymentHexList);
        Utility.Shuffle(EnemyPositions);


        for (int i = 0; i < UnitsParent.childCount; i++)
        {
            var unit = UnitsParent.GetChild(i).GetComponent<Unit>();//Get next child from Unit Parent
            if (unit != null)
            {
                var characterObj = unit.CharacterClass;
                if (characterObj != null && characterObj.IsAlive)
                {
                    Cell cell = null;
                    var combatPos = characterObj.CombatPos;
                    if (!characterObj.IsGoodGuy && CombatEngineTIO.Instance.CurrentCombatEncounter.CustomEnemyPositions)
                    {
                        
                        // Enemies with custom positions stay near where they already stand: the
                        // nearest untaken cell wins. The unit sits back by the cell's z dimension,
                        // as in SnapToGrid.
                        foreach (var cellTile in cells.OrderBy(h => Mathf.Abs((h.transform.position - unit.transform.position).magnitude)).ToList())
                        {
                            if (!cellTile.GetComponent<Cell>().IsTaken)
                            {
                                Vector3 test = new Vector3(0, 0, cellTile.GetComponent<Cell>().GetCellDimensions().z);
                                unit.transform.position = cellTile.transform.position - test;

                                cell = cellTile;
                                unit.Initialize();                              
                                Units.Add(unit);
                                break;
                            }
                        }
                    } else 
                    {  if (!characterObj.BattlePositionSet)
                        {
                            // Only units without a fixed battle position are moved. init and init2
                            // advance once per unit, so each list must hold at least as many
                            // entries as units of that side placed here; e.g. four party members
                            // need four deployment cells.
                            if(characterObj.IsGoodGuy)
                            {
                                characterObj.StageObject.GetStageObjectCharacterTransform().position = DeploymentHexList[init++].transform.position;
                            }
                            else
                            {
                                characterObj.StageObject.GetStageObjectCharacterTransform().position = EnemyPositions[init2++];
                            }
                        }
                        // Frees the unit's old cell if it still holds this unit, so the snap below
                        // can choose that cell again.
                        if(characterObj.StageObject != null && characterObj.StageObject.Cell != null && characterObj.StageObject.Cell.Unit == characterObj.StageObject)
                        {
                            characterObj.StageObject.Cell.SetOccupiedObject(null);//jsut to make sure it's unoccupied if not
                        }
                        // Snaps this unit only, then reads back the cell SnapToGrid chose for it.
                        SnapToGrid(characterObj.StageObject);
                        cell = characterObj.StageObject.CharacterUnit.Cell;
                        // SpawnUnit occupies that cell before the next child is handled.
                        Units.Add(SpawnUnit(characterObj, cell, unit));
                    }
                    
                }
                else
                {
                    Debug.LogError("Invalid object in Units Parent game object");
                }
            }
        }
        if(CombatEngineTIO.Instance.CurrentCombatEncounter.CombatGoal == CombatEncounterGoal.Escape)
        {
            Cell tmpCell = null;
            if(CombatEngineTIO.Instance.StartCombatOnLeft)
            {
                // The 5000 offset reaches well past the grid, so the closest cell lies on the far
                // edge: right of the alternate spawn when combat starts on the left, left of the
                // main spawn otherwise.
                tmpCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(TioDungeons.Instance.CurrentCombatTile.SpawnLocationAlt.position + new Vector3(5000,0,0), false);
            }
            else
            {
                tmpCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(TioDungeons.Instance.CurrentCombatTile.SpawnLocation.position - new Vector3(5000,0,0), false);
            }
            CombatEngineTIO.Instance.CellGrid.ExitCombatCells.Add(tmpCell);
            // Adds the cells about one and a half cell heights above and below the edge cell,
            // giving up to three exit cells.
            CombatEngineTIO.Instance.CellGrid.ExitCombatCells.Add(CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(tmpCell.transform.position + new Vector3(0, CellGrid.HEIGHT_OF_CELL + (CellGrid.HEIGHT_OF_CELL / 2), 0), false));
            CombatEngineTIO.Instance.CellGrid.ExitCombatCells.Add(CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(tmpCell.transform.position + new Vector3(0, -CellGrid.HEIGHT_OF_CELL - (CellGrid.HEIGHT_OF_CELL / 2), 0), false));

            foreach(var cell in CombatEngineTIO.Instance.CellGrid.ExitCombatCells)
            {
                // Lookups may return null; only valid, untaken cells get the exit marker, parented
                // to the cell at zero local offset.
                if (cell != null && cell.ValidHexInCombat && !cell.IsTaken)
                {
                    var gameobj = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/HexPrefabs/ExitCell.prefab", BundleEnum.Dungeons));
                    var effectedTile = gameobj.GetComponent<EffectedTile>();
                    effectedTile.OurCell = cell;
                    effectedTile.transform.SetParent(cell.transform, false);
                    effectedTile.transform.localPosition = Vector3.zero;
                }
            }
        }

        
        return Units;
    }
    
    public void SnapToGrid()
    {
        // Null means every unit under UnitsParent is snapped.
        SnapToGrid(null);
    }
    public void SnapToGrid(Unit unitToSnap)
    {
        foreach (Transform unit in UnitsParent)
        {
            // Matches either every child or only the transform of the given unit.
            if(unitToSnap == null || unitToSnap.transform == unit)
            {
                foreach (var cellTile in cells.OrderBy(h => Mathf.Abs((h.transform.position - unit.transform.position).magnitude)).ToList())
                {
                    var cell = cellTile.GetComponent<MyHexagon>();
                    // A cell qualifies only if untaken, valid in combat, active and not obstructed
                    // by ground; each cell must carry a MyHexagon component. If none qualifies the
                    // unit is left where it is.
                    if (!cell.IsTaken && cell.ValidHexInCombat && cell.gameObject.activeSelf && !cell.ObstructedByGround)
                    {
                        Vector3 test = new Vector3(0, 0, cellTile.GetComponent<Cell>().GetCellDimensions().z);
                        unit.position = cellTile.transform.position - test;
                        unit.GetComponent<Unit>().Cell = cellTile.GetComponent<Cell>();
                        break;
                    }
                }
            }
        }
    }
}
