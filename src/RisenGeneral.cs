/*
 * Defines a crushing undead melee enemy that, instead of dying, collapses into a bone pile and
 * later reanimates. CheckForDeathSave switches it to the bone-pile state and resets a two-turn
 * counter, and StartCombatTurn counts that down, restoring half HP when it runs out. While a pile
 * it cannot attack, evade, block, dodge or be feared. Its skills are Slice, which hits feared
 * targets harder and applies decay, Terror, and Scorn, a two-cell line attack that disables feared
 * victims. The AI tries Terror for the RisenGeneral type and Scorn for other variants, always
 * adding Slice.
 */
using System.Collections.Generic;
using UnityEngine;

public class RisenGeneral : BaseEnemy
{
    /// <summary>
    /// True while the unit lies as a bone pile awaiting reanimation.
    /// </summary>
    private bool mIsBonePile;

    /// <summary>
    /// Turn counter read by StartCombatTurn; reset to 2 on each death save.
    /// </summary>
    private int mResInTurns = 2;

    public override string VariantOfSameTypeName => "RisenGeneral";

    public override bool CanAttack
    {
        get
        {
            if (base.CanAttack)
            {
                return !mIsBonePile;
            }
            return false;
        }
    }

    public override bool CanEvade
    {
        get
        {
            if (!mIsBonePile)
            {
                return base.CanEvade;
            }
            return false;
        }
    }

    public override bool CanBeFeared => !mIsBonePile;

    public override FModEvents BasicWeaponSfx => FModEvents.GenericSwing;

