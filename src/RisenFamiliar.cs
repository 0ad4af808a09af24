using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Melee undead whose second skill is chosen by variant name.
/// </summary>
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
        SimpleSkillWithCallback simpleSkillWithCallback = new SimpleSkillWithCallback("Frenzy", this);
        simpleSkillWithCallback.InitWeaponAttack(ResistType.NONE, "Frenzy", "", 0f, FModEvents.RisenFamiliarFrenzy, "", 1, "Attack1", FrenzyCallback, SkillTypeClassification.MELEE_DMG);
        simpleSkillWithCallback.CooldownRounds = 2;
        mSkills.Add(simpleSkillWithCallback);
        SimpleSkillWithCallback simpleSkillWithCallback2 = new SimpleSkillWithCallback("Decay", this);
        simpleSkillWithCallback2.InitWeaponAttack(ResistType.DARK, "Breath of Decay", "", 0f, FModEvents.RisenFamiliarBreath, "", 1, "Attack2", DecayCallback, SkillTypeClassification.MELEE_DMG);
        simpleSkillWithCallback2.CooldownRounds = 3;
        mSkills.Add(simpleSkillWithCallback2);
        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        DeathCry = FModEvents.Count;
        PreferredCol = CombatPositionCol.FRONT;
    }

    public void FrenzyCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        BaseClass baseClass = s.ApplyDmgToTarget(1f, target.StageObject);
        if (baseClass != null)
        {
            // Bleed is applied only when the hit lands, with duration 99.
            target.AddDebuff(new DebuffBleed(target, this, 99));
        }
    }

    private void DecayCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        List<Cell> list = new List<Cell>();
        // The arc faces right when the target is further right in world x, otherwise left, so a
        // target directly above or below counts as left.
        if (target.StageObject.Cell.transform.position.x > caster.StageObject.Cell.transform.position.x)
        {
            list.AddRange(s.GetNeighborCellsInArc(caster.StageObject.Cell.GetCelInDirection(HexDirection.RIGHT)));
        }
        else
        {
            list.AddRange(s.GetNeighborCellsInArc(caster.StageObject.Cell.GetCelInDirection(HexDirection.LEFT)));
        }
        for (int i = 0; i < list.Count; i++)
        {
            Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(list[i]);
            // Each unit in the arc takes a quarter-strength hit and gains decay only if that hit
            // lands; empty cells are skipped.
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
            // Frenzy is preferred against a target not already bleeding.
            if (!target.HasDebuff(ResistType.BLEED))
            {
                return 1f;
            }
            return 0.6f;
        }
        if (skill.IdName == "Decay")
        {
            float num = 0f;
            foreach (Cell item in cell.GetValidCellNeighboursInArc(target.StageObject.Cell.transform.position.x < cell.transform.position.x ? HexDirection.LEFT : HexDirection.RIGHT))
            {
                if (!(item == null) && !(item.Unit == null) && item.Unit.CharacterClass.IsGoodGuy)
                {
                    num += 0.6f;
                }
            }
            return num;
        }
        return 1f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
        List<AiCombatDesire> list = new List<AiCombatDesire>();
        if (VariantOfSameTypeName == "AncientFamiliar")
        {
            list.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Decay")));
        }
        else
        {
            list.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Frenzy")));
        }
        list.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Claw")));
        return list;
    }
}
