/*
 * A reaction shot for a Huntress caster. Casting arms event listeners and ends the caster's turn
 * after one second. While armed, an enemy that enters a cell within range starts a coroutine; it
 * waits until the target is close enough or 2.25 s have passed, then plays the arrow shot.
 * MiscCallback applies the hit's damage and slow. There is one shot per turn start and a cap of 2
 * or 3 targets per cast. Listeners are removed on the caster's next turn, knockout, death, combat
 * end, interrupt, or when the cap is reached.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class AbilityOverwatch : PlayerSkill
{
  /// <summary>
  /// Blocks further shots until some character's turn starts; every OnStartCombatTurnEvent resets
  /// it.
  /// </summary>
  bool usedThisTurn = false;
  int numTargetsFound = 0;

  /// <summary>
  /// Range is 3, 4 with (1,1), or 5 with (2,1), which takes priority. A TrueSight buff adds 1, and
  /// another 1 if its BonusRange is set; for example, (1,1) plus TrueSight with BonusRange shows
  /// "6". Any exception is logged and the value computed so far is returned.
  /// </summary>
  public override string RangeDisplay { get {
    int val = 3;
    if (CheckForUpgrade(2, 1)) {
      val = 5;
    } else if (CheckForUpgrade(1, 1)) {
      val = 4;
    }
    try {
      if (mLastUser != null && mLastUser.CurrentBuffs != null) {
        if (mLastUser.CurrentBuffs.Find(d=>d.UniqueNameId =="TrueSight") != null) {
          val++;
          if ((mLastUser.CurrentBuffs.Find(d=>d != null && d.UniqueNameId =="TrueSight") as BuffTrueSight).BonusRange) {
            val++;
          }
        }
      }
    } catch (Exception e) {
      Debug.LogError("RangeDisplay Overwatch "+e.Message);
    }
    return val+"";
  }}

  public override void PostInit() {
    base.PostInit();
    UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
    UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);
    UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
    UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
    UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
  }

  public AbilityOverwatch(BaseClass c) : base(c) {
    CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
    IdName = "Overwatch";
    CanTargetSelf = true;
    ForUseOnAlly = true;
    CanWeCrit = false;
    CanTargetEmptyCell = true;
    AnimationIsBool = true;
    IsDodgeOrBlockable = false;
    mResourceSkillAnimation = "Channel0";
    mToolTipInfo.aoeDetails = "1";
    mToolTipInfo.castTimeInfo = "Instant";
    SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
  }

  public override void OnPlayAudio() {
    FModSounds.Instance.PlayOneShot(FModEvents.BowPull);
  }

  /// <summary>
  /// The (2,2) crit buff is added at cast time with a duration argument of 1. The counters are
  /// reset before the listeners are attached, and the damaged-and-survived hook is attached only
  /// under (3,1).
  /// </summary>
  public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength) {
    base.DoSkill(user, cell, costsSpirit, attackStrength);
    // Do the animation
    SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    SystemsManager.Instance.StartChildCoroutine(_delayStart());

    if (CheckForUpgrade(2, 2)) {
      user.AddBuff(new BuffGenericStatMod(user, null, 1, 10f, "Deadeye", "+10 Critical Hit Chance", CharacterEnums.CharacterSubStats.CRIT_CHANCE, false));
    }

    numTargetsFound = 0;
    usedThisTurn = false;

    // Listeners
    EventManager.Instance.OnEnterCombatCellEvent += Instance_OnEnterCombatCellEvent;
    EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
    if (CheckForUpgrade(3, 1)) {
      EventManager.Instance.OnTakeDamageAndSurvived += Instance_OnTakeDamageAndSurvived;
    }
    EventManager.Instance.OnCombatEnd += CombatOver;
    EventManager.Instance.OnCharacterKnockedOutEvent += KnockedOut;
  }

  /// <summary>
  /// With (3,1), an enemy that survives damage from someone other than the caster is handled as if
  /// it had entered its cell, so the same range and limit checks apply.
  /// </summary>
  private void Instance_OnTakeDamageAndSurvived(BaseClass character, BaseClass attacker) {
    if (attacker != mLastUser && !character.IsGoodGuy) {
      Instance_OnEnterCombatCellEvent(character.StageObject.Cell, character);
    }
  }

  /// <summary>
  /// Waits one second so the cast animation can begin, then passes the turn on.
  /// </summary>
  private IEnumerator _delayStart() {
    yield return new WaitForSeconds(1f);
    CombatEngineTIO.Instance.GoToNextTurn(mLastUser, 0);
  }

  /// <summary>
  /// If the target neither blocks nor dodges, damage is rolled and replaced by crit damage on a
  /// crit. With (1,0) the target is also slowed, with a value of 2, or 3 with (2,0).
  /// </summary>
  public override void MiscCallback() {
    base.MiscCallback();
    if (mLastTarget != null && !CheckForBlockOrDodge(mLastTarget.CharacterClass)) {
      var dam = GetDamageAmount(mLastUser, mDamageStrength);
      bool isCrit = false;
      if (_CheckForCrit(mLastUser, mLastTarget.CharacterClass, 0)) {
        isCrit = true;
        dam = GetCritDamageAmount(dam);
      }
      mLastTarget.CharacterClass.TakeDamage(this, null, mDamageType, dam*1f, mLastUser, isCrit, false, true, false, false, true, false);
      if (CheckForUpgrade(1, 0)) {
        mLastTarget.CharacterClass.ApplySlow((CheckForUpgrade(2, 0)) ? 3 : 2);
      }
    }
  }

  public override void InterruptCasting() {
    base.InterruptCasting();

    RemoveCallbacks();
  }

  private void CombatOver(EndOfCombatReason reason) {
    RemoveCallbacks();
  }
  public override void OnCasterDeath() {
    base.OnCasterDeath();
    RemoveCallbacks();
  }
  private void KnockedOut(BaseClass character) {
    if (character == mLastUser) {
      RemoveCallbacks();
    }
  }
  /// <summary>
  /// A turn start by any character allows one more shot; the caster's own turn start disarms
  /// Overwatch entirely.
  /// </summary>
  private void Instance_OnStartCombatTurnEvent(BaseClass user) {
    usedThisTurn = false;
    if (user == mLastUser) {
      RemoveCallbacks();
    }
  }

  /// <summary>
  /// Removes all five handlers, including the (3,1) hook even if it was never added, and ends the
  /// channel pose.
  /// </summary>
  private void RemoveCallbacks(){
    usedThisTurn = false;
    numTargetsFound = 0;

    EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
    EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
    EventManager.Instance.OnCombatEnd -= CombatOver;
    EventManager.Instance.OnCharacterKnockedOutEvent -= KnockedOut;
    EventManager.Instance.OnTakeDamageAndSurvived -= Instance_OnTakeDamageAndSurvived;
    mLastUser.SetAnimBool("Channel0", false, true);
  }

  /// <summary>
  /// Proceeds only below the target cap (2, or 3 with (2,3)) and if no shot has fired since the
  /// last turn start. The range is recomputed the same way as RangeDisplay, but without the
  /// try/catch. Only enemy characters within that cell distance trigger a shot.
  /// </summary>
  private void Instance_OnEnterCombatCellEvent(Cell cell, BaseClass obj) {
    if (numTargetsFound < (CheckForUpgrade(2, 3) ? 3 : 2) && !usedThisTurn) {
      int val = 3;
      if (CheckForUpgrade(2, 1)) {
        val = 5;
      } else if (CheckForUpgrade(1, 1)) {
        val = 4;
      }
      if (mLastUser.CurrentBuffs.Find(d=>d.UniqueNameId =="TrueSight") != null) {
        val++;
        if ((mLastUser.CurrentBuffs.Find(d=>d != null && d.UniqueNameId =="TrueSight") as BuffTrueSight).BonusRange) {
          val++;
        }
      }

      if (!obj.IsGoodGuy && obj.StageObject.Cell.GetDistance(mLastUser.StageObject.Cell) <= val) {
        usedThisTurn = true;
        numTargetsFound++;
        mLastTarget = obj.StageObject.CharacterUnit;
        SystemsManager.Instance.StartChildCoroutine(doAttackChecks(val));
      }
    }
  }

  /// <summary>
  /// Polls once per frame until the distance between caster and target is at most range ×
  /// WIDTH_OF_CELL + 0.65, or until 2.25 s have passed. Any exception also ends the wait, and the
  /// checks below still run.
  /// </summary>
  private IEnumerator doAttackChecks(int range) {
    // Find out when we should fire
    float t = 0;
    while (true) {
      try {
        t += Time.deltaTime;
        if (Vector2.Distance(mLastUser.StageObject.transform.position, mLastTarget.transform.position) <= (float)CellGrid.WIDTH_OF_CELL * (float)range + 0.65f || t > 2.25f) {
          break;
        }
      } catch (Exception) {
        break;
      }
      yield return null;
    }

    // The cap is checked after the wait, so the last allowed shot still fires after the listeners
    // are removed.
    if (numTargetsFound >= (CheckForUpgrade(2, 3) ? 3 : 2)) {
      RemoveCallbacks();
    }

    if (mLastUser.IsAlive && mLastUser.StageObject != null && mLastTarget != null && mLastTarget.CharacterClass.IsAlive) {
      FModSounds.Instance.PlayOneShot(FModEvents.ArrowShot);
      (mLastUser as Huntress).TriggerShootArrowAtTargetAnim(mLastUser.StageObject.GetCenterOfCharacter().position, mLastTarget.CharacterClass.StageObject.GetCenterOfCharacterWorldPos(), this, .5f);
      mLastUser.SetTriggerAnim("Attack2", true);

      // With (3,0), the target's turn is ended and its unit is snapped to the nearest grid cell.
      // The old cell is cleared before the new one is occupied. Checking EndCurrentTurnAsap first
      // keeps this from repeating while the flag is already set.
      if (CheckForUpgrade(3, 0) && !mLastTarget.CharacterClass.EndCurrentTurnAsap) {
        mLastTarget.CharacterClass.EndCurrentTurnAsap = true;
        Cell c = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(mLastTarget.transform.position, true);
        mLastTarget.Cell.SetOccupiedObject(null);
        c.SetOccupiedObject(mLastTarget);
        mLastTarget.Cell = c;
        mLastTarget.transform.position = c.transform.position;
      }
    }
  }
}
