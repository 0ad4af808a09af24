/*
 * Holds one perk type's ordered tiers and derives progress from the tiers' IsUnlocked flags
 * instead of storing an index. CurUpgradeNum finds the unlocked prefix, and CurUpgrade,
 * NextUpgrade and CurUpgradeMin0 build on it. UnlockNextTier and RemoveCurrentTier flip those
 * flags, check or refund points on GuildManager's upgrades and refresh the world UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildPerkData
{
    public List<GuildPerkUpgrade> Upgrades = new List<GuildPerkUpgrade>();
    public PerkCategory Category;
    public PerkUpgradeType Type;

    /// <summary>
    /// Returns null once the last tier is current; with nothing unlocked it returns tier 0.
    /// </summary>
    public GuildPerkUpgrade NextUpgrade
    {
        get
        {
            int curUpgrade = CurUpgradeNum + 1;

            if (curUpgrade >= Upgrades.Count)
            {
                return null;
            }
            else
            {
                return Upgrades[curUpgrade];
            }
        }
    }
    public GuildPerkUpgrade CurUpgrade
    {
        get
        {
            int cur = CurUpgradeNum;
            if (cur == -1)
            {
                return null;
            }
            else
            {
                return Upgrades[cur];
            }
        }
    }

    /// <summary>
    /// Gives callers a tier to display even before any unlock; it needs at least one upgrade in the
    /// list.
    /// </summary>
    public GuildPerkUpgrade CurUpgradeMin0
    {
        get
        {
            if (CurUpgrade != null)
            {
                return CurUpgrade;
            }
            else
            {
                return Upgrades[0];
            }
        }
    }

    /// <summary>
    /// Index of the last tier in the unbroken unlocked run from the start, or -1 if the first tier
    /// is locked. For flags true, false, true it returns 0, so an unlocked tier after a gap is not
    /// counted.
    /// </summary>
    public int CurUpgradeNum
    {

        get
        {
            int curUpgrade = -1;

            for (int i = 0; i < Upgrades.Count; i++)
            {
                if (!Upgrades[i].IsUnlocked)
                {
                    break;
                }

                curUpgrade = i;
            }

            return curUpgrade;
        }
    }

    public int MaxUpgrades
    {
        get
        {
            return Upgrades.Count;
        }
    }

    public void AddUpgrade(GuildPerkUpgrade upgrade)
    {
        Upgrades.Add(upgrade);
    }

    /// <summary>
    /// Checks perk points, renown level and the prerequisite of the next tier but deducts nothing;
    /// SpendPerkPoints subtracts the cost after this returns true.
    /// </summary>
    public bool UnlockNextTier()
    {
        int curUpgrade = CurUpgradeNum;

        if(curUpgrade+1 < Upgrades.Count)
        {
            if(GuildManager.Instance.Upgrades.PerkPoints >= Upgrades[curUpgrade+1].Cost && GuildManager.Instance.Upgrades.RenownLevel >= Upgrades[curUpgrade+1].RequiredRenownLevel)
            {
                if (GuildManager.Instance.Upgrades.HasPerkById(Upgrades[curUpgrade + 1].PrerequisiteId))
                {
                    NextUpgrade.IsUnlocked = true;
                    WorldInfo.Instance.RefreshUiInfo();
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Refunds the cost of the current tier, and throws if no tier is unlocked.
    /// </summary>
    public void RemoveCurrentTier()
    {
        GuildManager.Instance.Upgrades.PerkPoints += CurUpgrade.Cost;
        CurUpgrade.IsUnlocked = false; 
        WorldInfo.Instance.RefreshUiInfo();
    }
}

/// <summary>
/// One tier as read from perks.json. What ModifierValueA to C mean depends on the perk type and on
/// the GuildUpgrades getter that reads them.
/// </summary>
public class GuildPerkUpgrade
{
    public PerkUpgradeType Type;
    public string Label = "";
    public string Description = "";
    public string UniqueId;
    public string PrerequisiteId;
    public int RequiredRenownLevel;
    public int Cost = 1; 

    public float ModifierValueA;
    public float ModifierValueB;
    public float ModifierValueC;

    /// <summary>
    /// The only per-tier state that SaveData writes and LoadData restores.
    /// </summary>
    public bool IsUnlocked;
    public bool Active = true;

    public int Tier;
}
