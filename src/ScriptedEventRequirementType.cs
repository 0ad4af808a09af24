/// <summary>
/// Requirement kinds for scripted events, ranging from injuries and traps to items, ally counts and
/// failed campaigns.
/// </summary>
public enum ScriptedEventRequirementType {
    CharacterInjury,
    Trap,
    BlockedPath,
    LockedPath,
    Secrets,
    CompanyMoment,
    Party,
    Category,
    Tileset,
    EnemyOfLocalCivilians,
    EnemyOfLocalHouse,
    Location,
    HasItem,
    DoesNotHaveItem,
    NumAllies,
    HasFailedCampaign
}
