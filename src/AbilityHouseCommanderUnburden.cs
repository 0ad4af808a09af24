/*
 * Frees adjacent allies from conditions and speeds them up. DoSkill runs the base setup and
 * schedules DoAnimation.
 */
using System.Collections.Generic;

public class AbilityHouseCommanderUnburden : BaseSkill
{
    public AbilityHouseCommanderUnburden(BaseClass c) : base(c)
    {
        Name = "Unburden";
        mResourceSkillIcon = "";
        Description = " ";
        IdName = "Unburden";
        PreventMovement = false;
        mDamageType = ResistType.NONE;
        mResourceSkillAnimation = "Attack2";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        mRange = 1;
        CooldownRounds = 3;
        CanWeCrit = false;
    }

    protected override void DealDamage(float attackStrength)
    {
        List<Cell> neighbours = mLastUser.StageObject.Cell.GetNeighbours();
        foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
        {
            // Only enemies whose cell is one of the user's neighbors qualify, and the user is
            // excluded. Each gets ClearConditions(false, true, true) followed by +5 speed for 1.
            if (enemy != mLastUser && neighbours.Contains(enemy.StageObject.Cell))
            {
                enemy.ClearConditions(false, true, true);
                enemy.AddBuff(new BuffGenericStatMod(enemy, null, 1, 5, "Increased Speed",
                    "Speed Increased by 5", CharacterEnums.CharacterSubStats.SPD, false));
            }
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.HouseCommanderUnburden);
    }
}
