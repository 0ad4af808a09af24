/*
 * Exposes a fixed set of localized UI strings as static read-only properties, each of which
 * forwards one hard-coded term key to LocalizationManager.GetTranslation and returns whatever
 * string comes back. No property holds state or caches a value, so every read performs a new
 * lookup and reflects what the manager returns at that moment, for example after the active
 * language changes. The properties take no arguments and do not format the result, so callers
 * receive the raw translated text. Entries are listed in ordinal order of their keys, from
 * tio_Failed to tio_PugilistBattleInstinctName.
 */
using UnityEngine;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
/// <summary>
/// The key literal repeats the property name character for character, and that string alone is what
/// ties the accessor to its term. Renaming the property leaves the lookup unchanged, while editing
/// only the string makes the property fetch a different term.
/// </summary>
public static string tio_Failed { get { return LocalizationManager.GetTranslation ("tio_Failed"); } }
/// <summary>
/// The body is a getter with no backing field, so reading tio_FlagBackground twice costs two
/// GetTranslation calls. A caller that reads it inside a per-frame loop pays that cost every frame
/// unless it keeps the result itself.
/// </summary>
public static string tio_FlagBackground { get { return LocalizationManager.GetTranslation ("tio_FlagBackground"); } }
public static string tio_FlagSigil { get { return LocalizationManager.GetTranslation ("tio_FlagSigil"); } }
public static string tio_FpsLabel { get { return LocalizationManager.GetTranslation ("tio_FpsLabel"); } }
public static string tio_Fullscreen { get { return LocalizationManager.GetTranslation ("tio_Fullscreen"); } }
/// <summary>
/// The accessors share no data with one another, so changing or removing the key of one entry
/// leaves every neighbouring property's lookup exactly as it was.
/// </summary>
public static string tio_GainedSpirit { get { return LocalizationManager.GetTranslation ("tio_GainedSpirit"); } }
public static string tio_GearValue { get { return LocalizationManager.GetTranslation ("tio_GearValue"); } }
public static string tio_GoldRate { get { return LocalizationManager.GetTranslation ("tio_GoldRate"); } }
/// <summary>
/// In this file the Guardian, Huntress and Icebinder entries each come as seven Name and
/// Description pairs plus one ClassDescription. Each pair is two separate keys, so showing an
/// ability's name together with its text takes two lookups.
/// </summary>
public static string tio_GuardianBasicAttackDescription { get { return LocalizationManager.GetTranslation ("tio_GuardianBasicAttackDescription"); } }
public static string tio_GuardianBasicAttackName { get { return LocalizationManager.GetTranslation ("tio_GuardianBasicAttackName"); } }
public static string tio_GuardianBlindingStrikeDescription { get { return LocalizationManager.GetTranslation ("tio_GuardianBlindingStrikeDescription"); } }
public static string tio_GuardianBlindingStrikeName { get { return LocalizationManager.GetTranslation ("tio_GuardianBlindingStrikeName"); } }
/// <summary>
/// ClassDescription sorts after BlindingStrikeName because 'C' follows 'B'. It sorts before
/// CleansingLightDescription because, after the shared 'Cl', 'a' (97) comes before 'e' (101). New
/// Guardian entries stay in order when compared the same way.
/// </summary>
public static string tio_GuardianClassDescription { get { return LocalizationManager.GetTranslation ("tio_GuardianClassDescription"); } }
public static string tio_GuardianCleansingLightDescription { get { return LocalizationManager.GetTranslation ("tio_GuardianCleansingLightDescription"); } }
public static string tio_GuardianCleansingLightName { get { return LocalizationManager.GetTranslation ("tio_GuardianCleansingLightName"); } }
public static string tio_GuardianDawnDescription { get { return LocalizationManager.GetTranslation ("tio_GuardianDawnDescription"); } }
public static string tio_GuardianDawnName { get { return LocalizationManager.GetTranslation ("tio_GuardianDawnName"); } }
public static string tio_GuardianHolyBarrageDescription { get { return LocalizationManager.GetTranslation ("tio_GuardianHolyBarrageDescription"); } }
public static string tio_GuardianHolyBarrageName { get { return LocalizationManager.GetTranslation ("tio_GuardianHolyBarrageName"); } }
public static string tio_GuardianJudgmentDescription { get { return LocalizationManager.GetTranslation ("tio_GuardianJudgmentDescription"); } }
public static string tio_GuardianJudgmentName { get { return LocalizationManager.GetTranslation ("tio_GuardianJudgmentName"); } }
public static string tio_GuardianSafeguardDescription { get { return LocalizationManager.GetTranslation ("tio_GuardianSafeguardDescription"); } }
public static string tio_GuardianSafeguardName { get { return LocalizationManager.GetTranslation ("tio_GuardianSafeguardName"); } }
/// <summary>
/// The guild entries group by prefix (GuildHistory, GuildMngmnt, GuildPoints, GuildReputation,
/// GuildStorage) only because ordinal sorting places shared prefixes together. Nothing in the code
/// links them.
/// </summary>
public static string tio_GuildHistoryAchievementsHeader { get { return LocalizationManager.GetTranslation ("tio_GuildHistoryAchievementsHeader"); } }
public static string tio_GuildHistoryDesc { get { return LocalizationManager.GetTranslation ("tio_GuildHistoryDesc"); } }
public static string tio_GuildHistoryDetailsLabel { get { return LocalizationManager.GetTranslation ("tio_GuildHistoryDetailsLabel"); } }
public static string tio_GuildHistoryHeader { get { return LocalizationManager.GetTranslation ("tio_GuildHistoryHeader"); } }
/// <summary>
/// The Mngmnt spelling is part of the key itself, so it has to stay exactly as written for this
/// property to request the same term.
/// </summary>
public static string tio_GuildMngmntDesc { get { return LocalizationManager.GetTranslation ("tio_GuildMngmntDesc"); } }
public static string tio_GuildMngmntGearDesc { get { return LocalizationManager.GetTranslation ("tio_GuildMngmntGearDesc"); } }
public static string tio_GuildMngmntHeader { get { return LocalizationManager.GetTranslation ("tio_GuildMngmntHeader"); } }
public static string tio_GuildPointsEarned { get { return LocalizationManager.GetTranslation ("tio_GuildPointsEarned"); } }
public static string tio_GuildPointsRemaining { get { return LocalizationManager.GetTranslation ("tio_GuildPointsRemaining"); } }
public static string tio_GuildReputationHeader { get { return LocalizationManager.GetTranslation ("tio_GuildReputationHeader"); } }
public static string tio_GuildStorageDesc { get { return LocalizationManager.GetTranslation ("tio_GuildStorageDesc"); } }
public static string tio_GuildStorageHeader { get { return LocalizationManager.GetTranslation ("tio_GuildStorageHeader"); } }
/// <summary>
/// tio_HP precedes tio_HardDifficulty because ordinal comparison puts uppercase 'P' (80) before
/// lowercase 'a' (97). The same rule is why the all-caps keys tio_INT, tio_MEND and tio_PERC each
/// open their letter group.
/// </summary>
public static string tio_HP { get { return LocalizationManager.GetTranslation ("tio_HP"); } }
public static string tio_HardDifficulty { get { return LocalizationManager.GetTranslation ("tio_HardDifficulty"); } }
/// <summary>
/// tio_HardcoreMode follows tio_HardDifficulty because, once the shared 'Hard' prefix is compared,
/// 'D' (68) sorts before 'c' (99).
/// </summary>
public static string tio_HardcoreMode { get { return LocalizationManager.GetTranslation ("tio_HardcoreMode"); } }
/// <summary>
/// tio_Heavy and tio_HeavyArmor are separate terms, so changing the text of one does not change the
/// other. The shorter key sorts first because it is a prefix of the longer one.
/// </summary>
public static string tio_Heavy { get { return LocalizationManager.GetTranslation ("tio_Heavy"); } }
public static string tio_HeavyArmor { get { return LocalizationManager.GetTranslation ("tio_HeavyArmor"); } }
public static string tio_High { get { return LocalizationManager.GetTranslation ("tio_High"); } }
public static string tio_House { get { return LocalizationManager.GetTranslation ("tio_House"); } }
public static string tio_HouseRep { get { return LocalizationManager.GetTranslation ("tio_HouseRep"); } }
public static string tio_HuntressBasicAttackDescription { get { return LocalizationManager.GetTranslation ("tio_HuntressBasicAttackDescription"); } }
public static string tio_HuntressBasicAttackName { get { return LocalizationManager.GetTranslation ("tio_HuntressBasicAttackName"); } }
/// <summary>
/// tio_HuntressClassDescription sits after the BasicAttack pair and before HoneDescription, since
/// 'C' (67) falls between 'B' (66) and 'H' (72).
/// </summary>
public static string tio_HuntressClassDescription { get { return LocalizationManager.GetTranslation ("tio_HuntressClassDescription"); } }
public static string tio_HuntressHoneDescription { get { return LocalizationManager.GetTranslation ("tio_HuntressHoneDescription"); } }
public static string tio_HuntressHoneName { get { return LocalizationManager.GetTranslation ("tio_HuntressHoneName"); } }
public static string tio_HuntressOverwatchDescription { get { return LocalizationManager.GetTranslation ("tio_HuntressOverwatchDescription"); } }
public static string tio_HuntressOverwatchName { get { return LocalizationManager.GetTranslation ("tio_HuntressOverwatchName"); } }
public static string tio_HuntressRapidFireDescription { get { return LocalizationManager.GetTranslation ("tio_HuntressRapidFireDescription"); } }
public static string tio_HuntressRapidFireName { get { return LocalizationManager.GetTranslation ("tio_HuntressRapidFireName"); } }
public static string tio_HuntressRestrainingOrderDescription { get { return LocalizationManager.GetTranslation ("tio_HuntressRestrainingOrderDescription"); } }
public static string tio_HuntressRestrainingOrderName { get { return LocalizationManager.GetTranslation ("tio_HuntressRestrainingOrderName"); } }
public static string tio_HuntressTrueSightDescription { get { return LocalizationManager.GetTranslation ("tio_HuntressTrueSightDescription"); } }
public static string tio_HuntressTrueSightName { get { return LocalizationManager.GetTranslation ("tio_HuntressTrueSightName"); } }
public static string tio_HuntressVolleyDescription { get { return LocalizationManager.GetTranslation ("tio_HuntressVolleyDescription"); } }
public static string tio_HuntressVolleyName { get { return LocalizationManager.GetTranslation ("tio_HuntressVolleyName"); } }
/// <summary>
/// tio_INT, tio_Intel and tio_Intelligence are three distinct keys, so each can hold its own text.
/// Editing one form leaves the other two as they were.
/// </summary>
public static string tio_INT { get { return LocalizationManager.GetTranslation ("tio_INT"); } }
/// <summary>
/// This key uses 'IceBinder' with a capital B, while the neighbouring keys use 'Icebinder'. The
/// getter passes its own literal unchanged, not the neighbours' spelling. The capital B is also why
/// this entry sorts before tio_IcebinderBasicAttackDescription ('B' is 66, 'b' is 98).
/// </summary>
public static string tio_IceBinderArcticArmorDescription { get { return LocalizationManager.GetTranslation ("tio_IceBinderArcticArmorDescription"); } }
public static string tio_IceBinderArcticArmorName { get { return LocalizationManager.GetTranslation ("tio_IceBinderArcticArmorName"); } }
public static string tio_IcebinderBasicAttackDescription { get { return LocalizationManager.GetTranslation ("tio_IcebinderBasicAttackDescription"); } }
public static string tio_IcebinderBasicAttackName { get { return LocalizationManager.GetTranslation ("tio_IcebinderBasicAttackName"); } }
public static string tio_IcebinderClassDescription { get { return LocalizationManager.GetTranslation ("tio_IcebinderClassDescription"); } }
public static string tio_IcebinderColdFeetDescription { get { return LocalizationManager.GetTranslation ("tio_IcebinderColdFeetDescription"); } }
public static string tio_IcebinderColdFeetName { get { return LocalizationManager.GetTranslation ("tio_IcebinderColdFeetName"); } }
public static string tio_IcebinderFrostBurstDescription { get { return LocalizationManager.GetTranslation ("tio_IcebinderFrostBurstDescription"); } }
public static string tio_IcebinderFrostBurstName { get { return LocalizationManager.GetTranslation ("tio_IcebinderFrostBurstName"); } }
public static string tio_IcebinderFrozenTombDescription { get { return LocalizationManager.GetTranslation ("tio_IcebinderFrozenTombDescription"); } }
public static string tio_IcebinderFrozenTombName { get { return LocalizationManager.GetTranslation ("tio_IcebinderFrozenTombName"); } }
public static string tio_IcebinderIceWallOrderDescription { get { return LocalizationManager.GetTranslation ("tio_IcebinderIceWallOrderDescription"); } }
public static string tio_IcebinderIceWallOrderName { get { return LocalizationManager.GetTranslation ("tio_IcebinderIceWallOrderName"); } }
public static string tio_IcebinderImpalingIceDescription { get { return LocalizationManager.GetTranslation ("tio_IcebinderImpalingIceDescription"); } }
public static string tio_IcebinderImpalingIceName { get { return LocalizationManager.GetTranslation ("tio_IcebinderImpalingIceName"); } }
public static string tio_Income { get { return LocalizationManager.GetTranslation ("tio_Income"); } }
public static string tio_InfirmaryHeader { get { return LocalizationManager.GetTranslation ("tio_InfirmaryHeader"); } }
public static string tio_InfirmaryInjuryListHeader { get { return LocalizationManager.GetTranslation ("tio_InfirmaryInjuryListHeader"); } }
public static string tio_InfirmaryTreatingListHeader { get { return LocalizationManager.GetTranslation ("tio_InfirmaryTreatingListHeader"); } }
public static string tio_InjuryRecovery { get { return LocalizationManager.GetTranslation ("tio_InjuryRecovery"); } }
public static string tio_Intel { get { return LocalizationManager.GetTranslation ("tio_Intel"); } }
public static string tio_Intelligence { get { return LocalizationManager.GetTranslation ("tio_Intelligence"); } }
/// <summary>
/// tio_IronMan, tio_IronManMode and tio_IronManTooltip are three separate lookups. Code that shows
/// a label and its tooltip reads two properties and gets two independent strings.
/// </summary>
public static string tio_IronMan { get { return LocalizationManager.GetTranslation ("tio_IronMan"); } }
public static string tio_IronManMode { get { return LocalizationManager.GetTranslation ("tio_IronManMode"); } }
public static string tio_IronManTooltip { get { return LocalizationManager.GetTranslation ("tio_IronManTooltip"); } }
public static string tio_ItemCost { get { return LocalizationManager.GetTranslation ("tio_ItemCost"); } }
public static string tio_KnownFor { get { return LocalizationManager.GetTranslation ("tio_KnownFor"); } }
public static string tio_LastSave { get { return LocalizationManager.GetTranslation ("tio_LastSave"); } }
public static string tio_Level { get { return LocalizationManager.GetTranslation ("tio_Level"); } }
public static string tio_LevelUpHeader { get { return LocalizationManager.GetTranslation ("tio_LevelUpHeader"); } }
public static string tio_LightArmor { get { return LocalizationManager.GetTranslation ("tio_LightArmor"); } }
public static string tio_Loading { get { return LocalizationManager.GetTranslation ("tio_Loading"); } }
public static string tio_Location { get { return LocalizationManager.GetTranslation ("tio_Location"); } }
public static string tio_Lookout { get { return LocalizationManager.GetTranslation ("tio_Lookout"); } }
/// <summary>
/// Keys ending in X or _X, such as this one, tio_MonthsX and tio_PerkPointsAvailable_X, go through
/// the same plain lookup as every other entry. No argument is passed and no substitution is done
/// here, so any value a caller wants in the text must be inserted after reading the property.
/// </summary>
public static string tio_LoseItemX { get { return LocalizationManager.GetTranslation ("tio_LoseItemX"); } }
public static string tio_Low { get { return LocalizationManager.GetTranslation ("tio_Low"); } }
public static string tio_Loyalty { get { return LocalizationManager.GetTranslation ("tio_Loyalty"); } }
/// <summary>
/// tio_MEND and tio_Mending, like tio_MOVE and tio_Move, are different key strings. They are
/// fetched separately and may carry different text.
/// </summary>
public static string tio_MEND { get { return LocalizationManager.GetTranslation ("tio_MEND"); } }
public static string tio_MOVE { get { return LocalizationManager.GetTranslation ("tio_MOVE"); } }
public static string tio_MainExport { get { return LocalizationManager.GetTranslation ("tio_MainExport"); } }
public static string tio_MakeCamp { get { return LocalizationManager.GetTranslation ("tio_MakeCamp"); } }
public static string tio_ManageCharacter { get { return LocalizationManager.GetTranslation ("tio_ManageCharacter"); } }
public static string tio_ManageRosterHeader { get { return LocalizationManager.GetTranslation ("tio_ManageRosterHeader"); } }
public static string tio_MasterVolume { get { return LocalizationManager.GetTranslation ("tio_MasterVolume"); } }
public static string tio_Medium { get { return LocalizationManager.GetTranslation ("tio_Medium"); } }
public static string tio_MediumArmor { get { return LocalizationManager.GetTranslation ("tio_MediumArmor"); } }
public static string tio_Mending { get { return LocalizationManager.GetTranslation ("tio_Mending"); } }
public static string tio_MentorSelectionDetailLabel { get { return LocalizationManager.GetTranslation ("tio_MentorSelectionDetailLabel"); } }
public static string tio_MentorSelectionHeader { get { return LocalizationManager.GetTranslation ("tio_MentorSelectionHeader"); } }
public static string tio_MenuEffect { get { return LocalizationManager.GetTranslation ("tio_MenuEffect"); } }
public static string tio_MerchantScreenHeader { get { return LocalizationManager.GetTranslation ("tio_MerchantScreenHeader"); } }
public static string tio_Missions { get { return LocalizationManager.GetTranslation ("tio_Missions"); } }
public static string tio_Modifiers { get { return LocalizationManager.GetTranslation ("tio_Modifiers"); } }
public static string tio_MonthlyReport { get { return LocalizationManager.GetTranslation ("tio_MonthlyReport"); } }
public static string tio_MonthsX { get { return LocalizationManager.GetTranslation ("tio_MonthsX"); } }
public static string tio_Move { get { return LocalizationManager.GetTranslation ("tio_Move"); } }
public static string tio_MusicVolume { get { return LocalizationManager.GetTranslation ("tio_MusicVolume"); } }
public static string tio_Navigate { get { return LocalizationManager.GetTranslation ("tio_Navigate"); } }
public static string tio_NewCampaign { get { return LocalizationManager.GetTranslation ("tio_NewCampaign"); } }
public static string tio_NextLevelXP { get { return LocalizationManager.GetTranslation ("tio_NextLevelXP"); } }
public static string tio_NoTargetAvailable { get { return LocalizationManager.GetTranslation ("tio_NoTargetAvailable"); } }
/// <summary>
/// tio_None, tio_Off, tio_On and tio_Ok are short, generic terms. Because nothing is cached here,
/// any screen that reads one of them again picks up whatever text the manager currently returns.
/// </summary>
public static string tio_None { get { return LocalizationManager.GetTranslation ("tio_None"); } }
public static string tio_NormalDifficulty { get { return LocalizationManager.GetTranslation ("tio_NormalDifficulty"); } }
public static string tio_NumSaveFiles { get { return LocalizationManager.GetTranslation ("tio_NumSaveFiles"); } }
public static string tio_Objectives { get { return LocalizationManager.GetTranslation ("tio_Objectives"); } }
/// <summary>
/// tio_Off sorts before tio_Ok because 'f' (102) precedes 'k' (107), and tio_On follows both
/// because 'n' is 110.
/// </summary>
public static string tio_Off { get { return LocalizationManager.GetTranslation ("tio_Off"); } }
public static string tio_Ok { get { return LocalizationManager.GetTranslation ("tio_Ok"); } }
public static string tio_On { get { return LocalizationManager.GetTranslation ("tio_On"); } }
public static string tio_OutOfCoinHeader { get { return LocalizationManager.GetTranslation ("tio_OutOfCoinHeader"); } }
public static string tio_OutOfCoinText { get { return LocalizationManager.GetTranslation ("tio_OutOfCoinText"); } }
public static string tio_PERC { get { return LocalizationManager.GetTranslation ("tio_PERC"); } }
/// <summary>
/// tio_PageNum and tio_NumSaveFiles return text only. The numbers their names mention are not
/// supplied by these getters.
/// </summary>
public static string tio_PageNum { get { return LocalizationManager.GetTranslation ("tio_PageNum"); } }
public static string tio_PanToHazardLabel { get { return LocalizationManager.GetTranslation ("tio_PanToHazardLabel"); } }
public static string tio_PanToOnTurn { get { return LocalizationManager.GetTranslation ("tio_PanToOnTurn"); } }
public static string tio_PartySelectHeader { get { return LocalizationManager.GetTranslation ("tio_PartySelectHeader"); } }
/// <summary>
/// tio_PartySelectNoQuestName precedes tio_PartySelectNoQuestNameDesc because a key that is a
/// prefix of another sorts first.
/// </summary>
public static string tio_PartySelectNoQuestName { get { return LocalizationManager.GetTranslation ("tio_PartySelectNoQuestName"); } }
public static string tio_PartySelectNoQuestNameDesc { get { return LocalizationManager.GetTranslation ("tio_PartySelectNoQuestNameDesc"); } }
public static string tio_Perception { get { return LocalizationManager.GetTranslation ("tio_Perception"); } }
/// <summary>
/// The key string spells Confimation. The lookup uses these exact characters, so the term entry has
/// to match them for this property to return the intended text.
/// </summary>
public static string tio_PerkPointsAdvisorButtonConfimation { get { return LocalizationManager.GetTranslation ("tio_PerkPointsAdvisorButtonConfimation"); } }
public static string tio_PerkPointsAdvisorButtonUpgrades { get { return LocalizationManager.GetTranslation ("tio_PerkPointsAdvisorButtonUpgrades"); } }
/// <summary>
/// The advisor's Header, SubHeader, Message and two button keys are five separate lookups, so a
/// dialog that assembles all of them makes five GetTranslation calls.
/// </summary>
public static string tio_PerkPointsAdvisorHeader { get { return LocalizationManager.GetTranslation ("tio_PerkPointsAdvisorHeader"); } }
public static string tio_PerkPointsAdvisorMessage { get { return LocalizationManager.GetTranslation ("tio_PerkPointsAdvisorMessage"); } }
public static string tio_PerkPointsAdvisorSubHeader { get { return LocalizationManager.GetTranslation ("tio_PerkPointsAdvisorSubHeader"); } }
public static string tio_PerkPointsAvailable_X { get { return LocalizationManager.GetTranslation ("tio_PerkPointsAvailable_X"); } }
public static string tio_PerkUpgradesHeader { get { return LocalizationManager.GetTranslation ("tio_PerkUpgradesHeader"); } }
public static string tio_PixelOptionLabel { get { return LocalizationManager.GetTranslation ("tio_PixelOptionLabel"); } }
public static string tio_PostCombatUiMsg { get { return LocalizationManager.GetTranslation ("tio_PostCombatUiMsg"); } }
/// <summary>
/// tio_PreCampDescription and tio_PreCampHeader are distinct keys, ordered by 'D' (68) coming
/// before 'H' (72).
/// </summary>
public static string tio_PreCampDescription { get { return LocalizationManager.GetTranslation ("tio_PreCampDescription"); } }
public static string tio_PreCampHeader { get { return LocalizationManager.GetTranslation ("tio_PreCampHeader"); } }
/// <summary>
/// The Pugilist entries follow the same BasicAttack-plus-ability Name and Description layout as the
/// other classes. Each Description precedes its Name because 'D' sorts before 'N'.
/// </summary>
public static string tio_PugilistBasicAttackDescription { get { return LocalizationManager.GetTranslation ("tio_PugilistBasicAttackDescription"); } }
public static string tio_PugilistBasicAttackName { get { return LocalizationManager.GetTranslation ("tio_PugilistBasicAttackName"); } }
public static string tio_PugilistBattleInstinctDescription { get { return LocalizationManager.GetTranslation ("tio_PugilistBattleInstinctDescription"); } }
/// <summary>
/// As with every entry, the returned string is whatever GetTranslation yields for this key. This
/// getter adds no fallback, trimming or null check of its own.
/// </summary>
public static string tio_PugilistBattleInstinctName { get { return LocalizationManager.GetTranslation ("tio_PugilistBattleInstinctName"); } }
	}
}
