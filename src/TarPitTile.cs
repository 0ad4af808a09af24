/*
 * Tar tile that never expires and slows each character who starts a combat turn on it. Casting
 * fire on its cell sets it burning, which burns the current occupant and anyone who enters later.
 * Casting water on it while it burns puts the fire out.
 */
using UnityEngine;

internal class TarPitTile : EffectedTile
{
    private FireOnTile FireEffect;
    public override EffectedTileType TileType => EffectedTileType.TarPit;

    public void Awake()
    {
        DestroyInNumRounds = -1;
        OnStartCombatTurn = _startCombatTurn;
        OnEnterCell = _onEnterCell;
        TooltipName = "Tar Pit";
        TooltipDesc = "Inflicts Slow on occupants, lowering their Speed. Any flame based attacks will light the tar pit on fire.";
    }

    private void _onEnterCell(BaseClass bc)
    {
        if(FireEffect != null)
        {
            bc.ApplyBurnToTarget(99, 1);
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<MyHexagon>() != null)
        {
            OurCell = collision.gameObject.GetComponent<MyHexagon>();
            // The collider is turned off after the first hexagon it hits, so the tile stays bound
            // to that cell.
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    protected override void Instance_OnCastElementTypeOnCell(Cell cell, ElementType element)
    {
        base.Instance_OnCastElementTypeOnCell(cell, element);
        if(!ShuttingDown)
        {
            // The FireEffect null check stops a second fire cast from stacking another fire.
            if((element == ElementType.FIRE) && OurCell == cell && FireEffect == null)
            {
                FireEffect = cell.ApplyFireToCell(HexDirection.TOTAL_DIRECTIONS, 99);
                if(cell.Unit != null)
                {
                    cell.Unit.CharacterClass.ApplyBurnToTarget(99, 1);
                }
            }
            else if(element == ElementType.WATER && OurCell == cell && FireEffect != null)
            {
                FireEffect.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Exit");
                // Clearing the reference lets a later fire cast light the tar again.
                FireEffect = null;
            }
        }
    }

    private void _startCombatTurn(BaseClass character)
    {
        character.ApplySlow(1);
    }
}
