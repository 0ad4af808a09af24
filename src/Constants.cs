/// <summary>
/// Shared animation name strings for three attacks and one channel.
/// </summary>
public static class Constants
{
	public const string AnimAttack0 = "Attack0";
	public const string AnimAttack1 = "Attack1";
	public const string AnimAttack2 = "Attack2";
	public const string AnimChannel0 = "Channel0";
}
