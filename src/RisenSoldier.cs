/// <summary>
/// RisenGeneral variant; its name makes the AI use Scorn instead of Terror.
/// </summary>
public class RisenSoldier : RisenGeneral
{
    public override string VariantOfSameTypeName => "RisenSoldier";

    public RisenSoldier()
    {
    }
}
