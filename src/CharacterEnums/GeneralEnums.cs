using UnityEngine;

public enum WorldState
{
	DUNGEON,
	WORLD_MAP,
	BOOTFLOW,
	Town,
	CAMP,
	Normal,
	GUILD,
	STATE_GUILD = GUILD,
	MapCombat
}

namespace CharacterEnums
{
	/// <summary>
	/// NUM_STATS ends each enum as the count: 6 main stats and 14 sub-stats. Arrays sized by it
	/// break if a stat is added after it. DMG, COUNT and BEGIN_DEPRECATED are second names for ATK and NUM_STATS, not
	/// stats of their own.
	/// </summary>
	public enum CharacterStats { STR, DEX, INT, CHA, CON, WIS, NUM_STATS }
	public enum CharacterSubStats { HP, DEF, ATK, SPD, PER, SPIRIT, ACCURACY, CRIT_CHANCE, CRIT_DAMAGE, MOV, SPRINT, EVA, FOCUS, MENDING, NUM_STATS, DMG = ATK, COUNT = NUM_STATS, BEGIN_DEPRECATED = NUM_STATS }
}

/// <summary>
/// NUM is the count of temperaments (6) and is never a mood itself.
/// </summary>
public enum Temperment { NORMAL, SCARED, SAD, HAPPY, ENERGIZED, HEROIC, NUM }

public enum VoicePackName
{
	FEMALE0,
	MALE0,
	MALE1,
	DEMON0
}

/// <summary>
/// Count equals 4 and bounds loops over the ambition levels.
/// </summary>
public enum SkillAmbition
{
	Low,
	Normal,
	High,
	Gifted,

	Count
}

public enum WorldTravelSpeedAugment
{
	Normal,
	Fast,
	Extreme
}

public enum SystemHudItem
{
	HUD_INVENTORY,
	HUD_SHEET,
	HUD_JOURNAL,
	HUD_OPTIONS,
	HUD_GUILD,
	HUD_EXIT_DUNGEON,
	HUD_STORAGE,
	HUD_UPGRADES,
	HUD_MAP,
	HUD_REP,
	HUD_CODEX,
	HUD_HISTORY
}

/// <summary>
/// DMG_TXT and CRIT sit alongside the positive, negative and normal kinds.
/// </summary>
public enum StatusEffectType
{
	POSITIVE,
	NEGATIVE,
	NORMAL,
	DMG_TXT,
	CRIT,
}
