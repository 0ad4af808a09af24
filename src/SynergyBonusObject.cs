/*
 * Sorts synergy bonuses into four tiers of six and gives each bonus object a value of one tenth
 * per tier. GetTier checks the tier arrays in order, and a bonus found in none of the first three
 * counts as tier 4.
 */
using System;

public class SynergyBonusObject
{
    public static readonly SynergyBonuses[] Tier1 = { SynergyBonuses.AvoidTraps, SynergyBonuses.AffinityBonus, SynergyBonuses.MaxHpUp,
        SynergyBonuses.SecretFindChanceUp, SynergyBonuses.ExtraHealingItems, SynergyBonuses.GuildLoyaltyGainUp };
    public static readonly SynergyBonuses[] Tier2 = { SynergyBonuses.ExplorationGold, SynergyBonuses.MerchantCostDown, SynergyBonuses.SkillSpiritCostDown,
        SynergyBonuses.CombatTimeReduced, SynergyBonuses.CampingTimeReduced, SynergyBonuses.EnvironmentHazardDmgDown };
    public static readonly SynergyBonuses[] Tier3 = { SynergyBonuses.MovementTimeReduced, SynergyBonuses.SpiritRegenUp, SynergyBonuses.WaitingInCombatEvadeUp,
        SynergyBonuses.ScoutingTimeDown, SynergyBonuses.GoldFindUp, SynergyBonuses.DiscoverRandomTiles };
    public static readonly SynergyBonuses[] Tier4 = { SynergyBonuses.FirstActionInCombatCost0Spirit, SynergyBonuses.RestoreHpFromKills, SynergyBonuses.XpIncreased,
        SynergyBonuses.InjuriesSustainedRecoverFaster, SynergyBonuses.AdjacentTileEventsShown, SynergyBonuses.HealFirstCharacterKnockedDown };

    public SynergyBonuses BonusId;
    public float value;

    public SynergyBonusObject(SynergyBonuses bonus)
    {
        BonusId = bonus;
        // Example: a tier 3 bonus gets 0.1 times 3, about 0.3 as a float.
        value = 0.1f * GetTier(bonus);
    }

    public static int GetTier(SynergyBonuses bonus)
    {
        if (Array.IndexOf(Tier1, bonus) >= 0) return 1;
        if (Array.IndexOf(Tier2, bonus) >= 0) return 2;
        if (Array.IndexOf(Tier3, bonus) >= 0) return 3;
        // Tier4 is never searched, so a bonus listed in no array also lands here.
        return 4;
    }
}
