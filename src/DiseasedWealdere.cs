/// <summary>
/// Inherits AncientWealdere as is and only reports the fixed name DiseasedWealdere.
/// </summary>
public class DiseasedWealdere : AncientWealdere
{
  public override string VariantOfSameTypeName => "DiseasedWealdere";
}
