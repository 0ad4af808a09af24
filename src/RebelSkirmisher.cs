/// <summary>
/// Skirmisher variant with its own variant name and violent death turned off.
/// </summary>
public class RebelSkirmisher : HouseSkirmisher {
    public override string VariantOfSameTypeName => nameof(RebelSkirmisher);


    protected override bool CanShowViolentDeath => false;
}
