/// <summary>
/// The base class for hazard tiles; triggering a hazard marks the tile so it can no longer be
/// overwritten.
/// </summary>
public class HazardTileBase : EffectedTile
{
    public override EffectedTileType TileType => EffectedTileType.Hazard;

    public virtual void TriggerHazard()
    {
        CanBeOverwritten = false;
    }
}
