public enum ResistType {
    HOLY,
    DARK,
    LIGHTNING,
    FIRE,
    FROST,
    EARTH,
    FORCE,
    SLASHING,
    PIERCING,
    CRUSHING,
    BLEED,
    POISON,
    STUN,
    CHARM,
    SLEEP,
    FREEZE,
    BURN,
    SILENCE,
    WEAKEN = 17,
    BLIND,
    FEAR,
    RESTRAIN,
    TAUNT,
    SPIRIT,
    NECROTIC,
    FLANKED,
    SLOW,
    DECAY,
    OVERSHIELD,
    STAGGERED,
    MARKED,
    DOWNED,
    WET,
    KNOCKBACK,
    GRIEVOUSWOUNDS,
    /// <summary>
    /// NONE and TOTAL come after every real resistance; add new types above NONE.
    /// </summary>
    NONE,
    TOTAL,
    /// <summary>
    /// Added after TOTAL so that no saved number (saves store the value) moves.
    /// </summary>
    VIRUS,
    HEAL
}
