/*
 * Wraps one trait a character holds and also serves as the lookup table for all traits: display
 * names, descriptions, the personality set and pairs that cannot coexist. Display names come from
 * an override table and otherwise from splitting the enum name at each lowercase-to-uppercase
 * boundary. Descriptions come from a table, with an empty string for any trait not in it.
 * GetConflictingTraits reads the pair table in both directions. Every table and lookup is static,
 * so the lookups need no instance.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class CharacterTraitObject
{
    /// <summary>
    /// Defaults to NONE, which shows an empty name and an empty description.
    /// </summary>
    public CharacterTrait TraitEnum;
    /// <summary>
    /// -1 unless set; nothing in this class reads or changes it.
    /// </summary>
    public int ExpireDate = -1;

    /// <summary>
    /// Both properties are worked out from TraitEnum on every read, never stored, so they follow
    /// any change to it.
    /// </summary>
    public string DisplayName => GetTraitDisplayName(TraitEnum);
    public string Description => GetTraitDescription(TraitEnum);

    /// <summary>
    /// A character holds at most one of these.
    /// </summary>
    public static readonly CharacterTrait[] PersonalityTraits = new CharacterTrait[]
    {
        CharacterTrait.Treacherous, CharacterTrait.Honorable, CharacterTrait.OpenMinded, CharacterTrait.Stubborn,
        CharacterTrait.Cautious, CharacterTrait.Rash, CharacterTrait.Content, CharacterTrait.Brave,
        CharacterTrait.Cowardly, CharacterTrait.Greedy, CharacterTrait.Harsh, CharacterTrait.Merciful
    };

    /// <summary>
    /// Pairs of traits that cannot be held together; each pair works both ways.
    /// </summary>
    private static readonly CharacterTrait[,] ConflictingPairs = new CharacterTrait[,]
    {
        { CharacterTrait.Treacherous, CharacterTrait.Honorable },
        { CharacterTrait.OpenMinded, CharacterTrait.Stubborn },
        { CharacterTrait.Cautious, CharacterTrait.Rash },
        { CharacterTrait.Content, CharacterTrait.Greedy },
        { CharacterTrait.Brave, CharacterTrait.Cowardly },
        { CharacterTrait.Harsh, CharacterTrait.Merciful },
        { CharacterTrait.Swift, CharacterTrait.Sluggish },
        { CharacterTrait.Hasty, CharacterTrait.Hesitant },
        { CharacterTrait.Giant, CharacterTrait.ShortStature },
        { CharacterTrait.Fortitude, CharacterTrait.Frail },
        { CharacterTrait.FitnessFreak, CharacterTrait.Sickly },
        { CharacterTrait.FitnessFreak, CharacterTrait.UnhealthyLifestyle },
        { CharacterTrait.Coordinated, CharacterTrait.Clumsy },
        { CharacterTrait.Nimble, CharacterTrait.Clumsy },
        { CharacterTrait.KeenEye, CharacterTrait.Blind },
        { CharacterTrait.EagleEyes, CharacterTrait.Blind },
        { CharacterTrait.HeightenedSenses, CharacterTrait.Deaf },
        { CharacterTrait.HeightenedSenses, CharacterTrait.HardOfHearing },
        { CharacterTrait.Vigilant, CharacterTrait.Narcolepsy },
        { CharacterTrait.Dutiful, CharacterTrait.Disloyal },
        { CharacterTrait.Lifer, CharacterTrait.Disloyal },
        { CharacterTrait.Pacifist, CharacterTrait.Savage },
        { CharacterTrait.Pacifist, CharacterTrait.KillerInstinct },
        { CharacterTrait.LoneWolf, CharacterTrait.InspirationalLeader },
        { CharacterTrait.Overconfidence, CharacterTrait.Cowardly },
        { CharacterTrait.Reckless, CharacterTrait.Cautious },
        { CharacterTrait.Impatient, CharacterTrait.CalculatedApproach },
        { CharacterTrait.Healer, CharacterTrait.Hemopheliac },
        { CharacterTrait.Marathoner, CharacterTrait.Asthmatic },
        { CharacterTrait.Regeneration, CharacterTrait.Anemic },
        { CharacterTrait.IronWill, CharacterTrait.Insane },
    };

    /// <summary>
    /// Returns every trait that shares a row with the given one, in row order. Example: Cautious
    /// sits in the rows with Rash and with Reckless, giving [Rash, Reckless]. Clumsy gives
    /// [Coordinated, Nimble]. The first six rows pair up all twelve personality traits, so each
    /// personality trait has exactly one partner there.
    /// </summary>
    public static List<CharacterTrait> GetConflictingTraits(CharacterTrait trait)
    {
        // A new list on each call, so callers can change it without touching the table.
        List<CharacterTrait> list = new List<CharacterTrait>();
        // GetLength(0) is the number of pairs; the second index picks a side, 0 or 1.
        for (int i = 0; i < ConflictingPairs.GetLength(0); i++)
        {
            // A row counts both ways: this test finds trait on the left and adds the right, the
            // next test does the reverse. Contains only matters if a pair is listed twice or a
            // trait is paired with itself.
            if (ConflictingPairs[i, 0] == trait && !list.Contains(ConflictingPairs[i, 1])) list.Add(ConflictingPairs[i, 1]);
            if (ConflictingPairs[i, 1] == trait && !list.Contains(ConflictingPairs[i, 0])) list.Add(ConflictingPairs[i, 0]);
        }
        // Empty, never null, for NONE or any trait that is in no pair.
        return list;
    }

    /// <summary>
    /// Names that case-splitting would render wrongly. These cover lowercase joining words ("Eye
    /// for an Eye" rather than "Eye For An Eye"), hyphens ("Open-Minded"), spellings that differ
    /// from the member name, and Rampup, which has no inner capital to split at. NONE maps to an
    /// empty string, so an unset trait shows nothing. A key listed twice here, or in Descriptions,
    /// makes the collection initializer throw during static setup, breaking every trait lookup.
    /// </summary>
    private static readonly Dictionary<CharacterTrait, string> DisplayNames = new Dictionary<CharacterTrait, string>
    {
        { CharacterTrait.NONE, "" },
        { CharacterTrait.EyeForAnEye, "Eye for an Eye" },
        { CharacterTrait.FlashInThePan, "Flash in the Pan" },
        { CharacterTrait.BurdenOfPower, "Burden of Power" },
        { CharacterTrait.GrieviousStrikes, "Grievous Strikes" },
        { CharacterTrait.Hemopheliac, "Hemophiliac" },
        { CharacterTrait.Rampup, "Ramp Up" },
        { CharacterTrait.OpenMinded, "Open-Minded" },
        { CharacterTrait.HeavyHanded, "Heavy-Handed" },
    };

    public static string GetTraitDisplayName(CharacterTrait trait)
    {
        string name;
        // An override wins even when its text is empty, as for NONE.
        if (DisplayNames.TryGetValue(trait, out name)) return name;
        // Inserts a space wherever a lowercase letter is followed by an uppercase one. For
        // example, KillerInstinct becomes "Killer Instinct" and InspirationalLeader becomes
        // "Inspirational Leader". A run of capitals is not split, because the lookbehind needs a
        // lowercase letter. A value outside the enum, such as (CharacterTrait)500, prints as "500"
        // and comes back unchanged. The regex runs on every call for traits without an override.
        return Regex.Replace(trait.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
    }

    /// <summary>
    /// Player-facing text only; nothing in this class applies the effects the strings describe.
    /// NONE has no entry. A member added to the enum also reads as an empty string until it gets a
    /// line here.
    /// </summary>
    private static readonly Dictionary<CharacterTrait, string> Descriptions = new Dictionary<CharacterTrait, string>
    {
        { CharacterTrait.Addict, "Craves drink and worse; morale suffers on long missions." },
        { CharacterTrait.AdrenalineRush, "Gains a burst of speed when badly hurt." },
        { CharacterTrait.Anemic, "Bleeds out faster than others." },
        { CharacterTrait.Antisocial, "Does not get along well with the rest of the company." },
        { CharacterTrait.ArmorBreaker, "Attacks damage the target's armor." },
        { CharacterTrait.Asthmatic, "Tires quickly when sprinting." },
        { CharacterTrait.Backstabber, "Deals extra damage to enemies from behind." },
        { CharacterTrait.BleedImmune, "Cannot bleed." },
        { CharacterTrait.BleedingStrikes, "Attacks can cause bleeding." },
        { CharacterTrait.Blind, "Has lost both eyes. Accuracy and sight are greatly reduced." },
        { CharacterTrait.BlindImmune, "Cannot be blinded." },
        { CharacterTrait.Brave, "Stands firm in the face of danger." },
        { CharacterTrait.BurdenOfPower, "Great power at a price to body and mind." },
        { CharacterTrait.BurnImmune, "Cannot be burned." },
        { CharacterTrait.CalculatedApproach, "Performs better when taking time to plan." },
        { CharacterTrait.Cannibal, "Eats the fallen. Others who witness it are disturbed." },
        { CharacterTrait.Cautious, "Prefers safety over speed." },
        { CharacterTrait.Claustrophobic, "Morale suffers in tight underground places." },
        { CharacterTrait.Clumsy, "Prone to fumbling; reduced evasion." },
        { CharacterTrait.Content, "Happy with modest pay." },
        { CharacterTrait.Coordinated, "Moves and strikes with precision." },
        { CharacterTrait.CorneredBeast, "Fights harder when surrounded." },
        { CharacterTrait.Cowardly, "Quick to flee when things turn bad." },
        { CharacterTrait.CriticalBlessing, "Blessed with a higher chance to land critical hits." },
        { CharacterTrait.CrushingBane, "Takes more damage from crushing attacks." },
        { CharacterTrait.DamageControl, "Takes half damage from allies." },
        { CharacterTrait.Deaf, "Has lost hearing entirely. Cannot hear warnings or commands." },
        { CharacterTrait.DefenseBlessing, "Blessed with higher defense." },
        { CharacterTrait.Disloyal, "Loyalty is easily lost." },
        { CharacterTrait.DrasticMeasures, "Takes desperate action when near death." },
        { CharacterTrait.Duelist, "Excels when fighting a single foe." },
        { CharacterTrait.Dullard, "Learns slowly; gains less experience." },
        { CharacterTrait.Dutiful, "Loyal and reliable to the company." },
        { CharacterTrait.EagleEyes, "Sees far; improved ranged accuracy." },
        { CharacterTrait.EarLoss, "Has lost an ear. Hearing is reduced." },
        { CharacterTrait.Enrage, "Grows stronger when allies fall." },
        { CharacterTrait.EvasionBlessing, "Blessed with higher evasion." },
        { CharacterTrait.Evasive, "Hard to hit." },
        { CharacterTrait.Executioner, "Certain to land critical hits on badly wounded foes." },
        { CharacterTrait.EyeForAnEye, "Strikes back at those who hurt them." },
        { CharacterTrait.EyeLoss, "Has lost an eye. Accuracy is reduced." },
        { CharacterTrait.Faithless, "Gains nothing from shrines and prayers." },
        { CharacterTrait.FearImmune, "Cannot be feared." },
        { CharacterTrait.FireBane, "Takes more damage from fire." },
        { CharacterTrait.FitnessFreak, "Trains constantly; improved health." },
        { CharacterTrait.FlashInThePan, "Starts fights strong but fades quickly." },
        { CharacterTrait.FortifiedGuard, "Guarding is more effective." },
        { CharacterTrait.Fortitude, "Tough and hard to bring down." },
        { CharacterTrait.Frail, "Weak of body; reduced health." },
        { CharacterTrait.FreezeImmune, "Cannot be frozen." },
        { CharacterTrait.FrostBane, "Takes more damage from frost." },
        { CharacterTrait.Giant, "Unusually large and strong, but an easy target." },
        { CharacterTrait.GiantSlayer, "Deals extra damage to large foes." },
        { CharacterTrait.Greedy, "Always wants a bigger cut." },
        { CharacterTrait.GrieviousStrikes, "Attacks reduce healing on the target." },
        { CharacterTrait.HardOfHearing, "Hearing is poor." },
        { CharacterTrait.Harsh, "Shows no mercy." },
        { CharacterTrait.Hasty, "Acts quickly in combat." },
        { CharacterTrait.Headstrong, "Resists being told what to do." },
        { CharacterTrait.Healer, "Heals allies more effectively." },
        { CharacterTrait.HealingHands, "Healing received and given is improved." },
        { CharacterTrait.HeavyHanded, "Hits hard but lacks finesse." },
        { CharacterTrait.HeightenedSenses, "Notices danger before others do." },
        { CharacterTrait.Hemopheliac, "Loses two bleed-out points each turn while down." },
        { CharacterTrait.Hesitant, "Slow to act in combat." },
        { CharacterTrait.HolyBane, "Takes more damage from holy attacks." },
        { CharacterTrait.Honorable, "Keeps their word and fights fair." },
        { CharacterTrait.Immovable, "Cannot be pushed or pulled." },
        { CharacterTrait.Impatient, "Dislikes waiting." },
        { CharacterTrait.Insane, "Unpredictable and troubled of mind." },
        { CharacterTrait.InspirationalLeader, "Raises the morale of nearby allies." },
        { CharacterTrait.IronWill, "Morale is hard to break." },
        { CharacterTrait.KeenEye, "Improved accuracy." },
        { CharacterTrait.KillerInstinct, "Gains strength after a kill." },
        { CharacterTrait.LastChance, "Gets one more chance when about to fall." },
        { CharacterTrait.Lethal, "Critical hits deal more damage." },
        { CharacterTrait.LifeDrain, "Heals from damage dealt." },
        { CharacterTrait.Lifer, "Intends to stay with the company for life." },
        { CharacterTrait.LightningBane, "Takes more damage from lightning." },
        { CharacterTrait.LoneWolf, "Fights better with no allies nearby." },
        { CharacterTrait.Marathoner, "Can move further when sprinting." },
        { CharacterTrait.MarkImmune, "Cannot be marked." },
        { CharacterTrait.Merciful, "Spares those who can be spared." },
        { CharacterTrait.MidasTouch, "Finds more gold." },
        { CharacterTrait.Miracle, "Survives what should have been fatal." },
        { CharacterTrait.Narcolepsy, "May fall asleep at the worst of times." },
        { CharacterTrait.Nimble, "Quick on their feet." },
        { CharacterTrait.OpenMinded, "Willing to consider other views." },
        { CharacterTrait.Overconfidence, "Underestimates danger." },
        { CharacterTrait.Pacifist, "Dislikes violence." },
        { CharacterTrait.PiercingBane, "Takes more damage from piercing attacks." },
        { CharacterTrait.PowerBlessing, "Blessed with higher attack." },
        { CharacterTrait.ProblemSolver, "Finds a way out of trouble." },
        { CharacterTrait.Rampup, "Grows stronger each round of combat." },
        { CharacterTrait.Rash, "Acts before thinking." },
        { CharacterTrait.ReadyForAction, "Acts early in the first round of combat." },
        { CharacterTrait.Reckless, "Takes risks others would not." },
        { CharacterTrait.Regeneration, "Recovers health each turn." },
        { CharacterTrait.RootImmune, "Cannot be rooted." },
        { CharacterTrait.Savage, "Fights with brutal ferocity." },
        { CharacterTrait.ShieldBlessing, "Blessed with better blocking." },
        { CharacterTrait.ShortStature, "Small and hard to hit, but weaker." },
        { CharacterTrait.Sickly, "Often ill; recovers slowly." },
        { CharacterTrait.SleepImmune, "Cannot be put to sleep." },
        { CharacterTrait.SlowImmune, "Cannot be slowed." },
        { CharacterTrait.Sluggish, "Slow to move." },
        { CharacterTrait.StaggerImmune, "Cannot be staggered." },
        { CharacterTrait.StaggeringStrikes, "Attacks can stagger the target." },
        { CharacterTrait.Stubborn, "Will not change their mind." },
        { CharacterTrait.StunImmune, "Cannot be stunned." },
        { CharacterTrait.SurvivalInstinct, "Harder to hit when badly hurt." },
        { CharacterTrait.Swift, "Fast on their feet." },
        { CharacterTrait.TacticalRetreat, "Moves away from danger without penalty." },
        { CharacterTrait.Tactician, "Reads the battlefield well." },
        { CharacterTrait.TauntImmune, "Cannot be taunted." },
        { CharacterTrait.Thorns, "Attackers in melee take a fifth of the damage they deal." },
        { CharacterTrait.Treacherous, "Cannot be trusted." },
        { CharacterTrait.TunnelVision, "Focuses on one target and misses the rest." },
        { CharacterTrait.UnhealthyLifestyle, "Poor habits wear down the body." },
        { CharacterTrait.Vigilant, "Always on watch; hard to ambush." },
        { CharacterTrait.WeakenImmune, "Cannot be weakened." },
        { CharacterTrait.WeakeningStrikes, "Attacks can weaken the target." },
        { CharacterTrait.WorkHorse, "Works tirelessly." },
    };

    public static string GetTraitDescription(CharacterTrait trait)
    {
        string text;
        // Never null: a trait without an entry, NONE included, describes as an empty string.
        return Descriptions.TryGetValue(trait, out text) ? text : "";
    }
}
