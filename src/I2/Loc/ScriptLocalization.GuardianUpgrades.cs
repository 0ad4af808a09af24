/*
 * Exposes Guardian upgrade texts as static, read-only string properties, one per localization
 * term; each getter passes its own key literal to LocalizationManager.GetTranslation and returns
 * the result. No state is kept here: every read does a fresh lookup, so the text depends on what
 * the localization manager resolves at call time, and the calls can come in any order. The class
 * is static and partial, so these 121 members join the other ScriptLocalization members declared
 * in the same namespace. Keys come in Description, Name and Tooltip triples for each suffix pair,
 * except the single Tooltip-only entry at the top.
 */
namespace I2.Loc
{
	public static partial class ScriptLocalization
	{		public static string tio_upgrade_GuardianCleansingLight3_1Tooltip
		{
			// Only the Tooltip form of the CleansingLight3_1 term is exposed in this file, unlike
			// the full Description, Name and Tooltip triples that follow.
			get
			{
				// The key literal, not the property name, decides what is looked up. It must match
				// the term name character for character, including case and underscores, so
				// renaming the property leaves the lookup unchanged.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianCleansingLight3_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn0_0Description
		{
			// Getter-only with no backing field, so nothing is cached. A caller that stores the
			// returned string keeps the text from the moment it was read, even if the localization
			// manager would later resolve the key differently.
			get
			{
				// The GuardianDawn keys start here and cover twelve suffix pairs: 0_0 and 0_1,
				// then 1_0 to 1_3, 2_0 to 2_3, and finally 3_0 and 3_1. Each pair has a
				// Description, Name and Tooltip getter, giving 36 properties.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn0_0Description");
			}
		}		public static string tio_upgrade_GuardianDawn0_0Name
		{
			get
			{
				// The three getters for one suffix pair differ only in the last word of the key. A
				// typo there still compiles and quietly points at another term, or at none.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn0_0Name");
			}
		}		public static string tio_upgrade_GuardianDawn0_0Tooltip
		{
			get
			{
				// Whatever GetTranslation returns is handed back as is. This getter adds no
				// fallback text, trimming or formatting.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn0_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn0_1Description
		{
			get
			{
				// Second Dawn pair in the 0 group. Only 0_0 and 0_1 exist for this first digit, so
				// a 0_2 lookup would need a new property and a matching term.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn0_1Description");
			}
		}		public static string tio_upgrade_GuardianDawn0_1Name
		{
			get
			{
				// Example: reading tio_upgrade_GuardianDawn0_1Name passes exactly that string to
				// GetTranslation and returns its result unchanged.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn0_1Name");
			}
		}		public static string tio_upgrade_GuardianDawn0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn0_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn1_0Description
		{
			get
			{
				// From the 1 group on, the second digit runs from 0 to 3, so this group has four
				// pairs instead of the two in the 0 group.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_0Description");
			}
		}		public static string tio_upgrade_GuardianDawn1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_0Name");
			}
		}		public static string tio_upgrade_GuardianDawn1_0Tooltip
		{
			get
			{
				// Each read repeats the lookup. Code that shows this tooltip every frame calls
				// GetTranslation every frame unless it keeps the string itself.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn1_1Description
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_1Description");
			}
		}		public static string tio_upgrade_GuardianDawn1_1Name
		{
			get
			{
				// The key string is written out in full rather than built from parts, so a search
				// for the term name finds this getter directly.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_1Name");
			}
		}		public static string tio_upgrade_GuardianDawn1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn1_2Description
		{
			get
			{
				// Third pair of the Dawn 1 group. The blocks are ordered by key, with Description
				// before Name before Tooltip. The order has no effect on behaviour but keeps
				// entries easy to find.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_2Description");
			}
		}		public static string tio_upgrade_GuardianDawn1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_2Name");
			}
		}		public static string tio_upgrade_GuardianDawn1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_2Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn1_3Description
		{
			get
			{
				// Last pair of the Dawn 1 group. The next block starts the 2 group, which has the
				// same four-pair layout.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_3Description");
			}
		}		public static string tio_upgrade_GuardianDawn1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_3Name");
			}
		}		public static string tio_upgrade_GuardianDawn1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn1_3Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn2_0Description
		{
			get
			{
				// The Dawn 2 group mirrors group 1: pairs 2_0 to 2_3, three getters each, twelve
				// properties in all.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_0Description");
			}
		}		public static string tio_upgrade_GuardianDawn2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_0Name");
			}
		}		public static string tio_upgrade_GuardianDawn2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn2_1Description
		{
			get
			{
				// To add a term, copy one block and change both the property name and the literal.
				// Changing only one leaves the name and the key out of step.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_1Description");
			}
		}		public static string tio_upgrade_GuardianDawn2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_1Name");
			}
		}		public static string tio_upgrade_GuardianDawn2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn2_2Description
		{
			get
			{
				// Same pattern as the other getters. The literal is the only difference from its
				// neighbours, so a copy-paste slip here shows up only at runtime.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_2Description");
			}
		}		public static string tio_upgrade_GuardianDawn2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_2Name");
			}
		}		public static string tio_upgrade_GuardianDawn2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_2Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn2_3Description
		{
			get
			{
				// Closes the Dawn 2 group. After it, the 3 group returns to two pairs.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_3Description");
			}
		}		public static string tio_upgrade_GuardianDawn2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_3Name");
			}
		}		public static string tio_upgrade_GuardianDawn2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn2_3Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn3_0Description
		{
			get
			{
				// The Dawn 3 group has only 3_0 and 3_1 and is the last Dawn group in this file.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn3_0Description");
			}
		}		public static string tio_upgrade_GuardianDawn3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn3_0Name");
			}
		}		public static string tio_upgrade_GuardianDawn3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn3_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianDawn3_1Description
		{
			get
			{
				// Final Dawn pair. Its Tooltip getter two blocks down ends the 36 Dawn properties.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn3_1Description");
			}
		}		public static string tio_upgrade_GuardianDawn3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn3_1Name");
			}
		}		public static string tio_upgrade_GuardianDawn3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianDawn3_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage0_0Description
		{
			get
			{
				// The GuardianHolyBarrage keys start here with the same twelve-pair layout as
				// Dawn: two pairs in group 0, four each in groups 1 and 2, and two in group 3.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage0_0Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage0_0Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage0_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage0_1Description
		{
			get
			{
				// As with every getter here, the property is static, so it is read from the class
				// and needs no instance.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage0_1Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage0_1Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage0_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_0Description
		{
			get
			{
				// The HolyBarrage 1 group starts here, with pairs 1_0 to 1_3.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_0Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_0Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_1Description
		{
			get
			{
				// Example: tio_upgrade_GuardianHolyBarrage1_1Description differs from the Name
				// getter two blocks down only in its final word, and both pass their literal
				// unchanged.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_1Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_1Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_2Description
		{
			get
			{
				// The lookup goes through the shared LocalizationManager, so every getter in the
				// class reads the same source.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_2Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_2Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_2Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_3Description
		{
			get
			{
				// Last pair of the HolyBarrage 1 group. The 2 group that follows repeats the
				// four-pair layout.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_3Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_3Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage1_3Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_0Description
		{
			get
			{
				// The HolyBarrage 2 group covers pairs 2_0 to 2_3.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_0Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_0Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_1Description
		{
			get
			{
				// Nothing here checks that the term exists. A key with no entry in the
				// localization data is still passed through, and the getter returns whatever
				// GetTranslation gives for it.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_1Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_1Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_2Description
		{
			get
			{
				// Third pair of the HolyBarrage 2 group. Keep its triple in Description, Name,
				// Tooltip order to match the rest of the file.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_2Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_2Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_2Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_3Description
		{
			get
			{
				// Closes the HolyBarrage 2 group. Group 3 follows with its two pairs.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_3Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_3Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage2_3Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage3_0Description
		{
			get
			{
				// The HolyBarrage 3 group has only 3_0 and 3_1.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage3_0Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage3_0Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage3_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage3_1Description
		{
			get
			{
				// Final HolyBarrage pair. Its Tooltip getter ends the 36 HolyBarrage properties.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage3_1Description");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage3_1Name");
			}
		}		public static string tio_upgrade_GuardianHolyBarrage3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianHolyBarrage3_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment0_0Description
		{
			get
			{
				// The GuardianJudgment keys start here and follow the same shape as Dawn and
				// HolyBarrage: twelve pairs and 36 getters.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment0_0Description");
			}
		}		public static string tio_upgrade_GuardianJudgment0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment0_0Name");
			}
		}		public static string tio_upgrade_GuardianJudgment0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment0_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment0_1Description
		{
			get
			{
				// Second pair of the Judgment 0 group. The 1 group with four pairs follows.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment0_1Description");
			}
		}		public static string tio_upgrade_GuardianJudgment0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment0_1Name");
			}
		}		public static string tio_upgrade_GuardianJudgment0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment0_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment1_0Description
		{
			get
			{
				// The Judgment 1 group covers pairs 1_0 to 1_3.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_0Description");
			}
		}		public static string tio_upgrade_GuardianJudgment1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_0Name");
			}
		}		public static string tio_upgrade_GuardianJudgment1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment1_1Description
		{
			get
			{
				// Two getters that return the same string must share a literal. A duplicated
				// literal under a different property name still works, so duplicates are not
				// caught.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_1Description");
			}
		}		public static string tio_upgrade_GuardianJudgment1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_1Name");
			}
		}		public static string tio_upgrade_GuardianJudgment1_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment1_2Description
		{
			get
			{
				// Third pair of the Judgment 1 group.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_2Description");
			}
		}		public static string tio_upgrade_GuardianJudgment1_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_2Name");
			}
		}		public static string tio_upgrade_GuardianJudgment1_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_2Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment1_3Description
		{
			get
			{
				// Last pair of the Judgment 1 group.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_3Description");
			}
		}		public static string tio_upgrade_GuardianJudgment1_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_3Name");
			}
		}		public static string tio_upgrade_GuardianJudgment1_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment1_3Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment2_0Description
		{
			get
			{
				// The Judgment 2 group covers pairs 2_0 to 2_3 and mirrors group 1.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_0Description");
			}
		}		public static string tio_upgrade_GuardianJudgment2_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_0Name");
			}
		}		public static string tio_upgrade_GuardianJudgment2_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment2_1Description
		{
			get
			{
				// Example: tio_upgrade_GuardianJudgment2_1Description passes its exact literal and
				// returns the result unchanged, like every other getter.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_1Description");
			}
		}		public static string tio_upgrade_GuardianJudgment2_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_1Name");
			}
		}		public static string tio_upgrade_GuardianJudgment2_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment2_2Description
		{
			get
			{
				// Third pair of the Judgment 2 group.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_2Description");
			}
		}		public static string tio_upgrade_GuardianJudgment2_2Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_2Name");
			}
		}		public static string tio_upgrade_GuardianJudgment2_2Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_2Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment2_3Description
		{
			get
			{
				// Closes the Judgment 2 group.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_3Description");
			}
		}		public static string tio_upgrade_GuardianJudgment2_3Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_3Name");
			}
		}		public static string tio_upgrade_GuardianJudgment2_3Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment2_3Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment3_0Description
		{
			get
			{
				// The Judgment 3 group has only 3_0 and 3_1.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment3_0Description");
			}
		}		public static string tio_upgrade_GuardianJudgment3_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment3_0Name");
			}
		}		public static string tio_upgrade_GuardianJudgment3_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment3_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianJudgment3_1Description
		{
			get
			{
				// Final Judgment pair. The Safeguard keys that follow have a smaller layout.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment3_1Description");
			}
		}		public static string tio_upgrade_GuardianJudgment3_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment3_1Name");
			}
		}		public static string tio_upgrade_GuardianJudgment3_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianJudgment3_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianSafeguard0_0Description
		{
			get
			{
				// The GuardianSafeguard keys cover only four pairs: 0_0, 0_1, 1_0 and 1_1. That
				// gives twelve getters, with no 2 or 3 group in this file.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard0_0Description");
			}
		}		public static string tio_upgrade_GuardianSafeguard0_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard0_0Name");
			}
		}		public static string tio_upgrade_GuardianSafeguard0_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard0_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianSafeguard0_1Description
		{
			get
			{
				// Second Safeguard pair in the 0 group.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard0_1Description");
			}
		}		public static string tio_upgrade_GuardianSafeguard0_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard0_1Name");
			}
		}		public static string tio_upgrade_GuardianSafeguard0_1Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard0_1Tooltip");
			}
		}		public static string tio_upgrade_GuardianSafeguard1_0Description
		{
			get
			{
				// The Safeguard 1 group has only 1_0 and 1_1, unlike the four-pair 1 groups above.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard1_0Description");
			}
		}		public static string tio_upgrade_GuardianSafeguard1_0Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard1_0Name");
			}
		}		public static string tio_upgrade_GuardianSafeguard1_0Tooltip
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard1_0Tooltip");
			}
		}		public static string tio_upgrade_GuardianSafeguard1_1Description
		{
			get
			{
				// The last Safeguard pair begins here.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard1_1Description");
			}
		}		public static string tio_upgrade_GuardianSafeguard1_1Name
		{
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard1_1Name");
			}
		}		public static string tio_upgrade_GuardianSafeguard1_1Tooltip
		{
			get
			{
				// Last getter in the class part, ending the Safeguard triples and the 121
				// properties. New terms for this class can be added below it in the same form.
				return LocalizationManager.GetTranslation ("tio_upgrade_GuardianSafeguard1_1Tooltip");
			}
		}
	}
}
