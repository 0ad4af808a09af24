/*
 * Exposes localized text for Icebinder upgrade entries as static string properties. Each property
 * passes a key identical to its own name to LocalizationManager.GetTranslation and returns
 * whatever that call yields. Nothing is stored, so every read does a new lookup and the text
 * follows whatever language the localization manager is set to at that moment. Every key has the
 * same shape: the tio_upgrade_ prefix, a group name, two numbers joined by an underscore, and a
 * Name, Description or Tooltip suffix. The properties are sorted by that key, and call sites refer
 * to a compiler-checked member name instead of retyping the key string.
 */
namespace I2.Loc {
    public static partial class ScriptLocalization {
        /// <summary>
        /// The string literal is the only link to the translation table, so it must match the
        /// table's key exactly, including case and underscores. Renaming the property does not
        /// rename the key, so when a key changes, edit the property name and the literal together
        /// to keep the name-equals-key rule.
        /// </summary>
        public static string tio_upgrade_IcebinderArcticArmor0_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor0_0Name");

        /// <summary>
        /// The getter is expression-bodied, so a caller that saves the returned string keeps the
        /// translation for the language that was active when it read the property. Re-read the
        /// property after a language switch to get the new text.
        /// </summary>
        public static string tio_upgrade_IcebinderArcticArmor0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor0_0Tooltip");

        /// <summary>
        /// Entries are in ordinal key order, which is why the suffixes run Description, Name,
        /// Tooltip within each number pair. For example, 0_1Description comes before 0_1Name, which
        /// comes before 0_1Tooltip, because D sorts before N and N before T.
        /// </summary>
        public static string tio_upgrade_IcebinderArcticArmor0_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor0_1Description");

        public static string tio_upgrade_IcebinderArcticArmor0_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor0_1Name");

        public static string tio_upgrade_IcebinderArcticArmor0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor0_1Tooltip");

        /// <summary>
        /// Worked key: the group IcebinderArcticArmor, first number 1, second number 0 and suffix
        /// Description join to IcebinderArcticArmor1_0Description, and the tio_upgrade_ prefix then
        /// gives the literal passed here. Code that builds such a key at run time must reproduce
        /// this exact spelling, since nothing here checks it.
        /// </summary>
        public static string tio_upgrade_IcebinderArcticArmor1_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_0Description");

        public static string tio_upgrade_IcebinderArcticArmor1_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_0Name");

        public static string tio_upgrade_IcebinderArcticArmor1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_0Tooltip");

        public static string tio_upgrade_IcebinderArcticArmor1_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_1Description");

        public static string tio_upgrade_IcebinderArcticArmor1_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_1Name");

        public static string tio_upgrade_IcebinderArcticArmor1_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_1Tooltip");

        public static string tio_upgrade_IcebinderArcticArmor1_2Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_2Description");

        public static string tio_upgrade_IcebinderArcticArmor1_2Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_2Name");

        public static string tio_upgrade_IcebinderArcticArmor1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_2Tooltip");

        public static string tio_upgrade_IcebinderArcticArmor1_3Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_3Description");

        public static string tio_upgrade_IcebinderArcticArmor1_3Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_3Name");

        public static string tio_upgrade_IcebinderArcticArmor1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor1_3Tooltip");

        /// <summary>
        /// The 2_x entries repeat the four-entry layout of the 1_x entries, 2_0 through 2_3. At
        /// three properties per entry, that makes twelve properties before the 3_x entries begin.
        /// </summary>
        public static string tio_upgrade_IcebinderArcticArmor2_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_0Description");

        public static string tio_upgrade_IcebinderArcticArmor2_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_0Name");

        public static string tio_upgrade_IcebinderArcticArmor2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_0Tooltip");

        public static string tio_upgrade_IcebinderArcticArmor2_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_1Description");

        public static string tio_upgrade_IcebinderArcticArmor2_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_1Name");

        public static string tio_upgrade_IcebinderArcticArmor2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_1Tooltip");

        public static string tio_upgrade_IcebinderArcticArmor2_2Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_2Description");

        public static string tio_upgrade_IcebinderArcticArmor2_2Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_2Name");

        public static string tio_upgrade_IcebinderArcticArmor2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_2Tooltip");

        public static string tio_upgrade_IcebinderArcticArmor2_3Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_3Description");

        public static string tio_upgrade_IcebinderArcticArmor2_3Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_3Name");

        public static string tio_upgrade_IcebinderArcticArmor2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor2_3Tooltip");

        /// <summary>
        /// The last ArcticArmor entries are 3_0 and 3_1, two entries like the 0_x set, not four
        /// like the 1_x and 2_x sets. So for this group the first number runs 0 to 3, with second
        /// numbers 0 to 1 under 0 and 3, and 0 to 3 under 1 and 2.
        /// </summary>
        public static string tio_upgrade_IcebinderArcticArmor3_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor3_0Description");

        public static string tio_upgrade_IcebinderArcticArmor3_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor3_0Name");

