/*
 * Provides a channelled debuff that puts units to sleep along a straight line from the caster.
 * DoSkill either starts a channel of LengthOfChannel turns and subscribes to knock-out, death and
 * combat-end events, or, with upgrade (2,3), calls UnleashAbility at once. Both paths pass the
 * turn after 1.5 seconds. FinishChanneling releases the spell only if the channel is still live.
 * UnleashAbility switches the animation to Attack3, queues the ability and spawns a marker on each
 * cell. DealDamage walks the same line through SetSleepToCell and AddSleep. Reset is the one
 * teardown: it runs on finish, interrupt, dispel and combat end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityLullaby : PlayerSkill
{
    public override bool HasAttackPower { get { return false; } }
    public AbilityLullaby(BaseClass c) : base(c)
    {
        IdName = "Lullaby";
        CanTargetEmptyCell = true;
        ForUseOnAlly = false;
        CanTargetSelf = false;
        CanWeCrit = false;
        AnimationIsBool = true;

        //sound effects & anims
        mResourceSkillAnimation = "Channel0";        
        mToolTipInfo.aoeDetails = "3";
        mToolTipInfo.castTimeInfo = "Instant";

        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DEBUFF;

        SkillBarInfoType = InfoBarDetailEnum.SelectLocation;
    }

    /// <summary>
    /// IsCurrentlyChanneling is false if a dispel already ran Reset, so a cancelled channel
    /// releases nothing. Reset always runs and the method always returns true.
    /// </summary>
    protected override bool FinishChanneling()
    {
        base.FinishChanneling();
        if (IsCurrentlyChanneling)
        {
            UnleashAbility();
        }
        Reset();
        return true;
    }

    void UnleashAbility()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.BalladeerLullaby);

        // The queued animation is swapped from the channel bool to the Attack3 trigger. DoSkill
        // and InterruptCasting restore "Channel0" for the next cast.
        CombatEngineRef.SetCombatState(CombatState.WAITING);
        mResourceSkillAnimation = "Attack3";
        CombatEngineTIO.Instance.SetQueuedAbility(this);

        mLastUser.SetTriggerAnim("Attack3", true);
        // A marker is spawned on every cell in the line, including empty ones.
        foreach(Cell c in GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.Cell))
        {
            GameObject lullaby = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Balladeer/BalladeerLullabyTarget/BalladeerLullabyTarget.prefab"));
            lullaby.transform.position = c.transform.position;
        }
    }

    public override void InterruptCasting()
    {
        // UnleashAbility may have left Attack3 in place, so the channel animation settings are
        // restored before the next cast.
        base.InterruptCasting();
        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";
        Reset();
    }

    public override int LengthOfChannel 
    { 
        get 
        {
            // Upgrade (2,3) overrides the others and means no channel at all.
            if(CheckForUpgrade(2,3))// weakest link
            {
                return 0;
            }
            // The base is 5 turns. (1,3) subtracts 1 and (2,1) adds 1, so with both the result is
            // 5, and with only (1,3) it is 4.
            int length = 5; 
            if (CheckForUpgrade(1, 3))//lullaby_is_a_duet
            {
                length--;
            }
            if (CheckForUpgrade(2,1))// wood_singer
            {
                length++;
            }
            return length;
        } 
    }

    void Reset()
    {
        // Removing a handler that was never added does nothing in C#. That makes Reset safe on the
        // instant path and when it runs more than once.
        Caster.SetAnimBool("Channel0", false, true);
        IsCurrentlyChanneling = false;
        EventManager.Instance.OnCharacterKnockedOutEvent -= DispellChannel;
        EventManager.Instance.OnCharacterDiedEvent -= OnDied;
        EventManager.Instance.OnCombatEnd -= EndOfCombat;
    }

    /// <summary>
    /// Passes the caster's turn 1.5 seconds after the cast, on both the channel path and the
    /// instant path.
    /// </summary>
    IEnumerator _delayStart()
    {
        yield return new WaitForSeconds(1.5f);
        CombatEngineTIO.Instance.GoToNextTurn(mLastUser);
    }

    public override void PostInit()
    {
        base.PostInit();
        //upgrade data
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1);

        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);

        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);

        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);

        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        // Restores the channel animation that an earlier UnleashAbility replaced with Attack3. The
        // instant path skips this and releases straight away.
        if (!CheckForUpgrade(2,3))
        {
            AnimationIsBool = true;
            mResourceSkillAnimation = "Channel0";
        }
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        mLastUser.StageObject.AbilityEffects0.SetActive(true);
        mLastUser.StageObject.AbilityEffects1.SetActive(false);
        mLastUser.StageObject.AbilityEffects2.SetActive(false);
        if (CheckForUpgrade(2,3))
        {
            // The instant path never subscribes to events, so a knock-out or death cannot dispel
            // it.
            UnleashAbility();
            SystemsManager.Instance.StartChildCoroutine(_delayStart());
        }
        else
        {
            // The flag is set before the channel starts so FinishChanneling will release it. Each
            // handler added here is removed in Reset.
            IsCurrentlyChanneling = true;
            CombatEngineTIO.Instance.StartChanneling(user, LengthOfChannel);
            SystemsManager.Instance.StartChildCoroutine(_delayStart());
            EventManager.Instance.OnCharacterKnockedOutEvent += DispellChannel;
            EventManager.Instance.OnCharacterDiedEvent += OnDied;
            EventManager.Instance.OnCombatEnd += EndOfCombat;
        }
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    void OnDied(BaseClass bc, Cell c)
    {
        // Adapts the death event's signature so death is handled the same way as a knock-out.
        DispellChannel(bc);
    }

    void DispellChannel(BaseClass bc)
    {
        // The channel is cancelled only when the caster or the last target is knocked out or dies.
        if(bc == mLastUser || (mLastTarget != null && bc == mLastTarget.CharacterClass))
        {
            Reset();
        }
    }

    void EndOfCombat(EndOfCombatReason reason)
    {
        Reset();

    }
    
    void AddSleep(Cell cell, Unit target)
    {
        if (target != null)
        {
            // With (2,2), friendly units are left alone. Enemies are always considered.
            if (!CheckForUpgrade(2, 2) || !target.CharacterClass.IsGoodGuy)//lullaby_target_stunned_and_roused && lullaby_roused_from_sleep_by_damage
            {
                if (!CheckForBlockOrDodge(target.CharacterClass))
                {
                    // (3,1) first deals the skill's damage, then adds 3 turns of grievous wounds,
                    // and the sleep still follows.
                    if (CheckForUpgrade(3, 1))//transfixing_dirge
                    {
                        float damage = GetDamageAmount(mLastUser, mDamageStrength);
                        //add base upgrades
                        target.CharacterClass.TakeDamage(this, null, mDamageType, damage, mLastUser, false, false, true, false, false, true);

                        //add unique upgrades
                        target.CharacterClass.AddDebuff(new DebuffGreviousWounds(target.CharacterClass, 3));

                    }
                    string debuffType = "";
                    // kiss_of_death takes precedence. With both (1,2) and (3,0), the sleep gets
                    // "stun" and not "weaken". With neither, the string stays empty.
                    if(CheckForUpgrade(1,2))//kiss_of_death
                    {
                        debuffType = "stun";
                    }
                    else if (CheckForUpgrade(3, 0))//satiatingly_bored
                    {
                        debuffType = "weaken";
                    }
                    // Sleep lasts 3 turns with (0,0) and 2 otherwise. The last argument is 2 with
                    // (2,0) and 1 otherwise.
                    target.CharacterClass.AddDebuff(new DebuffSleep(target.CharacterClass, mLastUser, CheckForUpgrade(0,0) ? 3 : 2, debuffType, CheckForUpgrade(2,0) ? 2 : 1));
                    if(CheckForUpgrade(3,0))//satiatingly_bored
                    {
                        // Only the target's buffs are cleared, so the sleep just added stays.
                        target.CharacterClass.ClearConditions(true, false);
                    }
                }
            }
        }
        else
        {
            // A cell with no unit falls through to obstacle damage instead.
            DealDamageToObstacles(cell as MyHexagon);
        }
    }

    protected override void DealDamage(float attackStrength)
    {
        // Nothing happens until a target cell has been recorded.
        if (mLastCellTargetted != null)
        {
            foreach (Cell c in GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.Cell))
            {
                SetSleepToCell(c);
            }
        }
    }
    
    void SetSleepToCell(Cell cell)
    {
        if (cell != null)
        {
            // This repeats AddSleep's friendly filter. Empty cells still pass, so obstacles on
            // them are hit.
            if (!CheckForUpgrade(2, 2) || (cell.Unit == null || !cell.Unit.CharacterClass.IsGoodGuy))//lullaby_target_stunned_and_roused
            {
                AddSleep(cell, CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell));
            }
        }
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        // The line is 2 cells long, or 3 with (2,1). The same upgrade also adds a turn to the
        // channel.
        int range = CheckForUpgrade(2, 1) ? 3 : 2;
        // The line runs from the caster toward the clicked cell's hex direction, so only the
        // direction of the click matters, not its distance.
        return GetCellsInDirectionFromStart(castingCell, Hexagon.GetHexDirection(castingCell, targetCell), range
            , false
            );
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        // Valid clicks are the cells around the caster, within the skill's current Range.
        return GetAdjacentlyTargettableCells(unit, this.Range, false, false, true);
    }

    public override void OnPlayAudio()
    {
        // Plays when the channel starts. The release sound plays in UnleashAbility.
        FModSounds.Instance.PlayOneShot(FModEvents.BalladeerChannelStart);
    }
}
