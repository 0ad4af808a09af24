/*
 * Implements a one-turn ability that trades places with an adjacent ally. The constructor sets it
 * up as a movement-type ally skill with range 1 that cannot crit or be redirected. DoSkill delays
 * DoAnimation by 0.1 seconds. If the ally is knocked down, DoAnimation changes both characters'
 * relationships, heals the ally by 1 and finishes without moving anyone. Otherwise it starts a
 * coroutine that walks both characters to each other's starting positions, swaps their grid
 * positions, pauses briefly, then signals completion. Both branches end with OnAttackAnimComplete,
 * which the combat engine waits on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CharacterEnums;
using System.Collections;

public class SwapSkill : PlayerSkill
{

    public SwapSkill(BaseClass c)
        : base(c)
    {
        Name = "Swap";

        mResourceSkillIcon = "";
        Description = "Swap places with an adjacent ally, avoiding any Attacks of Opportunity from an enemy. This will end your turn.";
        IsMovementTypeAbility = true;
        mDamageType = ResistType.HOLY;
        mDamageStrength = 0;
        mResourceSkillAnimation = "Attack3";
        CanTargetEmptyCell = false;
        ForUseOnAlly = true;
        CanTargetSelf = false;
        mRange = 1;

        mToolTipInfo.minimalDetails = true;
        CanWeCrit = false;
        CanBeRedirected = false;
        CurrentSkillTypeClassification = SkillTypeClassification.NONE;
    }


    public override void DoAnimation()
    {
        // A knocked-down ally is revived instead of swapped; neither character moves.
        if (mLastTarget.CharacterClass.IsKnockedDown)
        {
            mLastTarget.CharacterClass.AlterRelationship(mLastUser.UNIQUE_ID, RelationshipAlteringEvent.SAVE_FROM_BLEEDOUT);
            mLastUser.AlterRelationship(mLastTarget.CharacterClass.UNIQUE_ID, RelationshipAlteringEvent.SAVED_SOMEONE_FROM_BLEEDOUT);
            mLastTarget.CharacterClass.HealSelf(1, true, true);

            CombatEngineTIO.Instance.OnAttackAnimComplete();
            return;
        }

        SystemsManager.Instance.StartChildCoroutine(SwapAnimation());
    }

    IEnumerator SwapAnimation()
    {

        // Start positions are captured before anything moves, since each character walks to the
        // other's original spot.
        Vector3 person1Pos = mLastUser.StageObject.transform.position;
        Vector3 person2Pos = mLastTarget.transform.position;

        bool person1FacingRight = mLastUser.StageObject.IsFacingRight;
        bool person2FacingRight = mLastTarget.CharacterClass.StageObject.IsFacingRight;

        // Each character turns to face the other only when their columns differ; on the same x the
        // facing is left unchanged.
        if (mLastUser.StageObject.Cell.transform.position.x != mLastTarget.Cell.transform.position.x)
        {
            mLastTarget.CharacterClass.StageObject.SetFacing(mLastUser.StageObject.Cell.transform.position.x > mLastTarget.Cell.transform.position.x);
        }

        if (mLastUser.StageObject.Cell.transform.position.x != mLastTarget.Cell.transform.position.x)
        {
            mLastUser.StageObject.SetFacing(mLastTarget.Cell.transform.position.x > mLastUser.StageObject.Cell.transform.position.x);
        }

        while (true)
        {
            // The counter is reset every frame, so the loop ends only on a frame when both
            // characters are within 1 unit of their goals.
            int counter = 0;
            if (Vector2.Distance(mLastUser.StageObject.transform.position, person2Pos) > 1)
            {
                // Moves at 250 units per second, scaled by the frame time; within 1 unit counts as
                // arrived, with no final snap.
                mLastUser.StageObject.transform.position = Vector3.MoveTowards(mLastUser.StageObject.transform.position, person2Pos, 250 * Time.deltaTime);
                mLastUser.SetAnimFloat("Speed", 100);
            }
            else
            {
                // On arrival, each character takes back the facing it had before the swap.
                mLastUser.StageObject.SetFacing(person1FacingRight);
                mLastUser.SetAnimFloat("Speed", 0);
                ++counter;
            }

            if (Vector2.Distance(mLastTarget.transform.position, person1Pos) > 1)
            {
                mLastTarget.transform.position = Vector3.MoveTowards(mLastTarget.transform.position, person1Pos, 250 * Time.deltaTime);
                mLastTarget.CharacterClass.SetAnimFloat("Speed", 100);
            }
            else
            {
                ++counter;
                mLastTarget.CharacterClass.SetAnimFloat("Speed", 0);
                mLastTarget.CharacterClass.StageObject.SetFacing(person2FacingRight);
            }

            if (counter == 2)
            {
				break;
            }

			yield return null;
        }

        // The grid swap happens only after the visual walk has finished.
        mLastUser.StageObject.SwapUnitsPositions(mLastTarget);

        yield return new WaitForSeconds(0.15f);

        // Signals the end of the skill's animation after a 0.15 second pause.
        CombatEngineTIO.Instance.OnAttackAnimComplete();
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }
}
