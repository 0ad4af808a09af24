/// <summary>
/// Combat tutorial ids; None is the only member.
/// </summary>
public enum CombatTutorial
{
	None
}
