/*
 * Maps each upgrade text key to a static read-only property, so code can fetch localized strings
 * by member name and not by string literal. Every getter passes a literal identical to its own
 * property name to LocalizationManager.GetTranslation, and returns that call's result unchanged.
 * No state is kept here, and no property depends on another, so they can be read in any order. The
 * class is partial and static, so these members join those declared in other parts of
 * ScriptLocalization, and a name repeated in any part fails to compile. Entries appear in ordinal
 * order of their keys.
 */
namespace I2.Loc
{
    public static partial class ScriptLocalization
    {
        /// <summary>
        /// Being expression-bodied, the getter runs GetTranslation again on every read and caches
        /// nothing in this class. A caller that stores the returned string keeps the text from the
        /// moment it read it. The literal has to match the key in the localization data exactly,
        /// including case, and the compiler does not compare it with the property name, so a change
        /// to one needs the same change to the other.
        /// </summary>
        public static string tio_upgrade_BalladeerSerenade2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade2_2Tooltip");

        /// <summary>
        /// Keys from here on come in groups of three that share a stem and end in Description, Name
        /// and Tooltip. The three sit in that order because ordinal comparison puts 'D' before 'N'
        /// before 'T'. Taking the stem tio_upgrade_BalladeerSerenade2_3 and adding each suffix
        /// gives all three keys of the group, and each key is also the property name.
        /// </summary>
        public static string tio_upgrade_BalladeerSerenade2_3Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade2_3Description");

        public static string tio_upgrade_BalladeerSerenade2_3Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade2_3Name");

        public static string tio_upgrade_BalladeerSerenade2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade2_3Tooltip");

        /// <summary>
        /// The key splits into the shared prefix tio_upgrade_, the stem BalladeerSerenade, the
        /// digit pair 3_0 and the suffix Description. Sorting compares characters one by one, so
        /// 2_3 comes before 3_0 because '2' is lower than '3'. That is why the digit pair decides
        /// where this group lands among the BalladeerSerenade entries.
        /// </summary>
        public static string tio_upgrade_BalladeerSerenade3_0Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade3_0Description");

        public static string tio_upgrade_BalladeerSerenade3_0Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade3_0Name");

        public static string tio_upgrade_BalladeerSerenade3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade3_0Tooltip");

        /// <summary>
        /// The digit pair moves from 3_0 to 3_1 here while the stem and suffix pattern stay the
        /// same. Ordinal order puts '0' before '1' in the last digit, so this group follows 3_0.
        /// </summary>
        public static string tio_upgrade_BalladeerSerenade3_1Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade3_1Description");

        public static string tio_upgrade_BalladeerSerenade3_1Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade3_1Name");

        public static string tio_upgrade_BalladeerSerenade3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSerenade3_1Tooltip");

        /// <summary>
        /// A new stem begins, BalladeerSmashingTune, and it sorts after BalladeerSerenade. Both
        /// share the prefix BalladeerS, and the next character is 'e' (0x65) in one and 'm' (0x6D)
        /// in the other, so every Serenade key comes first.
        /// </summary>
        public static string tio_upgrade_BalladeerSmashingTune0_0Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune0_0Description");

        public static string tio_upgrade_BalladeerSmashingTune0_0Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune0_0Name");

        public static string tio_upgrade_BalladeerSmashingTune0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune0_0Tooltip");

        /// <summary>
        /// Second digit pair of this stem, 0_1. It shares the first digit with 0_0 and sorts after
        /// it on the final digit.
        /// </summary>
        public static string tio_upgrade_BalladeerSmashingTune0_1Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune0_1Description");

        public static string tio_upgrade_BalladeerSmashingTune0_1Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune0_1Name");

        public static string tio_upgrade_BalladeerSmashingTune0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune0_1Tooltip");

        /// <summary>
        /// The first digit changes from 0 to 1, and under this stem the pairs 1_0 through 1_3
        /// follow, twelve properties in four groups of three. Each pair still keeps Description,
        /// Name, Tooltip order inside its own group.
        /// </summary>
        public static string tio_upgrade_BalladeerSmashingTune1_0Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_0Description");

