/*
 * Hex that deals 100 dark damage to any character other than its Creator. It hits anyone who steps
 * onto it or ends a turn on it, and any occupant present at the moment the tile is placed.
 */
using UnityEngine;

public class DeathOnTile : EffectedTile
{
	public override EffectedTileType TileType
	{
		get
		{
			return EffectedTileType.DeathOnTile;
		}
	}

	public void Awake()
	{
		this.OnEndCombatTurn = new EffectedTile.OnEffectedTileCallback(this._endCombatTurn);
		this.OnEnterCell = new EffectedTile.OnEffectedTileCallback(this._OnEnterCell);
		this.TooltipName = "Death";
		this.TooltipDesc = "Entering or occupying this hex will make characters take 100 damage";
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
			// Reuses the end-of-turn check so a unit already standing here is hit on placement.
			if (this.OurCell.Unit != null)
			{
				this._endCombatTurn(this.OurCell.Unit.CharacterClass);
			}
		}
	}

	private void _endCombatTurn(BaseClass character)
	{
		// The cell is checked again because the setter calls this directly, without the base cell
		// filter.
		if (character.StageObject.Cell == this.OurCell && character != this.Creator)
		{
			character.TakeDamage(null, null, ResistType.DARK, 100f, null, false, false, true, false, false, true, false);
		}
	}

	public void _OnEnterCell(BaseClass obj)
	{
		if (obj != null && obj != this.Creator)
		{
			// Entering locks the move in, so it cannot be undone to dodge the damage.
			obj.CanUndoMovement = false;
			obj.TakeDamage(null, null, ResistType.DARK, 100f, null, false, false, true, false, false, true, false);
		}
	}

	public BaseClass Creator;
}
