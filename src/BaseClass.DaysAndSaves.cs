/*
 * Runs a character's daily upkeep and also holds combat helpers, trait rules, fatigue changes and
 * the save/load pair. Each day, injuries heal or worsen, timed traits expire and fatigue counts
 * down. From age 40 birthday milestones fire, and from 50, when aging is enabled, the character
 * rolls for retirement and, past 60, for death. SaveData and LoadData must write and read the same
 * fields in the same order. LoadData also branches on the save file's version number to read or
 * convert older layouts, then recomputes unspent ability points from level and unlocked upgrades.
 */
using Steamworks;
using System.Collections.Generic;
using System.Linq;
using TIO.Quests;
using UnityEngine;

public partial class BaseClass
{
    /// <summary>
    /// Pairs a column and a row of the combat grid into one value.
    /// </summary>
    public class DesiredCombatPos
    {
        public CombatPositionCol Col;
        public CombatPositionRow Row;

        public DesiredCombatPos(CombatPositionCol c, CombatPositionRow r)
        {
            Col = c;
            Row = r;
        }
    }

    /// <summary>
    /// Carries one damage event to the code that applies it. The flag defaults (ignoresDefense and
    /// bypassShields false, showTakeDamageAnim and canWeBeImmune true) let callers set only the
    /// flags that differ from an ordinary hit.
    /// </summary>
    public class TakeDamageObject
    {
        public ResistType damageType;
        public float number;
        public BaseClass attacker;
        public bool didWeCrit;
        public BaseSkill attackAbility;
        public DebuffBase debuffThatHurtUs;
        public bool damageFromStartOfTurn;
        public bool ignoresDefense = false;
        public bool bypassShields = false;
        public bool showTakeDamageAnim = true;
        public bool canWeBeImmune = true;
    } 

