/*
 * Buffs one ally with a Champion's Order. PrepareDamage plays the order effect on both the
 * target's and the user's cells and builds the buff's rounds, damage factor and redirect count
 * from the unlocked upgrades. It applies any extra upgrade effects to the target, adds
 * BuffChampionsOrder holding a reference to this skill, and refunds spirit to both target and
 * user. It then starts DelayEndOfTurn, which waits, optionally puts the caster on Guard, and only
 * then calls CheckIfDone. DoSkill runs the base flow and schedules DoAnimation by name after 0.1
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityChampionsOrder : PlayerSkill
{
    public override bool HasAttackPower => false;

    public AbilityChampionsOrder(BaseClass c) : base(c)
    {
        IdName = "ChampionsOrder";
        mResourceSkillAnimation = "Attack4";
        ForUseOnAlly = true;
        CanWeCrit = false;

        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";

        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
    }

    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM,1);
    }

    public override void PrepareDamage()
    {
        GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Valkyrie/ChampionsOrder/ChampionsOrder.prefab"), mLastTarget.Cell.transform.position, Quaternion.identity);
        GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Valkyrie/ChampionsOrder/ChampionsOrder.prefab"), mLastUser.StageObject.CharacterUnit.Cell.transform.position, Quaternion.identity);
        // The defaults are 2 rounds, 5 spirit, a 1.5 damage factor and 1 redirect. Upgrades (0,0),
        // (1,1) and (2,2) raise these to 10 spirit, 3 rounds and 2 redirects.
        int rounds = 2;
        int spiritRefund = 5;
        if (CheckForUpgrade(0, 0)) spiritRefund += 5;
        float damage = 1.5f;
        int redirect = 1;

        if (CheckForUpgrade(1, 1)) rounds += 1;
        if (CheckForUpgrade(2, 2)) redirect += 1;

        // Upgrade (2,3) clears conditions with a last argument of 1, then grants a one-round
        // BuffDefense and a one-round BuffIgnoreAOO.
        if (CheckForUpgrade(2, 3))
        {
            mLastTarget.CharacterClass.ClearConditions(false, false, false, 1);
            mLastTarget.CharacterClass.AddBuff(new BuffDefense(mLastTarget.CharacterClass, null, 1, 0, 100));
            mLastTarget.CharacterClass.AddBuff(new BuffIgnoreAOO(mLastTarget.CharacterClass, 1));
        }
        // Upgrade (3,0) clears conditions with a last argument of 3 and adds conditional immunity
        // for 3 rounds. If (2,3) is also unlocked, both clears run in this order.
        if (CheckForUpgrade(3,0))
        {
            mLastTarget.CharacterClass.ClearConditions(false, true, false, 3);
            mLastTarget.CharacterClass.AddBuff(new BuffConditionalImmunity(mLastTarget.CharacterClass, 3));
        }
        if (CheckForUpgrade(3, 1))
        {
            // Upgrade (3,1) adds a crit chance modifier to the target alone, not to the user.
            mLastTarget.CharacterClass.AddSubStatMod(CharacterEnums.CharacterSubStats.CRIT_CHANCE, new StatMod(1,100, 0, mLastTarget.CharacterClass));
        }

        mLastTarget.CharacterClass.AddBuff(new BuffChampionsOrder(mLastTarget.CharacterClass, rounds, damage, redirect, this));
        // The same refund goes to both target and user, e.g. 10 each with upgrade (0,0).
        mLastTarget.CharacterClass.ModifySpirit(spiritRefund, true);
        mLastUser.ModifySpirit(spiritRefund, true);
        // The turn is not finished here; CheckIfDone runs from the coroutine after its delays.
        SystemsManager.Instance.StartChildCoroutine(DelayEndOfTurn());
    }

    /// <summary>
    /// Ends the turn 1.5 seconds later, or 1.9 seconds with upgrade (2,0), whose Guard buff on the
    /// caster gets its sound and an extra 0.4 seconds first.
    /// </summary>
    private IEnumerator DelayEndOfTurn()
    {
        yield return new WaitForSeconds(1.5f);
        if (CheckForUpgrade(2, 0))
        {
            FModSounds.Instance.PlayOneShot(FModEvents.GuardAbility);
            Caster.AddBuff(new BuffGuard(Caster, null, 1, "Defense and Evasion increased by 25%. Cannot be Critically hit when Guarding."));
            yield return new WaitForSeconds(.4f);
        }
        CheckIfDone();
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    public override void OnPlayAudio()
    {
        // The cue is positioned at the user's stage object.
        FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieChampionsOrder, mLastUser.StageObject.transform.position);
    }
}
