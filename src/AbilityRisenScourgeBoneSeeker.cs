using System.Collections;
using System.Collections.Generic;
using TinyTween;
using UnityEngine;

/// <summary>
/// Ranged enemy throw at a target in a straight line that knocks back, damages and applies a
/// 99-round Decay to the chosen target.
/// </summary>
public class AbilityRisenScourgeBoneSeeker : BaseSkill
{
    private bool FlipHoriz = false;

    public AbilityRisenScourgeBoneSeeker(BaseClass c) : base(c)
    {
        Name = "BoneSeeker";
        Description = "";
        RequiresStraightLine = true;
        CanTargetAlly = false;
        CanTargetEmptyCell = false;
        RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
        mDamageType = ResistType.CRUSHING;
        mDamageStrength = 1.0f;
        CurrentSkillTypeClassification = SkillTypeClassification.RANGE_DMG;
        mResourceSkillAnimation = AnimationNames.ATTACK2_ANIM;
        mRange = 5;
    }

    /// <summary>
    /// Hits the target's cell 0.09 seconds after the bone flight starts. This class does not
    /// override GetTargettedCells and the base returns only the target's cell, so the loop runs
    /// once.
    /// </summary>
    IEnumerator _Animate(BaseClass target)
    {
        SystemsManager.Instance.StartChildCoroutine(_throwBone(target));
        List<Cell> cells = GetTargettedCells(target.StageObject.Cell, mLastUser.StageObject.CharacterUnit.Cell);
        float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength);
        for (int i = 0; i < cells.Count; i++)
        {
            yield return new WaitForSeconds(0.09f);
            // Skips the cell if it is the user's own, so the caster never hits itself.
            if (cells[i].IsTaken && mLastUser.StageObject.Cell != cells[i])
            {
                Unit u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cells[i]);
                // mLastTarget is set to the unit on the target's cell.
                mLastTarget = u;
                if (u != null)
                {
                    // Block, dodge, crit and damage are all checked against the chosen target,
                    // once.
                    if (!CheckForBlockOrDodge(target))
                    {
                        bool crit = false;
                        if (_CheckForCrit(mLastUser, target))
                        {
                            crit = true;
                            // A crit rescales dmgAmount in place.
                            dmgAmount = GetCritDamageAmount(dmgAmount);
                        }

                        //knockback before taking damage to avoid faint
                        target.StageObject.KnockbackCharacter(mLastUser.StageObject.Cell, 1, 0, false);
                        target.TakeDamage(this, null, ResistType.CRUSHING, dmgAmount, mLastUser, crit, false, true);
                        FModSounds.Instance.PlayOneShot(FModEvents.BluntImpact);
                        DebuffDecay decay = new DebuffDecay(target, null, 99);
                        target.AddDebuff(decay);
                    }
                }
                else
                {
                    // Reached when the target's cell is taken but holds no unit, so an obstacle
                    // there takes full-strength damage.
                    DealDamageToObstacles(cells[i] as MyHexagon, 1.0f);
                }
            }
        }
    }

    IEnumerator _throwBone(BaseClass target)
    {
        // A target to the left mirrors the effect by setting its X scale to -1.
        FlipHoriz = target.StageObject.transform.position.x < mLastUser.StageObject.transform.position.x;
        var flip = FlipHoriz ? -1 : 1;
        var anim = Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/BoneSeeker/BoneSeeker.prefab");
        var effect = Object.Instantiate(anim, mLastUser.StageObject.transform.position, Quaternion.identity);
        effect.transform.localScale = new Vector3(flip, 1, 1);
        effect.transform.GetComponentInChildren<AnimCallbackHelper>().SoundEffect = FModEvents.SpinningWeapon;
        var tween = new Vector2Tween();
        var dist = Vector2.Distance(effect.transform.position, target.StageObject.transform.position);
        // Tween time scales with distance: 500 units gives speed 5 and 0.375 seconds.
        float speed = dist / 100;

        tween.Start(effect.transform.position, target.StageObject.transform.position, 0.075f * speed, ScaleFuncs.Linear);
        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            Vector2 value = tween.CurrentValue;
            effect.transform.position = new Vector3(value.x, value.y, effect.transform.position.z);
            yield return 0;
        }

        Object.Destroy(effect);
        //allow the swing anim to follow the windup animation
        yield return new WaitForSeconds(0.7f);
        // The attack animation is marked complete only after the flight and the pause.
        mLastUser.StageObject.GetComponentInChildren<CharacterAnimationHandler>().OnAnimComplete();
    }

    protected override void DealDamage(float attackStrength)
    {
        // Nothing happens when the target cell is empty. The damage runs only through _Animate.
        Unit targettedUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);
        if (targettedUnit != null)
        {
            SystemsManager.Instance.StartChildCoroutine(_Animate(targettedUnit.CharacterClass));
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.RisenScourgeBoneSeeker);
    }
}
