/*
 * A self-buff for a Pugilist caster. DoSkill marks the skill unusable and calls
 * ToggleBattleInstinct(true). That sets the caster's flag and the "Instinct" visual, builds a
 * BuffBattleInstinct whose multipliers and duration depend on unlocked upgrades, and applies
 * upgrade side effects to the caster and adjacent units. ToggleBattleInstinct(false) removes the
 * flank buff and the death-event handler and makes the skill usable again. The `buff` field holds
 * the active BuffBattleInstinct, and while it is non-null SetUsable refuses to make the skill
 * usable.
 */
using System.Linq;
using UnityEngine;

public class AbilityBattleInstinct : PlayerSkill
{
    public override bool HasAttackPower
    {
        get
        {
            return false;
        }
    }
   
    public AbilityBattleInstinct(BaseClass c) : base(c)
    {
        IdName = "BattleInstinct";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        ForUseOnAlly = true;
        CanTargetSelf = true;
        CanWeCrit = false;
        IsDodgeOrBlockable = false;        
        mResourceSkillAnimation = "Attack1";
        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";
        SkillBarInfoType = InfoBarDetailEnum.None;       
    }

    /// <summary>
    /// Holds the BuffIgnoreFlank added by the Resilience upgrade, so it can be removed on
    /// deactivation or replaced on a later activation.
    /// </summary>
    BuffIgnoreFlank FlankBuff;
    void RemoveFlankBuff()
    {
        if (FlankBuff != null)
        {
            mLastUser.RemoveBuff(FlankBuff);
            FlankBuff = null;
        }
    }

    public override void PostInit()
    {
        base.PostInit();        
        // String effects are read back by UpgradeData.CustomUpgradeCheck with the same string in
        // ToggleBattleInstinct, so the spellings here and there must match exactly, including
        // "AndrenalineRush".
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1f, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect("PowerIncrease");
        UpgradeData.GetUpgrade(1, 0).SetEffect("Anticipation");      
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect("Hyperfocused");
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(2, 0).SetEffect("Anticipation2");
        UpgradeData.GetUpgrade(2, 1).SetEffect("HighThreat");
        UpgradeData.GetUpgrade(2, 2).SetEffect("Shockwave");
        UpgradeData.GetUpgrade(2, 3).SetEffect("PowerAura");
        UpgradeData.GetUpgrade(3, 0).SetEffect("Resilience");
        UpgradeData.GetUpgrade(3, 1).SetEffect("AndrenalineRush");
    }


    public override void SetUsable(bool isUsable, string str)
    {
        // Any request to make the skill usable is turned into "unusable" while a BattleInstinct
        // buff is held, so the skill cannot be recast on top of itself.
        if (isUsable == true && buff != null)        
                isUsable = false;        
        
        base.SetUsable(isUsable, str);
    }

