/// <summary>
/// A void tile that holds an obstacle on its cell and, once ActivateDebuff runs, restrains the
/// units next to it. The activation restrains current neighbours for 2, and each unit that starts a
/// turn next to the cell gets 1 more for the next two rounds. Disabling the tile frees adjacent
/// party members and detaches the obstacle.
/// </summary>
internal class PullOfTheVoidTile : EffectedTile
{
    public CombatGridObstacle Obstacle;

    public override EffectedTileType TileType => EffectedTileType.PullOfTheVoid;

    public override void Awake()
    {
        base.Awake();
        TooltipName = "Pull Of The Void";
        TooltipDesc = "Adjacent targets are rooted and unable to move.";
    }

    public override Cell OurCell
    {
        get
        {
            return _ourCell;
        }
        set
        {
            // Each assignment registers the tile and fires the added event again, so set it only
            // once per placement.
            CombatEngineTIO.Instance.EffectedTiles.Add(this);
            EventManager.Instance.TriggerEffectTileAdded(this);
            _ourCell = value;
            Obstacle.IsTargettable = true;
            Obstacle.SetHex(_ourCell as MyHexagon);
        }
    }

    public void ActivateDebuff()
    {
        // The start-of-turn callback and the two-round lifetime are only set here, so before
        // activation the tile does nothing to adjacent units.
        AlwaysUseCallbacks = true;
        OnStartCombatTurn = _OnCharacterTurn;
        DestroyInNumRounds = 2;
        Anim.SetTrigger("AltLoop");
        foreach (Cell validCellNeighboursWithUnit in OurCell.GetValidCellNeighboursWithUnits())
        {
            validCellNeighboursWithUnit.Unit.CharacterClass.AddDebuff(new DebuffRestrain(validCellNeighboursWithUnit.Unit.CharacterClass, null, 2));
        }
    }

    public override void OnDisable()
    {
        if (!Boot.IsShuttingDown)
        {
            // Only living party members next to the cell lose their Restrain; adjacent enemies
            // keep theirs.
            System.Collections.Generic.List<Cell> neighbours = OurCell.GetNeighbours();
            foreach (BaseClass currentAliveParty in PartyManager.Instance.GetCurrentAliveParty())
            {
                if (neighbours.Contains(currentAliveParty.StageObject.Cell))
                {
                    currentAliveParty.RemoveDebuffByType(ResistType.RESTRAIN);
                }
            }
            Obstacle.SetHex(null);
            base.OnDisable();
        }
    }

    public void _OnCharacterTurn(BaseClass character)
    {
        // Restrains units that start their turn next to the cell, so leaving the area ends the
        // effect after one turn.
        if (OurCell.GetNeighbours().Contains(character.StageObject.Cell))
        {
            character.AddDebuff(new DebuffRestrain(character, null, 1));
        }
    }
}
