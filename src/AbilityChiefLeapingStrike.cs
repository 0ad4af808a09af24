/// <summary>
/// Leaps up to the target and strikes it. DoSkill records VacantCell, which is the user's neighbor
/// in the direction of the targeted cell. MiscCallback knocks any unit on VacantCell back by 1 and
/// moves the user there gradually over 0.2 seconds. The move happens only when the cell was empty
/// or the knockback reported success. DealDamage hits mLastTarget rather than looking up the cell.
/// It adds bleed and grievous wounds when the target is marked, which is the debuff Mark And Cleave
/// applies.
/// </summary>
public class AbilityChiefLeapingStrike : BaseSkill
{
    Cell VacantCell;

    public AbilityChiefLeapingStrike(BaseClass c) : base(c)
    {
        Name = "Leaping Strike";
        mResourceSkillIcon = "";
        Description = " ";
        IdName = "LeapingStrike";
        mDamageOnKnockbackCollision = true;
        IsDodgeOrBlockable = false;
        IsMovementTypeAbility = true;
        mDamageType = ResistType.SLASHING;
        mDamageStrength = 1f;
        mCooldownRounds = 2;
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        mRange = 3;
        // Together with mRange, the target must be 2 or 3 cells away, so VacantCell is a step
        // toward it and not the target's own cell.
        MinRange = 2;

        OnHitLandedSound = FModEvents.HitByAxe;
    }
    protected override void DealDamage(float attackStrength)
    {
        Unit unitOfCell = mLastTarget;
        if (unitOfCell != null)
        {
            BaseClass targetCc = unitOfCell.CharacterClass;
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
                // These extra debuffs apply only when the hit was neither blocked nor dodged and
                // the target carries MARKED.
                if (targetCc.HasDebuff(ResistType.MARKED))
                {
                    targetCc.AddDebuff(new DebuffBleed(targetCc, null, 99));
                    targetCc.AddDebuff(new DebuffGreviousWounds(targetCc, 3));
                }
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
        if (VacantCell == null)
        {
            UnityEngine.Debug.LogWarning("Tried to use LeapingStrike but the cell is null");
            return;
        }

        bool successStatus = true;
        // If the knockback fails, the user stays in place; an empty cell counts as success.
        if (VacantCell.Unit != null)
        {
            successStatus = VacantCell.Unit.KnockbackCharacter(mLastUser.StageObject.Cell, 1);
        }

        if (successStatus)
        {
            mLastUser.StageObject.ForceMoveToNewLocationGradually(VacantCell, .2f);
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        mResourceSkillAnimation = "Attack1";
        // The cell found one step from the user in the target's hex direction is both the landing
        // spot and the source of the knockback.
        VacantCell = user.StageObject.Cell.GetCelInDirection(Hexagon.GetHexDirection(user.StageObject.Cell, cell));
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override bool CheckIfCanAiTarget(BaseClass unit)
    {
        // The AI may pick a unit only when a free cell next to it can be reached from the user's
        // cell.
        return CombatEngineTIO.Instance.CellGrid.GetClosestCellNextToCell(mLastUser.StageObject.Cell, unit.StageObject.Cell, false, true) != null;
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.OutlawChiefLeapStrike, mLastUser.StageObject.transform.position);
    }
}
