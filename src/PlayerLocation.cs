/// <summary>
/// Where a player is: in the party or in the infirmary.
/// </summary>
public enum PlayerLocation { PARTY, INFIRMARY }
