/// <summary>
/// Self-centred rally with no damage.
/// </summary>
public class AbilityChiefNoQuarter : BaseSkill
{
    public AbilityChiefNoQuarter(BaseClass c) : base(c)
    {
        Name = "No Quarter";
        mResourceSkillIcon = "";
        IdName = "NoQuarter";
        Description = " ";
        PreventMovement = true;
        mDamageType = ResistType.NONE;
        mResourceSkillAnimation = "Attack2";
        CurrentSkillTypeClassification = SkillTypeClassification.BUFF_SELF;
        CooldownRounds = 4;
        CanWeCrit = false;
    }

    protected override void DealDamage(float attackStrength)
    {
        // Each neighbor that has a unit gets handled by its side. Units that are not good guys get
        // +5 speed and +25 crit chance for 1. Good guys instead have ClearConditions(true) called
        // on them.
        foreach (Cell cell in mLastUser.StageObject.Cell.GetValidCellNeighboursWithUnits())
        {
            if (cell.Unit.CharacterClass.IsGoodGuy == false)
            {
                cell.Unit.CharacterClass.AddBuff(new BuffGenericStatMod(cell.Unit.CharacterClass, null, 1, 5, "Increased Speed",
                    "Speed Increased by 5", CharacterEnums.CharacterSubStats.SPD, false));

                cell.Unit.CharacterClass.AddBuff(new BuffGenericStatMod(cell.Unit.CharacterClass, null, 1, 25, "Increased Critical Chance",
                    "+25% Critical Chance", CharacterEnums.CharacterSubStats.CRIT_CHANCE, false));
            }
            else
            {
                cell.Unit.CharacterClass.ClearConditions(true);
            }
        }

        // The user gets the same two buffs as allied neighbors; this happens after the neighbor
        // loop and regardless of whether any neighbor exists.
        mLastUser.AddBuff(new BuffGenericStatMod(mLastUser, null, 1, 5, "Increased Speed",
                    "Speed Increased by 5", CharacterEnums.CharacterSubStats.SPD, false));

        mLastUser.AddBuff(new BuffGenericStatMod(mLastUser, null, 1, 25, "Increased Critical Chance",
                    "+25% Critical Chance", CharacterEnums.CharacterSubStats.CRIT_CHANCE, false));
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.OutlawChiefNoQuarter);
    }
}