    /// <summary>
    /// Returns true only when the character dies of old age during this call; retirement and every
    /// other outcome return false. Healed and worsening injuries are collected first and handled
    /// after the loop, so the index loop does not run over a list that RemoveInjury or
    /// ApplyInjuryToBodyPart may change.
    /// </summary>
    public bool AdvanceDay()
    {
        List<BodyPartLocationEnum> toRemove = new List<BodyPartLocationEnum>();
        List<BodyPartLocationEnum> toApply = new List<BodyPartLocationEnum>();
        int today = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        bool gotTreatment = false;
        for (int i = 0; i < mInjuryList.Count; ++i)
        {
            int daysHealed = 0;
            // At most one injury heals per day under treatment: the first IS_BEING_TREATED injury
            // in list order gets one day, and the rest get zero. With two treated injuries, only
            // the earlier one in mInjuryList advances its healing.
            if (!gotTreatment && mInjuryList[i].Status == InjuryStatus.IS_BEING_TREATED) {
                daysHealed = 1;
                gotTreatment = true;
            }
            // The injury's own AdvanceDay runs before Status is read, so the checks below see
            // today's outcome.
            mInjuryList[i].AdvanceDay(daysHealed);

            BodyPartInjuryTier bodyPartInjury = mInjuryList[i];
            //if they are finished healing, just remove, OR 
            if (bodyPartInjury.Status == InjuryStatus.FINISHED_HEALING)
            {
                UnityEngine.Debug.Log(CharacterInfo.FirstLastName + "'s injury was healed : " + bodyPartInjury.InjuryLabel);
                toRemove.Add(bodyPartInjury.TypeEnum);
            }  
            //otherwise roll the dice on if we are getting worse
            else if(bodyPartInjury.Status == InjuryStatus.GETTING_WORSE)
            {
                UnityEngine.Debug.Log(CharacterInfo.FirstLastName + "'s injury got worse : " + bodyPartInjury.InjuryLabel);
                toApply.Add(bodyPartInjury.TypeEnum);
            }           
        }

        for (int i = 0; i < toRemove.Count; i++)
        {
            RemoveInjury(toRemove[i]);
        }

        for (int i = 0; i < toApply.Count; i++)
        {
            //We want to take into account our new injury's offset when we roll for the injury tier again. 
            ApplyInjuryToBodyPart(toApply[i], true);
        }

        for (int i = 0; i < mTraits.Count; ++i)
        {
            // An ExpireDate of -1 marks a permanent trait, as AddTrait sets it. The strict
            // comparison removes a trait the day after its ExpireDate: a trait expiring on day 105
            // goes on day 106.
            if (mTraits[i].ExpireDate != -1 && today > mTraits[i].ExpireDate)
            {
                RemoveTrait(mTraits[i]);
                // Removal shifts later traits down one slot, so the index steps back to avoid
                // skipping the next trait.
                --i;
            }
        }

        // Fatigue drops one day per call, with a floor of zero. OnFatigueEnded fires only on the
        // step from positive to zero, not on every day spent at zero.
        bool hadFatigue = FatigueDays > 0;
        FatigueDays = Mathf.Max(0, FatigueDays - 1);
        if (FatigueDays == 0 && hadFatigue)
        {
            OnFatigueEnded();
        }

        int age = CharacterInfo.GetAge();
        bool isBirthday = CharacterInfo.IsTodayOurBirthday();
        // The birthday check makes this fire once, on the 40th birthday, rather than every day of
        // that year.
        if (age == 40 && isBirthday)
        {
            _EnterOldAge();
        }
        if (age >= 50)
        {
            if (age == 50 && CharacterInfo.IsTodayOurBirthday())
            {
                _EnterElderlyAge();
                if (SystemsManager.Instance.DifficultyOptions.AgingEnabled)
                {
                    EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.IS_GETTING_OLD, this);
                    DynamicDialogueManager.Instance.PlayDialogue();
                }
            }

            // Unity's integer Random.Range excludes the upper bound, so the die is 0..999 and
            // compares against a per-mille threshold below. It is rolled every day, even when the
            // check is not due.
            int ageDice = UnityEngine.Random.Range(0, 1000);
            if (SystemsManager.Instance.DifficultyOptions.AgingEnabled && WorldInfo.Instance.CurrentDaySinceStartOfTime >= NextCheckForRetirementDay)
            {
                // Lifer and FitnessFreak raise the retirement age threshold, and FlashInThePan
                // lowers it. The bonuses add, so Lifer with FitnessFreak gives 15.
                int traitBonus = HasTrait(CharacterTrait.Lifer) ? 10 : 0;
                if (HasTrait(CharacterTrait.FitnessFreak))
                {
                    traitBonus += 5;
                }
                if(HasTrait(CharacterTrait.FlashInThePan))
                {
                    traitBonus -= 15;
                }

                // The next check is 30..119 days out, minus age and InjuryPoints. At age 70 with
                // 10 InjuryPoints the offset is -50..39, so the next check day can already be past
                // and the check can run again the next day.
                NextCheckForRetirementDay = WorldInfo.Instance.CurrentDaySinceStartOfTime + UnityEngine.Random.Range(30, 120) + -(age + InjuryPoints);
                // The chance is (age - (65 + bonus)) * 10 + InjuryPoints out of 1000. At age 70
                // with no traits and 0 InjuryPoints it is 50, a 5% chance. With Lifer it is -50,
                // so there is no chance. With FlashInThePan it is 200, a 20% chance.
                if (ageDice < (age - (65 + traitBonus)) * 10 + InjuryPoints)
                {
                    Debug.Log(CharacterInfo.FirstLastName + " has decided to retire");
                    //Don't increment retired count, as TIO numbers are all based around number of active members. 
                    LeaveGuild(RetiredState.RETIRE);

                    // The sim stops before any message shows. The plain popup appears only when no
                    // scripted retirement scene was triggered.
                    WorldInfo.Instance.StopSim();
                    if (!ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_RETIREMENT))
                    {
                        GenPop popup = PopupManager.Instance.SpawnSimpleGenPop("Character Retirmenet", CharacterInfo.FirstLastName + " has retired at the age of " + age + ".");
                        popup.AddOkButton(delegate
                        {
                            popup.Shutdown();
                        });
                        popup.Show();
                    }
                }
            }
            //Wasn't able to roll retirement check, roll on a death roll. 
            if (SystemsManager.Instance.DifficultyOptions.AgingEnabled && age > 60 && WorldInfo.Instance.CurrentDaySinceStartOfTime >= NextCheckForDeathDay)
            {
                // The death check reschedules like the retirement check, but 30..89 days out,
                // minus age and InjuryPoints.
                NextCheckForDeathDay = WorldInfo.Instance.CurrentDaySinceStartOfTime + UnityEngine.Random.Range(30, 90) + -(age + InjuryPoints);
                // The chance is a percentage: age - 70 + InjuryPoints / 4. At age 80 with 20
                // InjuryPoints that is 15, so rolls 0..14 of 0..99 kill, a 15% chance. At 70 or
                // younger with no injuries the chance is zero or less.
                if (UnityEngine.Random.Range(0, 100) < age - 70 + InjuryPoints * .25f)
                {
                    Debug.Log(CharacterInfo.FirstLastName + " has died from old age");
                    // HP is zeroed before GuildManager.KillCharacter runs on this character.
                    GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = 0;
                    GuildManager.Instance.KillCharacter(this);
                    //Character will lose this fight when TIO checks to see if there are dudes key online, can't trigger it here cause this is an update delegate of in sim. 

                    GenPop popup = PopupManager.Instance.SpawnSimpleGenPop("Character Death", CharacterInfo.FirstLastName + " has died of old age at " + age + ".");
                    popup.AddOkButton();
                    popup.Show(true);

                    return true;
                }
            }


        }
        return false;
    }

    /// <summary>
    /// Heals by a large fixed amount and resets morale. AdvanceDay, OnRestAtInn and
    /// ForceEndToFatigue call it when fatigue reaches zero.
    /// </summary>
    public void OnFatigueEnded()
    {
        ModifyHP(999999, false);
        ResetMorale(false);
        Debug.Log(CharacterInfo.FirstLastName + "'s fatigue has ended.");
    }

    /// <summary>
    /// Returns 100 when a dodge is forced. Otherwise it returns the calculated EVA substat times a
    /// multiplier that starts at 1. Each matching injury effect subtracts its Amount from the
    /// multiplier, and the multiplier stops at 0. With effects of 0.2 and 0.3 the multiplier is
    /// 0.5, so EVA 40 gives 20.
    /// </summary>
    public virtual float GetBlockOrDodgeValue()
    {
        if (ForceDodgeNextAttack)
        {
            return 100;
        }
        List<InjuryEffectReasonObject> reasons = null;
        switch (EvasionSkill)
        {
            case global::EvasionSkill.Block:
                reasons = InjuriesManager.Instance.HandleLogic(new InjuryEffectEnum[] { InjuryEffectEnum.BlockReduction }, this);
                break;
            case global::EvasionSkill.Dodge:
                reasons = InjuriesManager.Instance.HandleLogic(new InjuryEffectEnum[] { InjuryEffectEnum.DodgeReduction }, this);
                break;
            // When EvasionSkill is neither Block nor Dodge, the error is logged and an empty list
            // leaves the multiplier at 1, giving full EVA.
            default:

                Debug.LogError("Our EvasionSkill needs to be set to block or dodge!");
                reasons = new List<InjuryEffectReasonObject>();
                break;

        }



        float multiplier = 1;
        foreach (var injuryEffect in reasons)
        {
            multiplier = Mathf.Max(0, multiplier - injuryEffect.InjuryEffect.Amount);

        }

        return GetSubStat(CharacterEnums.CharacterSubStats.EVA).CalculatedValue * multiplier;
    }

    /// <summary>
    /// Does nothing for targets that cannot be hit this way. The skill is chosen once and cached:
    /// the first WeaponAttack in mSkills, or else mSkills[0], so mSkills must not be empty if no
    /// WeaponAttack exists.
    /// </summary>
    public virtual void DoAttackOfOpportunity(BaseClass targetClass)
    {
        if (targetClass.CanBeHitWithAttackOfOpportunity == false)
        {
            return;
        }

        if (AttackOfOpportunitySkill == null)
        {
            for (int i = 0; i < mSkills.Count; ++i)
            {
                if (mSkills[i] is WeaponAttack)
                {
                    AttackOfOpportunitySkill = mSkills[i];
                    break;
                }
            }
            if (AttackOfOpportunitySkill == null)
            {
                AttackOfOpportunitySkill = mSkills[0];
            }            
        }
        // The in-progress flag is set before the skill is queued and performed against the
        // target's cell, so the combat engine can see that this attack is an attack of
        // opportunity.
        CombatEngineTIO.Instance.AttackOfOpportunityInProgress = true;

        //This is really "queueSkill"
        CombatEngineTIO.Instance.SetQueuedAbility(AttackOfOpportunitySkill);
        DoAbility(AttackOfOpportunitySkill.IdName, targetClass.StageObject.Cell);
    }

    /// <summary>
    /// Matches the character by UNIQUE_ID, not by reference. It returns CurrentHate plus TempHate,
    /// or 0 when the character is not in the hate list.
    /// </summary>
    public float GetHateOfCharacter(BaseClass character)
    {
        EnemyHateObject hateObj = mEnemyHateList.Find(e => e.Character.UNIQUE_ID == character.UNIQUE_ID);
        if (hateObj != null)
        {
            return hateObj.CurrentHate + hateObj.TempHate;
        }
        return 0;
    }

    public bool HasTrait(CharacterTrait trait)
    {
        return mTraits.Find(t => t.TraitEnum == trait) != null;
    }

    /// <summary>
    /// Returns true if we have any one trait in our traits list. 
    /// </summary>
    /// <param name="traits"></param>
    /// <returns></returns>

    public bool HasTraits(List<CharacterTrait> traits)
    {
        // An empty input list returns false.
        for (int i = 0; i < traits.Count; ++i)
        {
            if (mTraits.Find(t => t.TraitEnum == traits[i]) != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps the input order, and keeps any repeats in the input list.
    /// </summary>
    public List<CharacterTrait> GetTraitsWeHaveFromList(List<CharacterTrait> traits)
    {
        List<CharacterTrait> retvals = new List<CharacterTrait>();
        for (int i = 0; i < traits.Count; ++i)
        {
            if (mTraits.Find(t => t.TraitEnum == traits[i]) != null)
            {
                retvals.Add(traits[i]);
            }

        }
        return retvals;
    }

    public void RecalculateMaxHP()
    {
    }

    /// <summary>
    /// Adds the gear modifier to the stat-based HP, then applies the trait multipliers in turn.
    /// Giant gives ×1.1 and Sickly gives ×0.85, and they stack. For example, 200 HP with both
    /// traits gives 220, then 187.
    /// </summary>
    protected virtual int CalculateBaseHp()
    {
        float hp = GetSubStatValBasedOn(CharacterEnums.CharacterSubStats.HP);
        hp += Gear.GetSubStatModifier(CharacterEnums.CharacterSubStats.HP);
        if (HasTrait(CharacterTrait.Giant))
        {
            hp *= 1.1f;
        }
        if (HasTrait(CharacterTrait.Sickly))
        {
            hp *= .85f;
        }
        return Utility.RoundToInt(hp);
    }

    /// <summary>
    /// Returns null when no skill has that id.
    /// </summary>
    public BaseSkill GetSkillById(string id)
    {
        if( SkillsByName.TryGetValue( id, out BaseSkill skill ) )
        {
            return skill;
        }
        return null;
    }

    #region Traits Code




    /// <summary>
    /// A day count of -1 makes the trait permanent.
    /// </summary>
    public void AddTrait(CharacterTrait trait)
    {
        AddTrait(trait, -1);
    }

    /// <summary>
    /// Personality traits are exclusive: adding one first removes every personality trait already
    /// held. The addition is skipped if any conflicting trait is present, and by then the
    /// personality removal has already happened. Re-adding a held trait replaces its entry, and so
    /// its expiry date.
    /// </summary>
    public void AddTrait(CharacterTrait trait, int daysToLast)
    {
        if (CharacterTraitObject.PersonalityTraits.Contains(trait))
        {
            for (int i = 0; i < mTraits.Count; ++i)
            {
                if (CharacterTraitObject.PersonalityTraits.Contains(mTraits[i].TraitEnum))
                {
                    RemoveTrait(mTraits[i].TraitEnum);
                    --i;
                }
            }
        }
        List<CharacterTrait> ctraits = CharacterTraitObject.GetConflictingTraits(trait);

        // A second EyeLoss turns into Blind and drops the first EyeLoss. The EarLoss to Deaf case
        // below works the same way.
        if (trait == CharacterTrait.EyeLoss && HasTrait(CharacterTrait.EyeLoss) && HasTrait(CharacterTrait.Blind) == false)
        {
            RemoveTrait(mTraits.Find(d => d.TraitEnum == CharacterTrait.EyeLoss));
            trait = CharacterTrait.Blind;
        }
        if (trait == CharacterTrait.EarLoss && HasTrait(CharacterTrait.EarLoss) && HasTrait(CharacterTrait.Deaf) == false)
        {
            RemoveTrait(mTraits.Find(d => d.TraitEnum == CharacterTrait.EarLoss));
            trait = CharacterTrait.Deaf;
        }
        
        if (HasTraits(ctraits) == false)
        {
            // The expiry date is an absolute day: added on day 200 for 10 days gives ExpireDate
            // 210. AdvanceDay then removes the trait on day 211.
            CharacterTraitObject traitObj = new CharacterTraitObject()
            {
                TraitEnum = trait,
                ExpireDate = daysToLast == -1 ? -1 : WorldInfo.Instance.CurrentDaySinceStartOfTime + daysToLast
            };
            

            mTraits.RemoveAll(d => d.TraitEnum == trait);
            mTraits.Add(traitObj);
            if (CharacterInfo != null)
            {
                // The "is now" text is posted only for good guys with CharacterInfo set, while
                // RemoveTrait posts its text for anyone with CharacterInfo.
                if (IsGoodGuy)
                {
                    QuestAndDialogueLoader.Instance.InsertTextIntoScriptedEvent(CharacterInfo.FirstName + " is now " + Utility.TraitsIcon + " " + CharacterTraitObject.GetTraitDisplayName(traitObj.TraitEnum));
                }
            }
        }




    }

    /// <summary>
    /// Returns true when any injury still has days left before it worsens.
    /// </summary>
    public bool HasInjuryThatRequiresTreatment()
    {
        foreach (var a in GetInjuries())
        {
            if (a.DaysUntilInjuryWorsens > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes only the first entry with this trait, going through the object overload so the "no
    /// longer" text is posted.
    /// </summary>
    public void RemoveTrait(CharacterTrait trait)
    {
        for (int i = 0; i < mTraits.Count; ++i)
        {
            if (mTraits[i].TraitEnum == trait)
            {
                RemoveTrait(mTraits[i]);
                return;
            }
        }
    }

    public void RemoveTrait(CharacterTraitObject trait)
    {
        mTraits.Remove(trait);
        if (CharacterInfo != null)
        {
            QuestAndDialogueLoader.Instance.InsertTextIntoScriptedEvent(CharacterInfo.FirstName + " is no longer " + Utility.TraitsIcon + " " + CharacterTraitObject.GetTraitDisplayName(trait.TraitEnum));
        }
    }

    /// <summary>
    /// Subtracts the rest quality from the fatigue days, with a floor of zero. With 5 fatigue days,
    /// quality 3 leaves 2. Quality 7 leaves 0 and ends the fatigue.
    /// </summary>
    public void OnRestAtInn(int qualityOfRest)
    {
        bool hadFatigue = FatigueDays > 0;
        FatigueDays -= qualityOfRest;
        FatigueDays = Mathf.Max(0, FatigueDays);
        if (FatigueDays == 0 && hadFatigue)
        {
            OnFatigueEnded();
        }
    }

    /// <summary>
    /// Calls OnFatigueEnded even when the character had no fatigue.
    /// </summary>
    public void ForceEndToFatigue()
    {
        FatigueDays = 0;
        OnFatigueEnded();
    }

    #endregion


    /// <summary>
    /// Works only while the outfit index is unset (-1). It picks a random outfit palette, then
    /// takes the skin and hair palettes from the character's chosen face and hair portrait layers.
    /// If a layer id is not found, that palette index keeps its value.
    /// </summary>
    public void UpdateDefaultSkin()
    {
        if (CurrentOutfitPaletteIndex == -1)
        {
            CurrentOutfitPaletteIndex = UnityEngine.Random.Range(0, StageObject.PaletteSwapper.NumOutfitPalettes);
            PortraitDataObject p = DynamicDataManager.Instance.PortraitCustomizationImages[PortraitFaceTypeId];
            if(p.Images[PortraitLayerEnum.Face].TryGetValue( PortraitCustomizations[PortraitLayerEnum.Face], out XmlPortraitContent faceLayer ))
            {
                CurrentSkinPaletteIndex = faceLayer.Palette;
            }
            if (p.Images[PortraitLayerEnum.Hair].TryGetValue(PortraitCustomizations[PortraitLayerEnum.Hair], out XmlPortraitContent hairLayer))
            {
                CurrentHairPaletteIndex = hairLayer.Palette;
            }
        }
    }

    /// <summary>
    /// The days are scaled by the guild upgrade factor, then by 0.75 for WorkHorse, then rounded
    /// and added. The total is capped at 50. For example, 10 days with a factor of 0.8 gives 8, and
    /// WorkHorse makes it 6.
    /// </summary>
    public void AddFatigue(float daysFatigue)
    {
        daysFatigue *= GuildManager.Instance.Upgrades.GetFatigueReductionAmount();
        if (HasTrait( CharacterTrait.WorkHorse))
        {
            daysFatigue *= .75f;
        }
        FatigueDays += Utility.RoundToInt(daysFatigue);
        FatigueDays = Mathf.Min(50, FatigueDays);        
    }

    /// <summary>
    /// The write order here is the read order in LoadData. Adding, removing or moving a field means
    /// changing both methods, plus a version branch in LoadData for older files.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(UNIQUE_ID.ToString());
        CharacterInfo.SaveData(writer);
        writer.Write(SpecialId);
        writer.Write(mLoyalty);
        writer.Write(CurrentTemperment);
        writer.Write(mCurrentLevel);
        writer.Write(mXP);
        writer.Write(AbilityUpgradePoints);
        writer.Write(AttributePointsAvailable);
        writer.Write(TotalDamageDealt);
        writer.Write(TotalKills);
        Gear.SaveData(writer);
        // Only the count and each relationship's own data are written. LoadData gets each
        // dictionary key back from PlayerRelationship.LoadData.
        writer.Write(mRelationships.Count);
        foreach (var relationship in mRelationships)
        {
            relationship.Value.SaveData(writer);
        }

        Contract.SaveData(writer);
        writer.Write(Archetype);
        writer.Write(LastDayOfMission);
        writer.Write(NextCheckForRetirementDay);
        writer.Write(NextCheckForDeathDay);
        writer.Write(ShowViolentDeath);
        writer.Write(MainDamageType);

        writer.Write(IsBandaged);
        writer.Write(RetiredState);
        writer.Write(RetireDate);
        writer.Write(mTotalBleedOut);
        writer.Write(mCurrentBleedPips);
        writer.Write(InjuryPoints);

        //UI Stats
        writer.Write(CurrentLocation);
        writer.Write(DayJoinedGuild);
        writer.Write(NumMissions);
        writer.Write(CurrentHairPaletteIndex);
        writer.Write(CurrentSkinPaletteIndex);
        writer.Write(CurrentOutfitPaletteIndex);
        writer.Write(IsDead);
        writer.Write(LastDayKnockedDown);
        writer.Write(RestingAtInfirmary);
        writer.Write(mTraits.Count);
        foreach (var trait in mTraits)
        {
            // Each trait is written as ExpireDate then enum, the order LoadData reads them.
            writer.Write(trait.ExpireDate);
            writer.Write(trait.TraitEnum);
        }




        writer.Write(mTioStatObjects.Count);
        foreach (var stat in mTioStatObjects)
        {
            stat.SaveData(writer);
        }

        writer.Write(mInjuryList.Count);
        foreach (var injury in mInjuryList)
        {
            injury.SaveData(writer);
        }

        writer.Write(mTempResists.Count);
        foreach (var resist in this.mTempResists)
        {
            writer.Write(resist.Type);
            writer.Write(resist.TotalRounds);
            writer.Write(resist.CurrentRound);
        }
        writer.Write(mTempImmunity.Count);
        foreach (var resist in this.mTempImmunity)
        {
            writer.Write(resist.Type);
            writer.Write(resist.TotalRounds);
            writer.Write(resist.CurrentRound);
        }
        writer.Write(mTempVulnerability.Count);
        foreach (var resist in this.mTempVulnerability)
        {
            writer.Write(resist.Type);
            writer.Write(resist.TotalRounds);
            writer.Write(resist.CurrentRound);
        }

        writer.Write(NextAbilityCostsCharge);
        LastDungeonStats.SaveData(writer);
        writer.Write(DatesUsedOnMissions);
        writer.Write(DeathDay);
        writer.Write(FatigueDays);
        // The layer count is stored first, so LoadData reads back as many layers as were saved.
        writer.Write((int)PortraitLayerEnum.Count);
        for (int i = 0; i < (int)PortraitLayerEnum.Count; ++i)
        {
            writer.Write(PortraitCustomizations[(PortraitLayerEnum)i]);
        }
        writer.Write(PortraitFaceTypeId);
        // No count is written for skills. LoadData relies on this character's mSkills holding the
        // same PlayerSkill entries in the same order when it loads.
        for (int i = 0; i < mSkills.Count; ++i)
        {
            if (mSkills[i] is PlayerSkill)
            {
                (mSkills[i] as PlayerSkill).SaveData(writer);
            }
        }
        // Job is written last. LoadData reads it only for files at or after the DungeonUpdate
        // build.
        writer.Write(Job);
    }

    public void LoadData(ES2Reader reader)
    {
        UNIQUE_ID = new ShortGuid(reader.Read<string>());
        CharacterInfo = new StoryPerson();
        CharacterInfo.LoadData(reader);
        SpecialId = reader.ReadList<string>();
        mLoyalty = reader.Read<float>();
        CurrentTemperment = reader.Read<Temperment>();
        mCurrentLevel = reader.Read<int>();
        mXP = reader.Read<int>();
        AbilityUpgradePoints = reader.Read<int>();
        AttributePointsAvailable = reader.Read<int>();
        TotalDamageDealt = reader.Read<int>();
        TotalKills = reader.Read<int>();
        Gear = new EquippedGear();
        Gear.LoadData(reader);

        Gear.Character = this;
        int relationshipCount = reader.Read<int>();
        for (int i = 0; i < relationshipCount; ++i)
        {
            // The relationship is built empty and fills itself from the reader, returning the key
            // it is stored under.
            PlayerRelationship relationship = new PlayerRelationship(null, null);
            ShortGuid guid = relationship.LoadData(reader);
            mRelationships[guid] = relationship;
        }

        Contract = new CharacterContract();
        Contract.LoadData(reader);
        Archetype = reader.Read<ClassArchetype>();
        LastDayOfMission = reader.Read<int>();
        NextCheckForRetirementDay = reader.Read<int>();
        NextCheckForDeathDay = reader.Read<int>();
        ShowViolentDeath = reader.Read<bool>();
        MainDamageType = reader.Read<ResistType>();
        IsBandaged = reader.Read<bool>();
        RetiredState = reader.Read<RetiredState>();
        RetireDate = reader.Read<int>();
        TotalBleedOutPips = reader.Read<int>();
        mCurrentBleedPips = reader.Read<int>();
        InjuryPoints = reader.Read<int>();

        //UI stats
        CurrentLocation = reader.Read<PlayerLocation>();
        DayJoinedGuild = reader.Read<int>();
        NumMissions = reader.Read<int>();
        CurrentHairPaletteIndex = reader.Read<int>();
        CurrentSkinPaletteIndex = reader.Read<int>();
        CurrentOutfitPaletteIndex = reader.Read<int>();
        IsDead = reader.Read<bool>();
        LastDayKnockedDown = reader.Read<int>();
        RestingAtInfirmary = reader.Read<string>();
        int traitCount = reader.Read<int>();
        mTraits = new List<CharacterTraitObject>();
        for (int i = 0; i < traitCount; ++i)
        {
            CharacterTraitObject o = new CharacterTraitObject();
            o.ExpireDate = reader.Read<int>();
            CharacterTrait trait = reader.Read<CharacterTrait>();
            // Old trait values are mapped on load: Insane becomes a random personality trait and
            // ProblemSolver becomes Brave. If the mapping produces a trait already loaded, the
            // later copy is dropped.
            if (trait == CharacterTrait.Insane)
            {
                trait =  CharacterTraitObject.PersonalityTraits[UnityEngine.Random.Range(0, CharacterTraitObject.PersonalityTraits.Length - 1)];
            }
            else if (trait == CharacterTrait.ProblemSolver)
            {
                trait = CharacterTrait.Brave;
            }
            o.TraitEnum = trait;
            bool alreadyHasTrait = false;
            foreach (var addedTrait in mTraits)
            {
                if (addedTrait.TraitEnum == o.TraitEnum)
                {
                    alreadyHasTrait = true;
                    break;
                }
            }
            if (alreadyHasTrait == false)
            {
                mTraits.Add(o);
            }

        }


        // Files older than this build hold core stats and substats. The core stats are read into
        // throwaway objects only to advance the reader. The substats load into mSubStats by index,
        // and the salary is recomputed when there is a base salary. Newer files load
        // mTioStatObjects by index, so the stored count must not exceed that list's length.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.FriendsFoesContentUpdate600BuildNumber)
        {
            int count = reader.Read<int>();
            for (int i = 0; i < count; ++i)
            {
                CoreStatObject o = new CoreStatObject(0, "", "", this, CharacterEnums.CharacterStats.CHA);
                o.LoadData(reader);
            }

            int subStatCount = reader.Read<int>();
            for (int i = 0; i < subStatCount; ++i)
            {
                mSubStats[i].LoadData(reader);
            }
            if (Contract.YearlySalaryBase > 0)
                Contract.SetSalary(CharacterContract.CalculateBaseSalary( this));
        }
        else
        {
            int tioSubStatCount = reader.Read<int>();
            for (int i = 0; i < tioSubStatCount; ++i)
            {
                mTioStatObjects[i].LoadData(reader);
            }
        }

        // Each injury is stored in both the dictionary and the list. Its body part and tier offset
        // are read first to choose the injury definition, then the rest of what injury.SaveData
        // wrote is read.
        mInjuries = new Dictionary<BodyPartLocationEnum, BodyPartInjuryTier>();
        mInjuryList = new List<BodyPartInjuryTier>();
        int injuryCount = reader.Read<int>();
        for (int i = 0; i < injuryCount; ++i)
        {
            BodyPartLocationEnum e = reader.Read<BodyPartLocationEnum>();
            int offset = reader.Read<int>();
            BodyPartInjuryTier injury = new BodyPartInjuryTier(InjuriesManager.Instance.GetInjuryByTierOffset(e, offset, 0));
            injury.LoadData(reader);

            mInjuryList.Add(injury);
            mInjuries[e] = injury;
        }

        int tempResistCount = reader.Read<int>();
        mTempResists = new List<TempResist>();
        for (int i = 0; i < tempResistCount; ++i)
        {
            // C# evaluates arguments left to right, so Type then TotalRounds are read in the order
            // SaveData wrote them, and CurrentRound follows.
            TempResist t = new TempResist(reader.Read<ResistType>(), reader.Read<int>());
            t.CurrentRound = reader.Read<int>();
            mTempResists.Add(t);
        }
        tempResistCount = reader.Read<int>();
        mTempImmunity = new List<TempResist>();
        for (int i = 0; i < tempResistCount; ++i)
        {
            TempResist t = new TempResist(reader.Read<ResistType>(), reader.Read<int>());
            t.CurrentRound = reader.Read<int>();
            mTempImmunity.Add(t);
        }
        tempResistCount = reader.Read<int>();
        mTempVulnerability = new List<TempResist>();
        for (int i = 0; i < tempResistCount; ++i)
        {
            TempResist t = new TempResist(reader.Read<ResistType>(), reader.Read<int>());
            t.CurrentRound = reader.Read<int>();
            mTempVulnerability.Add(t);
        }
        NextAbilityCostsCharge = reader.Read<bool>();

        this.LastDungeonStats = new LastDungeonStats();
        this.LastDungeonStats.LoadData(reader);

        DatesUsedOnMissions = reader.ReadList<int>();

        DeathDay = reader.Read<int>();

        FatigueDays = reader.Read<int>();

        int numCustoms = reader.Read<int>();
        for (int i = 0; i < numCustoms; ++i)
        {
            PortraitCustomizations[(PortraitLayerEnum)i] = reader.Read<string>();
        }
        PortraitFaceTypeId = reader.Read<string>();
        // Marks the portrait data as set, since the face type and layers were just loaded.
        _portraitDataSet = true;
        for (int i = 0; i < mSkills.Count; ++i)
        {
            if (mSkills[i] is PlayerSkill)
            {
                (mSkills[i] as PlayerSkill).LoadData(reader);
            }
        }

        //Before the launch, we had to do a save breaking change, where I insert the Job enum into the middle of the save data save process
        if(SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7001BuildNumber)
        Job = reader.Read<CharacterJobEnum>();

        // Files older than build 605 are re-levelled. Points are reset and stats rerolled, then
        // the level is rebuilt one step at a time from 0, adding each level's ability and stat
        // points. All skill upgrades are locked again, and XP is set to the total for the level
        // after the stored one.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.FriendsFoesContentUpdate605BuildNumber)
        { //cache out the level, revert it, give us back our points, then level it up all over again
            int levelStore = mCurrentLevel;

            for (CharacterEnums.CharacterSubStats c = CharacterEnums.CharacterSubStats.HP; c < CharacterEnums.CharacterSubStats.COUNT; c++)  
            {
                GetSubStat(c).ResetPoints();
            }

            RerollStats();

            mCurrentLevel = 0;
            AbilityUpgradePoints = 0;
            AttributePointsAvailable = 0;

            for (int i = 0; i < levelStore; i++)
            {
                //its ok if we're a bit inefficient to only do this on older saves
                mCurrentLevel++;

                var details = GetCurrentLevelUpDetailsPackage();

                AbilityUpgradePoints += details.AbilityPoints;
                AttributePointsAvailable += details.StatPoints;
            }

            foreach (var s in GetSkills())
            {
                if (s is PlayerSkill)
                {
                    PlayerSkill ps = s as PlayerSkill;
                    foreach (var v in ps.UpgradeData.AllUpgrades.Values)
                    {
                        v.IsUnlocked = false;
                    }
                    ps.UpgradeData.StatusChanged();
                }
            }

            mXP = GuildManager.GetXpTotalToReachLevel(levelStore + 1);
        }

        //previously, the game would just overwrite any unspent XP when savegame versions were updated
        //this squares us away

        int abPointsThatYouShouldHave = 0;

        for (int i = 0; i <= mCurrentLevel; ++i)
        {
            var details = SystemsManager.Instance.GetLevelUpDetails(i);
            abPointsThatYouShouldHave += details.AbilityPoints;
        }

        int abPointsSpent = 0;

        foreach (var s in GetSkills())
        {
            if (s is PlayerSkill)
            {
                foreach (var v in (s as PlayerSkill).UpgradeData.AllUpgrades.Values)
                {
                    if (v.IsUnlocked)
                    {
                        abPointsSpent++;
                    }
                }
            }
        }

        AbilityUpgradePoints = Mathf.Max(0, abPointsThatYouShouldHave - abPointsSpent);

        //We were setting everyone's XP to match level for a few version of saves,
        //if they are a level >= 21, and this version is < the save break, let them get their track back. 
        if(SaveLoadManager.Instance.CurSaveFileHeader.VersionNum < Boot.Update10011BuildNumber && mCurrentLevel >= 21)
        {
            mXP = GuildManager.GetXpTotalToReachLevel(mCurrentLevel);
        }
        //lazy check
        AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_LV_20_ONE_CLASS, mCurrentLevel, "");
    }
}
