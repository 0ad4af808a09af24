/// <summary>
/// Tile lasting 3 rounds that acts at the start of each occupant's turn. A party member loses 15
/// spirit, and any other unit heals 10% of its max HP, for example 8 for 80 max HP.
/// </summary>
internal class CorruptedTile : EffectedTile
{
    public void Awake()
    {
        DestroyInNumRounds = 3;
        OnStartCombatTurn = _startCombatTurn;
        TooltipName = "Corruption";
        TooltipDesc = "Party members that occupy this spot take 15 Morale Damage on their turn. Enemies, however, are healed by 10% of their maximum Health each round. Lasts for 3 Rounds.";
    }
    public override EffectedTileType TileType { get { return EffectedTileType.CorruptedTile; } }
    private void _startCombatTurn(BaseClass character)
    {
        if (character.IsGoodGuy)
        {
            character.ModifySpirit(-15, true, false);
        }
        else
        {
            character.HealSelf(Utility.RoundToInt(character.GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.1f), true, true);
        }
    }
}
