/// <summary>
/// A fire tile that burns units through callbacks set in Awake: units entering the cell or starting
/// a turn on it get BurnStacksToAdd burn stacks lasting BurnLength, unless CanBeBurnedByFireTiles
/// says no. Casting water on the cell puts the fire out, and with RefreshOnEnemyDeath set, each
/// enemy death resets the remaining turns to InitialFireLength.
/// </summary>
public class FireOnTile : EffectedTile
{
    public int BurnLength = 99;

    public int BurnStacksToAdd = 1;

    public int InitialFireLength = 2;

    public bool RefreshOnEnemyDeath;

    private bool doEndOfTurnCheck;

    public override EffectedTileType TileType => EffectedTileType.Fire;

    public void Awake()
    {
        OnStartCombatTurn = _startCombatTurn;
        OnEndCombatTurn = _endCombatTurn;
        OnEnterCell = _OnEnterCell;
        OnCharacterDeath = _OnCharacterDeath;
        TooltipName = "Fire";
        UpdateDescription();
    }

    private void _OnCharacterDeath(BaseClass bc)
    {
        if (RefreshOnEnemyDeath && !bc.IsGoodGuy)
        {
            // Resets the countdown rather than adding to it, so the fire keeps burning while
            // enemies keep dying nearby.
            DestroyInNumTurns = InitialFireLength;
        }
    }

    public void UpdateDescription()
    {
        // Rebuilt at each turn start so the tooltip shows the current DestroyInNumTurns.
        TooltipDesc = "Applies burn to anyone passing through or standing in the fire. Disappears in " + DestroyInNumTurns + " round(s).";
    }

    private void _startCombatTurn(BaseClass character)
    {
        UpdateDescription();
        // Only the unit whose turn starts on this cell is burned; units elsewhere are ignored.
        if (character.StageObject.Cell == OurCell)
        {
            if (!character.CanBeBurnedByFireTiles())
            {
                return;
            }
            character.ApplyBurnToTarget(BurnLength, BurnStacksToAdd);
        }
    }

    private void _endCombatTurn(BaseClass character)
    {
        if (character.StageObject.Cell == OurCell && doEndOfTurnCheck)
        {
            doEndOfTurnCheck = false;
            if (!character.CanBeBurnedByFireTiles())
            {
                return;
            }
            character.ApplyBurnToTarget(BurnLength, BurnStacksToAdd);
        }
    }

    public void _OnEnterCell(BaseClass character)
    {
        if (character != null)
        {
            if (!character.CanBeBurnedByFireTiles())
            {
                return;
            }
            // Stepping into fire locks the move in, so the burn cannot be undone by reverting the
            // move.
            character.CanUndoMovement = false;
            character.ApplyBurnToTarget(BurnLength, BurnStacksToAdd);
        }
    }

    protected override void Instance_OnCastElementTypeOnCell(Cell cell, ElementType element)
    {
        base.Instance_OnCastElementTypeOnCell(cell, element);
        // Water only puts out the fire when cast on this tile's own cell.
        if (element == ElementType.WATER && OurCell == cell)
        {
            Shutdown();
        }
    }
}
