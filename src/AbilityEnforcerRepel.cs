/*
 * Melee attack whose effect alternates between uses. The per-instance mPushOnAttack flag flips
 * after every DealDamage call, so one hit deals 75% of the rolled damage with no push and the next
 * deals 25% plus a one-cell knockback. The alternation carries over across uses and across
 * different targets.
 */
using UnityEngine;
public class AbilityEnforcerRepel : BaseSkill
{
    /// <summary>
    /// Starts false, so the first DealDamage on a new instance is the 75% hit.
    /// </summary>
    bool mPushOnAttack = false;

    public AbilityEnforcerRepel(BaseClass c) : base(c)
    {
        Name = "Repel";
        IdName = "Repel";
        mResourceSkillIcon = "";
        Description = " ";
		
        mDamageType = ResistType.SLASHING;
        mDamageStrength = .75f;
        mDamageOnKnockbackCollision = false;
        mResourceSkillAnimation = AnimationNames.ATTACK1_ANIM;
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;

        mRange = 1;
        CooldownRounds = 2;
    }

    protected override void DealDamage(float attackStrength)
    {
        Unit targettedUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);
        if (targettedUnit != null)
        {
            BaseClass target = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted).CharacterClass;
            if (!CheckForBlockOrDodge(target))
            {
                float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength);
                bool crit = false;
                if (_CheckForCrit(mLastUser, target))
                {
                    crit = true;
                    dmgAmount = GetCritDamageAmount(dmgAmount);
                }
                // Crit scaling is applied before the split. For example, a rolled 20 gives 15 on
                // the plain hit and 5 on the push hit.
                if (mPushOnAttack)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.OutlawEnforcerBackhandThud);

                    // The push goes away from the user's cell before the reduced damage is taken.
                    targettedUnit.KnockbackCharacter(mLastUser.StageObject.Cell, 1, 0, false);
                    target.TakeDamage(this, null, mDamageType, (dmgAmount * 0.25f), mLastUser, crit, false, true);
                }
                else
                {
                    target.TakeDamage(this, null, mDamageType, (dmgAmount * 0.75f), mLastUser, crit, false, true);
                }
            }
        }
        else
        {
            DealDamageToObstacles(mLastCellTargetted as MyHexagon, 1.0f);
        }

        // Flips even on a block, a dodge or an empty cell, so those calls also use up a step of
        // the alternation.
        mPushOnAttack = !mPushOnAttack;
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.HitByAxe);
    }
}
