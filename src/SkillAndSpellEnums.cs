/// <summary>
/// Classifies skills by effect; NONE comes last with the value 11.
/// </summary>
public enum SkillTypeClassification
{
	MELEE_DMG,
	RANGE_DMG,
	SPELL_DMG,
	SPELL_BUFF,
	BUFF_SELF,
	SPELL_DEBUFF,
	SPELL_REMOVE_DEBUFF,
	HEAL,
	SUMMON_UNIT,
	MOVE,
	SPELL_MELEE_DMG,
	NONE
};


/// <summary>
/// BOTH is a value of its own, not MELEE combined with MAGIC.
/// </summary>
public enum SourceOfDamage
{
	MELEE,
	MAGIC,
	BOTH
};

public enum WeaponType
{
	Bow,
	Lance
};

public enum WeaponDamageAmount
{
	BARELY_ANY,
	LOW,
	MID_LOW,
	MID,
	MID_HIGH,
	HIGH,
	DEVASTATING
};
