/*
 * A channeled self-centred heal. DoSkill starts a channel of LengthOfChannel and subscribes to
 * damage, knockout, death and combat-end events. If the channel is still live, FinishChanneling
 * queues the ability and plays the Attack4 release. DealDamage heals the caster and then gives a
 * fraction of that heal to nearby allies. Knockout, the caster's death, combat end and
 * InterruptCasting all go through RemoveListeners, which clears IsCurrentlyChanneling, so
 * FinishChanneling then takes its no-effect branch. Out of combat, the skill heals a chosen unit
 * directly.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AbilityHealingTrance : PlayerSkill
{
  public AbilityHealingTrance(BaseClass c) : base(c) {
    CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
    IdName = "HealingTrance";
    CanTargetSelf = true;
    ForUseOnAlly = true;
    CanWeCrit = false;
    IsDodgeOrBlockable = false;
    mResourceSkillAnimation = "Channel0";
    mRange = 1;
    AnimationIsBool = true;
    mToolTipInfo.aoeDetails = "1";
    mToolTipInfo.castTimeInfo = "Instant";
    SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
    CanUseOutOfCombat = true;
  }

  /// <summary>
  /// This text uses GetToolTipHealAmount, so it shows the rounded base heal with no upgrade
  /// multipliers applied.
  /// </summary>
  public override string OutOfCombatDescription {
    get {
      string healAmount = GetToolTipHealAmount();
      return "Heal a target for "+healAmount+"HP";
    }
  }

  /// <summary>
  /// Upgrade (0,1) shortens the channel from 5 to 4. DoSkill passes this value to StartChanneling
  /// when the cast begins.
  /// </summary>
  public override int LengthOfChannel {
      get {
          if (CheckForUpgrade(0, 1)) {
              return 4;
          }
          return 5;
      }
  }

  public override void PostInit() {
      base.PostInit();

      UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
      UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
      UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
      UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
      UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
      UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
      UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
      UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
      UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
      UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
      UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
      UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
  }

  public override string GetToolTipHealAmount() {
    return Utility.RoundToInt(GetHealAmount(mLastUser, mBaseHealValue)).ToString();
  }
  /// <summary>
  /// When mDamageStrength is positive, the damage column shows the heal number; otherwise it shows
  /// "N/A".
  /// </summary>
  public override string GetTooltipDamage() {
    if (mDamageStrength > 0) {
      return GetToolTipHealAmount();
    } else { return "N/A";}
  }

  /// <summary>
  /// Heals bc with the base heal, multiplied by 1.15 under (0,0). The int cast truncates, so 87.9
  /// becomes 87.
  /// </summary>
  public override void OutOfCombatUse(BaseClass bc) {
    base.OutOfCombatUse(bc);
    float healAmount = GetHealAmount(mLastUser, mBaseHealValue);
    if (CheckForUpgrade(0, 0)) {
      healAmount *= 1.15f;
    }
    mLastUser.CastHeal(bc, (int)healAmount);
  }

  /// <summary>
  /// The refund check must run before base.InterruptCasting and RemoveListeners, because
  /// RemoveListeners clears IsCurrentlyChanneling. Without (2,1) no use is returned.
  /// </summary>
  public override void InterruptCasting() {
    if (IsCurrentlyChanneling && CheckForUpgrade(2, 1)) {
      UpgradeData.GiveNumUses(1);
    }
    base.InterruptCasting();
    RemoveListeners();
    AnimationIsBool = true;
    mResourceSkillAnimation = "Channel0";
  }

  /// <summary>
  /// The multipliers stack on the base heal: a crit under (2,2) gives ×1.5, (0,0) gives ×1.15 and
  /// (2,3) gives ×1.15. For example, a base of 100 with all three becomes 100×1.5×1.15×1.15 =
  /// 198.375.
  /// </summary>
  protected override void DealDamage(float attackStrength) {
    float healAmount = GetHealAmount(mLastUser, mBaseHealValue);

    // Random.Range(0,100) returns an int from 0 to 99, so a crit chance of 25 succeeds on 25 of
    // the 100 values.
    if (CheckForUpgrade(2,2) && UnityEngine.Random.Range(0,100) < mLastUser.ChanceToCrit()) {
      healAmount *= 1.5f;
      mLastUser.AddStatusText("", StatusEffectType.CRIT, ResistType.NONE, "");
						FModSounds.Instance.PlayOneShot(FModEvents.CritActivation);
    }
    if (CheckForUpgrade(3,0)) {
      mLastUser.AddBuff(new BuffConditionalImmunity(mLastUser, 2));
    }
    if (CheckForUpgrade(0, 0)) {
      healAmount *= 1.15f;
    }

    if (CheckForUpgrade(2,3)) {
      healAmount *= 1.15f;
    }

    float bonusHealAmount = 0;
    // With (1,3), if mLastTarget is knocked down the bonus equals the heal, so the caster's heal
    // is doubled.
    if (CheckForUpgrade(1, 3) && mLastTarget.CharacterClass.IsKnockedDown) {
      bonusHealAmount = healAmount;
    }

    mLastUser.CastHeal(mLastUser, Utility.RoundToInt(healAmount + bonusHealAmount));
    CombatEngineTIO.Instance.GenerateSpirit(mLastTarget.CharacterClass, SpiritChangeAction.HEAL_RECEIVED);
    if (CheckForUpgrade(3,1)) {
      mLastTarget.CharacterClass.AddDebuff(new DebuffWeaken(mLastUser, null, 1));
    }
    // Allies get a fraction of the caster's heal, measured before the knocked-down bonus: half
    // with (2,0), a quarter otherwise. For example, 198.375 becomes 99.19 or 49.59 per ally.
    if (CheckForUpgrade(2,0)) {
      healAmount *= 0.5f;
    } else {
      healAmount *= 0.25f;
    }
    List<Cell> cellsToHeal = new List<Cell>();

    // With (3,1), the list is every ally within 2 cells of the targeted cell; otherwise it is the
    // caster's valid neighbour cells, which are filtered for allies in the loop below.
    if (CheckForUpgrade(3,1)) {
      List<Cell> rangeOf2Cells = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(mLastCellTargetted, 2);
      foreach (Cell c in rangeOf2Cells) {
        if (c.Unit != null && c.Unit.CharacterClass.IsGoodGuy) {
          cellsToHeal.Add(c);
        }
      }
    } else {
      cellsToHeal = mLastUser.StageObject.Cell.GetValidCellNeighbours();
    }

    foreach (Cell c in cellsToHeal) {
      Unit u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(c);
      if (u != null && u.CharacterClass.IsGoodGuy) {
        bonusHealAmount = 0;
        // Bleed-out pips, spirit generation and immunity are applied whether or not the ally is
        // alive. Only the heal requires IsAlive.
        if (CheckForUpgrade(1,1)) {
          u.CharacterClass.CurrentBleedOutPips += 2;
        }
        if (CheckForUpgrade(1,3) && u.CharacterClass.IsKnockedDown) {
          bonusHealAmount = healAmount;
        }
        if (u.CharacterClass.IsAlive) {
          mLastUser.CastHeal(u.CharacterClass, Utility.RoundToInt(healAmount+bonusHealAmount));
        }
        CombatEngineTIO.Instance.GenerateSpirit(u.CharacterClass, SpiritChangeAction.HEAL_RECEIVED);
        if (CheckForUpgrade(3,0)) {
          u.CharacterClass.AddBuff(new BuffConditionalImmunity(u.CharacterClass, 2));
        }
      }
    }

    // Restores the looping Channel0 setup that FinishChanneling switched to Attack4, so the next
    // cast channels again.
    AnimationIsBool = true;
    mResourceSkillAnimation = "Channel0";
  }

  public override void OnPlayAudio() {
    FModSounds.Instance.PlayOneShot(FModEvents.GrapplerHealingTranceStart);
  }

  /// <summary>
  /// The caster's own cell is the only selectable cell, whatever unit is passed in.
  /// </summary>
  public override List<Cell> GetTargettableCells(Unit unit) {
    List<Cell> vR = new List<Cell>();
    vR.Add(mLastUser.StageObject.Cell);
    return vR;
  }

  #region Channeling

  /// <summary>
  /// Each += here has a matching -= in RemoveListeners. RemoveListeners has to run before the next
  /// cast, otherwise the handlers would be subscribed twice and fire twice.
  /// </summary>
  public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength) {
    SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    base.DoSkill(user, cell, costsSpirit, attackStrength);
    IsCurrentlyChanneling = true;
    CombatEngineTIO.Instance.StartChanneling(user, LengthOfChannel);
    EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent;
    EventManager.Instance.OnCharacterKnockedOutEvent += OnKnockedDown;
    EventManager.Instance.OnCharacterDiedEvent += DispellChannel;
    EventManager.Instance.OnCombatEnd += EndOfCombat;
  }

  /// <summary>
  /// If the channel is still live, listening stops, the ability is queued and the non-looping
  /// Attack4 plays. If it was already dispelled or interrupted, only the listeners are removed and
  /// the channel pose is ended. The method returns true in both cases.
  /// </summary>
  protected override bool FinishChanneling() {
    base.FinishChanneling();

    if (IsCurrentlyChanneling) {
      RemoveListeners();
      FModSounds.Instance.PlayOneShot(FModEvents.GrapplerHealingTranceEnd);
      CombatEngineTIO.Instance.SetQueuedAbility(this);
      mResourceSkillAnimation = "Attack4";
      AnimationIsBool = false;
      Caster.SetAnimBool("Channel0", false, true);

      DoAnimation();
    } else {
      RemoveListeners();
      Caster.SetAnimBool("Channel0", false, true);
    }
    return true;
  }

  /// <summary>
  /// The end of combat ends the caster's channel in the same way a dispel does.
  /// </summary>
  private void EndOfCombat(EndOfCombatReason reason) {
    DispellChannel(mLastUser, null);
  }

  private void OnKnockedDown(BaseClass c) {
    DispellChannel(c, null);
  }

  /// <summary>
  /// Also subscribed to character death. Events for anyone other than the caster are ignored by
  /// comparing UNIQUE_ID.
  /// </summary>
  public void DispellChannel(BaseClass c, Cell cell) {
    if (c.UNIQUE_ID == mLastUser.UNIQUE_ID) {
      RemoveListeners();
    }
  }

  private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount) {
  }

  /// <summary>
  /// The preview always includes the caster's cell; with (3,1) it adds every ally within 2 cells of
  /// that cell.
  /// </summary>
  protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false) {
    List<Cell> tempList = new List<Cell>();
    tempList.Add(castingCell);
    if (CheckForUpgrade(3, 1)) {
      List<Cell> cellsInRange = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(castingCell, 2);
      foreach (Cell c in cellsInRange) {
        if (c.Unit != null && c.Unit.CharacterClass.IsGoodGuy) {
          tempList.Add(c);
        }
      }
      return tempList;
    }
    return tempList;
  }
  #endregion

  /// <summary>
  /// Every path that ends the channel calls this. It also resets the animation fields, so any later
  /// cast starts from Channel0.
  /// </summary>
  private void RemoveListeners() {
    AnimationIsBool = true;
    mResourceSkillAnimation = "Channel0";
    mLastUser.SetAnimBool("Channel0", false, true);
    IsCurrentlyChanneling = false;
    EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
    EventManager.Instance.OnCharacterKnockedOutEvent -= OnKnockedDown;
    EventManager.Instance.OnCharacterDiedEvent -= DispellChannel;
    EventManager.Instance.OnCombatEnd -= EndOfCombat;
  }
}
