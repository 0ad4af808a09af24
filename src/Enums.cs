/// <summary>
/// Names shared by the skills.
/// </summary>
public static class Enums
{
	/// <summary>
	/// Animation triggers of the characters' animators that the skills play.
	/// </summary>
	public static class PlayerAnimations
	{
		public const string Attack1 = "Attack1";
	}
}
