/// <summary>
/// Skirmisher variant that differs from its base only in the variant name it reports.
/// </summary>
public class HousePikeman : HouseSkirmisher {
    public override string VariantOfSameTypeName => nameof(HousePikeman);
}
