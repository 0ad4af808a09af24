/// <summary>
/// HouseCommander variant that reports its own type name and disables the violent death display.
/// </summary>
public class RebelCommander : HouseCommander
  {
    public override string VariantOfSameTypeName
    {
      get
      {
        return nameof (RebelCommander);
      }
    }

    protected override bool CanShowViolentDeath
    {
      get
      {
        return false;
      }
    }
  }
