/*
 * Exposes localized UI strings as static read-only properties, so callers write
 * ScriptLocalization.tio_Cancel instead of passing a key string to LocalizationManager themselves.
 * Each getter passes a fixed term key, spelled the same as its own property name, to
 * LocalizationManager.GetTranslation with the same six trailing arguments, and returns the result
 * unchanged. The class holds no fields, so nothing is cached. Each read is a fresh lookup, and the
 * text returned depends only on LocalizationManager's state at the moment of that read. No getter
 * calls or depends on another, so properties can be read in any order and from any caller that can
 * reach the type.
 */
using UnityEngine;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// In every getter the property name and the key literal are the same text. The literal,
		/// not the property name, decides which term is fetched. Renaming a property keeps its
		/// lookup working, but editing the literal quietly points the getter at a different term.
		/// </summary>
		public static string tio_ACC
		{
			get
			{
				// The trailing arguments true, 0, true, false, null, null appear in this exact
				// order in every getter in the class, so all terms are requested with one uniform
				// set of options. A getter given different values here would behave differently
				// from all the others.
				return LocalizationManager.GetTranslation("tio_ACC", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// tio_ATK and tio_ACC are separate terms from tio_Attack and tio_Accuracy, and each is
		/// translated on its own. A short label and its long form can therefore come back with
		/// unrelated text and cannot stand in for each other.
		/// </summary>
		public static string tio_ATK
		{
			get
			{
				// The value from GetTranslation is returned with no null or empty check. Whatever
				// LocalizationManager yields for a term, including one with no entry, reaches the
				// caller exactly as produced.
				return LocalizationManager.GetTranslation("tio_ATK", true, 0, true, false, null, null);
			}
		}

		public static string tio_Abilities
		{
			get
			{
				// Nothing in a getter validates its key or catches exceptions. Any failure inside
				// GetTranslation goes straight to the code that read the property, for example a
				// UI update reading tio_Abilities.
				return LocalizationManager.GetTranslation("tio_Abilities", true, 0, true, false, null, null);
			}
		}

		public static string tio_AbilityRank
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AbilityRank", true, 0, true, false, null, null);
			}
		}

		public static string tio_AbilityScreenAugmentHeader
		{
			get
			{
				// Long keys such as tio_AbilityScreenAugmentHeader are passed whole as one
				// literal. The lookup works on the full string, so a typo anywhere in the key
				// leads to a different or missing term, not a partial match.
				return LocalizationManager.GetTranslation("tio_AbilityScreenAugmentHeader", true, 0, true, false, null, null);
			}
		}

		public static string tio_AbilityUpgradeHeader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AbilityUpgradeHeader", true, 0, true, false, null, null);
			}
		}

		public static string tio_AbilityUpgradePoints
		{
			get
			{
				// Each read performs one call. Reading tio_AbilityUpgradePoints in two separate
				// refreshes makes two GetTranslation calls. A caller that wants to avoid repeat
				// lookups must keep its own copy, and that copy will not follow later changes
				// inside LocalizationManager.
				return LocalizationManager.GetTranslation("tio_AbilityUpgradePoints", true, 0, true, false, null, null);
			}
		}

		public static string tio_Aborted
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Aborted", true, 0, true, false, null, null);
			}
		}

		public static string tio_Accept
		{
			get
			{
				// tio_Accept has its own key, separate from tio_Cancel and tio_yes further down.
				// The getters share no state, so a dialog that shows several buttons needs one
				// property read per button label.
				return LocalizationManager.GetTranslation("tio_Accept", true, 0, true, false, null, null);
			}
		}

		public static string tio_Accuracy
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Accuracy", true, 0, true, false, null, null);
			}
		}

		public static string tio_ActiveMissions
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ActiveMissions", true, 0, true, false, null, null);
			}
		}

		public static string tio_AdmitPatient
		{
			get
			{
				// The getter takes no arguments, so the text for tio_AdmitPatient cannot vary with
				// any per-call input. Only the key literal and the fixed trailing arguments are
				// sent.
				return LocalizationManager.GetTranslation("tio_AdmitPatient", true, 0, true, false, null, null);
			}
		}

		public static string tio_Adviser
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Adviser", true, 0, true, false, null, null);
			}
		}

		public static string tio_Age
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Age", true, 0, true, false, null, null);
			}
		}

		public static string tio_AgingModeLabel
		{
			get
			{
				// tio_AgingModeLabel and tio_AgingTooltip are distinct keys with separate getters.
				// Pairing a label with its tooltip is up to the caller, because nothing in this
				// class links one term to another.
				return LocalizationManager.GetTranslation("tio_AgingModeLabel", true, 0, true, false, null, null);
			}
		}

		public static string tio_AgingTooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AgingTooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_Ailments
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Ailments", true, 0, true, false, null, null);
			}
		}

		public static string tio_AllowMultipleSaves
		{
			get
			{
				// The key is a compile-time constant, so each property always asks for the same
				// term. Which language the returned text is in is not chosen here. It is left
				// entirely to LocalizationManager.
				return LocalizationManager.GetTranslation("tio_AllowMultipleSaves", true, 0, true, false, null, null);
			}
		}

		public static string tio_AllyTurnOnly
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AllyTurnOnly", true, 0, true, false, null, null);
			}
		}

		public static string tio_AreaCleared
		{
			get
			{
				// Properties behave like fields for callers, but every access runs a method call.
				// Reading tio_AreaCleared inside a loop repeats the lookup on each pass.
				return LocalizationManager.GetTranslation("tio_AreaCleared", true, 0, true, false, null, null);
			}
		}

		public static string tio_Attack
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Attack", true, 0, true, false, null, null);
			}
		}

		public static string tio_Attempted
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Attempted", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeAccuracy
		{
			get
			{
				// Attribute terms often come in a name and Desc pair, such as
				// tio_AttributeAccuracy with tio_AttributeAccuracyDesc. Each half is its own key
				// and its own getter, so adding a new attribute with a description needs two
				// properties, and each needs its own term for the text to be found.
				return LocalizationManager.GetTranslation("tio_AttributeAccuracy", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeAccuracyDesc
		{
			get
			{
				// The Desc getter is fetched by a separate call from its name getter. Reading both
				// for one attribute means two independent lookups with no shared result.
				return LocalizationManager.GetTranslation("tio_AttributeAccuracyDesc", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeAtkPwr
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeAtkPwr", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeAtkPwrDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeAtkPwrDesc", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeCharisma
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeCharisma", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeConstitution
		{
			get
			{
				// Not every attribute name has a Desc partner here. tio_AttributeConstitution has
				// none, while tio_AttributeDefense does. Code that expects a description property
				// for every attribute cannot take one for granted.
				return LocalizationManager.GetTranslation("tio_AttributeConstitution", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeCritChance
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeCritChance", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeCritChanceDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeCritChanceDesc", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeCritDmg
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeCritDmg", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeDefense
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeDefense", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeDefenseDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeDefenseDesc", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeDexterity
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeDexterity", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeEvasion
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeEvasion", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeEvasionDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeEvasionDesc", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeFocus
		{
			get
			{
				// tio_AttributeFocus is fetched exactly like its neighbours. Grouping the
				// Attribute keys together is only textual; the class has no collection or index
				// over them, so iterating attributes by name needs separate code.
				return LocalizationManager.GetTranslation("tio_AttributeFocus", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeHealth
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeHealth", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeHealthDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeHealthDesc", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeIntelligence
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeIntelligence", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeMending
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeMending", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeMendingDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeMendingDesc", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeMovement
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeMovement", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeMovementDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeMovementDesc", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributePerception
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributePerception", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributePointsAvailable
		{
			get
			{
				// tio_AttributePointsAvailable, tio_AttributePointsRefund and
				// tio_AttributePointsRemaining are three independent terms. Each returns its own
				// translated text, and none is built from another.
				return LocalizationManager.GetTranslation("tio_AttributePointsAvailable", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributePointsRefund
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributePointsRefund", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributePointsRemaining
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributePointsRemaining", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeSpeed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeSpeed", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeSpeedDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeSpeedDesc", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeSpirit
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeSpirit", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeStrength
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeStrength", true, 0, true, false, null, null);
			}
		}

		public static string tio_AttributeWisdom
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_AttributeWisdom", true, 0, true, false, null, null);
			}
		}

		public static string tio_Attributes
		{
			get
			{
				// tio_Attributes, the plural heading, is a different key from every
				// tio_Attribute-prefixed term above. It must not be confused with them when
				// choosing a property.
				return LocalizationManager.GetTranslation("tio_Attributes", true, 0, true, false, null, null);
			}
		}

		public static string tio_Available
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Available", true, 0, true, false, null, null);
			}
		}

		public static string tio_BackgroundColor
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BackgroundColor", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerAnthemOfWardingDescription
		{
			get
			{
				// Balladeer ability entries come in Description and Name pairs keyed by ability.
				// tio_BalladeerAnthemOfWardingDescription and tio_BalladeerAnthemOfWardingName are
				// fetched by two unrelated calls with the same trailing arguments.
				return LocalizationManager.GetTranslation("tio_BalladeerAnthemOfWardingDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerAnthemOfWardingName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerAnthemOfWardingName", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerBasicAttackDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerBasicAttackDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerBasicAttackName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerBasicAttackName", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerBattleChordsDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerBattleChordsDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerBattleChordsName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerBattleChordsName", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerClassDescription
		{
			get
			{
				// tio_BalladeerClassDescription sits among the ability terms, but the class title
				// is a separate key, tio_ClassNameBalladeer. Showing both a class name and its
				// description takes two reads.
				return LocalizationManager.GetTranslation("tio_BalladeerClassDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerLullabyDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerLullabyDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerLullabyName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerLullabyName", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerRenewingMelodyDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerRenewingMelodyDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerRenewingMelodyName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerRenewingMelodyName", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerSerenadeDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerSerenadeDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerSerenadeName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerSerenadeName", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerSmashingTuneFireDescription
		{
			get
			{
				// The element word inside tio_BalladeerSmashingTuneFireDescription is simply part
				// of the key text. This getter does nothing per element, so any other variant
				// would need its own property and key.
				return LocalizationManager.GetTranslation("tio_BalladeerSmashingTuneFireDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BalladeerSmashingTuneFireName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BalladeerSmashingTuneFireName", true, 0, true, false, null, null);
			}
		}

		public static string tio_BattleMasterNone
		{
			get
			{
				// tio_BattleMasterNone and tio_Battlemaster differ in capitalization as well as
				// suffix. The literal is sent exactly as written, and nothing here changes letter
				// case.
				return LocalizationManager.GetTranslation("tio_BattleMasterNone", true, 0, true, false, null, null);
			}
		}

		public static string tio_Battlemaster
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Battlemaster", true, 0, true, false, null, null);
			}
		}

		public static string tio_BeginCampingButton
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BeginCampingButton", true, 0, true, false, null, null);
			}
		}

		public static string tio_Biography
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Biography", true, 0, true, false, null, null);
			}
		}

		public static string tio_BloomOptionLabel
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BloomOptionLabel", true, 0, true, false, null, null);
			}
		}

		public static string tio_BountyCompleteHeader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BountyCompleteHeader", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffHoneAddCrit
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BuffHoneAddCrit", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffHoneAddCrit2
		{
			get
			{
				// tio_BuffHoneAddCrit2 is a separate key from tio_BuffHoneAddCrit. The trailing
				// digit belongs to the term name, so the two getters return independent text.
				return LocalizationManager.GetTranslation("tio_BuffHoneAddCrit2", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffHoneAddCritDmg
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BuffHoneAddCritDmg", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffHoneAddWeakenOnCrit
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BuffHoneAddWeakenOnCrit", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffHoneDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BuffHoneDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffHoneDescriptionSleepUpgrade
		{
			get
			{
				// tio_BuffHoneDescriptionSleepUpgrade is a separate term from
				// tio_BuffHoneDescription. Picking the right variant for the current upgrade state
				// is up to the caller, since this getter has no input to choose by.
				return LocalizationManager.GetTranslation("tio_BuffHoneDescriptionSleepUpgrade", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffHoneName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BuffHoneName", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffRestrainingOrderDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BuffRestrainingOrderDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffRestrainingOrderName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BuffRestrainingOrderName", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffTrueSightDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BuffTrueSightDescription", true, 0, true, false, null, null);
			}
		}

		public static string tio_BuffTrueSightName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_BuffTrueSightName", true, 0, true, false, null, null);
			}
		}

		public static string tio_CHA
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CHA", true, 0, true, false, null, null);
			}
		}

		public static string tio_CON
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CON", true, 0, true, false, null, null);
			}
		}

		public static string tio_CRIT
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CRIT", true, 0, true, false, null, null);
			}
		}

		public static string tio_CRITDMG
		{
			get
			{
				// tio_CRIT and tio_CRITDMG share a prefix but are separate literals. The lookup
				// uses the whole key, so one does not return part of the other's text.
				return LocalizationManager.GetTranslation("tio_CRITDMG", true, 0, true, false, null, null);
			}
		}

		public static string tio_CameraSpeedBattle
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CameraSpeedBattle", true, 0, true, false, null, null);
			}
		}

		public static string tio_CameraSpeedWorld
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CameraSpeedWorld", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampBtnLong
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampBtnLong", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampBtnMed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampBtnMed", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampBtnShort
		{
			get
			{
				// The three camp button terms, Short, Med and Long, are independent getters.
				// Mapping a camping choice to one of them is up to the caller.
				return LocalizationManager.GetTranslation("tio_CampBtnShort", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampDisruptChance
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampDisruptChance", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampingBtnFinished
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampingBtnFinished", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampingBtnUsed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampingBtnUsed", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampingHeader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampingHeader", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampingLookoutBtnTooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampingLookoutBtnTooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampingPrimaryEffectsHeader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampingPrimaryEffectsHeader", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampingSecondaryEffectsHeader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampingSecondaryEffectsHeader", true, 0, true, false, null, null);
			}
		}

		public static string tio_CampingUnspentTime
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CampingUnspentTime", true, 0, true, false, null, null);
			}
		}

		public static string tio_Cancel
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Cancel", true, 0, true, false, null, null);
			}
		}

		public static string tio_CharacterUpgradePointsAvailable_X
		{
			get
			{
				// The _X suffix is part of the key and is passed through unchanged. This getter
				// inserts no values into the result, so filling a number into the returned text is
				// up to the caller.
				return LocalizationManager.GetTranslation("tio_CharacterUpgradePointsAvailable_X", true, 0, true, false, null, null);
			}
		}

		public static string tio_Charisma
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Charisma", true, 0, true, false, null, null);
			}
		}

		public static string tio_ChooseIncense
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ChooseIncense", true, 0, true, false, null, null);
			}
		}

		public static string tio_CityRep
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_CityRep", true, 0, true, false, null, null);
			}
		}

		public static string tio_Civilians
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Civilians", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameAdultHoarwulf
		{
			get
			{
				// Each ClassName getter returns one fixed term, such as
				// tio_ClassNameAdultHoarwulf. Turning a class identifier into one of these
				// properties needs separate mapping code, because these members are not looked up
				// by a runtime string.
				return LocalizationManager.GetTranslation("tio_ClassNameAdultHoarwulf", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameAdventurer
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameAdventurer", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameAncientFamiliar
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameAncientFamiliar", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameAncientWealdere
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameAncientWealdere", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameAnguished
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameAnguished", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameAssassin
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameAssassin", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBalladeer
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBalladeer", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlackSkullCaptain
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlackSkullCaptain", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlackSkullGrenadier
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlackSkullGrenadier", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlackSkullHunter
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlackSkullHunter", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlackSkullJourneyman
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlackSkullJourneyman", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlackSkullKnight
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlackSkullKnight", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlackSkullMarksman
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlackSkullMarksman", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlackSkullRitualist
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlackSkullRitualist", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlightedCleaver
		{
			get
			{
				// The BlightedCleaver, BlightedHulk, BlightedOverlord and BlightedWretch keys
				// share a prefix, but each is looked up on its own. Adding another variant means
				// adding a new getter with its own literal.
				return LocalizationManager.GetTranslation("tio_ClassNameBlightedCleaver", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlightedHulk
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlightedHulk", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlightedOverlord
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlightedOverlord", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBlightedWretch
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBlightedWretch", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBloodhound
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBloodhound", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBountyHunter
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBountyHunter", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBrightmaneCub
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBrightmaneCub", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBrightmaneHunter
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBrightmaneHunter", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBrightmaneKing
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBrightmaneKing", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameBuckWealdere
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameBuckWealdere", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameCharionBehemoth
		{
			get
			{
				// The Charion and Brightmane class terms follow the same one-key-per-property
				// pattern. None of these getters takes a variant or level argument.
				return LocalizationManager.GetTranslation("tio_ClassNameCharionBehemoth", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameCharionBroodling
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameCharionBroodling", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameCorruptedBrightmane
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameCorruptedBrightmane", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameCorruptedCharion
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameCorruptedCharion", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameCorruptedHoarwulf
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameCorruptedHoarwulf", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameCorruptedNullbeast
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameCorruptedNullbeast", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameCorruptedWealdere
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameCorruptedWealdere", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameCorruptedWretch
		{
			get
			{
				// tio_ClassNameCorruptedWretch and the other Corrupted entries return text
				// independent of their uncorrupted counterparts. Nothing here derives one name
				// from another.
				return LocalizationManager.GetTranslation("tio_ClassNameCorruptedWretch", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameDireHoarwulf
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameDireHoarwulf", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameDiseasedBrightmane
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameDiseasedBrightmane", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameDiseasedCharion
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameDiseasedCharion", true, 0, true, false, null, null);
			}
		}

		public static string tio_ClassNameDiseasedHoarwulf
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ClassNameDiseasedHoarwulf", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_chargePlus1Name
		{
			get
			{
				// The tio_upgrade_ keys use lowercase words and underscores, unlike most keys
				// above. Each literal is passed exactly as written, so that spelling must match
				// the term name exactly.
				return LocalizationManager.GetTranslation("tio_upgrade_chargePlus1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_chargePlus1Description
		{
			get
			{
				// Name, Description and Tooltip for the same upgrade are three separate lookups.
				// Filling in a full upgrade panel reads three properties and makes three
				// GetTranslation calls.
				return LocalizationManager.GetTranslation("tio_upgrade_chargePlus1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_chargePlus1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_chargePlus1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_weaponType2hSword
		{
			get
			{
				// In tio_weaponType2hSword the digit comes after the prefix, so it is still a
				// valid C# identifier. The same text also works unchanged as the key literal.
				return LocalizationManager.GetTranslation("tio_weaponType2hSword", true, 0, true, false, null, null);
			}
		}

		public static string tio_weaponTypeBow
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_weaponTypeBow", true, 0, true, false, null, null);
			}
		}

		public static string tio_weaponTypeFist
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_weaponTypeFist", true, 0, true, false, null, null);
			}
		}

		public static string tio_weaponTypeLute
		{
			get
			{
				// Weapon-type keys follow the pattern tio_weaponType plus a type word, as in
				// tio_weaponTypeLute. This getter does no mapping from a weapon value to a key, so
				// callers choose the property themselves.
				return LocalizationManager.GetTranslation("tio_weaponTypeLute", true, 0, true, false, null, null);
			}
		}

		public static string tio_weaponTypePolearm
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_weaponTypePolearm", true, 0, true, false, null, null);
			}
		}

		public static string tio_weaponTypeStaff
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_weaponTypeStaff", true, 0, true, false, null, null);
			}
		}

		public static string tio_weaponTypeSword
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_weaponTypeSword", true, 0, true, false, null, null);
			}
		}

		public static string tio_weaponTypeWand
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_weaponTypeWand", true, 0, true, false, null, null);
			}
		}

		public static string tio_yes
		{
			get
			{
				// Adding a term means copying one of these blocks. Put the new key in both the
				// property name and the literal, and keep the same six trailing arguments so the
				// new getter behaves like the rest.
				return LocalizationManager.GetTranslation("tio_yes", true, 0, true, false, null, null);
			}
		}
	}
}
