/*
 * Static helpers that carry out legendary item effects on characters: breaking an item to heal its
 * wearer, dealing damage with no attacker, and checking for items whose legendary effect gives an
 * active combat ability.
 */
using System.Collections.Generic;
using CharacterEnums;

public static class LegendaryItemManager
{
    public static void DoBreakAndHealOnDeathEffect(Equipment item, BaseClass character)
    {
        // Forces the item to zero durability, heals by max HP rounded to a whole number, and then
        // shows the item's coloured name as status text.
        item.ForceZeroDurability();
        float maxHP = character.GetSubStat(CharacterSubStats.HP).GetMaxHP();
        character.ModifyHP(Utility.RoundToInt(maxHP), false);
        character.AddStatusText(item.ItemNameWithColors);
    }

    public static void DoTrueArcDamage(float damage, BaseClass shieldWearer, ResistType damageType)
    {
        shieldWearer.TakeDamage(null, null, damageType, damage, null, false, false, true);
    }

    public static void DoCoatOfMirrorsAdjacentDamage(float totalDamage, List<BaseClass> adjacents, ResistType damageType)
    {
        if (adjacents.Count == 0)
        {
            return;
        }
        // Damage is split evenly, so 30 across three adjacent characters is 10 each, and an empty
        // list deals nothing.
        float share = totalDamage / adjacents.Count;
        foreach (BaseClass adjacent in adjacents)
        {
            adjacent.TakeDamage(null, null, damageType, share, null, false, false, true);
        }
    }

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
