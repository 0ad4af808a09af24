/// <summary>
/// Holds the animation name constant "Attack1" in the nested PlayerAnimations.
/// </summary>
public static class Enums
{
	public static class PlayerAnimations
	{
		public const string Attack1 = "Attack1";
	}
}
