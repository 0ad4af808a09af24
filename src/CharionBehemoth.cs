/*
 * Defines a fire-themed melee enemy whose skills, on-hit effects and AI choices all branch on the
 * string returned by VariantOfSameTypeName. The constructor builds the skills under id strings
 * that DoCombatAi later looks up with GetSkillById. When the Volatile passive fires,
 * HandlePassiveCallback sets ForceVolatile, and from then on DoCombatAi offers only the Volatile
 * skill. That skill burns every neighbouring unit and then kills the caster through its MiscCB.
 * ConsiderTargetViabilityFromCell scores candidate cells for the heat wave and Blaze during AI
 * planning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharionBehemoth : BaseEnemy
{
    /// <summary>
    /// Set once the Volatile passive fires; DoCombatAi checks it first and, while true, returns the
    /// Volatile self-buff desire alone.
    /// </summary>
    private bool ForceVolatile = false;

    public override string VariantOfSameTypeName { get { return "CharionBehemoth"; } }

    public override FModEvents BasicWeaponSfx { get { return FModEvents.GenericSwing; } }

    /// <summary>
    /// VariantOfSameTypeName is virtual, and C# dispatches it to the most derived override even
    /// inside a base constructor, so a derived type's name decides every branch here. With this
    /// class's own name, the fire claw, Blaze, Volatile and heat wave skills are added and Vent is
    /// not.
    /// </summary>
    public CharionBehemoth()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        // VentCallback finds this entry by its enum and sets VarNum back to 0, the value given
        // here.
        Passives.Add(new CharacterPassiveDetails(CharacterPassiveEnum.Volatile, 0, 3));
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.FIRE;
        DataSubCategory = "Beasts/";
        WeaponAttack wa;

        if (VariantOfSameTypeName == "CorruptedCharion")
        {
            wa = new WeaponAttack("CharionBehemothFireClaw", this);
            wa.InitWeaponAttack(ResistType.DARK, "Corrupted Swipe", "", 1f, 1f, FModEvents.CharionFireClaw, "", 1, "Attack0", OnHitCallback, null);
        }
        else
        {
            wa = new WeaponAttack("CharionBehemothFireClaw", this);
            wa.InitWeaponAttack(ResistType.FIRE, "Fire Claw", "", 1f, 1f, FModEvents.CharionFireClaw, "", 1, "Attack0", OnHitCallback, null);
        }

        mSkills.Add(wa);
        // The claw also serves as the attack of opportunity, so both uses share one instance and
        // its OnHitCallback.
        AttackOfOpportunitySkill = wa;

        if (VariantOfSameTypeName == "CharionBehemoth" || VariantOfSameTypeName == "MatureCharion")
        {
            mSkills.Add(new AbilityCharionBlaze(this));
        }

        // The id must match the string DoCombatAi passes to GetSkillById when ForceVolatile is
        // set. VolatileCallback deals the area damage, and MiscCB then kills the caster.
        SimpleSkillWithCallback summonVolatileSkill = new SimpleSkillWithCallback("CharionBehemothVolatile", this);
        summonVolatileSkill.InitWeaponAttack(ResistType.FIRE, "Volatile", "", 0f, FModEvents.CharionExplode, "", 3, "Attack4", VolatileCallback, SkillTypeClassification.BUFF_SELF, null, 0f);
        summonVolatileSkill.PreventMovement = true;
        summonVolatileSkill.CanWeCrit = false;
        summonVolatileSkill.PanToTargetOnUse = summonVolatileSkill.ShowTargettingOnCell = false;
        summonVolatileSkill.MiscCB = VolatileExplodeOverCB;
        mSkills.Add(summonVolatileSkill);

        if (VariantOfSameTypeName == "DiseasedCharion")
        {
            SimpleSkillWithCallback summonventSkill = new SimpleSkillWithCallback("CharionBehemothVent", this);
            summonventSkill.InitWeaponAttack(ResistType.FIRE, "Vent", "", 0f, FModEvents.CharionVent, "", 1, "Attack1", VentCallback, SkillTypeClassification.BUFF_SELF, null, 0f);
            summonventSkill.PreventMovement = true;
            summonventSkill.PanToTargetOnUse = summonventSkill.ShowTargettingOnCell = false;
            summonventSkill.CanWeCrit = false;
            mSkills.Add(summonventSkill);
        }

        // The restrain check runs only once, during construction, so a restrain applied later
        // leaves the heat wave in mSkills.
        if (VariantOfSameTypeName == "CharionBehemoth" && !HasDebuff(ResistType.RESTRAIN))
        {
            mSkills.Add(new AbilityCharionHeatwave("CharionBehemothHeatWave", this));
        }

        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark></elementdark>Charion";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.CharionDeath;
    }

    /// <summary>
    /// The Corrupted and Diseased names spawn the first StageObject.EffectPrefabs entry on the
    /// target's cell, parented to it, and link its tile component back to that cell. Other names
    /// add one more burn only when damage landed and the target already carries a burn debuff.
    /// Every path returns 0.
    /// </summary>
    public float OnHitCallback(BaseClass target, bool didWeCrit, float damageDealt)
    {
        HexDirection dir = Hexagon.GetHexDirection(StageObject.Cell, target.StageObject.Cell);

        if (VariantOfSameTypeName == "CorruptedCharion")
        {
            UnityEngine.Object.Instantiate(StageObject.EffectPrefabs[0], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform).GetComponent<CorruptedTile>().OurCell = target.StageObject.Cell;
        }
        else if (VariantOfSameTypeName == "DiseasedCharion")
        {
            UnityEngine.Object.Instantiate(StageObject.EffectPrefabs[0], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform).GetComponent<MiasmaTile>().OurCell = target.StageObject.Cell;
        }
        else
        {
            if (damageDealt > 0 && target.HasDebuff(ResistType.BURN))
            {
                target.ApplyBurnToTarget(1);
            }
        }

        if (dir == HexDirection.DOWN_LEFT || dir == HexDirection.UP_LEFT)
            dir = HexDirection.LEFT;
        else if (dir == HexDirection.DOWN_RIGHT || dir == HexDirection.UP_RIGHT)
            dir = HexDirection.RIGHT;
        else
            return 0f;

        return 0f;
    }

    /// <summary>
    /// Sets the Volatile passive's VarNum back to 0, then gives the unit in each valid neighbouring
    /// cell a DebuffDisabled built with 2. No side check is made, so allies beside the caster are
    /// disabled too.
    /// </summary>
    private void VentCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        CharacterPassiveDetails passive = Passives.Find(p => p.Passive == CharacterPassiveEnum.Volatile);
        if (passive != null)
        {
            passive.VarNum = 0;
        }

        foreach (Cell cell in caster.StageObject.Cell.GetValidCellNeighbours())
        {
            Unit u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
            if (u != null)
            {
                u.CharacterClass.AddDebuff(new DebuffDisabled(u.CharacterClass, null, 2));
            }
        }
    }

    /// <summary>
    /// Flags a violent death, then deals fire damage of s.GetDamageAmount(caster, 1f) to the unit
    /// in each valid neighbouring cell, friend or foe.
    /// </summary>
    private void VolatileCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        ShowViolentDeath = true;

        foreach (Cell cell in caster.StageObject.Cell.GetValidCellNeighbours())
        {
            Unit u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
            if (u != null)
            {
                u.CharacterClass.TakeDamage(s, null, ResistType.FIRE, s.GetDamageAmount(caster, 1f), this, false, false, true, false, false, true, false);
            }
        }
    }

    /// <summary>
    /// Used as the Volatile skill's MiscCB; 9999 fire damage with no skill or source attached ends
    /// the caster.
    /// </summary>
    private void VolatileExplodeOverCB(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        caster.TakeDamage(null, null, ResistType.FIRE, 9999f, null, false, false, true, false, false, true, false);
    }

    public override void HandlePassiveCallback(CharacterPassiveDetails passive)
    {
        base.HandlePassiveCallback(passive);
        if (passive.Passive == CharacterPassiveEnum.Volatile)
        {
            ForceVolatile = true;
        }
    }

    /// <summary>
    /// For the heat wave, a cell scores 1.5 only when the target lies straight LEFT or RIGHT, the
    /// next two cells that way both hold good guys, and the third cell exists and is free. For
    /// example, heroes in the two cells to the right with an empty cell beyond score 1.5, while one
    /// hero, or an enemy in either cell, scores 0. Blaze uses the arc helper, and every other skill
    /// scores 1.
    /// </summary>
    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "CharionBehemothHeatWave")
        {
            HexDirection dir = Hexagon.GetHexDirection(cell, target.StageObject.Cell);
            int numChars = 0;

            if (dir == HexDirection.LEFT || dir == HexDirection.RIGHT)
            {
                Cell nextCell = cell.GetCelInDirection(dir);
                for (int i = 0; i < 2; i++)
                {
                    if (nextCell == null)
                    {
                        return 0.0f;
                    }
                    if (nextCell.Unit != null)
                    {
                        if (!nextCell.Unit.CharacterClass.IsGoodGuy)
                        {
                            return 0.0f;
                        }
                        numChars++;
                    }

                    nextCell = nextCell.GetCelInDirection(dir);
                }

                // After the loop nextCell is the third cell out.
                if (nextCell == null || nextCell.IsTaken)
                {
                    return 0.0f;
                }

                if (numChars == 2)
                    return 1.5f;

                return 0.0f;
            }

            return 0;
        }
        else if (skill.IdName == "Blaze")
        {
            return TioAiFlow.CellValueForArcInFrontOf(skill, cell, target, true);
        }

        return 1;
    }

    /// <summary>
    /// ForceVolatile short-circuits to Volatile alone. Otherwise a 50% roll after Blaze or the heat
    /// wave offers Vent, and every other case offers Blaze and the heat wave. The fire claw is
    /// appended to each non-forced list.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi()
    {
        List<AiCombatDesire> desires = new List<AiCombatDesire>();

        if (ForceVolatile)
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("CharionBehemothVolatile"), 1f));
            return desires;
        }

        // The int overload of Random.Range excludes 100, so 50 of the 100 possible values pass.
        if (UnityEngine.Random.Range(0,100) < 50 && SkillUsedLastRound != null && (SkillUsedLastRound.IdName == "Blaze" || SkillUsedLastRound.IdName == "CharionBehemothHeatWave"))
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("CharionBehemothVent"), 1f));
        }
        else
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("Blaze"), 1f));
            AiCombatDesire charionHeatWave = new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("CharionBehemothHeatWave"), 1f);

            desires.Add(charionHeatWave);
        }
        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("CharionBehemothFireClaw"), 1f));

        return desires;
    }
}