    public void ToggleBattleInstinct(bool active)
    {
        // The cast throws InvalidCastException if the caster is not a Pugilist.
        Pugilist user = (Pugilist)Caster;       
        user.BattleInstinctActivated = active;

        if (user.StageObject != null)
            user.StageObject.CharacterObject.transform.Find("Instinct").gameObject.SetActive(user.BattleInstinctActivated);

        // Cleared before both branches. On deactivation this lets SetUsable(true, "") below pass
        // the guard in SetUsable. On activation the field is replaced by the new buff a few lines
        // down.
        buff = null;
        if (active)
        {
            SetUsable(false, "Already In Use");
            FModSounds.Instance.PlayOneShot(FModEvents.GrapplerBattleInstinct);
            if (UpgradeData.CustomUpgradeCheck("AndrenalineRush"))           
                EventManager.Instance.OnCharacterDiedEvent += Instance_OnCharacterDiedEvent;           
            if (UpgradeData.CustomUpgradeCheck("Anticipation2"))            
                user.ForceDodgeNextAttack = true;
            if (UpgradeData.CustomUpgradeCheck("Resilience"))            
            {
                // Removing any earlier flank buff first keeps a reactivation from stacking two of
                // them.
                RemoveFlankBuff();
                FlankBuff = new BuffIgnoreFlank(mLastUser, null, 2 + UpgradeData.GetAdditionalDuration());
                mLastUser.AddBuff(FlankBuff);
                (mLastUser as Pugilist).ResetPassive();
            }

            // DEF/EVA and ATK multipliers start at 1.35 and become 1.6 with their upgrades.
            float defEvaMod = 1.35f + (UpgradeData.CustomUpgradeCheck("Anticipation") ? 0.25f : 0);
            float atkMod = 1.35f + (UpgradeData.CustomUpgradeCheck("PowerIncrease") ? 0.25f : 0);

            // Duration is 3 plus any additional duration, so one extra round gives 4. With both
            // Anticipation and PowerIncrease, DEF/EVA and ATK are both 1.6.
            buff = new BuffBattleInstinct(user, null, 3 + UpgradeData.GetAdditionalDuration(), defEvaMod, atkMod, UpgradeData.CustomUpgradeCheck("Hyperfocused"), this);

            if (UpgradeData.CustomUpgradeCheck("AndrenalineRush"))            
                buff.IgnoreAoo = true;            

            user.AddBuff(buff);

            bool powerAura = UpgradeData.CustomUpgradeCheck("PowerAura");
            bool highThreat = UpgradeData.CustomUpgradeCheck("HighThreat");
            bool shockwave = UpgradeData.CustomUpgradeCheck("Shockwave");

            // The neighbour scan runs only when at least one of the three area upgrades is
            // unlocked.
            if (powerAura || highThreat || shockwave)
            {
                foreach (var cell in mLastUser.StageObject.Cell.GetValidCellNeighbours())
                {
                    Unit neighbour = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);

                    if (neighbour != null)
                    {                        
                        // An ally gets the attack buff only with PowerAura. Without it an ally
                        // falls into the else-if, fails the !IsGoodGuy test and gets nothing. This
                        // local `buff` is the ally's attack buff, not the field.
                        if (powerAura && neighbour.CharacterClass.IsGoodGuy)
                        {
                            BuffAttack buff = new BuffAttack(neighbour.CharacterClass, null, 3 + UpgradeData.GetAdditionalDuration(), 1.25f);
                            neighbour.CharacterClass.AddBuff(buff);
                        }
                        else if (!neighbour.CharacterClass.IsGoodGuy)
                        {
                            if (highThreat)
                                neighbour.CharacterClass.AddDebuff(new DebuffTaunt(neighbour.CharacterClass, mLastUser, 3 + UpgradeData.GetAdditionalDuration()));

                            if (shockwave)
                                neighbour.CharacterClass.AddDebuff(new DebuffStaggered(neighbour.CharacterClass, null, 1));
                        }
                    }                  
                }
            }
        }
        else
        {
            RemoveFlankBuff();
            EventManager.Instance.OnCharacterDiedEvent -= Instance_OnCharacterDiedEvent; 
            SetUsable(true, "");
            FModSounds.Instance.PlayOneShot(FModEvents.GrapplerBattleInstinctOff);
            // The one-round disable after AndrenalineRush ends is skipped when combat is no longer
            // active.
            if (UpgradeData.CustomUpgradeCheck("AndrenalineRush") && CombatEngineTIO.Instance.IsCombatActive)                
                mLastUser.AddDebuff(new DebuffDisabled(mLastUser, null, 1));            
        }
    }

    /// <summary>
    /// Each kill by the user while AndrenalineRush is subscribed extends the user's BattleInstinct
    /// buff by one round. The buff is found on the user's current buffs, not through the field.
    /// </summary>
    private void Instance_OnCharacterDiedEvent(BaseClass character, Cell cell)
    {
        if (mLastUser.DidWeKill(character))
        {
            var ownBuff = mLastUser.CurrentBuffs.FirstOrDefault(d => d is BuffBattleInstinct) as BuffBattleInstinct;
            if (ownBuff != null)
                ownBuff.ExtendLength(1);
        }      
    }

    /// <summary>
    /// Left empty so the base skill plays no sound; ToggleBattleInstinct plays the on and off
    /// sounds itself.
    /// </summary>
    public override void OnPlayAudio()
    {
    }   

    BuffBattleInstinct buff;
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SetUsable(false, "Already In Use");
        ToggleBattleInstinct(true);
        // The animation is started by method name after a 0.1 second delay.
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }
}
