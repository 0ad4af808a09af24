/*
 * Defines the Ritualist enemy and two variants that differ only in the name returned by
 * VariantOfSameTypeName. The constructor and DoCombatAi branch on that name: a Hag gets a hex aura
 * channel that weakens the party, while the others get a communion channel that clears conditions
 * from fellow enemies. On a later AI turn, IsChanneling makes the matching EndCommunion skill the
 * only desire, and its callback also turns off the channel animation. Rite Of Life trades the
 * caster's health for an overshield on the weakest nearby unit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class BlackSkullRitualist : Ritualist
{
    public override string VariantOfSameTypeName
    {
        get { return "BlackSkullRitualist"; }
    }

    protected override bool CanShowViolentDeath
    {
        get { return false; }
    }
}

public class Hag : Ritualist
{
    public override string VariantOfSameTypeName
    {
        get { return "Hag"; }
    }
}

public class Ritualist : BaseEnemy
{
    public override string VariantOfSameTypeName
    {
        get { return "Ritualist"; }
    }

    protected override bool CanShowViolentDeath
    {
        get { return true; }
    }
    public override bool CanDoAttackOfOpportunity
    {
        get { return false; }
    }

    /// <summary>
    /// Static, so it is shared by every Ritualist instance; each StartNewCombatEncounter sets it to
    /// true.
    /// </summary>
    public static bool HasSummonedThisBattle = false;

    public Ritualist()
    {
        mIsGoodGuy = false;
        MainDamageType = ResistType.DARK;
        Type = EnemyType.RANGED;
        CanBleed = true;

        // Add Skills
        mSkills.Add(new AbilitySoulConjurerAbsorb(this, 5));

        var wind = new SimpleSkillWithCallback("Heal", this);
        wind.InitWeaponAttack(ResistType.NONE, "Rite Of Life", "", 0, FModEvents.RitualistRiteOfLife, "", 4, "Attack1", HealCallback,
            SkillTypeClassification.SPELL_BUFF);
        wind.CanTargetAlly = true;
        wind.CanWeCrit = false;
        wind.ShowTargettingOnCell = false;
        mSkills.Add(wind);

        // The virtual name is read inside the constructor, and C# dispatches that call to the most
        // derived override, so a Hag instance takes this branch.
        if (VariantOfSameTypeName == "Hag")
        {
            var miracle2 = new SimpleSkillWithCallback("ChannelHex", this);
            miracle2.InitWeaponAttack(ResistType.NONE, "Hex Aura", "", 0, FModEvents.RitualistCommunionStart, "", 3,
                "Channel0", ChannelStart, SkillTypeClassification.SPELL_BUFF);
            miracle2.AnimationIsBool = true;
            miracle2.CooldownRounds = 3;
            miracle2.CanWeCrit = false;
            miracle2.ChannelTurnLength = 6;
            miracle2.ShowTargettingOnCell = false;
            mSkills.Add(miracle2);
            
            // Both branches register a skill with the id EndCommunion, so DoCombatAi finds the
            // release under the same id for every variant.
            var end2 = new SimpleSkillWithCallback("EndCommunion", this);
            end2.InitWeaponAttack(ResistType.NONE, "Hex Aura", "", 0, FModEvents.RitualistCommunionSpell, "", 3, 
                "Attack2", HexEnd, SkillTypeClassification.SPELL_BUFF);
            end2.PreventMovement = true;
            end2.ShowTargettingOnCell = false;
            mSkills.Add(end2);
        }
        else
        {
            var miracle = new SimpleSkillWithCallback("Channel", this);
            miracle.InitWeaponAttack(ResistType.NONE, "Communion", "", 0, FModEvents.RitualistCommunionStart, "", 1, "Channel0",
                ChannelStart, SkillTypeClassification.SPELL_BUFF);
            miracle.AnimationIsBool = true;
            miracle.CooldownRounds = 1;
            miracle.PreventMovement = true;                // Don't Edit
            miracle.CanWeCrit = false;
            miracle.ChannelTurnLength = 6;
            miracle.ShowTargettingOnCell = false;
            mSkills.Add(miracle);
        
            var end = new SimpleSkillWithCallback("EndCommunion", this);
            end.InitWeaponAttack(ResistType.NONE, "Communion", "", 0, FModEvents.RitualistCommunionSpell, "", 1, "Attack2",
                EndCommunion, SkillTypeClassification.SPELL_BUFF);
            end.PreventMovement = true;
            end.CanWeCrit = false;
            end.ShowTargettingOnCell = false;
            mSkills.Add(end);
        }
        
        ClassName = VariantOfSameTypeName;
        ClassDescription = "Necromancer";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
    }

    public void ChannelStart(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {

    }

    public override void StartNewCombatEncounter()
    {
        base.StartNewCombatEncounter();
        HasSummonedThisBattle = true;
    }

    public void EndCommunion(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Cleanse Other Ritualists
        foreach (var enemy in CombatEngineTIO.Instance.GetEnemies())
        {
            // The caster is skipped; every other enemy gets ClearConditions(false, true, true).
            if (enemy != this)
                enemy.ClearConditions(false, true, true);
        }

        SetAnimBool("Channel0", false);
    }

    public void HexEnd(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        foreach (var p in PartyManager.Instance.GetCurrentAliveParty(false, true))
        {
            // Each living party member other than the caster gets ClearConditions(true, false) and
            // a weaken debuff with duration argument 2.
            if (p != this)
            {
                p.ClearConditions(true, false);
                p.AddDebuff(new DebuffWeaken(p, null, 2));
            }
        }
        SetAnimBool("Channel0", false);
    }

    /// <summary>
    /// The caster takes damage equal to 10% of its max HP, and the lowest-HP unit found gets an
    /// overshield of four times the damage actually returned. For example, 20 damage taken gives an
    /// 80 shield, with 3 as the first argument.
    /// </summary>
    public void HealCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Select ally with lowest HP
        Unit lowestHPAlly = null;

        // Keeps the unit with the lowest current HP; on a tie, the first one found is kept.
        foreach (var unit in StageObject.Cell.GetNeighbourOpponents(false, StageObject.Cell))
        {
            if (lowestHPAlly == null || lowestHPAlly.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) > unit.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP))
                lowestHPAlly = unit;
        }
        
        // Damage self for 10% max health
        var pain = caster.TakeDamage(null, null, ResistType.NONE, GetMaxSubStat(CharacterEnums.CharacterSubStats.HP) * 0.1f);
        // Shield ally for 400% of lost health
        if (lowestHPAlly != null)
            lowestHPAlly.CharacterClass.ApplyOvershield(3, pain * 4, this);
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "Heal")
        {
            float bestTargetViability = 0;
            foreach (var unit in cell.GetNeighbourOpponents(false, StageObject.Cell))
            {
                // Only units below 70% health count, scoring 2.0 minus their health fraction, so a
                // unit at 40% scores 1.6. With no such unit, the score is 0.
                if (unit.CharacterClass.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 0.7f)
                {
                     float healTargetViability = 2.0f - unit.CharacterClass.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP);
                     if (healTargetViability > bestTargetViability)
                        bestTargetViability = healTargetViability;
                }
            }
            
            return bestTargetViability;
        }
        
        return 1.0f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
        var desires = new List<AiCombatDesire>();

        // While channeling, EndCommunion is the only desire, and it is allowed without a target so
        // the release always happens.
        if (IsChanneling())
        {
            var chant = new AiCombatDesire(AiCombatDesireType.SummonUnit, GetSkillById("EndCommunion"));
            chant.CanStillAttackWithoutTarget = true;
            desires.Add(chant);
        }
        else
        {
            if (VariantOfSameTypeName == "Ritualist" || VariantOfSameTypeName == "BlackSkullRitualist")
            {
                // Check if partymembers have buffs
                int numBuffs = 0;
                // Counts the buffs on enemies standing within 4 cells of the caster.
                var nearbyCells = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(StageObject.Cell, 4);
                
                foreach (var e in CombatEngineTIO.Instance.GetEnemies())
                {
                    if (nearbyCells.Contains(e.StageObject.Cell))
                        numBuffs += e.CurrentBuffs.Count;
                }
                // Needs at least 2 buffs; the chance is then 50 + 10 per buff, so 2 buffs give 70%
                // and 5 or more always pass.
                if (numBuffs >= 2 && Random.Range(0, 100) < 50 + (10 * numBuffs))
                    desires.Add(new AiCombatDesire(AiCombatDesireType.SummonUnit, GetSkillById("Channel")));

                var heal = new AiCombatDesire(AiCombatDesireType.SummonUnit, GetSkillById("Heal"));
                desires.Add(heal);
            }
            else
            {
                // The Hag branch counts buffs on living party members within 4 cells and offers
                // the hex channel at 3 or more.
                int numBuffs = 0;
                var nearbyCells = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(StageObject.Cell, 4);
                
                foreach (var p in PartyManager.Instance.GetCurrentAliveParty(false, true))
                {
                    if (nearbyCells.Contains(p.StageObject.Cell))
                        numBuffs += p.CurrentBuffs.Count;
                }
                if (numBuffs >= 3)
                    desires.Add(new AiCombatDesire(AiCombatDesireType.SummonUnit, GetSkillById("ChannelHex")));
            }

            // Only variants other than the two named ones, which among these is the Hag, also get
            // the SoulReave attack.
            if (VariantOfSameTypeName != "Ritualist" && VariantOfSameTypeName != "BlackSkullRitualist")
            {
                var attack = new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("SoulReave"));
                desires.Add(attack);
            }
        }

        return desires;
    } 
}
