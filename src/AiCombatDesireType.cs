/// <summary>
/// Kinds of action an AI combatant may aim for, or None.
/// </summary>
public enum AiCombatDesireType
{
	None,
	MeleeAttack,
	RangeAttack,
	SpellAttack,
	BuffSelf,
	BuffUnit,
	DebuffUnit,
	SummonUnit
}
