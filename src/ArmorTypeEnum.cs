/// <summary>
/// Armor weight class. TOTAL counts the three real types, so loops run 0 to TOTAL - 1.
/// </summary>
public enum ArmorTypeEnum { light, medium, heavy, TOTAL }
