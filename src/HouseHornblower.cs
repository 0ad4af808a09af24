/// <summary>
/// Bannerman variant whose name switches the inherited AI to Enemy Sighted and Request Aid.
/// </summary>
public class HouseHornblower : HouseBannerman
  {
    public override string VariantOfSameTypeName
    {
      get
      {
        return nameof (HouseHornblower);
      }
    }
  }
