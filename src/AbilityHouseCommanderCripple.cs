/*
 * Crushing arc attack that slows or disables whatever it hits. GetTargettedCells picks the arc to
 * the caster's east or northwest, using the same x comparison as Frost Breath. DealDamage attacks
 * those adjacent cells and checks each victim. A victim that is already slowed is disabled for 1;
 * any other victim is slowed for 4. The count sound plays once if anything was hit.
 */
using System.Collections.Generic;

public class AbilityHouseCommanderCripple : BaseSkill
{
    public AbilityHouseCommanderCripple(BaseClass c) : base(c)
    {
        Name = "Cripple";
        mResourceSkillIcon = "";
        Description = " ";
        IdName = "Cripple";
        mDamageType = ResistType.CRUSHING;
        mDamageStrength = 1f;
        mCooldownRounds = 0;
        mResourceSkillAnimation = "Attack3";
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        mRange = 1;
    }

    /// <summary>
    /// Left empty, so this skill adds nothing in this hook and does not call the base version.
    /// </summary>
    protected override void OnDamageAdditional(BaseClass target, float dmgAmount, bool didWeCrit)
    {
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        if (targetCell.transform.position.x > castingCell.transform.position.x)
            return GetNeighborCellsInArc(castingCell.GetCelInDirection(HexDirection.E)); // right
        else
            return GetNeighborCellsInArc(castingCell.GetCelInDirection(HexDirection.NW)); // left
    }
    protected override void DealDamage(float attackStrength)
    {
        List<BaseClass> victims = DoAttackAdjacentCells(1f, 0f);
        if (victims.Count > 0)
        {
            foreach (BaseClass victim in victims)
            {
                if (victim.HasDebuff(ResistType.SLOW))
                {
                    // A victim needs two hits to be disabled: the first slows it, and the next
                    // one, while it is still slowed, disables it.
                    victim.AddDebuff(new DebuffDisabled(victim, null, 1));
                }
                else
                {
                    victim.ApplySlow(4);
                }
            }
            FModSounds.Instance.PlayOneShot(FModEvents.Count);
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.BluntImpact);
    }
}
