/*
 * Maps each upgrade text key to a read-only static string property, so callers get translated
 * Name, Description and Tooltip text through compile-time member names instead of raw key strings.
 * Each getter passes one fixed key literal to LocalizationManager.GetTranslation and returns the
 * result unchanged. No field, cache or other state exists here, so each read does a fresh lookup.
 * The properties fall into four groups, GuardianAngel, Skewer, SweepingSpear and TakeFlight, and
 * run in ordinal key order. The getters share nothing, so they can be read in any order and any
 * number of times.
 */
namespace I2.Loc
{
    public static partial class ScriptLocalization
    {
        /// <summary>
        /// The property name and the key literal are the same text, e.g. reading
        /// tio_upgrade_ValkyrieGuardianAngel0_0Name sends exactly
        /// "tio_upgrade_ValkyrieGuardianAngel0_0Name" to the lookup. The literal alone decides
        /// which entry is fetched, and the property name only decides how callers reach it.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel0_0Name
        {
            get
            {
                // The return value goes straight back to the caller with no null check, trimming
                // or fallback in this class. Whatever GetTranslation yields for this key is what
                // UI code receives.
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel0_0Name");
            }
        }

        /// <summary>
        /// Name and Tooltip share the stem ValkyrieGuardianAngel0_0 but are separate lookups with
        /// separate literals. Nothing here links them, so editing one key leaves the other
        /// untouched.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel0_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel0_0Tooltip");
            }
        }

        /// <summary>
        /// Within a stem the suffixes appear as Description, Name, Tooltip, which is their ordinal
        /// order ('D' &lt; 'N' &lt; 'T'). A new suffix for an existing stem should go at its sorted
        /// position so the file stays searchable by key.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel0_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel0_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel0_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel0_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel0_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel0_1Tooltip");
            }
        }

        /// <summary>
        /// The stems for first index 1 run 1_0 through 1_3. Each has Description, Name and Tooltip,
        /// which gives twelve getters from here to the end of 1_3Tooltip. Index 0 in this group has
        /// only the stems 0_0 and 0_1.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel1_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel1_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel1_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_0Tooltip");
            }
        }

        /// <summary>
        /// No backing field exists, so two reads of this property call GetTranslation twice. If the
        /// language changes between the reads, the second read gives the text for the new language
        /// and the first string held by the caller stays as it was.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel1_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel1_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel1_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_1Tooltip");
            }
        }

        /// <summary>
        /// The compiler checks the property name but not the string literal. A typo in the literal,
        /// e.g. "tio_upgrade_ValkyrieGuardianAngel1_2Descripton", still builds and simply requests
        /// a different key.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel1_2Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_2Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel1_2Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_2Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel1_2Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_2Tooltip");
            }
        }

        /// <summary>
        /// 1_3 is the highest second index used by any stem in this class. Its three getters close
        /// the 1_x run of the GuardianAngel group.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel1_3Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_3Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel1_3Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_3Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel1_3Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel1_3Tooltip");
            }
        }

        /// <summary>
        /// The 2_x stems repeat the 1_x shape: four stems, 2_0 to 2_3, each with Description, Name
        /// and Tooltip, which makes twelve more getters.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel2_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_1Tooltip");
            }
        }

        /// <summary>
        /// Keys for neighbouring stems differ in one digit only, e.g. 2_2Description and
        /// 2_3Description. When a key is copied to make a new entry, both digits need checking,
        /// because a stale digit silently points at the neighbour's text.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel2_2Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_2Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_2Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_2Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_2Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_2Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_3Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_3Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_3Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_3Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel2_3Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel2_3Tooltip");
            }
        }

        /// <summary>
        /// The 3_x stems stop at 3_1, so this tail adds six getters. The GuardianAngel group then
        /// totals 35: two for 0_0 (Name, Tooltip), three for 0_1, twelve for 1_x, twelve for 2_x
        /// and six for 3_x.
        /// </summary>
        public static string tio_upgrade_ValkyrieGuardianAngel3_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel3_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel3_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel3_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel3_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel3_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel3_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel3_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel3_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel3_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieGuardianAngel3_1Tooltip
        {
            get
            {
                // The last GuardianAngel getter. The next group sorts after it because "ValkyrieG"
                // < "ValkyrieS" in ordinal order.
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieGuardianAngel3_1Tooltip");
            }
        }

        /// <summary>
        /// The Skewer group has the same stem layout as GuardianAngel, with 0_0 and 0_1, 1_0 to
        /// 1_3, 2_0 to 2_3, then 3_0 and 3_1. Unlike GuardianAngel0_0, Skewer0_0 has all three
        /// suffixes, so this group has 36 getters: 6 + 12 + 12 + 6.
        /// </summary>
        public static string tio_upgrade_ValkyrieSkewer0_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer0_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer0_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer0_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer0_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer0_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer0_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer0_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer0_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer0_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer0_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer0_1Tooltip");
            }
        }

        /// <summary>
        /// Reading a property costs one GetTranslation call each time. A caller that shows this
        /// text every frame can keep the returned string, but it must read the property again after
        /// a language switch to pick up the new text.
        /// </summary>
        public static string tio_upgrade_ValkyrieSkewer1_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_1Tooltip");
            }
        }

        /// <summary>
        /// Property names are case-sensitive C# identifiers, so tio_upgrade_ValkyrieSkewer1_2Name
        /// and a differently cased spelling would be two distinct members. Callers must match the
        /// casing shown here exactly.
        /// </summary>
        public static string tio_upgrade_ValkyrieSkewer1_2Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_2Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_2Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_2Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_2Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_2Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_3Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_3Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_3Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_3Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer1_3Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer1_3Tooltip");
            }
        }

        /// <summary>
        /// The Skewer 2_x run spans twelve getters, from 2_0Description here to 2_3Tooltip. Each of
        /// them forwards its own literal and shares nothing with the 1_x run above.
        /// </summary>
        public static string tio_upgrade_ValkyrieSkewer2_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_1Tooltip");
            }
        }

        /// <summary>
        /// Description, Name and Tooltip for one stem are fetched independently. A caller
        /// assembling a panel from 2_2's three strings does three lookups and can get a mix of
        /// results if the language changes midway.
        /// </summary>
        public static string tio_upgrade_ValkyrieSkewer2_2Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_2Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_2Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_2Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_2Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_2Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_3Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_3Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_3Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_3Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer2_3Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer2_3Tooltip");
            }
        }

        /// <summary>
        /// The Skewer 3_x tail again stops at 3_1, matching the GuardianAngel group, and closes
        /// Skewer with six getters.
        /// </summary>
        public static string tio_upgrade_ValkyrieSkewer3_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer3_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer3_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer3_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer3_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer3_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer3_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer3_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer3_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer3_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieSkewer3_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSkewer3_1Tooltip");
            }
        }

        /// <summary>
        /// SweepingSpear follows Skewer in ordinal order because, after the shared "ValkyrieS", 'k'
        /// (0x6B) comes before 'w' (0x77). This group repeats the Skewer layout of 0_0 to 0_1, 1_0
        /// to 1_3, 2_0 to 2_3 and 3_0 to 3_1 with all three suffixes, for 36 getters.
        /// </summary>
        public static string tio_upgrade_ValkyrieSweepingSpear0_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear0_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear0_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear0_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear0_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear0_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear0_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear0_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear0_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear0_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear0_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear0_1Tooltip");
            }
        }

        /// <summary>
        /// The first 1_x stem of SweepingSpear. As elsewhere, its key literal must stay identical
        /// to the text used in the translation data, because the lookup uses that literal and not
        /// the property name.
        /// </summary>
        public static string tio_upgrade_ValkyrieSweepingSpear1_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_1Tooltip");
            }
        }

        /// <summary>
        /// Consumers reach this text only through the property name, so renaming the property
        /// breaks their compilation. Changing only the literal keeps callers compiling but fetches
        /// a different entry.
        /// </summary>
        public static string tio_upgrade_ValkyrieSweepingSpear1_2Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_2Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_2Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_2Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_2Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_2Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_3Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_3Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_3Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_3Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear1_3Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear1_3Tooltip");
            }
        }

        /// <summary>
        /// The SweepingSpear 2_x run has twelve getters, 2_0 through 2_3, with three per stem in
        /// Description, Name, Tooltip order.
        /// </summary>
        public static string tio_upgrade_ValkyrieSweepingSpear2_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_1Tooltip");
            }
        }

        /// <summary>
        /// Each property is an independent static member with no shared state. Reads from different
        /// call sites do not affect each other beyond the lookup itself.
        /// </summary>
        public static string tio_upgrade_ValkyrieSweepingSpear2_2Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_2Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_2Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_2Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_2Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_2Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_3Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_3Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_3Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_3Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear2_3Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear2_3Tooltip");
            }
        }

        /// <summary>
        /// Like the other groups, SweepingSpear stops at 3_1 for index 3, which gives six getters
        /// from here to 3_1Tooltip.
        /// </summary>
        public static string tio_upgrade_ValkyrieSweepingSpear3_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear3_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear3_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear3_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear3_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear3_0Tooltip");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear3_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear3_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear3_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear3_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieSweepingSpear3_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieSweepingSpear3_1Tooltip");
            }
        }

        /// <summary>
        /// TakeFlight comes last because "ValkyrieT" sorts after "ValkyrieS". Its 0_0 and 0_1 stems
        /// carry all three suffixes, six getters in all.
        /// </summary>
        public static string tio_upgrade_ValkyrieTakeFlight0_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieTakeFlight0_0Description");
            }
        }

        public static string tio_upgrade_ValkyrieTakeFlight0_0Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieTakeFlight0_0Name");
            }
        }

        public static string tio_upgrade_ValkyrieTakeFlight0_0Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieTakeFlight0_0Tooltip");
            }
        }

        /// <summary>
        /// 0_1 here follows the same three-suffix pattern. Its Description is looked up with the
        /// literal written on its return line, as with every getter in this class.
        /// </summary>
        public static string tio_upgrade_ValkyrieTakeFlight0_1Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieTakeFlight0_1Description");
            }
        }

        public static string tio_upgrade_ValkyrieTakeFlight0_1Name
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieTakeFlight0_1Name");
            }
        }

        public static string tio_upgrade_ValkyrieTakeFlight0_1Tooltip
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieTakeFlight0_1Tooltip");
            }
        }

        /// <summary>
        /// This 1_0 stem has only a Description getter here, and it is the last property in the
        /// body. A new TakeFlight entry belongs after it if its key sorts after
        /// "tio_upgrade_ValkyrieTakeFlight1_0Description".
        /// </summary>
        public static string tio_upgrade_ValkyrieTakeFlight1_0Description
        {
            get
            {
                return LocalizationManager.GetTranslation("tio_upgrade_ValkyrieTakeFlight1_0Description");
            }
        }
    }
}
