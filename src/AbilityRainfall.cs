/*
 * A healing rain that repeats at turn ends. DealDamage subscribes EndOfTurn and OnCombatEnd. Each
 * EndOfTurn call raises CurTimesUsed and starts DoHeal, and both listeners are removed once the
 * count reaches TotalUses plus any extra duration, or when combat ends. DoHeal heals the target
 * cell (or, with upgrade (3,1), damages it) and, with upgrade (1,2), its neighbours, then adds
 * spirit and fire protection. Outside combat the heal is applied once, multiplied by TotalUses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x020003B1 RID: 945
public class AbilityRainfall : PlayerSkill
{
    // Token: 0x06002356 RID: 9046 RVA: 0x000EF5C0 File Offset: 0x000ED7C0
    public AbilityRainfall(BaseClass c) : base(c)
    {
        this.IdName = "Rainfall";
        base.CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        this.CanTargetSelf = true;
        this.CanTargetEmptyCell = true;
        this.CanTargetAlly = true;
        this.ForUseOnAlly = true;
        this.CanWeCrit = false;
        this.RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
        this.mResourceSkillAnimation = "Attack6";
        this.mToolTipInfo.aoeDetails = "1";
        this.mToolTipInfo.castTimeInfo = "Instant";
        this.SkillBarInfoType = InfoBarDetailEnum.SelectLocation;
        CanUseOutOfCombat = true;
    }

    // Token: 0x06002358 RID: 9048 RVA: 0x000EF68C File Offset: 0x000ED88C
    public override void PostInit()
    {
        base.PostInit();
        // CUSTOM entries read back in this class: (0,0) extra spirit, (1,2) the neighbour area,
        // (2,0) shield refresh, (2,2) an extra tick, (3,0) the cleanse, (3,1) damage mode.
        this.UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        this.UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
        this.UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        this.UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        this.UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1f);
        this.UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        this.UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    }

    // Token: 0x06002359 RID: 9049 RVA: 0x000EF7B0 File Offset: 0x000EDAB0
    public override string GetTooltipDamage()
    {
        if (this.CheckForUpgrade(3, 1))
        {
            // In damage mode the tooltip shows half-strength damage, the same 0.5 factor DoHeal
            // and the preview use; otherwise it shows the heal for one tick.
            return Mathf.Round(this.GetDamageAmount(this.mLastUser, this.mDamageStrength * 0.5f)).ToString();
        }
        return Mathf.Round(this.GetHealAmount(this.mLastUser, this.mBaseHealValue)).ToString();
    }

    // Token: 0x0600235A RID: 9050 RVA: 0x000EF807 File Offset: 0x000EDA07
    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerRainfallCast, this.mLastUser.StageObject.transform.position);
    }

    // Token: 0x0600235B RID: 9051 RVA: 0x000EF829 File Offset: 0x000EDA29
    protected override void DealDamage(float attackStrength)
    {
        base.DealDamage(attackStrength);
        // From here the effect is driven by events: EndOfTurn starts each tick, and OnCombatEnd
        // unhooks both listeners.
        EventManager.Instance.AddEndOfTurnCombatListener(new EventManager.EndOfCombatTurn(this.EndOfTurn));
        EventManager.Instance.OnCombatEnd += this.OnCombatEnd;
    }

    // Token: 0x0600235C RID: 9052 RVA: 0x000EF85F File Offset: 0x000EDA5F
    private void OnCombatEnd(EndOfCombatReason r)
    {
        this.RemoveListeners();
    }

    // Token: 0x0600235D RID: 9053 RVA: 0x000EF867 File Offset: 0x000EDA67
    private void RemoveListeners()
    {
        // Both listeners are removed whether or not the cast has ticked yet.
        EventManager.Instance.RemoveEndOfTurnCombatListener(new EventManager.EndOfCombatTurn(this.EndOfTurn));
        EventManager.Instance.OnCombatEnd -= this.OnCombatEnd;
    }

    // Token: 0x0600235E RID: 9054 RVA: 0x000EF89B File Offset: 0x000EDA9B
    private void EndOfTurn(BaseClass bc)
    {
        // The count is raised before the check. With TotalUses 3 and no extra duration, the third
        // call still heals and then unhooks; the character passed in is not used.
        this.CurTimesUsed++;
        SystemsManager.Instance.StartChildCoroutine(this.DoHeal());
        if (this.CurTimesUsed >= this.TotalUses + this.UpgradeData.GetAdditionalDuration())
        {
            this.RemoveListeners();
        }
    }

    // Token: 0x17000846 RID: 2118
    // (get) Token: 0x0600235F RID: 9055 RVA: 0x000EF8D7 File Offset: 0x000EDAD7
    public override bool HasAttackPower
    {
        get
        {
            // Counts as an attack only in damage mode, upgrade (3,1).
            return this.CheckForUpgrade(3, 1);
        }
    }

    // Token: 0x06002360 RID: 9056 RVA: 0x000EF8E4 File Offset: 0x000EDAE4
    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        List<Cell> list = new List<Cell>();
        if (targetCell != null)
        {
            list.Add(targetCell);
            // Only the centre cell is returned, even when upgrade (1,2) spreads the real effect to
            // neighbours. The preview uses the same 0.5 damage factor as a tick.
            if (showDamagePreview && targetCell.Unit != null && this.HasAttackPower)
            {
                float dmgAmount = this.EstimatePotentialDamageFromAttack(targetCell, castingCell, 0.5f, null);
                targetCell.Unit.CharacterClass.UpdateDamagePreview(dmgAmount);
            }
        }
        return list;
    }

    // Token: 0x06002361 RID: 9057 RVA: 0x000EF93E File Offset: 0x000EDB3E
    private IEnumerator DoHeal()
    {
        // The heal value is fixed at the start of the tick, before the 0.4s wait.
        float healAmount = GetHealAmount(mLastUser, mBaseHealValue);
        // The end-of-round block is held from here until the final wait, so all effects of the
        // tick fall inside it.
        ShortGuid guid = CombatEngineTIO.Instance.AddEndOfRoundBlock("Rainfall DOT", -1f);
        yield return new WaitForSeconds(0.4f);
        List<Cell> areaOfEffect = new List<Cell>();
        // If gathering cells throws, the exception is swallowed and whatever was already added is
        // still processed.
        try
        {
            // apply to the middle
            areaOfEffect.Add(this.mLastCellTargetted);
            if (this.CheckForUpgrade(1, 2))
            {
                // apply to the others
                areaOfEffect.AddRange(this.mLastCellTargetted.GetValidCellNeighbours());
            }
        }
        catch (Exception)
        {
        }

        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerRainfallProc);

        for (int i = 0; i < areaOfEffect.Count; i++)
        {
            try
            {
                // Cells that are invalid in combat or forced untargettable get no prefab, no
                // effect and no water trigger.
                if (areaOfEffect[i].ValidHexInCombat && !areaOfEffect[i].ForceUntargettable)
                {
                    GameObject gameObject = GameObject.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Stormcaller/Rainfall/rainfall.prefab"));
                    gameObject.transform.position = areaOfEffect[i].transform.position;
                    gameObject.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;
                    (areaOfEffect[i] as MyHexagon).MarkAsAllyTargetAffected(false);
                    Unit unit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(areaOfEffect[i]);
                    if (unit != null)
                    {
                        // Damage mode deals poison damage at half strength and adds sundered
                        // armour of duration 1. No side check is made here, so allies in the area
                        // are hit too.
                        if (this.CheckForUpgrade(3, 1))
                        {
                            unit.CharacterClass.TakeDamage(this, null, ResistType.POISON, GetDamageAmount(mLastUser, mDamageStrength * 0.5f), this.mLastUser,
                                false, false, true, false, false, true, false);
                            unit.CharacterClass.AddDebuff(new DebuffSunderedArmor(unit.CharacterClass, null, 1, 10f));
                        }
                        else
                        {
                            mLastUser.CastHeal(unit.CharacterClass, Mathf.RoundToInt(healAmount));
                        }
                        // Spirit, burn removal and the two fire buffs apply to any unit in the
                        // area, whatever its side. Upgrade (0,0) raises the spirit gain from 5 to
                        // 8.
                        unit.CharacterClass.ModifySpirit(this.CheckForUpgrade(0, 0) ? 8 : 5, true, false);
                        unit.CharacterClass.RemoveDebuffByType(ResistType.BURN);
                        unit.CharacterClass.AddBuff(new BuffImmunity(unit.CharacterClass, ResistType.BURN, 3, "Burn Immunity", "Immunity to being Burned", "genericBuff"));
                        unit.CharacterClass.AddBuff(new BuffResist(unit.CharacterClass, ResistType.FIRE, 3, "Fire Resistance", "Resist Fire based attacks", "genericBuff"));
                        // The shield refresh, the cleanse and the conditional immunity are limited
                        // to allies.
                        if (unit.CharacterClass.IsGoodGuy && CheckForUpgrade(2, 0))
                        {
                            unit.CharacterClass.RefreshShields();
                        }
                        if (unit.CharacterClass.IsGoodGuy && CheckForUpgrade(3, 0))
                        {
                            unit.CharacterClass.ClearConditions(false, true, true, 0);
                            unit.CharacterClass.AddBuff(new BuffConditionalImmunity(unit.CharacterClass, 3));
                        }
                    }
                    // Each affected cell gets its water trigger 0.05s later, in a separate
                    // coroutine.
                    SystemsManager.Instance.StartChildCoroutine(_doPuddleSpellEffect(areaOfEffect[i]));
                }
            }
            catch (Exception ex)
            {
                // A failure on one cell is logged, and the loop moves on to the next cell.
                Debug.LogError(ex.Message);
            }
        }

        yield return new WaitForSeconds(0.8f);

        // The block is released only after a further 0.8s.
        CombatEngineTIO.Instance.RemoveEndOfRoundBlock(guid);
    }

    // Token: 0x06002362 RID: 9058 RVA: 0x000EF94D File Offset: 0x000EDB4D
    private IEnumerator _doPuddleSpellEffect(Cell c)
    {
        yield return new WaitForSeconds(0.05f);
        EventManager.Instance.TriggerCastElementTypeOnCell(c, ElementType.WATER);
        yield break;
    }

    // Token: 0x1700084A RID: 2122
    // (get) Token: 0x06002363 RID: 9059 RVA: 0x000EF95C File Offset: 0x000EDB5C
    public override string OutOfCombatDescription
    {
        get
        {
            // The heal for the whole cast is the per-tick heal times TotalUses; for example, 20
            // per tick with 3 uses gives 60HP.
            string text = Utility.RoundToInt(this.GetHealAmount(this.mLastUser, this.mBaseHealValue) * (float)this.TotalUses).ToString();
            return "Single target heal for " + text + "HP";
        }
    }

    // Token: 0x06002364 RID: 9060 RVA: 0x000EF9AC File Offset: 0x000EDBAC
    public override void OutOfCombatUse(BaseClass bc)
    {
        base.OutOfCombatUse(bc);
        // The same amount as the description shows; the rounded value is stored in a float and
        // cast back to int.
        float healAmount = Utility.RoundToInt(GetHealAmount(mLastUser, mBaseHealValue) * (float)this.TotalUses);
        mLastUser.CastHeal(bc, (int)healAmount);
    }

    // Token: 0x06002365 RID: 9061 RVA: 0x000EF9E0 File Offset: 0x000EDBE0
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        // With upgrade (1,2) the area grows but the number of ticks drops to 1, or to 2 with
        // (2,2).
        if (this.CheckForUpgrade(1, 2))
        {
            if (this.CheckForUpgrade(2, 2))
            {
                this.TotalUses = 2;
            }
            else
            {
                this.TotalUses = 1;
            }
        }
        // Recasting during an active rainfall drops the previous listeners and restarts the count
        // at zero.
        this.RemoveListeners();
        this.CurTimesUsed = 0;
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    // Token: 0x0400173C RID: 5948
    private int CurTimesUsed;

    // Token: 0x0400173D RID: 5949
    private int TotalUses = 3;
}
