/// <summary>
/// Character ranks, with Novice as zero and Master last.
/// </summary>
public enum CharacterRankEnum { Novice, Journeyman, Veteran, Adept, Master }
