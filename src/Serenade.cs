/// <summary>
/// The Serenade ability's upgrades that the Balladeer's passive checks. Each value is the upgrade
/// tier, whose first option (0) is that upgrade; tiers 1 to 3 have no other use in the ability.
/// </summary>
public static class Serenade
{
	public enum Upgrades
	{
		MORALE = 1,
		CHARGE = 2,
		CONDITIONALIMMUNITY = 3
	}
}
