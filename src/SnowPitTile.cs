/*
 * A cracked ice tile that breaks on the second time a unit steps onto it. The first entry cracks
 * it. Standing on it at the end of a later turn counts as entering again, and the turn it cracked
 * is skipped through justEntered. When it breaks, each unit that entered it or is standing on it
 * falls to a random nearby cell, while an end-of-round block holds the round open until each
 * fall's callback finishes. After that the obstacle object appears and the pit no longer reacts.
 */
using UnityEngine;

internal class SnowPitTile : EffectedTile
{
    private ShortGuid guid = ShortGuid.Empty;

    private bool IsCracked;

    /// <summary>
    /// Set when the ice cracks, so the end-of-turn check of that same turn does not break it at
    /// once.
    /// </summary>
    private bool justEntered;

    [SerializeField]
    private GameObject Obstacle;

    public override EffectedTileType TileType => EffectedTileType.SnowPit;

    public override void Awake()
    {
        base.Awake();
        DestroyInNumRounds = -1;
        OnEnterCell = _enterCell;
        // Listener is removed again in Shutdown or when the ice breaks; the obstacle check in
        // _enterCell also ignores calls after breaking.
        EventManager.Instance.AddEndOfTurnCombatListener(EndOfTurnCB);
        TooltipName = "Ice Pit";
        TooltipDesc = "The ice is cracked and traversing it could pose a danger.";
        IsKnockbackIntoCandidate = true;
        CanBeOverwritten = false;
    }

    public override void Shutdown()
    {
        EventManager.Instance.RemoveEndOfTurnCombatListener(EndOfTurnCB);
        base.Shutdown();
    }

    private void EndOfTurnCB(BaseClass bc)
    {
        // A unit ending its turn on the pit counts as entering it again, unless it only just
        // cracked the ice.
        if (bc.StageObject.Cell == OurCell)
        {
            if (justEntered)
            {
                justEntered = false;
            }
            else
            {
                _enterCell(bc);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<MyHexagon>() != null)
        {
            OurCell = collision.gameObject.GetComponent<MyHexagon>();
            base.transform.position = OurCell.transform.position;
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    protected override void Instance_OnCastElementTypeOnCell(Cell cell, ElementType element)
    {
        base.Instance_OnCastElementTypeOnCell(cell, element);
        if (!ShuttingDown && element == ElementType.FIRE && OurCell == cell)
        {
            _enterCell(null);
        }
    }

    public override void OnDisable()
    {
        // Releases a block still held if the tile goes away before the fall callbacks finish.
        if (guid != ShortGuid.Empty)
        {
            CombatEngineTIO.Instance.RemoveEndOfRoundBlock(guid);
        }
        base.OnDisable();
    }

    private void _enterCell(BaseClass character)
    {
        // Ignored outside combat, during event combat setup, once the obstacle is showing (already
        // broken), with no unit, or while the unit's move is being aborted.
        if (SystemsManager.Instance.StateManager.CurrentGameState != GameState.Combat || BasicEvent.IsEventSettingUpCombat || Obstacle.activeInHierarchy || character == null || character.StageObject.AbortMovement)
        {
            return;
        }
        // Entering the ice locks in the move, so cracking or falling cannot be undone.
        character.CanUndoMovement = false;
        if (IsCracked)
        {
            EventManager.Instance.RemoveEndOfTurnCombatListener(EndOfTurnCB);
            Anim.SetTrigger("Shatter");
            FModSounds.Instance.PlayOneShot(FModEvents.IceBreak);
            if (character == null)
            {
                Obstacle.SetActive(value: true);
                return;
            }
            Cell cell = OurCell;
            System.Collections.Generic.List<Cell> excludedCells = new System.Collections.Generic.List<Cell>();
            // Living party members and living enemies, so any unit on the pit can fall.
            System.Collections.Generic.List<BaseClass> livingUnits = new System.Collections.Generic.List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty());
            System.Collections.Generic.List<Cell> landingCells;
            foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
            {
                if (enemy.IsAlive)
                {
                    livingUnits.Add(enemy);
                }
            }
            if (livingUnits.Count > 0)
            {
                CombatEngineTIO.Instance.RemoveEndOfRoundBlock(guid);
                // Replaces any earlier block with a new one, so only one is held for this break.
                guid = CombatEngineTIO.Instance.AddEndOfRoundBlock("wait for this to happen before we move on");
            }
            landingCells = new System.Collections.Generic.List<Cell>(CombatEngineTIO.Instance.CellGrid.Cells);
            bool anyoneFell = false;
            foreach (BaseClass unit in livingUnits)
            {
                // Only the entering unit or units standing on the pit fall; everyone else is
                // skipped.
                if (!(unit == character) && !(unit.StageObject.Cell == OurCell))
                {
                    continue;
                }
                anyoneFell = true;
                if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == unit)
                {
                    // If the falling unit is the one taking its turn, that turn is ended as soon
                    // as possible.
                    unit.EndCurrentTurnAsap = true;
                }
                cell = OurCell;
                // Random offset with each axis from -15 to 14, since the int Range excludes its
                // upper bound; the landing cell is the one closest to the pit plus this offset.
                Vector3 direction = new Vector3(UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-15, 15), 0f);
                landingCells.Remove(OurCell);
                foreach (Cell excluded in excludedCells)
                {
                    landingCells.Remove(excluded);
                }
                MyHexagon closestCellToPosition = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(cell.transform.position + direction, true, landingCells) as MyHexagon;
                // Removing the chosen cell keeps a second faller from landing on the same cell.
                landingCells.Remove(closestCellToPosition);
                // The unit is snapped onto the pit and set as its occupant before the fall
                // animation moves it to the landing cell.
                unit.StageObject.transform.position = new Vector3(OurCell.transform.position.x, OurCell.transform.position.y, OurCell.transform.position.z);
                unit.StageObject.Cell.SetOccupiedObject(null);
                unit.StageObject.Cell = OurCell;
                OurCell.SetOccupiedObject(unit.StageObject);
                StartCoroutine(unit.StageObject.FallDownHole(OurCell, closestCellToPosition.transform.position, delegate
                {
                    Debug.Log("Fell down hole callback done!");
                    // The block is released and the obstacle shown only once the fall animation
                    // finishes.
                    CombatEngineTIO.Instance.RemoveEndOfRoundBlock(guid);
                    guid = ShortGuid.Empty;
                    Obstacle.SetActive(value: true);
                }, 0.4f, closestCellToPosition));
            }
            // If no one was on the pit, the block is released and the ice is shown broken straight
            // away.
            if (!anyoneFell)
            {
                CombatEngineTIO.Instance.RemoveEndOfRoundBlock(guid);
                guid = ShortGuid.Empty;
                Obstacle.SetActive(value: true);
            }
        }
        else
        {
            // The first entry only cracks the ice; justEntered keeps this turn's end-of-turn check
            // from breaking it.
            justEntered = true;
            FModSounds.Instance.PlayOneShot(FModEvents.IceStress);
            Anim.SetTrigger("Cracked");
            IsCracked = true;
            TooltipDesc = "Will break the next time anyone enters this tile.";
        }
    }
}
