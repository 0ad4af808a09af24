/*
 * Exposes 120 read-only static string properties, each of which looks up one localization term for
 * a Stormcaller upgrade through I2's LocalizationManager and returns the translated text. Every
 * getter passes its own key literal along with the same fixed set of options, so the key is the
 * only thing that differs between properties. Nothing is cached or stored. Each read performs a
 * fresh lookup, so the text follows whatever language the manager has current at that moment. The
 * keys fall into four families, Conduit, Cyclone, Rainfall and StaticCharge, and each numbered
 * variant has a Description, a Name and a Tooltip entry.
 */
namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// The property name and its key literal are spelled the same, and that pairing is kept by
		/// hand in every entry below. Callers bind to the name, so renaming a property breaks them
		/// at compile time. The literal is only matched against the term data when the getter runs,
		/// so a typo there still compiles and fails only at runtime. Example: reading this property
		/// sends "tio_upgrade_StormcallerConduit1_3Description" to the manager and returns that
		/// term's translation.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit1_3Description
		{
			// Only a getter is defined, so the text cannot be assigned through this class; its
			// value comes solely from the localization data the manager holds.
			get
			{
				// The six arguments after the key are identical in every getter in this file.
				// Following I2's GetTranslation signature: the first true asks for right-to-left
				// fixing, and 0 sets no line-length limit for that fixing. The next true keeps
				// numbers out of the right-to-left reversal, and false turns off parameter
				// substitution. The two nulls mean no parameter root object and no language
				// override, so the manager's current language is used. Output stays consistent
				// across properties only while all 120 calls keep these same options.
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_3Description", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Each numbered variant has three keys, and the entries follow ordinal key order. Within a
		/// variant the order is Description, Name, Tooltip; across families it is Conduit, Cyclone,
		/// Rainfall, StaticCharge. The order has no effect on lookup, but it makes a missing key
		/// easy to spot. A second property with the same name would not compile, while two
		/// different names carrying the same literal would, so the compiler does not catch that
		/// kind of copy mistake.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit1_3Name
		{
			get
			{
				// The result goes back to the caller exactly as GetTranslation returns it. There
				// is no null check, default text or fallback to the key here, so whatever the
				// manager produces for an unknown term, or for a language lacking this entry,
				// reaches the caller unchanged.
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_3Name", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// This Tooltip entry closes the only Conduit variant numbered 1_x. The Conduit keys here
		/// are 1_3, then 2_0 to 2_3, then 3_0 and 3_1: seven variants and 21 properties in all.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit1_3Tooltip
		{
			get
			{
				// Nothing is kept between reads. If the current language changes, the next read of
				// this property already returns text in the new language, while a string a caller
				// stored earlier stays in the old one.
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit1_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Start of the Conduit 2_x run: four variants, 2_0 through 2_3, each with the same
		/// Description, Name, Tooltip trio and the same getter body as above.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_1Description
		{
			get
			{
				// Each read performs a full term lookup. Code that reads one of these properties
				// every frame repeats that work each time, because this class keeps no copy of the
				// result.
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_2Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Last of the Conduit 2_x variants. The numbering then moves to 3_0; there is no 2_4 key
		/// in this family.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit2_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Conduit 3_0 and 3_1 are the final two Conduit variants. The family ends with the 3_1
		/// Tooltip entry, and the Cyclone keys follow.
		/// </summary>
		public static string tio_upgrade_StormcallerConduit3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit3_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit3_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit3_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit3_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit3_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerConduit3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerConduit3_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The Cyclone family begins here. It has twelve variants, 36 properties in all: 0_0 and
		/// 0_1, 1_0 to 1_3, 2_0 to 2_3, then 3_0 and 3_1. Unlike Conduit, it starts at 0_0.
		/// Example: reading tio_upgrade_StormcallerCyclone0_0Name sends exactly that string as the
		/// term and returns the manager's text for it in the current language.
		/// </summary>
		public static string tio_upgrade_StormcallerCyclone0_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone0_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone0_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone0_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone0_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone0_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone0_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Cyclone 1_x run: four variants, 1_0 through 1_3, laid out in the same Description, Name,
		/// Tooltip order.
		/// </summary>
		public static string tio_upgrade_StormcallerCyclone1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_2Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone1_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Cyclone 2_x run: four variants, 2_0 through 2_3. As in every entry, only the literal and
		/// the matching name differ from the neighbouring properties.
		/// </summary>
		public static string tio_upgrade_StormcallerCyclone2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_2Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone2_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Cyclone 3_0 and 3_1 end the family, and the Rainfall keys follow.
		/// </summary>
		public static string tio_upgrade_StormcallerCyclone3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone3_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone3_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone3_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone3_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone3_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerCyclone3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerCyclone3_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The Rainfall family uses the same twelve variant numbers as Cyclone, in the same order,
		/// giving 36 properties. Each Cyclone entry therefore has a Rainfall counterpart, with only
		/// the family word changed in both the property name and the literal.
		/// </summary>
		public static string tio_upgrade_StormcallerRainfall0_0Description
		{
			get
			{
				// The literal is written out separately in each property. Copying an entry from
				// one family to another, such as Cyclone to Rainfall, needs both the name and the
				// string edited. Changing only the name leaves the getter returning the other
				// family's text under a Rainfall name, with no compile error.
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall0_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall0_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall0_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall0_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall0_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall0_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Rainfall 1_x run: four variants, 1_0 through 1_3.
		/// </summary>
		public static string tio_upgrade_StormcallerRainfall1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_2Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall1_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Rainfall 2_x run: four variants, 2_0 through 2_3.
		/// </summary>
		public static string tio_upgrade_StormcallerRainfall2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_2Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall2_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Rainfall 3_0 and 3_1 close the family before the StaticCharge keys begin.
		/// </summary>
		public static string tio_upgrade_StormcallerRainfall3_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall3_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall3_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall3_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall3_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall3_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall3_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerRainfall3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerRainfall3_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// The StaticCharge family has nine variants, 27 properties in all: 0_0 and 0_1, 1_0 to
		/// 1_3, then 2_0 to 2_2. It is the only family in this file whose last variant is 2_2
		/// rather than 3_1.
		/// </summary>
		public static string tio_upgrade_StormcallerStaticCharge0_0Description
		{
			get
			{
				// Example: this getter sends "tio_upgrade_StormcallerStaticCharge0_0Description"
				// with the shared options and hands back whatever string the manager finds for it.
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge0_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge0_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge0_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge0_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge0_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge0_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge0_1Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// StaticCharge 1_x run: four variants, 1_0 through 1_3, matching the 1_x range of Cyclone
		/// and Rainfall.
		/// </summary>
		public static string tio_upgrade_StormcallerStaticCharge1_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_2Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_2Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_3Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_3Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_3Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge1_3Tooltip", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// StaticCharge 2_x run: three variants, 2_0 through 2_2, one fewer than the 2_x runs of
		/// the other families.
		/// </summary>
		public static string tio_upgrade_StormcallerStaticCharge2_0Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge2_0Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge2_0Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge2_0Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge2_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge2_1Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge2_1Name", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge2_1Tooltip", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge2_2Description
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge2_2Description", true, 0, true, false, null, null);
			}
		}

		public static string tio_upgrade_StormcallerStaticCharge2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge2_2Name", true, 0, true, false, null, null);
			}
		}

		/// <summary>
		/// Final entry in the class. The 120 properties make up 40 variants across the four
		/// families (7 Conduit, 12 Cyclone, 12 Rainfall, 9 StaticCharge), with three keys each.
		/// </summary>
		public static string tio_upgrade_StormcallerStaticCharge2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation("tio_upgrade_StormcallerStaticCharge2_2Tooltip", true, 0, true, false, null, null);
			}
		}
	}
}
