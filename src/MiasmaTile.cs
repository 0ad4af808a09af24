/// <summary>
/// Miasma that lasts three rounds and adds a Poison debuff to the unit starting its turn on the
/// cell.
/// </summary>
internal class MiasmaTile : EffectedTile
{
    public override EffectedTileType TileType => EffectedTileType.Miasma;

    public void Awake()
    {
        DestroyInNumRounds = 3;
        OnStartCombatTurn = _startCombatTurn;
        TooltipName = "Miasma";
        TooltipDesc = "Inflicts Poison to the occupant on their turn.";
    }

    private void _startCombatTurn(BaseClass character)
    {
        character.AddDebuff(new DebuffPoison(character, null, 99));
    }
}
