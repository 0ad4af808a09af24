/// <summary>
/// Deals a single-target slashing hit to the unit on the last targeted cell, which can be blocked,
/// dodged or crit. When that cell is empty it damages obstacles there instead. MiscCallback then
/// puts DebuffMarked for 3 on mLastTarget, which Leaping Strike checks for its extra debuffs.
/// DoSkill runs the base setup and schedules DoAnimation after 0.1 seconds.
/// </summary>
public class AbilityChiefMarkAndCleave : BaseSkill
{
    public AbilityChiefMarkAndCleave(BaseClass c) : base(c)
    {
        Name = "Mark And Cleave";
        mResourceSkillIcon = "";
        Description = " ";
        IdName = "MarkAndCleave";
        mDamageType = ResistType.SLASHING;
        mDamageStrength = 1f;
        mCooldownRounds = 0;
        mResourceSkillAnimation = "Attack0";
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        mRange = 1;

        OnHitLandedSound = FModEvents.HitByAxe;
    }
    protected override void DealDamage(float attackStrength)
    {
        // The unit is looked up from the cell at hit time, so whatever stands there when damage
        // resolves is the one struck.
        if (CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted) != null)
        {
            BaseClass targetCc = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted).CharacterClass;
            if (!CheckForBlockOrDodge(targetCc))
            {
                float damage = GetDamageAmount(mLastUser, mDamageStrength);

                bool crit = false;
                if (_CheckForCrit(mLastUser, targetCc))
                {
                    crit = true;
                    damage = GetCritDamageAmount(damage);
                }

                targetCc.TakeDamage(this, null, mDamageType, damage, mLastUser, crit);
            }
        }
        else
        {
            DealDamageToObstacles(mLastCellTargetted as MyHexagon, 1);
        }
    }

    public override void MiscCallback()
    {
        base.MiscCallback();
        // The mark does not depend on DealDamage's block or dodge result; any non-null mLastTarget
        // gets it.
        if (mLastTarget != null)
            mLastTarget.CharacterClass.AddDebuff(new DebuffMarked(mLastTarget.CharacterClass, mLastUser, 3));
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.OutlawChiefCleave, mLastUser.StageObject.transform.position);
    }
}
