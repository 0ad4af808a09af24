/// <summary>
/// Inherits AncientWealdere as is and only reports the fixed name CorruptedWealdere.
/// </summary>
public class CorruptedWealdere : AncientWealdere
{
  public override string VariantOfSameTypeName => "CorruptedWealdere";
}
