/// <summary>
/// Names of the attack animations, Attack0 to Attack3, as constants.
/// </summary>
public static class AnimationNames
{
	public const string ATTACK0_ANIM = "Attack0";
	public const string ATTACK1_ANIM = "Attack1";
	public const string ATTACK2_ANIM = "Attack2";
	public const string ATTACK3_ANIM = "Attack3";
}
