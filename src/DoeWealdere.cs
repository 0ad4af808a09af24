/// <summary>
/// Inherits AncientWealdere as is and only reports the fixed name DoeWealdere.
/// </summary>
public class DoeWealdere : AncientWealdere
{
  public override string VariantOfSameTypeName => "DoeWealdere";
}