    public RisenGeneral()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = false;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.CRUSHING;
        WeaponAttack slice = new WeaponAttack("slice", this);
        slice.InitWeaponAttack(ResistType.SLASHING, "Slice", "I dunno", 1f, 1f, FModEvents.HeavySwing, "", 1, "Attack0", SliceCallback);
        slice.AddBonusDamageIfDebuffExists(Resist.GetNameFromEnum(ResistType.FEAR));
        slice.OnHitLandedSound = FModEvents.ClawHit;
        mSkills.Add(slice);
        AttackOfOpportunitySkill = slice;
        mSkills.Add(new AbilityRisenGeneralTerror(this));
        SimpleSkillWithCallback scorn = new SimpleSkillWithCallback("Scorn", this);
        scorn.CooldownRounds = 2;
        scorn.InitWeaponAttack(ResistType.PIERCING, "Scorn", "", 0f, FModEvents.Crushing, "", 2, "Attack1", OnScorn, SkillTypeClassification.MELEE_DMG);
        scorn.OnHitLandedSound = FModEvents.ClawHit;
        mSkills.Add(scorn);
        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        PreferredCol = CombatPositionCol.FRONT;
        AwakeningSound = FModEvents.SkeletonRes;
    }

    /// <summary>
    /// Hit callback returning the damage to use: scaled by 1.5 when the target has fear, e.g. 10
    /// becomes 15. Decay is added whatever the damage.
    /// </summary>
    public float SliceCallback(BaseClass target, bool didWeCrit, float damageTotal)
    {
        if (target.HasDebuff(ResistType.FEAR))
        {
            damageTotal *= 1.5f;
        }
        DebuffDecay statusEffect = new DebuffDecay(target);
        target.AddDebuff(statusEffect);
        return damageTotal;
    }

    public void OnScorn(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        if (target == null)
            return;
        // Walks up to two cells outward from the caster toward the target, starting with the
        // adjacent cell and stopping at the grid edge.
        HexDirection hexDirection = Hexagon.GetHexDirection(caster.StageObject.Cell, target.StageObject.Cell);
        Cell cell = caster.StageObject.Cell.GetCelInDirection(hexDirection);
        for (int i = 0; i < 2; i++)
        {
            if (cell == null)
            {
                break;
            }
            float multiplier = 1f;
            // Feared occupants take 1.3x damage, and feared units that are hit are also disabled,
            // with 1 passed as the debuff's third argument.
            if (cell.Unit != null && cell.Unit.CharacterClass.HasDebuff(ResistType.FEAR))
            {
                multiplier = 1.3f;
            }
            BaseClass hitTarget = s.ApplyDmgToTarget(multiplier, cell);
            if (hitTarget != null && hitTarget.HasDebuff(ResistType.FEAR))
            {
                hitTarget.AddDebuff(new DebuffDisabled(hitTarget, null, 1));
            }
            cell = cell.GetCelInDirection(hexDirection);
        }
    }

    public override bool StartCombatTurn()
    {
        bool skipUpkeepDebuff = false;
        if (mIsBonePile)
        {
            // Post-decrement, so the check sees the old value. Starting from 2, the first turn
            // shows "Revives in 1 round", the second "Revives in 0 rounds", and the third
            // reanimates, leaving the counter at -1 until the next death save.
            if (mResInTurns-- == 0)
            {
                AddStatusText("Reanimate");
                mIsBonePile = false;
                SetAnimBool("IsKnockedDown", false);
                GetAnimator().Play("Awakening");
                // Base HP becomes half of max, rounded down, e.g. max 45 gives 22.
                GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = Mathf.FloorToInt(GetSubStat(CharacterEnums.CharacterSubStats.HP).MaxStat * 0.5f);
            }
            else if (mResInTurns == 1)
            {
                AddStatusText("Revives in 1 round");
            }
            else
            {
                AddStatusText($"Revives in {mResInTurns} rounds");
            }
            // Every bone-pile turn, the reanimation turn included, passes true so the base turn
            // start skips debuff upkeep.
            skipUpkeepDebuff = true;
        }
        return base.StartCombatTurn(skipUpkeepDebuff);
    }

    public override bool CheckForDeathSave()
    {
        // Conditions are cleared and the counter reset before the state check, so this also runs
        // when already a pile.
        ClearConditions(true, true, false);
        mResInTurns = 2;
        // First lethal hit: HP is set to 1, the zero-HP handling runs, the pile state is entered
        // and true reports the death as saved. A unit already in the pile returns false.
        if (!mIsBonePile)
        {
            GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = 1f;
            _HpHitZero(true);
            mIsBonePile = true;
            return true;
        }
        return false;
    }

    public override float GetBlockOrDodgeValue()
    {
        // A bone pile has no block or dodge, so 0 is returned.
        if (!mIsBonePile)
        {
            return base.GetBlockOrDodgeValue();
        }
        return 0f;
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        // Scores the occupants of the two cells from the candidate cell toward the target,
        // returning 0 as soon as any non-good-guy unit is in the line; two players give 2, a
        // player then an ally give 0.
        if (skill.IdName == "Scorn")
        {
            HexDirection hexDirection = Hexagon.GetHexDirection(cell, target.StageObject.Cell);
            float playersInLine = 0f;
            Cell lineCell = cell.GetCelInDirection(hexDirection);
            for (int i = 0; i < 2; i++)
            {
                if (lineCell == null)
                {
                    break;
                }
                if (lineCell.Unit != null)
                {
                    if (!lineCell.Unit.CharacterClass.IsGoodGuy)
                    {
                        return 0f;
                    }
                    playersInLine += 1f;
                }
                lineCell = lineCell.GetCelInDirection(hexDirection);
            }
            return playersInLine;
        }
        // Terror is not aimed at knocked-down targets.
        if (skill.IdName == "Terror" && target.IsKnockedDown)
        {
            return 0f;
        }
        return 1f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
        List<AiCombatDesire> desires = new List<AiCombatDesire>();
        if (VariantOfSameTypeName == "RisenGeneral")
        {
            // Integer Random.Range excludes the upper bound, so values 0 to 29 out of 0 to 99 give
            // a 30 percent chance of adding Terror.
            if (UnityEngine.Random.Range(0, 100) < 30)
            {
                desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Terror")));
            }
        }
        else
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("Scorn")));
        }
        desires.Add(new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("slice")));
        return desires;
    }
}
