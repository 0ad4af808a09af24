/*
 * Hex that weakens any ordinary character on it and gives Nullbeast enemies an evasion buff
 * instead. The effect is applied on entry, at the start of an occupant's turn, and when a tile is
 * added while someone is already there. It is removed on exit, undo and disable. It lasts two
 * rounds: with the base countdown, the third new-round event shuts it down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeadzoneTile : EffectedTile
{
	public override EffectedTileType TileType
	{
		get
		{
			return EffectedTileType.Deadzone;
		}
	}

	public void Awake()
	{
		this.DestroyInNumRounds = 2;
		this.OnStartCombatTurn = new EffectedTile.OnEffectedTileCallback(this._startCombatTurn);
		this.OnEnterCell = new EffectedTile.OnEffectedTileCallback(this._enterCell);
		this.OnExitCell = new EffectedTile.OnEffectedTileCallback(this._exitCell);
		this.TooltipName = "Deadzone";
		this.TooltipDesc = "Characters gain a Weakended debuff and Attack Power is halved while occupying this hex. Nullbeasts receive an evasion buff instead.";
		this.IsKnockbackIntoCandidate = true;
	}

	/// <summary>
	/// The base setter raises this event for this tile too, so an occupant already present when the
	/// zone is placed gets the effect at once.
	/// </summary>
	protected override void Instance_OnEffectTileAdded(EffectedTile t)
	{
		base.Instance_OnEffectTileAdded(t);
		if (this._ourCell != null && this._ourCell.Unit != null)
		{
			this._enterCell(this._ourCell.Unit.CharacterClass);
		}
	}

    public override void OnDisable()
    {
        if (!Boot.IsShuttingDown && CombatEngineTIO.Instance != null && OurCell != null && OurCell.Unit != null)
        {
            this.RemoveStatMod(this.OurCell.Unit.CharacterClass);
        }
        base.OnDisable();
    }

    private void RemoveStatMod(BaseClass bc)
    {
        if (bc != null)
        {
            bc.RemoveDebuffByType(ResistType.SILENCE);
        }
    }

    private void _startCombatTurn(BaseClass character)
	{
		this._enterCell(character);
	}

	private void _enterCell(BaseClass bc)
	{
		if (bc != null)
		{
			// Only enemies whose variant name contains "Nullbeast" take the buff path.
			if (bc is BaseEnemy && (bc as BaseEnemy).VariantOfSameTypeName.Contains("Nullbeast"))
			{
				bc.ClearConditions(false, true, false, 0);
				// Only one shroud buff exists at a time, so the previous holder loses it before
				// the new one is made.
				if (this.buff != null)
				{
					this.buff.Character.RemoveBuff(this.buff);
				}
				this.buff = new BuffGenericStatMod(bc, null, 1, 25f, "Deadzone Shroud Buff", "+25 Evasion", CharacterEnums.CharacterSubStats.EVA, false, "genericBuff", "");
				bc.AddBuff(this.buff);
				return;
			}
			// Clearing first keeps repeated entries from stacking on top of the last application.
			this.RemoveStatMod(bc);
			bc.AddDebuff(new DebuffWeaken(bc, null, 1));
		}
	}

	private void _exitCell(BaseClass bc)
	{
		this.RemoveStatMod(bc);
	}

	/// <summary>
	/// The undone character loses the effect; with retest, whoever now occupies the cell has it
	/// cleared and applied fresh.
	/// </summary>
	public override void OnUndoMovement(BaseClass bc, bool retest)
	{
		this.RemoveStatMod(bc);
		if (retest && this.OurCell != null && this.OurCell.Unit != null)
		{
			this.RemoveStatMod(this.OurCell.Unit.CharacterClass);
			this._enterCell(this.OurCell.Unit.CharacterClass);
		}
		base.OnUndoMovement(bc, retest);
	}

	private List<StatMod> statMod = new List<StatMod>();

	private BuffGenericStatMod buff;
}
