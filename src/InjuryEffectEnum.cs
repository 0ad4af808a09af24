/// <summary>
/// What an injury does while it is active. The injury effects data names each effect's type by
/// these member names.
/// </summary>
public enum InjuryEffectEnum
{
    AddTrait,
    AllCoreStatsReduction,
    AlwaysInDownedState,
    AmbushedChance,
    BlockReduction,
    ChanceToBleed,
    ChanceToDieOnHit,
    ChanceToLoseTurnOnHit,
    ChanceToWorsenInjuryInCombat,
    CoreStatPercReduction,
    CoreStatReduction,
    CoreStatReductionAfterRoundsOfCombat,
    CritChanceReduced,
    CritDamageReduced,
    Dead,
    DisableMovementAbilities,
    DisableMovementChance,
    DodgeReduction,
    EveryActionButWaitingTakesDmg,
    IncomingHealsReduced,
    IncreasedChanceToBeCrit,
    MaxBleedOutReduced,
    MeleeAttackReduction,
    MovingEndsTurn,
    MovingTakesDamage,
    SpellsDealLessDamage,
    SprintingTakesDamage,
    StaggerOnMove,
    SubStatPercReduction,
    SubStatReduction,
    SubStatReductionAfterRoundsOfCombat,
    TakeDamageFromBlock,
    TakeDmgWhenAttacking,
    TakeExtraDamageFromHit,
    TakeExtraDamagePercentFromHit,
    UnableToSprint
}
