/*
 * A movement skill that moves the user to an empty cell in range 10, which upgrades increase.
 * DoSkill runs the base skill, records IdName in the lists of the user's UseLegendaryItems skill
 * when that skill exists, and calls DoAnimation after 0.1 s. DoAnimation spawns the shout art at
 * the user and starts DelayEndofTurn. After 0.5 s, DelayEndofTurn moves the user gradually to the
 * chosen cell; one second later, it reselects the user and sets the combat state back to
 * CHOOSE_ACTION.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AbilityLumellasWings : PlayerSkill
{
    bool hasCharacterMoved = false;

    public override bool HasAttackPower => false;

    public AbilityLumellasWings(BaseClass c) : base(c)
    {
        IdName = "AbilityLumellasWings";
        CanWeCrit = false;
        RequiresLineOfSight = LineOfSightType.LOS_NOT_REQUIRED;
        mResourceSkillAnimation = "Idle";
        // Only empty cells can be targetted, and never the user's own cell.
        CanOnlyTargetEmptyCell = true;
        CanTargetEmptyCell = true;
        CanTargetSelf = false;
        ForUseOnAlly = true;
        IsMovementTypeAbility = true;
        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";
        mRange = 10;
        CanBeRedirected = false;
        CurrentSkillTypeClassification = SkillTypeClassification.MOVE;

        SkillBarInfoType = InfoBarDetailEnum.SelectLocation;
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

        // Upgrade (3,0) adds 99 range.
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 99);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }

    public override void DoAnimation()
    {
        base.DoAnimation();

        UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Valkyrie/GuardianAngelWings/GuardianAngelShout.prefab"), mLastUser.StageObject.transform.position + new Vector3(0,0, 0), Quaternion.identity);
        SystemsManager.Instance.StartCoroutine(DelayEndofTurn());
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

    IEnumerator DelayEndofTurn()
    {
        yield return new WaitForSeconds(0.5f);
        // The destination is the cell stored by DoSkill.
        mLastUser.StageObject.MoveToNewLocationGradually(mLastCellTargetted);
        yield return new WaitForSeconds(1f);
        // Once the move has had a second to play, the user is reselected and the state returns to
        // CHOOSE_ACTION so another action can be chosen; CheckIfDone is not called here.
        CombatEngineTIO.Instance.SkillBarUiObject.SetCurrentlySelectedCharacter(mLastUser);
        CombatEngineTIO.Instance.SetCombatState(CombatState.CHOOSE_ACTION);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.Count);
    }
}
