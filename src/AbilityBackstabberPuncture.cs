/// <summary>
/// Hits the unit on the last targeted cell with slashing damage that can be blocked, dodged or
/// crit, and damages obstacles when that cell holds no unit. DoSkill sets makeThemBleed from the
/// user's RoundsToAddBleed, then schedules DoAnimation by name 0.1 seconds later. DealDamage reads
/// that flag, so it reflects the user's state at the latest cast. OnPlayAudio stays silent once and
/// clears UseVanishSound when that flag is set.
/// </summary>
public class AbilityBackstabberPuncture : BaseSkill
{
    bool makeThemBleed;
    bool UseVanishSound;

    public AbilityBackstabberPuncture(BaseClass c) : base(c)
    {
        Name = "Puncture";
        mResourceSkillIcon = "";
        Description = " ";
        mDamageType = ResistType.SLASHING;
        mDamageStrength = 1f;
        mDamageOnKnockbackCollision = false;
        mResourceSkillAnimation = "Attack0";
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        mRange = 1;
    }
    protected override void DealDamage(float attackStrength)
    {
        Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);
        FModSounds.Instance.PlayOneShot(FModEvents.SwordImpale);
        if (unitOfCell != null)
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

                if (makeThemBleed)
                {
                    DebuffBleed debuffForBleed = new DebuffBleed(targetCc, mLastUser, 99);
                    targetCc.AddDebuff(debuffForBleed);
                }

                // The final argument is true when the target's current defense is 20 or less: 20
                // gives true and 21 gives false.
                targetCc.TakeDamage(this, null, mDamageType, damage, mLastUser, crit, false, true, targetCc.GetCurrentDef() <= 20);
                // Grievous wounds for 3 are added after the damage, and only to a target that is
                // still flanked at that point.
                if (targetCc.StageObject.IsFlanked)
                {
                    targetCc.AddDebuff(new DebuffGreviousWounds(targetCc, 3));
                }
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
        OutlawBackstabber outlaw = user as OutlawBackstabber;
        // The user must be an OutlawBackstabber: the cast yields null for any other class, and
        // reading RoundsToAddBleed would then throw.
        makeThemBleed = outlaw.RoundsToAddBleed > 0; 

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        if(UseVanishSound)
        {
            UseVanishSound = false;
            return;
        }
        FModSounds.Instance.PlayOneShot(FModEvents.Count);
    }
}
