/*
 * Wait action. While CanDelayTurn is true, using it moves the user to the front of the turn order,
 * adds a one-turn wait buff and applies the Impatient and CalculatedApproach trait effects. After
 * that flag is cleared, using it only ends the turn. Either way the skill bar is disabled and a
 * coroutine finishes the ability after a short pause.
 */
using System.Collections;
using UnityEngine;

public class PassTurn : BaseSkill
{
    /// <summary>
    /// True only during the pause in delayEnd, between the button press and AbilityFinished.
    /// </summary>
    public bool JustPassedTurn;
    /// <summary>
    /// Extra seconds added to the next pause only, since delayEnd resets it to 0 after use.
    /// </summary>
    public float ExtraDelay;
    public bool CanDelayTurn = true;

    public PassTurn(BaseClass c) : base(c)
    {
        IdName                        = "Wait";
        Name                          = "Wait";
        mResourceSkillIcon            = "";
        Description                   = "Delay your turn until the end of the current Round. Waiting a second time will pass your turn.";
        CanTargetEmptyCell            = true;
        CanBeDisabled                 = false;
        mDamageType                   = ResistType.NONE;
        mDamageStrength               = 0;
        mRange                        = 0;
        mResourceSkillAnimation       = "";
        mToolTipInfo.minimalDetails   = true;
        CurrentSkillTypeClassification = SkillTypeClassification.NONE;
        SkillBarInfoType = InfoBarDetailEnum.None;
    }

    public override bool StartOfTurn(BaseClass caster)
    {
        var skill = CombatEngineTIO.Instance.SkillBarUiObject.GetSkill(IdName);
        if(skill != null)
        {
            // The button stays active only while a delay is still allowed.
            skill.SetActive(CanDelayTurn);
        }

        return base.StartOfTurn(caster);
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        base.OnSelectedOnTaskBar(user);

        if(CanDelayTurn)
        {
            CombatEngineTIO.Instance.AddToFrontOfTurnOrder(user);
            Caster.AddBuff(new BuffWait(Caster, null, 1));

            if(user.HasTrait(CharacterTrait.Impatient))
            {
                mLastUser.ModifySpirit(-3, true, false);
            }

            if(user.HasTrait(CharacterTrait.CalculatedApproach))
            {
                mLastUser.AddBuff(new BuffGenericStatMod(mLastUser, null, 1, 20f, "Calculated Approach", "Accuracy increased by 15%", CharacterEnums.CharacterSubStats.ACCURACY, false, "genericBuff", ""));
            }
        }

        // Cleared after any use, so a second use only passes the turn.
        CanDelayTurn = false;

        user.LastSkillWeUsed = this;

        CombatEngineTIO.Instance.DisableAllAbilitiesOnTaskBar();

        SystemsManager.Instance.StartChildCoroutine(delayEnd());
        return(true);
    }

    private IEnumerator delayEnd()
    {
        JustPassedTurn = true;
        // For example, an ExtraDelay of 0.5 gives a 0.85 second pause.
        yield return new WaitForSeconds(0.35f + ExtraDelay); //So they see the button press
        ExtraDelay = 0;
        mLastUser.AbilityFinished(this);
        JustPassedTurn = false;
    }
}
