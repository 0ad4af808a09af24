/*
 * Defines a dark melee undead enemy with three skills: a Claw weapon attack that also serves as
 * its attack of opportunity, a Frenzy strike that bleeds, and a Breath of Decay that hits an arc
 * beside it. The constructor registers the skills, sets their cooldowns and wires each callback,
 * and the callbacks apply damage and debuffs when a skill resolves.
 * ConsiderTargetViabilityFromCell scores a target per skill id. DoCombatAi returns Decay for the
 * AncientFamiliar variant and Frenzy otherwise, with Claw listed after.
 */
using System.Collections.Generic;
using UnityEngine;

public class RisenFamiliar : BaseEnemy
{
    public override string VariantOfSameTypeName => "RisenFamiliar";

    protected override bool CanShowViolentDeath => false;

    public override FModEvents BasicWeaponSfx => FModEvents.SquishyImpact;

    public RisenFamiliar()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.DARK;
        WeaponAttack weaponAttack = new WeaponAttack("Claw", this);
        weaponAttack.InitWeaponAttack(ResistType.DARK, "Claw", "I dunno", 1f, 1f, FModEvents.ClawHit);
        mSkills.Add(weaponAttack);
        AttackOfOpportunitySkill = weaponAttack;
        SimpleSkillWithCallback frenzySkill = new SimpleSkillWithCallback("Frenzy", this);
        frenzySkill.InitWeaponAttack(ResistType.NONE, "Frenzy", "", 0f, FModEvents.RisenFamiliarFrenzy, "", 1, "Attack1", FrenzyCallback, SkillTypeClassification.MELEE_DMG);
        // Frenzy gets a 2-round cooldown; Decay below gets 3.
        frenzySkill.CooldownRounds = 2;
        mSkills.Add(frenzySkill);
        SimpleSkillWithCallback decaySkill = new SimpleSkillWithCallback("Decay", this);
        decaySkill.InitWeaponAttack(ResistType.DARK, "Breath of Decay", "", 0f, FModEvents.RisenFamiliarBreath, "", 1, "Attack2", DecayCallback, SkillTypeClassification.MELEE_DMG);
        decaySkill.CooldownRounds = 3;
        mSkills.Add(decaySkill);
        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        DeathCry = FModEvents.Count;
        PreferredCol = CombatPositionCol.FRONT;
    }

    public void FrenzyCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Full 1x damage; the bleed is added only when ApplyDmgToTarget returns a unit, so a null
        // result leaves the target without a bleed.
        BaseClass hitTarget = s.ApplyDmgToTarget(1f, target.StageObject);
        if (hitTarget != null)
        {
            target.AddDebuff(new DebuffBleed(target, this, 99));
        }
    }

    private void DecayCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        List<Cell> arcCells = new List<Cell>();
        // The arc is taken on the side where the target lies: right when the target's cell has the
        // greater x, otherwise left, which includes equal x.
        if (target.StageObject.Cell.transform.position.x > caster.StageObject.Cell.transform.position.x)
        {
            arcCells.AddRange(s.GetNeighborCellsInArc(caster.StageObject.Cell.GetCelInDirection(HexDirection.RIGHT)));
        }
        else
        {
            arcCells.AddRange(s.GetNeighborCellsInArc(caster.StageObject.Cell.GetCelInDirection(HexDirection.LEFT)));
        }
        for (int i = 0; i < arcCells.Count; i++)
        {
            Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(arcCells[i]);
            // Each occupied arc cell takes 0.25x damage and gains Decay only if that hit returns a
            // unit; empty cells are skipped and no side check is made here.
            if (unitOfCell != null && s.ApplyDmgToTarget(0.25f, unitOfCell) != null)
            {
                unitOfCell.CharacterClass.AddDebuff(new DebuffDecay(unitOfCell.CharacterClass, null, 99));
            }
        }
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "Frenzy")
        {
            // Frenzy prefers targets not yet bleeding: 1 without a bleed, 0.6 with one.
            if (!target.HasDebuff(ResistType.BLEED))
            {
                return 1f;
            }
            return 0.6f;
        }
        if (skill.IdName == "Decay")
        {
            float score = 0f;
            // Chooses the arc side from the candidate cell toward the target and adds 0.6 per
            // good-guy unit in it, so two players give 1.2 and none give 0.
            foreach (Cell neighbourCell in cell.GetValidCellNeighboursInArc(target.StageObject.Cell.transform.position.x < cell.transform.position.x ? HexDirection.LEFT : HexDirection.RIGHT))
            {
                if (!(neighbourCell == null) && !(neighbourCell.Unit == null) && neighbourCell.Unit.CharacterClass.IsGoodGuy)
                {
                    score += 0.6f;
                }
            }
            return score;
        }
        return 1f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
        List<AiCombatDesire> desires = new List<AiCombatDesire>();
        // The name check lets the AncientFamiliar subclass swap Frenzy for Decay without its own
        // override.
        if (VariantOfSameTypeName == "AncientFamiliar")
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Decay")));
        }
        else
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Frenzy")));
        }
        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Claw")));
        return desires;
    }
}
