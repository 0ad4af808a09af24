/*
 * A channelled heal that can also be used outside combat. DoSkill starts the channel, heals the
 * target at once, subscribes to knockout, death, damage and combat-end events, and passes the turn
 * after 1.5 seconds. When FinishChanneling runs while the channel is still live, it switches to
 * the "Attack3" release animation and queues the skill. DealDamage then applies the upgrade
 * effects and a second heal. Interruption, knockout or death of the caster, and combat end all go
 * through RemoveListeners, which clears the channelling flag and restores the "Channel0" animation
 * state. Out of combat, OutOfCombatUse heals once directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityRenewingMelody : PlayerSkill 
{
    GameObject effect;
    public AbilityRenewingMelody(BaseClass c) : base(c)
    {
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        IdName = "RenewingMelody";
        CanTargetSelf = true;
        ForUseOnAlly = true;
        CanWeCrit = false;
        IsDodgeOrBlockable = false;
        mResourceSkillAnimation = "Channel0";
        AnimationIsBool = true;
        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";
        SkillBarInfoType = InfoBarDetailEnum.SelectAlly;        
        CanUseOutOfCombat = true;
    }

    public override string OutOfCombatDescription
    {
        get
        {
            string heal = GetToolTipHealAmount();
            return "Heal a target for " + heal + "HP";
        }
    }

    public override int LengthOfChannel
    {
        get
        {
            // Channel length in turns: 6 by default and 5 with upgrade (0,1). Upgrade (2,2) adds
            // 2, giving 8 or 7.
            int length = CheckForUpgrade(0, 1) ? 5 : 6;
            if (CheckForUpgrade(2, 2))
                length += 2;
            return length;
        }
    }

    public override void PostInit()
    {
        base.PostInit();
        // The CUSTOM effects are read back through CheckForUpgrade(row, column) in this class. For
        // example, (1,2) scales heals by 1.15, (1,3) lets heals crit, and (2,2) lengthens the
        // channel and scales heals by 1.2.
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);   
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);   
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);   
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);   
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);   
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);   
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);  
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);   
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);   
    }

    public override string GetToolTipHealAmount()
    {
       // The tooltip shows the base heal only, without the upgrade multipliers applied in _doHeal.
       return Utility.RoundToInt(GetHealAmount(mLastUser, mBaseHealValue)).ToString();
    }

    public override string GetTooltipDamage()
    {
        if (mBaseHealValue > 0)
            return GetToolTipHealAmount();
        else return "N/A";
    }

    public override void OutOfCombatUse(BaseClass bc)
    {
        base.OutOfCombatUse(bc);
        // Outside combat only the (1,2) multiplier applies, and the (int) cast truncates toward
        // zero, unlike the rounding used in _doHeal.
        float healAmount = GetHealAmount(mLastUser, mBaseHealValue);
        if (CheckForUpgrade(1, 2))
            healAmount *= 1.15f;
        mLastUser.CastHeal(bc, (int)healAmount);
    }

    public override void InterruptCasting()
    {
        // With upgrade (2,1), interrupting a live channel refunds one use. The check must come
        // before RemoveListeners below clears IsCurrentlyChanneling.
        if (IsCurrentlyChanneling)
        {
            if (CheckForUpgrade(2, 1))
            UpgradeData.GiveNumUses(1);

        }
        base.InterruptCasting();
        RemoveListeners();        
        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";
    }

    private void _doHeal()
    {
        // A target that died during the channel gets no heal and generates no spirit.
        if (!mLastTarget.CharacterClass.IsAlive)
            return;
        float healAmount = GetHealAmount(mLastUser, mBaseHealValue);
        // Random.Range(0, 100) returns an int from 0 to 99, so a crit chance of 25 succeeds on 25
        // of 100 values. The multipliers then chain: 100 becomes 150 on a crit, 172.5 with (1,2)
        // and 207 with (2,2), and is rounded before CastHeal.
        if (CheckForUpgrade(1, 3) && UnityEngine.Random.Range(0, 100) < mLastUser.ChanceToCrit())
        {
            healAmount *= 1.5f;
            mLastTarget.CharacterClass.AddStatusText("", StatusEffectType.CRIT, ResistType.NONE, "");
            FModSounds.Instance.PlayOneShot(FModEvents.CritActivation);
        }

        if (CheckForUpgrade(1, 2))
            healAmount *= 1.15f;

        if (CheckForUpgrade(2, 2))
            healAmount *= 1.2f;



        mLastUser.CastHeal(mLastTarget.CharacterClass, Utility.RoundToInt(healAmount));
        CombatEngineTIO.Instance.GenerateSpirit(mLastTarget.CharacterClass, SpiritChangeAction.HEAL_RECEIVED);
    }

    protected override void DealDamage(float attackStrength)
    {
        // Upgrade (3,1) extends every buff and every stat mod by one round, on the target and on
        // each unit returned by GetNeighbourOpponents(true) around the target.
        if (CheckForUpgrade(3, 1))
        {
            List<BaseClass> buffUsers = new List<BaseClass>();
            buffUsers.Add(mLastTarget.CharacterClass);
            foreach (Unit neighbour in mLastTarget.Cell.GetNeighbourOpponents(true))
                buffUsers.Add(neighbour.CharacterClass);
            foreach (var player in buffUsers)
            {
                for (int i = 0; i < player.CurrentBuffs.Count; i++)
                {
                    player.CurrentBuffs[i].SetRoundsToLast(player.CurrentBuffs[i].RoundsToLast + 1);
                }
                foreach (var statset in player.GetTioStatObjects())
                    foreach (var stat in statset.StatMods)
                        stat.RoundsToLast++;
            }
        }

        if (CheckForUpgrade(0, 0))
        {
            mLastTarget.CharacterClass.AddBuff(new BuffRenewingMelody(mLastTarget.CharacterClass, 1, this));
        }
        // The cleanse needs the target's spirit at 50 or more. The int overload of Random.Range
        // excludes its upper bound, so the index is always inside the debuff list.
        if (CheckForUpgrade(2, 1) && mLastTarget.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPIRIT) >= 50)
        {
            var debuffs = mLastTarget.CharacterClass.CurrentDebuffs;
            if (debuffs.Count > 0)
            mLastTarget.CharacterClass.RemoveDebuff(debuffs[UnityEngine.Random.Range(0, debuffs.Count)]);
        }

        if (CheckForUpgrade(1, 1))
            mLastTarget.CharacterClass.ModifySpirit(20);

        if (CheckForUpgrade(3, 0))
        {
            mLastTarget.CharacterClass.RefreshShields();
            // Bleed-out pips are refilled to their total along with the shield refresh.
            mLastTarget.CharacterClass.CurrentBleedOutPips  =mLastTarget.CharacterClass.TotalBleedOutPips;
        }

        // This is the heal at the end of the channel; DoSkill already healed once when the channel
        // began. The animation fields are reset afterwards because FinishChanneling switched them
        // to the one-shot "Attack3".
        _doHeal();        
        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.BalladeerChannelStart);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {

        // The animation is started by method name after a 0.1 second delay.
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);

        mLastUser.StageObject.AbilityEffects0.SetActive(false);
        mLastUser.StageObject.AbilityEffects1.SetActive(false);
        mLastUser.StageObject.AbilityEffects2.SetActive(true);
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        if (CheckForUpgrade(2, 3))
            mLastUser.AddBuff(new BuffGenericStatMod(mLastUser, null, 1, 20, "Power Chord", "+20 Critical Chance", CharacterEnums.CharacterSubStats.CRIT_CHANCE, false));
        // FinishChanneling reads this flag to choose between the release path and a quiet end.
        IsCurrentlyChanneling = true;
        CombatEngineTIO.Instance.StartChanneling(user, LengthOfChannel);
        _doHeal();
        // Each of these subscriptions is undone in RemoveListeners, which every ending path calls.
        EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent;
        EventManager.Instance.OnCharacterKnockedOutEvent += OnKnockedDown;
        EventManager.Instance.OnCharacterDiedEvent += DispellChannel;
        EventManager.Instance.OnCombatEnd += EndOfCombat;
        SystemsManager.Instance.StartChildCoroutine(_delayStart());        
    }

    /// <summary>
    /// Waits 1.5 seconds and then passes the turn, so the channel runs on through later turns.
    /// </summary>
    private IEnumerator _delayStart()
    {
        yield return new WaitForSeconds(1.5f);
        CombatEngineTIO.Instance.GoToNextTurn(mLastUser, 0);
    }

    private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
    {
    }

    protected override bool FinishChanneling()
    {
        base.FinishChanneling();

        if (IsCurrentlyChanneling)
        {
            // RemoveListeners resets the animation fields to "Channel0", so it must run before the
            // lines below switch them to the "Attack3" release.
            RemoveListeners();            
            FModSounds.Instance.PlayOneShot(FModEvents.BalladeerRenewingMelody);
            CombatEngineTIO.Instance.SetQueuedAbility(this);
            mResourceSkillAnimation = "Attack3";
            AnimationIsBool = false;
            Caster.SetAnimBool("Channel0", false);            
            DoAnimation();
        }
        else
        {
            RemoveListeners();
            Caster.SetAnimBool("Channel0", false);            
        }


        return true;
    }

    /// <summary>
    /// The end of combat is treated like the caster's own channel ending.
    /// </summary>
    private void EndOfCombat(EndOfCombatReason reason)
    {
        DispellChannel(mLastUser, null);
    }


    private void OnKnockedDown(BaseClass c)
    {
        DispellChannel(c, null);
    }

    public void DispellChannel(BaseClass c, Cell cell)
    {
        // Matches by UNIQUE_ID, so the knockout or death of any other character, including the
        // heal target, leaves the channel running.
        if (c.UNIQUE_ID == mLastUser.UNIQUE_ID)
        {
            RemoveListeners();
        }
    }

    private void RemoveListeners()
    {
        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";

        mLastUser.SetAnimBool("Channel0", false);
        IsCurrentlyChanneling = false;
        EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
        EventManager.Instance.OnCharacterKnockedOutEvent -= OnKnockedDown;
        EventManager.Instance.OnCharacterDiedEvent -= DispellChannel;
        EventManager.Instance.OnCombatEnd -= EndOfCombat;
    }
}
