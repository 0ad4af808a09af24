/*
 * Ice tile effect that slows the unit on its cell. A unit is slowed by 1 in three cases: when the
 * tile is assigned to an occupied cell, when the unit standing on it starts its combat turn, and
 * when something enters the cell. While enabled, each tile is listed in the static IceCells, which
 * Frostcall iterates. A Blast cast on the cell shuts the tile down. Shutdown may leave a puddle
 * behind first.
 */
using System.Collections.Generic;

public class IceTerrainCellEffect : EffectedTile
{
    public bool TurnIntoPuddle = true;

    public override EffectedTileType TileType
    {
        get { return EffectedTileType.IceTerrain; }
    }

    /// <summary>
    /// This list is shared by all tiles. OnEnable adds to it and OnDisable removes from it, so it
    /// tracks enabled tiles only.
    /// </summary>
    public static List<IceTerrainCellEffect> IceCells = new List<IceTerrainCellEffect>();

    public void Awake()
    {
        OnStartCombatTurn = _startCombatTurn;
        OnEnterCell = _OnEnterCell;
        DestroyInNumTurns = -1; //not this type of effect
        DestroyInNumRounds = 3;

        TooltipName = "Ice";
        TooltipDesc = "Applies Slow";
    }

    public override Cell OurCell
    {
        get
        {
            return base.OurCell;
        }
        set
        {
            base.OurCell = value;

            // The slow comes from assigning the cell, so moving ice onto a unit slows that unit at
            // once.
            if (OurCell != null && OurCell.Unit != null)
            {
                OurCell.Unit.CharacterClass.ApplySlow(1);
            }
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        IceCells.Add(this);
    }

    public override void OnDisable()
    {
        IceCells.Remove(this);
        base.OnDisable();
    }

    private void _startCombatTurn(BaseClass character)
    {
        // The slow applies only to the character whose turn is starting, and only while that
        // character stands on this cell.
        if (character.StageObject.Cell == OurCell && OurCell != null && OurCell.Unit != null)
        {
            OurCell.Unit.CharacterClass.ApplySlow(1);
        }
    }

    public void _OnEnterCell(BaseClass obj)
    {
        // It is the unit currently on the cell that gets slowed, not necessarily obj.
        if (obj != null && OurCell != null && OurCell.Unit != null)
        {
            OurCell.Unit.CharacterClass.ApplySlow(1);
        }
    }

    protected override void Instance_OnCastElementTypeOnCell(Cell cell, ElementType element)
    {
        base.Instance_OnCastElementTypeOnCell(cell, element);

        if (element == ElementType.Blast && OurCell == cell)
        {
            Shutdown();
        }
    }

    public override void Shutdown()
    {
        // A puddle is left only when combat is active, the skill bar UI exists and is active, and
        // TurnIntoPuddle is set. Base shutdown runs in every case.
        if (OurCell != null && CombatEngineTIO.Instance.IsCombatActive && CombatEngineTIO.Instance.SkillBarUiObject != null && CombatEngineTIO.Instance.SkillBarUiObject.IsActive && TurnIntoPuddle)
        {
            OurCell.ApplyPuddleToCell();
        }
        base.Shutdown();
    }
}
