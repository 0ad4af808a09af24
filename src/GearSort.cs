/// <summary>
/// Sort modes of the gear lists. 0 names no mode: a list left at the default is not sorted.
/// </summary>
public enum GearSort { CostHigh = 1, CostLow, Rarity }
