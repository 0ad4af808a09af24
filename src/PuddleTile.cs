/*
 * A puddle lasting three rounds that adds a Wet debuff to a unit already on its hex when it lands,
 * and again to the occupant at each of their turn starts.
 */
using UnityEngine;

internal class PuddleTile : EffectedTile
{
    public override EffectedTileType TileType => EffectedTileType.Puddle;

    public void Awake()
    {
        DestroyInNumRounds = 3;
        OnStartCombatTurn = _startCombatTurn;
        TooltipName = "Puddle";
        TooltipDesc = "Applies the Wet debuff";
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<MyHexagon>() != null)
        {
            OurCell = collision.gameObject.GetComponent<MyHexagon>();
            OurCell.AllowsAoO = true;
            base.transform.position = OurCell.transform.position;
            GetComponent<BoxCollider2D>().enabled = false;
            // A unit already standing on the hex is wetted at once instead of waiting for its next
            // turn start.
            if (OurCell.Unit != null)
            {
                ApplyEffects(OurCell.Unit.CharacterClass);
            }
        }
    }

    private void _startCombatTurn(BaseClass character)
    {
        ApplyEffects(character);
    }

    private void ApplyEffects(BaseClass character)
    {
        character.AddDebuff(new DebuffWet(character, 2));
    }
}
