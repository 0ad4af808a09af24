/*
 * Resolves one hit against this character. TakeDamage is the entry point: it applies the flanking
 * bonus and packs the arguments into a TakeDamageObject. It then calls DealDamage and afterwards
 * runs the attacker's on-damage mods and gear hook. DealDamage runs a fixed chain of multipliers
 * and subtractions, roughly in this order: trait multipliers, resistances and immunity, gear,
 * damage boosters, event mitigation, injuries, cover, defense and overshields. It then changes HP
 * and routes the character into survival, knock-down or death, and finally applies the attacker's
 * on-hit traits. Event listeners report mitigation back through the shared DmgMitigation and
 * OvershieldMitigated fields, so each field is reset just before its event fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TMPro;
using Pathfinding;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using CharacterEnums;
using Random = System.Random;

public partial class BaseClass
{
    /// <summary>
    /// Public damage entry point. Flanking only scales the hit when there is an attacker and this
    /// character's stage object is flanked. Claustrophobic characters use the larger flanked
    /// percent, and the attacker's FlankingBonus enchantments are added to it. For example, a
    /// flanked percent of 1.2 plus a 0.1 bonus turns 10 damage into 13. The returned value is
    /// whatever DealDamage finally subtracted or tried to subtract.
    /// </summary>
    public virtual float TakeDamage(BaseSkill attack, DebuffBase debuff, ResistType damageType, float number, BaseClass attacker = null, bool didWeCrit = false,
        bool damageFromStartOfTurn = false, bool showTakeDamageAnim = true, bool ignoresDefense = false,
        bool ignoreCurCharacterCheck = false, bool canWeBeImmune = true, bool bypassShields = false)
    {
        if (attacker != null)
        {
            // The hit-stop coroutine is hosted by SystemsManager, so it runs only for hits that
            // have an attacker.
            SystemsManager.Instance.StartChildCoroutine(HitStop());
            if (StageObject != null && StageObject.IsFlanked)
            {
                float percent = 1f;
                if (HasTrait(CharacterTrait.Claustrophobic))
                {
                    percent = DebuffFlanked.PercentChangeIncreased;
                }
                else
                {
                    percent = DebuffFlanked.PercentChange;
                }

                percent += attacker.Gear.AddEnchantmentBonusOfType(EnchantmentEffect.FlankingBonus);
                number *= percent;
            } 
        }

        TakeDamageObject obj = new TakeDamageObject();
        if (attack != null)
        {
            // The skill's NextDamageReducedByPercent acts as a plain multiplier on the already
            // flank-scaled number.
            obj.number = number * attack.NextDamageReducedByPercent;
        }
        else
        {
            obj.number = number;
        }

        obj.attackAbility = attack;
        obj.damageType = damageType;
        obj.attacker = attacker;
        obj.didWeCrit = didWeCrit;
        obj.debuffThatHurtUs = debuff;
        // The hit animation is suppressed during an attack of opportunity and when this character
        // is the one whose turn it is. In those cases DealDamage flashes red instead.
        obj.showTakeDamageAnim = showTakeDamageAnim && !CombatEngineTIO.Instance.AttackOfOpportunityInProgress
                                                    && CombatEngineTIO.Instance.GetCurrentCharactersTurn() != this;
        obj.ignoresDefense = ignoresDefense;
        obj.damageFromStartOfTurn = damageFromStartOfTurn;
        obj.canWeBeImmune = canWeBeImmune;
        obj.bypassShields = bypassShields;

        // DealDamage does all mitigation and HP changes and returns the final amount;
        // ignoreCurCharacterCheck only reaches the TakeDamage animation trigger.
        float damageTaken = DealDamage(obj, ignoreCurCharacterCheck);
        
        if (attacker != null)
        {
            // Attacker damage mods and the gear hook fire after every hit that has an attacker,
            // including hits that ended at zero damage.
            foreach (OnDamageMod onDamageMod in attacker.CurrentDamageMods)
            {
                onDamageMod.TriggerDamageMod(this, didWeCrit);
            }
            attacker.Gear.OnDamageGear(2f);
        }

        CombatEngineTIO.Instance.ClearLineOfSightObjects();

        return damageTaken;
    }

    public float ChanceToCrit()
    {
        return GetCurrentSubStat(CharacterSubStats.CRIT_CHANCE);
    }

    public float GetBonusCritDamage()
    {
        return GetCurrentSubStat(CharacterSubStats.CRIT_DAMAGE);
    }

    /// <summary>
    /// Overridable hook; the base returns the damage unchanged. DealDamage calls it with
    /// currentlyAttacking set to true, after cover and DamageControl and before defense.
    /// </summary>
    public virtual float DamageReductionCalculation(float dmg, bool currentlyAttacking = false)
    {
        return dmg;
    }

    public bool DidWeKill(BaseClass bc)
    {
        return tempKillList.Contains(bc);
    }

    /// <summary>
    /// The kill list does no duplicate check, so TotalKills rises on every call.
    /// </summary>
    public void AddToKillCount(BaseClass character)
    {
        tempKillList.Add(character);
        TotalKills++;
    }

    /// <summary>
    /// Any one source is enough: gear, a temporary resist, a party-wide temporary resist, or the
    /// character's own list. Sources do not stack, since DealDamage applies a single 0.75
    /// multiplier when this returns true.
    /// </summary>
    public bool AreWeResistant(ResistType resist)
    {
        if (Gear.AreWeResistant(resist))
        {
            return true;
        }
        
        TempResist matchingResist = mTempResists.FirstOrDefault(d => d.Type == resist);
        if (matchingResist != null)
        {
            return true;
        }

        if (PartyManager.Instance.PartyTempResist.Contains(resist))
        {
            return true;
        }
        return mResists.Contains(resist);
    }

    /// <summary>
    /// Same source order as AreWeResistant. A true result makes DealDamage apply
    /// BaseSkill.GetVulnerableDamageIncrease once.
    /// </summary>
    public bool AreWeVulnerable(ResistType resist)
    {
        if (Gear.AreWeVulnerable(resist))
        {
            return true;
        }
        
        TempResist matchingVulnerability = mTempVulnerability.FirstOrDefault(d => d.Type == resist);
        if (matchingVulnerability != null)
        {
            return true;
        }

        if (PartyManager.Instance.PartyTempVulnerability.Contains(resist))
        {
            return true;
        }
        return mVulnerabilities.Contains(resist);
    }

    /// <summary>
    /// Immunity also comes from per-type traits. The trait names do not always match the type:
    /// SILENCE is covered by WeakenImmune and RESTRAIN by RootImmune.
    /// </summary>
    public bool AreWeImmune(ResistType resist)
    {
        if (Gear.AreWeImmune(resist))
        {
            return true;
        }
        
        TempResist matchingImmunity = mTempImmunity.FirstOrDefault(d => d.Type == resist);
        if (matchingImmunity != null)
        {
            return true;
        }

        if (resist == ResistType.KNOCKBACK && HasTrait(CharacterTrait.Immovable))
        {
            return true;
        }
        if (resist == ResistType.STAGGERED && HasTrait(CharacterTrait.StaggerImmune))
        {
            return true;
        }
        if (resist == ResistType.BLEED && HasTrait(CharacterTrait.BleedImmune))
        {
            return true;
        }
        if (resist == ResistType.STUN && HasTrait(CharacterTrait.StunImmune))
        {
            return true;
        }
        if (resist == ResistType.SLEEP && HasTrait(CharacterTrait.SleepImmune))
        {
            return true;
        }
        if (resist == ResistType.FREEZE && HasTrait(CharacterTrait.FreezeImmune))
        {
            return true;
        }
        if (resist == ResistType.BURN && HasTrait(CharacterTrait.BurnImmune))
        {
            return true;
        }
        if (resist == ResistType.SILENCE && HasTrait(CharacterTrait.WeakenImmune))
        {
            return true;
        }
        if (resist == ResistType.FEAR && HasTrait(CharacterTrait.FearImmune))
        {
            return true;
        }
        if (resist == ResistType.BLIND && HasTrait(CharacterTrait.BlindImmune))
        {
            return true;
        }
        if (resist == ResistType.TAUNT && HasTrait(CharacterTrait.TauntImmune))
        {
            return true;
        }
        if (resist == ResistType.SLOW && HasTrait(CharacterTrait.SlowImmune))
        {
            return true;
        }
        if (resist == ResistType.RESTRAIN && HasTrait(CharacterTrait.RootImmune))
        {
            return true;
        }
        if (resist == ResistType.MARKED && HasTrait(CharacterTrait.MarkImmune))
        {
            return true;
        }

        // An active VoidShroud buff makes this return true for every type, not just the status
        // types above.
        if (HasBuff("VoidShroud"))
        {
            return true;
        }
        return mImmunities.Contains(resist);
    }

    public virtual void StoppedMoving()
    {
    }

    public void RefreshShields()
    {
        // Only the first OVERSHIELD-typed buff is refreshed; that buff is used as a
        // BuffOvershield.
        BuffBase b = CurrentBuffs.Find(d => d != null && d.Type == ResistType.OVERSHIELD);
        if (b != null)
        {
            (b as BuffOvershield).RefreshShield();
        }
    }

    /// <summary>
    /// The defender's bane traits cut matching damage to 75% and the attacker's bane traits raise
    /// it to 125%, and both can apply to one hit. For example, 100 FROST damage between two
    /// FrostBane characters becomes 75 and then 93.75. On the defender side FireBane checks BURN,
    /// while on the attacker side it checks FIRE.
    /// </summary>
    public float DoExtraTraitChecks(TakeDamageObject obj, float dmgAmount)
    {
        if (HasTrait(CharacterTrait.FireBane) && obj.damageType == ResistType.BURN)
        {
            dmgAmount *= .75f;
        }
        if (HasTrait(CharacterTrait.FrostBane) && obj.damageType == ResistType.FROST)
        {
            dmgAmount *= .75f;
        }
        if (HasTrait(CharacterTrait.HolyBane) && obj.damageType == ResistType.NECROTIC)
        {
            dmgAmount *= .75f;
        }
        if (HasTrait(CharacterTrait.LightningBane) && obj.damageType == ResistType.LIGHTNING)
        {
            dmgAmount *= .75f;
        }
        if (HasTrait(CharacterTrait.PiercingBane) && obj.damageType == ResistType.PIERCING)
        {
            dmgAmount *= .75f;
        }
        if (HasTrait(CharacterTrait.CrushingBane) && obj.damageType == ResistType.CRUSHING)
        {
            dmgAmount *= .75f;
        }

        if (obj.attacker != null)
        {
            if (obj.attacker.HasTrait(CharacterTrait.FireBane) && obj.damageType == ResistType.FIRE)
            {
                dmgAmount *= 1.25f;
            }
            if (obj.attacker.HasTrait(CharacterTrait.FrostBane) && obj.damageType == ResistType.FROST)
            {
                dmgAmount *= 1.25f;
            }
            if (obj.attacker.HasTrait(CharacterTrait.HolyBane) && obj.damageType == ResistType.NECROTIC)
            {
                dmgAmount *= 1.25f;
            }
            if (obj.attacker.HasTrait(CharacterTrait.LightningBane) && obj.damageType == ResistType.LIGHTNING)
            {
                dmgAmount *= 1.25f;
            }
            if (obj.attacker.HasTrait(CharacterTrait.PiercingBane) && obj.damageType == ResistType.PIERCING)
            {
                dmgAmount *= 1.25f;
            }
            if (obj.attacker.HasTrait(CharacterTrait.CrushingBane) && obj.damageType == ResistType.CRUSHING)
            {
                dmgAmount *= 1.25f;
            }
        }

        return dmgAmount;
    }
    
    /// <summary>
    /// With a caster, the caster's MENDING substat adds that percent of the base. For example, a
    /// base of 40 with 25 MENDING gives 40 + 10 = 50, then rounded. With stackShields, the first
    /// buff named "Overshield" absorbs the new amount instead of a second buff being added, and its
    /// round count is left unchanged.
    /// </summary>
    public BuffOvershield ApplyOvershield(int rounds, float baseAmount, BaseClass caster = null, bool stackShields = false)
    {
        if (caster != null)
        {
            float bonus = baseAmount * (caster.GetCurrentSubStat(CharacterSubStats.MENDING) * .01f); 
            baseAmount = Utility.RoundToInt(baseAmount + bonus);
        }

        if (stackShields)
        {
            BuffOvershield existingShield = null;
            for (int i = 0; i < CurrentBuffs.Count; i++)
            {
                if (CurrentBuffs[i].UniqueNameId == "Overshield")
                {
                    existingShield = CurrentBuffs[i] as BuffOvershield;
                    break;
                }
            }

            if (existingShield != null)
            {
                // The chained assignment raises FullShieldValue first and then copies the new
                // total into TempHp, so stacking also refills a depleted shield. For example, full
                // 30 with 10 left, plus 20, gives full 50 and TempHp 50.
                existingShield.TempHp = existingShield.FullShieldValue += baseAmount;
                if (GetHpBarOverlay() != null)
                {
                    // The buff UI is only refreshed when this character has an HP bar overlay.
                    CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.UpdateBuffDebuffInfo();
                }

                return existingShield;
            }
        }
        
        BuffOvershield buff = new BuffOvershield(this, null, rounds, baseAmount);
        AddBuff(buff);
        return buff;
    }

    /// <summary>
    /// Core damage resolution; its steps run in a fixed order, and moving one changes the result.
    /// dmgObject.number keeps the pre-mitigation value as the baseline for the mitigated count,
    /// while the local number carries the running total.
    /// </summary>
    private float DealDamage(TakeDamageObject dmgObject, bool ignoreCurCharacterCheck = false)
    {
        // && binds tighter than ||, so VoidShroud zeroes the hit on its own. FREEZE zeroes it
        // unless the ability sets IgnoreFreeze, and a hit with no ability counts as not ignoring
        // it. Flat injury damage added later still applies.
        if (HasBuff("VoidShroud") || HasDebuff(ResistType.FREEZE) && (dmgObject.attackAbility == null || !dmgObject.attackAbility.IgnoreFreeze))
        {
            dmgObject.number = 0;
        }

        float numTaken = 0f;
        // HP snapshot taken before any change. It is compared with HP after the hit to tell a drop
        // to zero apart from a hit on someone already down.
        float hpPercentReceived = GetCurrentSubStat(CharacterSubStats.HP);
        // The HP fraction before the hit is what gates injury chances further down.
        float initHpPercent = GetCurStatPercent(CharacterSubStats.HP);
        bool wasItACrit = false;
        float numMitigated = 0f;
        bool knockedDown = false;
        bool endTurn = false;

        BaseSkill attackThatHurtUs = null;
        List<ResistType> debuffsToRemove = new List<ResistType>();
        // Debuffs that react to being hit are collected first and removed afterwards by type, so
        // the list is not modified while it is being walked.
        for (int i = 0; i < mDebuffs.Count; i++)
        {
            if (mDebuffs[i].OnDamageReceived(dmgObject.attacker))
            {
                debuffsToRemove.Add(mDebuffs[i].Type);
            }
        }

        for (int i = 0; i < debuffsToRemove.Count; i++)
        {
            RemoveDebuffByType(debuffsToRemove[i]);
        }

        ResistType damageType = dmgObject.damageType;
        float number = dmgObject.number;
        BaseClass attacker = dmgObject.attacker;
        attackThatHurtUs = dmgObject.attackAbility;
        if (!knockedDown)
        {
            // Damage flagged as coming from the start of the turn is what later lets a knock-down
            // or death end this character's current turn.
            knockedDown = dmgObject.damageFromStartOfTurn;
        }

        if (!wasItACrit)
        {
            wasItACrit = dmgObject.didWeCrit;
            // EyeForAnEye: taking a crit forces this character's next attack to crit.
            if (wasItACrit && HasTrait(CharacterTrait.EyeForAnEye))
            {
                ForceNextAttackToCrit = true;
            }
        }

        // GiantSlayer multiplies by 1.5 when this character's current HP is higher than the
        // attacker's.
        if (attacker != null && attacker.HasTrait(CharacterTrait.GiantSlayer) &&
            GetCurrentSubStat(CharacterSubStats.HP) > attacker.GetCurrentSubStat(CharacterSubStats.HP))
        {
            number *= 1.5f;
        }

        // A self-hit only logs a warning; the damage still goes through.
        if (attacker != null && UNIQUE_ID == attacker.UNIQUE_ID)
        {
            Debug.LogWarning(
                "An ability is potentially messed up. Check in the DoAbility function where it calls target. TakeDamage and make sure the 3rd parameter is the user not the target. This should only happen if they  are hitting themselves (like the anguished exploding)");
        }

        number = DoExtraTraitChecks(dmgObject, number);

        // Ranged or spell damage is halved when the attacker is not channeling, stands in a
        // neighbouring cell with a unit, and this character lacks the Amulet of Stillness.
        if (attackThatHurtUs != null && attacker != null && attacker.StageObject != null)
        {
            if (!attacker.IsChanneling() &&
                (attackThatHurtUs.CurrentSkillTypeClassification == SkillTypeClassification.RANGE_DMG ||
                 attackThatHurtUs.CurrentSkillTypeClassification ==
                 SkillTypeClassification.SPELL_DMG) &&
                StageObject.Cell.GetValidCellNeighboursWithUnits().Contains(attacker.StageObject.Cell) && !CheckForAmuletOfStillness())
            {
                number *= 0.5f;
            }
        }

        // The status multipliers stack multiplicatively in this order. For example, 100 damage
        // that is resisted (75) and then MARKED (1.2) ends at 90.
        if (AreWeResistant(damageType))
        {
            number *= .75f;
        }

        if (AreWeVulnerable(damageType))
        {
            number *= BaseSkill.GetVulnerableDamageIncrease();
        }
        
        if(HasDebuff("Ambushed"))
        {
            // Ambushed adds 15%, or 10% once the guild has the "ambushAvoidance2" perk.
            if(GuildManager.Instance.Upgrades.HasPerkById("ambushAvoidance2"))
            {
                number *= 1.1f;
            } 
            else
            {
                number *= 1.15f;
            }
        }


        // Immunity zeroes the running number. MARKED and WET below then multiply zero, and damage
        // boosters compute their extra from it.
        if (dmgObject.canWeBeImmune)
        {
            if (AreWeImmune(damageType))
            {
                number = 0f;
            }
        }

        if (HasDebuff(ResistType.MARKED))
        {
            number *= 1.2f;
        }

        if (HasDebuff(ResistType.WET) && damageType == ResistType.LIGHTNING)
        {
            number *= 1.5f;
        }

        // Only good guys run the gear damage check.
        if (IsGoodGuy)
        {
            number = Gear.TakingDamageGearCheck(dmgObject, number);
        }

        if (attacker != null)
        {
            float extraDmg = 0f;
            // Each damage booster adds a share of the current number as extra damage, using the
            // booster's own damage type for resistance and vulnerability. For example, 100 damage
            // with a 0.2 fire booster against a fire-resistant target adds 15, for 115 in total.
            foreach (DamageBooster db in attacker.mDamageBoosters)
            {
                float newDmg = number * db.DmgBoostPercent;
                if (AreWeResistant(db.DmgType))
                {
                    newDmg *= .75f;
                }
                if(AreWeVulnerable(db.DmgType))
                {
                    newDmg *= BaseSkill.GetVulnerableDamageIncrease();
                }
                extraDmg += newDmg;
            }
            number += extraDmg;
            
            // Backstabber multiplies by 1.3 after the boosters have been added, so the extra
            // damage is scaled too.
            if (StageObject.IsFlanked && attacker.HasTrait(CharacterTrait.Backstabber))
            {
                number *= 1.3f;
            }
        }
        
        // Listeners to the damage event write into DmgMitigation, so it must be zeroed before the
        // trigger and read right after it.
        DmgMitigation = 0f;
        EventManager.Instance.TriggerBaseClassDamageEvent(this, attackThatHurtUs, number);
        number -= DmgMitigation;

        // Mitigation counts everything removed so far against the incoming number. For example,
        // 100 reduced to 75 logs 25. Amplified hits make this negative, and then nothing is
        // logged.
        numMitigated += Utility.RoundToInt(dmgObject.number - number);
        numTaken += number;

        // Injuries on this character can add bleed or extra damage on each hit; InjuriesManager
        // decides which of these effects apply.
        InjuryEffectEnum[] injuryEffectEnum = new[]
        {
            InjuryEffectEnum.ChanceToBleed, InjuryEffectEnum.ChanceToDieOnHit,
            InjuryEffectEnum.ChanceToLoseTurnOnHit, InjuryEffectEnum.TakeExtraDamageFromHit,
            InjuryEffectEnum.TakeExtraDamagePercentFromHit
        };

        List<InjuryEffectReasonObject> reasons = InjuriesManager.Instance.HandleLogic(injuryEffectEnum, this);

        foreach (InjuryEffectReasonObject r in reasons)
        {
            switch (r.InjuryEffect.TypeEnum)
            {
                case InjuryEffectEnum.ChanceToBleed:
                    // Range(0, 100) returns 0 to 99, and each roll is compared with <= against the
                    // effect amount.
                    if (UnityEngine.Random.Range(0, 100) <= r.InjuryEffect.AmountInt)
                    {
                        AddDebuff(new DebuffBleed(this, null, 99));
                    }

                    break;
                case InjuryEffectEnum.TakeExtraDamageFromHit:
                    Debug.Log($"Injury caused extra dmg of {r.InjuryEffect.Amount}");
                    numTaken += r.InjuryEffect.Amount;
                    break;
                case InjuryEffectEnum.TakeExtraDamagePercentFromHit:
                    Debug.Log($"Injury caused extra dmg percent of {r.InjuryEffect.Amount}");
                    // The percentage is applied to numTaken including any flat extra handled
                    // earlier in the list. For example, 40 plus 10 flat, then 0.25, gives 62.5.
                    numTaken += numTaken * r.InjuryEffect.Amount;
                    break;
                case InjuryEffectEnum.ChanceToDieOnHit:
                    break;
            }
        }

        // Cover only matters for abilities whose line-of-sight requirement is EITHER. A partially
        // blocked cell halves the damage. Otherwise, a ranged or spell hit from an enemy on a good
        // guy triggers full-damage dialogue, except during the forced tutorial.
        if (StageObject != null && StageObject.Cell != null && attackThatHurtUs != null &&
            attackThatHurtUs.RequiresLineOfSight == AIMaster.AILineOfSight.EITHER)
        {
            if (CombatEngineTIO.Instance.IsPartiallyBlockedCell(StageObject.Cell))
            {
                numTaken *= .5f;
            }
            else if (attackThatHurtUs.CurrentSkillTypeClassification == SkillTypeClassification.RANGE_DMG ||
                     attackThatHurtUs.CurrentSkillTypeClassification == SkillTypeClassification.SPELL_DMG)
            {
                if (IsGoodGuy && !attackThatHurtUs.Caster.IsGoodGuy &&
                    !CombatEngineTIO.Instance.IsForcedTutorialActive)
                {
                    EventManager.Instance.TriggerDynamicDialogueEvent(
                        DialogueTriggerEnum.HIT_BY_RANGED_ATK_FULL_DMG, this);
                }
            }
        }

        // DamageControl halves damage between two good guys.
        if (attacker != null && attacker.IsGoodGuy && IsGoodGuy && attacker.HasTrait(CharacterTrait.DamageControl))
        {
            numTaken *= 0.5f;
        }
        
        numTaken = DamageReductionCalculation(numTaken, true);
        if (!dmgObject.ignoresDefense)
        {
            // Defense works as a percentage reduction after armor penetration, floored at zero.
            // For example, 100 damage, 30 DEF and 10 penetration gives 20% and 80 damage.
            float defense = GetCurrentSubStat(CharacterSubStats.DEF);

            // With defense of 20 or less, an attacker whose Hone buff has IgnoreDefSometimes set
            // drops defense to 0, which skips the reduction.
            if (defense <= 20f && dmgObject.attacker != null)
            {
                if (dmgObject.attacker.CurrentBuffs.Find(d => d != null && d.UniqueNameId == "Hone") != null)
                {
                    var buffHone = dmgObject.attacker.CurrentBuffs
                        .Find(d => d.UniqueNameId == "Hone") as BuffHone;
                    if (buffHone != null && buffHone.IgnoreDefSometimes)
                    {
                        defense = 0;
                        Debug.Log("Hone is making us ignore defense!");
                    }
                }
            }

            if (defense > 0)
            {
                if (attacker != null)
                {
                    float fArmorPenetration = attacker.Gear.AddEnchantmentBonusOfType(EnchantmentEffect.ArmorPenetration);
                    defense -= fArmorPenetration;
                }

                defense = Mathf.Max(0, defense);

                numTaken -= numTaken * (defense / 100f);
            }
        }

        if (IsGoodGuy)
        {
            // Gear sees the damage after defense but before overshields.
            Gear.InformOfFinalDamageTaken(dmgObject, numTaken);
        }

        // Overshield listeners report absorbed damage through OvershieldMitigated; it is reset
        // first and clamped at zero, and bypassShields skips the event entirely.
        OvershieldMitigated = 0f;
        if (!dmgObject.bypassShields)
        {
            EventManager.Instance.TriggerBaseClassCheckForOvershield(this, attackThatHurtUs, numTaken);
        }
        
        OvershieldMitigated = Mathf.Max(0f, OvershieldMitigated);
        numTaken -= OvershieldMitigated;

        if (OvershieldMitigated > 0f)
        {
            AddStatusText($"{Utility.DamageShieldIcon}{Utility.RoundToInt(OvershieldMitigated)}");
        }

        // The HP change, logging, knock-down and death checks, injuries, Thorns and LifeDrain only
        // run when some damage remains. The trait debuffs and LastChance below run for zero-damage
        // hits too.
        if (numTaken > 0f)
        {
            PlayerStatsUI playerStatsUI = CombatEngineTIO.Instance.GetPlayerStatsUI(this);
            if (playerStatsUI != null)
            {
                playerStatsUI.OnTakeDamage();
            }

            if (wasItACrit)
            {
                // A crit adds one stagger when the attacker's gear has StaggerOnCrit; the camera
                // shake is the same in both branches.
                if (attacker != null && attacker.Gear.HasEnchantmentEffect(EnchantmentEffect.StaggerOnCrit))
                {
                    AddDebuff(new DebuffStaggered(this, null, 1));
                }

                CameraAnimManager.Instance.AddCameraShake(CameraAnimManager.GetCamera().transform.position,
                    12f, .5f);
            }
            else
            {
                CameraAnimManager.Instance.AddCameraShake(CameraAnimManager.GetCamera().transform.position,
                    12f, .5f);
            }

            int roundedDamage = Utility.RoundToInt(numTaken);

            // The per-turn tally uses the amount before the attack-of-opportunity, leech, True Arc
            // and Coat of Mirrors adjustments below.
            DamageReceivedSinceLastTurn += roundedDamage;

            if (attacker != null)
            {
                CombatLog.Instance.Log(
                    $"{attacker.CharacterInfo.FirstLastName} attacks {CharacterInfo.FirstLastName} for {roundedDamage} [{dmgObject.damageType.ToString()}] damage");
            }

            if (numMitigated > 0)
            {
                CombatLog.Instance.Log($"{CharacterInfo.FirstLastName} mitigated {numMitigated} damage");
            }

            // A character already at or below 0 HP takes no further HP loss. A good guy loses a
            // bleedout pip instead.
            if (GetSubStat(CharacterSubStats.HP).BaseValue <= 0f)
            {
                if (IsGoodGuy)
                {
                    ModifyCurrentBleedoutPips(-1);
                    AddStatusText("-1 Bleedout point");
                    CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
                }
            }
            else
            {
                // AoOReduction enchantments multiply together only during an attack of
                // opportunity. A good-guy default attack with Leeching heals the attacker by
                // damage × mult × ValueB and then scales this hit by ValueA. For example, 40
                // damage with ValueB 0.1 heals 4.
                float mult = 1f;
                if (CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
                {
                    foreach (var gearEnchantmentEffect in Gear.GetEnchantmentEffects(EnchantmentEffect.AoOReduction))
                    {
                        mult *= gearEnchantmentEffect.ValueA;
                    }
                }

                if (attacker != null && attacker.IsGoodGuy && attacker.GetDefaultAttack() == dmgObject.attackAbility)
                {
                    var leechingEffect = attacker.Gear.GetFirstInstanceOfEnchantmentEffect(EnchantmentEffect.Leeching);
                    if (leechingEffect != null)
                    {
                        attacker.HealSelf((int) (numTaken * mult * leechingEffect.ValueB), true, true);
                        mult *= leechingEffect.ValueA;
                    }
                }

                numTaken *= mult;

                if (dmgObject.attackAbility != null && IsGoodGuy)
                {
                    // The first neighbour found with a True Arc Shield takes half the hit, or all
                    // of a LIGHTNING hit, unless that neighbour cast the attack.
                    BaseClass companionWithTrueArcShield = null;
                    foreach (Cell c in StageObject.Cell.GetValidCellNeighboursWithUnits())
                    {
                        if (c.Unit.CharacterClass.CheckForTrueArcShield())
                        {
                            companionWithTrueArcShield = c.Unit.CharacterClass;
                            break;
                        }
                    }

                    if (companionWithTrueArcShield != null && dmgObject.attackAbility.Caster != companionWithTrueArcShield)
                    {
                        companionWithTrueArcShield.AddStatusText("True Arc Shield");
                        float trueArcDamage = numTaken * .5f;

                        if (dmgObject.damageType == ResistType.LIGHTNING)
                        {
                            trueArcDamage = numTaken;
                            numTaken = 0;
                        }
                        else
                        {
                            numTaken = trueArcDamage;
                        }

                        LegendaryItemManager.DoTrueArcDamage(trueArcDamage, companionWithTrueArcShield, dmgObject.damageType);
                    }
                }
                
                if (dmgObject.attackAbility != null && CheckForCoatOfMirrors())
                {
                    // Coat of Mirrors moves 25% of the hit away and passes 25% times the neighbour
                    // count on to the legendary handler. For example, 40 damage with 2 neighbours
                    // leaves 30 taken and passes 20.
                    List<BaseClass> adjacents = new List<BaseClass>();
                    
                    foreach (Cell c in StageObject.Cell.GetValidCellNeighboursWithUnits())
                    {
                        adjacents.Add(c.Unit.CharacterClass);
                    }

                    if (adjacents.Count > 0)
                    {
                        AddStatusText("Coat Of Mirrors");
                        float mirroredDamage = numTaken * 0.25f;
                        numTaken *= 0.75f;
                        LegendaryItemManager.DoCoatOfMirrorsAdjacentDamage(mirroredDamage * adjacents.Count, 
                            adjacents, dmgObject.damageType);
                    }
                }

                // The cast to int truncates, so fractional damage is dropped.
                ModifyHP(-((int) numTaken), true);
            }

            float maxHP = GetSubStat(CharacterSubStats.HP).GetMaxHP();
            // Hate scales with the fraction of max HP lost, measured after every redirection
            // above.
            float fractionOfMaxHpTaken = numTaken / maxHP;
            if (dmgObject.attacker != null)
            {
                dmgObject.attacker.OnDamageDealt(Utility.RoundToInt(numTaken), this, attackThatHurtUs);
                AddHate(fractionOfMaxHpTaken, dmgObject.attacker, false);
            }

            CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);

            // Three outcomes follow: dead; dropped from above 0 to 0 or below, which is the
            // knock-down path; or survived.
            float hp = GetSubStat(CharacterSubStats.HP).BaseValue;
            if (!IsAlive)
            {
                // When start-of-turn damage takes down the character whose turn it is, the turn is
                // ended at the very end of this method, after all other effects.
                if (knockedDown && CombatEngineTIO.Instance.GetCurrentCharactersTurn() == this)
                {
                    endTurn = true;
                }

                _TookDamageAndDied(attacker, wasItACrit);
            }
            else if (hpPercentReceived > 0f && hp <= 0f)
            {
                if (knockedDown && CombatEngineTIO.Instance.GetCurrentCharactersTurn() == this)
                {
                    endTurn = true;
                }

                // Only good guys enter the knocked-down state; they lose a pip, and running out of
                // pips sends them to the death path.
                bool shouldBeKnockedDown = IsGoodGuy && hp <= 0f;
                SetAnimBool("IsKnockedDown", shouldBeKnockedDown);

                if (IsGoodGuy)
                {
                    ModifyCurrentBleedoutPips(-1);
                    AddStatusText("-1 Bleedout point");
                    CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
                }

                if (CurrentBleedOutPips <= 0)
                {
                    _TookDamageAndDied(attacker, wasItACrit);
                }
                else if (shouldBeKnockedDown && IsGoodGuy)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.ChracterKnockedDown);
                    ApplyRandomInjuryToBodyPart(false);
                    PartyManager.Instance.AlterRelationshipForEntireParty(this,
                        RelationshipAlteringEvent.PLAYER_KNOCKED_OUT);
                    // The knocked-out dialogue is deferred by one frame and only plays if the
                    // character is still alive.
                    SystemsManager.Instance.StartChildCoroutine(_allyKnockedDownEvent());
                    EventManager.Instance.TriggerCharacterKnockedOutEvent(this);
                }
            }
            else
            {
                SetAnimBool("IsKnockedDown", IsGoodGuy && hp <= 0f);

                if (IsGoodGuy)
                {
                    if (hp > 0f && GetCurrentSubStat(CharacterSubStats.HP) < 0.5f)
                    {
                        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.LOW_HEALTH, this);
                        DynamicDialogueManager.Instance.PlayDialogue();
                    }

                    if (wasItACrit)
                    {
                        EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ALLY_IS_CRIT, this);
                        DynamicDialogueManager.Instance.PlayDialogue();
                    }
                }

                if (dmgObject.showTakeDamageAnim)
                {
                    SetTriggerAnim("TakeDamage", ignoreCurCharacterCheck);
                }
                else
                {
                    FlashColor(Color.red, 0.1f);
                }

                EventManager.Instance.TriggerOnTakeDamageAndSurvived(this, attacker);
            }

            if (attackThatHurtUs != null && !attackThatHurtUs.HandleTargetTakingDamageSoundOverride)
            {
                PlayTakeDamageSound();
            }

            if (IsGoodGuy)
            {
                // Injury chance: a crit starts at 60. Frail adds 20 on a crit or 2.5 otherwise,
                // the injury-prone time mod adds 20 or 1, and existing injuries add 1 if bandaged
                // or 2 if not. For example, a Frail non-crit with a bandaged injury reaches 3.5
                // before rounding.
                float chanceForInjury = wasItACrit ? 60 : 0;

                if (HasTrait(CharacterTrait.Frail))
                {
                    chanceForInjury += wasItACrit ? 20f : 2.5f;
                }

                if (TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.INJURY_PRONE))
                {
                    chanceForInjury += wasItACrit ? 20 : 1;
                }

                if (GetInjuries().Count > 0)
                {
                    chanceForInjury += IsBandaged ? 1 : 2;
                }

                float minHpPercentBeforeInjury = .5f;

                var enchantmentEffect = Gear.GetFirstInstanceOfEnchantmentEffect(EnchantmentEffect.InjuryProtection);
                if (enchantmentEffect != null)
                {
                    minHpPercentBeforeInjury = enchantmentEffect.ValueA;
                }

                // Injuries only roll when HP before the hit was under the threshold, which is 0.5
                // or the InjuryProtection ValueA, and easing is off.
                if (initHpPercent >= minHpPercentBeforeInjury || SystemsManager.Instance.DifficultyOptions.IsEasingEnabled)
                {
                    chanceForInjury = 0;
                }

                if (InjuriesManager.Instance.InjuriesEnabled && chanceForInjury > 0 &&
                    UnityEngine.Random.Range(0, 100) <= Utility.RoundToInt(chanceForInjury))
                {
                    // A second roll picks a laceration with LacerationChance; otherwise a random
                    // body-part injury is applied.
                    if (UnityEngine.Random.Range(0, 100) <= Utility.RoundToInt(InjuriesManager.Instance.LacerationChance * 100f))
                    {
                        ApplyLacerationToRandomBodyPart();
                    }
                    else
                    {
                        ApplyRandomInjuryToBodyPart(true);
                    }
                }

                AddStatusText($"{Utility.RoundToInt(numTaken)}", StatusEffectType.DMG_TXT, damageType, "");
            }
            else
            {
                AddStatusText($"{Utility.RoundToInt(numTaken)}", StatusEffectType.DMG_TXT, damageType, "");
            }

            if (attackThatHurtUs != null)
            {
                if (HasTrait(CharacterTrait.Thorns))
                {
                    // Thorns reflects 20% to an adjacent caster as damage with no skill, so the
                    // reflected hit cannot trigger Thorns again.
                    if (attackThatHurtUs.Caster.StageObject.Cell.GetValidCellNeighbours().Contains(StageObject.Cell))
                    {
                        attackThatHurtUs.Caster.TakeDamage(null, null, dmgObject.damageType, numTaken * 0.2f, this, false, false, true, false, false, true);
                        AddStatusText("Thorns");
                    }
                }

                attackThatHurtUs.InformFinalDamageAmountDealt(this, numTaken);

                // LifeDrain heals the caster by a quarter of the final damage, rounded.
                if (attackThatHurtUs.Caster.HasTrait(CharacterTrait.LifeDrain))
                {
                    attackThatHurtUs.Caster.HealSelf(Mathf.RoundToInt(numTaken * 0.25f));
                }
            }
        }

        if (dmgObject.attackAbility != null && dmgObject.attackAbility.Caster != null)
        {
            // | is a non-short-circuit OR that binds looser than <=, so the trait is required and
            // then either a roll of 25 or less or a crit applies the debuff. The roll is made even
            // on a crit.
            if (dmgObject.attackAbility.Caster.HasTrait(CharacterTrait.ArmorBreaker) &&
                UnityEngine.Random.Range(0, 100) <= 25 | wasItACrit)
            {
                AddDebuff(new DebuffSunderedArmor(this, null, 1, 10));
            }

            if (dmgObject.attackAbility.Caster.HasTrait(CharacterTrait.GrieviousStrikes) &&
                UnityEngine.Random.Range(0, 100) <= 25 | wasItACrit)
            {
                AddDebuff(new DebuffGreviousWounds(this, 3));
            }

            if (dmgObject.attackAbility.Caster.HasTrait(CharacterTrait.BleedingStrikes) &&
                UnityEngine.Random.Range(0, 100) <= 25 | wasItACrit)
            {
                AddDebuff(new DebuffBleed(this, null, 99));
            }

            if (dmgObject.attackAbility.Caster.HasTrait(CharacterTrait.WeakeningStrikes) &&
                UnityEngine.Random.Range(0, 100) <= 25 | wasItACrit)
            {
                AddDebuff(new DebuffWeaken(this, null, 3));
            }

            if (dmgObject.attackAbility.Caster.HasTrait(CharacterTrait.StaggeringStrikes) &&
                UnityEngine.Random.Range(0, 100) <= 25 | wasItACrit)
            {
                AddDebuff(new DebuffStaggered(this, null, 1));
            }
        }

        // LastChance fires once while CanDoLastChance is true: at 10% HP or less it grants a
        // 3-round overshield of half max HP, cast by this character, so its own MENDING adds to
        // it.
        if (IsAlive && HasTrait(CharacterTrait.LastChance) && GetCurStatPercent(CharacterSubStats.HP) <= 0.1f && CanDoLastChance)
        {
            CanDoLastChance = false;
            ApplyOvershield(3, GetMaxSubStat(CharacterSubStats.HP) * .5f, this);
        }

        OnTakeDamageFinished(numTaken > 0, attacker, attackThatHurtUs);

        if (endTurn)
        {
            // The turn is advanced only after the hooks and UI work above have run.
            CombatEngineTIO.Instance.GoToNextTurn(this, 0);
        }

        CombatEngineTIO.Instance.RefreshTargetUI();
        return numTaken;
    }

    /// <summary>
    /// Overridable hook that runs after every DealDamage call, told whether any damage remained.
    /// </summary>
    public virtual void OnTakeDamageFinished(bool didWeTakeDmg, BaseClass bc, BaseSkill skill)
    {
        
    }

    IEnumerator _allyKnockedDownEvent()
    {
        yield return null;
        if (IsAlive)
        {
            EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ALLY_KNOCKED_OUT, this);
            DynamicDialogueManager.Instance.PlayDialogue();
        }
    }

    /// <summary>
    /// A good guy at 0 HP is knocked down but can still be alive until the bleedout pips run out.
    /// </summary>
    public bool IsKnockedDown => GetSubStat(CharacterSubStats.HP).BaseValue <= 0f;
    
    private void _TookDamageAndDied(BaseClass attacker, bool wasItACrit)
    {
        // A successful death save from either source cancels everything below, including the kill
        // credit.
        if (CheckForDeathSave() || CheckForDeathSaveFromLegendary())
        {
            return;
        }

        if (attacker != null)
        {
            attacker.AddToKillCount(this);
        }
        
        // Savage attackers always cause a violent death. Otherwise the roll of 0 to 99 succeeds at
        // 7 plus the console's extra chance or less. The check is skipped if a violent death is
        // already set.
        if (!ShowViolentDeath && CanShowViolentDeath && attacker != null)
        {
            if (attacker.HasTrait(CharacterTrait.Savage))
            {
                ShowViolentDeath = true;
            }
            else
            {
                ShowViolentDeath = UnityEngine.Random.Range(0, 100) <= 7f + ConsoleInitializer.AdditionalViolentDeathChanceVar;
            }
        }

        if (CanBleed && !ShowViolentDeath)
        {
            CombatEngineTIO.Instance.ShowDeathBloodSpray(StageObject);
        }

        _OnDeath();

        if (attacker != null)
        {
            if (wasItACrit)
            {
                // CritsHealSelf values are summed, so two 0.1 effects heal 20% of the attacker's
                // max HP on a crit kill.
                float healthBonus = attacker.Gear.GetEnchantmentEffects(EnchantmentEffect.CritsHealSelf)
                    .Sum(d => d.ValueA);
                if (healthBonus > 0)
                {
                    attacker.ModifyHP(
                        (int) (attacker.GetMaxSubStat(CharacterSubStats.HP) * healthBonus), false);
                }
            }
            
            CombatEngineTIO.Instance.GenerateSpirit(attacker, SpiritChangeAction.MADE_KILLING_BLOW);
        }
    }

    /// <summary>
    /// Adds each hit's final damage to the attacker's running total.
    /// </summary>
    public virtual void OnDamageDealt(int totalDamageTaken, BaseClass target, BaseSkill abilityUsed)
    {
        TotalDamageDealt += Utility.RoundToInt(totalDamageTaken);
    }

    /// <summary>
    /// The base class has no death save; overrides can return true to cancel a death.
    /// </summary>
    public virtual bool CheckForDeathSave()
    {
        return false;
    }
}
