/*
 * Frost cone attack.
 */
using System.Collections.Generic;

public class AbilityHoarwulfFrostBreath : BaseSkill
{
    public AbilityHoarwulfFrostBreath(BaseClass c) : base(c)
    {
        IdName = "FrostBreath";

        Name = "Frost Breath";
        mResourceSkillIcon = "";
        Description = " ";
        mDamageType = ResistType.FROST;
        mDamageStrength = 1f;
        mCooldownRounds = 2;
        mResourceSkillAnimation = "Attack1";
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        mRange = 1;
    }

    /// <summary>
    /// A target that is already slowed or frozen loses its slow and is frozen for 2 unless it is
    /// immune to freeze. Any other target is slowed for 3. For example, a slowed, non-immune unit
    /// ends up frozen and no longer slowed.
    /// </summary>
    public override void InformFinalDamageAmountDealt(BaseClass target, float amount)
    {
        base.InformFinalDamageAmountDealt(target, amount);
        if (target.HasDebuff(ResistType.SLOW) || target.HasDebuff(ResistType.FREEZE))
        {
            target.RemoveDebuffByType(ResistType.SLOW);
            if (target.AreWeImmune(ResistType.FREEZE) == false)
            {
                target.AddDebuff(new DebuffFrozen(target, null, 2));
            }
        }
        else
        {
            target.ApplySlow(3);
        }
    }

    /// <summary>
    /// The side is picked by world x. A target to the right uses the arc starting at the E
    /// neighbor. Any other target, including one at equal x, uses the arc starting at the NW
    /// neighbor.
    /// </summary>
    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        if (targetCell.transform.position.x > castingCell.transform.position.x)
            return GetNeighborCellsInArc(castingCell.GetCelInDirection(HexDirection.E)); // right
        else
            return GetNeighborCellsInArc(castingCell.GetCelInDirection(HexDirection.NW)); // left
    }
    protected override void DealDamage(float attackStrength)
    {
        List<BaseClass> victims = DoAttackAdjacentCells(1f, .3f);
        if (victims.Count > 0)
        {
            // The sound plays only if at least one unit was returned as hit.
            FModSounds.Instance.PlayOneShot(FModEvents.Count, mLastUser.StageObject.transform.position);
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.HoarwulfFrostBreath);
    }
}
