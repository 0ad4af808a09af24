/*
 * A buff spell that clears conditions from one target or, with upgrade (2,2), from two targets.
 * Selecting or hovering the skill on the task bar sets CanTargetAnyone and Requires2Cells from the
 * owned upgrades, and SetFirstCellSelected then switches the info bar to ask for a second ally.
 * DealDamage reads FirstCell and mLastCellTargetted, and its ally and non-ally branches call
 * ClearConditions with different flags. With upgrade (0,1), the conditions cleared are totalled
 * into a Power buff on the caster.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class AbilityBodyMindSoul : PlayerSkill
{
  public override bool HasAttackPower { get { return false;}}

  public override void PostInit() {
    base.PostInit();

    // Most slots are marked CUSTOM and are read through the CheckForUpgrade calls in this class;
    // (1,2) and (1,3) use the generic charge and range effects instead.
    UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
    UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
    UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
  }

  public AbilityBodyMindSoul(BaseClass c) : base(c) {
    CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
    IdName = "MindBodySoul";
    CanTargetSelf = true;
    ForUseOnAlly = true;
    CanWeCrit = false;
    IsDodgeOrBlockable = false;
    mResourceSkillAnimation = "Attack2";
    mToolTipInfo.aoeDetails = "1";
    mToolTipInfo.castTimeInfo = "Instant";
    SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
    CanTargetSameCellTwice = false;
  }

  /// <summary>
  /// When two-target mode is on and a first cell has been picked, the info bar asks for the second
  /// ally. A null cell, or single-target mode, puts the bar back to the first prompt.
  /// </summary>
  public override void SetFirstCellSelected(MyHexagon h) {
    base.SetFirstCellSelected(h);

    if (h == null || !Requires2Cells) {
      SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
    } else {
      SkillBarInfoType = InfoBarDetailEnum.Select2ndAlly;
    }
    UpdateSkillBarInfoDetails();
  }

  /// <summary>
  /// Hover refreshes the targeting flags before the base preview runs. Unlike OnSelectedOnTaskBar,
  /// it sets Requires2Cells from upgrade (2,2) alone, without checking whether a second ally is in
  /// range.
  /// </summary>
  public override void OnMouseOverAbilityOnTaskBar(Unit unit, Cell cell) {
    if (CheckForUpgrade(3, 1)) {
      CanTargetAnyone = true;
    } else {
      CanTargetAnyone = false;
    }
    Requires2Cells = CheckForUpgrade(2, 2);
    base.OnMouseOverAbilityOnTaskBar(unit, cell);
  }

  /// <summary>
  /// In two-target mode the list is FirstCell (the first pick) followed by mLastCellTargetted (the
  /// second pick); otherwise it holds only the last targeted cell. Null cells and empty cells are
  /// skipped in the loop.
  /// </summary>
  protected override void DealDamage(float attackStrength) {
    List<Cell> cellsToGetBenefit = new List<Cell>();
    if (Requires2Cells) {
      cellsToGetBenefit = new List<Cell>(){(Cell)FirstCell, mLastCellTargetted};
    } else {
      cellsToGetBenefit.Add(mLastCellTargetted);
    }
    int countConditionsCleared = 0;
    for (int i = 0; i < cellsToGetBenefit.Count; i++) {
      if (cellsToGetBenefit[i] != null && cellsToGetBenefit[i].Unit != null) {
        Unit targetUnit = cellsToGetBenefit[i].Unit;
        int numConditionsCleared = 0;

        if (targetUnit.CharacterClass.IsGoodGuy) {
          // The last argument is 3, or 4 with upgrade (1,1). The same value is passed as the
          // immunity buff's length below.
          numConditionsCleared += targetUnit.CharacterClass.ClearConditions(false, true, true, CheckForUpgrade(1,1) ? 4 : 3);
          if (CheckForUpgrade(1, 0)) {
            targetUnit.CharacterClass.ModifySpirit(15, true);
          }
          if (CheckForUpgrade(0, 0)) {
            // Upgrade (0,0) heals 50, or 70 when (2,0) is also owned, and applies a bandage.
            targetUnit.CharacterClass.HealSelf(CheckForUpgrade(2, 0) ? 70 : 50);
            targetUnit.CharacterClass.ApplyBandage();
          }
          // clear conditions gives target conditional immunity
          targetUnit.CharacterClass.AddBuff(new BuffConditionalImmunity(targetUnit.CharacterClass, CheckForUpgrade(1,1) ? 4 : 3));
          targetUnit.CharacterClass.ApplyBandage(false);
          // The Find result is cast with "as", so a matching buff of another class becomes null
          // and no refresh happens.
          if (CheckForUpgrade(2,1) && targetUnit.CharacterClass.HasBuff(ResistType.OVERSHIELD)) {
            BuffOvershield oSBuff = targetUnit.CharacterClass.CurrentBuffs.Find(d=>d != null && d.Type == ResistType.OVERSHIELD) as BuffOvershield;
            if (oSBuff != null) {
              oSBuff.RefreshShield();
            }
          }
        } else {
          // Non-allies go through ClearConditions with the opposite flags and then RefreshDebuffs.
          // Their count feeds the same tally.
          numConditionsCleared += targetUnit.CharacterClass.ClearConditions(true, false);
          targetUnit.CharacterClass.RefreshDebuffs();
        }
        // Without upgrade (0,1), countConditionsCleared stays 0, so no Clarity buff is given.
        if (CheckForUpgrade(0, 1) && numConditionsCleared > 0) {
          countConditionsCleared += numConditionsCleared;
        }
        CombatEngineTIO.Instance.UpdatePlayerStatsUI(targetUnit.CharacterClass);
      }
    }

    if (countConditionsCleared > 0) {
      // Each cleared condition adds 0.15. For example, 3 cleared gives powIncr 1.45, labelled
      // "+145% Power". The duration argument is 2, or 3 with (2,3).
      float powIncr = 1+(countConditionsCleared*.15f);
      mLastUser.AddBuff(new BuffGenericStatMod(mLastUser, null, (CheckForUpgrade(2,3)) ? 3 : 2, powIncr, "Clarity", "+"+powIncr*100f + "% Power", CharacterEnums.CharacterSubStats.ATK));
    }
  }

  /// <summary>
  /// FirstCell is cleared so an earlier pick does not carry over. With (2,2), two-target mode turns
  /// on only once a second qualifying cell is found in Range. A cell qualifies if it holds an ally,
  /// or if (3,1) is owned, in which case every cell qualifies, empty ones included. With zero or
  /// one qualifying cell the spell stays single-target.
  /// </summary>
  public override bool OnSelectedOnTaskBar(BaseClass user) {
    if (CheckForUpgrade(3, 1)) {
      CanTargetAnyone = true;
    } else {
      CanTargetAnyone = false;
    }
    FirstCell = null;
    if (CheckForUpgrade(2, 2)) {
      Requires2Cells = false;
      List<Cell> cells = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(mLastUser.StageObject.Cell, Range);
      bool found1Target = false;
      for (int i = 0; i < cells.Count; i++) {
        if ((cells[i].Unit != null && cells[i].Unit.CharacterClass.IsGoodGuy) || CheckForUpgrade(3, 1)) {
          if (found1Target) {
            Requires2Cells = true;
            break;
          } else {
            found1Target = true;
          }
        }
      }
    } else {
      Requires2Cells = false;
    }

    return base.OnSelectedOnTaskBar(user);
  }

  public override void OnPlayAudio() {
    FModSounds.Instance.PlayOneShot(FModEvents.GrapplerBodyMindSoul);
  }

  /// <summary>
  /// The base cast runs first, and the animation is scheduled 0.1 s later through SystemsManager.
  /// </summary>
  public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength) {
    base.DoSkill(user, cell, costsSpirit, attackStrength);
    SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
  }
}