        public static string tio_upgrade_IcebinderArcticArmor3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor3_0Tooltip");

        public static string tio_upgrade_IcebinderArcticArmor3_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor3_1Description");

        public static string tio_upgrade_IcebinderArcticArmor3_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor3_1Name");

        public static string tio_upgrade_IcebinderArcticArmor3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderArcticArmor3_1Tooltip");

        /// <summary>
        /// ColdFeet has twelve number pairs, 0_0, 0_1, 1_0 to 1_3, 2_0 to 2_3, 3_0 and 3_1, and
        /// each pair has all three suffixes. That gives 36 properties from here up to the first
        /// FrostBurst entry.
        /// </summary>
        public static string tio_upgrade_IcebinderColdFeet0_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet0_0Description");

        public static string tio_upgrade_IcebinderColdFeet0_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet0_0Name");

        public static string tio_upgrade_IcebinderColdFeet0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet0_0Tooltip");

        public static string tio_upgrade_IcebinderColdFeet0_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet0_1Description");

        public static string tio_upgrade_IcebinderColdFeet0_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet0_1Name");

        public static string tio_upgrade_IcebinderColdFeet0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet0_1Tooltip");

        /// <summary>
        /// Each access goes through LocalizationManager, including for text that is shown
        /// continuously. A caller that displays one of these strings repeatedly can keep the
        /// returned value and read the property again only when the language changes.
        /// </summary>
        public static string tio_upgrade_IcebinderColdFeet1_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_0Description");

        public static string tio_upgrade_IcebinderColdFeet1_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_0Name");

        public static string tio_upgrade_IcebinderColdFeet1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_0Tooltip");

        public static string tio_upgrade_IcebinderColdFeet1_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_1Description");

        public static string tio_upgrade_IcebinderColdFeet1_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_1Name");

        public static string tio_upgrade_IcebinderColdFeet1_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_1Tooltip");

        public static string tio_upgrade_IcebinderColdFeet1_2Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_2Description");

        public static string tio_upgrade_IcebinderColdFeet1_2Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_2Name");

        public static string tio_upgrade_IcebinderColdFeet1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_2Tooltip");

        public static string tio_upgrade_IcebinderColdFeet1_3Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_3Description");

        public static string tio_upgrade_IcebinderColdFeet1_3Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_3Name");

        public static string tio_upgrade_IcebinderColdFeet1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet1_3Tooltip");

        /// <summary>
        /// These keys can be property names only because they use just letters, digits and
        /// underscores, which are valid in C# identifiers. A key with any other character could not
        /// be exposed this way without the property name differing from the key.
        /// </summary>
        public static string tio_upgrade_IcebinderColdFeet2_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_0Description");

        public static string tio_upgrade_IcebinderColdFeet2_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_0Name");

        public static string tio_upgrade_IcebinderColdFeet2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_0Tooltip");

        public static string tio_upgrade_IcebinderColdFeet2_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_1Description");

        public static string tio_upgrade_IcebinderColdFeet2_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_1Name");

        public static string tio_upgrade_IcebinderColdFeet2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_1Tooltip");

        public static string tio_upgrade_IcebinderColdFeet2_2Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_2Description");

        public static string tio_upgrade_IcebinderColdFeet2_2Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_2Name");

        public static string tio_upgrade_IcebinderColdFeet2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_2Tooltip");

        public static string tio_upgrade_IcebinderColdFeet2_3Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_3Description");

        public static string tio_upgrade_IcebinderColdFeet2_3Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_3Name");

        public static string tio_upgrade_IcebinderColdFeet2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet2_3Tooltip");

        /// <summary>
        /// Beyond the lookup call itself, the getters do no work. Reading them in any order, or
        /// many times, is the same as calling GetTranslation with the literal directly.
        /// </summary>
        public static string tio_upgrade_IcebinderColdFeet3_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet3_0Description");

        public static string tio_upgrade_IcebinderColdFeet3_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet3_0Name");

        public static string tio_upgrade_IcebinderColdFeet3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet3_0Tooltip");

        public static string tio_upgrade_IcebinderColdFeet3_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet3_1Description");

        public static string tio_upgrade_IcebinderColdFeet3_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet3_1Name");

        public static string tio_upgrade_IcebinderColdFeet3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderColdFeet3_1Tooltip");

        /// <summary>
        /// FrostBurst has the same twelve number pairs as ColdFeet, 0_0 through 3_1, each with
        /// Description, Name and Tooltip. That gives 36 properties from here up to the first
        /// FrozenTomb entry.
        /// </summary>
        public static string tio_upgrade_IcebinderFrostBurst0_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst0_0Description");

        public static string tio_upgrade_IcebinderFrostBurst0_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst0_0Name");

        public static string tio_upgrade_IcebinderFrostBurst0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst0_0Tooltip");

        public static string tio_upgrade_IcebinderFrostBurst0_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst0_1Description");

        public static string tio_upgrade_IcebinderFrostBurst0_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst0_1Name");

