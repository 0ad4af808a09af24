/*
 * Melee kick with a 3-round cooldown. Unless the target blocks or dodges, it rolls for a crit,
 * knocks the target back one cell and deals crushing damage, then adds 3-round Weaken and
 * Staggered debuffs. DoSkill runs the base skill and schedules DoAnimation after 0.1 seconds.
 * OnPlayAudio plays its sound at the user's position.
 */
using UnityEngine;
public class AbilityChiefStagger : BaseSkill
{
    public AbilityChiefStagger(BaseClass c) : base(c)
    {
        Name = "Low Blow";
        mResourceSkillIcon = "";
        Description = " ";
        IdName = "Stagger";
		
        // Knockback collisions caused by this skill deal damage.
        mDamageOnKnockbackCollision = true;
        mDamageType = ResistType.CRUSHING;
        mDamageStrength = 1.0f;
        mCooldownRounds = 3;
        mResourceSkillAnimation = AnimationNames.ATTACK3_ANIM;
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        mRange = 1;
		
        OnHitLandedSound = FModEvents.KickImpact;

    }

    protected override void DealDamage(float attackStrength)
    {
        Unit targettedUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);
        if (targettedUnit != null)
        {
            BaseClass target = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted).CharacterClass;
            // A block or dodge skips knockback, damage and both debuffs, and deals no obstacle
            // damage.
            if (!CheckForBlockOrDodge(target))
            {
                float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength);
                bool crit = false;
                if (_CheckForCrit(mLastUser, target))
                {
                    crit = true;
                    dmgAmount = GetCritDamageAmount(dmgAmount);
                }

                // Knockback comes before damage and is measured from the user's cell, so the push
                // goes away from the user.
                targettedUnit.KnockbackCharacter(mLastUser.StageObject.Cell, 1, 0, false);
                target.TakeDamage(this, null, mDamageType, dmgAmount, mLastUser, crit, false, true);

                // Both debuffs are added after the damage has been taken.
                targettedUnit.CharacterClass.AddDebuff(new DebuffWeaken(targettedUnit.CharacterClass, null, 3));
                targettedUnit.CharacterClass.AddDebuff(new DebuffStaggered(targettedUnit.CharacterClass, null, 3));
            }
        }
        else
        {
            // Reached only when the targeted cell holds no unit.
            DealDamageToObstacles(mLastCellTargetted as MyHexagon, 1.0f);
        }
    }

    public override void MiscCallback()
    {
        base.MiscCallback();
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.OutlawChiefShieldBreaker, mLastUser.StageObject.transform.position); 
    }
}
