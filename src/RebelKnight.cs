/// <summary>
/// Knight variant keeping Sunder Armor, but with slashing damage and no violent death.
/// </summary>
public class RebelKnight : HouseKnight {
    public override string VariantOfSameTypeName => nameof(RebelKnight);

    protected override bool CanShowViolentDeath => false;

}
