/*
 * Defines a melee fire skill that strikes an arc of cells on the side of the caster facing the
 * target, then sets burn on every unit that the shared adjacent-attack routine reports as hit.
 * DoSkill defers the animation through the systems manager, and DealDamage applies the hits and
 * the burn.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityCharionBlaze : BaseSkill
{
    public AbilityCharionBlaze(BaseClass c) : base(c)
    {
        IdName = "Blaze";
        Name = "Blaze";
        mResourceSkillIcon = "";
        Description = " ";
        PreventMovement = false;
        mDamageType = ResistType.FIRE;
        mResourceSkillAnimation = "Attack2";
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
        mRange = 1;
        mDamageStrength = 1;
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        // Only the horizontal offset matters. A positive x difference aims right, and zero or
        // negative aims left, so a target straight above or below gets the left arc.
        float dirToTarget = targetCell.transform.position.x - castingCell.transform.position.x;
        return GetNeighborCellsInArc((dirToTarget > 0) ? castingCell.GetCelInDirection((int)HexDirection.RIGHT) : castingCell.GetCelInDirection((int)HexDirection.LEFT));
    }

    protected override void DealDamage(float attackStrength)
    {
        List<BaseClass> targetsHit = DoAttackAdjacentCells(attackStrength);
        for (int i = 0; i < targetsHit.Count; i++)
        {
            targetsHit[i].ApplyBurnToTarget(99, 1, mLastUser);
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation");
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.CharionBlaze);
    }
}