        public static string tio_upgrade_BalladeerSmashingTune1_0Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_0Name");

        public static string tio_upgrade_BalladeerSmashingTune1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_0Tooltip");

        public static string tio_upgrade_BalladeerSmashingTune1_1Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_1Description");

        public static string tio_upgrade_BalladeerSmashingTune1_1Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_1Name");

        public static string tio_upgrade_BalladeerSmashingTune1_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_1Tooltip");

        /// <summary>
        /// Pair 1_2 sits between 1_1 and 1_3 because the final digit decides order once the first
        /// digit is equal.
        /// </summary>
        public static string tio_upgrade_BalladeerSmashingTune1_2Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_2Description");

        public static string tio_upgrade_BalladeerSmashingTune1_2Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_2Name");

        public static string tio_upgrade_BalladeerSmashingTune1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_2Tooltip");

        public static string tio_upgrade_BalladeerSmashingTune1_3Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_3Description");

        public static string tio_upgrade_BalladeerSmashingTune1_3Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_3Name");

        public static string tio_upgrade_BalladeerSmashingTune1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune1_3Tooltip");

        /// <summary>
        /// Pairs beginning with 2 start here and run 2_0 through 2_3, matching the four pairs of
        /// the 1_x run above. Any key added with first digit 2 falls somewhere inside this run in
        /// ordinal order.
        /// </summary>
        public static string tio_upgrade_BalladeerSmashingTune2_0Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_0Description");

        public static string tio_upgrade_BalladeerSmashingTune2_0Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_0Name");

        public static string tio_upgrade_BalladeerSmashingTune2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_0Tooltip");

        public static string tio_upgrade_BalladeerSmashingTune2_1Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_1Description");

        public static string tio_upgrade_BalladeerSmashingTune2_1Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_1Name");

        public static string tio_upgrade_BalladeerSmashingTune2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_1Tooltip");

        /// <summary>
        /// Pair 2_2. The key string is built the same way as the others:
        /// tio_upgrade_BalladeerSmashingTune2_2Description, and the property has the same name.
        /// </summary>
        public static string tio_upgrade_BalladeerSmashingTune2_2Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_2Description");

        public static string tio_upgrade_BalladeerSmashingTune2_2Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_2Name");

        public static string tio_upgrade_BalladeerSmashingTune2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_2Tooltip");

        public static string tio_upgrade_BalladeerSmashingTune2_3Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_3Description");

        public static string tio_upgrade_BalladeerSmashingTune2_3Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_3Name");

        public static string tio_upgrade_BalladeerSmashingTune2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune2_3Tooltip");

        /// <summary>
        /// Pairs beginning with 3 start here. Under this stem they run 3_0 and 3_1, so this stem
        /// has ten digit pairs in all: 0_0, 0_1, 1_0 to 1_3, 2_0 to 2_3, 3_0 and 3_1.
        /// </summary>
        public static string tio_upgrade_BalladeerSmashingTune3_0Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune3_0Description");

        public static string tio_upgrade_BalladeerSmashingTune3_0Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune3_0Name");

        public static string tio_upgrade_BalladeerSmashingTune3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune3_0Tooltip");

        /// <summary>
        /// Last group of the BalladeerSmashingTune stem. The next key begins with Guardian, and 'B'
        /// is lower than 'G', so all Balladeer keys come before it.
        /// </summary>
        public static string tio_upgrade_BalladeerSmashingTune3_1Description => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune3_1Description");

        public static string tio_upgrade_BalladeerSmashingTune3_1Name => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune3_1Name");

        public static string tio_upgrade_BalladeerSmashingTune3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_BalladeerSmashingTune3_1Tooltip");

        /// <summary>
        /// A new stem begins, GuardianBlindingStrike, and it has the same digit-pair pattern as
        /// BalladeerSmashingTune: 0_0, 0_1, 1_0 to 1_3, 2_0 to 2_3, 3_0 and 3_1. Each pair is again
        /// a Description, Name, Tooltip group.
        /// </summary>
        public static string tio_upgrade_GuardianBlindingStrike0_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike0_0Description");

