/*
 * A healing skill for the user or an ally, usable out of combat. The damage step (DealDamage) is
 * overridden to heal, and the tooltips show the heal amount. With upgrade (3,0) and at least two
 * targettable cells, Requires2Cells asks for a second ally. The heal is scaled by upgrades, then
 * applied to the first pick and the final target, halving for each healed unit. Upgrades add
 * buffs, spirit and, once per cast, a Guardian stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityDawn : PlayerSkill
{
    public AbilityDawn(BaseClass c) : base(c)
    {
        IdName = "Dawn";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;

        CanTargetSelf = true;
        ForUseOnAlly = true;
        CanTargetEmptyCell = false;
        CanWeCrit = false;
        IsDodgeOrBlockable = false;
        mResourceSkillAnimation = "Attack2";

        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";

        SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
        CanUseOutOfCombat = true;
        CanTargetSameCellTwice = false;
    }

    public override void PostInit()
    {
        base.PostInit();

        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);

        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
    }

    public override string OutOfCombatDescription
    {
        get
        {
            string healAmt = GetToolTipHealAmount();
            return "Single target heal for " + healAmt + "HP";
        }
    }

    public override string GetTooltipDamage()
    {
        // this is a HEALING skill, so the damage is the HEALING. We don't put the stat here, because it is irrelevant.
        if (mDamageStrength > 0)
        {
            return GetToolTipHealAmount(); //Round here since skill strength is a multiplier
        }
        else
        {
            return "N/A";
        }
    }

    public override string GetToolTipHealAmount()
    {
        // The heal is rounded to a whole number for display.
        return Utility.RoundToInt(GetHealAmount(mLastUser, mBaseHealValue)).ToString();
    }

    public override void OutOfCombatUse(BaseClass bc)
    {
        base.OutOfCombatUse(bc);

        float healAmount = GetHealAmount(mLastUser, mBaseHealValue);
        // The int cast truncates, so 12.9 heals for 12.
        mLastUser.CastHeal(bc, (int)healAmount);
    }

    protected override void DealDamage(float attackStrength)
    {
        float healAmount = GetHealAmount(mLastUser, mBaseHealValue);

        if (CheckForUpgrade(2,3))
        {
            // Upgrade (2,3) adds 20% before the crit roll.
            healAmount = healAmount * 1.2f;
        }

        if (CheckForUpgrade(2, 2))
        {
            // Random.Range with int arguments returns 0 to 99, so a crit chance of 25 succeeds on
            // 25 of 100 values, and the heal is multiplied by 1.5.
            if (Random.Range(0,100) < mLastUser.ChanceToCrit())
            {
                healAmount = healAmount * 1.5f;
                mLastUser.AddStatusText("", StatusEffectType.CRIT, ResistType.NONE);
                FModSounds.Instance.PlayOneShot(FModEvents.CritActivation);
            }
        }

        List<Cell> cells = new List<Cell>();

        // FirstCell is added only when it differs from the final target, so the same ally is never
        // healed twice in one cast.
        if (CheckForUpgrade(3,0) && FirstCell != null && FirstCell != mLastCellTargetted)
        {
            cells.Add(FirstCell as Cell);
        }
        cells.Add(mLastCellTargetted);
        

        for (int i = 0; i<cells.Count; i++)
        {
            if (cells[i] != null && cells[i].Unit != null)
            {
                // prevHeal is this unit's amount, and healAmount is halved for the next one: a
                // heal of 100 gives 100 then 50. Empty cells do not halve it.
                float prevHeal = healAmount;
                healAmount = healAmount * 0.5f;

                // With upgrade (3,0) but only one cell in the list, that unit gets ×1.5, so 100
                // becomes 150.
                if (CheckForUpgrade(3, 0) && cells.Count == 1)
                {
                    prevHeal = prevHeal * 1.5f;
                }

                // Percent is compared as a fraction, so a unit at 10% HP or less gets double.
                if (CheckForUpgrade(3, 1) && cells[i].Unit.CharacterClass.GetSubStat(CharacterEnums.CharacterSubStats.HP).Percent <= 0.1f)
                {
                    prevHeal = prevHeal * 2;
                }

                mLastUser.CastHeal(cells[i].Unit.CharacterClass, (int)prevHeal);

                // Spirit is generated for each healed unit.
                CombatEngineTIO.Instance.GenerateSpirit(cells[i].Unit.CharacterClass, SpiritChangeAction.HEAL_RECEIVED);

                if (CheckForUpgrade(0, 0))
                {
                    // Invigorate lasts 1, or 2 with upgrade (2,1).
                    cells[i].Unit.CharacterClass.AddBuff(new BuffInvigorate(cells[i].Unit.CharacterClass, CheckForUpgrade(2, 1) ? 2 : 1));
                }

                if (CheckForUpgrade(2, 0))
                {
                    // Each healed unit gains 15 spirit and a dark resist buff with an argument of
                    // 3.
                    cells[i].Unit.CharacterClass.ModifySpirit(15);
                    cells[i].Unit.CharacterClass.AddBuff(new BuffResist(cells[i].Unit.CharacterClass, ResistType.DARK, 3, "Warrior Of Light", "Resist Dark attacks", "genericBuff"));
                }
            }
        }

        // The stack is added once per cast, not per target, and casts the user to Guardian.
        if (CheckForUpgrade(0, 1))
        {
            (mLastUser as Guardian).IncreaseRadiantStacck(1);
        }
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.GuardianDawn);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override void SetFirstCellSelected(MyHexagon h)
    {
        base.SetFirstCellSelected(h);

        if (h == null || !Requires2Cells)
        {
            SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
        }
        else
        {
            SkillBarInfoType = InfoBarDetailEnum.Select2ndAlly;
        }

        UpdateSkillBarInfoDetails();
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        FirstCell = null;
        List<Cell> t = GetTargettableCells(user.StageObject);
        // Two picks are required only if upgrade (3,0) is owned and at least two cells can be
        // targetted; otherwise a single pick finishes the cast.
        Requires2Cells = CheckForUpgrade(3, 0) && !(t.Count < 2);

        return base.OnSelectedOnTaskBar(user);
    }
}
