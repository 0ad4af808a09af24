/// <summary>
/// Twenty-seven effects numbered 0 to 26 in declaration order; a default zero value is
/// DamageTypeResist, and HealthIncrease is last at 26.
/// </summary>
public enum EnchantmentEffect
{
	DamageTypeResist,
	DamageTypeImmunity,
	WeaponPower,
	SubStatIncrease,
	MeleeGuardReflect,
	DamageShieldCombatStart,
	IncreaseDurability,
	FlankingBonus,
	Sundering,
	GuardingAllyBonus,
	GuardingRangeBonus,
	NeverMissBasicAttack,
	BasicAttackRepel,
	Overkill,
	XpBonus,
	Bandaging,
	InjuryProtection,
	HpRegen,
	AoOReduction,
	Disarming,
	Leeching,
	CritsHealSelf,
	TurnDelay,
	StaggerOnCrit,
	RangeIncrease,
	ArmorPenetration,
	HealthIncrease
}
