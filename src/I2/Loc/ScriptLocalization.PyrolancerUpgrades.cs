/*
 * Exposes translated text for upgrade entries as static string properties. Each property passes a
 * fixed term key to LocalizationManager.GetTranslation and returns whatever that lookup gives at
 * the moment it is read. No state is held here: every property is expression-bodied, so nothing is
 * cached and each access performs a fresh lookup. The keys follow one scheme: a prefix, an upgrade
 * name, two numbers joined by an underscore, and a suffix of Description, Name or Tooltip. Each
 * property is named exactly like its key, and callers need no setup or call order within this
 * class.
 */
namespace I2.Loc
{
    public static partial class ScriptLocalization
    {
        /// <summary>
        /// The only term here for this upgrade name is the 3_1 Tooltip. The lookup uses the string
        /// literal, not the property name, so a typo in the literal still compiles and simply asks
        /// for a different term.
        /// </summary>
        public static string tio_upgrade_PyrolancerBlazingLance3_1Tooltip => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerBlazingLance3_1Tooltip");
        /// <summary>
        /// From here the properties come in triplets, Description then Name then Tooltip, one
        /// triplet for each number pair. For Crossfire the pairs are 0_0 and 0_1, then 1_0 through
        /// 1_3, 2_0 through 2_3, and finally 3_0 and 3_1. That gives 12 pairs and 36 properties.
        /// </summary>
        public static string tio_upgrade_PyrolancerCrossfire0_0Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire0_0Description");
        /// <summary>
        /// Because the property is expression-bodied, a caller that stores the returned string
        /// keeps that text. Reading the property again is the way to get the current result of the
        /// lookup. Each read is one call, so code that reads it every frame repeats the lookup
        /// every frame.
        /// </summary>
        public static string tio_upgrade_PyrolancerCrossfire0_0Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire0_0Name");
        /// <summary>
        /// Tooltip closes the 0_0 triplet. The three suffixes sort alphabetically, which is why
        /// Description comes before Name and Name before Tooltip in every group. The order of
        /// members has no effect at runtime, so a new entry compiles and works wherever it is
        /// placed.
        /// </summary>
        public static string tio_upgrade_PyrolancerCrossfire0_0Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire0_0Tooltip");
        /// <summary>
        /// This is the second pair under first number 0. The second number restarts at 0 for every
        /// first number, so 0_1 is followed by 1_0 rather than 0_2.
        /// </summary>
        public static string tio_upgrade_PyrolancerCrossfire0_1Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire0_1Description");
        /// <summary>
        /// The Name and Description of one pair are separate terms with separate lookups. Changing
        /// one key leaves the other two properties of the pair untouched.
        /// </summary>
        public static string tio_upgrade_PyrolancerCrossfire0_1Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire0_1Name");
        public static string tio_upgrade_PyrolancerCrossfire0_1Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire0_1Tooltip");
        /// <summary>
        /// First number 1 carries four pairs, 1_0 through 1_3, twice as many as first number 0.
        /// Adding a 1_4 entry means adding all three suffixed properties, with literals that match
        /// the stored terms exactly.
        /// </summary>
        public static string tio_upgrade_PyrolancerCrossfire1_0Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_0Description");
        public static string tio_upgrade_PyrolancerCrossfire1_0Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_0Name");
        public static string tio_upgrade_PyrolancerCrossfire1_0Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_0Tooltip");
        public static string tio_upgrade_PyrolancerCrossfire1_1Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_1Description");
        public static string tio_upgrade_PyrolancerCrossfire1_1Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_1Name");
        public static string tio_upgrade_PyrolancerCrossfire1_1Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_1Tooltip");
        /// <summary>
        /// Keys are compared as whole strings, so 1_2 and 1_3 are distinct terms even though their
        /// properties differ by one character. When copying a declaration to make a new entry, both
        /// the property name and the literal must be changed. If only the name is changed, two
        /// properties look up the same term and return the same text. If only the literal is
        /// changed, the duplicate name fails to compile.
        /// </summary>
        public static string tio_upgrade_PyrolancerCrossfire1_2Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_2Description");
        public static string tio_upgrade_PyrolancerCrossfire1_2Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_2Name");
        public static string tio_upgrade_PyrolancerCrossfire1_2Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_2Tooltip");
        public static string tio_upgrade_PyrolancerCrossfire1_3Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_3Description");
        public static string tio_upgrade_PyrolancerCrossfire1_3Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_3Name");
        public static string tio_upgrade_PyrolancerCrossfire1_3Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire1_3Tooltip");
        /// <summary>
        /// First number 2 repeats the shape of 1, with four pairs 2_0 to 2_3. Crossfire's pair
        /// counts therefore run 2, 4, 4, 2 across first numbers 0 to 3.
        /// </summary>
        public static string tio_upgrade_PyrolancerCrossfire2_0Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_0Description");
        public static string tio_upgrade_PyrolancerCrossfire2_0Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_0Name");
        public static string tio_upgrade_PyrolancerCrossfire2_0Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_0Tooltip");
        public static string tio_upgrade_PyrolancerCrossfire2_1Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_1Description");
        public static string tio_upgrade_PyrolancerCrossfire2_1Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_1Name");
        public static string tio_upgrade_PyrolancerCrossfire2_1Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_1Tooltip");
        public static string tio_upgrade_PyrolancerCrossfire2_2Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_2Description");
        public static string tio_upgrade_PyrolancerCrossfire2_2Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_2Name");
        public static string tio_upgrade_PyrolancerCrossfire2_2Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_2Tooltip");
        public static string tio_upgrade_PyrolancerCrossfire2_3Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_3Description");
        public static string tio_upgrade_PyrolancerCrossfire2_3Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_3Name");
        public static string tio_upgrade_PyrolancerCrossfire2_3Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire2_3Tooltip");
        /// <summary>
        /// The last Crossfire group has only 3_0 and 3_1. The 3_1 triplet ends at its Tooltip,
        /// after which the sort by key moves on to InfernalPillar.
        /// </summary>
        public static string tio_upgrade_PyrolancerCrossfire3_0Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire3_0Description");
        public static string tio_upgrade_PyrolancerCrossfire3_0Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire3_0Name");
        public static string tio_upgrade_PyrolancerCrossfire3_0Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire3_0Tooltip");
        public static string tio_upgrade_PyrolancerCrossfire3_1Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire3_1Description");
        public static string tio_upgrade_PyrolancerCrossfire3_1Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire3_1Name");
        public static string tio_upgrade_PyrolancerCrossfire3_1Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerCrossfire3_1Tooltip");
        /// <summary>
        /// InfernalPillar follows the same grid as Crossfire: pairs 0_0, 0_1, 1_0 to 1_3, 2_0 to
        /// 2_3, 3_0 and 3_1, for 36 properties in total.
        /// </summary>
        public static string tio_upgrade_PyrolancerInfernalPillar0_0Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar0_0Description");
        public static string tio_upgrade_PyrolancerInfernalPillar0_0Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar0_0Name");
        public static string tio_upgrade_PyrolancerInfernalPillar0_0Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar0_0Tooltip");
        public static string tio_upgrade_PyrolancerInfernalPillar0_1Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar0_1Description");
        public static string tio_upgrade_PyrolancerInfernalPillar0_1Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar0_1Name");
        public static string tio_upgrade_PyrolancerInfernalPillar0_1Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar0_1Tooltip");
        /// <summary>
        /// Since the class is static partial, its parts may sit in several files yet form one type.
        /// Every property name, such as this one, must therefore be unique across all of them, or
        /// the build fails with a duplicate member.
        /// </summary>
        public static string tio_upgrade_PyrolancerInfernalPillar1_0Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_0Description");
        public static string tio_upgrade_PyrolancerInfernalPillar1_0Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_0Name");
        public static string tio_upgrade_PyrolancerInfernalPillar1_0Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_0Tooltip");
        public static string tio_upgrade_PyrolancerInfernalPillar1_1Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_1Description");
        public static string tio_upgrade_PyrolancerInfernalPillar1_1Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_1Name");
        public static string tio_upgrade_PyrolancerInfernalPillar1_1Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_1Tooltip");
        /// <summary>
        /// As with every entry, the property's value is the lookup's return value passed straight
        /// through, with no trimming, formatting or fallback applied in this class.
        /// </summary>
        public static string tio_upgrade_PyrolancerInfernalPillar1_2Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_2Description");
        public static string tio_upgrade_PyrolancerInfernalPillar1_2Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_2Name");
        public static string tio_upgrade_PyrolancerInfernalPillar1_2Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_2Tooltip");
        public static string tio_upgrade_PyrolancerInfernalPillar1_3Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_3Description");
        public static string tio_upgrade_PyrolancerInfernalPillar1_3Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_3Name");
        public static string tio_upgrade_PyrolancerInfernalPillar1_3Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar1_3Tooltip");
        /// <summary>
        /// Group 2 for InfernalPillar. Each of its four pairs again supplies Description, Name and
        /// Tooltip, so the group spans 12 properties, 2_0Description through 2_3Tooltip.
        /// </summary>
        public static string tio_upgrade_PyrolancerInfernalPillar2_0Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_0Description");
        public static string tio_upgrade_PyrolancerInfernalPillar2_0Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_0Name");
        public static string tio_upgrade_PyrolancerInfernalPillar2_0Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_0Tooltip");
        public static string tio_upgrade_PyrolancerInfernalPillar2_1Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_1Description");
        public static string tio_upgrade_PyrolancerInfernalPillar2_1Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_1Name");
        public static string tio_upgrade_PyrolancerInfernalPillar2_1Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_1Tooltip");
        /// <summary>
        /// A caller that needs the full text of pair 2_2 reads three properties, which makes three
        /// independent GetTranslation calls with three different keys.
        /// </summary>
        public static string tio_upgrade_PyrolancerInfernalPillar2_2Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_2Description");
        public static string tio_upgrade_PyrolancerInfernalPillar2_2Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_2Name");
        public static string tio_upgrade_PyrolancerInfernalPillar2_2Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_2Tooltip");
        public static string tio_upgrade_PyrolancerInfernalPillar2_3Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_3Description");
        public static string tio_upgrade_PyrolancerInfernalPillar2_3Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_3Name");
        public static string tio_upgrade_PyrolancerInfernalPillar2_3Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar2_3Tooltip");
        /// <summary>
        /// The wider gap before =&gt; here and on the 3_1 Description has no effect. Only the
        /// literal inside the call decides which term is fetched.
        /// </summary>
        public static string tio_upgrade_PyrolancerInfernalPillar3_0Description   => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar3_0Description");
        public static string tio_upgrade_PyrolancerInfernalPillar3_0Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar3_0Name");
        public static string tio_upgrade_PyrolancerInfernalPillar3_0Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar3_0Tooltip");
        public static string tio_upgrade_PyrolancerInfernalPillar3_1Description   => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar3_1Description");
        public static string tio_upgrade_PyrolancerInfernalPillar3_1Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar3_1Name");
        public static string tio_upgrade_PyrolancerInfernalPillar3_1Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerInfernalPillar3_1Tooltip");
        /// <summary>
        /// Pyromania repeats the grid once more, with 12 number pairs and 36 properties. Together
        /// with Crossfire and InfernalPillar, that makes 108 properties built on the same pattern
        /// of twelve pairs with three suffixes each.
        /// </summary>
        public static string tio_upgrade_PyrolancerPyromania0_0Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania0_0Description");
        public static string tio_upgrade_PyrolancerPyromania0_0Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania0_0Name");
        public static string tio_upgrade_PyrolancerPyromania0_0Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania0_0Tooltip");
        public static string tio_upgrade_PyrolancerPyromania0_1Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania0_1Description");
        public static string tio_upgrade_PyrolancerPyromania0_1Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania0_1Name");
        public static string tio_upgrade_PyrolancerPyromania0_1Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania0_1Tooltip");
        /// <summary>
        /// A worked example of the key scheme: the prefix tio_upgrade_, the name
        /// PyrolancerPyromania, the pair 1_0 and the suffix Description are concatenated with no
        /// separator between the name and the pair.
        /// </summary>
        public static string tio_upgrade_PyrolancerPyromania1_0Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_0Description");
        public static string tio_upgrade_PyrolancerPyromania1_0Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_0Name");
        public static string tio_upgrade_PyrolancerPyromania1_0Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_0Tooltip");
        public static string tio_upgrade_PyrolancerPyromania1_1Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_1Description");
        public static string tio_upgrade_PyrolancerPyromania1_1Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_1Name");
        public static string tio_upgrade_PyrolancerPyromania1_1Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_1Tooltip");
        /// <summary>
        /// Because each key is written out in full rather than built from parts, renaming the
        /// upgrade or renumbering a pair means editing every affected literal. Editing a single one
        /// leaves that triplet mixed.
        /// </summary>
        public static string tio_upgrade_PyrolancerPyromania1_2Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_2Description");
        public static string tio_upgrade_PyrolancerPyromania1_2Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_2Name");
        public static string tio_upgrade_PyrolancerPyromania1_2Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_2Tooltip");
        public static string tio_upgrade_PyrolancerPyromania1_3Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_3Description");
        public static string tio_upgrade_PyrolancerPyromania1_3Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_3Name");
        public static string tio_upgrade_PyrolancerPyromania1_3Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania1_3Tooltip");
        /// <summary>
        /// Within first number 2, the suffix order again puts Description first. As elsewhere, none
        /// of these properties depends on another, so reading them in any order gives the same
        /// results.
        /// </summary>
        public static string tio_upgrade_PyrolancerPyromania2_0Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_0Description");
        public static string tio_upgrade_PyrolancerPyromania2_0Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_0Name");
        public static string tio_upgrade_PyrolancerPyromania2_0Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_0Tooltip");
        public static string tio_upgrade_PyrolancerPyromania2_1Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_1Description");
        public static string tio_upgrade_PyrolancerPyromania2_1Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_1Name");
        public static string tio_upgrade_PyrolancerPyromania2_1Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_1Tooltip");
        /// <summary>
        /// The 2_2 triplet is one of four under first number 2. Its keys differ from the 2_1 and
        /// 2_3 keys only in the second number.
        /// </summary>
        public static string tio_upgrade_PyrolancerPyromania2_2Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_2Description");
        public static string tio_upgrade_PyrolancerPyromania2_2Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_2Name");
        public static string tio_upgrade_PyrolancerPyromania2_2Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_2Tooltip");
        public static string tio_upgrade_PyrolancerPyromania2_3Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_3Description");
        public static string tio_upgrade_PyrolancerPyromania2_3Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_3Name");
        public static string tio_upgrade_PyrolancerPyromania2_3Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania2_3Tooltip");
        /// <summary>
        /// This is the final Pyromania group, with 3_0 and 3_1 only, mirroring the two-pair end of
        /// the Crossfire and InfernalPillar grids.
        /// </summary>
        public static string tio_upgrade_PyrolancerPyromania3_0Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania3_0Description");
        public static string tio_upgrade_PyrolancerPyromania3_0Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania3_0Name");
        public static string tio_upgrade_PyrolancerPyromania3_0Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania3_0Tooltip");
        public static string tio_upgrade_PyrolancerPyromania3_1Description       => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania3_1Description");
        public static string tio_upgrade_PyrolancerPyromania3_1Name              => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania3_1Name");
        public static string tio_upgrade_PyrolancerPyromania3_1Tooltip           => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerPyromania3_1Tooltip");
        /// <summary>
        /// ReturnToCinder has only first number 0 here, with pairs 0_0 and 0_1, so it has six
        /// properties in all. It sorts last among the upgrade names.
        /// </summary>
        public static string tio_upgrade_PyrolancerReturnToCinder0_0Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder0_0Description");
        public static string tio_upgrade_PyrolancerReturnToCinder0_0Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder0_0Name");
        public static string tio_upgrade_PyrolancerReturnToCinder0_0Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder0_0Tooltip");
        /// <summary>
        /// Nothing checks that a key is present before the call. Whatever GetTranslation returns
        /// for the term is handed back to the caller unchanged.
        /// </summary>
        public static string tio_upgrade_PyrolancerReturnToCinder0_1Description  => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder0_1Description");
        public static string tio_upgrade_PyrolancerReturnToCinder0_1Name         => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder0_1Name");
        /// <summary>
        /// This is the last entry. Across this class there are 1 + 36 + 36 + 36 + 6 = 115
        /// properties, each pairing one property name with one identical key literal.
        /// </summary>
        public static string tio_upgrade_PyrolancerReturnToCinder0_1Tooltip      => LocalizationManager.GetTranslation("tio_upgrade_PyrolancerReturnToCinder0_1Tooltip");
    }
}
