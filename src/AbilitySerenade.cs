/*
 * A channelled charm cast on a single target. DoSkill starts the channel, shows attack warnings on
 * the targeted hexes, optionally adds a conditional-immunity buff, and passes the turn after 1.5
 * seconds. When FinishChanneling runs while still channelling, UnleashAbility queues the skill
 * with the "Attack3" trigger, and Reset always follows to unsubscribe and remove the immunity
 * buff. DealDamage then adds a DebuffCharm whose duration and strength come from upgrades. The
 * knockout or death of the caster or the target, or the end of combat, also reaches Reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CharacterEnums;

public class AbilitySerenade : PlayerSkill 
{
    /// <summary>
    /// Kept so Reset can remove the immunity buff added by upgrade (2,3).
    /// </summary>
    BuffConditionalImmunity conditionalImmunity;

    public AbilitySerenade(BaseClass c) : base(c)
    {        
        IdName = "Serenade";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DEBUFF;
        IsDodgeOrBlockable = false;
        RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";
        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "1 Turn";
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {     
        List<Cell> targets = base.GetTargettableCells(unit);
        // Drops cells that are marked taken but hold no unit, so only units or free cells can be
        // chosen.
        targets.RemoveAll(c => c.IsTaken && c.Unit == null);
        return targets;
    }

    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);   
    }

    public override void OnMouseOverAbilityOnTaskBar(Unit unit, Cell cell)
    {
        // Refreshed on both hover and selection, so straight-line targeting follows upgrade (3,1)
        // before the base class builds the targeting.
        RequiresStraightLine = CheckForUpgrade(3, 1);
        base.OnMouseOverAbilityOnTaskBar(unit, cell);
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        RequiresStraightLine = CheckForUpgrade(3, 1);
        return base.OnSelectedOnTaskBar(user);
    }
 
    protected override void DealDamage(float attackStrength)
    {
        base.DealDamage(attackStrength);

        Unit mLastTarget = base.mLastTarget;

        if (mLastTarget != null)
        {
            bool isDebuffed = false;
            if (CheckForUpgrade(3, 1))
            {
                // Whether the target was stunned, asleep or feared is recorded before
                // ClearConditions runs, because the clear would remove the very debuffs being
                // tested.
                if (mLastTarget.CharacterClass.HasDebuff(ResistType.STUN) || mLastTarget.CharacterClass.HasDebuff(ResistType.SLEEP) || mLastTarget.CharacterClass.HasDebuff(ResistType.FEAR))
                {                   
                    isDebuffed = true;
                }
                mLastTarget.CharacterClass.ClearConditions(true, true, false);
            }               

            int duration = 2;
            // The charm lasts 2 turns. With (0,1), a target with no neighbouring opponents gets 3
            // turns, or 4 if (2,2) is also unlocked.
            if (CheckForUpgrade(0, 1) && mLastTarget.Cell.GetNeighbourOpponents().Count == 0)
                duration = CheckForUpgrade(2,2)? 4: 3;      

            // The charm is added only to a living target that still has a cell.
            if (mLastTarget != null && mLastTarget.CharacterClass.IsAlive && mLastTarget.Cell != null)
            {

                // Charm strength is 1 by default, 1.2 with (3,1), and 1.4 with (3,1) when the
                // target was stunned, asleep or feared before the clear.
                float mod = 1;
                if (CheckForUpgrade(3, 1))
                {
                    mod = 1.2f;
                    if (isDebuffed)
                        mod = 1.4f;
                }

                mLastTarget.CharacterClass.AddDebuff(new DebuffCharm(mLastTarget.CharacterClass, mLastUser, duration, mod));  
            }

            if (CheckForUpgrade(1, 2))
            {
                // The one-round +10 speed buff goes to the charmed target. It sits outside the
                // alive check above, so it needs only a non-null target.
                BuffGenericStatMod orgA = new BuffGenericStatMod(mLastTarget.CharacterClass, null, 1, 10, "Eager To Serve", "+10 Speed", CharacterEnums.CharacterSubStats.SPD, false);
                mLastTarget.CharacterClass.AddBuff(orgA);
            }           
        }
    }
   

    protected override bool FinishChanneling()
    {
        base.FinishChanneling();        

        if (IsCurrentlyChanneling)
        {            
            UnleashAbility();
        }
        // Reset runs whether or not the ability was unleashed, so the event handlers and the
        // immunity buff never outlive the channel.
        Reset();

        return true;
    }

    private void UnleashAbility()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.BalladeerSerenade);
        // The combat state is set to WAITING before the skill is queued and the release animation
        // is triggered.
        CombatEngineRef.SetCombatState(CombatState.WAITING);
        mResourceSkillAnimation = "Attack3";
        CombatEngineTIO.Instance.SetQueuedAbility(this);
        mLastUser.SetTriggerAnim("Attack3");
    }

    public override void InterruptCasting()
    {
        base.InterruptCasting();
        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";
        Reset();
    }

    public override int LengthOfChannel
    {
        get
        {            
            // Channel length is 6 turns, or 4 with upgrade (2,1).
            int value = 6;
            if (CheckForUpgrade(2, 1))
                value -= 2;
            return value;
        }
    }

    public override bool HasAttackPower
    {
        get
        {
            return false;
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";
        mLastUser.StageObject.AbilityEffects0.SetActive(false);
        mLastUser.StageObject.AbilityEffects1.SetActive(true);
        mLastUser.StageObject.AbilityEffects2.SetActive(false);
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        IsCurrentlyChanneling = true;
        CombatEngineTIO.Instance.StartChanneling(user, LengthOfChannel);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
        SystemsManager.Instance.StartChildCoroutine(_delayStart());
        EventManager.Instance.OnCharacterKnockedOutEvent += DispellChannel;
        EventManager.Instance.OnCharacterDiedEvent += OnDied;
        EventManager.Instance.OnCombatEnd += EndOfCombat;
        // Each targeted hex gets an attack warning; the cell is cast to MyHexagon for
        // AddHexAttackWarning.
        foreach (Cell s in GetTargettedCells(cell, user.StageObject.Cell))
        {
            if (s != null)
                user.AddHexAttackWarning(s as MyHexagon);
        }
        if (CheckForUpgrade(2, 3))
        {
            conditionalImmunity = new BuffConditionalImmunity(user, 1);
            user.AddBuff(conditionalImmunity);
        }
    }

    private void OnDied(BaseClass bc, Cell c)
    {
        DispellChannel(bc);
    }

    private void DispellChannel(BaseClass bc)
    {
        // Compares by reference, so the channel ends when either the caster or the current target
        // is knocked out or dies.
        if (bc == mLastUser || (mLastTarget != null && bc == mLastTarget.CharacterClass))
        {
            Reset();
        }
    }
    private void EndOfCombat(EndOfCombatReason reason)
    {
        Reset();
    }

    protected override float EstimatePotentialDamageFromAttack(Cell targetCell, Cell castingCell, float power = 1, Cell losCell = null)
    {        
        // With (2,2), the estimate is scaled by 1.5 only when exactly one use remains. This
        // changes the estimate, not DealDamage.
        if (CheckForUpgrade(2, 2) && UpgradeData.CurrentUsesRemaining == 1)
        {
            power *= 1.5f;
        }
        return base.EstimatePotentialDamageFromAttack(targetCell, castingCell, power, losCell);
    }

    private void Reset()
    {
        // Removing event handlers that are not attached is a no-op, so Reset can safely run more
        // than once, for example from FinishChanneling and then at combat end.
        Caster.SetAnimBool("Channel0", false);
        IsCurrentlyChanneling = false;
        EventManager.Instance.OnCharacterKnockedOutEvent -= DispellChannel;
        EventManager.Instance.OnCharacterDiedEvent -= OnDied;
        EventManager.Instance.OnCombatEnd -= EndOfCombat;
        if(conditionalImmunity!=null)
        Caster.RemoveBuff(conditionalImmunity);
    }

    private IEnumerator _delayStart()
    {
        yield return new WaitForSeconds(1.5f);
        CombatEngineTIO.Instance.GoToNextTurn(mLastUser, 0);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.BalladeerChannelStart);
    }
}
