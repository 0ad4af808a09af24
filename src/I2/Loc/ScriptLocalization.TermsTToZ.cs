/*
 * Exposes localization terms as static read-only string properties, each of which passes its term
 * key to LocalizationManager.GetTranslation and returns whatever that call produces. The class
 * holds no fields, cache or shared state, so the getters are independent and can be read in any
 * order and any number of times. The text a read yields depends wholly on LocalizationManager at
 * the moment of the call. The properties follow ordinal key order, where every uppercase letter
 * sorts before every lowercase one. That is why tio_ZoomLabel precedes tio_accDescription, which a
 * case-insensitive sort would reverse.
 */
using System.Runtime.CompilerServices;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Every getter here has the same shape: a string literal equal to the property name is the
		/// lookup key, followed by six constant arguments. The key, not the property name, decides
		/// which entry is read. Renaming the property leaves the lookup unchanged, but editing the
		/// literal points the getter at a different term, or at one that does not exist.
		/// </summary>
		public static string tio_Trait_Thorns
		{
			get
			{
				// The six arguments after the key are the same constants in every getter here.
				// Changing them in one getter would make its text be treated differently from its
				// neighbours, so any change should go to every call together. The call names no
				// language of its own, so any language choice falls to the manager at read time. A
				// read before and after a language switch can therefore return two different
				// strings.
				return LocalizationManager.GetTranslation("tio_Trait_Thorns", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// Eleven getters, from tio_Trait_Thorns to tio_Trait_WorkHorse, share the tio_Trait_
		/// prefix. New keys with that prefix belong among them at their ordinal position, ahead of
		/// tio_Traits.
		/// </summary>
		public static string tio_Trait_Titan
		{
			get
			{
				// Nothing is cached, so each read of this property calls the manager again. A
				// caller that stores the result must read it again after anything that changes the
				// manager's active text.
				return LocalizationManager.GetTranslation("tio_Trait_Titan", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Trait_TrainedEye
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_TrainedEye", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Trait_Traumatized
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Traumatized", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Trait_Treacherous
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Treacherous", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Trait_TunnelVision
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_TunnelVision", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Trait_UnhealthyLifestyle
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_UnhealthyLifestyle", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Trait_Vigilant
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_Vigilant", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// WeakenImmune and WeakeningStrikes share the prefix Weaken. At the next character, 'I'
		/// (0x49) sorts before 'i' (0x69) in ordinal order, which places this getter first.
		/// </summary>
		public static string tio_Trait_WeakenImmune
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_WeakenImmune", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Trait_WeakeningStrikes
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_WeakeningStrikes", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Trait_WorkHorse
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Trait_WorkHorse", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_Traits comes after every tio_Trait_ key because, after the shared "tio_Trait", '_'
		/// (0x5F) sorts before 's' (0x73). This is a separate key, so its text has no link to any
		/// single trait entry.
		/// </summary>
		public static string tio_Traits
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Traits", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_TravelTimeEstimate
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TravelTimeEstimate", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_TutorialTips
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_TutorialTips", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Unavailable
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Unavailable", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_VSync precedes the tio_Valkyrie keys because 'S' (0x53) is smaller than 'a' (0x61),
		/// even though "vs" would follow "va" in a case-insensitive sort.
		/// </summary>
		public static string tio_VSync
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_VSync", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// The Valkyrie keys come in pairs: seven abilities each have a ...Description and a
		/// ...Name getter. Description comes first because 'D' sorts before 'N'. Each half of a
		/// pair is its own lookup, so a caller that needs both makes two calls. A missing entry for
		/// one half does not affect the other.
		/// </summary>
		public static string tio_ValkyrieAegisDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieAegisDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieAegisName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieAegisName", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieBasicAttackDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieBasicAttackDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieBasicAttackName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieBasicAttackName", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieChampionsOrderDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieChampionsOrderDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieChampionsOrderName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieChampionsOrderName", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_ValkyrieClassDescription has no Name partner. It sits between ChampionsOrder and
		/// GuardianAngel because "Cl" follows "Ch" ('l' &gt; 'h') and 'C' precedes 'G'.
		/// </summary>
		public static string tio_ValkyrieClassDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieClassDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieGuardianAngelDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieGuardianAngelDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieGuardianAngelName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieGuardianAngelName", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieSkewerDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieSkewerDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieSkewerName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieSkewerName", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieSweepingSpearDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieSweepingSpearDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieSweepingSpearName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieSweepingSpearName", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieTakeFlightDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieTakeFlightDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ValkyrieTakeFlightName
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ValkyrieTakeFlightName", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_VfxLabel follows every tio_Valkyrie key because its second character 'f' (0x66) is
		/// larger than the 'a' (0x61) of "Valkyrie".
		/// </summary>
		public static string tio_VfxLabel
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_VfxLabel", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Victory
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Victory", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ViolentDeaths
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ViolentDeaths", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_WIS precedes tio_WanderingMerchantHeader because 'I' (0x49) sorts before 'a' (0x61).
		/// tio_WIS and tio_Wisdom are distinct keys, so their entries can hold unrelated text.
		/// Changing one never changes the other.
		/// </summary>
		public static string tio_WIS
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_WIS", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_WanderingMerchantHeader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_WanderingMerchantHeader", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Windowed
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Windowed", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_Wisdom
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_Wisdom", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_WorldEvents
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_WorldEvents", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_XpRate
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_XpRate", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// This getter passes no values into the lookup; it returns only the text stored under
		/// tio_YearsX. Any number shown alongside that text has to be supplied by the caller or by
		/// the manager, not by this property.
		/// </summary>
		public static string tio_YearsX
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_YearsX", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_YourTitle
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_YourTitle", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_ZoomLabel
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_ZoomLabel", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// Lowercase keys start here. In ordinal order, 'a' (0x61) is larger than every uppercase
		/// letter, including the 'Z' (0x5A) of tio_ZoomLabel. Most of the following keys pair a
		/// short stem with the suffix Description, for example acc, crit and def.
		/// </summary>
		public static string tio_accDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_accDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_advisorConfirmationButton
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_advisorConfirmationButton", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_convictionDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_convictionDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_critDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_critDescription", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_critDmgDescription follows tio_critDescription because, after "tio_crit", 'D' (0x44)
		/// in "Description" and 'D' in "Dmg" tie. The next characters then decide it: 'e' (0x65) is
		/// smaller than 'm' (0x6D).
		/// </summary>
		public static string tio_critDmgDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_critDmgDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_defDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_defDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_evaDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_evaDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_finesseDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_finesseDescription", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_focus has no Description suffix, unlike its neighbours. Its key stands alone, and
		/// "fo" sorts after "fi" of tio_finesseDescription because 'o' &gt; 'i'.
		/// </summary>
		public static string tio_focus
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_focus", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_hpDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_hpDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_insightDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_insightDescription", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// Like tio_YearsX, this getter passes no values, so the stored text comes back without any
		/// level number added by this property.
		/// </summary>
		public static string tio_lvl_x
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_lvl_x", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_mendingDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_mendingDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_mindDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_mindDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_moraleDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_moraleDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_movDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_movDescription", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_no is one of the shortest keys here. It still goes through the same full lookup as
		/// every other getter, with the same fixed arguments.
		/// </summary>
		public static string tio_no
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_no", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_perDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_perDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_physiqueDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_physiqueDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_provisions
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_provisions", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_pwrDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_pwrDescription", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// There are five skull tooltip keys, numbered 1 to 5 in the key text. The class offers no
		/// lookup by number, so a caller holding a count must map it to one of these properties
		/// itself. A value outside 1–5 has no matching property here.
		/// </summary>
		public static string tio_skull1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_skull1Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_skull2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_skull2Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_skull3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_skull3Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_skull4Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_skull4Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_skull5Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_skull5Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_spdDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_spdDescription", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_sprintDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_sprintDescription", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_timeModFrequency precedes the tio_tooltip keys because "ti" sorts before "to" ('i'
		/// &lt; 'o').
		/// </summary>
		public static string tio_timeModFrequency
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_timeModFrequency", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// Immunities, Resistances and Vulnerabilities each have a plain key and a ...Desc key. The
		/// plain one sorts first because it is a prefix of the longer key. TempImmunities has no
		/// Desc partner. TimeMeter has Desc and Header, with Desc first because 'D' &lt; 'H'.
		/// </summary>
		public static string tio_tooltipImmunities
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_tooltipImmunities", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_tooltipImmunitiesDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_tooltipImmunitiesDesc", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_tooltipResistances
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_tooltipResistances", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_tooltipResistancesDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_tooltipResistancesDesc", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_tooltipTempImmunities falls between the Resistances and TimeMeter keys. "Te"
		/// precedes "Ti" because 'e' &lt; 'i', and 'R' &lt; 'T' places it after Resistances.
		/// </summary>
		public static string tio_tooltipTempImmunities
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_tooltipTempImmunities", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_tooltipTimeMeterDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_tooltipTimeMeterDesc", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_tooltipTimeMeterHeader
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_tooltipTimeMeterHeader", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_tooltipVulnerabilities
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_tooltipVulnerabilities", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_tooltipVulnerabilitiesDesc
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_tooltipVulnerabilitiesDesc", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// tio_toughnessDescription follows every tio_tooltip key because "tou" sorts after "too"
		/// ('u' &gt; 'o'). tio_upgrade_ keys come after it because 'u' &gt; 't'.
		/// </summary>
		public static string tio_toughnessDescription
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_toughnessDescription", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// Upgrade keys are built from tio_upgrade_, a skill stem, two digits joined by an
		/// underscore, and a suffix of Description, Name or Tooltip. Each digit pair gets three
		/// getters in that suffix order, since 'D' &lt; 'N' &lt; 'T'. For AnthemOfWarding, the
		/// first digit runs 0–3: 0 and 3 each have second digits 0–1, and 1 and 2 each have 0–3.
		/// That gives 12 pairs and 36 getters.
		/// </summary>
		public static string tio_upgrade_BalladeerAnthemOfWarding0_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding0_0Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding0_0Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding0_0Tooltip", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// All three keys for 0_0 come before any key for 0_1, because the digit is compared before
		/// the suffix is reached. That keeps each triple together.
		/// </summary>
		public static string tio_upgrade_BalladeerAnthemOfWarding0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding0_1Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding0_1Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding0_1Tooltip", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// A new first digit restarts the second digit at 0, so 1_0 follows 0_1 directly. The first
		/// digit always takes precedence in ordinal order.
		/// </summary>
		public static string tio_upgrade_BalladeerAnthemOfWarding1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_0Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_0Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_0Tooltip", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// Digits (0x30–0x39) sort before uppercase letters. A two-digit step such as
		/// 1_10Description would therefore land before 1_1Description, not after 1_3. Keeping steps
		/// single-digit keeps the current order true.
		/// </summary>
		public static string tio_upgrade_BalladeerAnthemOfWarding1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_1Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_1Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_1Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_2Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_2Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_2Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_3Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_3Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding1_3Tooltip", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// Within AnthemOfWarding, the first digit 2 repeats the layout of 1, with second digits 0
		/// to 3. That gives twelve getters, from 2_0Description to 2_3Tooltip.
		/// </summary>
		public static string tio_upgrade_BalladeerAnthemOfWarding2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_0Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_0Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_0Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_1Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_1Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_1Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_2Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_2Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_2Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_3Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_3Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding2_3Tooltip", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// With first digit 3, only second digits 0 and 1 appear. The AnthemOfWarding sequence ends
		/// with 3_1Tooltip.
		/// </summary>
		public static string tio_upgrade_BalladeerAnthemOfWarding3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding3_0Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding3_0Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding3_0Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding3_1Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding3_1Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerAnthemOfWarding3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerAnthemOfWarding3_1Tooltip", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// BattleChords keys follow every AnthemOfWarding key because 'B' (0x42) sorts after 'A'
		/// (0x41). They use the same digit-and-suffix scheme, starting again at 0_0.
		/// </summary>
		public static string tio_upgrade_BalladeerBattleChords0_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords0_0Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords0_0Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords0_0Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords0_1Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords0_1Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords0_1Tooltip", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// For BattleChords, first digit 1 begins here, with second digit 0. Its triples follow in
		/// the same Description, Name, Tooltip order.
		/// </summary>
		public static string tio_upgrade_BalladeerBattleChords1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_0Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_0Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_0Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_1Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_1Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_1Tooltip", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_2Description", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_2Name", true, 0, true, false, null, null);
			}
		}
		
		public static string tio_upgrade_BalladeerBattleChords1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_2Tooltip", true, 0, true, false, null, null);
			}
		}
		
		/// <summary>
		/// The 1_3 step starts with its Description key, which sorts ahead of any Name or Tooltip
		/// key for the same digits. Like every getter here, it returns only what the manager
		/// resolves for this exact literal.
		/// </summary>
		public static string tio_upgrade_BalladeerBattleChords1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_BalladeerBattleChords1_3Description", true, 0, true, false, null, null);
			}
		}
	}
}
