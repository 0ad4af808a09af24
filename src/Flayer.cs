/*
 * Defines the Flayer dark melee demon and its Taskmaster and Eater variants, which differ only in
 * VariantOfSameTypeName. Every variant registers the same six skills. The variant name becomes
 * ClassName and also decides which skills DoCombatAi offers: bleed, rend and transfusion for
 * Flayer; buff stripping and corrupted-tile consumption for Eater; ally buffing plus Bloodletting
 * for any other name. Each skill's effect lives in a callback, while
 * ConsiderTargetViabilityFromCell scores Transfusion, Consume and Rend from a candidate cell and
 * leaves every other skill at 1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Taskmaster variant; DoCombatAi's fallback branch gives it Motivate and Bloodletting.
/// </summary>
public class Taskmaster : Flayer
{
    public override string VariantOfSameTypeName { get {
            return "Taskmaster";
        } }

    public Taskmaster() : base() {
    }
}

/// <summary>
/// Eater variant; DoCombatAi offers it Feast and Consume.
/// </summary>
public class Eater : Flayer {

    public override string VariantOfSameTypeName {
        get {
            return "Eater";
        }
    }
    public Eater() : base() {
        
    }

}

public class Flayer : EmpowerDemonEnemy
{
    public override string VariantOfSameTypeName {
        get {
            return "Flayer";
        }
    }

    public override FModEvents BasicWeaponSfx { get { return FModEvents.Count; } }
    protected override bool CanShowViolentDeath { get { return true; } }

    public Flayer ()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.DARK;

        SimpleSkillWithCallback atk = new SimpleSkillWithCallback("Bloodletting", this);
        atk.InitWeaponAttack(ResistType.DARK, "Bloodletting", "", 0, FModEvents.FlayerBloodletting, "", 1, Constants.AnimAttack0, OnBloodletting, SkillTypeClassification.MELEE_DMG);
        atk.OnHitLandedSound = FModEvents.HeavyImpact;
        mSkills.Add(atk);
        AttackOfOpportunitySkill = atk;

        atk = new SimpleSkillWithCallback("Feast", this);
        atk.InitWeaponAttack(ResistType.DARK, "Feast", "", 0, FModEvents.FlayerBloodletting, "", 1, Constants.AnimAttack0, OnFeast, SkillTypeClassification.MELEE_DMG);
        atk.OnHitLandedSound = FModEvents.HeavyImpact;
        mSkills.Add(atk);

        SimpleSkillWithCallback skill = new SimpleSkillWithCallback("Rend", this);
        skill.InitWeaponAttack(ResistType.DARK, "Rend", "", 0, FModEvents.FlayerRend, "", 1, Constants.AnimAttack1, OnRend, SkillTypeClassification.MELEE_DMG);
        skill.CooldownRounds = 1;
        skill.OnHitLandedSound = FModEvents.HeavyImpact;
        mSkills.Add(skill);

        skill = new SimpleSkillWithCallback("Transfusion", this);
        skill.InitWeaponAttack(ResistType.DARK, "Transfusion", "", 0, FModEvents.FlayerTransfusion, "", 1, Constants.AnimAttack2, OnTransfusion, SkillTypeClassification.MELEE_DMG);
        skill.CooldownRounds = 1;
        skill.CanWeCrit = false;
        skill.ShowTargettingOnCell = false;
        mSkills.Add(skill);

        skill = new SimpleSkillWithCallback("Consume", this);
        skill.InitWeaponAttack(ResistType.DARK, "Consume the Dark", "", 0, FModEvents.FlayerTransfusion, "", 1, Constants.AnimAttack2, OnConsume, SkillTypeClassification.MELEE_DMG);
        skill.CooldownRounds = 2;
        skill.CanWeCrit = false;
        skill.ShowTargettingOnCell = false;
        mSkills.Add(skill);

        skill = new SimpleSkillWithCallback("Motivate", this);
        skill.InitWeaponAttack(ResistType.DARK, "Motivate", "", 0, FModEvents.FlayerBloodletting, "", 1, Constants.AnimAttack0, OnMotivate, SkillTypeClassification.SPELL_BUFF);
        skill.CooldownRounds = 2;
        skill.CanTargetAlly = true;
        skill.CanWeCrit = false;
        skill.ShowTargettingOnCell = false;
        mSkills.Add(skill);

        // The virtual property resolves to the most-derived override even inside this base
        // constructor, so Taskmaster and Eater get their own ClassName.
        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark></elementdark>Demon";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.Count;
    }

    /// <summary>
    /// Adds a bleed, with 99 as its last argument, only when the hit returns non-null.
    /// </summary>
    public void OnBloodletting(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        if (s.ApplyDmgToTarget(1, target == null ? null : target.StageObject) != null) {
            target.AddDebuff(new DebuffBleed(target, this, 99));
        }
    }
    /// <summary>
    /// The first argument to ApplyDmgToTarget grows by 0.2 per buff on the target, so 3 buffs give
    /// 1.6. If the hit lands, the target's conditions are cleared with ClearConditions(true,
    /// false).
    /// </summary>
    public void OnFeast(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        if (target != null && target.StageObject != null) {
            int amt = target.CurrentBuffs.Count;
            if (s.ApplyDmgToTarget(1 + amt * 0.2f, target == null ? null : target.StageObject) != null) {
                target.ClearConditions(true, false);
            }
        }
    }

    /// <summary>
    /// Hits each unit in the arc around the target's cell with 0.75 as the first argument; a hit
    /// unit that already bleeds also gets grievous wounds with 3 as the argument.
    /// </summary>
    public void OnRend(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        if (target != null) {
            foreach (Cell c in  s.GetNeighborCellsInArc(target.StageObject.Cell)) {
                if (c.Unit != null) {
                    if (s.ApplyDmgToTarget(0.75f, c.Unit) != null) {
                        if (c.Unit.CharacterClass.HasDebuff (ResistType.BLEED)) {
                            c.Unit.CharacterClass.AddDebuff (new DebuffGreviousWounds(c.Unit.CharacterClass, 3));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Strips bleed from every unit on a cell next to the caster, allies included, and adds up the
    /// values RemoveDebuffByType returns. The caster heals 80 per unit of that sum, so a sum of 2
    /// heals 160; a sum of 0 does nothing.
    /// </summary>
    public void OnTransfusion(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        

        List<Cell> neighbours = caster.StageObject.Cell.GetNeighbours();
        int amt = 0;
        foreach (Cell c in neighbours) {
            if (c.Unit != null) {
                BaseClass bc = c.Unit.CharacterClass;
                if (bc.HasDebuff (ResistType.BLEED)) {
                    amt += bc.RemoveDebuffByType (ResistType.BLEED);
                }
            }
        }

        if (amt > 0) {
            
            caster.HealSelf (amt * 80, true);
        }
    }
    /// <summary>
    /// Shuts down every corrupted tile found under the caster's neighbouring cells, whether
    /// occupied or not, then buffs attack for 3 with 1.0 plus 0.1 per tile, so 4 tiles give 1.4.
    /// </summary>
    public void OnConsume(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        List<Cell> neighbours = caster.StageObject.Cell.GetNeighbours();
        int amt = 0;
        foreach (Cell c in neighbours) {
            CorruptedTile tile = c.gameObject.GetComponentInChildren<CorruptedTile>();
            if (tile != null) {
                amt++;
                tile.Shutdown ();
            }
        }

        if (amt > 0) {
            caster.AddBuff (new BuffAttack (caster, null, 3, 1.0f + amt * 0.1f));
        }
    }

    /// <summary>
    /// Gives the target, which may be an ally since CanTargetAlly is set, a motivate buff with 3 as
    /// its argument.
    /// </summary>
    public void OnMotivate(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        if (target != null && target.StageObject != null ) {
            target.AddBuff (new BuffMotivate (target,3));
        }
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target) {

        // Transfusion scores 0.7 per bleeding opponent next to the candidate cell, so two bleeding
        // neighbours score 1.4.
        if (skill.IdName == "Transfusion") {
            float rt = 0;
            foreach (Unit u in cell.GetNeighbourOpponents(true,StageObject.Cell)) {
                if (u.CharacterClass.HasDebuff (ResistType.BLEED)) {
                    rt += 0.7f;
                }
            }
            return rt;
        } else if (skill.IdName == "Consume") {
            // Do i have a corrupted tile within range?
            float amt = 0;
            // Consume counts neighbouring cells that hold both a unit and a corrupted tile: 1
            // scores 0.6, 2 scores 1.0, 3 to 5 score 2.0, and 0 or 6 score 0.
            foreach (Cell c in cell.GetNeighbours()) {
                if (c.Unit != null && c.gameObject.GetComponentInChildren<CorruptedTile>() != null) {
                    amt++;
                }
            }

            switch (amt) {
                case 1:
                    return 0.6f;
                case 2:
                    return 1.0f;
                case 3:
                case 4:
                case 5:
                    return 2.0f;
                default:
                    return 0;
            }
        } else if (skill.IdName == "Rend") {
            int amt = 0;
            foreach (Cell c in cell.GetValidCellNeighboursInArc(Hexagon.GetHexDirection(cell, target.StageObject.Cell))) {
                if (c.Unit != null) {
                    if (c.Unit.CharacterClass.IsGoodGuy) {
                        amt++;
                    } else {
                        amt--;
                    }
                }
            }
            switch (amt) {
                case 1:
                    return 0.2f;
                case 2:
                    return 1.0f;
                case 3:
                    return 5.0f;
                default:
                    return 0;
            }
        }
        return 1.0f;
    }
    /// <summary>
    /// Branches on the variant name, with every desire at weight 1.0; any name other than Flayer or
    /// Eater takes the Taskmaster branch.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi() {

        List<AiCombatDesire> desires = new List<AiCombatDesire>();

        // Is this the flayer variant?
        if (VariantOfSameTypeName == "Flayer") {
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Transfusion"), (1.0f)));
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Rend"), (1.0f)));
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Bloodletting"), (1.0f)));
        } else if (VariantOfSameTypeName == "Eater") {
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Feast"), (1.0f)));
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Consume"), (1.0f)));
        } else {
            // Taskmaster
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Motivate"), ( 1.0f)));
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Bloodletting"), ( 1.0f)));
        }
     


        return desires;
    }
}
