/// <summary>
/// Ranks in order of level.
/// </summary>
public enum CharacterRankEnum { Novice, Journeyman, Veteran, Adept, Master }
