/// <summary>
/// Holds one incense's name, point cost, tier and two effect kinds; whether it is unlocked is read
/// live from the guild perk keyed by UniqueId, and the effect texts come from the shared effect
/// table.
/// </summary>
public class CampingIncense
{
  public string Name;
  public int PointCost;
  public IncenseEffectEnum PrimaryEffect;
  public IncenseEffectEnum SecondaryEffect;
  public int Tier;
  public string UniqueId = "";

  public bool Unlocked
  {
    get
    {
      return GuildManager.Instance.Upgrades.PerksById[this.UniqueId].IsUnlocked;
    }
  }

  public string GetPrimaryEffectDescription()
  {
    return DynamicDataManager.Instance.IncenseEffects[this.PrimaryEffect].Description;
  }

  public string GetSecondaryEffectDescription()
  {
    return DynamicDataManager.Instance.IncenseEffects[this.SecondaryEffect].Description;
  }
}
