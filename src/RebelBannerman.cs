/*
 * Bannerman variant under its own name that keeps Protection and Inspire but disables violent
 * deaths.
 */
using UnityEngine;

  public class RebelBannerman : HouseBannerman
  {
    public override string VariantOfSameTypeName
    {
      get
      {
        return nameof (RebelBannerman);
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
