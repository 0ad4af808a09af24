/*
 * Returns localized text for pugilist upgrades, exposing each text entry as a static read-only
 * string property that looks itself up on every read. Each getter passes its own name, as a string
 * literal, to LocalizationManager.GetTranslation. The trailing arguments true, 0, true, false,
 * null, null are the same for every member, so only the key differs. The 117 properties form 39
 * triples, one triple per upgrade (Description, Name, Tooltip), ordered by key so that upgrades
 * sharing an ability and first digit sit together. No state is held and no call order is needed,
 * because every getter stands alone and caches nothing.
 */
using System.Runtime.CompilerServices;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Each key is tio_upgrade_ followed by an ability name, a first digit, an underscore, a
		/// second digit and a Description, Name or Tooltip suffix; this one breaks down as
		/// PugilistBattleInstinct, 2, 0 and Description. The lookup uses the literal, not the
		/// property name. Renaming only the property leaves the fetched entry unchanged, while
		/// editing only the literal makes the property fetch a different entry.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct2_0Description
		{
			// Only a getter is declared and there is no backing field, so the property is
			// read-only and each access runs the lookup below again.
			get
			{
				// Nothing is stored, so two reads of this property can return different text if
				// the result of GetTranslation for this key changes between them. A caller that
				// needs one fixed value for a while should keep its own copy of the returned
				// string.
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_0Description", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Name entry of the same 2_0 upgrade as the Description above. The three members of a
		/// triple share every part of the key except the suffix, so a new upgrade is added as three
		/// getters that differ only there.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_0Name", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The Tooltip closes the 2_0 triple. Within each triple the order is Description, Name,
		/// Tooltip, which is alphabetical and matches the key order used across the whole class.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_0Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The second digit steps from 0 to 1 here while the first stays 2. The BattleInstinct2 run
		/// covers second digits 0 through 3, which is four triples and twelve properties, ending at
		/// the 2_3 Tooltip.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// In the 2_2 triple, as everywhere in the class, the member name and the key string passed
		/// to the lookup are identical, character for character.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_2Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// This is the last BattleInstinct2 triple, with second digit 3.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct2_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// BattleInstinct moves to first digit 3 here, with only second digits 0 and 1, making two
		/// triples and six properties. Code that builds keys from digits will find no
		/// BattleInstinct3_2 member. BattleInstinct appears here only with first digits 2 and 3.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct3_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct3_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct3_0Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The 3_1 triple ends BattleInstinct, which has six triples and eighteen properties in
		/// all.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct3_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct3_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistBattleInstinct3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistBattleInstinct3_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// CrescentWave starts at first digit 0 with two triples, 0_0 and 0_1.
		/// </summary>
		public static string tio_upgrade_PugilistCrescentWave0_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave0_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave0_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave0_0Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// This is the second and last CrescentWave0 triple.
		/// </summary>
		public static string tio_upgrade_PugilistCrescentWave0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave0_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave0_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave0_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// CrescentWave1 has four triples, with second digits 0 through 3. CrescentWave2 repeats
		/// that shape, and CrescentWave3 drops back to two.
		/// </summary>
		public static string tio_upgrade_PugilistCrescentWave1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_2Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// For example, reading tio_upgrade_PugilistCrescentWave1_3Tooltip calls GetTranslation
		/// with the string tio_upgrade_PugilistCrescentWave1_3Tooltip followed by true, 0, true,
		/// false, null, null. It hands back whatever string that call returns, with no further
		/// change in this class.
		/// </summary>
		public static string tio_upgrade_PugilistCrescentWave1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave1_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The CrescentWave2 run covers second digits 0 through 3, twelve properties in all.
		/// </summary>
		public static string tio_upgrade_PugilistCrescentWave2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_2Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave2_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// CrescentWave3 ends the ability with two triples, 3_0 and 3_1. Across first digits 0 to
		/// 3, CrescentWave has 2, 4, 4 and 2 triples, for twelve triples and thirty-six properties.
		/// </summary>
		public static string tio_upgrade_PugilistCrescentWave3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave3_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave3_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave3_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave3_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave3_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCrescentWave3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCrescentWave3_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// CripplingForce follows the same 2, 4, 4, 2 pattern over first digits 0 to 3 as
		/// CrescentWave, starting here with 0_0. That gives twelve triples and thirty-six
		/// properties in all.
		/// </summary>
		public static string tio_upgrade_PugilistCripplingForce0_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce0_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce0_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce0_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce0_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce0_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce0_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The CripplingForce1 run covers second digits 0 through 3.
		/// </summary>
		public static string tio_upgrade_PugilistCripplingForce1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_2Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The 1_3 triple is the highest second digit any CripplingForce run reaches.
		/// </summary>
		public static string tio_upgrade_PugilistCripplingForce1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce1_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// CripplingForce2 also has four triples, ending with 2_3.
		/// </summary>
		public static string tio_upgrade_PugilistCripplingForce2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_2Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce2_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// CripplingForce3 has two triples, 3_0 and 3_1, and closes the ability.
		/// </summary>
		public static string tio_upgrade_PugilistCripplingForce3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce3_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce3_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce3_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce3_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce3_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistCripplingForce3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistCripplingForce3_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// FistsOfFury covers first digits 0 to 2 only, with two triples at 0, four at 1 and three
		/// at 2. No FistsOfFury3 member appears here, and FistsOfFury2 stops at second digit 2.
		/// </summary>
		public static string tio_upgrade_PugilistFistsOfFury0_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury0_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury0_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury0_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury0_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury0_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury0_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// FistsOfFury1 is the only four-triple run for this ability, with second digits 0 through
		/// 3.
		/// </summary>
		public static string tio_upgrade_PugilistFistsOfFury1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_2Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury1_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// FistsOfFury2 holds the triples 2_0, 2_1 and 2_2, nine properties, and its 2_2 Tooltip is
		/// the last member of the class.
		/// </summary>
		public static string tio_upgrade_PugilistFistsOfFury2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_PugilistFistsOfFury2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_2Name", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// This is the final getter. A new entry added after it should keep the key ordering and
		/// pass the same trailing arguments, so that it behaves like every other member.
		/// </summary>
		public static string tio_upgrade_PugilistFistsOfFury2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PugilistFistsOfFury2_2Tooltip", true, 0, true, false, null, null);
			}
		}
	}
}
