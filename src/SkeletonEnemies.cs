/*
 * Defines a reanimating skeleton enemy and RisenWarden, a variant that differs only by its variant
 * name, which also enables ShieldBash in the AI. On a death save, a standing skeleton becomes a
 * bone pile at 1 HP. While mIsBonePile is set, the skeleton cannot evade, attack, flank, be
 * feared, block or dodge, and new debuffs are shut down. Each bone-pile turn runs DoResCheck,
 * which counts mResInTurns down and revives the skeleton at half its max HP when the count reaches
 * zero. Healing a bone pile revives it at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class RisenWarden : SkeletonEnemy
{
    public override string VariantOfSameTypeName => "RisenWarden";

    public RisenWarden() : base() { }
}

public class SkeletonEnemy : BaseEnemy
{
    public override string VariantOfSameTypeName => "Skeleton";

    protected override bool CanShowViolentDeath => false;

    bool mIsBonePile = false;
    public override bool CanEvade => !mIsBonePile && base.CanEvade;
    public override bool CanAttack => base.CanAttack && !mIsBonePile;
    public override bool CanBeFeared => !mIsBonePile;
    public override bool CanFlank => base.CanFlank && !mIsBonePile;

    /// <summary>
    /// Each death save resets this to 2, and every bone-pile turn decrements it first. The first
    /// turn therefore shows "Revives in 1 round", and the second reanimates.
    /// </summary>
    int mResInTurns = 2;

    public override FModEvents BasicWeaponSfx => FModEvents.GenericSwing;

    public SkeletonEnemy() : base()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = false;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.CRUSHING;
        GroupClassifications.Add(EnemyGroupClassification.SKELETON);

        WeaponAttack weaponAttack = new WeaponAttack("bash", (BaseClass)this);
        weaponAttack.InitWeaponAttack(ResistType.CRUSHING, "Grave Bash", "I dunno", 1f, 1f, FModEvents.SkeletonSwingWeapon, "", 1, "Attack0", bashCallback);
        mSkills.Add(weaponAttack);
        AttackOfOpportunitySkill = weaponAttack;

        var skeletonShieldBash = new SimpleSkillWithCallback("ShieldBash", this);
        skeletonShieldBash.InitWeaponAttack(ResistType.CRUSHING, "Shield Stunner", "", 0f, FModEvents.HeavyImpact, "", 1, "Attack1", OnShieldBash, SkillTypeClassification.MELEE_DMG);
        skeletonShieldBash.CooldownRounds = 2;
        mSkills.Add(skeletonShieldBash);

        // The virtual VariantOfSameTypeName resolves to the subclass override even inside this
        // constructor, so RisenWarden gets "RisenWarden" as its ClassName.
        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        PreferredCol = CombatPositionCol.FRONT;

        AwakeningSound = FModEvents.SkeletonRes;
    }

    /// <summary>
    /// Sundered armor and decay are applied only when the bash dealt damage; the damage is returned
    /// unchanged.
    /// </summary>
    private float bashCallback(BaseClass target, bool didWeCrit, float damageDealt)
    {
        if (damageDealt > 0f)
        {
            target.AddDebuff(new DebuffSunderedArmor(target, null, 1, 10f));
            var d = new DebuffDecay(target, null, 99);
            target.AddDebuff(d);
        }
        return damageDealt;
    }

    /// <summary>
    /// A bone pile rejects every debuff by shutting it down instead of applying it.
    /// </summary>
    public override void AddDebuff(DebuffBase debuff, bool canResist)
    {
        if (!mIsBonePile)
            base.AddDebuff(debuff, canResist);
        else
            debuff.Shutdown();
    }

    /// <summary>
    /// Adds the descriptive "Reanimate" buff each time the stage object is set.
    /// </summary>
    public override void OnStageObjectSet()
    {
        base.OnStageObjectSet();

        var b = new DoesNothingBuff(this, 999, "Reanimate", "When hitting 0 HP they will turn into a pile of bones. If the bones aren't destroyed quickly then in a few rounds they will resurrect with half health.", "reanimate");
        AddBuff(b);
    }

    /// <summary>
    /// Re-applies the knocked-down pose at the end of a bone pile's turn if the animator no longer
    /// shows it.
    /// </summary>
    public override void EndOfTurn()
    {
        base.EndOfTurn();
        if (mIsBonePile && !StageObject.GetAnimator().GetBool("IsKnockedDown"))
        {
            SetAnimBool("IsKnockedDown", true);
            SetTriggerAnim("TriggerKnockDown", true);
        }
    }

    /// <summary>
    /// Healing a bone pile sets the countdown to 0, so DoResCheck's pre-decrement reaches -1 and
    /// reanimates at once. The revival then overwrites HP with half of max.
    /// </summary>
    public override int HealSelf(int hpAmount, bool showHealEffect, bool useMending = true)
    {
        int h = base.HealSelf(hpAmount, showHealEffect, useMending);
        if (mIsBonePile)
        {
            mResInTurns = 0;
            DoResCheck();
        }
        return h;
    }

    /// <summary>
    /// Deals half damage. Disabled for 2 and decay follow only when ApplyDmgToTarget returns
    /// non-null.
    /// </summary>
    public void OnShieldBash(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        if (target == null)
            return;
        if (s.ApplyDmgToTarget(0.5f, target.StageObject.Cell) != null)
        {
            target.AddDebuff(new DebuffDisabled(target, null, 2));
            var d = new DebuffDecay(target, null, 99);
            target.AddDebuff(d);
        }
    }

    /// <summary>
    /// A bone pile always ends its turn early, whatever was passed in.
    /// </summary>
    protected override bool DoFinalStartOfTurnCheck(bool endTurnEarly)
    {
        if (!endTurnEarly && mIsBonePile)
            return true;

        return endTurnEarly;
    }

    /// <summary>
    /// endTurnEarly stays true even when DoResCheck has just reanimated the skeleton, so it acts
    /// only from its next turn.
    /// </summary>
    public override bool StartCombatTurn()
    {
        var endTurnEarly = false;
        if (mIsBonePile)
        {
            DoResCheck();
            endTurnEarly = true;
        }

        return base.StartCombatTurn(endTurnEarly);
    }

    void DoResCheck()
    {
        if (--mResInTurns <= 0)
        {
            AddStatusText("Reanimate");
            mIsBonePile = false;
            SetAnimBool("IsKnockedDown", false);
            GetAnimator().Play("Awakening");
            // Example: a max of 25 HP revives at floor(12.5) = 12.
            GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = Mathf.FloorToInt(GetSubStat(CharacterEnums.CharacterSubStats.HP).MaxStat * 0.5f);
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
        }
        else if (mResInTurns == 1)
        {
            AddStatusText("Revives in 1 round");
        }
        else
        {
            AddStatusText($"Revives in {mResInTurns} round");
        }
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "ShieldBash")
        {
            return TioAiFlow.CellValueForKnockback(skill, cell, target, 0.8f);
        }

        return 1f;
    }

    /// <summary>
    /// Only the RisenWarden variant asks for ShieldBash before the bash; a plain skeleton asks for
    /// bash alone.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi()
    {
        var returnVal = new List<AiCombatDesire>();
        if (VariantOfSameTypeName == "RisenWarden")
        {
            var shieldBash = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("ShieldBash"));
            returnVal.Add(shieldBash);
        }
        var bash = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("bash"));
        returnVal.Add(bash);
        return returnVal;
    }

    public override float GetBlockOrDodgeValue()
    {
        if (!mIsBonePile)
            return base.GetBlockOrDodgeValue();

        return 0f;
    }

    /// <summary>
    /// The countdown resets to 2 on every call. A standing skeleton becomes a 1 HP bone pile and
    /// the call returns true; one already a bone pile gets false.
    /// </summary>
    public override bool CheckForDeathSave()
    {
        mResInTurns = 2;

        if (!mIsBonePile)
        {
            ClearConditions(true, true);
            Debug.Log("Skeleton death saved! Turn to bones!");
            EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ENEMY_DEATH_SAVED, this);
            GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = 1f;
            _HpHitZero(true);
            mIsBonePile = true;
            return true;
        }

        return false;
    }
}
