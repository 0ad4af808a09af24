/*
 * Exposes localized text as static string properties: each getter hands its own name, written as a
 * string literal, to LocalizationManager.GetTranslation and returns whatever that call gives back.
 * No value is cached or stored here, so every read performs a fresh lookup, and this code enforces
 * no setup step or call order. The 117 properties fall into four families: Pyrolancer
 * ReturnToCinder, Pyrolancer Wildfire, Stormcaller ArcLightning and Stormcaller Conduit. Each
 * digit pair inside a family has a Description, a Name and a Tooltip key.
 */
namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// ReturnToCinder opens at pair 1_0 rather than 0_0 and runs 1_0 to 1_3, then 2_0 to 2_3,
		/// then 3_0 and 3_1. Ten pairs times three suffixes gives thirty properties before the
		/// Wildfire block begins.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder1_0Description
		{
			// Get-only, with no setter and no backing field, so callers cannot assign text through
			// this property, and the string it yields is decided entirely by GetTranslation.
			get
			{
				// The literal repeats the property name character for character. Callers bind to
				// the property name at compile time, while the lookup uses only the literal.
				// Renaming the property leaves the lookup untouched, but editing the literal alone
				// points the getter at another key with no compiler error.
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_0Description");
			}
		}

		/// <summary>
		/// Within one pair the three suffixes appear in alphabetical order (Description, Name,
		/// Tooltip) because members are sorted by full key text. Keeping that order makes a dropped
		/// or doubled suffix easy to see when pairs are added.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_0Name");
			}
		}

		/// <summary>
		/// Tooltip closes pair 1_0. The three members of a pair are independent getters, so code
		/// that shows all three texts for one pair makes three separate GetTranslation calls.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_0Tooltip");
			}
		}

		/// <summary>
		/// Pair 1_1 has the same three-suffix shape; only the second digit changes. Members sort by
		/// family, then first digit, then second digit, then suffix, which is why every 1_x key
		/// comes before any 2_x key.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_1Description");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_1Name");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_1Tooltip");
			}
		}

		/// <summary>
		/// Pair 1_2. The getters carry no range or bounds check on the digits, since each key is a
		/// fixed literal. Nothing here builds a key from numbers at runtime, so a pair that is not
		/// declared simply has no property.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_2Description");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_2Name");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_2Tooltip");
			}
		}

		/// <summary>
		/// Pair 1_3 is the highest second digit under first digit 1 in ReturnToCinder; the next
		/// member moves to 2_0, not 1_4.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_3Description");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_3Name");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder1_3Tooltip");
			}
		}

		/// <summary>
		/// First digit 2 again covers second digits 0 through 3: four pairs and twelve properties,
		/// the same size as the 1_x group above.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_0Description");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_0Name");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_0Tooltip");
			}
		}

		/// <summary>
		/// Pair 2_1. Each getter passes the result of GetTranslation straight through; it neither
		/// trims, formats nor substitutes into the text, so any placeholders in the returned string
		/// reach the caller unchanged.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_1Description");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_1Name");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_1Tooltip");
			}
		}

		/// <summary>
		/// Pair 2_2. A static property read has no receiver, so these getters can be reached from
		/// any code that can see ScriptLocalization, without first creating or locating an object.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_2Description");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_2Name");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_2Tooltip");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_3Description");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_3Name");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder2_3Tooltip");
			}
		}

		/// <summary>
		/// First digit 3 has only pairs 3_0 and 3_1, which is six properties, so ReturnToCinder
		/// totals 12 + 12 + 6 = 30.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder3_0Description");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder3_0Name");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder3_0Tooltip");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder3_1Description");
			}
		}

		public static string tio_upgrade_PyrolancerReturnToCinder3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder3_1Name");
			}
		}

		/// <summary>
		/// Last ReturnToCinder member. A new pair such as 3_2 belongs after this getter to keep the
		/// key order, with its Description, Name and Tooltip added together.
		/// </summary>
		public static string tio_upgrade_PyrolancerReturnToCinder3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder3_1Tooltip");
			}
		}

		/// <summary>
		/// Wildfire, unlike ReturnToCinder, starts at first digit 0 with pairs 0_0 and 0_1. With 2,
		/// 4, 4 and 2 pairs for first digits 0 through 3, it holds twelve pairs and thirty-six
		/// properties.
		/// </summary>
		public static string tio_upgrade_PyrolancerWildfire0_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire0_0Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire0_0Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire0_0Tooltip");
			}
		}

		/// <summary>
		/// Pair 0_1 ends the 0_x group after two pairs, so the next key jumps to 1_0.
		/// </summary>
		public static string tio_upgrade_PyrolancerWildfire0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire0_1Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire0_1Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire0_1Tooltip");
			}
		}

		/// <summary>
		/// The 1_x group runs from 1_0 through 1_3, four pairs, the same shape as the 1_x group of
		/// ReturnToCinder.
		/// </summary>
		public static string tio_upgrade_PyrolancerWildfire1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_0Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_0Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_0Tooltip");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_1Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_1Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_1Tooltip");
			}
		}

		/// <summary>
		/// Pair 1_2. Only the key string differs between getters, so the Wildfire properties share
		/// every behavior of the ReturnToCinder ones, and any change in how GetTranslation resolves
		/// keys affects all 117 alike.
		/// </summary>
		public static string tio_upgrade_PyrolancerWildfire1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_2Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_2Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_2Tooltip");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_3Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_3Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire1_3Tooltip");
			}
		}

		/// <summary>
		/// The 2_x group again holds four pairs, 2_0 through 2_3, which is twelve properties.
		/// </summary>
		public static string tio_upgrade_PyrolancerWildfire2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_0Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_0Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_0Tooltip");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_1Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_1Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_1Tooltip");
			}
		}

		/// <summary>
		/// Pair 2_2. Description, Name and Tooltip here are three distinct keys, each looked up on
		/// its own, so the result of one lookup has no bearing on the other two.
		/// </summary>
		public static string tio_upgrade_PyrolancerWildfire2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_2Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_2Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_2Tooltip");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_3Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_3Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire2_3Tooltip");
			}
		}

		/// <summary>
		/// Wildfire ends with the same two-pair tail as ReturnToCinder, 3_0 and 3_1, for 6 + 12 +
		/// 12 + 6 = 36 properties.
		/// </summary>
		public static string tio_upgrade_PyrolancerWildfire3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire3_0Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire3_0Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire3_0Tooltip");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire3_1Description");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire3_1Name");
			}
		}

		public static string tio_upgrade_PyrolancerWildfire3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_PyrolancerWildfire3_1Tooltip");
			}
		}

		/// <summary>
		/// Stormcaller keys begin here, because sorting by key text puts every Pyrolancer key
		/// first, and within Stormcaller, ArcLightning comes before Conduit. ArcLightning repeats
		/// Wildfire's layout of 2, 4, 4 and 2 pairs for first digits 0 to 3, giving thirty-six
		/// properties.
		/// </summary>
		public static string tio_upgrade_StormcallerArcLightning0_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning0_0Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning0_0Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning0_0Tooltip");
			}
		}

		/// <summary>
		/// Pair 0_1 closes ArcLightning's 0_x group, matching Wildfire's two-pair start.
		/// </summary>
		public static string tio_upgrade_StormcallerArcLightning0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning0_1Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning0_1Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning0_1Tooltip");
			}
		}

		/// <summary>
		/// The 1_x group of ArcLightning covers 1_0 through 1_3.
		/// </summary>
		public static string tio_upgrade_StormcallerArcLightning1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_0Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_0Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_0Tooltip");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_1Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_1Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_1Tooltip");
			}
		}

		/// <summary>
		/// Pair 1_2 of ArcLightning. Like every getter here it takes no argument, so no null or
		/// empty input can reach GetTranslation from this class, only the fixed literal.
		/// </summary>
		public static string tio_upgrade_StormcallerArcLightning1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_2Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_2Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_2Tooltip");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_3Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_3Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning1_3Tooltip");
			}
		}

		/// <summary>
		/// The 2_x group covers 2_0 through 2_3, four pairs.
		/// </summary>
		public static string tio_upgrade_StormcallerArcLightning2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_0Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_0Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_0Tooltip");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_1Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_1Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_1Tooltip");
			}
		}

		/// <summary>
		/// Pair 2_2. Adding a pair means adding three getters whose literals match the intended
		/// keys exactly, since the compiler checks only the property names, never the literals.
		/// </summary>
		public static string tio_upgrade_StormcallerArcLightning2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_2Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_2Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_2Tooltip");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_3Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_3Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning2_3Tooltip");
			}
		}

		/// <summary>
		/// ArcLightning's 3_x tail has two pairs, 3_0 and 3_1, closing the family at 36 properties.
		/// </summary>
		public static string tio_upgrade_StormcallerArcLightning3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning3_0Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning3_0Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning3_0Tooltip");
			}
		}

		/// <summary>
		/// Pair 3_1 ends ArcLightning. The next key, Conduit 0_0, sorts after it because the C in
		/// Conduit follows the A in ArcLightning.
		/// </summary>
		public static string tio_upgrade_StormcallerArcLightning3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning3_1Description");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning3_1Name");
			}
		}

		public static string tio_upgrade_StormcallerArcLightning3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerArcLightning3_1Tooltip");
			}
		}

		/// <summary>
		/// Conduit is the shortest family here: 0_0 and 0_1, then 1_0, 1_1 and 1_2, making five
		/// pairs and fifteen properties. That brings the total to 30 + 36 + 36 + 15 = 117.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit0_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit0_0Description");
			}
		}

		public static string tio_upgrade_StormcallerConduit0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit0_0Name");
			}
		}

		public static string tio_upgrade_StormcallerConduit0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit0_0Tooltip");
			}
		}

		/// <summary>
		/// Pair 0_1 closes Conduit's 0_x group after two pairs, the same start as Wildfire and
		/// ArcLightning.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit0_1Description");
			}
		}

		public static string tio_upgrade_StormcallerConduit0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit0_1Name");
			}
		}

		public static string tio_upgrade_StormcallerConduit0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit0_1Tooltip");
			}
		}

		/// <summary>
		/// Conduit's 1_x group stops at 1_2, giving three pairs, fewer than the four that the other
		/// families' 1_x groups hold.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_0Description");
			}
		}

		public static string tio_upgrade_StormcallerConduit1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_0Name");
			}
		}

		public static string tio_upgrade_StormcallerConduit1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_0Tooltip");
			}
		}

		public static string tio_upgrade_StormcallerConduit1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_1Description");
			}
		}

		public static string tio_upgrade_StormcallerConduit1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_1Name");
			}
		}

		public static string tio_upgrade_StormcallerConduit1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_1Tooltip");
			}
		}

		/// <summary>
		/// Pair 1_2 is the final Conduit pair, and its Tooltip below is the last property in this
		/// declaration.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_2Description");
			}
		}

		public static string tio_upgrade_StormcallerConduit1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_2Name");
			}
		}

		/// <summary>
		/// Nothing is stored, so a caller needing this text several times can read it once into a
		/// local. Whether repeated reads would differ depends wholly on GetTranslation.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_2Tooltip");
			}
		}
	}
}
