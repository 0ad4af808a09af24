/// <summary>
/// Secret kinds, with random as the zero default.
/// </summary>
public enum SecretTypeEnum {
    random,
    consumables,
    equipment,
    miscItems,
    enemyEncounter,
    newPath,
    uniqueEvent
}
