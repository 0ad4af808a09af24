/*
 * Gives code named, read-only access to the translated upgrade texts for four key groups:
 * BattleChords, Lullaby, RenewingMelody and Serenade. Every getter passes one fixed key, spelled
 * the same as its own property name, to LocalizationManager.GetTranslation and returns the result
 * unchanged. The class has no fields, no cache and no required call order, so any property can be
 * read at any time and in any sequence. Every key has the same shape: tio_upgrade_Balladeer, then
 * a group name, two digits joined by an underscore, and a final Name, Description or Tooltip.
 */
using UnityEngine;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
        /// <summary>
        /// The lookup uses the string literal inside the getter, not the property name. The two
        /// match only because they are written the same way. Renaming this property with a
        /// refactoring tool leaves the key unchanged. Editing the literal changes which entry is
        /// fetched while the property name stays the same.
        /// </summary>
        public static string tio_upgrade_BalladeerBattleChords1_3Name
        {
			get
			{
				// No value is kept between reads. Each access calls GetTranslation again, so the
				// text follows whatever language LocalizationManager is using at that moment. A
				// caller that copies the result into its own field keeps the old text until it
				// reads this property again.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords1_3Name");
			}
		}

		/// <summary>
		/// The Name and Tooltip entries of one digit pair use separate keys and separate lookups.
		/// Nothing in this getter falls back from one to the other, so each can be edited in the
		/// translation data without affecting the other.
		/// </summary>
		public static string tio_upgrade_BalladeerBattleChords1_3Tooltip
        {
			get
			{
				// The compiler does not check the key text. A typo, such as dropping the last
				// letter of Tooltip, still builds, and the mistake appears only at runtime as a
				// lookup of a different key.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords1_3Tooltip");
			}
		}

		/// <summary>
		/// All partial declarations of ScriptLocalization form one static class. If another
		/// declaration already has a member with the same name as a new entry added here, the build
		/// fails with a duplicate member error, so new names must be unique across all of them.
		/// </summary>
		public static string tio_upgrade_BalladeerBattleChords2_0Description
        {
			get
			{
				// The string goes back to the caller exactly as GetTranslation produced it. Any
				// formatting, trimming or value substitution the display needs must be done by the
				// caller after this read.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_0Description");
			}
		}

		/// <summary>
		/// Only a getter is declared, so assigning to this property is a compile error. To change
		/// the displayed text, change the translation data behind the key, not this class.
		/// </summary>
		public static string tio_upgrade_BalladeerBattleChords2_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_0Name");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords2_0Tooltip
        {
			get
			{
				// The key is a non-null literal, so this getter never passes null to
				// GetTranslation. Whatever comes back, null or not, comes from the lookup itself
				// and is passed on unchecked.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords2_1Description
        {
			get
			{
				// Keys are fixed at compile time. To fetch an entry chosen at runtime, build the
				// same string and call GetTranslation directly. For example,
				// "tio_upgrade_BalladeerBattleChords" + "2_1" + "Name" gives
				// tio_upgrade_BalladeerBattleChords2_1Name, the same key the next property reads.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_1Description");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords2_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_1Name");
			}
		}

		/// <summary>
		/// Declaration order does not affect behaviour. Entries are sorted by key text: group name
		/// first, then the digit pair, then Description, Name and Tooltip. This makes it easy to
		/// find where a new entry belongs.
		/// </summary>
		public static string tio_upgrade_BalladeerBattleChords2_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_1Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords2_2Description
        {
			get
			{
				// Each read runs a full lookup. UI code that shows this text every frame can read
				// it once and reuse the string, but should read it again after a language change
				// so the stored copy does not go stale.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_2Description");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords2_2Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_2Name");
			}
		}

		/// <summary>
		/// The class has no state, so reading these properties many times or in any order changes
		/// nothing here. All the work, and any effect it may have, happens inside GetTranslation.
		/// </summary>
		public static string tio_upgrade_BalladeerBattleChords2_2Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_2Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords2_3Description
        {
			get
			{
				// The getter has no check and no default value. A caller that must handle an entry
				// with no usable translation has to inspect the returned value itself.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_3Description");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords2_3Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_3Name");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords2_3Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords2_3Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords3_0Description
        {
			get
			{
				// Within one digit pair, the Description, Name and Tooltip keys differ only in
				// their last word. A caller holding one key can reach the others by swapping that
				// suffix, for example from BattleChords3_0Description to BattleChords3_0Tooltip.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords3_0Description");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords3_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords3_0Name");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords3_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords3_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords3_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords3_1Description");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords3_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords3_1Name");
			}
		}

		public static string tio_upgrade_BalladeerBattleChords3_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerBattleChords3_1Tooltip");
			}
		}

		/// <summary>
		/// The Lullaby entries use the same getter shape as BattleChords and change only the group
		/// segment of the key. Searching for tio_upgrade_BalladeerLullaby finds every Lullaby entry
		/// in this file.
		/// </summary>
		public static string tio_upgrade_BalladeerLullaby0_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby0_0Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby0_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby0_0Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby0_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby0_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerLullaby0_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby0_1Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby0_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby0_1Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby0_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby0_1Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_0Description");
			}
		}

		/// <summary>
		/// These are properties, not constants, so they cannot be used where C# requires a
		/// compile-time constant, such as attribute arguments or switch case labels. In those
		/// places, compare against the raw key or the fetched text instead.
		/// </summary>
		public static string tio_upgrade_BalladeerLullaby1_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_0Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_1Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_1Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_1Tooltip");
			}
		}

		/// <summary>
		/// Reading the property instead of a raw key string lets the compiler report a misspelt
		/// member name at build time. That is the only kind of typo this pattern catches; the
		/// literal inside the getter must still be correct.
		/// </summary>
		public static string tio_upgrade_BalladeerLullaby1_2Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_2Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_2Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_2Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_2Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_2Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_3Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_3Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_3Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_3Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby1_3Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby1_3Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_0Description
        {
			get
			{
				// The getter does nothing but make the call. Stepping into it in a debugger lands
				// directly in GetTranslation with this exact key as the argument, which is a quick
				// way to find out which entry a screen is reading.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_0Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_0Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_1Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_1Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_1Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_2Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_2Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_2Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_2Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_2Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_2Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_3Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_3Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_3Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_3Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby2_3Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby2_3Tooltip");
			}
		}

		/// <summary>
		/// If this literal is changed, the translation data must be changed to match. Otherwise the
		/// property still compiles but asks for a key the data does not contain, and the caller
		/// gets whatever GetTranslation returns in that case.
		/// </summary>
		public static string tio_upgrade_BalladeerLullaby3_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby3_0Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby3_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby3_0Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby3_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby3_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerLullaby3_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby3_1Description");
			}
		}

		public static string tio_upgrade_BalladeerLullaby3_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby3_1Name");
			}
		}

		public static string tio_upgrade_BalladeerLullaby3_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerLullaby3_1Tooltip");
			}
		}

		/// <summary>
		/// The RenewingMelody keys use the same digit pairs as the Lullaby keys, 0_0 through 3_1.
		/// The same digits in two groups therefore name different entries; only the group segment
		/// of the key tells them apart.
		/// </summary>
		public static string tio_upgrade_BalladeerRenewingMelody0_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody0_0Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody0_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody0_0Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody0_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody0_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody0_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody0_1Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody0_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody0_1Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody0_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody0_1Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_0Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_0Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_1Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_1Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_1Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_2Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_2Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_2Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_2Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_2Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_2Tooltip");
			}
		}

		/// <summary>
		/// Description, Name and Tooltip for one digit pair are three independent reads. Code that
		/// shows all three makes three GetTranslation calls. If the language changes between those
		/// calls, nothing here ensures the three strings come from the same language.
		/// </summary>
		public static string tio_upgrade_BalladeerRenewingMelody1_3Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_3Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_3Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_3Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody1_3Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody1_3Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_0Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_0Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_1Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_1Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_1Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_2Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_2Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_2Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_2Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_2Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_2Tooltip");
			}
		}

		/// <summary>
		/// The property name keeps the key's lowercase prefix and underscores so that it stays
		/// identical to the literal. Converting it to conventional PascalCase would break that
		/// one-to-one match and make entries harder to find by searching for the key.
		/// </summary>
		public static string tio_upgrade_BalladeerRenewingMelody2_3Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_3Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_3Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_3Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody2_3Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody2_3Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody3_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody3_0Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody3_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody3_0Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody3_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody3_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody3_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody3_1Description");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody3_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody3_1Name");
			}
		}

		public static string tio_upgrade_BalladeerRenewingMelody3_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerRenewingMelody3_1Tooltip");
			}
		}

		/// <summary>
		/// The Serenade entries follow the same scheme. They come last because Serenade sorts after
		/// BattleChords, Lullaby and RenewingMelody in the key text.
		/// </summary>
		public static string tio_upgrade_BalladeerSerenade0_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade0_0Description");
			}
		}

		public static string tio_upgrade_BalladeerSerenade0_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade0_0Name");
			}
		}

		public static string tio_upgrade_BalladeerSerenade0_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade0_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerSerenade0_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade0_1Description");
			}
		}

		public static string tio_upgrade_BalladeerSerenade0_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade0_1Name");
			}
		}

		public static string tio_upgrade_BalladeerSerenade0_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade0_1Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_0Description");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_0Name");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_1Description");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_1Name");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_1Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_2Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_2Description");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_2Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_2Name");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_2Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_2Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_3Description
        {
			get
			{
				// Each property costs one lookup, the same as any other. Reading one entry does
				// not fetch its neighbours ahead of time, and reading a neighbour later does not
				// reuse any work from this call.
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_3Description");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_3Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_3Name");
			}
		}

		public static string tio_upgrade_BalladeerSerenade1_3Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade1_3Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerSerenade2_0Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade2_0Description");
			}
		}

		public static string tio_upgrade_BalladeerSerenade2_0Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade2_0Name");
			}
		}

		public static string tio_upgrade_BalladeerSerenade2_0Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade2_0Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerSerenade2_1Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade2_1Description");
			}
		}

		public static string tio_upgrade_BalladeerSerenade2_1Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade2_1Name");
			}
		}

		public static string tio_upgrade_BalladeerSerenade2_1Tooltip
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade2_1Tooltip");
			}
		}

		public static string tio_upgrade_BalladeerSerenade2_2Description
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade2_2Description");
			}
		}

		/// <summary>
		/// Code that reads this property keeps a compile-time link to it. If the block is deleted
		/// later, every caller shows up as a build error, whereas a raw key string used elsewhere
		/// would keep compiling and fail only at runtime.
		/// </summary>
		public static string tio_upgrade_BalladeerSerenade2_2Name
        {
			get
			{
				return LocalizationManager.GetTranslation ("tio_upgrade_BalladeerSerenade2_2Name");
			}
		}
	}
}
