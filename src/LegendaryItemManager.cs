using System.Collections.Generic;
using CharacterEnums;

/// <summary>
/// The effects of legendary gear that reach beyond one character: saving a life by breaking, a
/// shield passing damage on to its wearer, a coat reflecting damage onto neighbours, and which
/// items give an ability to use in combat.
/// </summary>
public static class LegendaryItemManager
{
    /// <summary>
    /// The item breaks (its durability drops to zero) and its wearer is healed to full health
    /// instead of dying.
    /// </summary>
    public static void DoBreakAndHealOnDeathEffect(Equipment item, BaseClass character)
    {
        item.ForceZeroDurability();
        float maxHP = character.GetSubStat(CharacterSubStats.HP).GetMaxHP();
        character.ModifyHP(Utility.RoundToInt(maxHP), false);
        character.AddStatusText(item.ItemNameWithColors);
    }

    /// <summary>
    /// The wearer of the True Arc shield takes the damage it drew away from an ally.
    /// </summary>
    public static void DoTrueArcDamage(float damage, BaseClass shieldWearer, ResistType damageType)
    {
        shieldWearer.TakeDamage(null, null, damageType, damage, null, false, false, true);
    }

    /// <summary>
    /// The reflected damage is shared equally by the adjacent characters.
    /// </summary>
    public static void DoCoatOfMirrorsAdjacentDamage(float totalDamage, List<BaseClass> adjacents, ResistType damageType)
    {
        if (adjacents.Count == 0)
        {
            return;
        }
        float share = totalDamage / adjacents.Count;
        foreach (BaseClass adjacent in adjacents)
        {
            adjacent.TakeDamage(null, null, damageType, share, null, false, false, true);
        }
    }

    /// <summary>
    /// True for the legendary items that give an ability to use in combat (Lumella's wings and the
    /// dark fragment).
    /// </summary>
    public static bool HasActiveCombatAbilityOnItem(Equipment item)
    {
        return item != null && (item.LegendaryEffect == LegendaryEffect.Lumella || item.LegendaryEffect == LegendaryEffect.DarkFragment);
    }

    public static bool HasActiveCombatAbility(BaseClass character)
    {
        if (character == null)
        {
            return false;
        }
        foreach (Item item in character.GetEquippedItems())
        {
            if (HasActiveCombatAbilityOnItem(item as Equipment))
            {
                return true;
            }
        }
        return false;
    }
}
