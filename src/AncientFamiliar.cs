/// <summary>
/// RisenFamiliar variant; its name switches the AI from Frenzy to Decay.
/// </summary>
public class AncientFamiliar : RisenFamiliar
{
    public override string VariantOfSameTypeName => "AncientFamiliar";

    public AncientFamiliar()
    {
    }
}
