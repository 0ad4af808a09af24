/// <summary>
/// Every trait a character can carry. NONE is zero, so an unset trait reads as NONE. Saves store
/// traits by value and data files name them, so members are only ever added at the end.
/// </summary>
public enum CharacterTrait
{
    NONE,
    Addict, AdrenalineRush, Anemic, Antisocial, ArmorBreaker, Asthmatic, Backstabber, BleedImmune,
    BleedingStrikes, Blind, BlindImmune, Brave, BurdenOfPower, BurnImmune, CalculatedApproach, Cannibal,
    Cautious, Claustrophobic, Clumsy, Content, Coordinated, CorneredBeast, Cowardly, CriticalBlessing,
    CrushingBane, DamageControl, Deaf, DefenseBlessing, Disloyal, DrasticMeasures, Duelist, Dullard, Dutiful,
    EagleEyes, EarLoss, Enrage, EvasionBlessing, Evasive, Executioner, EyeForAnEye, EyeLoss, Faithless,
    FearImmune, FireBane, FitnessFreak, FlashInThePan, FortifiedGuard, Fortitude, Frail, FreezeImmune,
    FrostBane, Giant, GiantSlayer, Greedy, GrieviousStrikes, HardOfHearing, Harsh, Hasty, Headstrong, Healer,
    HealingHands, HeavyHanded, HeightenedSenses, Hemopheliac, Hesitant, HolyBane, Honorable, Immovable,
    Impatient, Insane, InspirationalLeader, IronWill, KeenEye, KillerInstinct, LastChance, Lethal, LifeDrain,
    Lifer, LightningBane, LoneWolf, Marathoner, MarkImmune, Merciful, MidasTouch, Miracle, Narcolepsy, Nimble,
    OpenMinded, Overconfidence, Pacifist, PiercingBane, PowerBlessing, ProblemSolver, Rampup, Rash,
    ReadyForAction, Reckless, Regeneration, RootImmune, Savage, ShieldBlessing, ShortStature, Sickly,
    SleepImmune, SlowImmune, Sluggish, StaggerImmune, StaggeringStrikes, Stubborn, StunImmune,
    SurvivalInstinct, Swift, TacticalRetreat, Tactician, TauntImmune, Thorns, Treacherous, TunnelVision,
    UnhealthyLifestyle, Vigilant, WeakenImmune, WeakeningStrikes, WorkHorse,
}
