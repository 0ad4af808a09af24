/*
 * Casts a timed support buff on an ally. DealDamage computes a duration of 3 to 5, plays the
 * effect on the target, and attaches a burn-for-rounds damage mod with a matching BuffPyromania.
 * It then adds any mark, Flame Fiend, neighbour burn, overshield and crit-chance effects from the
 * unlocked upgrades. DoSkill removes the damage mods recorded from the previous cast before
 * scheduling the animation, so at most one of each mod from this skill is tracked at a time. The
 * two small classes after it only hold fields.
 */
using UnityEngine;

public class AbilityPyromania : PlayerSkill
{
    public override bool HasAttackPower { get { return false; } }
    /// <summary>
    /// Burn damage mod from the most recent cast, kept so the next DoSkill can remove it from
    /// whichever character it was attached to.
    /// </summary>
    private OnDamageMod mLastDamageModUsed;

    /// <summary>
    /// This is how long Pyromania will last
    /// </summary>
    private int RoundsToLast = 3;

    /// <summary>
    /// Mark damage mod from the most recent cast with upgrade (2,2); it is null otherwise or after
    /// removal.
    /// </summary>
    private OnDamageMod mLastMarkModUsed;

    public AbilityPyromania(BaseClass c) : base(c)
    {
        IdName = "Pyromania";

        ForUseOnAlly = true;

        CanTargetEmptyCell = false; // Disabling empty cell targetting for this skill
        CanWeCrit = false;

        mResourceSkillAnimation = "Attack1";

        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";

        // Support based skill
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
    }

    #region Init Methods

    public override void PostInit()
    {
        base.PostInit();

        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);  // Quick Snuff
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);  // Accelerant
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);  // Distributed Prep
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);  // Larger Cast
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f); // Further Casting
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);  // Burning Gaze
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);  // Flame Fiend
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);  // Shield Potency
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);  // extended burning gaze + target marking
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);  // stat boost + extended gaze
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    }

    #endregion Init Methods

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        // Remove the Custom Debuff for Burn if it's the top branch (Otherwise it stacks)
        if (mLastDamageModUsed != null)
        {
            // Removal goes through the mod's own Character, so it reaches the previous target even
            // if this cast picks a different ally.
            mLastDamageModUsed.Character.RemoveOnDamageMod(mLastDamageModUsed);
            mLastDamageModUsed = null;
        }
        if (mLastMarkModUsed != null)
        {
            mLastMarkModUsed.Character.RemoveOnDamageMod(mLastMarkModUsed);
            mLastMarkModUsed = null;
        }

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    protected override void DealDamage(float attackStrength)
    {
        // Reset on each cast, then extended: 3, plus 1 for unlocked slot (1,1) and 1 for (2,3),
        // giving 3, 4 or 5.
        RoundsToLast = 3;
        if (UpgradeData.GetUpgrade(1, 1).IsUnlocked)
        {
            RoundsToLast++;
        }
        if (UpgradeData.GetUpgrade(2, 3).IsUnlocked)
        {
            RoundsToLast++;
        }

        var anim = GameObject.Instantiate(Loader.Instance.LoadAsset(@"Prefabs/Combat/CharacterAbilities/Pyrolancer/Pyromania/pyromaniaAnim.prefab"),
                                          Vector3.zero, Quaternion.identity);
        // The cast effect is parented to the target, keeping its zero local position and identity
        // rotation.
        anim.transform.SetParent(mLastTarget.transform, false);

        // The same mod instance is handed to BuffPyromania below and stored for removal on the
        // next cast.
        mLastDamageModUsed = new OnDamageMod(mLastTarget.CharacterClass, mLastUser, RoundsToLast, false, OnDamageModTypes.BURN_FOR_X_ROUNDS, 99,
                                            @"Prefabs/Combat/CharacterAbilities/Pyrolancer/Pyromania/pyromaniaProcAnim.prefab");
        mLastTarget.CharacterClass.AddDamageMod(mLastDamageModUsed);

        if (CheckForUpgrade(2, 2))
        {
            // With upgrade (2,2), a mark mod of the same duration is added and tracked for
            // removal.
            mLastMarkModUsed = new OnDamageMod(mLastTarget.CharacterClass, mLastUser, RoundsToLast, false, OnDamageModTypes.MARK_FOR_X_ROUNDS, RoundsToLast, "");
            mLastTarget.CharacterClass.AddDamageMod(mLastMarkModUsed);
        }

        if (CheckForUpgrade(2, 0))
        {
            mLastTarget.CharacterClass.AddDebuff(new DebuffFlameFiend(mLastTarget.CharacterClass, RoundsToLast));
        }

        // Upgrade (3,0) is passed to the buff as a flag.
        mLastTarget.CharacterClass.AddBuff(new BuffPyromania(mLastTarget.CharacterClass, mLastDamageModUsed, RoundsToLast, CheckForUpgrade(3, 0)));



        if (CheckForUpgrade(3, 1))
        {
            // Upgrade (3,1) applies 1 burn stack to each opponent neighbouring the target.
            foreach (Unit selectedUnit in mLastTarget.Cell.GetNeighbourOpponents())
            {
                selectedUnit.CharacterClass.ApplyBurnToTarget(1);
            }
        }

        //Append Extra Upgrades
        if (UpgradeData.GetUpgrade(0, 0).IsUnlocked)
        {
            // Slot (0,0) grants an overshield with arguments 3 and 80, raised to 4 and 120 with
            // upgrade (2,1).
            if (CheckForUpgrade(2, 1))
            {
                mLastTarget.CharacterClass.ApplyOvershield(4, 120f, mLastUser, false);
            }
            else
            {
                mLastTarget.CharacterClass.ApplyOvershield(3, 80f, mLastUser, false);
            }
        }

        if (UpgradeData.GetUpgrade(0, 1).IsUnlocked)
        {
            // Slot (0,1) adds 20 crit chance for the same duration as the main buff.
            mLastTarget.CharacterClass.AddBuff(new BuffGenericStatMod(mLastTarget.CharacterClass, null, RoundsToLast, 20f, "Crit Chance Increased",
                                                                     "Crit Chance Increased by 20%", CharacterEnums.CharacterSubStats.CRIT_CHANCE, false,
                                                                     "genericBuff", ""));
        }

        
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerPyromania);
    }
}

/// <summary>
/// Plain holder for an effect object, a cell and a turn countdown that starts at 6; it has no
/// behaviour of its own.
/// </summary>
public class PotentailCinderExplosion
{
    public GameObject Pentagram;
    public Cell Cell;
    public int ExplodeInTurns = 6;

    public PotentailCinderExplosion()
    {
    }
}

/// <summary>
/// Plain holder pairing an effect object with a push direction.
/// </summary>
public class CinderContainer
{
    public GameObject Pentagram;
    public HexDirection PushDirection;

    public CinderContainer()
    {
    }
}
