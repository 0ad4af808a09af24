/*
 * Mud that attaches to the hex it collides with, leaves attacks of opportunity allowed there, and
 * applies Slow at each turn start of the occupant.
 */
using UnityEngine;

internal class MudTile : EffectedTile
{
    public override EffectedTileType TileType => EffectedTileType.Mud;

    public void Awake()
    {
        DestroyInNumRounds = -1;
        OnStartCombatTurn = _startCombatTurn;
        TooltipName = "Mud";
        TooltipDesc = "Inflicts Slow on occupants, lowering their Speed.";
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<MyHexagon>() != null)
        {
            // The collider only serves to find the hex; once the tile has snapped to it, the
            // collider is turned off.
            OurCell = collision.gameObject.GetComponent<MyHexagon>();
            OurCell.AllowsAoO = true;
            base.transform.position = OurCell.transform.position;
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    private void _startCombatTurn(BaseClass character)
    {
        character.ApplySlow(1);
    }
}
