/*
 * Skill with range 1 and no attack power. DoSkill runs the base skill, schedules DoAnimation for
 * 0.1 s later, and records IdName in the dungeon and encounter lists of the user's
 * UseLegendaryItems skill when that skill exists. DoAnimation spawns an effect on the target's
 * cell and starts a coroutine. After 0.5 s, the coroutine applies death with a value of 999 to
 * every valid neighbouring cell, deals 100 dark damage to the user, and calls CheckIfDone one
 * second later.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AbilityDarkFragment : PlayerSkill
{
    bool hasCharacterMoved = false;

    public override bool HasAttackPower => false;

    public AbilityDarkFragment(BaseClass c) : base(c)
    {
        IdName = "AbilityDarkFragment";
        CanWeCrit = false;
        RequiresLineOfSight = LineOfSightType.LOS_NOT_REQUIRED;
        mResourceSkillAnimation = "Idle";
        CanTargetSelf = true;
        ForUseOnAlly = true;
        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";
        // With range 1 and CanTargetSelf, the user's own cell or an adjacent one can be picked
        // before range upgrades.
        mRange = 1;
        CanBeRedirected = false;
        CurrentSkillTypeClassification = SkillTypeClassification.BUFF_SELF;

        SkillBarInfoType = InfoBarDetailEnum.SelectTarget;
    }

    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);

        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 2);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 99);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }

    public override void DoAnimation()
    {
        base.DoAnimation();

        // mLastTarget must be set by the time the delayed call runs; DoSkill's base call comes
        // before the delay is scheduled.
        UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Valkyrie/ChampionsOrder/ChampionsOrder.prefab"), mLastTarget.Cell.transform.position, Quaternion.identity);
        SystemsManager.Instance.StartCoroutine(DelayEndofTurn());
    }

    IEnumerator DelayEndofTurn()
    {
        yield return new WaitForSeconds(0.5f);

        // The neighbours come from the user's cell, not the target's.
        List<Cell> cells = mLastUser.StageObject.Cell.GetValidCellNeighbours();
        foreach(Cell c in cells)
        {
            c.ApplyDeathToCell(999, mLastUser);
        }

        // The damage has no skill source and takes ResistType.DARK.
        mLastUser.TakeDamage(null, null, ResistType.DARK, 100);
        // CheckIfDone waits one second after the damage so the effects can resolve first.
        yield return new WaitForSeconds(1f);
        CheckIfDone();
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);

        // The lookup is by id; without that skill, no use is recorded.
        BaseSkill s = user.GetSkillById("UseLegendaryItems");

        if (s != null)
        {
            (s as UseLegendaryItemSkill).LegendaryItemsUsedThisDungeon.Add(IdName);
            (s as UseLegendaryItemSkill).LegendaryItemsUsedThisEncounter.Add(IdName);
        }
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.Count);
    }
}
