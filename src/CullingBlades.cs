/*
 * Obstacle-backed hex that deals dark damage to opposing units next to it, after a short delay,
 * when AttackNeighbors is called. Its cell setter registers the tile and binds the
 * CombatGridObstacle to the hex, and OnDisable unbinds it.
 */
using System.Collections;
using UnityEngine;

internal class CullingBlades : EffectedTile
{
    public override EffectedTileType TileType
    {
        get
        {
            return EffectedTileType.CullingBlade;
        }
    }

    public override global::Cell OurCell
    {
        get
        {
            return this._ourCell;
        }
        set
        {
            // Unlike the base setter, this adds straight to the tile list and does not shut down a
            // tile already on the cell.
            CombatEngineTIO.Instance.EffectedTiles.Add(this);
            EventManager.Instance.TriggerEffectTileAdded(this);
            this._ourCell = value;
            this.Obstacle.IsTargettable = true;
            this.Obstacle.SetHex(this._ourCell as MyHexagon);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        this.TooltipName = "Culling Blade";
        this.TooltipDesc = "All adjacent player characters take 150 damage at the end of the round.";
    }

    public void AttackNeighbors()
    {
        this.Anim.SetTrigger("Extra");
        base.StartCoroutine(this.DoDmg());
    }

    private IEnumerator DoDmg()
    {
        // The delay lets the "Extra" animation reach its hit before damage lands.
        yield return new WaitForSeconds(0.3f);
        FModSounds.Instance.PlayOneShot(FModEvents.SquishyImpact);
        foreach (Unit unit in this.OurCell.GetNeighbourOpponents(true, this.OurCell))
        {
            if (base.gameObject != null)
            {
                unit.CharacterClass.TakeDamage(null, null, ResistType.DARK, 100f, null, false, false, true, false, false, true, false);
                // Shifts this object one unit toward the side of the unit just hit, so the last
                // unit in the loop decides the facing.
                base.gameObject.transform.localPosition = new Vector3((float)((unit.transform.position.x > base.gameObject.transform.position.x) ? 1 : -1), 1f, 1f);
            }
        }
        yield break;
    }

    public override void OnDisable()
    {
        // A destroyed obstacle, at health zero or below, plays the hit sound as it goes.
        if (this.Obstacle.Health <= 0f)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.GenericHit);
        }
        this.Obstacle.SetHex(null);
        base.OnDisable();
    }

    public CombatGridObstacle Obstacle;
}
