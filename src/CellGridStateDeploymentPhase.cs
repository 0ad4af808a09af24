/*
 * Lets the player rearrange party members on the highlighted deployment cells before combat
 * starts. Entering the state starts a coroutine that waits for any running event, then loads the
 * deployment UI, fetches the deployment cell list into Hexes, moves stray party members onto it
 * and may set fire to random cells outside it. The first click on an occupied deployment cell
 * stores its unit in _unitBeingDragged; the second click moves that unit to the clicked cell,
 * swapping out whoever stood there. Hovering previews that swap, and exiting clears the markings
 * and destroys the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class of the state when we are deploying
/// </summary>
class CellGridStateDeploymentPhase : CellGridState
{
    /// <summary>
    /// Unit chosen by the first click; null means the next click picks a unit rather than placing
    /// one.
    /// </summary>
    private Unit _unitBeingDragged;
    private GameObject DeploymentUi;
    /// <summary>
    /// Deployment cells; empty until the enter coroutine fills it, so clicks and hovers before then
    /// do nothing.
    /// </summary>
    private List<Cell> Hexes = new List<Cell>();
    
    public CellGridStateDeploymentPhase(CellGrid cellGrid) : base(cellGrid)
    {
    }

    /// <summary>
    /// Overrides the base refresh with nothing, so its cell marking does not run during deployment.
    /// </summary>
    public override void RefreshCellStates()
    {
    }

    /// <summary>
    /// when the player click on a cell
    /// </summary>
    /// <param name="cell"></param>
    public override void OnCellClicked(Cell cell)
    {
        if(Hexes.Contains(cell))
        {
            // A click with a stored unit places that unit; a click without one only picks up the
            // unit on the cell.
            if (_unitBeingDragged != null) //there is a character selected

            {
                FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick2);
                
                //another character is selected
                if (cell.IsTaken && _unitBeingDragged.CharacterClass.StageObject.Cell != cell)
                {
                    // Moves the member already standing on the target cell to the closest free
                    // cell, so two members never share one cell.
                    foreach (BaseClass c in PartyManager.Instance.GetCurrentAliveParty(false, true))
                    {
                        if (c.StageObject.Cell == cell)
                        {
                            Cell c2 = _cellGrid.GetClosestCellToPosition(c.StageObject.transform.position, true);
                            c.StageObject.transform.position = c2.transform.position;
                            c.StageObject.CharacterSprite.material.color = new Color(1f, 1f, 1f, 1f);
                            c.StageObject.Cell = c2;
                            c2.SetOccupiedObject(c.StageObject);
                        }
                    }
                }

                // The old cell is freed before the new one is claimed, so the dragged unit ends up
                // registered on exactly one cell.
                _unitBeingDragged.CharacterClass.StageObject.Cell.SetOccupiedObject(null);
                _unitBeingDragged.CharacterClass.StageObject.Cell = cell;
                cell.SetOccupiedObject(_unitBeingDragged.CharacterClass.StageObject);
                (cell as MyHexagon).MarkAsDeployment(false);
                (cell as MyHexagon).MarkAsDeploymentHighlight(true);
                // Clearing the drag ends the move; the next click starts a new pick.
                _unitBeingDragged = null;
            }
            else
            {
                //the player hasn't selectioned a character
                Unit unitOnCell = _cellGrid.GetUnitOfCell(cell);
                if (unitOnCell != null)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.ButtonClick3);
                    
                    _unitBeingDragged = unitOnCell;
                    (cell as MyHexagon).MarkAsDeployment(false);
                    (cell as MyHexagon).MarkAsDeploymentHighlight(true);
                }
            }
        }
        
        // Runs after every click, even outside the deployment cells, so facings follow the latest
        // positions.
        CombatEngineTIO.Instance.SetAllCharactersFacingToClosest();
    }

    // when a cell is deselected
    public override void OnCellDeselected(Cell cell)
    {
        // Reverts a hovered deployment cell from highlight to the plain deployment marking.
        if (Hexes.Contains(cell))
        {
            cell.MarkAsDeploymentHighlight(false);
            cell.MarkAsDeployment(true);
        }
    }

    /// <summary>
    /// drop the dragged character and put every party member back on its cell
    /// </summary>
    public void ResetToCurrentCell()
    {
        // Cancels a pending pick and snaps each member's transform back to its registered cell,
        // undoing any hover preview.
        _unitBeingDragged = null;

        foreach (BaseClass c in PartyManager.Instance.GetCurrentAliveParty(false, true))
        {
            c.StageObject.transform.position = c.StageObject.Cell.transform.position;
        }
    }

    /// <summary>
    /// when hovering a cell
    /// </summary>
    /// <param name="cell"></param>
    public override void OnCellSelected(Cell cell)
    {
        // if the player is hovering a cell where a character is placed or a cell where he can place a character
        if (Hexes.Contains(cell))

        {
            cell.MarkAsDeployment(false);
            cell.MarkAsDeploymentHighlight(true);
            foreach (BaseClass c in PartyManager.Instance.GetCurrentAliveParty(false, true))
            {
                // Undoes the previous hover preview first: every member returns to its own cell at
                // full opacity.
                c.StageObject.transform.position = c.StageObject.Cell.transform.position;
                c.StageObject.CharacterSprite.material.color = new Color(1f, 1f, 1f, 1f);
            }

            // While dragging, the picked unit is drawn on the hovered cell and the member there is
            // drawn at half opacity on the nearest deployment cell, previewing the swap a click
            // would make without changing any cell data.
            if (_unitBeingDragged != null)
            {
                _unitBeingDragged.transform.position = cell.transform.position;
                foreach (BaseClass c in PartyManager.Instance.GetCurrentAliveParty(false, true))
                {
                    if (c != _unitBeingDragged.CharacterClass && c.StageObject.Cell == cell)
                    {
                        c.StageObject.transform.position = _cellGrid.GetClosestCellToPosition(cell.transform.position, true, Hexes).transform.position;
                        c.StageObject.CharacterSprite.material.color = new Color(1f, 1f, 1f, 0.5f);
                    }
                }

                cell.MarkAsDeployment(false);
                (cell as MyHexagon).MarkAsDeploymentHighlight(true);
            }
        }
    }

    public override void OnStateEnter()
    {
        base.OnStateEnter();
        SystemsManager.Instance.StartChildCoroutine(_doStateEnterStuff());
    }

    /// <summary>
    /// do things when the state starts 
    /// </summary>
    private IEnumerator _doStateEnterStuff()
    {
        Debug.Log("CellGridStatDeploymentPhase::_doStateEnterStuff() | event = " + NpcEventManager.Instance.CurrentEvent + "   |   IsEventSettingUpCombat = " + BasicEvent.IsEventSettingUpCombat);
        // Re-checks on each resume and proceeds only once no NPC event is running and no event is
        // setting up combat.
        while (NpcEventManager.Instance.CurrentEvent != null || BasicEvent.IsEventSettingUpCombat)
        {
            yield return true;
        }
        
        Debug.Log("CellGridStatDeploymentPhase:: setting up, creating deployment UI");
        
        // handle the visual assets
        DeploymentUi = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Dungeon/Combat/DeploymentUi.prefab"),
        GameObject.FindGameObjectWithTag("Canvas").transform);

        // Deployment cells come from the deployment generator component on the combat grid.
        Hexes = (CombatEngineTIO.Instance.CellGrid).GetComponent<TioUnitDeploymentGenerator>().GetDeploymentHexList();

        #region For out-of-bounds party members to go to nearest point on map that was IN-BOUNDS
        foreach (BaseClass c in PartyManager.Instance.GetCurrentAliveParty(false, true))
        {
            // A member outside the deployment area is moved to the deployment cell closest to
            // where it stands; the new cell is occupied before the old one is freed.
            if (!Hexes.Contains(c.StageObject.Cell))
            {
                Cell c2 = c.StageObject.Cell;
                Cell c3 = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(c.StageObject.Cell.transform.position, true, Hexes);
                c3.SetOccupiedObject(c.StageObject);
                c.StageObject.Cell = c3;
                c.StageObject.transform.position = c3.transform.position;
                c2.SetOccupiedObject(null);
            }
        }
        #endregion
        foreach (Cell cell in Hexes)
        {
            cell.MarkAsDeployment(true);
        }
        
        // Indexes the first alive party member, so this expects at least one.
        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.COMBAT_DEPLOYMENT, PartyManager.Instance.GetCurrentAliveParty(false, true)[0]);
        DynamicDialogueManager.Instance.PlayDialogue();
      
        // --------------------------------------------------------------------------------------------
        //Check for Combat Map Time Mod - Spawn Fire Hexes if relevant
        CombatEngineTIO.Instance.SetAllCharactersFacingToClosest();
        if (TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.SPREADING_FIRE))
        {
            // Fire candidates are all grid cells outside the deployment area.
            List<Cell> preCells = new List<Cell>(CombatEngineTIO.Instance.CellGrid.Cells);
            preCells.RemoveAll(d => Hexes.Contains(d));

            List<Cell> attackHexTiles = new List<Cell>();
            // i counts attempts and j counts accepted cells; each rejected attempt (null, invalid,
            // taken or already chosen) undoes its j increment. For example, if 3 of the first 13
            // attempts are rejected, j reaches 10 after attempt 13 and the loop ends with 10
            // distinct cells. The loop also stops after 150 attempts, leaving fewer cells.
            for (int i = 0, j = 0; j < 10 && i < 150; i++, j++)
            {
                int choice = Random.Range(0, preCells.Count);
                if (preCells[choice] != null && preCells[choice].ValidHexInCombat 
                                             && preCells[choice] && !preCells[choice].IsTaken)
                {
                    if (!attackHexTiles.Contains(preCells[choice]))
                    {
                        attackHexTiles.Add(preCells[choice]);
                    }
                    else
                    {
                        j--;
                    }
                }
                else
                {
                    j--;
                }
            }

            foreach (Cell hex in attackHexTiles)
            {
                hex.ApplyFireToCell(HexDirection.LEFT, 999);
            }
        }
    }
    
    public override void OnStateExit()
    {
        base.OnStateExit();
        try
        {
            // Cells that became null are skipped; any other exception is logged instead of
            // stopping the exit.
            foreach (Cell cell in Hexes)
            {
                if (cell != null)
                {
                    cell.MarkAsDeploymentHighlight(false);
                    cell.MarkAsDeployment(false);
                } 
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("cell null in deploy phase " + e.Message);
        }

        // The deployment UI exists only while this state is active.
        Object.Destroy(DeploymentUi);
    }
}