        public static string tio_upgrade_GuardianBlindingStrike0_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike0_0Name");

        public static string tio_upgrade_GuardianBlindingStrike0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike0_0Tooltip");

        public static string tio_upgrade_GuardianBlindingStrike0_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike0_1Description");

        public static string tio_upgrade_GuardianBlindingStrike0_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike0_1Name");

        public static string tio_upgrade_GuardianBlindingStrike0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike0_1Tooltip");

        /// <summary>
        /// Start of the 1_x run for GuardianBlindingStrike, four groups from 1_0 to 1_3.
        /// </summary>
        public static string tio_upgrade_GuardianBlindingStrike1_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_0Description");

        public static string tio_upgrade_GuardianBlindingStrike1_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_0Name");

        public static string tio_upgrade_GuardianBlindingStrike1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_0Tooltip");

        public static string tio_upgrade_GuardianBlindingStrike1_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_1Description");

        public static string tio_upgrade_GuardianBlindingStrike1_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_1Name");

        public static string tio_upgrade_GuardianBlindingStrike1_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_1Tooltip");

        /// <summary>
        /// Pair 1_2. Each read calls GetTranslation again, so reading the same property twice does
        /// two lookups.
        /// </summary>
        public static string tio_upgrade_GuardianBlindingStrike1_2Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_2Description");

        public static string tio_upgrade_GuardianBlindingStrike1_2Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_2Name");

        public static string tio_upgrade_GuardianBlindingStrike1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_2Tooltip");

        public static string tio_upgrade_GuardianBlindingStrike1_3Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_3Description");

        public static string tio_upgrade_GuardianBlindingStrike1_3Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_3Name");

        public static string tio_upgrade_GuardianBlindingStrike1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike1_3Tooltip");

        /// <summary>
        /// Start of the 2_x run for this stem, pairs 2_0 to 2_3.
        /// </summary>
        public static string tio_upgrade_GuardianBlindingStrike2_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_0Description");

        public static string tio_upgrade_GuardianBlindingStrike2_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_0Name");

        public static string tio_upgrade_GuardianBlindingStrike2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_0Tooltip");

        public static string tio_upgrade_GuardianBlindingStrike2_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_1Description");

        public static string tio_upgrade_GuardianBlindingStrike2_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_1Name");

        public static string tio_upgrade_GuardianBlindingStrike2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_1Tooltip");

        /// <summary>
        /// Pair 2_2, ordered after 2_1 and before 2_3 on the final digit.
        /// </summary>
        public static string tio_upgrade_GuardianBlindingStrike2_2Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_2Description");

        public static string tio_upgrade_GuardianBlindingStrike2_2Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_2Name");

        public static string tio_upgrade_GuardianBlindingStrike2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_2Tooltip");

        public static string tio_upgrade_GuardianBlindingStrike2_3Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_3Description");

        public static string tio_upgrade_GuardianBlindingStrike2_3Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_3Name");

        public static string tio_upgrade_GuardianBlindingStrike2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike2_3Tooltip");

        /// <summary>
        /// Start of the 3_x run for GuardianBlindingStrike, pairs 3_0 and 3_1.
        /// </summary>
        public static string tio_upgrade_GuardianBlindingStrike3_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike3_0Description");

        public static string tio_upgrade_GuardianBlindingStrike3_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike3_0Name");

        public static string tio_upgrade_GuardianBlindingStrike3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike3_0Tooltip");

        /// <summary>
        /// Last group of the GuardianBlindingStrike stem. The next stem, GuardianCleansingLight,
        /// follows because after the shared prefix Guardian, 'B' is lower than 'C'.
        /// </summary>
        public static string tio_upgrade_GuardianBlindingStrike3_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike3_1Description");

        public static string tio_upgrade_GuardianBlindingStrike3_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike3_1Name");

        public static string tio_upgrade_GuardianBlindingStrike3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianBlindingStrike3_1Tooltip");

        /// <summary>
        /// A new stem begins, GuardianCleansingLight. Its first groups, 0_0 and 0_1, follow the
        /// same three-suffix layout and ordinal placement as the stems above.
        /// </summary>
        public static string tio_upgrade_GuardianCleansingLight0_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight0_0Description");

