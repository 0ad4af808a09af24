/*
 * Makes the user a taunting protector. When the skill resolves, PrepareDamage applies the unlocked
 * upgrade effects around the user, spawns a shield visual at the user's head and adds a BuffAegis
 * to the user. It then taunts each opponent next to the user, or frightens them with upgrade
 * (3,1). PostInit tags each upgrade slot with its effect kind. DoSkill runs the base flow and asks
 * SystemsManager to call DoAnimation by name after 0.1 seconds, and OnPlayAudio plays the Aegis
 * sound.
 */
using System;
using UnityEngine;


public class AbilityAegis : PlayerSkill
{
    private int CurRoundTaunting;
    public override bool HasAttackPower => false;
    public AbilityAegis(BaseClass c) : base(c)
    {
        IdName = "Aegis";
        CanWeCrit = false;
        mResourceSkillAnimation = "Attack3";
        ForUseOnAlly = true;
        CanTargetSelf = true;

        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";
        mToolTipInfo.hexPreviewAnim = "AllAdjacent";
        CanBeRedirected = false;

        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DMG;
        SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
    }
    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }
    public override void PrepareDamage()
    {
        // Upgrade (1,1) clears the user's own conditions first, ahead of every buff this method
        // adds.
        if (UpgradeData.GetUpgrade(1, 1).IsUnlocked)
        {
            mLastUser.ClearConditions(false, true, true, 0);
        }
        // Grants 10 spirit to every unit in a neighbouring cell, with no side check unlike the
        // overshield loop below, and 10 more to the user.
        if (CheckForUpgrade(2, 0))
        {
            foreach (Cell c in mLastUser.StageObject.Cell.GetValidCellNeighboursWithUnits())
            {
                c.Unit.CharacterClass.ModifySpirit(10, true);
            }
            mLastUser.ModifySpirit(10, true);
        }
        // Only allied neighbours get an overshield here; the user gets none, and upgrade (2,1)
        // only refreshes one the user already carries.
        if (CheckForUpgrade(3, 0))
        {
            foreach (Cell c in mLastUser.StageObject.Cell.GetValidCellNeighboursWithUnits())
            {
                if (c.Unit.CharacterClass.IsGoodGuy)
                {
                    c.Unit.CharacterClass.ApplyOvershield(3, 100, mLastUser, false);
                }
            }
        }
        if (CheckForUpgrade(2, 1))
        {
            // Takes the first overshield buff on the user; nothing happens when there is none.
            BuffBase shield = mLastUser.CurrentBuffs.Find(d => d != null && d.Type == ResistType.OVERSHIELD);
            if (shield != null) (shield as BuffOvershield).RefreshShield();
        }
        ShowShield(mLastUser.StageObject.GetHeadOfCharacter());
        // Duration is 2 plus any upgrade duration bonus, e.g. 3 if GetAdditionalDuration returns
        // 1. The value passed is 25 with upgrade (0,0) and 20 otherwise, and the three flags come
        // from upgrades (1,3), (2,2) and (2,3).
        mLastUser.AddBuff(new BuffAegis(mLastUser, 2 + UpgradeData.GetAdditionalDuration(), UpgradeData.GetUpgrade(0, 0).IsUnlocked ? 25 : 20, CheckForUpgrade(1, 3), CheckForUpgrade(2, 2), CheckForUpgrade(2, 3)));
        // Each adjacent opponent gets the same duration as the buff; upgrade (3,1) swaps the taunt
        // for fear rather than adding both.
        foreach (Unit x in mLastUser.StageObject.Cell.GetNeighbourOpponents(false, mLastUser.StageObject.Cell))
        {
            if (CheckForUpgrade(3, 1))
            {
                x.CharacterClass.AddDebuff(new DebuffFear(x.CharacterClass, mLastUser, 2 + UpgradeData.GetAdditionalDuration()));
            }
            else
            {
                x.CharacterClass.AddDebuff(new DebuffTaunt(x.CharacterClass, mLastUser, 2 + UpgradeData.GetAdditionalDuration()));
            }
        }
    }
    /// <summary>
    /// Spawns the shield prefab with no parent at the given transform's position, so it stays put
    /// if the head moves afterwards.
    /// </summary>
    private void ShowShield(Transform t)
    {
        GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Valkyrie/Aegis/AegisShield.prefab"), t.position, Quaternion.identity);
    }
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }
    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieAegis);
    }
}
