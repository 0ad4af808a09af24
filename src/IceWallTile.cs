/*
 * An ice wall tile that places a targettable obstacle on its cell whenever the cell is set, and
 * registers itself with the combat engine and event manager. At each combat turn start, if
 * something other than the obstacle occupies the cell, the wall is destroyed at once. Disabling
 * the tile detaches the obstacle from its hex, except during shutdown.
 */
using UnityEngine;

public class IceWallTile : EffectedTile
{
    public CombatGridObstacle Obstacle;

    public bool CanFlank;

    public override EffectedTileType TileType => EffectedTileType.IceWall;

    public override Cell OurCell
    {
        get
        {
            return _ourCell;
        }
        set
        {
            // Every assignment adds the tile to EffectedTiles and fires the added event again, so
            // it should be set once per placement.
            CombatEngineTIO.Instance.EffectedTiles.Add(this);
            EventManager.Instance.TriggerEffectTileAdded(this);
            _ourCell = value;
            Obstacle.IsTargettable = true;
            Obstacle.SetHex(_ourCell as MyHexagon);
        }
    }

    public override void Awake()
    {
        base.Awake();
        if (Obstacle != null)
        {
            Obstacle.DestructionSound = FModEvents.IceBreak;
        }
        TooltipName = "Ice Wall";
        TooltipDesc = "A wall of ice that can provide some cover.";
        FModSounds.Instance.PlayOneShot(FModEvents.IceWallIntro);
    }

    protected override void Instance_OnStartCombatTurnEvent(BaseClass user)
    {
        base.Instance_OnStartCombatTurnEvent(user);
        // Another object now holds the cell, so the wall breaks. The obstacle is swapped in so
        // TakeDamage acts on it, 999 damage breaks it, and the previous occupant is then put back.
        if (OurCell.OccupyingObject != Obstacle)
        {
            Object occupyingObject = OurCell.OccupyingObject;
            _ourCell.SetOccupiedObject(Obstacle);
            Obstacle.TakeDamage(999f, null);
            _ourCell.SetOccupiedObject(occupyingObject);
        }
    }

    public override void OnDisable()
    {
        if (!Boot.IsShuttingDown)
        {
            Obstacle.SetHex(null);
            base.OnDisable();
        }
    }
}
