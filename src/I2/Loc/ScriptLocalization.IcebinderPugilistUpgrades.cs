/*
 * Exposes localized UI text for a set of upgrade entries as static string properties of the
 * partial ScriptLocalization class, alongside whatever other members other parts of the class
 * declare in namespace I2.Loc. Each getter passes one string literal to
 * LocalizationManager.GetTranslation and returns that result, with no field, cache or other state
 * in this file. Each literal spells exactly the name of its property. Entries come in
 * three-property sets, Name, Description and Tooltip, grouped under four prefixes:
 * IcebinderIceWall, IcebinderFrozenTomb, IcebinderImpalingIce and PugilistBattleInstinct.
 */
using UnityEngine;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// The getter body is one call, so reading the property is the same as calling
		/// GetTranslation with this key by hand. The literal, not the property name, decides what
		/// is looked up. Renaming the property leaves the lookup unchanged, while editing the
		/// literal changes which entry is fetched. The compiler cannot check the literal against
		/// the translation data, so a typo still builds.
		/// </summary>
		public static string tio_upgrade_IcebinderIceWall0_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall0_0Name"); } }
		/// <summary>
		/// Same key as the line above with the suffix Name swapped for Description. The trio
		/// differs only in that final word, so the three texts for one entry must be stored under
		/// three separate keys.
		/// </summary>
		public static string tio_upgrade_IcebinderIceWall0_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall0_0Description"); } }
		/// <summary>
		/// Tooltip closes the three-property set for index 0_0. Every set in this file keeps the
		/// order Name, Description, Tooltip, which makes a missing or extra line easy to spot when
		/// scanning the block.
		/// </summary>
		public static string tio_upgrade_IcebinderIceWall0_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall0_0Tooltip"); } }
		/// <summary>
		/// Second set under the 0 prefix, index 0_1. The IceWall group has only 0_0 and 0_1 under
		/// this first digit, so the next line starts a new first digit.
		/// </summary>
		public static string tio_upgrade_IcebinderIceWall0_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall0_1Name"); } }
		public static string tio_upgrade_IcebinderIceWall0_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall0_1Description"); } }
		/// <summary>
		/// No value is stored between calls, so each read asks LocalizationManager again. A caller
		/// that keeps the returned string holds the text from the moment it read it. That stored
		/// copy does not follow later changes inside the localization system, so it must re-read
		/// the property to pick them up.
		/// </summary>
		public static string tio_upgrade_IcebinderIceWall0_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall0_1Tooltip"); } }
		public static string tio_upgrade_IcebinderIceWall1_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_0Name"); } }
		public static string tio_upgrade_IcebinderIceWall1_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_0Description"); } }
		public static string tio_upgrade_IcebinderIceWall1_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_0Tooltip"); } }
		public static string tio_upgrade_IcebinderIceWall1_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_1Name"); } }
		public static string tio_upgrade_IcebinderIceWall1_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_1Description"); } }
		public static string tio_upgrade_IcebinderIceWall1_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_1Tooltip"); } }
		/// <summary>
		/// Index 1_2, third set under the 1 prefix. The pattern is unchanged: property name and
		/// literal are identical character for character.
		/// </summary>
		public static string tio_upgrade_IcebinderIceWall1_2Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_2Name"); } }
		public static string tio_upgrade_IcebinderIceWall1_2Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_2Description"); } }
		public static string tio_upgrade_IcebinderIceWall1_2Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_2Tooltip"); } }
		public static string tio_upgrade_IcebinderIceWall1_3Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_3Name"); } }
		public static string tio_upgrade_IcebinderIceWall1_3Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_3Description"); } }
		public static string tio_upgrade_IcebinderIceWall1_3Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall1_3Tooltip"); } }
		public static string tio_upgrade_IcebinderIceWall2_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_0Name"); } }
		public static string tio_upgrade_IcebinderIceWall2_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_0Description"); } }
		public static string tio_upgrade_IcebinderIceWall2_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_0Tooltip"); } }
		public static string tio_upgrade_IcebinderIceWall2_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_1Name"); } }
		public static string tio_upgrade_IcebinderIceWall2_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_1Description"); } }
		public static string tio_upgrade_IcebinderIceWall2_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_1Tooltip"); } }
		public static string tio_upgrade_IcebinderIceWall2_2Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_2Name"); } }
		public static string tio_upgrade_IcebinderIceWall2_2Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_2Description"); } }
		public static string tio_upgrade_IcebinderIceWall2_2Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_2Tooltip"); } }
		/// <summary>
		/// Index 2_3 is the last set under the 2 prefix for IceWall. The next group moves to first
		/// digit 3.
		/// </summary>
		public static string tio_upgrade_IcebinderIceWall2_3Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_3Name"); } }
		public static string tio_upgrade_IcebinderIceWall2_3Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_3Description"); } }
		public static string tio_upgrade_IcebinderIceWall2_3Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall2_3Tooltip"); } }
		public static string tio_upgrade_IcebinderIceWall3_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall3_0Name"); } }
		public static string tio_upgrade_IcebinderIceWall3_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall3_0Description"); } }
		public static string tio_upgrade_IcebinderIceWall3_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall3_0Tooltip"); } }
		public static string tio_upgrade_IcebinderIceWall3_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall3_1Name"); } }
		public static string tio_upgrade_IcebinderIceWall3_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall3_1Description"); } }
		/// <summary>
		/// Last IceWall property. The prefix in both the name and the literal changes on the next
		/// line.
		/// </summary>
		public static string tio_upgrade_IcebinderIceWall3_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderIceWall3_1Tooltip"); } }
		public static string tio_upgrade_IcebinderFrozenTomb1_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb1_1Name"); } }
		public static string tio_upgrade_IcebinderFrozenTomb1_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb1_1Description"); } }
		public static string tio_upgrade_IcebinderFrozenTomb1_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb1_1Tooltip"); } }
		public static string tio_upgrade_IcebinderFrozenTomb1_2Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb1_2Name"); } }
		public static string tio_upgrade_IcebinderFrozenTomb1_2Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb1_2Description"); } }
		public static string tio_upgrade_IcebinderFrozenTomb1_2Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb1_2Tooltip"); } }
		public static string tio_upgrade_IcebinderFrozenTomb1_3Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb1_3Name"); } }
		public static string tio_upgrade_IcebinderFrozenTomb1_3Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb1_3Description"); } }
		public static string tio_upgrade_IcebinderFrozenTomb1_3Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb1_3Tooltip"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_0Name"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_0Description"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_0Tooltip"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_1Name"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_1Description"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_1Tooltip"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_2Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_2Name"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_2Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_2Description"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_2Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_2Tooltip"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_3Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_3Name"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_3Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_3Description"); } }
		public static string tio_upgrade_IcebinderFrozenTomb2_3Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb2_3Tooltip"); } }
		public static string tio_upgrade_IcebinderFrozenTomb3_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb3_0Name"); } }
		public static string tio_upgrade_IcebinderFrozenTomb3_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb3_0Description"); } }
		public static string tio_upgrade_IcebinderFrozenTomb3_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb3_0Tooltip"); } }
		public static string tio_upgrade_IcebinderFrozenTomb3_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb3_1Name"); } }
		public static string tio_upgrade_IcebinderFrozenTomb3_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb3_1Description"); } }
		public static string tio_upgrade_IcebinderFrozenTomb3_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderFrozenTomb3_1Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce0_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce0_0Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce0_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce0_0Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce0_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce0_0Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce0_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce0_1Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce0_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce0_1Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce0_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce0_1Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_0Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_0Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_0Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_1Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_1Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_1Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_2Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_2Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_2Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_2Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_2Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_2Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_3Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_3Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_3Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_3Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce1_3Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce1_3Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_0Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_0Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_0Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_1Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_1Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_1Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_2Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_2Name"); } }
		/// <summary>
		/// As with every getter here, nothing is checked or adjusted before returning. Whatever
		/// GetTranslation gives for this key goes straight to the caller.
		/// </summary>
		public static string tio_upgrade_IcebinderImpalingIce2_2Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_2Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_2Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_2Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_3Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_3Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_3Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_3Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce2_3Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce2_3Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce3_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce3_0Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce3_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce3_0Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce3_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce3_0Tooltip"); } }
		public static string tio_upgrade_IcebinderImpalingIce3_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce3_1Name"); } }
		public static string tio_upgrade_IcebinderImpalingIce3_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce3_1Description"); } }
		public static string tio_upgrade_IcebinderImpalingIce3_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_IcebinderImpalingIce3_1Tooltip"); } }
		public static string tio_upgrade_PugilistBattleInstinct0_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct0_0Name"); } }
		public static string tio_upgrade_PugilistBattleInstinct0_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct0_0Description"); } }
		public static string tio_upgrade_PugilistBattleInstinct0_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct0_0Tooltip"); } }
		/// <summary>
		/// Index 0_1, second and last BattleInstinct set under the 0 prefix.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct0_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct0_1Name"); } }
		public static string tio_upgrade_PugilistBattleInstinct0_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct0_1Description"); } }
		public static string tio_upgrade_PugilistBattleInstinct0_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct0_1Tooltip"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_0Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_0Name"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_0Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_0Description"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_0Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_0Tooltip"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_1Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_1Name"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_1Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_1Description"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_1Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_1Tooltip"); } }
		/// <summary>
		/// Index 1_2 in the Pugilist group follows the same three-suffix order as the Icebinder
		/// sets above.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct1_2Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_2Name"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_2Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_2Description"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_2Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_2Tooltip"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_3Name { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_3Name"); } }
		public static string tio_upgrade_PugilistBattleInstinct1_3Description { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_3Description"); } }
		/// <summary>
		/// Last getter in the file, still a single GetTranslation call with a literal identical to
		/// the property name. New keys for this group would go after this line, inside the class
		/// braces, following the same pattern.
		/// </summary>
		public static string tio_upgrade_PugilistBattleInstinct1_3Tooltip { get { return LocalizationManager.GetTranslation ("tio_upgrade_PugilistBattleInstinct1_3Tooltip"); } }
	}
}
