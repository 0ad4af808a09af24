/*
 * Exposes a block of localization terms as static string properties on the I2.Loc
 * ScriptLocalization class, one property per term key. Each getter passes its own key literal to
 * LocalizationManager.GetTranslation with the same fixed set of options and returns the result
 * unchanged. No state is held here and no call order is needed. Nothing is cached, so each read
 * does a fresh lookup and reflects whatever language the manager is set to at that moment.
 * Properties run in ordinal order of their key strings, which groups class abilities, status
 * labels and trait descriptions by their shared prefixes.
 */
namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Read-only static property with no backing field: the getter is the whole implementation.
		/// The property name and the quoted key are two separate pieces of text. Renaming the
		/// property leaves the looked-up term unchanged, and editing only the literal points the
		/// same property at a different entry in the source.
		/// </summary>
		public static string tio_PugilistClassDescription
		{
			// This runs on every access. A caller that stores the returned string keeps the text
			// of the language that was active when it read it, and sees a later language switch
			// only after reading the property again.
			get
			{
				// The positional arguments follow the I2 GetTranslation parameters in order:
				// right-to-left fixing on (true), no line-length limit for that fixing (0), RTL
				// numbers ignored (true), parameter substitution off (false), no local parameters
				// root (null), and no language override (null), so the current language is used.
				// Every getter in this block passes this same set, and only the key differs.
				return LocalizationManager.GetTranslation("tio_PugilistClassDescription", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Abilities are split into a Name key and a Description key, and the two are fetched by
		/// separate calls. A panel showing both makes two lookups per refresh, and each text can be
		/// translated, or be absent from the source, independently of the other.
		/// </summary>
		public static string tio_PugilistCrescentWaveDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistCrescentWaveDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PugilistCrescentWaveName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistCrescentWaveName", true, 0, true, false, null, null);
			}
		}
		public static string tio_PugilistCripplingForceDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistCripplingForceDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PugilistCripplingForceName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistCripplingForceName", true, 0, true, false, null, null);
			}
		}
		public static string tio_PugilistFistsOfFuryDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistFistsOfFuryDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PugilistFistsOfFuryName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistFistsOfFuryName", true, 0, true, false, null, null);
			}
		}
		public static string tio_PugilistHealingTranceDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistHealingTranceDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PugilistHealingTranceName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistHealingTranceName", true, 0, true, false, null, null);
			}
		}
		public static string tio_PugilistMindBodySoulDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistMindBodySoulDescription", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// A third key beside the Description and Name entries with the same prefix. It is looked
		/// up on its own and is not built from or appended to the plain description, so the calling
		/// code decides how the two texts are combined.
		/// </summary>
		public static string tio_PugilistMindBodySoulHealDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistMindBodySoulHealDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PugilistMindBodySoulName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PugilistMindBodySoulName", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Ordinal key order places this group after the one above because of the first differing
		/// character in the prefix: "Pu" sorts before "Py" since 'u' (0x75) is lower than 'y'
		/// (0x79).
		/// </summary>
		public static string tio_PyrolancerBasicAttackDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerBasicAttackDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerBasicAttackName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerBasicAttackName", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerBlazingLanceDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerBlazingLanceDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerBlazingLanceName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerBlazingLanceName", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// The class description sits inside the ability list rather than at its head because
		/// ordering uses the whole key. After the shared prefix, "Bl" sorts before "Cl", which
		/// sorts before "Cr", so it falls between BlazingLance and Crossfire.
		/// </summary>
		public static string tio_PyrolancerClassDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerClassDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerCrossfireDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerCrossfireDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerCrossfireName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerCrossfireName", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerInfernalPillarDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerInfernalPillarDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerInfernalPillarName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerInfernalPillarName", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerPyromaniaDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerPyromaniaDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerPyromaniaName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerPyromaniaName", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerReturnToCinderDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerReturnToCinderDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerReturnToCinderName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerReturnToCinderName", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerWildfireDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerWildfireDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_PyrolancerWildfireName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_PyrolancerWildfireName", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// A bare term comes directly before a longer key that starts with it. Ordinal comparison
		/// puts the shorter key first because it runs out of characters before the two differ.
		/// </summary>
		public static string tio_Rank
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Rank", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Parameter substitution is off for this lookup, so any placeholder in the stored text
		/// comes back exactly as written. The getter takes no argument, so inserting a value into
		/// the returned string is left to the code that reads it.
		/// </summary>
		public static string tio_RankX
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RankX", true, 0, true, false, null, null);
			}
		}
		public static string tio_ReceivedItemX
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ReceivedItemX", true, 0, true, false, null, null);
			}
		}
		public static string tio_RecoveryTime
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RecoveryTime", true, 0, true, false, null, null);
			}
		}
		public static string tio_RefundProvisions
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RefundProvisions", true, 0, true, false, null, null);
			}
		}
		public static string tio_Religion
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Religion", true, 0, true, false, null, null);
			}
		}
		public static string tio_RemainingCamps
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RemainingCamps", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Three keys share the Renown prefix. The bare one comes first, then GainRate before
		/// Level_X, because 'G' (0x47) is lower than 'L' (0x4C) at the first differing position.
		/// </summary>
		public static string tio_Renown
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Renown", true, 0, true, false, null, null);
			}
		}
		public static string tio_RenownGainRate
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RenownGainRate", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// The key literal has to match the source entry exactly, underscore included; a spelling
		/// that differs by one character is a different term. Whatever the manager returns for the
		/// term is handed straight to the caller, with no fallback or default applied here.
		/// </summary>
		public static string tio_RenownLevel_X
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RenownLevel_X", true, 0, true, false, null, null);
			}
		}
		public static string tio_ReputationRate
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ReputationRate", true, 0, true, false, null, null);
			}
		}
		public static string tio_Resolution
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Resolution", true, 0, true, false, null, null);
			}
		}
		public static string tio_RestedState
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RestedState", true, 0, true, false, null, null);
			}
		}
		public static string tio_ReturnInXDays
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ReturnInXDays", true, 0, true, false, null, null);
			}
		}
		public static string tio_Rewards
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Rewards", true, 0, true, false, null, null);
			}
		}
		public static string tio_RulerPerson
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RulerPerson", true, 0, true, false, null, null);
			}
		}
		public static string tio_RulingHouse
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RulingHouse", true, 0, true, false, null, null);
			}
		}
		public static string tio_Rumors
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Rumors", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// The key is passed exactly as written, including the lowercase letter in the middle of
		/// the word. Keep the source entry and this literal identical whenever either one is
		/// edited.
		/// </summary>
		public static string tio_RunInbackgroundLabel
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_RunInbackgroundLabel", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// These all-capital keys come before Salaries even though S-P-D would follow S-a
		/// alphabetically. Ordinal comparison ranks by character code, and at the first differing
		/// position 'P' (0x50) is lower than 'a' (0x61). The same rule orders SPIRIT, SPRT and STR
		/// among themselves.
		/// </summary>
		public static string tio_SPD
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SPD", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// This is separate from the SPRT and Spirit properties. Each of the three reads its own
		/// key, so changing one translation leaves the others as they are, and all three can show
		/// different text in the same language.
		/// </summary>
		public static string tio_SPIRIT
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SPIRIT", true, 0, true, false, null, null);
			}
		}
		public static string tio_SPRT
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SPRT", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Strength further down is a distinct key, and Speed likewise stands apart from SPD. This
		/// code does not link any abbreviated key to its longer counterpart.
		/// </summary>
		public static string tio_STR
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_STR", true, 0, true, false, null, null);
			}
		}
		public static string tio_Salaries
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Salaries", true, 0, true, false, null, null);
			}
		}
		public static string tio_SaveFilePlayTime
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SaveFilePlayTime", true, 0, true, false, null, null);
			}
		}
		public static string tio_ScreenshakeLabel
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ScreenshakeLabel", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Sorted ahead of SelectAlly because the character after "Select" is compared by code: '2'
		/// is 0x32 and 'A' is 0x41.
		/// </summary>
		public static string tio_Select2ndAlly
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Select2ndAlly", true, 0, true, false, null, null);
			}
		}
		public static string tio_SelectAlly
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SelectAlly", true, 0, true, false, null, null);
			}
		}
		public static string tio_SelectDestination
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SelectDestination", true, 0, true, false, null, null);
			}
		}
		public static string tio_SelectDirection
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SelectDirection", true, 0, true, false, null, null);
			}
		}
		public static string tio_SelectEmptyCell
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SelectEmptyCell", true, 0, true, false, null, null);
			}
		}
		public static string tio_SelectLocation
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SelectLocation", true, 0, true, false, null, null);
			}
		}
		public static string tio_SelectLookout
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SelectLookout", true, 0, true, false, null, null);
			}
		}
		public static string tio_SelectLookoutMessage
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SelectLookoutMessage", true, 0, true, false, null, null);
			}
		}
		public static string tio_SelectSecondTarget
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SelectSecondTarget", true, 0, true, false, null, null);
			}
		}
		public static string tio_SelectTarget
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SelectTarget", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// The Desc and Header entries are read through two independent calls, so nothing here ties
		/// a body text to its heading. Desc comes first only because 'D' sorts before 'H'.
		/// </summary>
		public static string tio_SellCurEquippedGearDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SellCurEquippedGearDesc", true, 0, true, false, null, null);
			}
		}
		public static string tio_SellCurEquippedGearHeader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SellCurEquippedGearHeader", true, 0, true, false, null, null);
			}
		}
		public static string tio_SigilColor
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SigilColor", true, 0, true, false, null, null);
			}
		}
		public static string tio_SkillAgeSalary
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SkillAgeSalary", true, 0, true, false, null, null);
			}
		}
		public static string tio_SkipPrologueMission
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SkipPrologueMission", true, 0, true, false, null, null);
			}
		}
		public static string tio_SkipPrologueTooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SkipPrologueTooltip", true, 0, true, false, null, null);
			}
		}
		public static string tio_Sort
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Sort", true, 0, true, false, null, null);
			}
		}
		public static string tio_SortBy
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SortBy", true, 0, true, false, null, null);
			}
		}
		public static string tio_SoundFX
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SoundFX", true, 0, true, false, null, null);
			}
		}
		public static string tio_Speed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Speed", true, 0, true, false, null, null);
			}
		}
		public static string tio_SpeedUpCombat
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SpeedUpCombat", true, 0, true, false, null, null);
			}
		}
		public static string tio_Spirit
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Spirit", true, 0, true, false, null, null);
			}
		}
		public static string tio_SpiritChange
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SpiritChange", true, 0, true, false, null, null);
			}
		}
		public static string tio_Sprint
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Sprint", true, 0, true, false, null, null);
			}
		}
		public static string tio_Spymaster
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Spymaster", true, 0, true, false, null, null);
			}
		}
		public static string tio_SpymasterSpreadRumorsDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SpymasterSpreadRumorsDesc", true, 0, true, false, null, null);
			}
		}
		public static string tio_SpymasterTaskDisrupt
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SpymasterTaskDisrupt", true, 0, true, false, null, null);
			}
		}
		public static string tio_SpymasterTaskPlots
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SpymasterTaskPlots", true, 0, true, false, null, null);
			}
		}
		public static string tio_SpymasterUncoverSecrets
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_SpymasterUncoverSecrets", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Header and Message are fetched separately. A dialog built from them gets each text in
		/// the language current at the moment that particular property is read.
		/// </summary>
		public static string tio_StartCampingHeader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StartCampingHeader", true, 0, true, false, null, null);
			}
		}
		public static string tio_StartCampingMessage
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StartCampingMessage", true, 0, true, false, null, null);
			}
		}
		public static string tio_StartingCoin
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StartingCoin", true, 0, true, false, null, null);
			}
		}
		public static string tio_Stash
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Stash", true, 0, true, false, null, null);
			}
		}
		public static string tio_Status
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Status", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Danger, Peaceful and Warning are ordered purely by their first letter after the shared
		/// Status prefix. The order comes from the keys alone.
		/// </summary>
		public static string tio_StatusDanger
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StatusDanger", true, 0, true, false, null, null);
			}
		}
		public static string tio_StatusPeaceful
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StatusPeaceful", true, 0, true, false, null, null);
			}
		}
		public static string tio_StatusWarning
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StatusWarning", true, 0, true, false, null, null);
			}
		}
		public static string tio_Store
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Store", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Stormcaller entries use the same Name/Description scheme as the earlier ability groups,
		/// and the class description is again placed by key order: "Bas" &lt; "Cla" &lt; "Con",
		/// since 'l' (0x6C) is lower than 'o' (0x6F).
		/// </summary>
		public static string tio_StormcallerArcLightningDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerArcLightningDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerArcLightningName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerArcLightningName", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerBasicAttackDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerBasicAttackDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerBasicAttackName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerBasicAttackName", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerClassDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerClassDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerConduitDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerConduitDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerConduitName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerConduitName", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerCycloneDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerCycloneDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerCycloneName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerCycloneName", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerRainfallDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerRainfallDescription", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Sorted before RainfallName because 'H' (0x48) is lower than 'N' (0x4E). Like the heal
		/// variant in the first group, it is a standalone entry read by its own call.
		/// </summary>
		public static string tio_StormcallerRainfallHealDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerRainfallHealDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerRainfallName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerRainfallName", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// The Cleanse variant precedes the plain StaticChargeDescription because, at the first
		/// differing position, 'C' (0x43) sorts before 'D' (0x44).
		/// </summary>
		public static string tio_StormcallerStaticChargeCleanseDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerStaticChargeCleanseDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerStaticChargeDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerStaticChargeDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerStaticChargeName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerStaticChargeName", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerTempestDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerTempestDescription", true, 0, true, false, null, null);
			}
		}
		public static string tio_StormcallerTempestName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StormcallerTempestName", true, 0, true, false, null, null);
			}
		}
		public static string tio_Strength
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Strength", true, 0, true, false, null, null);
			}
		}
		public static string tio_StrobeEffect
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_StrobeEffect", true, 0, true, false, null, null);
			}
		}
		public static string tio_Success
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Success", true, 0, true, false, null, null);
			}
		}
		public static string tio_TasksAndBonuses
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TasksAndBonuses", true, 0, true, false, null, null);
			}
		}
		public static string tio_Teach
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Teach", true, 0, true, false, null, null);
			}
		}
		public static string tio_TextScrollSpeed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TextScrollSpeed", true, 0, true, false, null, null);
			}
		}
		public static string tio_TextSizeLabel
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TextSizeLabel", true, 0, true, false, null, null);
			}
		}
		public static string tio_TimeCostX
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TimeCostX", true, 0, true, false, null, null);
			}
		}
		public static string tio_TimeElapsed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TimeElapsed", true, 0, true, false, null, null);
			}
		}
		public static string tio_TotalCost
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TotalCost", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Trait descriptions share one long prefix, so their order is set entirely by the part
		/// after the underscore. Each description is fetched by its own call with the same fixed
		/// options.
		/// </summary>
		public static string tio_TraitDescription_AchillesHeel
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_AchillesHeel", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Addict
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Addict", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_AdrenalineRush
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_AdrenalineRush", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Anemic
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Anemic", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Antisocial
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Antisocial", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_ArmorBreaker
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_ArmorBreaker", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Asthmatic
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Asthmatic", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Backstabber
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Backstabber", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// BleedImmune sorts before BleedingStrikes: after "Bleed", uppercase 'I' (0x49) is lower
		/// than lowercase 'i' (0x69), even though a case-blind alphabetical sort could place them
		/// the other way.
		/// </summary>
		public static string tio_TraitDescription_BleedImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_BleedImmune", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_BleedingStrikes
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_BleedingStrikes", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Blighted
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Blighted", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Blind
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Blind", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_BlindImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_BlindImmune", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Bloodhound
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Bloodhound", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Bludgeon
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Bludgeon", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Brave
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Brave", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_BurdenOfPower
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_BurdenOfPower", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_BurnImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_BurnImmune", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Burnout
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Burnout", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_CalculatedApproach
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_CalculatedApproach", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Cannibal
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Cannibal", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Cautious
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Cautious", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Two keys that differ only after "Claust" are both present, and each property reads only
		/// its own entry. Their order comes from 'e' (0x65) being lower than 'r' (0x72) at the
		/// first differing character.
		/// </summary>
		public static string tio_TraitDescription_Clausterphobic
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Clausterphobic", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Claustrophobic
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Claustrophobic", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_ClosingSpeed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_ClosingSpeed", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Clumsy
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Clumsy", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Consume
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Consume", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Content
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Content", true, 0, true, false, null, null);
			}
		}
		public static string tio_TraitDescription_Coordinated
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_Coordinated", true, 0, true, false, null, null);
			}
		}
		/// <summary>
		/// Last entry of this block. A term added after it keeps the ordinal order used throughout;
		/// for example, a key beginning TraitDescription_Cr would follow CorneredBeast because 'r'
		/// (0x72) is higher than 'o' (0x6F).
		/// </summary>
		public static string tio_TraitDescription_CorneredBeast
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TraitDescription_CorneredBeast", true, 0, true, false, null, null);
			}
		}
	}
}
