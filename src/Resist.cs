/*
 * Holds a damage or condition type and maps each ResistType to display data: a name, a large icon
 * prefab name, a description, a color and an inline sprite tag. The name, prefab and description
 * tables are parallel arrays indexed by the enum's integer value, so their order must follow the
 * enum's order. TempResist adds round counters to a type.
 */
using UnityEngine;

public class Resist
{
    public ResistType Type;

    public Resist(ResistType type) {
        Type = type;
    }

    /// <summary>
    /// Leaves Type at the enum's default value. TempResist builds through this constructor and sets
    /// Type itself.
    /// </summary>
    public Resist()
	{
	}


   /// <summary>
   /// Indexed by (int)ResistType in GetNameFromEnum, so inserting or reordering an entry shifts
   /// every later name onto the wrong type.
   /// </summary>
   static string[] Name =
        { "Holy",
        "Dark",
        "Lightning",
        "Fire",
        "Frost",
        "Earth",
        "Force",
        "Slashing",
        "Piercing",
        "Crushing",
        "Bleed",
        "Poison",
        "Stun",
        "Charm",
        "Sleep",
        "Freeze",
        "Burn",
        "Weaken",
        "Blind",
        "Fear",
        "Root",
        "Taunt",
        "Morale",
        "Necrotic",
        "Flanked",
        "Slow",
        "Decay",
        "Damage Shield",
        "Staggered",
        "Marked",
        "Downed",
        "Wet",
        "Knockback",
        "Grievous Wounds",
        "Virus",
        "Heal",
};

    /// <summary>
    /// Uses the same index order as Name. A few positions hold empty strings rather than a prefab
    /// name, so callers receive an empty string for those types.
    /// </summary>
    public static string[] LargeIconPrefab = { "holyDamage", "darkDamage", "lightningDamage", "fireDamage", "frostDamage", "earthDamage", "forceDamage", "slashingDamage", "piercingDamage", "crushingDamage", "bleeding", "poisoned", "stunned",
            "charmed", "sleeping", "frozen", "burning", "silenced", "blinded", "feared", "rooted", "taunted", string.Empty, string.Empty, "flanked", "slowed", "genericDebuff", "damageShield", "staggered", "marked", "downed", "wet", "pushPull",  "grievousWounds", "genericDebuff", string.Empty };

    /// <summary>
    /// Some entries come from I2 localization lookups. Because this is a static initializer, those
    /// lookups run once, before the class is first used, and are not refreshed afterwards. Indexed
    /// the same way as Name.
    /// </summary>
    static string[] Description =
    {
        "Holy based attack",
        "Dark based attack",
        "Lightning based attack",
        "Fire based attack",
        "Frost based attack",
        "Earth based attack",
        "Force based attack",
        "Slashing based attack",
        "Piercing based attack",
        "Crushing based attack",
        "While Bleeding, any action besides Waiting or Guarding will inflict damage. Use a Bandage to remove this condition",
        "Once per round, suffer damage equal to 10% of your current Health",
        "The victim is unable to act and will lose their next turn. Defense is also reduced by 50% for the duration. Cannot evade attacks while stunned.",
        "Victim will attack friendly units on their turn",
        "Unable to act. Any damage incurred will dispel the condition. While asleep, character is healed by a small amount",
        "Unable to act while frozen, also immune to all damage for the duration of the effect",
        "Victim suffers Fire damage once per round on their turn",
        "Base Attack Power is halved",
        "Accuracy and Evasion are reduced by 75%",
        "Fear clouds the victim's mind. You have a chance equal to your Morale to resist running away on your turn and remove Fear.",

        I2.Loc.LocalizationManager.GetTranslation("tio_DebuffRootDescription"),
        "Taunted units are forced to attack the source of the taunt, so long as they remain in range. They can not perform Attacks of Opportunity on others.",
        I2.Loc.LocalizationManager.GetTranslation("tio_moraleDescription"),
        "Necrotic",
        "Receive an addition 15% damage from all incoming attacks. Evasion dropped to 0.",
        I2.Loc.LocalizationManager.GetTranslation("tio_DebuffSlowDescription"),
        "Every round your maximum Health is reduced temporarily",
        "A temporary shield which can absorb damage",
        "Evasion is dropped to 0. Unable to land Critical Hits or perform Attack Of Opportunities.",
        I2.Loc.LocalizationManager.GetTranslation("tio_DebuffMarkedDescription"),
        "Unable to act on your turn. Lose 1 Bleedout point per turn. If you lose all Bleedout points the character is permanently dead.",
        "All Lightning attacks received take an additional 50% damage",
        "Attacks that can Push or Pull a character",
        "Cannot be Healed, Shielded, or receive any buffs",
        "Virus based attack",
        "Healing magic",
    };

