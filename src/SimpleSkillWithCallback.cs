/*
 * Implements a skill whose effects come from delegates that callers supply instead of from
 * subclasses. InitWeaponAttack stores the presentation settings plus a hit callback and an
 * optional cast callback. DoSkill runs the base logic and schedules DoAnimation after a short
 * delay. If the animation is a bool, it also starts channeling, and every cast generates spirit.
 * The DealDamage override spawns an optional effect at the targeted cell, then hands the occupant,
 * or null, to the hit callback, followed by the cast callback. Callbacks can use the
 * ApplyDmgToTarget overloads, which roll block or dodge, roll crit and apply damage, and the
 * MiscCallback and AdditionalDamageCallback hooks forward to the public delegates.
 */
using CharacterEnums;
using UnityEngine;

public class SimpleSkillWithCallback: BaseSkill
{

    /// <summary>
    /// Receives this skill, the caster and the target; DealDamage passes a null target when the
    /// targeted cell has no unit.
    /// </summary>
    public delegate void OnHitCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target);

    /// <summary>
    /// Receives the targeted cell rather than a unit, so it still runs when the cell is empty.
    /// </summary>
    public delegate void OnCastCallback(SimpleSkillWithCallback s, BaseClass caster, Cell targettedCell);

    FModEvents mSoundEvent;

    /// <summary>
    /// Set only through InitWeaponAttack and invoked by DealDamage on every damage step.
    /// </summary>
    OnHitCallback AugmentDamageCallback;

    public OnHitCallback MiscCB;

    public OnHitCallback AdditionalDamageCB;

    public OnCastCallback CastingCB;

    /// <summary>
    /// Seconds that DoSkill waits before calling DoAnimation; InitWeaponAttack overwrites the 0.1
    /// default.
    /// </summary>
    float mDelayBeforeAnimating = 0.1f;

    /// <summary>
    /// An empty string means DealDamage spawns no visual effect.
    /// </summary>
    string mCastingEffectPrefab = "";

    /// <summary>
    /// Passed to StartChanneling when the animation is a bool.
    /// </summary>
    public int ChannelTurnLength = -1;


    public SimpleSkillWithCallback(string idName, BaseClass character)
        : base(character)
    {
        IdName = idName;
    }

    public bool DoCheckForBlockOrDodge(BaseClass target)
    {
        return CheckForBlockOrDodge(target);
    }

    public override void InterruptCasting()
    {
        base.InterruptCasting();
        // Clears the flag that DoSkill sets, after the base interrupt has run.
        IsCurrentlyChanneling = false;
    }

    public override void MiscCallback()
    {
        base.MiscCallback();

        if(MiscCB != null)
        {
            // The last target may be null, so MiscCB is still invoked but with a null target.
            BaseClass target = (mLastTarget == null) ? null : mLastTarget.CharacterClass;

            MiscCB.Invoke(this, mLastUser, target);
        }
    }

    public override void AdditionalDamageCallback()
    {
        base.AdditionalDamageCallback();

        // Unlike MiscCB, this callback is skipped entirely when there is no last target.
        if(AdditionalDamageCB != null && mLastTarget != null)
        {
            AdditionalDamageCB.Invoke(this, mLastUser, mLastTarget.CharacterClass);
        }
    }

    public bool CheckForBlockOrDodgeSimple(BaseClass bc)
    {
        return CheckForBlockOrDodge(bc);
    }

    public bool CheckForCritSimple(BaseClass bc)
    {
        // Rolls crit with the last recorded user as the attacker.
        return _CheckForCrit(mLastUser, bc);
    }

    /// <summary>
    /// The icon is always "basicAttack"; strength defaults to 0 and the cast callback is optional.
    /// </summary>
    public virtual void InitWeaponAttack(ResistType dmgType, string name, string description, float delayBeforeAnimating, FModEvents soundEvent, string effectPrefab, int range, string anim, OnHitCallback augmentDamageCallback, SkillTypeClassification classification, OnCastCallback castingCb = null, float strength = 0)
    {
        Name = name;

        mResourceSkillIcon = "basicAttack";
        Description = description;
        mDelayBeforeAnimating = delayBeforeAnimating;
        mSoundEvent = soundEvent;
        mCastingEffectPrefab = effectPrefab;
        mRange = range;
        mDamageType = dmgType;
        mDamageStrength = strength;
        mResourceSkillAnimation = anim;
        CurrentSkillTypeClassification = classification;
        AugmentDamageCallback = augmentDamageCallback;
        CastingCB = castingCb;
    }

    public override string GetTooltipDamage()
    {
        // Rounds the damage computed from the stored strength, so 12.6 is shown as "13".
        return Mathf.Round(GetDamageAmount(mLastUser,mDamageStrength)).ToString();
    }

    protected override void DealDamage(float attackStrength)
    {
        Unit targetUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted);

        if (mCastingEffectPrefab != "")
        {
            // Gives +1 when the target is at or right of the caster and -1 otherwise; the effect
            // is flipped horizontally by this sign.
            int scaleXDir = (mLastCellTargetted.transform.position.x >= mLastUser.StageObject.Cell.transform.position.x)?(1):(-1);

            GameObject spellEffect = GameObject.Instantiate(Loader.Instance.LoadAsset(mCastingEffectPrefab), mLastCellTargetted.transform.position, Quaternion.identity);
            spellEffect.transform.localScale = new Vector3(scaleXDir,1, 1);
        }



        // The hit callback runs in both branches; only the target argument differs.
        if(targetUnit != null)
        {
            BaseClass target = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(mLastCellTargetted).CharacterClass;
            AugmentDamageCallback(this, mLastUser, target);
        }else{
            AugmentDamageCallback(this, mLastUser, null);
        }

        // Runs after the hit callback, so it sees any changes that callback made.
        if (CastingCB != null)
        {
            CastingCB(this, mLastUser, mLastCellTargetted);
        }    
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(mSoundEvent);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        // The animation is started by name after the configured delay, not called directly.
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", mDelayBeforeAnimating);

        if (AnimationIsBool)
        {
            IsCurrentlyChanneling = true;
            CombatEngineTIO.Instance.StartChanneling(user, ChannelTurnLength);
        }

        // Spirit is generated on every cast, channeled or not.
        CombatEngineTIO.Instance.GenerateSpirit(user, SpiritChangeAction.NORMAL_ATTACK);
    }

    public BaseClass ApplyDmgToTarget(float attackStrength, Cell cellTargeted, bool ignoreDefense = false)
    {
        // No forced crit and no forced unit, so the target is whoever stands in the given cell.
        return ApplyDmgToTarget(attackStrength, cellTargeted, false, null,ignoreDefense);
    }

    public BaseClass ApplyDmgToTarget(float attackStrength, Unit u, bool ignoreDefense = false)
    {
        // Hits the given unit directly; LastCellTargeted is used only for the obstacle fallback.
        return ApplyDmgToTarget(attackStrength, LastCellTargeted, false, u, ignoreDefense);
    }

    /// <summary>
    /// Returns the damaged character, or null when the hit was blocked or dodged, or when the cell
    /// held only obstacles.
    /// </summary>
    public BaseClass ApplyDmgToTarget(float attackStrength, Cell cellTargeted, bool forceCrit, Unit forcedUnit = null, bool ignoreDefense = false, bool dodgable = true)
    {
        // A null cell falls back to the last targeted cell.
        if (cellTargeted == null)
        {
            cellTargeted = LastCellTargeted;
        }

        
        // A forced unit overrides the cell lookup.
        Unit targetUnit = (forcedUnit != null) ? forcedUnit : CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cellTargeted);

        if (targetUnit != null)
        {

            BaseClass target = targetUnit.CharacterClass;
            // When dodgable is false, the block and dodge roll is skipped.
            if (!dodgable || !CheckForBlockOrDodge(target))
            {
                float dmgAmount = GetDamageAmount(mLastUser, attackStrength);
                bool crit = false;

                // A forced or rolled crit replaces the amount; for example, a base of 10 becomes
                // GetCritDamageAmount(10).
                if (forceCrit || _CheckForCrit(mLastUser,target))
                {
                    dmgAmount = GetCritDamageAmount(dmgAmount);
                    crit = true;
                }

                // TakeDamage returns the damage left after armor, which decides whether blood is
                // shown.
                float damageAfterArmor = target.TakeDamage(this, null, mDamageType, dmgAmount, mLastUser, crit,false,true,ignoreDefense ,false, true);
                // Blood effects play only when damage got through and the target can bleed.
                if (target.CanBleed && damageAfterArmor > 0)
                {
                    CombatEngineTIO.Instance.CharacterHitByAttack(mLastUser, target, BLOOD_EFFECT.SMALL_AMOUNT, mDamageType);
                }

                return target;
            }
        }
        else if(cellTargeted != null)
        {
            // With no unit in the cell, the damage goes to obstacles on that hexagon instead.
            DealDamageToObstacles(cellTargeted as MyHexagon);
        }

        return null;
    }

}
