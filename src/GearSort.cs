/// <summary>
/// Sort modes of the gear lists; the screens cycle Rarity, CostHigh, CostLow.
/// </summary>
public enum GearSort { Rarity, CostHigh, CostLow }
