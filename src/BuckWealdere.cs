/// <summary>
/// Inherits AncientWealdere as is and only reports the fixed name BuckWealdere.
/// </summary>
public class BuckWealdere : AncientWealdere
{
  public override string VariantOfSameTypeName => "BuckWealdere";
}
