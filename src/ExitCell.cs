/*
 * Escape hex: a character entering it is taken out of the living combatants and the turn passes
 * on. The tile binds to the first hex its trigger touches and has no round limit.
 */
using UnityEngine;

public class ExitCell : EffectedTile
{
	public override EffectedTileType TileType
	{
		get
		{
			return EffectedTileType.ExitCell;
		}
	}

	public void Awake()
	{
		this.DestroyInNumRounds = -1;
		this.OnEnterCell = new EffectedTile.OnEffectedTileCallback(this._enterCell);
		this.TooltipName = "Exit";
		this.TooltipDesc = "Reach this destination to escape from combat.";
	}

	private void _enterCell(BaseClass character)
	{
		// The character is removed from the living combatants before the turn is advanced.
		CombatEngineTIO.Instance.RemoveFromCurrentCombatAlive(character);
		CombatEngineTIO.Instance.GoToNextTurn(character, 0);
	}

	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.GetComponent<MyHexagon>() != null)
		{
			// The setter registers the tile; the collider is then disabled so later overlaps do
			// not rebind it.
			this.OurCell = collision.gameObject.GetComponent<MyHexagon>();
			base.transform.position = this.OurCell.transform.position;
			base.GetComponent<BoxCollider2D>().enabled = false;
		}
	}
}
