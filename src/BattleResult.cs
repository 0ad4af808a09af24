/// <summary>
/// The winner of a fought battle: the home team or the away team.
/// </summary>
public enum BattleResult
{
	HOME_TEAM_WIN,
	AWAY_TEAM_WIN
}
