/*
 * Tall grass that attaches to the hex it collides with and turns off attacks of opportunity there.
 * A unit entering gets -15 accuracy and +15 evasion as stat mods, which are stored so they can be
 * taken off on exit. Fire cast on the cell removes the grass, and disabling it turns attacks of
 * opportunity back on.
 */
using UnityEngine;

internal class GrassTile : EffectedTile
{
    /// <summary>
    /// Holds the unit whose mods are applied, so RemoveDebuffs can take off exactly those instances
    /// later.
    /// </summary>
    private BaseClass CharacterOnTile;

    private StatMod AccMod;

    private StatMod EvaMod;

    public override EffectedTileType TileType => EffectedTileType.Grass;

    public void Awake()
    {
        DestroyInNumRounds = -1;
        OnEnterCell = _enterCell;
        OnExitCell = _exitCell;
        TooltipName = "Tall Grass";
        TooltipDesc = "-15 Accuracy. +15 Evasion. Moving through tall grass allows you to avoid all Attacks of Opportunity.";
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<MyHexagon>() != null)
        {
            // The collider is only used to find the hex under the tile; it is turned off once the
            // tile has snapped to that hex.
            OurCell = collision.gameObject.GetComponent<MyHexagon>();
            OurCell.AllowsAoO = false;
            base.transform.position = OurCell.transform.position;
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    protected override void Instance_OnCastElementTypeOnCell(Cell cell, ElementType element)
    {
        base.Instance_OnCastElementTypeOnCell(cell, element);
        // The ShuttingDown check keeps a second fire cast from starting another shutdown.
        if (!ShuttingDown && element == ElementType.FIRE && OurCell == cell)
        {
            Shutdown();
        }
    }

    public override void OnDisable()
    {
        if (OurCell != null)
        {
            // Turns attacks of opportunity back on, since the grass turned them off on this hex.
            OurCell.AllowsAoO = true;
        }
        base.OnDisable();
    }

    private void _enterCell(BaseClass character)
    {
        // Clears the mods from any unit still recorded, so a second entry without an exit does not
        // leave mods stacked on the old unit.
        RemoveDebuffs();
        CharacterOnTile = character;
        if (CharacterOnTile != null)
        {
            // A new StatMod is created on each entry, and the fields are overwritten, so removal
            // always matches the latest mods.
            AccMod = new StatMod(99, -15, 0f);
            CharacterOnTile.AddSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, AccMod);
            EvaMod = new StatMod(99, 15, 0f);
            CharacterOnTile.AddSubStatMod(CharacterEnums.CharacterSubStats.EVA, EvaMod);
        }
    }

    private void _exitCell(BaseClass character)
    {
        RemoveDebuffs();
        CharacterOnTile = null;
    }

    private void RemoveDebuffs()
    {
        if (CharacterOnTile != null)
        {
            CharacterOnTile.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ACCURACY, AccMod);
            CharacterOnTile.RemoveSubStatMod(CharacterEnums.CharacterSubStats.EVA, EvaMod);
        }
    }
}
