/// <summary>
/// Conditions a random dialogue line can require: lost relatives, who is in the party, hellfire,
/// health or spirit levels, nearness to the boss, random chances and resting.
/// </summary>
public enum RandomDialogueRequirementTags {
    LOST_NON_GUILD_HUSBAND,
    LOST_NON_GUILD_WIFE,
    LOST_GUILD_HUSBAND,
    LOST_GUILD_WIFE,
    LOST_CHILD,
    IS_FRIEND_IN_PARTY,
    IS_HUSBAND_IN_PARTY,
    IS_WIFE_IN_PARTY,
    IS_RIVAL_IN_PARTY,
    DURING_HELLFIRE,
    HELLFIRE_NOT_ACTIVE,
    REQUIRES_FULL_SPIRIT,
    REQUIRES_LOW_HEALTH,
    REQUIRES_LOW_SPIRIT,
    REQUIRES_MAX_HEALTH,
    CLOSE_TO_DUNGEON_BOSS,
    RANDOM_CHANCE_1_PERCENT,
    RANDOM_CHANCE_5_PERCENT,
    RANDOM_CHANCE_10_PERCENT,
    RANDOM_CHANCE_25_PERCENT,
    RANDOM_CHANCE_50_PERCENT,
    RANDOM_CHANCE_75_PERCENT,
    IS_RESTING,
    IS_NOT_RESTING,

    /// <summary>
    /// COUNT equals 24, the number of tags above it.
    /// </summary>
    COUNT
}