    /// <summary>
    /// Gives each listed physical, elemental, dark, holy and necrotic type its own fixed color
    /// built from a hex value. Every other type falls back to the global main style color.
    /// </summary>
    public static Color GetResistColor(ResistType resist)
    {

        switch (resist)
        {
            case ResistType.PIERCING:
                return Utility.HexToColor(0x889437);
            case ResistType.SLASHING:
                return Utility.HexToColor(0x663931);
            case ResistType.CRUSHING:
                return Utility.HexToColor(0xC69D8B);
            case ResistType.FORCE:
                return Utility.HexToColor(0xCBDBFC);
            case ResistType.EARTH:
                return Utility.HexToColor(0x4B692F);


            case ResistType.FROST:
                return Utility.HexToColor(0x5FCDE4);
            case ResistType.FIRE:
                return Utility.HexToColor(0xDF6728);
            case ResistType.LIGHTNING:
                return Utility.HexToColor(0x5B6EE1);


            case ResistType.DARK:
                return Utility.HexToColor(0x764280);
            case ResistType.HOLY:
                return Utility.HexToColor(0xFFDF25);
            case ResistType.NECROTIC:
                return Utility.HexToColor(0x5FE4A9);

            default:
                return Globals.GlobalStyles.MainColor;
        }
    }

    /// <summary>
    /// Builds a rich-text sprite tag. Only SPIRIT changes the text, producing
    /// &lt;voffset=1em&gt;&lt;size=64&gt;&lt;sprite name="spiritIcon"&gt;. The other listed cases
    /// and the default break without adding anything, so they yield the tag with nothing between
    /// the quotes.
    /// </summary>
    public static string GetResistIconText(ResistType resist)
    {
        string iconIndexText = "<sprite name=\"";
        switch (resist)
        {
            case ResistType.PIERCING:
                break;
            case ResistType.SLASHING:
                break;
            case ResistType.CRUSHING:
                break;
            case ResistType.FORCE:
                break;
            case ResistType.EARTH:
                break;

            case ResistType.FROST:
                break;
            case ResistType.FIRE:
                break;
            case ResistType.LIGHTNING:
                break;

            case ResistType.DARK:
                break;
            case ResistType.HOLY:
                break;

            case ResistType.NECROTIC:
                break;

            case ResistType.SPIRIT:
                iconIndexText = "<voffset=1em><size=64><sprite name=\"";
                iconIndexText += "spiritIcon";
                break;
            default:
                break;
        }

        // Closes the name attribute and the tag for whichever branch ran.
        iconIndexText += "\">";
        return iconIndexText;
    }

    /// <summary>
    /// Casts the enum to its integer and reads Name. A value past the array's end throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string GetNameFromEnum(ResistType resistType)
    {
        return Name[(int)resistType];
    }

    /// <summary>
    /// Does the same lookup against Description, so it relies on the same ordering and bounds.
    /// </summary>
    public static string GetDescriptionFromEnum(ResistType resistType)
    {
        return Description[(int)resistType];
    }

}

/// <summary>
/// A Resist with round counters. The constructor goes through the parameterless base constructor,
/// then assigns Type and TotalRounds directly.
/// </summary>
public class TempResist : Resist
{
    public TempResist(ResistType type, int numRounds)
    {
        Type = type;
        TotalRounds = numRounds;
    }

    /// <summary>
    /// Starts at 0, and nothing in this class advances it.
    /// </summary>
    public int CurrentRound;

    /// <summary>
    /// The initializer of 1 is overwritten by the constructor with numRounds, whatever value is
    /// passed, including zero or negative.
    /// </summary>
    public int TotalRounds = 1;
}
