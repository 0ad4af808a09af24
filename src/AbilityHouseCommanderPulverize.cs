/// <summary>
/// Single-target crushing hit on the unit at the last targeted cell, which can be blocked, dodged
/// or crit. If it lands, it also puts DebuffSunderedArmor with arguments 1 and 20 on the target. An
/// empty cell takes obstacle damage instead. DoSkill runs the base setup and schedules DoAnimation
/// after 0.1 seconds.
/// </summary>
public class AbilityHouseCommanderPulverize : BaseSkill
{
    public AbilityHouseCommanderPulverize(BaseClass c) : base(c)
    {
        Name = "Pulverize";
        mResourceSkillIcon = "";
        Description = " ";
        IdName = "Pulverize";
        mDamageType = ResistType.CRUSHING;
        mDamageStrength = 1f;
        mResourceSkillAnimation = "Attack0";
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        mRange = 1;
    }
    protected override void DealDamage(float attackStrength)
    {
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
                // Applied after the damage, so the sundering does not affect the hit that causes
                // it.
                targetCc.AddDebuff(new DebuffSunderedArmor(targetCc, null, 1, 20));
            }
        }
        else
        {
            DealDamageToObstacles(mLastCellTargetted as MyHexagon, 1);
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.Crushing);
    }
}
