/// <summary>
/// Relationship levels, ordered from ENEMIES (0) to GREAT_FRIENDS (4).
/// </summary>
public enum RelationshipStatus { ENEMIES, HOSTILE, NEUTRAL, FRIENDS, GREAT_FRIENDS }
