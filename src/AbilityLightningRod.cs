/*
 * A support spell that gives allied targets a WindSurge buff. With upgrade (3,0) it asks for two
 * cells. OnSelectedOnTaskBar resets the first pick and turns on two-cell mode, and
 * SetFirstCellSelected switches the prompt to a second ally. DealDamage then buffs the ally on the
 * first cell and the ally on the final target. Upgrade (3,1) also clears conditions on, and slows,
 * the opponents next to each buffed ally.
 */
using System.Collections.Generic;
using UnityEngine;

// Token: 0x020003B3 RID: 947
public class AbilityLightningRod : PlayerSkill
{
    // Token: 0x06002360 RID: 9056 RVA: 0x000EFAF4 File Offset: 0x000EDCF4
    public AbilityLightningRod(BaseClass c) : base(c)
    {
        this.IdName = "StaticCharge";
        base.CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        this.CanTargetSelf = true;
        this.ForUseOnAlly = true;
        this.CanTargetEmptyCell = false;
        this.CanWeCrit = false;
        this.IsDodgeOrBlockable = false;
        this.CanTargetAnyone = false;
        this.mResourceSkillAnimation = "Attack4";
        this.mToolTipInfo.aoeDetails = "1";
        this.mToolTipInfo.castTimeInfo = "Instant";
        this.SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
    }

    // Token: 0x17000847 RID: 2119
    // (get) Token: 0x06002361 RID: 9057 RVA: 0x000EFBAC File Offset: 0x000EDDAC
    public override bool HasAttackPower
    {
        get
        {
            return false;
        }
    }

    // Token: 0x06002362 RID: 9058 RVA: 0x000EFBB0 File Offset: 0x000EDDB0
    public override void PostInit()
    {
        base.PostInit();
        // Of the CUSTOM entries, only (3,0), the second target, and (3,1), the neighbour slow, are
        // read in this class.
        this.UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1f);
        this.UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        this.UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        this.UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1f);
        this.UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.CanTargetSameCellTwice = false;
    }

    // Token: 0x06002363 RID: 9059 RVA: 0x000EFCD8 File Offset: 0x000EDED8
    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        // Each selection starts fresh: the previous first pick is cleared, and the two-cell
        // requirement is read again from upgrade (3,0).
        this.FirstCell = null;
        this.Requires2Cells = this.CheckForUpgrade(3, 0);
        return base.OnSelectedOnTaskBar(user);
    }

    // Token: 0x06002364 RID: 9060 RVA: 0x000EFCF4 File Offset: 0x000EDEF4
    public override void SetFirstCellSelected(MyHexagon h)
    {
        base.SetFirstCellSelected(h);
        // A null pick, or single-target mode, keeps the one-ally prompt; otherwise the prompt asks
        // for the second ally.
        if (h == null || !this.Requires2Cells)
        {
            this.SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
        }
        else
        {
            this.SkillBarInfoType = InfoBarDetailEnum.Select2ndAlly;
        }
        this.UpdateSkillBarInfoDetails();
    }

    // Token: 0x06002365 RID: 9061 RVA: 0x000EFD2C File Offset: 0x000EDF2C
    protected override void DealDamage(float attackStrength)
    {
        // The base duration is 3 plus any duration upgrades; for example, an extra 1 gives a buff
        // of duration 4.
        int duration = 3 + this.UpgradeData.GetAdditionalDuration();
        List<Cell> list = new List<Cell>();
        // FirstCell is added, ahead of the target, only in two-cell mode. It may be null, and the
        // loop below skips it.
        if (this.CheckForUpgrade(3, 0))
        {
            list.Add(FirstCell);
        }
        list.Add(this.mLastCellTargetted);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Unit != null)
            {
                BaseClass cc = list[i].Unit.CharacterClass;
                // Only allies are buffed; a target cell holding an enemy, or no unit, gets
                // nothing.
                if (cc.IsGoodGuy)
                {
                    cc.AddBuff(new BuffWindSurge(cc, null, duration, this));
                    if (this.CheckForUpgrade(3, 1))
                    {
                        // For each buffed ally, adjacent opponents lose conditions and get a slow
                        // of duration 1. An opponent next to both allies is processed twice.
                        foreach (Unit u in cc.StageObject.Cell.GetNeighbourOpponents(false, null))
                        {
                            u.CharacterClass.ClearConditions(true, false, false, 0);
                            u.CharacterClass.AddDebuff(new DebuffSlow(u.CharacterClass, null, 1));
                        }
                    }
                }
            }
        }
    }

    // Token: 0x06002366 RID: 9062 RVA: 0x000EFDF1 File Offset: 0x000EDFF1
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        // Only the animation is scheduled here, 0.1s after the base call.
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    // Token: 0x06002367 RID: 9063 RVA: 0x000EFE0C File Offset: 0x000EE00C
    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerStaticCharge, this.mLastUser.StageObject.transform.position);
    }

    // Token: 0x06002368 RID: 9064 RVA: 0x000EFE2E File Offset: 0x000EE02E
    public override List<Cell> GetTargettableCells(Unit unit)
    {
        // Candidates come from every cell on the grid, passed with this skill to the unit's
        // GetAvailableTargets.
        return unit.GetAvailableTargets(CombatEngineTIO.Instance.CellGrid.Cells, this);
    }
}