        public static string tio_upgrade_IcebinderFrostBurst0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst0_1Tooltip");

        /// <summary>
        /// Description, Name and Tooltip are separate keys, not one combined string, so each can be
        /// translated and changed on its own. A caller that shows all three for one entry reads
        /// three properties and triggers three lookups.
        /// </summary>
        public static string tio_upgrade_IcebinderFrostBurst1_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_0Description");

        public static string tio_upgrade_IcebinderFrostBurst1_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_0Name");

        public static string tio_upgrade_IcebinderFrostBurst1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_0Tooltip");

        public static string tio_upgrade_IcebinderFrostBurst1_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_1Description");

        public static string tio_upgrade_IcebinderFrostBurst1_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_1Name");

        public static string tio_upgrade_IcebinderFrostBurst1_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_1Tooltip");

        public static string tio_upgrade_IcebinderFrostBurst1_2Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_2Description");

        public static string tio_upgrade_IcebinderFrostBurst1_2Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_2Name");

        public static string tio_upgrade_IcebinderFrostBurst1_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_2Tooltip");

        public static string tio_upgrade_IcebinderFrostBurst1_3Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_3Description");

        public static string tio_upgrade_IcebinderFrostBurst1_3Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_3Name");

        public static string tio_upgrade_IcebinderFrostBurst1_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst1_3Tooltip");

        /// <summary>
        /// The numbers in these names are only part of the key text and nothing here parses them.
        /// For example, 2_0 and 20 would be two unrelated keys, not two spellings of the same
        /// entry.
        /// </summary>
        public static string tio_upgrade_IcebinderFrostBurst2_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_0Description");

        public static string tio_upgrade_IcebinderFrostBurst2_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_0Name");

        public static string tio_upgrade_IcebinderFrostBurst2_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_0Tooltip");

        public static string tio_upgrade_IcebinderFrostBurst2_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_1Description");

        public static string tio_upgrade_IcebinderFrostBurst2_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_1Name");

        public static string tio_upgrade_IcebinderFrostBurst2_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_1Tooltip");

        public static string tio_upgrade_IcebinderFrostBurst2_2Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_2Description");

        public static string tio_upgrade_IcebinderFrostBurst2_2Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_2Name");

        public static string tio_upgrade_IcebinderFrostBurst2_2Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_2Tooltip");

        public static string tio_upgrade_IcebinderFrostBurst2_3Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_3Description");

        public static string tio_upgrade_IcebinderFrostBurst2_3Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_3Name");

        public static string tio_upgrade_IcebinderFrostBurst2_3Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst2_3Tooltip");

        /// <summary>
        /// There is no indexer or string-built lookup in this class. A new entry such as
        /// FrostBurst3_2 therefore needs three new properties, each with a literal that matches its
        /// name, placed in sorted position.
        /// </summary>
        public static string tio_upgrade_IcebinderFrostBurst3_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst3_0Description");

        public static string tio_upgrade_IcebinderFrostBurst3_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst3_0Name");

        public static string tio_upgrade_IcebinderFrostBurst3_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst3_0Tooltip");

        public static string tio_upgrade_IcebinderFrostBurst3_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst3_1Description");

        public static string tio_upgrade_IcebinderFrostBurst3_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst3_1Name");

        public static string tio_upgrade_IcebinderFrostBurst3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrostBurst3_1Tooltip");

        /// <summary>
        /// FrozenTomb starts with entries 0_0 and 0_1, each with all three suffixes, followed by
        /// entry 1_0. Because FrostBurst sorts before FrozenTomb, where Fros precedes Froz since s
        /// comes before z, this group follows the FrostBurst block.
        /// </summary>
        public static string tio_upgrade_IcebinderFrozenTomb0_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrozenTomb0_0Description");

        public static string tio_upgrade_IcebinderFrozenTomb0_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrozenTomb0_0Name");

        public static string tio_upgrade_IcebinderFrozenTomb0_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrozenTomb0_0Tooltip");

        public static string tio_upgrade_IcebinderFrozenTomb0_1Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrozenTomb0_1Description");

        public static string tio_upgrade_IcebinderFrozenTomb0_1Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrozenTomb0_1Name");

        public static string tio_upgrade_IcebinderFrozenTomb0_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrozenTomb0_1Tooltip");

        /// <summary>
        /// FrozenTomb1_0 is the last entry in this class and ends the sorted run of keys. A key
        /// added after it keeps that order only if it sorts later, for example FrozenTomb1_1.
        /// Otherwise it belongs at its sorted position higher up.
        /// </summary>
        public static string tio_upgrade_IcebinderFrozenTomb1_0Description => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrozenTomb1_0Description");

        public static string tio_upgrade_IcebinderFrozenTomb1_0Name => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrozenTomb1_0Name");

        public static string tio_upgrade_IcebinderFrozenTomb1_0Tooltip => LocalizationManager.GetTranslation("tio_upgrade_IcebinderFrozenTomb1_0Tooltip");
    }
}
