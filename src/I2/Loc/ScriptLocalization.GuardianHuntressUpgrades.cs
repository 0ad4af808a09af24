/*
 * Gives C# code typed, read-only access to the translated Name, Description and Tooltip text for a
 * set of upgrade entries in four groups: GuardianSafeguard, HuntressHone, HuntressOverwatch and
 * HuntressRapidFire. Each static property is expression-bodied. Every read passes a fixed key
 * string to LocalizationManager.GetTranslation and returns whatever that call gives back. Nothing
 * is stored between reads, so callers never share state through these properties, and there is no
 * order in which they must be called. Because the partial declaration merges these members into
 * ScriptLocalization, callers reach them all through that one class name.
 */
using UnityEngine;

namespace I2.Loc
{
    public static partial class ScriptLocalization
    {
        /// <summary>
        /// The key is a string literal that repeats the property name by hand; it is not derived
        /// from it. Renaming the property leaves the looked-up key unchanged. Editing the literal
        /// alone changes which translation entry is read while callers keep compiling, so the two
        /// must be edited together.
        /// </summary>
        public static string tio_upgrade_GuardianSafeguard1_2Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard1_2Description");
        /// <summary>
        /// Each upgrade index gets three sibling properties, ending in Description, Name and
        /// Tooltip. They sit in that order because the whole list is sorted by ordinal name order,
        /// so 1_2 comes before 1_3 and Guardian before Huntress.
        /// </summary>
        public static string tio_upgrade_GuardianSafeguard1_2Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard1_2Name");
        /// <summary>
        /// This getter runs the lookup on every access. If a caller stores the returned string in a
        /// field, it keeps the text of whatever language was active when it read it; reading the
        /// property again after a language switch gets a fresh lookup.
        /// </summary>
        public static string tio_upgrade_GuardianSafeguard1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard1_2Tooltip");
        /// <summary>
        /// The suffix has the form group, first number, underscore, second number. Here that is
        /// first number 1, second number 3; the second number counts up within the first.
        /// </summary>
        public static string tio_upgrade_GuardianSafeguard1_3Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard1_3Description");
        public static string tio_upgrade_GuardianSafeguard1_3Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard1_3Name");
        public static string tio_upgrade_GuardianSafeguard1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard1_3Tooltip");
        /// <summary>
        /// The first number steps from 1 to 2 here and the second number restarts at 0. In sorted
        /// order, 1_3 is followed directly by 2_0.
        /// </summary>
        public static string tio_upgrade_GuardianSafeguard2_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_0Description");
        public static string tio_upgrade_GuardianSafeguard2_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_0Name");
        public static string tio_upgrade_GuardianSafeguard2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_0Tooltip");
        /// <summary>
        /// GuardianSafeguard 2_x runs through second numbers 0 to 3, giving four indices and twelve
        /// properties in this block.
        /// </summary>
        public static string tio_upgrade_GuardianSafeguard2_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_1Description");
        public static string tio_upgrade_GuardianSafeguard2_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_1Name");
        public static string tio_upgrade_GuardianSafeguard2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_1Tooltip");
        public static string tio_upgrade_GuardianSafeguard2_2Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_2Description");
        public static string tio_upgrade_GuardianSafeguard2_2Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_2Name");
        public static string tio_upgrade_GuardianSafeguard2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_2Tooltip");
        /// <summary>
        /// 2_3 is the last second number for first number 2 in this group; the next entry moves on
        /// to 3_0.
        /// </summary>
        public static string tio_upgrade_GuardianSafeguard2_3Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_3Description");
        public static string tio_upgrade_GuardianSafeguard2_3Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_3Name");
        public static string tio_upgrade_GuardianSafeguard2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard2_3Tooltip");
        /// <summary>
        /// For first number 3, only second numbers 0 and 1 are present in GuardianSafeguard, so
        /// this group ends at 3_1.
        /// </summary>
        public static string tio_upgrade_GuardianSafeguard3_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard3_0Description");
        public static string tio_upgrade_GuardianSafeguard3_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard3_0Name");
        public static string tio_upgrade_GuardianSafeguard3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard3_0Tooltip");
        public static string tio_upgrade_GuardianSafeguard3_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard3_1Description");
        public static string tio_upgrade_GuardianSafeguard3_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard3_1Name");
        /// <summary>
        /// GuardianSafeguard3_1Tooltip is the last Guardian key, and the Huntress keys follow by
        /// name order. Any new Guardian entry belongs above this point to keep the list sorted.
        /// </summary>
        public static string tio_upgrade_GuardianSafeguard3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianSafeguard3_1Tooltip");
        /// <summary>
        /// HuntressHone starts at 0_0. Across first numbers 0 to 3 its second numbers come in runs
        /// of 2, 4, 4 and 2. That makes 12 indices, and 12 times 3 gives 36 properties, running
        /// down to the 3_1 Tooltip.
        /// </summary>
        public static string tio_upgrade_HuntressHone0_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone0_0Description");
        public static string tio_upgrade_HuntressHone0_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone0_0Name");
        public static string tio_upgrade_HuntressHone0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone0_0Tooltip");
        /// <summary>
        /// 0_1 closes first number 0 for HuntressHone. Only second numbers 0 and 1 exist there, the
        /// same shape as first number 3 further down.
        /// </summary>
        public static string tio_upgrade_HuntressHone0_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone0_1Description");
        public static string tio_upgrade_HuntressHone0_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone0_1Name");
        public static string tio_upgrade_HuntressHone0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone0_1Tooltip");
        /// <summary>
        /// First number 1 opens a run of four indices, 1_0 to 1_3, each again with Description,
        /// Name and Tooltip keys.
        /// </summary>
        public static string tio_upgrade_HuntressHone1_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_0Description");
        public static string tio_upgrade_HuntressHone1_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_0Name");
        public static string tio_upgrade_HuntressHone1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_0Tooltip");
        public static string tio_upgrade_HuntressHone1_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_1Description");
        public static string tio_upgrade_HuntressHone1_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_1Name");
        public static string tio_upgrade_HuntressHone1_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_1Tooltip");
        /// <summary>
        /// Because the lookup is by exact string, a key that differs here only by case or digits
        /// would read a different entry. Matching the property name is the only link between caller
        /// and key.
        /// </summary>
        public static string tio_upgrade_HuntressHone1_2Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_2Description");
        public static string tio_upgrade_HuntressHone1_2Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_2Name");
        public static string tio_upgrade_HuntressHone1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_2Tooltip");
        public static string tio_upgrade_HuntressHone1_3Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_3Description");
        public static string tio_upgrade_HuntressHone1_3Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_3Name");
        public static string tio_upgrade_HuntressHone1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone1_3Tooltip");
        /// <summary>
        /// First number 2 repeats the four-index run, 2_0 to 2_3. Its layout is the same as first
        /// number 1.
        /// </summary>
        public static string tio_upgrade_HuntressHone2_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_0Description");
        public static string tio_upgrade_HuntressHone2_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_0Name");
        public static string tio_upgrade_HuntressHone2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_0Tooltip");
        public static string tio_upgrade_HuntressHone2_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_1Description");
        public static string tio_upgrade_HuntressHone2_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_1Name");
        public static string tio_upgrade_HuntressHone2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_1Tooltip");
        public static string tio_upgrade_HuntressHone2_2Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_2Description");
        public static string tio_upgrade_HuntressHone2_2Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_2Name");
        public static string tio_upgrade_HuntressHone2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_2Tooltip");
        /// <summary>
        /// 2_3 ends the longest runs in the HuntressHone group; after it the second number restarts
        /// at 0 for first number 3.
        /// </summary>
        public static string tio_upgrade_HuntressHone2_3Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_3Description");
        public static string tio_upgrade_HuntressHone2_3Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_3Name");
        public static string tio_upgrade_HuntressHone2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone2_3Tooltip");
        /// <summary>
        /// First number 3 has only 3_0 and 3_1 here, closing HuntressHone with its 36th property at
        /// the 3_1 Tooltip below.
        /// </summary>
        public static string tio_upgrade_HuntressHone3_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone3_0Description");
        public static string tio_upgrade_HuntressHone3_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone3_0Name");
        public static string tio_upgrade_HuntressHone3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone3_0Tooltip");
        public static string tio_upgrade_HuntressHone3_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone3_1Description");
        public static string tio_upgrade_HuntressHone3_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone3_1Name");
        /// <summary>
        /// HuntressHone3_1Tooltip is the last Hone key. By ordinal order Overwatch follows Hone,
        /// because 'O' sorts after 'H'.
        /// </summary>
        public static string tio_upgrade_HuntressHone3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressHone3_1Tooltip");
        /// <summary>
        /// HuntressOverwatch has the same shape as HuntressHone: runs of 2, 4, 4 and 2 second
        /// numbers for first numbers 0 to 3, giving 12 indices and 36 properties.
        /// </summary>
        public static string tio_upgrade_HuntressOverwatch0_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch0_0Description");
        public static string tio_upgrade_HuntressOverwatch0_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch0_0Name");
        public static string tio_upgrade_HuntressOverwatch0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch0_0Tooltip");
        public static string tio_upgrade_HuntressOverwatch0_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch0_1Description");
        public static string tio_upgrade_HuntressOverwatch0_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch0_1Name");
        public static string tio_upgrade_HuntressOverwatch0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch0_1Tooltip");
        /// <summary>
        /// Overwatch first number 1 covers 1_0 to 1_3. Like every other entry, each of its three
        /// getters makes its own separate lookup call.
        /// </summary>
        public static string tio_upgrade_HuntressOverwatch1_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_0Description");
        public static string tio_upgrade_HuntressOverwatch1_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_0Name");
        public static string tio_upgrade_HuntressOverwatch1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_0Tooltip");
        public static string tio_upgrade_HuntressOverwatch1_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_1Description");
        public static string tio_upgrade_HuntressOverwatch1_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_1Name");
        public static string tio_upgrade_HuntressOverwatch1_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_1Tooltip");
        public static string tio_upgrade_HuntressOverwatch1_2Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_2Description");
        public static string tio_upgrade_HuntressOverwatch1_2Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_2Name");
        public static string tio_upgrade_HuntressOverwatch1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_2Tooltip");
        public static string tio_upgrade_HuntressOverwatch1_3Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_3Description");
        public static string tio_upgrade_HuntressOverwatch1_3Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_3Name");
        public static string tio_upgrade_HuntressOverwatch1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch1_3Tooltip");
        /// <summary>
        /// Overwatch first number 2 again covers 2_0 to 2_3. Adding an index means adding all three
        /// suffixed properties, each with its own matching literal.
        /// </summary>
        public static string tio_upgrade_HuntressOverwatch2_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_0Description");
        public static string tio_upgrade_HuntressOverwatch2_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_0Name");
        public static string tio_upgrade_HuntressOverwatch2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_0Tooltip");
        public static string tio_upgrade_HuntressOverwatch2_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_1Description");
        public static string tio_upgrade_HuntressOverwatch2_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_1Name");
        public static string tio_upgrade_HuntressOverwatch2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_1Tooltip");
        public static string tio_upgrade_HuntressOverwatch2_2Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_2Description");
        public static string tio_upgrade_HuntressOverwatch2_2Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_2Name");
        public static string tio_upgrade_HuntressOverwatch2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_2Tooltip");
        public static string tio_upgrade_HuntressOverwatch2_3Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_3Description");
        public static string tio_upgrade_HuntressOverwatch2_3Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_3Name");
        public static string tio_upgrade_HuntressOverwatch2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch2_3Tooltip");
        /// <summary>
        /// Overwatch first number 3 has two indices, 3_0 and 3_1, which ends this group.
        /// </summary>
        public static string tio_upgrade_HuntressOverwatch3_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch3_0Description");
        public static string tio_upgrade_HuntressOverwatch3_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch3_0Name");
        public static string tio_upgrade_HuntressOverwatch3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch3_0Tooltip");
        public static string tio_upgrade_HuntressOverwatch3_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch3_1Description");
        public static string tio_upgrade_HuntressOverwatch3_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch3_1Name");
        /// <summary>
        /// HuntressOverwatch3_1Tooltip is followed by the RapidFire keys, since 'R' sorts after 'O'
        /// in ordinal order.
        /// </summary>
        public static string tio_upgrade_HuntressOverwatch3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressOverwatch3_1Tooltip");
        /// <summary>
        /// HuntressRapidFire starts at 0_0 and has two indices for first number 0 and four for
        /// first number 1, following the same naming pattern as the Huntress groups above.
        /// </summary>
        public static string tio_upgrade_HuntressRapidFire0_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire0_0Description");
        public static string tio_upgrade_HuntressRapidFire0_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire0_0Name");
        public static string tio_upgrade_HuntressRapidFire0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire0_0Tooltip");
        public static string tio_upgrade_HuntressRapidFire0_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire0_1Description");
        public static string tio_upgrade_HuntressRapidFire0_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire0_1Name");
        public static string tio_upgrade_HuntressRapidFire0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire0_1Tooltip");
        /// <summary>
        /// RapidFire first number 1 spans 1_0 to 1_3. Its twelve properties follow the Description,
        /// Name, Tooltip order within each index.
        /// </summary>
        public static string tio_upgrade_HuntressRapidFire1_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_0Description");
        public static string tio_upgrade_HuntressRapidFire1_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_0Name");
        public static string tio_upgrade_HuntressRapidFire1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_0Tooltip");
        public static string tio_upgrade_HuntressRapidFire1_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_1Description");
        public static string tio_upgrade_HuntressRapidFire1_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_1Name");
        public static string tio_upgrade_HuntressRapidFire1_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_1Tooltip");
        public static string tio_upgrade_HuntressRapidFire1_2Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_2Description");
        public static string tio_upgrade_HuntressRapidFire1_2Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_2Name");
        public static string tio_upgrade_HuntressRapidFire1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_2Tooltip");
        public static string tio_upgrade_HuntressRapidFire1_3Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_3Description");
        public static string tio_upgrade_HuntressRapidFire1_3Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_3Name");
        public static string tio_upgrade_HuntressRapidFire1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire1_3Tooltip");
        /// <summary>
        /// For first number 2, RapidFire entries appear here for second numbers 0, 1 and 2.
        /// </summary>
        public static string tio_upgrade_HuntressRapidFire2_0Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire2_0Description");
        public static string tio_upgrade_HuntressRapidFire2_0Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire2_0Name");
        public static string tio_upgrade_HuntressRapidFire2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire2_0Tooltip");
        public static string tio_upgrade_HuntressRapidFire2_1Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire2_1Description");
        public static string tio_upgrade_HuntressRapidFire2_1Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire2_1Name");
        public static string tio_upgrade_HuntressRapidFire2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire2_1Tooltip");
        /// <summary>
        /// Reading this property gives the Description text for RapidFire 2_2. Like each getter
        /// here, it calls GetTranslation afresh on every read.
        /// </summary>
        public static string tio_upgrade_HuntressRapidFire2_2Description => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire2_2Description");
        /// <summary>
        /// RapidFire2_2Name is the last member in the class body. Its key literal matches its
        /// property name exactly, as every key in this list does.
        /// </summary>
        public static string tio_upgrade_HuntressRapidFire2_2Name => LocalizationManager.GetTranslation("tio_upgrade_HuntressRapidFire2_2Name");
    }
}
