/// <summary>
/// Move action for the skill bar, with no damage, range or animation; it targets allies but not
/// itself or empty cells, and it cannot be disabled. Selecting it puts the combat grid into
/// unit-selected mode for the user only while the user's stage object can still move. In every case
/// it then returns the combat state to action choice.
/// </summary>
public class MoveSkill : BaseSkill
{
    public MoveSkill(BaseClass c) : base(c)
    {
        Name                          = "Move";
        mResourceSkillIcon            = "";
        Description                   = "Move to another position. You can move to any Green Hex and still act, while moving to a Grey Hex will end your turn.\n\nAlternatively, you can hold <sprite name=\"PC-shift\"> to draw a custom path.";
        CanTargetEmptyCell            = false;
        IsMovementTypeAbility         = true;
        ForUseOnAlly                  = true;
        mDamageType                   = ResistType.NONE;
        mDamageStrength               = 0;
        mRange                        = 0;
        mResourceSkillAnimation       = "";
        CanBeDisabled                 = false;
        CanTargetSelf                 = false;
        mToolTipInfo.minimalDetails = true;
        CurrentSkillTypeClassification = SkillTypeClassification.MOVE;
        SkillBarInfoType = InfoBarDetailEnum.None;
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        base.OnSelectedOnTaskBar(user);

        //Cannot move more than once in combat
        if(user.StageObject.CanStillMove)
        {
            // Any queued ability is dropped before the grid switches to movement selection for
            // this unit.
            CombatEngineTIO.Instance.SetQueuedAbility(null);
            CombatEngineTIO.Instance.CellGrid.CellGridState = new CellGridStateUnitSelected(CombatEngineTIO.Instance.CellGrid, user.StageObject, false);
        }

        CombatEngineTIO.Instance.SetCombatState(CombatState.CHOOSE_ACTION);

        return(true);
    }
}
