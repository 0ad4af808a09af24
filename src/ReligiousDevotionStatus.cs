/// <summary>
/// Devotion levels, ordered from LOW (0) to ZEALOT (3).
/// </summary>
public enum ReligiousDevotionStatus { LOW, MEDIUM, HIGH, ZEALOT }
