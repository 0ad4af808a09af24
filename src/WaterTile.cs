/*
 * Water tile that never expires. It applies two-turn Wet to characters who enter it and to each
 * character who starts a combat turn on it. Entering and leaving both spawn a ripple effect
 * parented to the tile. CharacterOnTile records the current occupant between the enter and exit
 * callbacks.
 */
using UnityEngine;

internal class WaterTile : EffectedTile
{
    private BaseClass CharacterOnTile;

    public void Awake()
    {
        base.DestroyInNumRounds = -1;
        OnEnterCell = _enterCell;
        OnExitCell = _exitCell;
        OnStartCombatTurn = _startCombatTurn;
        TooltipName = "Water";
        TooltipDesc = "Applies the Wet condition";
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<MyHexagon>() != null)
        {
            this.OurCell = collision.gameObject.GetComponent<MyHexagon>();
            // Snaps the tile onto the first hexagon it touches, then turns the collider off so it
            // stays bound to that cell.
            base.transform.position = OurCell.transform.position;
            this.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    private void _startCombatTurn(BaseClass character)
    {
        if(character != null)
        {
            character.AddDebuff(new DebuffWet(character, 2), false);
        }
    }

    private void _enterCell(BaseClass character)
    {
        CharacterOnTile = character;
        
        try
        {
            if(CharacterOnTile != null && character != null && character.IsAlive)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/Dungeons/CommonProps/WaterRipple/WaterRipple.prefab", BundleEnum.Dungeons), Vector3.zero, Quaternion.identity);
                // Passing false keeps the instantiated zero position as a local position, so the
                // ripple sits at the tile.
                gameObject.transform.SetParent(transform, false);

                character.AddDebuff(new DebuffWet(character, 2), false);
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    private void _exitCell(BaseClass character)
    {
        try
        {
            // A ripple on exit needs an earlier enter to have set CharacterOnTile.
            if(CharacterOnTile != null && character != null && character.IsAlive)
            {
                UnityEngine.Object.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/Dungeons/CommonProps/WaterRipple/WaterRipple.prefab", BundleEnum.Dungeons), Vector3.zero, Quaternion.identity).transform.SetParent(transform, false);
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }

        // Cleared even if the ripple threw an error, so the next enter starts fresh.
        CharacterOnTile = null;
    }
}
