/*
 * Collects the game's shared static helpers: TextMeshPro rich-text fragments (sprite, color and
 * link tags), localized and formatted display strings, dialogue and event tag substitution,
 * calendar arithmetic, geometry and random-point math, coroutine-driven fades and arrow flights,
 * factories that build character and enemy objects from ids, and a grid pathfinder. Most helpers
 * stand alone. The tag replacers chain: ReplaceTagsInStringForScriptedEvents and
 * ReplaceTagsInStringForDialogue each run ReplaceTags first, then substitute indexed tokens in
 * repeated passes. The timed helpers hand their enumerators to
 * SystemsManager.Instance.StartChildCoroutine. Pathfind runs _pathFind once per walkable neighbour
 * of the start tile. Many helpers read live singletons such as PartyManager, GuildManager,
 * ScriptedDialogueSceneManager and WorldInfo, so those must exist when the helpers are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using I2.Loc;
using TIO.Quests;
using TMPro;
using TinyTween;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All members are static, and the public static fields below can be reassigned by any caller, so
/// every caller sees the same current value.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Maps a rarity tier to the enchantment sprite tag from the Icons region. Legendary uses the
    /// pristine sprite, and any tier without a case, Unique included, falls through to the common
    /// sprite.
    /// </summary>
    public static string EnchantmentRarityFromType(RarityTier tier)
    {
        switch (tier)
        {
            case RarityTier.Common:
                return Utility.EnchantmentCommon;
            case RarityTier.Rare:
                return Utility.EnchantmentRare;
            case RarityTier.Epic:
                return Utility.EnchantmentEpic;
            case RarityTier.Legendary:
                return Utility.EnchantmentPristine;
            case RarityTier.Masterwork:
                return Utility.EnchantmentMasterwork;
        }
        return Utility.EnchantmentCommon;
    }

    public static bool DEBUG_VERSION = true;

    /// <summary>
    /// A shared System.Random instance created once per process. The weighted pick and the shuffle
    /// in this class draw from UnityEngine.Random instead, so seeding this instance does not change
    /// their results.
    /// </summary>
    public static System.Random RNG = new System.Random();

    /// <summary>
    /// Picks an index, not a value, from entries shaped like "name,weight". It sums the weights,
    /// rolls once, then walks the list again with a running total and returns the first index whose
    /// cumulative weight exceeds the roll. Example: ["a,1", "b,3"] gives a total of 4. A roll of 0
    /// returns 0, and rolls 1 to 3 return 1.
    /// </summary>
    public static int GetRandomElement(List<string> elements)
    {
        int total = 0;

        for (int i = 0; i < elements.Count; i++)
        {
            // Only the second comma-separated field is read, so entries with extra fields still
            // work. An entry without a comma, or with a weight that is not an integer, throws
            // during this parse.
            int weight = int.Parse(elements[i].Split(',')[1]);
            total = total + weight;
        }

        // The int overload of Random.Range excludes its maximum, so adding one makes the roll
        // range 0 to total inclusive.
        int randomWeight = UnityEngine.Random.Range(0, total + 1);

        // The second pass rebuilds the same cumulative sums as the first, so both passes must
        // parse the weights the same way.
        total = 0;
        for (int i = 0; i < elements.Count; i++)
        {
            int weight = int.Parse(elements[i].Split(',')[1]);
            total += weight;

            // The strict comparison gives each entry as many roll values as its weight. A
            // zero-weight entry adds nothing to the running total and can never be chosen here.
            if (randomWeight < total)
            {
                return i;
            }
        }

        // Reached only when no cumulative total exceeded the roll. That happens when the roll
        // equals the full total (4 in the example above) or when all weights are zero. The
        // fallback then picks an index uniformly and ignores the weights.
        return UnityEngine.Random.Range(0, elements.Count);
    }

    #region Icons

    /// <summary>
    /// Each icon field is a TextMeshPro inline sprite tag. It renders only in TMP text whose sprite
    /// asset has a sprite with the quoted name. The fields are public and mutable, so reassigning
    /// one changes every string built from it after that point.
    /// </summary>
    public static string CoinAbbrev = "<sprite name=\"coin\">";
    public static string CoinBigAbbrev = "<sprite name=\"coinBig\">";
    public static string CoinSmallAbbrev = "<sprite name=\"coinSmall\">";
    public static string LoyaltyIcon = "<sprite name=\"loyalty\">";
    public static string TraitsIcon = "<sprite name=\"traits\">";
    public static string UpIcon = "<sprite name=\"increase\">";
    public static string DownIcon = "<sprite name=\"decrease\">";
    public static string RenownIcon = "<sprite name=\"renown\">";
    public static string CompanyPerksIcon = "<sprite name=\"companyPerks\">";
    public static string ReputationIcon = "<sprite name=\"reputation\">";
    public static string CheckMarkIcon = "<sprite name=\"checkMark\">";
    public static string TimeCostIcon = "<sprite name=\"timeCost\">";
    public static string RosterIcon = "<sprite name=\"rosterSize\">";
    public static string CheckMarkCircleIcon = "<sprite name=\"checkCircle\">";
    public static string DateIconSpring = "<sprite name=\"dateIconSpring\">";
    public static string DateIconSummer = "<sprite name=\"dateIconSummer\">";
    public static string DateIconAutumn = "<sprite name=\"dateIconAutumn\">";
    public static string DateIconWinter = "<sprite name=\"dateIconWinter\">";
    public static string LocationIcon = "<sprite name=\"locationIcon\">";
    public static string SkullIcon = "<sprite name=\"difficultySkull\">";
    public static string SkullEmptyIcon = "<sprite name=\"difficultySkullEmpty\">";
    public static string AttackPwrIcon = "<sprite name=\"attributeIconAttackPower\">";
    public static string DefIcon = "<sprite name=\"attributeIconDefense\">";
    public static string DurabilityIcon = "<sprite name=\"durabilityIcon\">";
    public static string BulletPointIcon = "<sprite name=\"bulletpoint\">";
    public static string AilmentIcon = "<sprite name=\"ailments\">";
    public static string HeadInjuryIcon = "<sprite name=\"headInjury\">";
    public static string HeadInjuryBandagedIcon = "<sprite name=\"headInjuryStabilized\">";
    public static string LegInjuryIcon = "<sprite name=\"legInjury\">";
    public static string LegInjuryBandagedIcon = "<sprite name=\"legInjuryStabilized\">";
    public static string ArmInjuryIcon = "<sprite name=\"armInjury\">";
    public static string ArmInjuryBandagedIcon = "<sprite name=\"armInjuryStabilized\">";
    public static string TorsoInjuryIcon = "<sprite name=\"torsoInjury\">";
    public static string TorsoInjuryBandagedIcon = "<sprite name=\"torsoInjuryStabilized\">";
    public static string CalendarIcon = "<sprite name=\"councillorStatus\">";
    public static string AttentionIcon = "<sprite name=\"iconAttention\">";
    public static string DamageShieldIcon = "<sprite name=\"dmgShieldIcon\">";
    public static string HealIcon = "<sprite name=\"healIcon\">";
    public static string SpiritUpIcon = "<sprite name=\"spiritUpIcon\">";
    public static string SpiritDownIcon = "<sprite name=\"spiritDownIcon\">";
    public static string EliteIcon = "<sprite name=\"portraitEliteIcon\">";
    public static string VeteranIcon = "<sprite name=\"portraitVeteranIcon\">";
    public static string BossIcon = "<sprite name=\"portraitBossIcon\">";
    public static string EliteBossIcon = "<sprite name=\"portraitEliteBossIcon\">";
    public static string DestinationIcon = "<sprite name=\"destinationIcon\">";
    public static string ObjectiveComplete = "<sprite name=\"objectiveStatusComplete\">";
    public static string ObjectiveIncomplete = "<sprite name=\"objectiveStatusIncomplete\">";
    public static string StarIcon = "<sprite name=\"cityCapitalIcon\">";
    public static string BattleIcon = "<sprite name=\"battlesiteVsIcon\">";
    public static string IncensePointsIcon = "<sprite name=\"incensePointsIcon\">";
    public static string DiceIcon = "<sprite name=\"diceIcon\">";
    public static string TooltipPowerIcon = "<sprite name=\"tooltipPowerIcon\">";
    public static string PlusIcon = "<sprite name=\"unlockAbilityIcon\">";
    public static string MultiArrowsIcon = "<sprite name=\"multiArrows\">";
    public static string EnchantmentCommon = "<sprite name=\"enchantCommon\">";
    public static string EnchantmentRare = "<sprite name=\"enchantRare\">";
    public static string EnchantmentEpic = "<sprite name=\"enchantEpic\">";
    public static string EnchantmentPristine = "<sprite name=\"enchantPristine\">";
    public static string EnchantmentMasterwork = "<sprite name=\"enchantMasterwork\">";
    public static string LevelUp = "<sprite name=\"levelUp\">";
    /// <summary>
    /// Holds the same tag as DamageShieldIcon, so either field renders the same sprite.
    /// </summary>
    public static string DmgShieldIcon = "<sprite name=\"dmgShieldIcon\">";
    public static string JobIcon = "<sprite name=\"jobIcon\">";
    public static string KeyIcon = "<sprite name=\"haveKeyIcon\">";
    public static string CombatCountIcon = "<sprite name=\"combatCountIcon\">";
    public static string ExploredTileIcon = "<sprite name=\"exploredTileIcon\">";
    public static string XpIcon = "<sprite name=\"xpGainIcon\">";
    public static string SalaryIcon = "<sprite name=\"salaryPaymentIcon\">";
    public static string ReinforcementIcon = "<sprite name=\"turnOrderReinforcements\">";

    #endregion

    /// <summary>
    /// These hex color codes are stored without a leading '#', so code that puts them in a TMP
    /// color tag has to add it.
    /// </summary>
    public static string NamedGearColor = "c6000f";
    public static string BetterGearColor = "4a9db5";

    /// <summary>
    /// Wraps s in a fixed TMP color tag. Any rich-text tags already inside s nest within the color.
    /// </summary>
    public static string MakeTextBlue(string s)
    {
        return "<color=#79B9E8>" + s + "</color>";
    }

    /// <summary>
    /// Same wrapping as MakeTextBlue, with a different fixed color.
    /// </summary>
    public static string MakeTextYellow(string s)
    {
        return "<color=#D78D28>" + s + "</color>";
    }

    /// <summary>
    /// Returns text rgb colors forthe item, based on its rarity
    /// </summary>
    /// <param name="it"></param>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string AddRarityTierColors(Item it, string text)
    {
        // Each rarity gets a fixed TMP hex color around the given text. The caller supplies the
        // label, and this method only colors it.
        switch (it.rarity)
        {
            case RarityTier.Common:
                return "<color=#9d9d9d>" + text + "</color>";
            case RarityTier.Rare:
                return "<color=#0070dd>" + text + "</color>";
            case RarityTier.Epic:
                return "<color=#a335ee>" + text + "</color>";
            case RarityTier.Legendary:
                return "<color=#55C028>" + text + "</color>";
            case RarityTier.Masterwork:
                return "<color=#43bdde>" + text + "</color>";
            case RarityTier.Unique:
                return "<color=#ff8000>" + text + "</color>";
        }
        // A rarity without a case here returns the item's DisplayName without color and discards
        // the text argument.
        return it.DisplayName;
    }

    /// <summary>
    /// These are fixed reference dimensions, not the live Screen values. Layout code that uses them
    /// works in a 1920 by 1080 design space.
    /// </summary>
    public static int ScreenHeight => 1080;
    public static int ScreenWidth => 1920;

    /// <summary>
    /// Use when needing to make sure the current key value pair is there, returns default value provided if not.
    /// </summary>
    /// <typeparam name="TK"></typeparam>
    /// <typeparam name="TV"></typeparam>
    /// <param name="dict"></param>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static TV GetValue<TK, TV>(this IDictionary<TK, TV> dict, TK key, TV defaultValue = default(TV))
    {
        // The extension form lets callers write dict.GetValue(key, fallback). A missing key
        // returns defaultValue, which is default(TV) (null or zero) when omitted, and nothing is
        // added to the dictionary.
        return dict.TryGetValue(key, out TV v) ? v : defaultValue;
    }

    /// <summary>
    /// Returns all indies in string for the same string pattern
    /// </summary>
    /// <param name="str"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static List<int> AllIndexesOf(this string str, string value)
    {
        // An empty pattern is rejected first. IndexOf with an empty string returns the start index
        // itself, and the loop would advance by value.Length, which is zero, so it would never
        // end.
        if (string.IsNullOrEmpty(value))
            return new List<int>();

        List<int> indexes = new List<int>();
        // The search index jumps past each match by the pattern length, so matches never overlap:
        // "aaaa".AllIndexesOf("aa") yields [0, 2], not [0, 1, 2]. The loop exits only through the
        // return when no further match is found.
        for (int index = 0; ; index += value.Length)
        {
            index = str.IndexOf(value, index);
            if (index == -1)
                return indexes;

            indexes.Add(index);
        }
    }

    /// <summary>
    /// Works same way as round, it just makes it an int
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int RoundToInt(double value)
    {
        // MidpointRounding.AwayFromZero rounds halves outward, so 2.5 gives 3 and -2.5 gives -3.
        // Math.Round's default mode would give 2 and -2.
        return (int)Math.Round(value, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// The same rounding for a float, written as value.RoundToInt()
    /// </summary>
    public static int RoundToInt(this float value)
    {
        // Widening the float to double first keeps the midpoint rule the same as in the double
        // overload.
        return RoundToInt((double)value);
    }

    /// <summary>
    /// Subtracts 2 vector2's
    /// </summary>
    /// <param name="v0"></param>
    /// <param name="v1"></param>
    /// <returns></returns>
    public static Vector2 Subtract2Vector3(Vector2 v0, Vector2 v1)
    {
        // Despite the name, both arguments and the result are Vector2. The result points from v1
        // to v0.
        return v0 - v1;
    }

    /// <summary>
    /// Magic icon stuff for injuries and shit
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    public static string GetInjuryIconBasedOnCategory(InjuryLocationCategory category)
    {
        // Maps a body location to its unbandaged injury sprite tag. The bandaged variants in the
        // Icons region are not returned here, and a category without a case yields an empty
        // string.
        switch (category)
        {
            case InjuryLocationCategory.arm:
                return ArmInjuryIcon;
            case InjuryLocationCategory.head:
                return HeadInjuryIcon;
            case InjuryLocationCategory.leg:
                return LegInjuryIcon;
            case InjuryLocationCategory.torso:
                return TorsoInjuryIcon;
        }
        return "";
    }

    /// <summary>
    /// Used in Tmp Linkers to add tags for the active area
    /// </summary>
    /// <param name="displayText"></param>
    /// <returns></returns>
    public static string AddLinkTextTagsToText(string displayText)
    {
        // Every wrapped span gets the same link id, customTag, so a handler that reads the link id
        // cannot tell one span from another by the id alone.
        return "<link=\"customTag\">" + displayText + "</link>";
    }

    /// <summary>
    /// Colors the args if they are correct, if not returns tooltip as false
    /// </summary>
    /// <param name="Character"></param>
    /// <param name="Category"></param>
    /// <param name="title"></param>
    /// <param name="description"></param>
    /// <returns></returns>
    public static bool GetInjuryTooltipText(BaseClass Character, InjuryLocationCategory Category, bool showRecoveryTime, out string title, out string description)
    {
        // Builds a tooltip for one body location from the character's injuries in that category.
        // When the character has none there, it returns false and both outputs are empty. Both out
        // values are reset first, so they are assigned on every path, including a category with no
        // title case.
        title = "";
        description = "";
        // The title is a fixed English label per location. The bandage and infirmary notes added
        // later are also English literals. Only the recovery-time detail goes through
        // localization.
        switch (Category)
        {
            case InjuryLocationCategory.head:
                title = "Head Injury";
                break;
            case InjuryLocationCategory.torso:
                title = "Torso Injury";
                break;
            case InjuryLocationCategory.arm:
                title = "Arm Injury";
                break;
            case InjuryLocationCategory.leg:
                title = "Leg Injury";
                break;
        }
        // degreesCount counts the injury entries that match this location. worsenSoon records
        // whether any of them has a positive worsening countdown. Both drive the checks after the
        // loop.
        int degreesCount = 0;
        bool worsenSoon = false;
        // The entries are written in the order GetInjuries returns them.
        foreach (BodyPartInjuryTier tr in Character.GetInjuries())
        {
            if (tr.InjuryCategory == Category)
            {
                // The post-increment tests the count before adding one, so a blank-line separator
                // is written before every matching entry except the first.
                if (degreesCount++ > 0)
                {
                    description += "\n\n";
                }
                //Following stuff is TMP related for colors
                string colorApply = "<color=#E0DBCA>";
                // Colors follow a priority. A positive DaysUntilInjuryWorsens turns the label red
                // and sets worsenSoon. Otherwise tier 1 turns it yellow. Otherwise the default
                // parchment color stays.
                if (tr.DaysUntilInjuryWorsens > 0)
                {
                    worsenSoon = true;
                    colorApply = "<color=red>";
                }
                else if (tr.InjuryTier == 1)
                {
                    colorApply = "<color=yellow>";
                }

                string detail = tr.Description;
                string newline = "\n";
                if (showRecoveryTime)
                {
                    // With recovery time shown, the detail text replaces the injury description. A
                    // worsening countdown of zero or more picks the worsening message, which
                    // includes a countdown of exactly 0. A negative countdown picks the
                    // days-to-heal message.
                    if (tr.DaysUntilInjuryWorsens >= 0)
                    {
                        detail = LocalizationManager.GetTranslation("tio_DaysUntilInjuryGetsWorseX", tr.DaysUntilInjuryWorsens.ToString());
                    }
                    else
                    {
                        detail = LocalizationManager.GetTranslation("tio_DaysUntilHealedX", tr.DaysToHeal.ToString());
                    }

                    // In this mode the label and detail share one line, separated by a space.
                    // Otherwise the detail goes on the next line under the label.
                    newline = " ";
                }
                // The label's color tag is closed before the separator, so the detail text that
                // follows is never colored.
                description += colorApply
                               + tr.InjuryLabel
                               + "</color>"
                               + newline
                               + detail;

            }
        }

        // No matching entries means there is no tooltip. Both outputs are cleared, which also
        // drops the title set by the switch, and false tells the caller to show nothing.
        if (degreesCount == 0)
        {
            title = "";
            description = "";
            return false;
        }

        // The closing note depends on where the party is. On the world map outside a city, bandage
        // status decides the note and the title suffix. Anywhere else, a red warning is added only
        // when some injury is counting down and the character is not already at an infirmary.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP &&
                !CityViewerController.Instance.IsInCity)
        {
            if (Character.IsBandaged)
            {
                title += " (Bandaged)";
                description += "\n\nYou've bandaged your injuries so your chance of making an existing injury worse has been greatly reduced.";
            }
            else
            {
                description += "\n\n<color=yellow>Bandage your injuries to greatly reduce the chance that you will worsen a current injury.</color>";
            }

        }
        else if (worsenSoon && Character.CurrentLocation != PlayerLocation.INFIRMARY)
        {
            description += "\n\n<color=red>Seek out an infirmary in a nearby town to heal a critical injury before it worsens.</color>";
        }

        return true;
    }

    /// <summary>
    /// Converts to a hex string
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public static string ColorToHex(Color c)
    {
        // Each channel goes through ToByte and is written as two uppercase hex digits, and alpha
        // is dropped. Example: Color(1, 0.5, 0) gives #FF7F00, because 0.5 * 255 = 127.5, which
        // truncates to 127.
        return string.Format("#{0:X2}{1:X2}{2:X2}", ToByte(c.r), ToByte(c.g), ToByte(c.b));
    }

    /// <summary>
    /// Used for testing a prefix
    /// </summary>
    /// <returns></returns>
    public static string GetRandomLocationName()
    {
        // Delegates to the name generator singleton, so that instance must already exist.
        return IronOathNameGenerator.Instance.GetLocationName();
    }

    /// <summary>
    /// used encounters for skull icon
    /// </summary>
    /// <param name="difficulty"></param>
    /// <returns></returns>
    public static string GetDifficultySkullTooltip(int difficulty)
    {
        // The localization key is built from the number, so difficulty 3 looks up
        // tio_skull3Tooltip.
        return LocalizationManager.GetTranslation("tio_skull" + difficulty + "Tooltip");
    }

    /// <summary>
    /// Used encounters for showing skulls
    /// </summary>
    /// <param name="difficulty"></param>
    /// <param name="showEmptySkulls"></param>
    /// <returns></returns>
    public static string GetDifficultySkulls(int difficulty, bool showEmptySkulls)
    {
        // Writes one filled skull per difficulty point and, when requested, pads with empty skulls
        // to a row of five. Example: difficulty 2 with empty skulls gives two filled and three
        // empty skull tags. Difficulty 5 or more gets no padding.
        string s = "";
        for (int i = 0; i < difficulty; i++)
            s += Utility.SkullIcon;

        if (showEmptySkulls)
        {
            if (difficulty < 5)
            {
                for (int i = 0; i < 5 - difficulty; i++)
                    s += Utility.SkullEmptyIcon;
            }
        }

        return s;
    }

    /// <summary>
    /// RNG point within a bounds
    /// </summary>
    /// <param name="bounds"></param>
    /// <returns></returns>
    public static Vector3 RandomPointInBounds(Bounds bounds)
    {
        // Each axis is drawn separately with the float Random.Range, whose bounds are both
        // inclusive, so the point can land on the faces of the box.
        return new Vector3(
            UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
            UnityEngine.Random.Range(bounds.min.y, bounds.max.y),
            UnityEngine.Random.Range(bounds.min.z, bounds.max.z)
        );
    }

    /// <summary>
    /// Rng point in box
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public static Vector3 RandomPointInBox(Vector2 size)
    {
        // The box is centered on the origin. Random.value lies in 0 to 1, is shifted to -0.5 to
        // 0.5, and is then scaled. A size of (4, 2) gives x in -2 to 2 and y in -1 to 1, and z is
        // always 0.
        return new Vector3(
            (UnityEngine.Random.value - 0.5f) * size.x,
            (UnityEngine.Random.value - 0.5f) * size.y,
            0
        );
    }

    /// <summary>
    /// Gets angle between 2 vectors
    /// </summary>
    /// <param name="vec1"></param>
    /// <param name="vec2"></param>
    /// <returns></returns>
    public static float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        // Vector2.Angle returns only 0 to 180 degrees, so the sign comes from the vertical order
        // of the points. A target below vec1 gives a positive angle, and a target above or level
        // gives a negative one. Example: vec1 (0,0) and vec2 (0,1) give difference (0,1), angle 90
        // and sign -1, so the result is -90. For vec2 (-1,0) the result is -180.
        Vector2 diference = vec2 - vec1;
        float sign = (vec2.y < vec1.y) ? 1.0f : -1.0f;
        return Vector2.Angle(Vector2.right, diference) * sign;
    }

    /// <summary>
    /// Used for positive or negative flash text
    /// </summary>
    /// <param name="number"></param>
    /// <param name="withParenthesis"></param>
    /// <returns></returns>
    public static string PositiveOrNegativeArrowsWithText(float number, bool withParenthesis = true, bool showZero = true)
    {
        // Zero counts as an increase, or shows nothing when showZero is false. A negative value is
        // shown as its rounded magnitude in red with the decrease icon.
        string s = "";
        // The zero check uses the rounded value, so with showZero false both 0.4 and -0.4 return
        // an empty string.
        if (!showZero && Mathf.Round(number) == 0)
        {
            return s;
        }
        // Both layouts print the rounded magnitude, and the parenthesized form wraps the icon and
        // number together. Example: -2.6 becomes the decrease sprite followed by 3 in red, and 2.4
        // becomes the increase sprite followed by 2.
        if (withParenthesis)
        {
            // The sign test uses the unrounded number, so -0.4 with showZero true shows the
            // decrease icon with a red 0.
            if (number >= 0)
            {
                s = "(<sprite name=\"increase\">" + Mathf.Round(number) + ")";
            }
            else
            {
                s = $"(<sprite name=\"decrease\"><color=#cc0000>" + Mathf.Round(-number) + $"</color>)";
            }
        }
        else
        {
            if (number >= 0)
            {
                s = $"<sprite name=\"increase\">" + Mathf.Round(number);
            }
            else
            {
                s = $"<sprite name=\"decrease\"><color=#cc0000>" + Mathf.Round(-number) + $"</color>";
            }
        }

        return s;
    }


    /// <summary>
    /// Translates rgb val to byte for converting via hex
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    private static byte ToByte(float f)
    {
        // Clamping keeps out-of-range channels, such as HDR values above 1 or negatives, inside 0
        // to 1 before scaling. The cast truncates, so 0.999 maps to 254 and only exactly 1 reaches
        // 255.
        f = Mathf.Clamp01(f);
        return (byte)(f * 255);
    }

    /// <summary>
    /// Converts string to enum type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="text"></param>
    /// <returns></returns>
    public static T GetEnumFromString<T>(this string text)
    {
        // Parsing ignores case, so "fire" and "FIRE" both match. T must be an enum type, and
        // Enum.Parse throws when the text names no member.
        return (T)Enum.Parse(typeof(T), text, true);
    }

    /// <summary>
    /// Creates a debuff icon based off the resist type, spawns in world
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static UiElementWithTooltip GetDebuffIconImage(ResistType type)
    {

        // The buff icon prefab is created at the world origin with no parent. The caller must
        // attach the returned element to a canvas for it to appear in the UI.
        GameObject g = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Combat/Buffs/BuffIcon/BuffIcon.prefab"), Vector3.zero, Quaternion.identity);
        Image tex = g.GetComponentInChildren<Image>();
        // The sprite path indexes Resist.LargeIconPrefab with the enum's integer value, so that
        // array must stay in the same order as ResistType.
        string path = BuffBase.RESOURCE_STATUS_FOLDER + Resist.LargeIconPrefab[(int)type] + ".png";
        tex.sprite = Loader.Instance.LoadSpriteAsset(path, BundleEnum.UiArt);
        
        // Returns the tooltip component from the root object. The Image set above is the first one
        // found on the root or its children.
        return g.GetComponent<UiElementWithTooltip>();
    }

    /// <summary>
    /// Used for getting names from json dialogue
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string InsertNpcNames(string text)
    {
        // Each pass removes the span from the first '{' to the first '}'. Only a group of the form
        // npcName:id whose id resolves to a global NPC is replaced by that NPC's name. Any other
        // group, or an unknown id, is simply deleted. Example: "Ask {npcName:guard} now" becomes
        // "Ask ", then the name, then " now".
        while (true)
        {
            int pointFour = text.IndexOf('{');
            // The loop stops once either brace is missing, so an unmatched '{' or '}' stays in the
            // returned text.
            if (pointFour == -1)
                break;
            int pointFIve = text.IndexOf('}');
            if (pointFIve == -1)
                break;

            string valueContainer = text.Substring(pointFour + 1, pointFIve - pointFour - 1);
            text = text.Remove(pointFour, pointFIve - pointFour + 1);
            string[] vals = valueContainer.Split(':');

            if (vals[0] == "npcName")
            {
                EventNpcData d = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(vals[1]);
                if (d != null)
                {
                    text = text.Insert(pointFour, d.Name);
                }
            }
        }

        return text;

    }

    /// <summary>
    /// Used for getting listings from CSV, even master character list and Protagonist list
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static List<string> GetDataFromFiles(string file)
    {
        // Splits the file into top-level records by tracking brace depth one character at a time.
        // Whenever the depth is zero after a non-space character, the buffered text becomes one
        // entry. A whole {...} block is therefore one string, and each non-space character outside
        // braces, including newlines and commas, becomes its own entry. Spaces before a block stay
        // attached to it. Example: "{a} {b}" yields "{a}" and " {b}".
        int braceDepth = 0;
        string fileText;
        // The using block disposes the reader before parsing starts, so the file is closed once
        // its text is in memory. A missing file throws from the StreamReader constructor.
        using (StreamReader reader = new StreamReader(file))
        {
            fileText = reader.ReadToEnd();
        }
        List<string> content = new List<string>();
        StringBuilder sb = new StringBuilder();
        foreach (char c in fileText)
        {

            if (c == '{')
                braceDepth++;

            else if (c == '}')
                braceDepth--;

            sb.Append(c);

            if (braceDepth == 0 && c != ' ')
            {
                content.Add(sb.ToString());
                sb.Clear();
            }
        }

        return content;
    }

    /// <summary>
    /// Used for sizing waypoint arrows
    /// </summary>
    /// <param name="rt"></param>
    /// <param name="left"></param>
    public static void RectSetLeft(this RectTransform rt, float left)
    {
        // offsetMin is the lower-left corner's offset from its anchors. This call moves only the
        // left edge and keeps the bottom value.
        rt.offsetMin = new Vector2(left, rt.offsetMin.y);
    }

    /// <summary>
    /// Used for sizing waypoint arrows
    /// </summary>
    /// <param name="rt"></param>
    /// <param name="right"></param>
    public static void RectSetRight(this RectTransform rt, float right)
    {
        // offsetMax measures the upper-right corner outward from its anchors, so the right inset
        // is negated. RectSetRight(rt, 10) stores -10 and pulls the right edge 10 units inward.
        rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
    }

    /// <summary>
    /// Used for sizing waypoint arrows
    /// </summary>
    /// <param name="rt"></param>
    /// <param name="top"></param>
    public static void RectSetTop(this RectTransform rt, float top)
    {
        // The top edge is negated the same way, so a positive top moves the edge down, inside its
        // anchor.
        rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
    }

    /// <summary>
    /// Used for sizing waypoint arrows
    /// </summary>
    /// <param name="rt"></param>
    /// <param name="bottom"></param>
    public static void RectSetBottom(this RectTransform rt, float bottom)
    {
        // The bottom edge lives in offsetMin and is stored as given, so a positive value raises
        // it.
        rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
    }

    /// <summary>
    /// The same for a colour written as an unsigned literal (0xRRGGBB).
    /// </summary>
    public static Color HexToColor(uint hex)
    {
        // In the default unchecked context the cast to Int32 keeps the bits. The masks below read
        // only the low three bytes, so a 0xAARRGGBB value has its top byte ignored.
        return HexToColor((Int32)hex);
    }

    /// <summary>
    /// Hex to color conversion
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    public static Color HexToColor(Int32 hex)
    {
        // Each channel is shifted down, masked to one byte and scaled to 0 to 1, and the result
        // has alpha 1. Example: 0xFF8000 gives r 1, g 128/255 (about 0.502) and b 0.
        float r = ((hex >> 16) & 0xff) / 255f;
        float g = ((hex >> 8) & 0xff) / 255f;
        float b = ((hex >> 0) & 0xff) / 255f;
        return new Color(r, g, b);
    }

    /// <summary>
    /// Used to copy a sprite into a separate texture .. makes landmark art
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Texture2D DuplicateTexture(Texture2D source)
    {
        // Copies the texture through the GPU. The source is blitted into a temporary render
        // texture, which is made active so ReadPixels can copy it into a new CPU-side Texture2D.
        // This path works even when the source texture is not marked readable.
        RenderTexture renderTex = RenderTexture.GetTemporary(
                    source.width,
                    source.height,
                    0,
                    RenderTextureFormat.Default,
                    RenderTextureReadWrite.Linear);

        Graphics.Blit(source, renderTex);
        // The previously active render texture is saved here and restored after the read, and the
        // temporary one is released back to the pool. The call therefore leaves the global render
        // state as it found it.
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = renderTex;
        Texture2D readableText = new Texture2D(source.width, source.height);
        readableText.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        // Apply uploads the copied pixels, so the new texture can be used for rendering as well as
        // for reading pixels.
        readableText.Apply();
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(renderTex);
        return readableText;
    }

    /// <summary>
    /// Creates I,IV roman numbers
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string intToRoman(int num)
    {
        // Looks up one table per decimal digit and joins the results. num must be 0 to 3999 to
        // stay inside the thousands table, and 0 returns an empty string. Example: 1994 gives M
        // from thousands[1], CM from hundreds[9], XC from tens[9] and IV from ones[4], so MCMXCIV.
        string[] thousands = new string[] { "", "M", "MM", "MMM" };
        string[] hundreds = new string[] { "", "C", "CC", "CCC",
                                "CD", "D", "DC", "DCC", "DCCC", "CM" };
        string[] tens = new string[] { "", "X", "XX", "XXX", "XL", "L",
                            "LX", "LXX", "LXXX", "XC" };
        string[] ones = new string[] { "", "I", "II", "III", "IV", "V",
                            "VI", "VII", "VIII", "IX" };

        string thousand = thousands[num / 1000];
        string hundred = hundreds[(num % 1000) / 100];
        string ten = tens[(num % 100) / 10];
        string one = ones[num % 10];

        string ans = thousand + hundred + ten + one;
        return ans;
    }

    /// <summary>
    /// String generator for json dialogue
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string ReplaceTags(string text)
    {
        // Null input is treated as empty, so the Replace calls below never run on null.
        if (text == null)
            text = "";

        // Simple tokens are replaced first. CurrentYear reads WorldInfo.Instance, so that
        // singleton must exist even when the text has no year tag.
        text = text.Replace("[CurrentYear]", WorldInfo.Instance.CurrentYear.ToString());

        //Coin icon
        text = text.Replace("[coin]", Utility.CoinAbbrev);
        text = text.Replace("[tempName]", QuestAndDialogueLoader.TempName);
        // When a global NPC lookup returns null, the null-conditional passes null to Replace,
        // which removes the tag instead of leaving it in the text.
        text = text.Replace("[FNameAdvisor]", ScriptedDialogueSceneManager.Instance.GetGlobalNpc("CompanyAdvisor")?.Name);
        text = text.Replace("[FNameMerchant]", ScriptedDialogueSceneManager.Instance.GetGlobalNpc("CompanyMerchant")?.Name);
        // Only groups that start exactly with {npcName: are handled, and the closing brace is
        // searched from that point. Other brace groups are left alone, unlike in InsertNpcNames.
        // Each group found is removed and, when its id resolves, replaced by the NPC's name. An
        // unknown id leaves nothing behind.
        while (true)
        {
            int pointFour = text.IndexOf("{npcName:");
            if (pointFour == -1)
            {
                break;
            }

            int pointFIve = text.IndexOf('}', pointFour);
            // Without a closing brace the loop stops, and the partial tag stays in the text.
            if (pointFIve == -1)
            {
                break;
            }

            string valueContainer = text.Substring(pointFour + 1, pointFIve - pointFour - 1);
            text = text.Remove(pointFour, pointFIve - pointFour + 1);
            // The split keeps the part after the first colon, which is the whole id unless the id
            // itself contains a colon.
            string npcId = valueContainer.Split(':')[1];
            EventNpcData c = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(npcId);
            if (c != null)
            {
                text = text.Insert(pointFour, c.Name);
            }
        }

        return text;
    }

    /// <summary>
    /// Used for events
    /// </summary>
    /// <param name="text"></param>
    /// <param name="eventObject"></param>
    /// <returns></returns>
    public static string ReplaceTagsInStringForScriptedEvents(string text, ScriptedEventObject eventObject)
    {
        // Generic tags are replaced first, then the indexed character tokens. textToFind holds
        // each token's prefix for searching, and textToFindCompiled holds the full token, whose
        // length is used for removal. One index character is expected between the prefix and the
        // closing bracket. Example: [FNameP1] is removed as nine characters and replaced by the
        // second character's first name.
        text = ReplaceTags(text);

        string[] textToFind = new string[] { "[FNameP",
                                             "[FLNameP",
                                             "[FNameC",
                                             "[FNameA",
                                             "[PronounSing",
                                             "[PronounObj",
                                             "[PronounPoss",
                                             "[pronounSing",
                                             "[pronounObj",
                                             "[pronounPoss",
                                             "[BirthTown"};
        string[] textToFindCompiled = new string[] { "[FNameP#]",
                                                     "[FLNameP#]",
                                                     "[FNameC#]",
                                                     "[FNameA#]",
                                                     "[PronounSing#]",
                                                     "[PronounObj#]",
                                                     "[PronounPoss#]",
                                                     "[pronounSing#]",
                                                     "[pronounObj#]",
                                                     "[pronounPoss#]",
                                                     "[BirthTown#]"};

        // On the world map or inside a city, an event with no involved characters gets the whole
        // guild roster added to its list. This changes the event object for later calls too. If
        // the roster is also empty, the text returns with its indexed tokens untouched.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP || CityViewerController.Instance.IsInCity)
        {
            if (eventObject.CharactersInvolved.Count == 0)
            {
                eventObject.CharactersInvolved.AddRange(GuildManager.Instance.GetRoster());
                if (eventObject.CharactersInvolved.Count == 0)
                    return text;
            }
        }

        // Runs repeated passes. Each pass handles the first occurrence of every prefix, in array
        // order, and another pass follows while any prefix was found. A case that cannot resolve
        // its index sets exitLoop to true. That ends the passes unless a prefix handled later in
        // the same pass sets it back to false.
        bool exitLoop = false;
        while (!exitLoop)
        {
            exitLoop = true;
            for (int x = 0; x < textToFind.Length; x++)
            {
                int indexOfString = text.IndexOf(textToFind[x]);
                if (indexOfString != -1) // exists in string
                {
                    exitLoop = false;
                    switch (x)
                    {
                        case 0: //FNameP
                            // The character right after the prefix is read as the index, so only
                            // digits 0 to 9 can be expressed. A character that is not a digit
                            // falls back to index 0.
                            char indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out int result))
                            {
                                result = 0;
                            }

                            IList<BaseClass> fNameP;

                            // Involved characters take precedence. Only when the event has none
                            // does the name come from the live party, and for this token only its
                            // living members are used.
                            if (eventObject.CharactersInvolved.Count != 0)
                            {
                                fNameP = eventObject.CharactersInvolved;
                            }
                            else
                            {
                                fNameP = PartyManager.Instance.GetCurrentAliveParty();
                            }
                            // An index past the end of the chosen list leaves the token in place
                            // and marks the pass as the last one.
                            if (result >= fNameP.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass charInfoFNameP = fNameP[result];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, charInfoFNameP.CharacterInfo.FirstName);
                            break;

                        case 1: //FLNameP
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }

                            IList<BaseClass> indexByLastNameIndex;
                            if (eventObject.CharactersInvolved.Count != 0)
                            {
                                indexByLastNameIndex = eventObject.CharactersInvolved;
                            }
                            else
                            {
                                // Unlike [FNameP], this token and the pronoun and birth-town
                                // tokens fall back to the whole current party, not just its living
                                // members.
                                indexByLastNameIndex = PartyManager.Instance.GetCurrentParty();
                            }
                            if (result >= indexByLastNameIndex.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass LastNameIndexValue = indexByLastNameIndex[result];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, LastNameIndexValue.CharacterInfo.FirstLastName);
                            break;
                        case 2: //FNameC
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }

                            // [FNameC0] is looked up as a guild special character with id
                            // mainChar0, and [FNameC1] as a global NPC with id mainChar1. Any
                            // other digit leaves the token in place and marks the pass as the last
                            // one.
                            string[] mainCharacters = new string[] { "mainChar0", "mainChar1" };

                            //Use this for finding guild members
                            if (result == 0)
                            {
                                BaseClass character = GuildManager.Instance.GetSpecialCharacter(mainCharacters[result]);
                                text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                                text = text.Insert(indexOfString, character.CharacterInfo.FirstName);
                            }
                            else if (result == 1)
                            {
                                EventNpcData character = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(mainCharacters[result]);
                                text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                                text = text.Insert(indexOfString, character.Name);
                            }
                            else
                            {
                                exitLoop = true;
                            }
                            break;

                        case 3: //FNameA
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }

                            // [FNameA0] to [FNameA3] map to the four antagonist NPC ids. The digit
                            // is not checked against this array's length, so it must be 0 to 3.
                            string[] antagonists = new string[] { "mainAnt0", "mainAnt1", "mainAnt2", "mainAnt3" };

                            //Use this for finding NPCS
                            EventNpcData antagonist = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(antagonists[result]);
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, antagonist.Name);
                            break;
                        // Capitalized pronoun tokens read the PronounSingular, PronounObjective
                        // and PronounPossessive properties. The lowercase tokens in cases 7 to 9
                        // read the lowercase-named properties of the same character, so a text
                        // picks its casing through the token it uses.
                        case 4: //PronounSing
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }
                            IList<BaseClass> pronounSingListTop;

                            if (eventObject.CharactersInvolved.Count != 0)
                            {
                                pronounSingListTop = eventObject.CharactersInvolved;
                            }
                            else
                            {
                                pronounSingListTop = PartyManager.Instance.GetCurrentParty();
                            }
                            if (result >= pronounSingListTop.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass pronounSingV = pronounSingListTop[result];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, pronounSingV.CharacterInfo.PronounSingular);
                            break;
                        case 5: //PronounObj
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }
                            IList<BaseClass> pronounObjListTop;

                            if (eventObject.CharactersInvolved.Count != 0)
                            {
                                pronounObjListTop = eventObject.CharactersInvolved;
                            }
                            else
                            {
                                pronounObjListTop = PartyManager.Instance.GetCurrentParty();
                            }
                            if (result >= pronounObjListTop.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass pronounObjValue = pronounObjListTop[result];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, pronounObjValue.CharacterInfo.PronounObjective);
                            break;
                        case 6: //PronounPoss
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }
                            IList<BaseClass> pronounPossListTop;

                            if (eventObject.CharactersInvolved.Count != 0)
                            {
                                pronounPossListTop = eventObject.CharactersInvolved;
                            }
                            else
                            {
                                pronounPossListTop = PartyManager.Instance.GetCurrentParty();
                            }
                            if (result >= pronounPossListTop.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass pronounPossValue = pronounPossListTop[result];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, pronounPossValue.CharacterInfo.PronounPossessive);
                            break;
                        case 7: //pronounSing
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }
                            IList<BaseClass> pronounSingListBottom;

                            if (eventObject.CharactersInvolved.Count != 0)
                            {
                                pronounSingListBottom = eventObject.CharactersInvolved;
                            }
                            else
                            {
                                pronounSingListBottom = PartyManager.Instance.GetCurrentParty();
                            }
                            if (result >= pronounSingListBottom.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass pronounSingValue = pronounSingListBottom[result];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, pronounSingValue.CharacterInfo.pronounSingular);
                            break;
                        case 8: //pronounObj
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }
                            IList<BaseClass> pronounObjListBottom;

                            if (eventObject.CharactersInvolved.Count != 0)
                            {
                                pronounObjListBottom = eventObject.CharactersInvolved;
                            }
                            else
                            {
                                pronounObjListBottom = PartyManager.Instance.GetCurrentParty();
                            }
                            if (result >= pronounObjListBottom.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass pronounObjValueBottom = pronounObjListBottom[result];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, pronounObjValueBottom.CharacterInfo.pronounObjective);
                            break;
                        case 9: //pronounPoss
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }
                            IList<BaseClass> pronounPossListBottom;

                            if (eventObject.CharactersInvolved.Count != 0)
                            {
                                pronounPossListBottom = eventObject.CharactersInvolved;
                            }
                            else
                            {
                                pronounPossListBottom = PartyManager.Instance.GetCurrentParty();
                            }
                            if (result >= pronounPossListBottom.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass pronounPossValueBottom = pronounPossListBottom[result];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, pronounPossValueBottom.CharacterInfo.pronounPossessive);
                            break;
                        // Each birth-town token looks up the chosen character's PlaceOfBirth id in
                        // the realm's city dictionary.
                        case 10: //birthPlace
                            indexNumberChar = text[indexOfString + textToFind[x].Length];
                            if (!int.TryParse(indexNumberChar.ToString(), out result))
                            {
                                result = 0;
                            }

                            IList<BaseClass> birthPlaceV;

                            if (eventObject.CharactersInvolved.Count != 0)
                            {
                                birthPlaceV = eventObject.CharactersInvolved;
                            }
                            else
                            {
                                birthPlaceV = PartyManager.Instance.GetCurrentParty();
                            }
                            if (result >= birthPlaceV.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass charInfoBirthPlace = birthPlaceV[result];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            CityDetails townDetails;
                            // When the stored id matches no city, a random city is chosen and its
                            // id is written back to the character's PlaceOfBirth. Later texts then
                            // name the same town for that character.
                            if (!RealmSimManager.Instance.CitiesDictionary.TryGetValue(charInfoBirthPlace.CharacterInfo.PlaceOfBirth, out townDetails))
                            {
                                townDetails = RealmSimManager.Instance.GetRandomCity(true);
                                charInfoBirthPlace.CharacterInfo.PlaceOfBirth = townDetails.UniqueId;
                            }
                            text = text.Insert(indexOfString, townDetails.CityNameDisplay);
                            break;
                    }
                }
            }
        }

        return text;
    }

    /// <summary>
    /// Used for json dialogue with players and allies
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string ReplaceTagsInStringForDialogue(string text)
    {
        // A lighter replacer for conversations that handles only the four name tokens. The index
        // digit is read with int.Parse, so a character that is not a digit after a prefix throws
        // instead of falling back to 0.
        text = ReplaceTags(text);

        string[] textToFind = new string[] { "[FNameP",
                                             "[FLNameP",
                                             "[FNameC",
                                             "[FNameA"};
        string[] textToFindCompiled = new string[] { "[FNameP#]",
                                                     "[FLNameP#]",
                                                     "[FNameC#]",
                                                     "[FNameA#]" };

        // Passes work as in ReplaceTagsInStringForScriptedEvents: each pass handles the first
        // occurrence of each prefix, and another pass follows while any prefix was found.
        bool exitLoop = false;
        while (!exitLoop)
        {
            exitLoop = true;
            for (int x = 0; x < textToFind.Length; x++)
            {
                int indexOfString = text.IndexOf(textToFind[x]);
                if (indexOfString != -1) // exists in string
                {
                    exitLoop = false;
                    switch (x)
                    {
                        case 0: //FNameP
                            // In an ENTIRE_PARTY dialogue the index selects from the alive party,
                            // and an index past its end falls back to the first member instead of
                            // leaving the token. Other dialogues use the index to pick an entry in
                            // the dialogue's RequiredPartyMembers and look that player up by id.
                            int indexNumber = int.Parse(text[indexOfString + textToFind[x].Length].ToString());
                            BaseClass charInfoFNameP = null;
                            if (ConversationManager.Instance.CurrentDialogueObject.PartyMakeupReq == PartyMakeupEnum.ENTIRE_PARTY)
                            {
                                IList<BaseClass> FNamePCL = PartyManager.Instance.GetCurrentAliveParty(true);
                                if (indexNumber >= FNamePCL.Count)
                                {
                                    indexNumber = 0;//If not enough party members, use first index
                                }
                                charInfoFNameP = FNamePCL[indexNumber];
                            }
                            else
                            {
                                charInfoFNameP = PartyManager.Instance.GetPlayerById(ConversationManager.Instance.CurrentDialogueObject.RequiredPartyMembers[indexNumber].playerId);
                            }
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, charInfoFNameP.CharacterInfo.FirstName);
                            break;
                        case 1: //FLNameP
                            indexNumber = int.Parse(text[indexOfString + textToFind[x].Length].ToString());
                            // The full-name token uses the whole current party. When the index is
                            // past its end, the token stays in place.
                            IList<BaseClass> FLNamePartyList = PartyManager.Instance.GetCurrentParty();
                            if (indexNumber >= FLNamePartyList.Count)
                            {
                                exitLoop = true;
                                break;
                            }
                            BaseClass FLNamePLL = FLNamePartyList[indexNumber];
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, FLNamePLL.CharacterInfo.FirstLastName);
                            break;
                        case 2: //FNameC
                            indexNumber = int.Parse(text[indexOfString + textToFind[x].Length].ToString());

                            // Uses the same special-character and antagonist ids as the event
                            // replacer: digit 0 is a guild character, digit 1 is a global NPC, and
                            // antagonists are indexed 0 to 3.
                            string[] mainCharacters = new string[] { "mainChar0", "mainChar1" };

                            //Use this for finding guild members
                            if (indexNumber == 0)
                            {
                                BaseClass character = GuildManager.Instance.GetSpecialCharacter(mainCharacters[indexNumber]);
                                text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                                text = text.Insert(indexOfString, character.CharacterInfo.FirstName);
                            }
                            else if (indexNumber == 1)
                            {
                                EventNpcData character = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(mainCharacters[indexNumber]);
                                text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                                text = text.Insert(indexOfString, character.Name);
                            }
                            else
                            {
                                exitLoop = true;
                            }
                            break;

                        case 3: //FNameA
                            indexNumber = int.Parse(text[indexOfString + textToFind[x].Length].ToString());

                            string[] antagonists = new string[] { "mainAnt0", "mainAnt1", "mainAnt2", "mainAnt3" };

                            //Use this for finding NPCS
                            EventNpcData antagonist = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(antagonists[indexNumber]);
                            text = text.Remove(indexOfString, textToFindCompiled[x].Length);
                            text = text.Insert(indexOfString, antagonist.Name);
                            break;
                    }
                }
            }
        }

        return text;
    }


    /// <summary>
    /// Used for making an arrow object and shoot it at location
    /// </summary>
    /// <param name="startPosition"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public static void ShootArrowAtTargetAnimForCutscenes(Vector3 startPosition, Vector3 position, float speed)
    {
        // Spawns an arrow at the start position and aims it at the target. The flight then runs in
        // DoArrowAnim on the SystemsManager coroutine runner, so this call returns before the
        // arrow lands.
        GameObject arrow = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/Objects/ArrowProjectile.prefab"));
        arrow.transform.position = startPosition;
        // The sprite is mirrored on x, so its nose points along local -x. The extra 180 degrees
        // applied below turns that mirrored nose toward the target.
        arrow.transform.localScale = new Vector3(-1, 1, 1);
        Vector3 dir = position - arrow.transform.position;
        // Atan2 gives the target direction in the XY plane, in degrees.
        // LookRotation(Vector3.forward) is the identity rotation, so only the z rotation matters.
        // Example: a target straight up gives 90, which becomes 270 after the offset.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.LookRotation(Vector3.forward);
        q *= Quaternion.Euler(0f, 0, angle + 180);
        arrow.transform.localRotation = q;
        SystemsManager.Instance.StartChildCoroutine(DoArrowAnim(position, arrow, speed));
    }

    /// <summary>
    /// Used for showing arrows moving and thunking
    /// </summary>
    /// <param name="fireAtPosition"></param>
    /// <param name="arrow"></param>
    /// <returns></returns>
    public static IEnumerator DoArrowAnim(Vector3 fireAtPosition, GameObject arrow, float speed)
    {
        // Flight time is distance / 1500 * speed, so speed multiplies the duration and larger
        // values slow the arrow. 750 units at speed 2 take 1 second.
        FModSounds.Instance.PlayOneShot(FModEvents.ArrowReleased);
        Vector3Tween tween = new Vector3Tween();
        float distToMove = Vector3.Distance(fireAtPosition, arrow.transform.position);
        tween.Start(arrow.transform.position, fireAtPosition, (distToMove / 1500f) * speed, ScaleFuncs.Linear);
        // The tween is stepped by frame time and its value is copied to the arrow each frame until
        // it finishes, so the arrow ends exactly on the target position.
        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            arrow.transform.position = tween.CurrentValue;
            yield return null;
        }
        // Clearing this flag after the flight lets the cutscene logic that waits on the attack
        // animation continue. It is cleared before the hit sound plays and the arrow is destroyed.
        QuestAndDialogueLoader.Instance.WaitOnCharacterAttackAnimToFinish = false;
        FModSounds.Instance.PlayOneShot(FModEvents.HitByArrow);
        GameObject.Destroy(arrow);
    }

    /// <summary>
    /// Trig length
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    public static double GetLengthOfLine(Vector2 start, Vector2 end)
    {
        // Euclidean distance in double precision. It equals Vector2.Distance apart from precision.
        return Math.Sqrt(Math.Pow(end.x - start.x, 2) + Math.Pow(end.y - start.y, 2));
    }

    /// <summary>
    /// Rounds to nearest #
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Vector3 RoundVectorToNearestWhole(Vector3 v)
    {
        // Mathf.Round sends exact halves to the even neighbor, so 2.5 becomes 2 and 3.5 becomes 4.
        // RoundToInt above rounds halves away from zero.
        return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
    }

    /// <summary>
    /// Clas names
    /// </summary>
    /// <param name="className"></param>
    /// <returns></returns>
    public static string CharacterClassNameFromType(string className)
    {
        // The key is built from the class name, so "Guardian" looks up tio_ClassNameGuardian.
        return LocalizationManager.GetTranslation("tio_ClassName" + className);
    }

    /// <summary>
    /// item classificatiosn
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public static string ItemClassificationFromType(string itemType)
    {
        // Weapon types return localized names from I2's generated ScriptLocalization terms. Armor
        // and shield types return fixed English text, and an unknown type string is returned as
        // given.
        switch (itemType)
        {
            case "polearm":
                return I2.Loc.ScriptLocalization.tio_weaponTypePolearm;
            case "sword":
                return I2.Loc.ScriptLocalization.tio_weaponTypeSword;
            case "twoHandedSword":
                return I2.Loc.ScriptLocalization.tio_weaponType2hSword;
            case "bow":
                return I2.Loc.ScriptLocalization.tio_weaponTypeBow;
            case "fistWeapon":
                return I2.Loc.ScriptLocalization.tio_weaponTypeFist;
            case "lute":
                return I2.Loc.ScriptLocalization.tio_weaponTypeLute;
            case "wand":
                return I2.Loc.ScriptLocalization.tio_weaponTypeWand;
            case "staff":
                return I2.Loc.ScriptLocalization.tio_weaponTypeStaff;
            case "light":
                return "Light Armor";
            case "medium":
                return "Medium Armor";
            case "heavy":
                return "Heavy Armor";
            case "shield":
                return "Shield";
        }

        return itemType;
    }

    /// <summary>
    /// Used for adding characters to a staging object and also returns character
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static BaseClass AddCharacterToObject(BaseUnitStageObject obj, string id)
    {
        // Builds a player class instance from its exact, case-sensitive class name and initializes
        // it. The id must be one of the eight names below, because any other id leaves cc null and
        // the Init call then throws.
        BaseClass cc = null;
        switch (id)
        {
            case "Stormcaller":
                cc = new Stormcaller();
                break;
            case "Pugilist":
                cc = new Pugilist();
                break;
            case "Huntress":
                cc = new Huntress();
                break;
            case "Balladeer":
                cc = new Balladeer();
                break;
            case "Icebinder":
                cc = new Icebinder();
                break;
            case "Valkyrie":
                cc = new Valkyrie();
                break;
            case "Guardian":
                cc = new Guardian();
                break;
            case "Pyrolancer":
                cc = new Pyrolancer();
                break;
        }

        cc.Init();

        // The stage object is optional. Passing null just creates and returns the initialized
        // character.
        if (obj != null)
        {
            obj.SetCharacterClassObject(cc);
        }

        return cc;
    }

    /// <summary>
    /// Job naming for display versions
    /// </summary>
    /// <param name="j"></param>
    /// <returns></returns>
    public static string GetJobNameFromEnum(CharacterJobEnum j)
    {
        // Only FieldMedic needs a spaced display name. Every other job shows its enum member name
        // unchanged.
        if (j == CharacterJobEnum.FieldMedic)
        {
            return "Field Medic";
        }

        return j.ToString();
    }

    /// <summary>
    /// add enemy to stage object
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="id"></param>
    /// <param name="initRightAway"></param>
    /// <returns></returns>
    public static BaseEnemy AddEnemyToObject(BaseUnitStageObject obj, EnemyIds id, bool initRightAway, EnemyVariantType variantType = EnemyVariantType.Normal, bool isCodex = false)
    {
        // Creates the enemy for an id, sets its variant and can initialize it. Every id passed in
        // needs a case here, because an id without one leaves enemy null and the variant
        // assignment throws.
        BaseEnemy enemy = null;
        switch (id)
        {
            case EnemyIds.DiseasedBrightmane:
                enemy = new DiseasedBrightmane();
                break;
            case EnemyIds.CorruptedBrightmane:
                enemy = new CorruptedBrightmane();
                break;
            case EnemyIds.DiseasedCharion:
                enemy = new DiseasedCharion();
                break;
            case EnemyIds.CorruptedCharion:
                enemy = new CorruptedCharion();
                break;
            case EnemyIds.DiseasedHoarwulf:
                enemy = new DiseasedHoarwulf();
                break;
            case EnemyIds.CorruptedHoarwulf:
                enemy = new CorruptedHoarwulf();
                break;
            case EnemyIds.HouseScout:
                enemy = new HouseScout();
                break;
            case EnemyIds.HousePikeman:
                enemy = new HousePikeman();
                break;
            case EnemyIds.Skeleton:
                enemy = new SkeletonEnemy();
                break;
            case EnemyIds.SkeletonArcher:
                enemy = new SkeletonArcherEnemy();
                break;
            case EnemyIds.SkeletonBrute:
                enemy = new SkeletonBruteEnemy();
                break;
            case EnemyIds.SoulConjurer:
                enemy = new SoulConjurerEnemy();
                break;
            case EnemyIds.DeathLord:
                enemy = new NecromancerBoss();
                break;
            case EnemyIds.Necrocat:
                enemy = new NecrocatEnemy();
                break;
            case EnemyIds.Undead:
                enemy = new UndeadEnemy();
                break;
            case EnemyIds.BountyHunter:
                enemy = new BountyHunterEnemy();
                break;
            case EnemyIds.OutlawEnforcer:
                enemy = new OutlawEnforcer();
                break;
            case EnemyIds.OutlawScout:
                enemy = new OutlawScout();
                break;
            case EnemyIds.VanguardSoldier:
                enemy = new VanguardSoldier();
                break;
            case EnemyIds.Adventurer:
                enemy = new Adventurer();
                break;
            case EnemyIds.RisenGhoul:
                enemy = new RisenGhoul();
                break;
            case EnemyIds.RisenFamiliar:
                enemy = new RisenFamiliar();
                break;
            case EnemyIds.Anguished:
                enemy = new Anguished();
                break;
            case EnemyIds.SpectralPhalanx:
                enemy = new SpectralPhalanx();
                break;
            case EnemyIds.SpectralMatriarch:
                enemy = new SpectralMatriarch();
                break;
            case EnemyIds.Taskmaster:
                enemy = new Taskmaster();
                break;
            case EnemyIds.Eater:
                enemy = new Eater();
                break;
            case EnemyIds.OutlawMarksman:
                enemy = new OutlawMarksman();
                break;
            case EnemyIds.AncientFamiliar:
                enemy = new AncientFamiliar();
                break;
            case EnemyIds.MercArcher:
                enemy = new MercArcher();
                break;
            case EnemyIds.HedgeKnight:
                enemy = new HedgeKnight();
                break;
            case EnemyIds.Warlord:
                enemy = new Warlord();
                break;
            case EnemyIds.WarlordPoweredUp:
                enemy = new WarlordPoweredUp();
                break;
            case EnemyIds.MercSwordsman:
                enemy = new MercSwordsman();
                break;
            case EnemyIds.Ritualist:
                enemy = new Ritualist();
                break;
            case EnemyIds.OutlawBackstabber:
                enemy = new OutlawBackstabber();
                break;
            case EnemyIds.RisenWarden:
                enemy = new RisenWarden();
                break;
            case EnemyIds.RisenSoldier:
                enemy = new RisenSoldier();
                break;
            case EnemyIds.Hag:
                enemy = new Hag();
                break;
            case EnemyIds.Bloodhound:
                enemy = new Bloodhound();
                break;
            case EnemyIds.OutlawTrapper:
                enemy = new OutlawTrapper();
                break;
            case EnemyIds.OutlawThug:
                enemy = new OutlawThug();
                break;
            case EnemyIds.OutlawMarauder:
                enemy = new OutlawMarauder();
                break;
            case EnemyIds.OutlawDeadeye:
                enemy = new OutlawDeadeye();
                break;
            case EnemyIds.OutlawChief:
                enemy = new OutlawChief();
                break;
            case EnemyIds.BlackSkullCaptain:
                enemy = new BlackSkullCaptain();
                break;
            case EnemyIds.BlackSkullHunter:
                enemy = new BlackSkullHunter();
                break;
            case EnemyIds.BlackSkullKnight:
                enemy = new BlackSkullKnight();
                break;
            case EnemyIds.BlackSkullJourneyman:
                enemy = new BlackSkullJourneyman();
                break;
            case EnemyIds.BlackSkullRitualist:
                enemy = new BlackSkullRitualist();
                break;
            case EnemyIds.BlackSkullGrenadier:
                enemy = new BlackSkullGrenadier();
                break;
            case EnemyIds.BlackSkullMarksman:
                enemy = new BlackSkullMarksman();
                break;
            case EnemyIds.RebelKnight:
                enemy = new RebelKnight();
                break;
            case EnemyIds.RebelBannerman:
                enemy = new RebelBannerman();
                break;
            case EnemyIds.RebelCommander:
                enemy = new RebelCommander();
                break;
            case EnemyIds.RebelSkirmisher:
                enemy = new RebelSkirmisher();
                break;
            case EnemyIds.DiseasedWealdere:
                enemy = new DiseasedWealdere();
                break;
            case EnemyIds.CorruptedWealdere:
                enemy = new CorruptedWealdere();
                break;
            case EnemyIds.BlightedOverlord:
                enemy = new BlightedOverlord();
                break;
            case EnemyIds.BlightedCleaver:
                enemy = new BlightedCleaver();
                break;
            case EnemyIds.Woodsman:
                enemy = new Woodsman();
                break;
            case EnemyIds.CorruptedWretch:
                enemy = new CorruptedWretch();
                break;
            case EnemyIds.HardenedWretch:
                enemy = new HardenedWretch();
                break;
            case EnemyIds.HouseCommander:
                enemy = new HouseCommander();
                break;
            case EnemyIds.Warhound:
                enemy = new Warhound();
                break;
            case EnemyIds.HouseHornblower:
                enemy = new HouseHornblower();
                break;
            case EnemyIds.RisenGeneral:
                enemy = new RisenGeneral();
                break;
            case EnemyIds.AdultHoarwulf:
                enemy = new AdultHoarwulf();
                break;
            case EnemyIds.Seductress:
                enemy = new Seductress();
                break;
            case EnemyIds.DireHoarwulf:
                enemy = new DireHoarwulf();
                break;
            case EnemyIds.RisenScourge:
                enemy = new RisenScourge();
                break;
            case EnemyIds.YoungHoarwulf:
                enemy = new YoungHoarwulf();
                break;
            case EnemyIds.AncientWealdere:
                enemy = new AncientWealdere();
                break;
            case EnemyIds.BuckWealdere:
                enemy = new BuckWealdere();
                break;
            case EnemyIds.DoeWealdere:
                enemy = new DoeWealdere();
                break;
            case EnemyIds.CharionBehemoth:
                enemy = new CharionBehemoth();
                break;
            case EnemyIds.MatureCharion:
                enemy = new MatureCharion();
                break;
            case EnemyIds.CharionBroodling:
                enemy = new CharionBroodling();
                break;
            case EnemyIds.OutlawBladedancer:
                enemy = new OutlawBladedancer();
                break;
            case EnemyIds.Assassin:
                enemy = new Assassin();
                break;
            case EnemyIds.CorruptedNullbeast:
                enemy = new CorruptedNullbeast();
                break;
            case EnemyIds.DiseasedNullbeast:
                enemy = new DiseasedNullbeast();
                break;
            case EnemyIds.SpectralWeeper:
                enemy = new SpectralWeeper();
                break;
            case EnemyIds.NullbeastDisrupter:
                enemy = new NullbeastDisrupter();
                break;
            case EnemyIds.NullbeastPrime:
                enemy = new NullbeastPrime();
                break;
            case EnemyIds.NullbeastStalker:
                enemy = new NullbeastStalker();
                break;
            case EnemyIds.BrightmaneCub:
                enemy = new BrightmaneCub();
                break;
            case EnemyIds.BrightmaneHunter:
                enemy = new BrightmaneHunter();
                break;
            case EnemyIds.BrightmaneKing:
                enemy = new BrightmaneKing();
                break;
            case EnemyIds.Dreadknight:
                enemy = new Dreadknight();
                break;
            case EnemyIds.BlightedHulk:
                enemy = new BlightedHulk();
                break;
            case EnemyIds.BlightedWretch:
                enemy = new BlightedWretch();
                break;
            case EnemyIds.Temptress:
                enemy = new Temptress();
                break;
            case EnemyIds.Tormentor:
                enemy = new Tormentor();
                break;
            case EnemyIds.Flayer:
                enemy = new Flayer();
                break;
            case EnemyIds.HouseBannerman:
                enemy = new HouseBannerman();
                break;
            case EnemyIds.HouseKnight:
                enemy = new HouseKnight();
                break;
            case EnemyIds.HouseSkirmisher:
                enemy = new HouseSkirmisher();
                break;
            case EnemyIds.SpectralReaper:
                enemy = new SpectralReaper();
                break;
            case EnemyIds.SpectralSoulpiercer:
                enemy = new SpectralSoulpiercer();
                break;
            case EnemyIds.HouseGrenadier:
                enemy = new HouseGrenadier();
                break;
        }

        // The variant is set before Init, so initialization can read it. When initRightAway is
        // false, the caller must run Init later.
        enemy.Variant = variantType;

        if (initRightAway)
        {
            // Init is called with fixed arguments, and only the codex flag is passed through.
            enemy.Init(false, "", "", -1, isCodex);
        }

        if (obj != null)
        {
            obj.SetCharacterClassObject(enemy);
        }

        return enemy;
    }

    /// <summary>
    /// Used for getting a data from days left via string
    /// </summary>
    /// <param name="currentDaySinceStartOfTime"></param>
    /// <returns></returns>
    public static string GetDateString(int currentDaySinceStartOfTime)
    {
        // The calendar has four 30-day months, so a year is 120 days and day 0 is the 1st of the
        // first month of year 0. Example: day 135 gives month index 4 % 4 = 0, day 135 % 30 + 1 =
        // 16 and year 1. The result is 16 with its suffix, then " of ", the first month name, and
        // ", 1".
        int currentMonthIndex = (currentDaySinceStartOfTime / 30) % 4;
        int currentDayInMonth = (currentDaySinceStartOfTime % 30) + 1;
        int currentYear = (currentDaySinceStartOfTime / (30 * 4));

        string monthName = WorldInfo.MONTH_NAMES[currentMonthIndex];
        // DAY_ENDING is indexed by day minus one, so it must hold 30 suffixes for days 1 to 30.
        string dateString = currentDayInMonth.ToString() + WorldInfo.DAY_ENDING[currentDayInMonth - 1];

        return dateString + " of " + monthName + ", " + currentYear;
    }

    /// <summary>
    /// Spawns text
    /// </summary>
    /// <param name="text"></param>
    /// <param name="pos"></param>
    /// <param name="time"></param>
    public static void SpawnDebugTextAtPosition(string text, Vector3 pos, float time)
    {
        // Runs on SystemsManager's coroutine runner, so this static helper can wait without having
        // its own MonoBehaviour.
        SystemsManager.Instance.StartChildCoroutine(_spawnText(text, pos, time));
    }

    private static IEnumerator _spawnText(string text, Vector3 pos, float time)
    {
        // The text object is placed at the world point's screen position under the object tagged
        // Canvas, so an object with that tag must exist.
        GameObject textObject = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Common/TextFieldLarge.prefab"),
                                                GetScreenPositionFromWorldPosition(pos),
                                                Quaternion.identity,
                                                GameObject.FindGameObjectWithTag("Canvas").transform);
        textObject.GetComponent<TextMeshProUGUI>().SetText(text);
        // A time of zero or less leaves the text on screen with no automatic removal.
        if (time > 0)
        {
            yield return new WaitForSeconds(time);
            GameObject.Destroy(textObject);
        }
    }

    /// <summary>
    /// Gets a simple date from a string
    /// </summary>
    /// <param name="currentDaySinceStartOfTime"></param>
    /// <returns></returns>
    public static string GetDateSimpleString(int currentDaySinceStartOfTime)
    {
        // Same calendar arithmetic as GetDateString but with a 1-based month number, so day 135
        // gives "1/16/1".
        int currentMonthIndex = (currentDaySinceStartOfTime / 30) % 4 + 1;
        int currentDayInMonth = (currentDaySinceStartOfTime % 30) + 1;
        int currentYear = (currentDaySinceStartOfTime / (30 * 4));

        return (currentMonthIndex + "/" + currentDayInMonth + "/" + currentYear);
    }

    /// <summary>
    /// Used for showings days between dates
    /// </summary>
    /// <param name="curDate"></param>
    /// <param name="oldDate"></param>
    /// <returns></returns>
    public static string GetDateDifferenceString(int curDate, int oldDate)
    {
        string dateString = "";
        // Splits a day difference into 120-day years and leftover days. Examples: 250 days gives
        // "2 years, 10 days", 121 gives "1 year, 1 day", and 240 gives "2 years, 0 days". Under a
        // year, only the day part appears.
        int dayDiff = curDate - oldDate;
        int yearDiff = Mathf.FloorToInt(dayDiff / 120);
        int remainder = dayDiff % 120;
        if (yearDiff > 1)
        {
            dateString = yearDiff + " years, ";
        }
        else if (yearDiff == 1)
        {
            dateString = yearDiff + " year, ";
        }

        if (remainder == 1)
        {
            dateString = dateString + remainder + " day";
        }
        else
        {
            dateString = dateString + remainder + " days";
        }

        return dateString;
    }

    /// <summary>
    /// check for an axis aligned bounding box with a line
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static bool CheckForAABBWithLine(Vector2 p1, Vector2 p2, Vector2 min, Vector2 max)
    {
        // A separating-axis test between a segment and an axis-aligned box. e is the segment's
        // half vector, e2 is the box's half size, and c is the segment's midpoint relative to the
        // box center. The segment misses the box if they are separated on the x axis, the y axis,
        // or the axis perpendicular to the segment.
        Vector2 e = (p2 - p1) * 0.5f;
        Vector2 e2 = (max - min) * 0.5f;

        Vector2 c = p1 + e - (min + max) * 0.5f;
        Vector2 ec = new Vector2(Math.Abs(e.x), Math.Abs(e.y));
        // epsilon adds a fixed tolerance of 1 to the perpendicular test only. That test's terms
        // grow with the segment's half length, so the tolerance covers less distance as the
        // segment gets longer.
        float epsilon = 1.0f;

        // Example: segment (0,0)-(4,0) and box (5,-1)-(7,1) give e (2,0), e2 (1,1) and c (-4,0).
        // Since |c.x| = 4 is greater than 1 + 2, the x test separates them and the result is
        // false.
        if (Mathf.Abs(c[0]) > e2[0] + ec[0])
            return false;	// No intersection on a

        if (Mathf.Abs(c[1]) > e2[1] + ec[1])
            return false;	// No intersection on a

        if (Mathf.Abs(e[0] * c[1] - e[1] * c[0]) > e2[0] * ec[1] + e2[1] * ec[0] + epsilon)
            return false;	// No intersection on cross

        return true;
    }

    /// <summary>
    /// RNG in index of list
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    public static void Shuffle<T>(this IList<T> list)
    {
        // An in-place Fisher-Yates shuffle. Each position i swaps with a random position from i to
        // the end, using the int Random.Range whose upper bound is exclusive, so an element may
        // swap with itself and every ordering is reachable.
        for (int i = 0; i < list.Count; i++)
        {
            T temp = list[i];
            int randomIndex = UnityEngine.Random.Range(i, list.Count);
            list[i] = list[randomIndex];
            list[randomIndex] = temp;
        }
    }

    /// <summary>
    /// Gets mouse in world position
    /// </summary>
    /// <returns></returns>
    public static Vector3 GetMouseToWorldCoord()
    {
        // Casts a ray through the cursor with the animated camera and returns the point that lies
        // along it at a distance equal to that camera's z coordinate.
        Ray ray = CameraAnimManager.GetCamera().ScreenPointToRay(TioInputManager.Instance.CursorPosition);
        return (ray.origin + ray.direction * CameraAnimManager.GetCamera().transform.position.z);
    }

    /// <summary>
    /// Math on xp / level
    /// </summary>
    /// <param name="xp"></param>
    /// <returns></returns>
    public static int GetCurrentLevelBasedOnXP(int xp)
    {
        // Levels are fixed 1000-XP bands that start at level 1: 0 to 999 XP is level 1, 1000 is
        // level 2 and 2500 is level 3.
        int divideVal = 1000;
        return (xp / divideVal) + 1; //current level indicator doesn't count as a level, so should be 1
    }

    /// <summary>
    /// Used for weapon resist checks
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool IsMagicalDamageType(ResistType type)
    {
        // Ten resist types count as magical, HEAL among them, and any type not listed returns
        // false.
        return type == ResistType.CHARM
            || type == ResistType.DARK
            || type == ResistType.FEAR
            || type == ResistType.FIRE
            || type == ResistType.FORCE
            || type == ResistType.FREEZE
            || type == ResistType.FROST
            || type == ResistType.HEAL
            || type == ResistType.LIGHTNING
            || type == ResistType.EARTH;
    }

    /// <summary>
    /// Used for fading canvas groups in and out, coroutine
    /// </summary>
    /// <param name="group"></param>
    /// <param name="time"></param>
    /// <param name="startVal"></param>
    /// <param name="endVal"></param>
    public static void FadeInOutCanvasGroup(CanvasGroup group, float time, float startVal, float endVal, float delay)
    {
        // Alpha is set to the start value right away, so the group shows that value during any
        // delay before the tween starts.
        group.alpha = startVal;
        SystemsManager.Instance.StartChildCoroutine(_fader(group, time, startVal, endVal, delay));
    }

    /// <summary>
    /// Used for fadin
    /// </summary>
    /// <param name="group"></param>
    /// <param name="time"></param>
    /// <param name="startVal"></param>
    /// <param name="endVal"></param>
    /// <returns></returns>
    private static IEnumerator _fader(CanvasGroup group, float time, float startVal, float endVal, float delay)
    {
        // A delay of zero or less skips the wait, so the tween starts in the same frame the
        // coroutine begins.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        FloatTween fader = new FloatTween();
        fader.Start(startVal, endVal, time, ScaleFuncs.Linear);
        // The loop also stops if the group is destroyed mid-fade, because Unity's overloaded null
        // check treats destroyed objects as null.
        while (fader.State == TweenState.Running && group != null)
        {
            fader.Update(Time.deltaTime);
            group.alpha = fader.CurrentValue;
            yield return null;
        }

        // After the loop, the tween's final value is written once more, so the alpha matches the
        // tween's last state.
        if (group != null)
        {
            group.alpha = fader.CurrentValue;
        }
    }

    /// <summary>
    /// Show or hide the bastard laying there
    /// </summary>
    /// <param name="show"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    public static IEnumerator ShowHide(bool show, CanvasGroup group, float speed)
    {
        // A convenience overload with no delay. It only builds the enumerator, which does nothing
        // until it is started as a coroutine.
        return ShowHide(show, group, speed, 0);
    }

    /// <summary>
    /// The delay is waited out inside the coroutine, so the group keeps its current alpha until the
    /// delay ends.
    /// </summary>
    public static IEnumerator ShowHide(bool show, CanvasGroup group, float speed, float delay)
    {

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        if (show)
        {
            // Alpha changes at a fixed rate of 3 per second, so a full fade between 0 and 1 takes
            // about a third of a second.
            while (group.alpha < 1)
            {
                group.alpha += 3 * Time.deltaTime;
                yield return null;
            }
            // The final assignment sets alpha exactly to the end value after the last step, for
            // both showing and hiding.
            group.alpha = 1;
        }
        else
        {
            while (group.alpha > 0)
            {
                group.alpha -= 3 * Time.deltaTime;
                yield return null;
            }
            group.alpha = 0;
        }

    }

    /// <summary>
    /// Texture 2d from renderTexture
    /// </summary>
    /// <param name="rTex"></param>
    /// <returns></returns>
    public static Texture2D getTexture2DFromRenderTexture(RenderTexture rTex)
    {
        // Copies the current contents of rTex into a new readable Texture2D by making rTex the
        // active render texture for ReadPixels.
        Texture2D tex = new Texture2D(rTex.width, rTex.height);
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        tex.Apply();
        return tex;
    }

    /// <summary>
    /// Used to check a collider box 2d for a random position
    /// </summary>
    /// <param name="area"></param>
    /// <returns></returns>
    public static Vector3 GetPointInCollider(BoxCollider2D area)
    {
        // Samples the collider's world-space axis-aligned bounds with inclusive float ranges on x
        // and y. z is always 0.
        Bounds bounds = area.bounds;
        Vector3 c = bounds.center;
        float x = UnityEngine.Random.Range(c.x - bounds.extents.x,
                                             c.x + bounds.extents.x);
        float y = UnityEngine.Random.Range(c.y - bounds.extents.y,
                                             c.y + bounds.extents.y);

        return new Vector3(x, y, 0f);
    }

    /// <summary>
    /// Used for nearest pix
    /// </summary>
    /// <param name="unityUnits"></param>
    /// <param name="viewingCamera"></param>
    /// <returns></returns>
    public static int RoundToNearestPixel(float unityUnits, Camera viewingCamera)
    {
        // Converts world units to screen pixels for an orthographic camera, whose visible height
        // is orthographicSize * 2 units. The value is rounded to a whole pixel and converted back.
        // Example: a 1080-pixel height and size 5.4 give 100 pixels per unit, so 0.237 units
        // becomes 24 pixels, which is 0.24 units.
        float valueInPixels = (Screen.height / (viewingCamera.orthographicSize * 2)) * unityUnits;
        valueInPixels = Mathf.Round(valueInPixels);
        float roundedUnityUnits = valueInPixels * (1 / (Screen.height / (viewingCamera.orthographicSize * 2)));
        // The final RoundToInt rounds that unit value to a whole number, so in the example the
        // method returns 0.
        return RoundToInt(roundedUnityUnits);
    }


    /// <summary>
    /// Main method for pathfinding in pixels
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="startingPoint"></param>
    /// <param name="goal"></param>
    /// <returns></returns>
    public static List<TileObject> Pathfind(TileObject[,] grid, Vector2 startingPoint, Vector2 goal, bool stopAtLocksAndKeys = false)
    {
        //0 is right
        //1 is left
        //2 is up
        //3 is down

        List<List<TileObject>> pathsFound = new List<List<TileObject>>();

        // A start equal to the goal, or no walkable neighbour that reaches the goal, gives an
        // empty list.
        if (startingPoint != goal)
        {

            // Each of the four neighbours must be inside the grid, non-null and marked occupied,
            // which is the walkable flag in this search. Each qualifying neighbour starts its own
            // _pathFind with a fresh closed list.
            if (startingPoint.x + 1 < grid.GetLength(0) && grid[(int)(startingPoint.x + 1), (int)startingPoint.y] != null
                                                            && grid[(int)(startingPoint.x + 1), (int)startingPoint.y].occupied)
            {
                TileObject h = grid[(int)(startingPoint.x + 1), (int)startingPoint.y];
                List<TileObject> newPath = _pathFind(grid, new Vector2(h.x, h.y), goal, new List<TileObject>(), stopAtLocksAndKeys);
                if (newPath.Count > 0)
                {
                    pathsFound.Add(newPath);
                }
            }

            if (startingPoint.x - 1 >= 0 && grid[(int)(startingPoint.x - 1), (int)startingPoint.y] != null
                                                         && grid[(int)(startingPoint.x - 1), (int)startingPoint.y].occupied)
            {
                TileObject h = grid[(int)(startingPoint.x - 1), (int)startingPoint.y];
                List<TileObject> newPath = _pathFind(grid, new Vector2(h.x, h.y), goal, new List<TileObject>(), stopAtLocksAndKeys);
                if (newPath.Count > 0)
                {
                    pathsFound.Add(newPath);
                }
            }

            if (startingPoint.y + 1 < grid.GetLength(1) && grid[(int)startingPoint.x, (int)(startingPoint.y + 1)] != null
                                                         && grid[(int)startingPoint.x, (int)(startingPoint.y + 1)].occupied)
            {
                TileObject h = grid[(int)startingPoint.x, (int)(startingPoint.y + 1)];

                List<TileObject> newPath = _pathFind(grid, new Vector2(h.x, h.y), goal, new List<TileObject>(), stopAtLocksAndKeys);
                if (newPath.Count > 0)
                {
                    pathsFound.Add(newPath);
                }
            }

            if (startingPoint.y - 1 >= 0 && grid[(int)startingPoint.x, (int)(startingPoint.y - 1)] != null
                                                         && grid[(int)startingPoint.x, (int)(startingPoint.y - 1)].occupied)
            {
                TileObject h = grid[(int)startingPoint.x, (int)(startingPoint.y - 1)];
                List<TileObject> newPath = _pathFind(grid, new Vector2(h.x, h.y), goal, new List<TileObject>(), stopAtLocksAndKeys);
                if (newPath.Count > 0)
                {
                    pathsFound.Add(newPath);
                }
            }

            // The shortest neighbour path wins, and ties go to the earliest in right, left, up,
            // down order. The start tile is then put at the front, so the result runs from start
            // to goal inclusive.
            if (pathsFound.Count > 0)
            {
                List<TileObject> closestDistanceList = pathsFound[0];
                for (int x = 1; x < pathsFound.Count; x++)
                {
                    if (pathsFound[x].Count < closestDistanceList.Count)
                    {
                        closestDistanceList = pathsFound[x];
                    }
                }

                closestDistanceList.Insert(0, grid[(int)startingPoint.x, (int)startingPoint.y]);

                return closestDistanceList;
            }
        }

        //Couldnt find a path
        return new List<TileObject>();
    }

    /// <summary>
    /// Pathfind recusrion
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="startingPoint"></param>
    /// <param name="goal"></param>
    /// <param name="startingClosedPath"></param>
    /// <returns></returns>
    private static List<TileObject> _pathFind(TileObject[,] grid, Vector2 startingPoint, Vector2 goal, List<TileObject> startingClosedPath, bool stopAtLocksAndBLocks = false)
    {
        // A greedy depth-first search. openPath is the current route, used as a stack, and each
        // step extends it with the unvisited neighbour closest in straight-line distance to the
        // goal. Dead ends go into closedPath and are never revisited. Each arrival at the goal is
        // recorded before backtracking to look for another route, and the method returns the
        // shortest route recorded.
        List<TileObject> openPath = new List<TileObject>();
        // closedPath is the caller's list itself, so tiles closed here are added to it. Pathfind
        // passes a new list on every call.
        List<TileObject> closedPath = startingClosedPath;

        // The route starts on the given tile. If that tile is already the goal, the first
        // iteration records a one-tile route and the loop ends.
        openPath.Add(grid[(int)startingPoint.x, (int)startingPoint.y]);

        List<List<TileObject>> finalLandingsPaths = new List<List<TileObject>>();

        int breakCounter = -1;

        while (openPath.Count > 0)
        {
            TileObject q = openPath[openPath.Count - 1];
            // On reaching the goal, a copy of the route is stored. Then the tile before the goal
            // is closed and both tiles are popped. The goal itself is never closed, so other
            // routes can still reach it from a different side.
            if (q.x == goal.x && q.y == goal.y && breakCounter < 99)
            {
                finalLandingsPaths.Add(new List<TileObject>(openPath));
                if (openPath.Count < 2)
                    break;

                closedPath.Add(openPath[openPath.Count - 2]);
                openPath.RemoveAt(openPath.Count - 1);
                openPath.RemoveAt(openPath.Count - 1);
            }
            else
            {

                // Slots 0 to 3 hold the right, left, up and down neighbours. A slot stays null
                // when that neighbour is outside the grid, missing or not occupied.
                TileObject[] upNext = new TileObject[4];
                //forward,back,left,right
                if (q.x + 1 < grid.GetLength(0) && grid[q.x + 1, q.y] != null && grid[q.x + 1, q.y].occupied)
                {
                    // With the lock flag set, a TilePathObject neighbour is skipped when it is
                    // Locked or Blocked. A neighbour of any other TileObject type is always
                    // accepted.
                    if (stopAtLocksAndBLocks)
                    {
                        if (grid[q.x + 1, q.y] is TilePathObject tpFromQ)
                        {
                            if (!tpFromQ.Locked && !tpFromQ.Blocked)
                            {
                                upNext[0] = grid[q.x + 1, q.y];
                            }
                        }
                        else
                        {
                            upNext[0] = grid[q.x + 1, q.y];
                        }

                    }
                    else
                    {
                        upNext[0] = grid[q.x + 1, q.y];
                    }
                }

                if (q.x - 1 >= 0 && grid[q.x - 1, q.y] != null && grid[q.x - 1, q.y].occupied)
                {
                    if (stopAtLocksAndBLocks)
                    {
                        if (grid[q.x - 1, q.y] is TilePathObject tpFromQ)
                        {
                            if (!tpFromQ.Locked && !tpFromQ.Blocked)
                            {
                                upNext[1] = grid[q.x - 1, q.y];
                            }
                        }
                        else
                        {
                            upNext[1] = grid[q.x - 1, q.y];
                        }

                    }
                    else
                    {
                        upNext[1] = grid[q.x - 1, q.y];
                    }
                }

                if (q.y + 1 < grid.GetLength(1) && grid[q.x, q.y + 1] != null && grid[q.x, q.y + 1].occupied)
                {
                    if (stopAtLocksAndBLocks)
                    {
                        if (grid[q.x, q.y + 1] is TilePathObject tpFromQ)
                        {
                            if (!tpFromQ.Locked && !tpFromQ.Blocked)
                            {
                                upNext[2] = grid[q.x, q.y + 1];
                            }
                        }
                        else
                        {
                            upNext[2] = grid[q.x, q.y + 1];
                        }

                    }
                    else
                    {
                        upNext[2] = grid[q.x, q.y + 1];
                    }
                }

                if (q.y - 1 >= 0 && grid[q.x, q.y - 1] != null && grid[q.x, q.y - 1].occupied)
                {
                    if (stopAtLocksAndBLocks)
                    {
                        if (grid[q.x, q.y - 1] is TilePathObject tpFromQ)
                        {
                            if (!tpFromQ.Locked && !tpFromQ.Blocked)
                            {
                                upNext[3] = grid[q.x, q.y - 1];
                            }
                        }
                        else
                        {
                            upNext[3] = grid[q.x, q.y - 1];
                        }

                    }
                    else
                    {
                        upNext[3] = grid[q.x, q.y - 1];
                    }
                }


                // Among usable neighbours that are neither on the route nor closed, the one
                // nearest the goal by Euclidean distance is chosen, and ties keep the earlier
                // slot. The starting value only has to exceed any distance on the grid.
                float closestDist = 99999f;
                TileObject closestPath = null;

                foreach (TileObject tp in upNext)
                {
                    if (tp != null)
                    {
                        if (!closedPath.Contains(tp) && !openPath.Contains(tp))
                        {
                            float dist = Vector2.Distance(new Vector2(tp.x, tp.y), goal);
                            if (dist < closestDist)
                            {
                                closestDist = dist;
                                closestPath = tp;
                            }
                        }
                    }
                }

                if (closestPath != null)
                {
                    openPath.Add(closestPath);
                }
                else
                {
                    // No usable neighbour means a dead end. The current tile is closed and popped,
                    // which returns the search to the previous tile.
                    closedPath.Add(openPath[openPath.Count - 1]);
                    openPath.RemoveAt(openPath.Count - 1);
                }
            }
        }

        // No recorded route means the goal cannot be reached from this start. The empty list tells
        // Pathfind to drop this neighbour.
        if (finalLandingsPaths.Count == 0)
        {
            return new List<TileObject>();
        }

        // Picks the shortest recorded route, and ties keep the one found first.
        int closestCountForPath = 0;
        for (int x = 1; x < finalLandingsPaths.Count; x++)
        {
            if (finalLandingsPaths[x].Count < finalLandingsPaths[closestCountForPath].Count)
            {
                closestCountForPath = x;
            }
        }

        return finalLandingsPaths[closestCountForPath];
    }

    /// <summary>
    /// Main screen pos for UI scaled off cam zoom level
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="canvas"></param>
    /// <returns></returns>
    public static Vector3 GetScreenPositionForUI(Transform transform, RectTransform canvas, Camera cam)
    {
        // Delegates to the position overload with the transform's world position.
        return GetScreenPositionForUI(transform.position, canvas, cam);
    }

    /// <summary>
    /// Main screen pos for UI scaled off cam zoom level
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="canvas"></param>
    /// <param name="cam"></param>
    /// <returns></returns>
    public static Vector3 GetScreenPositionForUI(Vector3 transformPos, RectTransform canvas, Camera cam)
    {
        // Converts the position to screen pixels through CameraAnimManager's camera, then
        // subtracts the canvas size multiplied by the camera zoom level from each axis.
        float screwed = canvas.sizeDelta.x;
        float screwedY = canvas.sizeDelta.y;

        float x = CameraAnimManager.GetCamera().WorldToScreenPoint(transformPos).x;
        float y = CameraAnimManager.GetCamera().WorldToScreenPoint(transformPos).y;

        return new Vector3(x - screwed * CameraAnimManager.Instance.CameraZoomLevel, y - screwedY * CameraAnimManager.Instance.CameraZoomLevel, 0);
    }

    /// <summary>
    /// Used for mouse in relation to canvas objects, as well as scaling off Canvas height
    /// </summary>
    /// <param name="worldPos"></param>
    /// <param name="CanvasRT"></param>
    /// <param name="adjustForScreenOffset"></param>
    /// <returns></returns>
    public static Vector3 GetScreenPosFromWorldPosWithCanvas(Vector3 worldPos, RectTransform CanvasRT, bool adjustForScreenOffset = false)
    {
        // Works in viewport space, 0 to 1 across Camera.main, and scales by the canvas rect, so
        // the result is in canvas units whatever the screen resolution. Example: viewport (0.25,
        // 0.5) on a 1920 by 1080 canvas gives (480, 540). With the adjustment that moves the
        // origin to the canvas center, it gives (-480, 0).
        var screenPos = Camera.main.WorldToViewportPoint(worldPos);

        var CanvasHeight = CanvasRT.rect.height;
        var CanvasWidth = CanvasRT.rect.width;

        Vector2 screenPercentToGoTo = screenPos;

        Vector2 localPointOnCanvasWithCenterAtZero = new Vector2(screenPercentToGoTo.x * CanvasWidth,
                                            screenPercentToGoTo.y * CanvasHeight);

        Vector2 localPointOnCanvas = Vector2.zero;
        if (adjustForScreenOffset)
        {
            localPointOnCanvas = localPointOnCanvasWithCenterAtZero + new Vector2(-CanvasWidth / 2, -CanvasHeight / 2);
        }
        else
        {
            localPointOnCanvas = localPointOnCanvasWithCenterAtZero;
        }

        // Rounded to whole canvas units. The returned Vector3 has z 0 because it is built from a
        // Vector2.
        localPointOnCanvas = new Vector2(Mathf.Round(localPointOnCanvas.x), Mathf.Round(localPointOnCanvas.y));

        return localPointOnCanvas;
    }

    /// <summary>
    /// Used for location indicators
    /// </summary>
    /// <param name="worldPos"></param>
    /// <returns></returns>
    public static Vector3 GetScreenPositionFromWorldPosition(Vector3 worldPos)
    {
        // Uses CameraAnimManager's camera rather than Camera.main. The z of the result is the
        // point's distance in front of that camera.
        return CameraAnimManager.GetCamera().WorldToScreenPoint(worldPos);
    }

    /// <summary>
    /// Finds type via string name in assembly for custom dialogue
    /// </summary>
    /// <param name="typeName"></param>
    /// <param name="useFullName"></param>
    /// <param name="ignoreCase"></param>
    /// <returns></returns>
    public static Type FindType(string typeName, bool useFullName = false, bool ignoreCase = false)
    {
        // A null or empty name returns null immediately.
        if (string.IsNullOrEmpty(typeName))
        {
            return default;
        }

        // The comparison uses the invariant culture and ignores case only when ignoreCase is set.
        StringComparison sc = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;
        if (useFullName)
        {
            // Scans every type in every loaded assembly and returns the first whose FullName
            // matches. When names collide, the result depends on assembly load order, and the cost
            // grows with the number of loaded types.
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in assembly.GetTypes())
                {
                    if (string.Equals(t.FullName, typeName, sc))
                    {
                        return t;
                    }
                }
            }
        }
        else
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in assembly.GetTypes())
                {
                    if (string.Equals(t.FullName, typeName, sc))
                    {
                        return t;
                    }
                }
            }
        }

        return default;
    }

    /// <summary>
    /// Custom dialogue stuff
    /// </summary>
    /// <param name="input"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    public static IEnumerable<string> GetSubStrings(string input, string start, string end)
    {
        // The delimiters are escaped, so any characters can be used, and the lazy group stops at
        // the first end after each start. Example: input "a[x]b[y]" with start "[" and end "]"
        // yields "x" then "y". Without RegexOptions.Singleline, '.' does not match a newline, so a
        // span that crosses a line break is not returned.
        Regex r = new Regex(Regex.Escape(start) + "(.*?)" + Regex.Escape(end));
        MatchCollection matches = r.Matches(input);
        // The method is an iterator, so matching runs only when the caller enumerates the result.
        foreach (Match match in matches)
            yield return match.Groups[1].Value;
    }

    /// <summary>
    /// More custom dialogue stuff
    /// </summary>
    /// <param name="s"></param>
    /// <param name="begin"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    public static string RemoveBetween(string s, char begin, char end)
    {
        // Each delimiter is prefixed with a backslash, so punctuation such as '(' or '[' is
        // matched literally. The shortest span from begin to the next end, delimiters included, is
        // removed. Example: RemoveBetween("a(b)c(d)", '(', ')') returns "ac".
        Regex regex = new Regex(string.Format("\\{0}.*?\\{1}", begin, end));
        return regex.Replace(s, string.Empty);
    }
}
