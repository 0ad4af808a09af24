/// <summary>
/// Obstruction levels ordered as none (0), partial (1) and full (2).
/// </summary>
public enum ObstructionTypeEnum { NONE, PARTIAL, FULL }
