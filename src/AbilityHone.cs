/*
 * A self-buff that places a BuffHone, with a value of 2 raised by upgrades, and, with upgrade
 * (3,0), a one-round guard. DoSkill removes the BuffHone stored from the previous cast before the
 * base cast runs, and DealDamage then creates and stores the new one. Recasting therefore replaces
 * the buff instead of stacking a second one.
 */
using UnityEngine;

public class AbilityHone : PlayerSkill
{
  public bool CanRestoreUseInCombat = true;
  /// <summary>
  /// Holds the buff from the most recent cast, so the next DoSkill can remove it.
  /// </summary>
  private BuffHone mBuffHone;

  public override bool HasAttackPower { get { return false;}}

  public AbilityHone(BaseClass c) : base(c) {
    CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
    IdName = "Hone";
    CanTargetSelf = true;
    ForUseOnAlly = true;
    CanWeCrit = false;
    CanTargetEmptyCell = true;
    IsDodgeOrBlockable = false;
    mResourceSkillAnimation = "Attack1";
    mToolTipInfo.aoeDetails = "1";
    mToolTipInfo.castTimeInfo = "Instant";
    SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
  }

  public override void StartOfCombat() {
    CanRestoreUseInCombat = true;
    base.StartOfCombat();
  }

  public override void PostInit() {
    base.PostInit();
    UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
    UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
    UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
  }

  protected override void DealDamage(float attackStrength) {
    // The value starts at 2 and gains 1 each for (1,0) and (2,1), giving 2, 3 or 4. The buff also
    // receives this ability as a reference.
    int guardValue = 2;
    if (CheckForUpgrade(1, 0)) {
      guardValue++;
    }
    if (CheckForUpgrade(2, 1)) {
      guardValue += 1;
    }
    mBuffHone = new BuffHone(mLastUser, null, guardValue, this);
    mLastUser.AddBuff(mBuffHone);

    if (CheckForUpgrade(3, 0)) {
      mLastUser.AddBuff(new BuffGuard(mLastUser, null, 1, "Increase Defense and Evasion by 25 for 1 Round."));
    }
  }

  public override void OnPlayAudio() {
    FModSounds.Instance.PlayOneShot(FModEvents.HuntressHone);
  }

  /// <summary>
  /// The old buff is removed before base.DoSkill, so the user carries at most one BuffHone from
  /// this ability at a time.
  /// </summary>
  public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength) {
    SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    if (mBuffHone != null) {
      user.RemoveBuff(mBuffHone);
      mBuffHone = null;
    }
    base.DoSkill(user, cell, costsSpirit, attackStrength);
  }
}
