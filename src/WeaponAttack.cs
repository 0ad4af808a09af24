/*
 * Basic weapon attack: setup overloads, hit resolution, delayed damage, sound and animation.
 * DoSkill schedules DoAnimation after a delay and grants spirit. DealDamage resolves the hit on
 * mLastCellTargetted by checking dodge or block, rolling a crit and letting an optional callback
 * adjust the damage. A coroutine then applies the damage after OnHitTakeDamageDelayTime. The final
 * amount reported through InformFinalDamageAmountDealt goes on to the optional hit callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  Basic attack skill
/// </summary>
public class WeaponAttack : BaseSkill
{
    private FModEvents mSoundEvent;
    /// <summary>
    /// Optional callback that receives the final damage dealt; its return value is ignored.
    /// </summary>
    private OnHitCallback HitCallback;
    /// <summary>
    /// Optional callback that receives the damage after crit scaling and returns the amount to
    /// apply.
    /// </summary>
    public OnHitCallback AugmentDamageCallback;

    public delegate float OnHitCallback(BaseClass target, bool didWeCrit, float damageDealt);
    /// <summary>
    /// Set on each DealDamage and read later by the delayed damage and the hit callback, so it
    /// always reflects the latest attack.
    /// </summary>
    private bool DidLastAttackCrit;

    float mDelayBeforeAnimating = 0.1f;

    /// <summary>
    /// Seconds between the hit being rolled and TakeDamage being called; 0 unless set.
    /// </summary>
    public float OnHitTakeDamageDelayTime;

    string mCastingEffectPrefab = "";

    /// <summary>
    /// When false, the block or dodge check is skipped and the attack always lands.
    /// </summary>
    public bool CanEvade = true;

    public WeaponAttack(BaseClass character) : base(character) { }
    public WeaponAttack(string idName, BaseClass character) : base(character) { IdName = idName; }

    public void InitWeaponAttack(
        ResistType dmgType,
        string name,
        string description,
        float dmgStrength)
    {
        // The shorter overloads fill in defaults: no delay, FModEvents.Count as the sound, no
        // effect prefab, range 1, animation "Attack0" and no callbacks.
        InitWeaponAttack(dmgType, name, description, dmgStrength, 0, FModEvents.Count);
    }

    public void InitWeaponAttack(
        ResistType dmgType,
        string name,
        string description,
        float dmgStrength, 
        float delayBeforeAnimating)
    {
        InitWeaponAttack(dmgType, name, description, dmgStrength, delayBeforeAnimating, FModEvents.Count);
    }

    public void InitWeaponAttack(
        ResistType dmgType,
        string name,
        string description,
        float dmgStrength,
        float delayBeforeAnimating, 
        FModEvents soundEvent)
    {
        InitWeaponAttack(dmgType, name, description, dmgStrength, delayBeforeAnimating, soundEvent, "", 1, "Attack0", null, null);
    }

    public void InitWeaponAttack(
        ResistType dmgType,
        string name, 
        string description,
        float dmgStrength,
        float delayBeforeAnimating, 
        FModEvents soundEvent, 
        string effectPrefab, 
        int range, 
        string anim, 
        OnHitCallback sendDamageTotalCb = null, 
        OnHitCallback augmentDamageCallback = null)
    {
        Name = name;
        mResourceSkillIcon = "basicAttack";
        Description = description;
        mDelayBeforeAnimating = delayBeforeAnimating;
        mSoundEvent = soundEvent;
        RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;

        mCastingEffectPrefab = effectPrefab;

        mRange = range;

        mDamageType = dmgType;
        mDamageStrength = dmgStrength;
        mResourceSkillAnimation = anim;

        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;

        HitCallback = sendDamageTotalCb;
        AugmentDamageCallback = augmentDamageCallback;
    }

    public override string GetTooltipDamage()
    {
        // The tooltip shows uncritted damage rounded to a whole number.
        return Mathf.Round(GetDamageAmount(mLastUser, mDamageStrength)).ToString();
    }

    /// <summary>
    /// Deal initial weapon damage to target, or to an obstacle if no unit is there
    /// </summary>
    protected override void DealDamage(float attackStrength)
    {
        Unit unit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);
        DidLastAttackCrit = false;

        //Casting effect
        if (mCastingEffectPrefab != "" && mCastingEffectPrefab != null)
        {
            // The effect faces right when the target is level with or right of the attacker, and
            // is mirrored on x otherwise.
            float xDir = mLastCellTargetted.transform.position.x >= mLastUser.StageObject.Cell.transform.position.x ? 1 : -1;
            GameObject eff = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset(mCastingEffectPrefab));
            eff.transform.position = mLastCellTargetted.transform.position;
            eff.transform.localScale = new Vector3(xDir, 1, 1);
        }

        if (unit != null)
        {
            BaseClass target = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted).CharacterClass;

            if (!CanEvade || !CheckForBlockOrDodge(target))
            {
                // The order is base damage, then crit scaling, then the callback, so the callback
                // sees the critted amount.
                float damageAmt = GetDamageAmount(mLastUser, mDamageStrength);

                if (_CheckForCrit(mLastUser, target))
                {
                    DidLastAttackCrit = true;
                    damageAmt = GetCritDamageAmount(damageAmt);
                }

                //Let the callback adjust the damage
                if (AugmentDamageCallback != null)
                {
                    damageAmt = AugmentDamageCallback(target, DidLastAttackCrit, damageAmt);
                }
                
                // Damage is applied later through a coroutine, after OnHitTakeDamageDelayTime
                // seconds.
                SystemsManager.Instance.StartChildCoroutine(TakeDamageOnDelay(target, damageAmt, DidLastAttackCrit));
            }
        }
        else
        {
            //We hit an obstacle?
            if (mLastCellTargetted != null)
            {
                // With no unit on the cell, any obstacle there takes 1 damage.
                DealDamageToObstacles(mLastCellTargetted as MyHexagon, 1);
            }
        }
    }

    private IEnumerator TakeDamageOnDelay(BaseClass character, float dmgAmount, bool crit)
    {
        yield return new WaitForSeconds(OnHitTakeDamageDelayTime);
        
        float damageDealt = character.TakeDamage(this, null, mDamageType, dmgAmount, mLastUser, DidLastAttackCrit);
        // Blood only shows for targets that can bleed and actually lost health.
        if (character.CanBleed && damageDealt > 0.0f)
        {
            CombatEngineTIO.Instance.CharacterHitByAttack(mLastUser, //Source character
                                                          character, //Target character
                                                          BLOOD_EFFECT.MEDIUM_AMOUNT, //Enum to indicate how much blood to spray
                                                          mDamageType);
        }
    }

    public override void InformFinalDamageAmountDealt(BaseClass target, float amount)
    {
        base.InformFinalDamageAmountDealt(target, amount);

        if (HitCallback != null)
        {
            // The amount is truncated to an int before it is passed on, so 12.8 becomes 12.
            HitCallback((target), DidLastAttackCrit, (int)amount);
        }
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(mSoundEvent);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        // DoAnimation is called by name after mDelayBeforeAnimating seconds, which every Init
        // overload sets.
        SystemsManager.Instance.DelaySkillCall(this, nameof(DoAnimation), mDelayBeforeAnimating);

        // Spirit is granted on each use, whether or not the attack lands.
        CombatEngineTIO.Instance.GenerateSpirit(user, SpiritChangeAction.NORMAL_ATTACK);
    }
}
