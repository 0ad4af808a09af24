/// <summary>
/// The kind of action an AI combatant wants to take.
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
