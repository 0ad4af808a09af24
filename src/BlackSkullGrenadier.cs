/// <summary>
/// Grenadier variant with its own variant name and no violent death.
/// </summary>
public class BlackSkullGrenadier : HouseGrenadier {
    public override string VariantOfSameTypeName => nameof(BlackSkullGrenadier);

    protected override bool CanShowViolentDeath => false;
}
