/*
 * Fear spell with range 2 that needs line of sight and deals no damage. When the target can be
 * feared and doesn't block or dodge, it gets a one-round Fear, and CheckIfDone waits for the
 * target's next UnitFinishedMoving event. Otherwise CheckIfDone is invoked on SystemsManager after
 * one second.
 */
using System;
using UnityEngine;

public class AbilityRisenGeneralTerror : BaseSkill
{
    public AbilityRisenGeneralTerror(BaseClass c) : base(c)
    {
        Name = "Terror";
        IdName = "Terror";
        mResourceSkillIcon = "";
        Description = " ";
		
        mResourceSkillAnimation = AnimationNames.ATTACK2_ANIM;
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DMG;
        RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;

        mRange = 2;
        CooldownRounds = 3;
    }

    protected override void DealDamage(float attackStrength)
    {
        Unit targettedUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);
        if (targettedUnit != null)
        {
            BaseClass target = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted).CharacterClass;
            if (!CheckForBlockOrDodge(target) && target.CanBeFeared)
            {
                // Subscribing before the debuff is added means a move finish raised during
                // AddDebuff still reaches the handler.
                targettedUnit.UnitFinishedMoving += OnFinishedMoving;
                DebuffFear df = new DebuffFear(target, mLastUser, 1);
                target.AddDebuff(df);
            }
            else
                SystemsManager.Instance.Invoke("CheckIfDone", 1.0f);
        }
    }

    /// <summary>
    /// Unsubscribes itself, so a later move by the same unit doesn't call CheckIfDone again.
    /// </summary>
    void OnFinishedMoving(object sender, EventArgs e)
    {
        (sender as Unit).UnitFinishedMoving -= OnFinishedMoving;
        CheckIfDone();
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.RisenShout);
    }
}
