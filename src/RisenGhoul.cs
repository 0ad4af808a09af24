/*
 * Defines a dark melee undead enemy with a decay-applying swipe and a Sacrificial Lamb skill that
 * heals an adjacent unit at the cost of the ghoul's own life. It derives from EmpowerDemonEnemy
 * but turns the empower buff off by default. SacrificeCallback picks the lowest-HP unit among
 * GetNeighbourOpponents and heals it by 1.5 times the ghoul's max HP. The skill's MiscCB,
 * EndOfSacrifice, then deals lethal damage to the ghoul and moves its stage object far away. The
 * AI scores the sacrifice only when a wounded non-ghoul, non-good-guy unit is adjacent.
 */
using System.Collections.Generic;
using UnityEngine;

public class RisenGhoul : EmpowerDemonEnemy
{
    public override string VariantOfSameTypeName => "RisenGhoul";

    protected override bool CanShowViolentDeath => true;

    public override FModEvents BasicWeaponSfx => FModEvents.SquishyImpact;

    public RisenGhoul()
    {
        // Off by default; Rageling turns it back on in its Init.
        AllowEmpowerBuff = false;
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.DARK;
        WeaponAttack weaponAttack = new WeaponAttack("attack", this);
        weaponAttack.InitWeaponAttack(ResistType.DARK, "", "I dunno", 1f, 1f, FModEvents.RisenGhoulSwing, "", 1, "Attack0", OnSwipe);
        mSkills.Add(weaponAttack);
        AttackOfOpportunitySkill = weaponAttack;
        SimpleSkillWithCallback simpleSkillWithCallback = new SimpleSkillWithCallback("SacrificialLamb", this);
        simpleSkillWithCallback.InitWeaponAttack(ResistType.NONE, "Sacrificial Lamb", "", 0f, FModEvents.RisenGhoulSacrifice, "", 1, "Attack1", SacrificeCallback, SkillTypeClassification.SPELL_BUFF);
        simpleSkillWithCallback.CanTargetAlly = true;
        simpleSkillWithCallback.CanWeCrit = false;
        simpleSkillWithCallback.ShowTargettingOnCell = false;
        simpleSkillWithCallback.MiscCB = EndOfSacrifice;
        mSkills.Add(simpleSkillWithCallback);
        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        DeathCry = FModEvents.Count;
        PreferredCol = CombatPositionCol.MIDDLE;
    }

    /// <summary>
    /// Applies decay only when the swipe dealt more than 0 damage, and returns 0 in every case.
    /// </summary>
    public float OnSwipe(BaseClass target, bool didWeCrit, float damageDealt)
    {
        if (damageDealt > 0f)
        {
            DebuffDecay statusEffect = new DebuffDecay(target);
            target.AddDebuff(statusEffect);
        }
        return 0f;
    }

    public void EndOfSacrifice(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Deals 9999 damage of no resist type to itself, then moves the stage object to a far-off
        // position.
        TakeDamage(null, null, ResistType.NONE, 9999f, this);
        StageObject.transform.position = new Vector3(9999f, 9999f, 99999f);
    }

    public void SacrificeCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // The death animation is turned off, since the sacrifice ends in the ghoul's own death.
        AllowDeathAnim = false;
        Unit unit = null;
        // Keeps the neighbour with the lowest current HP; on a tie the first one found is kept.
        foreach (Unit neighbourOpponent in StageObject.Cell.GetNeighbourOpponents(onlyIncludePlayers: false, StageObject.Cell))
        {
            if (unit == null || unit.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) > neighbourOpponent.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP))
            {
                unit = neighbourOpponent;
            }
        }
        if (unit != null)
        {
            // Heals 1.5x the ghoul's own max HP, rounded, e.g. max 30 heals 45; nothing is healed
            // when there is no neighbour.
            float healAmount = (float)GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 1.5f;
            unit.CharacterClass.HealSelf(Utility.RoundToInt(healAmount));
        }
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "SacrificialLamb")
        {
            foreach (Unit neighbourOpponent in cell.GetNeighbourOpponents(onlyIncludePlayers: false, StageObject.Cell))
            {
                // Returns 2 at the first non-good-guy neighbour at or below half HP whose class
                // name is not RisenGhoul; with no such neighbour 0 is returned.
                if (neighbourOpponent.CharacterClass.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) <= 0.5f && !neighbourOpponent.CharacterClass.IsGoodGuy)
                {
                    string className = (neighbourOpponent.CharacterClass as BaseEnemy).ClassName;
                    if (className != "RisenGhoul")
                    {
                        return 2f;
                    }
                }
            }
            return 0f;
        }
        return 1f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
        List<AiCombatDesire> list = new List<AiCombatDesire>();
        // Sacrifice is listed first with the extra argument 0.9; the swipe follows with the
        // default.
        list.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("SacrificialLamb"), 0.9f));
        list.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("attack")));
        return list;
    }
}
