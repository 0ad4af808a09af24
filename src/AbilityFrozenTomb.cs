/*
 * Support spell that encases one or two units in a DebuffFrozenTomb. OnSelectedOnTaskBar decides
 * whether a second pick is needed, and DealDamage builds the debuff for each picked cell from the
 * upgrade flags set in PostInit. DoSkill delays the animation by 0.1 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityFrozenTomb : PlayerSkill
{
    public AbilityFrozenTomb(BaseClass c) : base(c)
    {
        IdName = "FrozenTomb";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        CanTargetAnyone = true;
        CanTargetEmptyCell = false;
        CanWeCrit = false;
        IsDodgeOrBlockable = false;
        mResourceSkillAnimation = "Attack1";

        this.mToolTipInfo.aoeDetails = "1";
        this.mToolTipInfo.castTimeInfo = "Instant";
        SkillBarInfoType = InfoBarDetailEnum.SelectTarget;
        IgnoreFreeze = true;
    }

    public override void PostInit()
    {
        base.PostInit();

        //Additional Targeting
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);

        //Immunity
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);

        //Additional Effects
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    }
    /// <summary>
    /// Reports attack power only when upgrade (2,2) is owned; the same flag is passed into the
    /// debuff below.
    /// </summary>
    public override bool HasAttackPower
    {
        get
        {
            return CheckForUpgrade(2, 2);
        }
    }
    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        FirstCell = null;

        // A second pick is required exactly when (2,3) is owned. FirstCell is cleared first so an
        // earlier pick does not carry over.
        Requires2Cells = CheckForUpgrade(2, 3);

        return base.OnSelectedOnTaskBar(user);
    }

    protected override void DealDamage(float attackStrength)
    {
        // The value passed to DebuffFrozenTomb starts at 2, gains one each for (0,0) and (1,2),
        // and loses one when two cells are picked. Example: both upgrades with two picks gives 2 +
        // 1 + 1 - 1 = 3 for each unit.
        int attackInt = 2;
        if (CheckForUpgrade(0, 0))
        {
            attackInt += 1;
        }
        if (CheckForUpgrade(1, 2))
        {
            attackInt += 1;
        }
        if (FirstCell != null)
        {
            attackInt--;
        }
        List<Cell> targettedCells = new List<Cell>();
        targettedCells.Add(mLastCellTargetted);
        if (FirstCell != null)
        {
            targettedCells.Add(FirstCell);
        }
        for (int i = 0; i < targettedCells.Count; i++)
        {
            // Each targeted cell is expected to hold a unit, since empty cells cannot be targeted.
            // BURN debuffs are stripped and conditions are cleared before the tomb is added.
            targettedCells[i].Unit.CharacterClass.RemoveDebuffByType(ResistType.BURN);
            targettedCells[i].Unit.CharacterClass.ClearConditions(false, true, false, 0);

            // Good guys always receive the tomb; other units receive it only when they are not
            // immune to FREEZE.
            if(!targettedCells[i].Unit.CharacterClass.AreWeImmune(ResistType.FREEZE) || targettedCells[i].Unit.CharacterClass.IsGoodGuy)
                targettedCells[i].Unit.CharacterClass.AddDebuff(new DebuffFrozenTomb(targettedCells[i].Unit.CharacterClass, this, attackInt, 
                    CheckForUpgrade(1, 0), GetHealAmount(mLastUser, mBaseHealValue), CheckForUpgrade(2, 0), CheckForUpgrade(2, 1), CheckForUpgrade(2, 2)));
            // With (1,3), each valid neighbour of a target gets a slow effect through
            // DireHoarwulf.AddSlowEffectToCell.
            if (CheckForUpgrade(1, 3))
            {
                foreach (Cell neighbour in targettedCells[i].GetValidCellNeighbours())
                {
                    DireHoarwulf.AddSlowEffectToCell(neighbour, null, false);
                }
            }
        }
    }
    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.IcebinderSupportMagic);
    }
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }
}
