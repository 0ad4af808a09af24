/*
 * Exposes a block of localization terms as static string properties, each of which passes a fixed
 * key to LocalizationManager.GetTranslation and returns whatever that call gives. No state is held
 * and nothing is cached, so every property read performs a fresh lookup, and two reads can differ
 * if the lookup's outcome changes between them. The properties take no arguments and do not depend
 * on one another, so they can be read in any order. The keys cover unit class names, menu and
 * prompt labels, stat names and abbreviations, debuff texts and campaign messages.
 */
namespace I2.Loc
{
public static partial class ScriptLocalization
{
	/// <summary>
	/// Each key string is the property name written out as a literal, here
	/// tio_ClassNameDiseasedNullbeast. The compiler does not link the two. Renaming the property
	/// leaves the lookup key unchanged, while editing the literal changes which term is fetched
	/// even though every caller still compiles. When adding a term, write the key identically in
	/// both places, including the tio_ prefix and letter case, because the string is passed through
	/// exactly as written.
	/// </summary>
	public static string tio_ClassNameDiseasedNullbeast { get { return LocalizationManager.GetTranslation("tio_ClassNameDiseasedNullbeast"); } }
	public static string tio_ClassNameDiseasedWealdere { get { return LocalizationManager.GetTranslation("tio_ClassNameDiseasedWealdere"); } }
	public static string tio_ClassNameDoeWealdere { get { return LocalizationManager.GetTranslation("tio_ClassNameDoeWealdere"); } }
	public static string tio_ClassNameDreadknight { get { return LocalizationManager.GetTranslation("tio_ClassNameDreadknight"); } }
	public static string tio_ClassNameEater { get { return LocalizationManager.GetTranslation("tio_ClassNameEater"); } }
	public static string tio_ClassNameFlayer { get { return LocalizationManager.GetTranslation("tio_ClassNameFlayer"); } }
	public static string tio_ClassNameGuardian { get { return LocalizationManager.GetTranslation("tio_ClassNameGuardian"); } }
	public static string tio_ClassNameHag { get { return LocalizationManager.GetTranslation("tio_ClassNameHag"); } }
	public static string tio_ClassNameHardenedWretch { get { return LocalizationManager.GetTranslation("tio_ClassNameHardenedWretch"); } }
	public static string tio_ClassNameHedgeKnight { get { return LocalizationManager.GetTranslation("tio_ClassNameHedgeKnight"); } }
	/// <summary>
	/// Faction variants such as the House and Rebel entries are separate complete keys, not a
	/// prefix joined to a base name at runtime. Translating one of them therefore leaves its
	/// counterparts untouched.
	/// </summary>
	public static string tio_ClassNameHouseBannerman { get { return LocalizationManager.GetTranslation("tio_ClassNameHouseBannerman"); } }
	public static string tio_ClassNameHouseCommander { get { return LocalizationManager.GetTranslation("tio_ClassNameHouseCommander"); } }
	public static string tio_ClassNameHouseGrenadier { get { return LocalizationManager.GetTranslation("tio_ClassNameHouseGrenadier"); } }
	public static string tio_ClassNameHouseHornblower { get { return LocalizationManager.GetTranslation("tio_ClassNameHouseHornblower"); } }
	public static string tio_ClassNameHouseKnight { get { return LocalizationManager.GetTranslation("tio_ClassNameHouseKnight"); } }
	public static string tio_ClassNameHousePikeman { get { return LocalizationManager.GetTranslation("tio_ClassNameHousePikeman"); } }
	public static string tio_ClassNameHouseScout { get { return LocalizationManager.GetTranslation("tio_ClassNameHouseScout"); } }
	public static string tio_ClassNameHouseSkirmisher { get { return LocalizationManager.GetTranslation("tio_ClassNameHouseSkirmisher"); } }
	public static string tio_ClassNameHuntress { get { return LocalizationManager.GetTranslation("tio_ClassNameHuntress"); } }
	public static string tio_ClassNameIcebinder { get { return LocalizationManager.GetTranslation("tio_ClassNameIcebinder"); } }
	public static string tio_ClassNameMatureCharion { get { return LocalizationManager.GetTranslation("tio_ClassNameMatureCharion"); } }
	public static string tio_ClassNameMercArcher { get { return LocalizationManager.GetTranslation("tio_ClassNameMercArcher"); } }
	public static string tio_ClassNameMercSwordsman { get { return LocalizationManager.GetTranslation("tio_ClassNameMercSwordsman"); } }
	public static string tio_ClassNameNecrocat { get { return LocalizationManager.GetTranslation("tio_ClassNameNecrocat"); } }
	public static string tio_ClassNameNecromancerBoss { get { return LocalizationManager.GetTranslation("tio_ClassNameNecromancerBoss"); } }
	public static string tio_ClassNameNullbeastDisrupter { get { return LocalizationManager.GetTranslation("tio_ClassNameNullbeastDisrupter"); } }
	public static string tio_ClassNameNullbeastPrime { get { return LocalizationManager.GetTranslation("tio_ClassNameNullbeastPrime"); } }
	public static string tio_ClassNameNullbeastStalker { get { return LocalizationManager.GetTranslation("tio_ClassNameNullbeastStalker"); } }
	public static string tio_ClassNameOutlawBackstabber { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawBackstabber"); } }
	public static string tio_ClassNameOutlawBladedancer { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawBladedancer"); } }
	public static string tio_ClassNameOutlawChief { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawChief"); } }
	/// <summary>
	/// The Ally variant fetches its own key, independent of tio_ClassNameOutlawChief above. If both
	/// should read the same in some language, that equality has to be kept in the translation data,
	/// because nothing here ties them together.
	/// </summary>
	public static string tio_ClassNameOutlawChiefAlly { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawChiefAlly"); } }
	public static string tio_ClassNameOutlawDeadeye { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawDeadeye"); } }
	public static string tio_ClassNameOutlawEnforcer { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawEnforcer"); } }
	public static string tio_ClassNameOutlawEnforcerAlly { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawEnforcerAlly"); } }
	public static string tio_ClassNameOutlawMarauder { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawMarauder"); } }
	public static string tio_ClassNameOutlawMarksman { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawMarksman"); } }
	public static string tio_ClassNameOutlawScout { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawScout"); } }
	public static string tio_ClassNameOutlawThug { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawThug"); } }
	public static string tio_ClassNameOutlawTrapper { get { return LocalizationManager.GetTranslation("tio_ClassNameOutlawTrapper"); } }
	public static string tio_ClassNamePugilist { get { return LocalizationManager.GetTranslation("tio_ClassNamePugilist"); } }
	public static string tio_ClassNamePyrolancer { get { return LocalizationManager.GetTranslation("tio_ClassNamePyrolancer"); } }
	public static string tio_ClassNameRageling { get { return LocalizationManager.GetTranslation("tio_ClassNameRageling"); } }
	public static string tio_ClassNameRebelBannerman { get { return LocalizationManager.GetTranslation("tio_ClassNameRebelBannerman"); } }
	public static string tio_ClassNameRebelCommander { get { return LocalizationManager.GetTranslation("tio_ClassNameRebelCommander"); } }
	public static string tio_ClassNameRebelKnight { get { return LocalizationManager.GetTranslation("tio_ClassNameRebelKnight"); } }
	public static string tio_ClassNameRebelSkirmisher { get { return LocalizationManager.GetTranslation("tio_ClassNameRebelSkirmisher"); } }
	public static string tio_ClassNameRisenFamiliar { get { return LocalizationManager.GetTranslation("tio_ClassNameRisenFamiliar"); } }
	public static string tio_ClassNameRisenGeneral { get { return LocalizationManager.GetTranslation("tio_ClassNameRisenGeneral"); } }
	public static string tio_ClassNameRisenGhoul { get { return LocalizationManager.GetTranslation("tio_ClassNameRisenGhoul"); } }
	public static string tio_ClassNameRisenScourge { get { return LocalizationManager.GetTranslation("tio_ClassNameRisenScourge"); } }
	public static string tio_ClassNameRisenSoldier { get { return LocalizationManager.GetTranslation("tio_ClassNameRisenSoldier"); } }
	public static string tio_ClassNameRisenWarden { get { return LocalizationManager.GetTranslation("tio_ClassNameRisenWarden"); } }
	public static string tio_ClassNameRitualist { get { return LocalizationManager.GetTranslation("tio_ClassNameRitualist"); } }
	public static string tio_ClassNameSeductress { get { return LocalizationManager.GetTranslation("tio_ClassNameSeductress"); } }
	public static string tio_ClassNameSkeleton { get { return LocalizationManager.GetTranslation("tio_ClassNameSkeleton"); } }
	public static string tio_ClassNameSkeletonArcher { get { return LocalizationManager.GetTranslation("tio_ClassNameSkeletonArcher"); } }
	public static string tio_ClassNameSkeletonBrute { get { return LocalizationManager.GetTranslation("tio_ClassNameSkeletonBrute"); } }
	public static string tio_ClassNameSoulConjurer { get { return LocalizationManager.GetTranslation("tio_ClassNameSoulConjurer"); } }
	public static string tio_ClassNameSpectralMatriarch { get { return LocalizationManager.GetTranslation("tio_ClassNameSpectralMatriarch"); } }
	public static string tio_ClassNameSpectralPhalanx { get { return LocalizationManager.GetTranslation("tio_ClassNameSpectralPhalanx"); } }
	public static string tio_ClassNameSpectralReaper { get { return LocalizationManager.GetTranslation("tio_ClassNameSpectralReaper"); } }
	public static string tio_ClassNameSpectralSoulPiercer { get { return LocalizationManager.GetTranslation("tio_ClassNameSpectralSoulPiercer"); } }
	public static string tio_ClassNameSpectralWeeper { get { return LocalizationManager.GetTranslation("tio_ClassNameSpectralWeeper"); } }
	public static string tio_ClassNameStormcaller { get { return LocalizationManager.GetTranslation("tio_ClassNameStormcaller"); } }
	public static string tio_ClassNameTaskmaster { get { return LocalizationManager.GetTranslation("tio_ClassNameTaskmaster"); } }
	public static string tio_ClassNameTemptress { get { return LocalizationManager.GetTranslation("tio_ClassNameTemptress"); } }
	public static string tio_ClassNameTormentor { get { return LocalizationManager.GetTranslation("tio_ClassNameTormentor"); } }
	public static string tio_ClassNameUndead { get { return LocalizationManager.GetTranslation("tio_ClassNameUndead"); } }
	public static string tio_ClassNameValkyrie { get { return LocalizationManager.GetTranslation("tio_ClassNameValkyrie"); } }
	public static string tio_ClassNameVanguardSoldier { get { return LocalizationManager.GetTranslation("tio_ClassNameVanguardSoldier"); } }
	public static string tio_ClassNameWarhound { get { return LocalizationManager.GetTranslation("tio_ClassNameWarhound"); } }
	public static string tio_ClassNameWarlord { get { return LocalizationManager.GetTranslation("tio_ClassNameWarlord"); } }
	public static string tio_ClassNameWarlordPoweredUp { get { return LocalizationManager.GetTranslation("tio_ClassNameWarlordPoweredUp"); } }
	public static string tio_ClassNameWoodsman { get { return LocalizationManager.GetTranslation("tio_ClassNameWoodsman"); } }
	public static string tio_ClassNameYoungHoarwulf { get { return LocalizationManager.GetTranslation("tio_ClassNameYoungHoarwulf"); } }
	/// <summary>
	/// Each read returns freshly fetched text. A label that copies this value once keeps that copy
	/// even if a later read would return something else, so a caller that wants current text must
	/// read the property again.
	/// </summary>
	public static string tio_Close { get { return LocalizationManager.GetTranslation("tio_Close"); } }
	public static string tio_CombatRoundNumLabel { get { return LocalizationManager.GetTranslation("tio_CombatRoundNumLabel"); } }
	public static string tio_CommonClasses { get { return LocalizationManager.GetTranslation("tio_CommonClasses"); } }
	public static string tio_CompanyName { get { return LocalizationManager.GetTranslation("tio_CompanyName"); } }
	public static string tio_CompanyStorage { get { return LocalizationManager.GetTranslation("tio_CompanyStorage"); } }
	public static string tio_Completed { get { return LocalizationManager.GetTranslation("tio_Completed"); } }
	public static string tio_Confirm { get { return LocalizationManager.GetTranslation("tio_Confirm"); } }
	public static string tio_ConfirmTravel { get { return LocalizationManager.GetTranslation("tio_ConfirmTravel"); } }
	public static string tio_Constitution { get { return LocalizationManager.GetTranslation("tio_Constitution"); } }
	public static string tio_Continue { get { return LocalizationManager.GetTranslation("tio_Continue"); } }
	public static string tio_ContractCompleted { get { return LocalizationManager.GetTranslation("tio_ContractCompleted"); } }
	public static string tio_ContractCostRate { get { return LocalizationManager.GetTranslation("tio_ContractCostRate"); } }
	public static string tio_ContractFailed { get { return LocalizationManager.GetTranslation("tio_ContractFailed"); } }
	public static string tio_CostHigh { get { return LocalizationManager.GetTranslation("tio_CostHigh"); } }
	public static string tio_CostLow { get { return LocalizationManager.GetTranslation("tio_CostLow"); } }
	public static string tio_CritChance { get { return LocalizationManager.GetTranslation("tio_CritChance"); } }
	public static string tio_CritDamage { get { return LocalizationManager.GetTranslation("tio_CritDamage"); } }
	public static string tio_Critical { get { return LocalizationManager.GetTranslation("tio_Critical"); } }
	public static string tio_Culture { get { return LocalizationManager.GetTranslation("tio_Culture"); } }
	public static string tio_CurrentMentor { get { return LocalizationManager.GetTranslation("tio_CurrentMentor"); } }
	public static string tio_CurrentXP { get { return LocalizationManager.GetTranslation("tio_CurrentXP"); } }
	public static string tio_Custom { get { return LocalizationManager.GetTranslation("tio_Custom"); } }
	/// <summary>
	/// Keys are listed in ordinal order, comparing character codes, so uppercase letters sort
	/// before lowercase ones. For example, tio_DEF precedes tio_DateString because after the shared
	/// D, E (69) is lower than a (97). Keeping this order makes a key easy to find. It has no
	/// effect on lookup.
	/// </summary>
	public static string tio_DEF { get { return LocalizationManager.GetTranslation("tio_DEF"); } }
	/// <summary>
	/// Abbreviated stat labels such as tio_DEX and spelled-out forms such as tio_Dexterity are
	/// distinct terms. A short label and a long label can be translated separately, and changing
	/// one does not change the other.
	/// </summary>
	public static string tio_DEX { get { return LocalizationManager.GetTranslation("tio_DEX"); } }
	public static string tio_DateString { get { return LocalizationManager.GetTranslation("tio_DateString"); } }
	/// <summary>
	/// Properties take no parameters, so this returns the stored term as is. Any number that
	/// belongs in the text has to be filled in by the caller after the read.
	/// </summary>
	public static string tio_DayX { get { return LocalizationManager.GetTranslation("tio_DayX"); } }
	/// <summary>
	/// This key has an underscore before X, unlike tio_DaysRemainingX below. It must be kept
	/// exactly as written, because the lookup matches the string exactly.
	/// </summary>
	public static string tio_DaysLeft_X { get { return LocalizationManager.GetTranslation("tio_DaysLeft_X"); } }
	public static string tio_DaysRemainingX { get { return LocalizationManager.GetTranslation("tio_DaysRemainingX"); } }
	public static string tio_DaysUntilHealedX { get { return LocalizationManager.GetTranslation("tio_DaysUntilHealedX"); } }
	public static string tio_DaysUntilInjuryGetsWorseX { get { return LocalizationManager.GetTranslation("tio_DaysUntilInjuryGetsWorseX"); } }
	public static string tio_DaysX { get { return LocalizationManager.GetTranslation("tio_DaysX"); } }
	/// <summary>
	/// A debuff's name and description are separate lookups. Code that shows both makes two
	/// GetTranslation calls, one for each property read.
	/// </summary>
	public static string tio_DebuffMarkedDescription { get { return LocalizationManager.GetTranslation("tio_DebuffMarkedDescription"); } }
	public static string tio_DebuffMarkedName { get { return LocalizationManager.GetTranslation("tio_DebuffMarkedName"); } }
	public static string tio_DebuffRootDescription { get { return LocalizationManager.GetTranslation("tio_DebuffRootDescription"); } }
	public static string tio_DebuffRootName { get { return LocalizationManager.GetTranslation("tio_DebuffRootName"); } }
	public static string tio_DebuffSlowDescription { get { return LocalizationManager.GetTranslation("tio_DebuffSlowDescription"); } }
	public static string tio_DebuffSlowName { get { return LocalizationManager.GetTranslation("tio_DebuffSlowName"); } }
	/// <summary>
	/// tio_Defeat and tio_Defeated differ only by trailing letters and fetch different terms.
	/// Picking the wrong property compiles and runs but shows the other text.
	/// </summary>
	public static string tio_Deceased { get { return LocalizationManager.GetTranslation("tio_Deceased"); } }
	public static string tio_Defeat { get { return LocalizationManager.GetTranslation("tio_Defeat"); } }
	public static string tio_Defeated { get { return LocalizationManager.GetTranslation("tio_Defeated"); } }
	public static string tio_Defense { get { return LocalizationManager.GetTranslation("tio_Defense"); } }
	public static string tio_Dexterity { get { return LocalizationManager.GetTranslation("tio_Dexterity"); } }
	public static string tio_DifficultyPopHeader { get { return LocalizationManager.GetTranslation("tio_DifficultyPopHeader"); } }
	public static string tio_DifficultyPreset { get { return LocalizationManager.GetTranslation("tio_DifficultyPreset"); } }
	public static string tio_Disabled { get { return LocalizationManager.GetTranslation("tio_Disabled"); } }
	public static string tio_Discipline { get { return LocalizationManager.GetTranslation("tio_Discipline"); } }
	public static string tio_Dismiss { get { return LocalizationManager.GetTranslation("tio_Dismiss"); } }
	public static string tio_DisplayMode { get { return LocalizationManager.GetTranslation("tio_DisplayMode"); } }
	/// <summary>
	/// The three dungeon length terms are independent keys. They appear here as Long, Medium, Short
	/// because of the alphabetical listing, not by size, and their position has no bearing on which
	/// text is returned.
	/// </summary>
	public static string tio_DungeonLengthLong { get { return LocalizationManager.GetTranslation("tio_DungeonLengthLong"); } }
	public static string tio_DungeonLengthMedium { get { return LocalizationManager.GetTranslation("tio_DungeonLengthMedium"); } }
	public static string tio_DungeonLengthShort { get { return LocalizationManager.GetTranslation("tio_DungeonLengthShort"); } }
	public static string tio_Durability { get { return LocalizationManager.GetTranslation("tio_Durability"); } }
	public static string tio_EVA { get { return LocalizationManager.GetTranslation("tio_EVA"); } }
	public static string tio_EasyDifficulty { get { return LocalizationManager.GetTranslation("tio_EasyDifficulty"); } }
	public static string tio_Effects { get { return LocalizationManager.GetTranslation("tio_Effects"); } }
	public static string tio_Emissary { get { return LocalizationManager.GetTranslation("tio_Emissary"); } }
	public static string tio_EmissarySelectCityDesc { get { return LocalizationManager.GetTranslation("tio_EmissarySelectCityDesc"); } }
	public static string tio_EmissarySelectHouseDesc { get { return LocalizationManager.GetTranslation("tio_EmissarySelectHouseDesc"); } }
	public static string tio_EmissaryTaskBribes { get { return LocalizationManager.GetTranslation("tio_EmissaryTaskBribes"); } }
	public static string tio_EmissaryTaskRelations { get { return LocalizationManager.GetTranslation("tio_EmissaryTaskRelations"); } }
	public static string tio_Enabled { get { return LocalizationManager.GetTranslation("tio_Enabled"); } }
	public static string tio_EncounterStrength { get { return LocalizationManager.GetTranslation("tio_EncounterStrength"); } }
	public static string tio_EndMentorshipConfirmation { get { return LocalizationManager.GetTranslation("tio_EndMentorshipConfirmation"); } }
	public static string tio_EnemyAttackPower { get { return LocalizationManager.GetTranslation("tio_EnemyAttackPower"); } }
	public static string tio_EnemyHealth { get { return LocalizationManager.GetTranslation("tio_EnemyHealth"); } }
	public static string tio_EnemyTurnOnly { get { return LocalizationManager.GetTranslation("tio_EnemyTurnOnly"); } }
	/// <summary>
	/// Like every member here, this returns fixed text for its key and holds no entered value.
	/// tio_CompanyName earlier in the list is a separate term fetched independently.
	/// </summary>
	public static string tio_EnterCompanyName { get { return LocalizationManager.GetTranslation("tio_EnterCompanyName"); } }
	public static string tio_EnterTitle { get { return LocalizationManager.GetTranslation("tio_EnterTitle"); } }
	public static string tio_EquippedGear { get { return LocalizationManager.GetTranslation("tio_EquippedGear"); } }
	public static string tio_Evasion { get { return LocalizationManager.GetTranslation("tio_Evasion"); } }
	public static string tio_ExpeditionSummaryHeader { get { return LocalizationManager.GetTranslation("tio_ExpeditionSummaryHeader"); } }
	public static string tio_ExpeditionSummaryText { get { return LocalizationManager.GetTranslation("tio_ExpeditionSummaryText"); } }
	public static string tio_Expenses { get { return LocalizationManager.GetTranslation("tio_Expenses"); } }
	/// <summary>
	/// Reading a property in a loop or on every frame repeats the GetTranslation call each time,
	/// because the getter keeps no result. A caller that needs the same text many times within one
	/// pass can read it once into a local variable.
	/// </summary>
	public static string tio_FOC { get { return LocalizationManager.GetTranslation("tio_FOC"); } }
}
}
