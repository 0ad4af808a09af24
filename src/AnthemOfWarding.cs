/// <summary>
/// The Anthem of Warding ability's upgrade that the Balladeer's passive checks. The value is the
/// upgrade tier, whose first option (0) is that upgrade; the ability itself leaves tier 2 option 0
/// to the passive.
/// </summary>
public static class AnthemOfWarding
{
	public enum Upgrades
	{
		MORALE = 2
	}
}
