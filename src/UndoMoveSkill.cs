/*
 * Implements a skill bar entry that cancels the current selection or undoes the last move. The
 * work happens when it is selected, not when it is cast. The undo is deferred one frame through a
 * coroutine, and DoSkill does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using CharacterEnums;
using System.Collections;

public class UndoMoveSkill : BaseSkill
{
    public UndoMoveSkill(BaseClass c)
        : base(c)
    {
        Name = "Undo Movement / Cancel Ability";

        mResourceSkillIcon = "";
        Description = "Cancel your currently selected ability or undo your last movement (if possible). Cannot be used if you have triggered any hazards or taken damage.";
        CanBeDisabled = false;
        mDamageType = ResistType.NONE;
        mDamageStrength = 0;
        mResourceSkillAnimation = "Attack1";
        CanTargetEmptyCell = false;
        ForUseOnAlly = true;
        CanTargetSelf = false;
        mRange = 0;

        mToolTipInfo.minimalDetails = true;
        CanBeRedirected = false;
        CurrentSkillTypeClassification = SkillTypeClassification.NONE;
        SkillBarInfoType = InfoBarDetailEnum.None;
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        // The base selection logic runs before the undo is scheduled.
        base.OnSelectedOnTaskBar(user);

        SystemsManager.Instance.StartChildCoroutine(TryUndo(user));
        return true;
    }

    IEnumerator TryUndo(BaseClass user)
    {
        // Waits one frame before attempting the undo.
        yield return null;
        user.StageObject.AttemptUndoMovement();
    }

    /// <summary>
    /// Left empty because the action already happened on selection.
    /// </summary>
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
    }
}
