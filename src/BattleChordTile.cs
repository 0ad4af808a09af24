/*
 * Tile lasting 99 rounds that gives its occupant a 99-round preservation or destruction buff,
 * chosen by IsPreservation. The buff is removed again when the unit leaves, dies, has its move
 * undone, or the tile is disabled. SetAbility sets the ability, cell and kind, and a tile set up
 * as on-self never adds a buff. Turn start, entering the cell and the tile being added all go
 * through _enterCell.
 */
using UnityEngine;

public class BattleChordTile : EffectedTile
{
    public AbilityBattleChords Ability;
    public bool IsPreservation;
    private bool IsSelf = false;

    public void Awake ()
    {
        DestroyInNumRounds = 99;

        OnStartCombatTurn = _startCombatTurn;
        OnEnterCell = _enterCell;
        OnExitCell = _exitCell;
        OnCharacterDeath = _characterDeath;
    }

    public override EffectedTileType TileType { get { return EffectedTileType.BattleChord; } }

    /// <summary>
    /// Tooltip text is assigned only when the tile isn't on self.
    /// </summary>
    public void SetAbility (AbilityBattleChords c, Cell cell, bool preservationChord, bool isOnSelf)
    {
        IsPreservation = preservationChord;
        Ability = c;
        OurCell = cell;
        IsSelf = isOnSelf;

        if (!isOnSelf)
        {
            if (preservationChord)
            {
                TooltipName = "";
                TooltipDesc = "";
            }
            else
            {
                TooltipName = "";
                TooltipDesc = "";
            }
        }
    }

    /// <summary>
    /// Applies the buff at once to a unit already standing on the cell when the tile is added.
    /// </summary>
    protected override void Instance_OnEffectTileAdded (EffectedTile t)
    {
        base.Instance_OnEffectTileAdded(t);

        if (!IsSelf)
        {
            if ((OurCell != null) && (OurCell.Unit != null))
            {
                _enterCell(OurCell.Unit.CharacterClass);
            }
        }
    }

    public override void OnDisable ()
    {
        // Boot is checked because this would otherwise throw an exception during shutdown
        if (!Boot.IsShuttingDown)
        {
            if ((OurCell != null) && (OurCell.Unit != null))
            {
                RemoveStatMod(OurCell.Unit.CharacterClass);
            }
        }

        base.OnDisable();
    }

    /// <summary>
    /// Removes by the fixed buff id for this tile's kind, so the other kind's buff is left alone.
    /// </summary>
    private void RemoveStatMod (BaseClass bc)
    {
        if (bc != null)
        {
            if (IsPreservation)
            {
                bc.RemoveBuff("battleChordPreservation");
            }
            else
            {
                bc.RemoveBuff("battleChordDestruction");
            }
        }
    }


    private void _startCombatTurn (BaseClass character)
    {
        _enterCell(character);
    }


    /// <summary>
    /// Removing first keeps a repeated entry or a new turn start from stacking a second buff.
    /// </summary>
    private void _enterCell (BaseClass bc)
    {
        if ((bc != null) && !IsSelf)
        {
            RemoveStatMod(bc);
            if (IsPreservation)
            {
                bc.AddBuff(new BuffBalladeerPreservation(bc, Ability, 99));
            }
            else
            {
                bc.AddBuff(new BuffBalladeerDestruction(bc, Ability, 99));
            }
        }
    }

    private void _characterDeath (BaseClass bc)
    {
        RemoveStatMod(bc);
    }

    private void _exitCell (BaseClass bc)
    {
        RemoveStatMod(bc);
    }

    /// <summary>
    /// Removes the buff from the unit whose move is undone. When retest is set, it then rebuilds
    /// the buff for whoever now stands on the cell. Base handling runs only for tiles that are not
    /// on self.
    /// </summary>
    public override void OnUndoMovement(BaseClass bc, bool retest)
    {
        if (!IsSelf)
        {
            RemoveStatMod(bc);
            if (retest)
            {
                if ((OurCell != null) && (OurCell.Unit != null))
                {
                    RemoveStatMod(OurCell.Unit.CharacterClass);
                    _enterCell(OurCell.Unit.CharacterClass);
                }
            }

            base.OnUndoMovement(bc, retest);
        }
    }
}