        public static string tio_upgrade_GuardianCleansingLight0_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight0_0Name");

        public static string tio_upgrade_GuardianCleansingLight0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight0_0Tooltip");

        public static string tio_upgrade_GuardianCleansingLight0_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight0_1Description");

        public static string tio_upgrade_GuardianCleansingLight0_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight0_1Name");

        public static string tio_upgrade_GuardianCleansingLight0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight0_1Tooltip");

        /// <summary>
        /// Start of the 1_x run for GuardianCleansingLight, pairs 1_0 to 1_3.
        /// </summary>
        public static string tio_upgrade_GuardianCleansingLight1_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_0Description");

        public static string tio_upgrade_GuardianCleansingLight1_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_0Name");

        public static string tio_upgrade_GuardianCleansingLight1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_0Tooltip");

        public static string tio_upgrade_GuardianCleansingLight1_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_1Description");

        public static string tio_upgrade_GuardianCleansingLight1_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_1Name");

        public static string tio_upgrade_GuardianCleansingLight1_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_1Tooltip");

        /// <summary>
        /// Pair 1_2. As in every entry, the literal repeats the property name character for
        /// character.
        /// </summary>
        public static string tio_upgrade_GuardianCleansingLight1_2Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_2Description");

        public static string tio_upgrade_GuardianCleansingLight1_2Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_2Name");

        public static string tio_upgrade_GuardianCleansingLight1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_2Tooltip");

        public static string tio_upgrade_GuardianCleansingLight1_3Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_3Description");

        public static string tio_upgrade_GuardianCleansingLight1_3Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_3Name");

        public static string tio_upgrade_GuardianCleansingLight1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight1_3Tooltip");

        /// <summary>
        /// Start of the 2_x run for this stem, pairs 2_0 to 2_3.
        /// </summary>
        public static string tio_upgrade_GuardianCleansingLight2_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_0Description");

        public static string tio_upgrade_GuardianCleansingLight2_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_0Name");

        public static string tio_upgrade_GuardianCleansingLight2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_0Tooltip");

        public static string tio_upgrade_GuardianCleansingLight2_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_1Description");

        public static string tio_upgrade_GuardianCleansingLight2_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_1Name");

        public static string tio_upgrade_GuardianCleansingLight2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_1Tooltip");

        /// <summary>
        /// Pair 2_2 of GuardianCleansingLight.
        /// </summary>
        public static string tio_upgrade_GuardianCleansingLight2_2Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_2Description");

        public static string tio_upgrade_GuardianCleansingLight2_2Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_2Name");

        public static string tio_upgrade_GuardianCleansingLight2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_2Tooltip");

        public static string tio_upgrade_GuardianCleansingLight2_3Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_3Description");

        public static string tio_upgrade_GuardianCleansingLight2_3Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_3Name");

        public static string tio_upgrade_GuardianCleansingLight2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight2_3Tooltip");

        /// <summary>
        /// Start of the 3_x run for GuardianCleansingLight. The 3_0 group holds Description, Name
        /// and Tooltip in the usual order.
        /// </summary>
        public static string tio_upgrade_GuardianCleansingLight3_0Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight3_0Description");

        public static string tio_upgrade_GuardianCleansingLight3_0Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight3_0Name");

        public static string tio_upgrade_GuardianCleansingLight3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight3_0Tooltip");

        /// <summary>
        /// Pair 3_1. Its Description precedes its Name, keeping the ordinal order of suffixes
        /// within the group.
        /// </summary>
        public static string tio_upgrade_GuardianCleansingLight3_1Description => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight3_1Description");

        /// <summary>
        /// Last property in this part of the class. Its key,
        /// tio_upgrade_GuardianCleansingLight3_1Name, sorts after every other key here, so a new
        /// key from a later stem or digit pair would come below it to keep the order.
        /// </summary>
        public static string tio_upgrade_GuardianCleansingLight3_1Name => LocalizationManager.GetTranslation("tio_upgrade_GuardianCleansingLight3_1Name");
    }
}
