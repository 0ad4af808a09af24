/// <summary>
/// Knight variant that gets slashing Slice attacks and the Mocking-and-Crush AI.
/// </summary>
public class HedgeKnight : HouseKnight {
    public override string VariantOfSameTypeName => nameof(HedgeKnight);
}
