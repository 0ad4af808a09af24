/*
 * Holds one unit's combat and roster state: status flags, bleed-out pips, checks on what the unit
 * can do under its buffs and debuffs, experience and levels, mentorship rules, temporary resist
 * and immunity lists, and injury icons. Many properties are worked out on each read from the buff,
 * debuff and injury lists or from singleton managers such as GuildManager, PartyManager,
 * InjuriesManager and WorldInfo, so the same property can return different values as that shared
 * state changes. Experience enters through AddXp, which scales the raw amount by a chain of
 * multipliers. While GuildManager reports the next threshold reached, AddXp calls TriggerLevelUp,
 * which grants points from SystemsManager's package for the new level. Changing UNIQUE_ID takes
 * the unit out of RealmSimManager and puts it back, and the mentorship checks look the unit up by
 * that id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class BaseClass
{
    public bool HasPrimalInstincts;
    public bool ForceNextAttackToCrit;
    public bool CannotBeTargetted;
    public float BonusAcc;

    public int LastDayOfMission;

    public StoryPerson CharacterInfo;

    public int NextCheckForRetirementDay;

    private int NextCheckForDeathDay;

    public bool ShowViolentDeath;

    protected int DamageReceivedSinceLastTurn;

    public ShortGuid UNIQUE_ID
    {
        get
        {
            return this.uniqueId;
        }
        set
        {
            // The unit is removed while the old id is still stored and re-added only after the new
            // id is set, so RealmSimManager sees it under each id in turn.
            RealmSimManager.Instance.RemoveCharacter(this);
            this.uniqueId = value;
            RealmSimManager.Instance.AddCharacter(this);
        }
    }

    public virtual bool CanBeFeared
    {
        get
        {
            return true;
        }
    }

    private BaseUnitStageObject mStageObject;

    public bool BattlePositionSet;

    public bool CanMoveThroughEnemies;

    private int mTotalBleedOut;

    public BaseSkill AttackOfOpportunitySkill;

    /// <summary>
    /// True only when all four conditions hold: the flag set through SetCanWeBeWithWithAOO, HP
    /// above zero, no buff or trait that ignores attacks of opportunity, and CheckForPhantomShroud
    /// returning false.
    /// </summary>
    public bool CanBeHitWithAttackOfOpportunity
    {
        get
        {
            return this.mCanBeHitWithAttackOfOpportunity && this.IsConscious && !this.HasBuffIgnoringAoo() && !this.CheckForPhantomShroud();
        }
    }

    public virtual int GetBonusRange(BaseSkill skill)
    {
        return 0;
    }

    /// <summary>
    /// Linear scan that skips null slots and stops at the first buff with IgnorePartialLOS; an
    /// empty buff list gives false.
    /// </summary>
    public bool HasBuffIgnoringPartialLOS()
    {
        for (int i = 0; i < this.mBuffs.Count; i++)
        {
            if (this.mBuffs[i] != null && this.mBuffs[i].IgnorePartialLOS)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasBuffIgnoringAoo()
    {
        for (int i = 0; i < this.mBuffs.Count; i++)
        {
            if (this.mBuffs[i] != null && this.mBuffs[i].IgnoreAoo)
            {
                return true;
            }
        }

        // The TacticalRetreat trait counts the same as a buff with IgnoreAoo, even with no buffs
        // at all.
        if (this.HasTrait(CharacterTrait.TacticalRetreat))
        {
            return true;
        }

        return false;
    }

    public void SetCanWeBeWithWithAOO(bool v)
    {
        this.mCanBeHitWithAttackOfOpportunity = v;
    }

    private int mCurrentBleedPips;

    public bool PreventSprintThisTurn;

    public virtual string ShadowCasterPrefabLoc
    {
        get
        {
            return "Prefabs/CharacterClasses/CharacterShadowCaster.prefab";
        }
    }

    /// <summary>
    /// A restrained, frozen or channeling unit cannot be moved by a position swap.
    /// </summary>
    public bool CanBeSwappedOutOfPosition
    {
        get
        {
            return !this.HasDebuff(ResistType.RESTRAIN) && !this.HasDebuff(ResistType.FREEZE) && !this.IsChanneling();
        }
    }

    public virtual string ClassNameDisplay
    {
        get
        {
            return this.mClassNameDisplay;
        }
        set
        {
            this.mClassNameDisplay = value;
        }
    }

    public BaseSkill LastSkillWeUsed;

    public BaseSkill SkillUsedLastRound;

    private bool IsInRestedState;

    protected virtual bool CanShowViolentDeath
    {
        get
        {
            return true;
        }
    }

    public bool TeleportOnMove;

    /// <summary>
    /// Static, so a single value is shared by every unit rather than kept per instance.
    /// </summary>
    public static float OvershieldMitigated;

    public static float DmgMitigation;

    public EvasionType EvasionType { get; set; }

    public ResistType MainDamageType { get; protected set; }

    public BaseUnitStageObject StageObject
    {
        get
        {
            return this.mStageObject;
        }
    }

    /// <summary>
    /// Restrain or taunt both pin the unit; MovementPoints reads this to report zero.
    /// </summary>
    public bool PreventMovingInCombat
    {
        get
        {
            return this.HasDebuff(ResistType.RESTRAIN) || this.HasDebuff(ResistType.TAUNT);
        }
    }

    public bool IsBandaged { get; set; }

    protected float mLoyalty;

    public EvasionSkill EvasionSkill;

    public bool ForceDodgeNextAttack;

    public int TotalDamageDealt;

    public int TotalKills;

    public int DayJoinedGuild;

    public int NumMissions;

    public int AttributePointsAvailable;

    public int AbilityUpgradePoints;

    protected int mXP;

    public int ResistAllDebuffsLock;

    public int HexesTraversedOnTurn;

    protected WeaponType mWeaponType;

    public bool AutoDeathOnZeroHp;

    private bool mResistKnockback;

    public bool IsDead;

    public PassTurn PassTurnSkill;

    public int CurrentHairPaletteIndex;

    public int CurrentSkinPaletteIndex;

    protected Sprite mPortraitImage;

    protected Sprite mPortraitTurnImage;

    protected Vector2 mCharacterIdlePosOffset;

    protected Vector2 mCharacterIdleSize;

    protected string mCharacterIdleResourceName;

    public bool doEndOfRoundChannelingLogic;

    public bool CharacterTurnIsFullyInitialized;

    private int DEBUG_FORCE_INJURY;

    private string mHackLastTrigger;

    private bool isFlashing;

    private bool _portraitDataSet;

    public RetiredState RetiredState { get; set; }

    public int RetireDate { get; set; }

    public int TotalBleedOutPips
    {
        get
        {
            // Injury effects of type MaxBleedOutReduced shrink the bleed-out maximum on every
            // read, so the result follows the current injuries rather than a stored value.
            List<InjuryEffectReasonObject> bleedOutReductions = InjuriesManager.Instance.HandleLogic(new InjuryEffectEnum[] { InjuryEffectEnum.MaxBleedOutReduced }, this);
            int reduction = 0;
            if (bleedOutReductions.Count > 0)
            {
                // The amounts are added first and the total is cast to int, which drops the
                // fraction: reductions of 1.5 and 1 give 2, not 1 + 1.
                reduction += (int)bleedOutReductions.Sum((InjuryEffectReasonObject d) => d.InjuryEffect.Amount);
            }

            // Never below 1. With a base of 3 and a reduction of 2 the result is 1, and with a
            // reduction of 5 it is still 1 rather than -2.
            return Mathf.Max(1, this.mTotalBleedOut - reduction);
        }
        set
        {
            this.mTotalBleedOut = value;
        }
    }

    public int CurrentBleedOutPips
    {
        get
        {
            return this.mCurrentBleedPips;
        }
        set
        {
            // Clamped to the range 0 to TotalBleedOutPips as it stands at the moment of the write.
            // With a maximum of 3, writing 5 stores 3 and writing -1 stores 0.
            this.mCurrentBleedPips = Mathf.Min(this.TotalBleedOutPips, Mathf.Max(0, value));
        }
    }

    public CityInfirmaryDetails RestingAtInfirmaryDetails
    {
        get
        {
            if (this.RestingAtInfirmary != "")
            {
                return RealmSimManager.Instance.GetCityDetails(RestingAtInfirmary).Infirmary;
            }

            return null;
        }
    }

    public virtual int MovementPoints
    {
        get
        {
            // Reads StageObject, so SetStageObject must have been called before this property is
            // read.
            if (!this.PreventMovingInCombat && !this.HasDebuff(ResistType.RESTRAIN))
            {
                return this.StageObject.MovPointsRemaining;
            }

            return 0;
        }
    }

    public int InjuryPoints { get; set; }

    public virtual bool CanFlank
    {
        get
        {
            // The debuff scan runs only while base HP is above zero. At zero HP the loop is
            // skipped and the result is true.
            if (this.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 0f)
            {
                for (int i = 0; i < this.CurrentDebuffs.Count; i++)
                {
                    // Any attack-disabling debuff blocks flanking except DebuffTaunt instances,
                    // which are picked out by class. CanTauntAttack picks them out by Type
                    // instead.
                    if (this.CurrentDebuffs[i] != null && this.CurrentDebuffs[i].AttackDisabled && !(this.CurrentDebuffs[i] is DebuffTaunt))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    public virtual bool CanAttack
    {
        get
        {
            if (this.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 0f)
            {
                // Both lists are searched. A single attack-disabling debuff or buff makes the
                // result false, and zero base HP also gives false.
                DebuffBase attackDisablingDebuff = this.CurrentDebuffs.Find((DebuffBase d) => d.AttackDisabled);
                BuffBase attackDisablingBuff = this.CurrentBuffs.Find((BuffBase d) => d.AttackDisabled);
                if (attackDisablingDebuff == null)
                {
                    return attackDisablingBuff == null;
                }
            }

            return false;
        }
    }

    public virtual bool CanTauntAttack
    {
        get
        {
            if (this.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 0f)
            {
                // Same as CanAttack, except that attack-disabling debuffs whose Type is TAUNT are
                // not counted.
                DebuffBase attackDisablingDebuff = this.CurrentDebuffs.Find((DebuffBase d) => d.AttackDisabled && !(d.Type == ResistType.TAUNT));
                BuffBase attackDisablingBuff = this.CurrentBuffs.Find((BuffBase d) => d.AttackDisabled);
                if (attackDisablingDebuff == null)
                {
                    return attackDisablingBuff == null;
                }
            }

            return false;
        }
    }

    public virtual bool CanEvade
    {
        get
        {
            return !this.HasDebuff(ResistType.STUN) && !this.HasDebuff(ResistType.FREEZE);
        }
    }

    public virtual bool CanUseFocus
    {
        get
        {
            return !this.HasDebuff(ResistType.SILENCE);
        }
    }

    public bool EndCurrentTurnAsap { get; set; }

    public bool EarlyStopMoving { get; set; }

    public bool RemoveFromTurnOrderOnDeath { get; protected set; }

    public virtual FModEvents BasicWeaponSfx => FModEvents.GenericSwing;

    public virtual Color ClassTextColor => Color.white;

    public virtual string DialoguePortrait => "";

    public bool CanUndoMovement { get; set; }

    public bool IsAvailableForDuty()
    {
        // The unit is unavailable while any of its injuries has the status IS_BEING_TREATED. With
        // no injuries at all it is available.
        return this.mInjuryList.FirstOrDefault((BodyPartInjuryTier d) => d.Status == InjuryStatus.IS_BEING_TREATED) == null;
    }

    public PlayerLocation CurrentLocation { get; set; }

    public bool ApplySlow(int rounds)
    {
        // Returns false and adds nothing when immune. Otherwise a new DebuffSlow for the given
        // rounds is added, with null as its second argument.
        if (this.AreWeImmune(ResistType.SLOW))
        {
            return false;
        }

        this.AddDebuff(new DebuffSlow(this, null, rounds));
        return true;
    }

    public float Loyalty
    {
        get
        {
            float loyalty = this.mLoyalty;
            if (this.HasTrait(CharacterTrait.Dutiful))
            {
                loyalty += 25f;
            }

            if (this.HasTrait(CharacterTrait.Disloyal))
            {
                loyalty -= 25f;
            }

            // Both day values are integers, so the division truncates and one point is added per
            // full 120 days in the guild. Example: stored 50, Dutiful, 250 days gives 50 + 25 + 2
            // = 77.
            float tenureBonus = (WorldInfo.Instance.CurrentDaySinceStartOfTime - this.DayJoinedGuild) / 120;
            loyalty += tenureBonus;
            return Mathf.Round(loyalty);
        }
    }

    public Temperment CurrentTemperment { get; set; }

    public virtual bool CanDoAttackOfOpportunity
    {
        get
        {
            return !this.IsChanneling() && !this.HasDebuff(ResistType.BLIND) && !this.HasDebuff(ResistType.STAGGERED);
        }
    }

    public bool AvailableToBeMentor
    {
        get
        {
            // The unit must be in no active mentorship as student or teacher, be older than 28 and
            // be at level 5 or higher.
            if (!GuildManager.Instance.ActiveMentorshipsStudent.ContainsKey(this.UNIQUE_ID) && !GuildManager.Instance.ActiveMentorshipsTeacher.ContainsKey(this.UNIQUE_ID) && this.CharacterInfo.GetAge() > 28 && this.CurrentCharacterLevel >= 5)
            {
                return true;
            }

            return false;
        }
    }

    public bool HasMentor
    {
        get
        {
            return GuildManager.Instance.ActiveMentorshipsStudent.ContainsKey(this.UNIQUE_ID);
        }
    }

    /// <summary>
    /// Returns a reason code as a string, or the literal "true" when a mentor is allowed. The
    /// checks run in order, so a teacher gets "IsTeacherAlready" even if it is also a Master.
    /// </summary>
    public string CanHaveMentor
    {
        get
        {
            if (GuildManager.Instance.ActiveMentorshipsTeacher.ContainsKey(this.UNIQUE_ID))
            {
                return "IsTeacherAlready";
            }

            if (this.HasMentor)
            {
                return "AlreadyHasMentor";
            }

            // Master is level 11 and above, as Rank defines it.
            if (this.Rank == CharacterRankEnum.Master)
            {
                return "IsMaster";
            }

            return "true";
        }
    }

    public bool CanBleed { get; protected set; }

    /// <summary>
    /// This list and the next three are returned as the live internal lists, not copies, so a
    /// caller that adds or removes entries changes the unit directly.
    /// </summary>
    public List<DamageBooster> CurrentDamageBoosters
    {
        get
        {
            return this.mDamageBoosters;
        }
    }

    public List<DebuffBase> CurrentDebuffs
    {
        get
        {
            return this.mDebuffs;
        }
    }

    public List<BuffBase> CurrentBuffs
    {
        get
        {
            return this.mBuffs;
        }
    }

    public List<OnDamageMod> CurrentDamageMods
    {
        get
        {
            return this.mOnDamageMods;
        }
    }

    public List<PlayerRelationship> Relationships
    {
        get
        {
            // ToList builds a new list on each call, so changes to the result do not reach the
            // relationship dictionary.
            return this.mRelationships.Values.ToList<PlayerRelationship>();
        }
    }

    public int XP
    {
        get
        {
            return this.mXP;
        }
    }

    /// <summary>
    /// mXP is the running total since level 1. Costs for levels 1 through the current level are
    /// subtracted to get progress within the level. Example with costs 100, 150 and 200 for levels
    /// 1 to 3: at level 2 with 300 XP the tooltip reads "50 / 200".
    /// </summary>
    public string GetXpTooltip()
    {
        int xpForReachedLevels = 0;
        for (int i = 1; i <= this.mCurrentLevel; i++)
        {
            xpForReachedLevels += GuildManager.GetXpForLevel(i);
        }

        return string.Concat(this.XP - xpForReachedLevels, " / ", GuildManager.GetXpForLevel(this.mCurrentLevel + 1));
    }

    public int GetXpNeededToLevel()
    {
        int nextLevelCost = GuildManager.GetXpForLevel(this.mCurrentLevel + 1);
        int xpForReachedLevels = 0;
        for (int i = 1; i <= this.mCurrentLevel; i++)
        {
            xpForReachedLevels += GuildManager.GetXpForLevel(i);
        }

        // The XP still missing for the next level. With the same example this is 200 - 50 = 150.
        return nextLevelCost - (this.XP - xpForReachedLevels);
    }

    public float GetXpToLevelPercent()
    {
        return this.GetXpToLevelPercent(0);
    }

    public float GetXpToLevelPercent(int XpOffset)
    {
        int xpForReachedLevels = 0;
        for (int i = 1; i <= this.mCurrentLevel; i++)
        {
            xpForReachedLevels += GuildManager.GetXpForLevel(i);
        }

        int xpNeededToLevel = this.GetXpNeededToLevel();
        int progress = this.XP + XpOffset - xpForReachedLevels;
        // The denominator reduces to the cost of the next level, because the offset and the
        // reached-level sum cancel out. Example: 50 progress, offset 30 and cost 200 give 80 / 200
        // = 0.4. The offset lets a preview show XP not yet added.
        return (float)progress / (float)(xpNeededToLevel + progress - XpOffset);
    }

    public BaseClass.DesiredCombatPos GetDesiredCombatPos(int index)
    {
        // An index past the end falls back to entry 0, so the list must hold at least one
        // position.
        if (index >= this.mDesiredCombatPositions.Count)
        {
            return this.mDesiredCombatPositions[0];
        }

        return this.mDesiredCombatPositions[index];
    }

    public int NumAllowedSummons { get; protected set; }

    public bool CanWeSummonUnits
    {
        get
        {
            // Only living summons count toward the limit. Dead ones stay in mSummonedAllies but do
            // not block a new summon.
            int aliveSummons = 0;
            foreach (BaseClass summon in this.mSummonedAllies)
            {
                if (summon.IsAlive)
                {
                    aliveSummons++;
                }
            }

            return aliveSummons < this.NumAllowedSummons;
        }
    }

    /// <summary>
    /// Returns the created entry so the caller can later remove exactly that one with
    /// RemoveTempResist.
    /// </summary>
    public TempResist AddTempResist(ResistType r, int length = 999)
    {
        TempResist tempResist = new TempResist(r, length);
        this.mTempResists.Add(tempResist);
        return tempResist;
    }

    /// <summary>
    /// Adds one temporary immunity for each condition in the array, NONE included. The created
    /// entries are returned so the caller can remove exactly these one at a time with
    /// RemoveTempImmunity(TempResist).
    /// </summary>
    public List<TempResist> AddConditionTempImmunity(int length)
    {
        List<TempResist> immunities = new List<TempResist>();
        ResistType[] conditions = new ResistType[]
        {
            ResistType.KNOCKBACK,
            ResistType.GRIEVOUSWOUNDS,
            ResistType.BLEED,
            ResistType.BLIND,
            ResistType.BURN,
            ResistType.CHARM,
            ResistType.DECAY,
            ResistType.FEAR,
            ResistType.FREEZE,
            ResistType.MARKED,
            ResistType.POISON,
            ResistType.RESTRAIN,
            ResistType.SILENCE,
            ResistType.SLEEP,
            ResistType.SLOW,
            ResistType.STUN,
            ResistType.TAUNT,
            ResistType.NONE
        };
        for (int i = 0; i < conditions.Length; i++)
        {
            immunities.Add(this.AddTempImmunity(conditions[i], 999));
        }

        return immunities;
    }

    public TempResist AddTempImmunity(ResistType r, int length = 999)
    {
        TempResist tempResist = new TempResist(r, length);
        this.mTempImmunity.Add(tempResist);
        return tempResist;
    }

    public void RemoveTempImmunity(ResistType r)
    {
        // Removes every immunity of this type, including entries added by other sources.
        this.mTempImmunity.RemoveAll((TempResist d) => d.Type == r);
    }

    /// <summary>
    /// Removes only this instance, leaving other immunities of the same type in place. Null is
    /// ignored.
    /// </summary>
    public void RemoveTempImmunity(TempResist r)
    {
        if (r != null)
        {
            this.mTempImmunity.Remove(r);
        }
    }

    public void RemoveTempResist(TempResist r)
    {
        if (r != null)
        {
            this.mTempResists.Remove(r);
        }
    }

    /// <summary>
    /// No handle is returned, so nothing here can later remove this particular entry.
    /// </summary>
    public void AddTempVulnerability(ResistType r, int length)
    {
        this.mTempVulnerability.Add(new TempResist(r, length));
    }

    public int CurrentCharacterLevel
    {
        get
        {
            return this.mCurrentLevel;
        }
    }

    public void OnJoinGuild()
    {
        // The day stored here is what Loyalty uses to work out its tenure bonus.
        this.DayJoinedGuild = WorldInfo.Instance.CurrentDaySinceStartOfTime;
        this.Gear.OnJoinGuild();
    }

    public void SetStageObject(BaseUnitStageObject so)
    {
        this.mStageObject = so;
        // Stores the object first and then hands it its own GameObject, so so must not be null.
        this.mStageObject.SetStageObject(so.gameObject);
    }

    public void AddSummon(BaseClass summon)
    {
        // The count here includes dead summons, unlike CanWeSummonUnits. Going over the limit only
        // logs a warning, and the summon is still added.
        if (this.mSummonedAllies.Count >= this.NumAllowedSummons)
        {
            Debug.LogWarning("We are summoning a new unit even though we shouldn't be able to");
        }

        this.mSummonedAllies.Add(summon);
    }

    public virtual SexEnum PreferredSex
    {
        get
        {
            return SexEnum.MALE;
        }
    }

    public string GetTempermentString()
    {
        switch (this.CurrentTemperment)
        {
            case Temperment.ENERGIZED:
                return "Energized";
            case Temperment.HAPPY:
                return "Happy";
            case Temperment.HEROIC:
                return "Heroic";
            case Temperment.NORMAL:
                return "Normal";
            case Temperment.SAD:
                return "Sad";
            case Temperment.SCARED:
                return "Scared";
            default:
                return "undefined";
        }
    }

    public void UnequpItem(Item item)
    {
        this.Gear.UnequipItem(item);
    }

    public bool EquipItem(Equipment item)
    {
        return this.Gear.EquipItem(item);
    }

    public bool CanWeEquipWeapon(Item item)
    {
        if (item.itemType == ItemType.Weapon)
        {
            // A weapon fits when one of its attribute names equals the name of this class's
            // WeaponType enum value.
            return item.itemAttributes.Find((ItemAttribute x) => x.attributeName == this.mWeaponType.ToString()) != null;
        }

        // Items that are not weapons are logged and rejected.
        Debug.Log("Hmmm, we just tried to check if we could equip something that wasn't a weapon");
        return false;
    }

    public Item GetEquippedItem(ItemType itemType)
    {
        return this.Gear.GetEquippedItem(itemType);
    }

    public List<Item> GetEquippedItems()
    {
        return this.Gear.GetEquippedItems();
    }

    public bool ResistKnockback
    {
        get
        {
            // With the FortifiedGuard trait, knockback is resisted whenever the last skill used
            // was a GuardSkill, whatever the stored flag says. The setter changes only the stored
            // flag.
            if (this.HasTrait(CharacterTrait.FortifiedGuard) && this.LastSkillWeUsed != null && this.LastSkillWeUsed is GuardSkill)
            {
                return true;
            }

            return this.mResistKnockback;
        }
        set
        {
            this.mResistKnockback = value;
        }
    }

    public bool IsAlive
    {
        get
        {
            _ = this.TotalBleedOutPips;
            // With player knockdowns enabled and AutoDeathOnZeroHp off, a good-guy unit stays
            // alive at zero HP until its bleed-out pips reach zero. Every other unit is alive only
            // while its current HP is above zero.
            if (this.IsGoodGuy && ConsoleInitializer.AllowPlayerKnockdowns && !this.AutoDeathOnZeroHp)
            {
                return this.CurrentBleedOutPips > 0;
            }
            else
            {
                return this.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) > 0f;
            }
        }
    }

    public Vector3 GetCharacterSheetPosition()
    {
        return this.mCharacterSheetPosition;
    }

    public bool IsTargettable { get; set; }

    public IList<TioCharacterStatObject> GetTioStatObjects()
    {
        return this.mTioStatObjects;
    }

    public IList<BaseSkill> GetSkills()
    {
        return this.mSkills.AsReadOnly();
    }

    public void AddSkill(BaseSkill skill)
    {
        this.mSkills.Add(skill);
    }

    public void RemoveSkill(string id)
    {
        this.mSkills.RemoveAll((BaseSkill d) => d.IdName == id);
    }

    public void GiveRandomCharge()
    {
        // Assumes the unit is a PlayerBaseClass and that every returned skill is a PlayerSkill.
        List<BaseSkill> combatActiveSkills = (this as PlayerBaseClass).GetCombatActiveSkills(true);
        combatActiveSkills.Shuffle<BaseSkill>();
        for (int i = 0; i < combatActiveSkills.Count; i++)
        {
            PlayerSkill playerSkill = combatActiveSkills[i] as PlayerSkill;
            // After the shuffle, the first unlocked skill below its maximum uses gets one charge
            // and the loop stops. If every skill is full, nothing changes.
            if (playerSkill.IsUnlocked && playerSkill.UpgradeData.CurrentUsesRemaining < playerSkill.UpgradeData.MaxUses)
            {
                this.AddStatusText(playerSkill.Name + " +1 Charge");
                playerSkill.UpgradeData.GiveNumUses(1);
                break;
            }
        }
    }

    public int AddXp(int xp, bool triggerLevelUp = true)
    {
        // The multipliers are applied in a fixed order: guild rate, then enchantment bonus, then
        // guild upgrade.
        float scaledXp = (float)xp * GuildManager.Instance.GetXpRate();
        scaledXp *= 1f + this.Gear.AddEnchantmentBonusOfType(EnchantmentEffect.XpBonus);
        // The upgrade factor has a floor of 1, so it can raise gains but never lower them.
        scaledXp *= Mathf.Max(1f, GuildManager.Instance.Upgrades.GetXpIncrease());
        GuildMentorObject mentorship;
        // A teacher with its student in the alive party gets 0.9. Because of the else, a unit is
        // checked as a student only if it is not a teacher. A student gets 1.1 always, and 1.25
        // more when its mentor is in the party.
        if (GuildManager.Instance.ActiveMentorshipsTeacher.TryGetValue(this.UNIQUE_ID, out mentorship))
        {
            if (PartyManager.Instance.GetCurrentAliveParty(true, true).Contains(mentorship.Student))
            {
                scaledXp *= 0.9f;
            }
        }
        else if (GuildManager.Instance.ActiveMentorshipsStudent.TryGetValue(this.UNIQUE_ID, out mentorship))
        {
            if (PartyManager.Instance.GetCurrentAliveParty(true, true).Contains(mentorship.Mentor))
            {
                scaledXp *= 1.25f;
            }

            scaledXp *= 1.1f;
        }

        if (this.HasTrait(CharacterTrait.Dullard))
        {
            // Dullard rounds partway through the chain, so later multipliers apply to a whole
            // number.
            scaledXp = Utility.RoundToInt(scaledXp * 0.9f);
        }

        if (this.AreWeRested(false))
        {
            scaledXp *= 1.25f;
        }

        if (this.FatigueDays > 0)
        {
            scaledXp *= 0.75f;
        }

        // Worked example: 100 XP at rate 1 for a rested, fatigued student whose mentor is present
        // gives 100 × 1.25 × 1.1 × 1.25 × 0.75 ≈ 128.9. mXP rises by the rounded 129, while the
        // cast below returns 128.
        this.mXP += Utility.RoundToInt(scaledXp);
        Debug.Log(this.CharacterInfo.FirstLastName + " Current XP = " + this.XP);
        if (triggerLevelUp)
        {
            // Loops so that one large gain can pass several level thresholds in a single call.
            while (GuildManager.CheckForLevelUp(this.mXP, this.mCurrentLevel + 1))
            {
                this.TriggerLevelUp();
            }
        }

        return (int)scaledXp;
    }

    public LevelUpDetailsPackage GetCurrentLevelUpDetailsPackage()
    {
        return SystemsManager.Instance.GetLevelUpDetails(this.mCurrentLevel);
    }

    public void RerollStarredStats()
    {
        // The shuffle gives three random stats a threshold of 5 upgrade points and the other four
        // a threshold of 6.
        List<CharacterEnums.CharacterSubStats> statsToReroll = new List<CharacterEnums.CharacterSubStats>
        {
            CharacterEnums.CharacterSubStats.ACCURACY,
            CharacterEnums.CharacterSubStats.ATK,
            CharacterEnums.CharacterSubStats.CRIT_CHANCE,
            CharacterEnums.CharacterSubStats.EVA,
            CharacterEnums.CharacterSubStats.HP,
            CharacterEnums.CharacterSubStats.SPD,
            CharacterEnums.CharacterSubStats.MENDING
        };
        statsToReroll.Shuffle<CharacterEnums.CharacterSubStats>();
        for (int i = 0; i < statsToReroll.Count; i++)
        {
            CharacterStatObject subStat = this.GetSubStat(statsToReroll[i]);
            subStat.UpgradePointsToNextLevel = ((i >= 3) ? 6 : 5);
            // A stat whose spent points already meet its new threshold levels up at once.
            if (subStat.UpgradePointsSpent >= subStat.UpgradePointsToNextLevel)
            {
                subStat.TriggerLevelUp();
            }
        }
    }

    public void TriggerLevelUp(bool triggerLevelUpEvents = true)
    {
        // The level is raised before the package is fetched, so the points come from the package
        // for the newly reached level.
        this.mCurrentLevel++;
        LevelUpDetailsPackage currentLevelUpDetailsPackage = this.GetCurrentLevelUpDetailsPackage();
        this.AbilityUpgradePoints += currentLevelUpDetailsPackage.AbilityPoints;
        this.AttributePointsAvailable += currentLevelUpDetailsPackage.StatPoints;
        // Pass false to grant points without firing the level-up event, the campaign tier check
        // and the achievement checks.
        if (triggerLevelUpEvents)
        {
            EventManager.Instance.TriggerCharacterLevelUp(this);
            GuildManager.Instance.CheckForCampaignProgressTier();
            AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_LV_10_ALL_CLASSES);
            AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_LV_20_ONE_CLASS, (float)this.mCurrentLevel);
        }
    }

    public CharacterStatObject GetSubStat(CharacterEnums.CharacterSubStats statId)
    {
        // Indexes the stat list by the enum's integer value, so the list order must match
        // CharacterSubStats.
        return this.mTioStatObjects[(int)statId];
    }

    public float GetCurStatPercent(CharacterEnums.CharacterSubStats statId)
    {
        if (statId == CharacterEnums.CharacterSubStats.HP)
        {
            // HP is measured against GetMaxHP; every other stat is measured against MaxStat.
            return this.mTioStatObjects[(int)statId].BaseValue / this.mTioStatObjects[(int)statId].GetMaxHP();
        }
        else
        {
            return this.mTioStatObjects[(int)statId].BaseValue / this.mTioStatObjects[(int)statId].MaxStat;
        }
    }

    public string ClassName { get; set; }

    public virtual string ClassIcon
    {
        get
        {
            return this.GetClassIcon(this.ClassName);
        }
    }

    protected string GetClassIcon(string className)
    {
        // Builds a sprite tag whose name is "classIcon" followed by the class name.
        return "<sprite name=\"classIcon" + className + "\">";
    }

    public string PassiveDescription { get; set; }

    public virtual bool HasLevelUpPointsToSpend
    {
        get
        {
            return this.AbilityUpgradePoints > 0 || this.AttributePointsAvailable > 0;
        }
    }

    public CharacterRankEnum Rank
    {
        get
        {
            // Levels 1–3 are Novice, 4–5 Journeyman, 6–7 Veteran, 8–10 Adept, and 11 or more
            // Master.
            if (this.CurrentCharacterLevel <= 3)
            {
                return CharacterRankEnum.Novice;
            }

            if (this.CurrentCharacterLevel <= 5)
            {
                return CharacterRankEnum.Journeyman;
            }

            if (this.CurrentCharacterLevel <= 7)
            {
                return CharacterRankEnum.Veteran;
            }

            if (this.CurrentCharacterLevel <= 10)
            {
                return CharacterRankEnum.Adept;
            }

            return CharacterRankEnum.Master;
        }
    }

    public string RankLabel
    {
        get
        {
            switch (this.Rank)
            {
                case CharacterRankEnum.Novice:
                    return "Novice";
                case CharacterRankEnum.Journeyman:
                    return "Journeyman";
                case CharacterRankEnum.Veteran:
                    return "Veteran";
                case CharacterRankEnum.Adept:
                    return "Adept";
                case CharacterRankEnum.Master:
                    return "Master";
                default:
                    return "Unknown";
            }
        }
    }

    public string ClassDescription { get; set; }

    public virtual int[] CombatPos
    {
        get
        {
            // The position is looked up in PartyManager by UNIQUE_ID, not stored on the unit.
            return PartyManager.Instance.GetCombatPos(this.UNIQUE_ID);
        }
    }

    public bool IsConscious
    {
        get
        {
            // Uses base HP, while IsAlive may use bleed-out pips. A knocked-down player unit can
            // be alive without being conscious.
            return this.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 0f;
        }
    }

    public IList<InjuryLocationCategory> GetInjuryCategories()
    {
        List<InjuryLocationCategory> categories = new List<InjuryLocationCategory>();
        // Each category is added once, in the order it is first seen. A unit with two arm injuries
        // yields a single arm entry.
        foreach (BodyPartInjuryTier bodyPartInjuryTier in this.mInjuryList)
        {
            if (!categories.Contains(bodyPartInjuryTier.InjuryCategory))
            {
                categories.Add(bodyPartInjuryTier.InjuryCategory);
            }
        }

        return categories;
    }

    public IList<BodyPartInjuryTier> GetInjuries()
    {
        // Returns the live list, so callers can change the unit's injuries through it.
        return this.mInjuryList;
    }

    /// <summary>
    /// Gets the icon string for injuries that the given character has
    /// </summary>
    /// <param name="toolTipContainer">Link text that receives the injury tooltips</param>
    /// <param name="showRecoveryTime">True if should show the recovery timeframe in the tooltip</param>
    /// <returns>String of linkText sprites</returns>
    public string GetInjuryIconString(LinkText toolTipContainer, bool showRecoveryTime = false)
    {
        string icons = "";

        // Clear it so we start with a fresh list
        toolTipContainer.OverrideLinkedText = new List<string>();
        toolTipContainer.SetTooltipWidth(450);

        // Each body-part category gets at most one icon, however many injuries it has. The
        // icons.Contains check stops duplicates, so icons and tooltip texts line up one to one.
        // When the unit is bandaged, the check looks for the unbandaged icon, so it only works if
        // that icon string is contained in the bandaged one.
        foreach (BodyPartInjuryTier injury in this.GetInjuries())
        {
            // Categories other than the four handled here add no icon and no tooltip.
            switch (injury.InjuryCategory)
            {
                case InjuryLocationCategory.arm:
                    if (!icons.Contains(Utility.ArmInjuryIcon))
                    {

                        if (this.IsBandaged)
                        {
                            icons += Utility.AddLinkTextTagsToText(Utility.ArmInjuryBandagedIcon);
                        }
                        else
                        {
                            icons += Utility.AddLinkTextTagsToText(Utility.ArmInjuryIcon);
                        }

                        string tooltipName;
                        string tooltipText;
                        // Only the tooltip text is used; it is appended in the same order as the
                        // icons.
                        Utility.GetInjuryTooltipText(this, injury.InjuryCategory, showRecoveryTime, out tooltipName, out tooltipText);

                        toolTipContainer.OverrideLinkedText.Add(tooltipText);
                    }
                    break;

                case InjuryLocationCategory.head:
                    if (!icons.Contains(Utility.HeadInjuryIcon))
                    {

                        if (this.IsBandaged)
                        {
                            icons += Utility.AddLinkTextTagsToText(Utility.HeadInjuryBandagedIcon);
                        }
                        else
                        {
                            icons += Utility.AddLinkTextTagsToText(Utility.HeadInjuryIcon);
                        }

                        string tooltipName;
                        string tooltipText;
                        Utility.GetInjuryTooltipText(this, injury.InjuryCategory, showRecoveryTime, out tooltipName, out tooltipText);

                        toolTipContainer.OverrideLinkedText.Add(tooltipText);
                    }
                    break;

                case InjuryLocationCategory.leg:
                    if (!icons.Contains(Utility.LegInjuryIcon))
                    {

                        if (this.IsBandaged)
                        {
                            icons += Utility.AddLinkTextTagsToText(Utility.LegInjuryBandagedIcon);
                        }
                        else
                        {
                            icons += Utility.AddLinkTextTagsToText(Utility.LegInjuryIcon);
                        }

                        string tooltipName;
                        string tooltipText;
                        Utility.GetInjuryTooltipText(this, injury.InjuryCategory, showRecoveryTime, out tooltipName, out tooltipText);

                        toolTipContainer.OverrideLinkedText.Add(tooltipText);
                    }
                    break;

                case InjuryLocationCategory.torso:
                    if (!icons.Contains(Utility.TorsoInjuryIcon))
                    {

                        if (this.IsBandaged)
                        {
                            icons += Utility.AddLinkTextTagsToText(Utility.TorsoInjuryBandagedIcon);
                        }
                        else
                        {
                            icons += Utility.AddLinkTextTagsToText(Utility.TorsoInjuryIcon);
                        }

                        string tooltipName;
                        string tooltipText;
                        Utility.GetInjuryTooltipText(this, injury.InjuryCategory, showRecoveryTime, out tooltipName, out tooltipText);

                        toolTipContainer.OverrideLinkedText.Add(tooltipText);
                    }
                    break;
            }
        }

        return icons;
    }

    protected virtual List<ResistType> _GetClassResists()
    {
        // Copies the configured list into a new list, so edits to the result do not change the
        // shared CharacterConfig entry. ClassName must be a key in CharacterConfig.
        return new List<ResistType>(DynamicDataManager.Instance.CharacterConfig[this.ClassName].ResistEnums);
    }

    protected virtual List<ResistType> _GetClassVulnerabilities()
    {
        return new List<ResistType>(DynamicDataManager.Instance.CharacterConfig[this.ClassName].VulnerabilitiesEnums);
    }

    protected virtual List<ResistType> _GetClassImmunities()
    {
        return new List<ResistType>(DynamicDataManager.Instance.CharacterConfig[this.ClassName].ImmunitieEnums);
    }

    private void _RecalculateResists()
    {
        // Replaces all three lists with fresh copies from the class config, so earlier changes to
        // them are dropped.
        this.mResists = this._GetClassResists();
        this.mVulnerabilities = this._GetClassVulnerabilities();
        this.mImmunities = this._GetClassImmunities();
    }

    public bool IsGoodGuy
    {
        get
        {
            return this.mIsGoodGuy;
        }
    }

    public bool IsCharmed { get { return HasDebuff(ResistType.CHARM); } }
    public bool AreWeAllies(BaseClass bc)
    {
        // Only this unit's own charm is checked. A charmed unit treats no one as an ally, not even
        // its own side, and the other unit's charm makes no difference.
        if (bc.IsGoodGuy == this.IsGoodGuy && this.HasDebuff(ResistType.CHARM) == false)
        {
            return true;
        }

        return false;
    }

    public virtual string ResourceObject
    {
        get
        {
            // Each of these paths is built from ClassName, so ClassName must be set before any of
            // them is read.
            return SystemsManager.Instance.CHARACTER_PREFAB_FOLDER + this.ClassName + "/" + this.ClassName + ".prefab";
        }
    }

    public virtual string PortraitObject
    {
        get
        {
            return SystemsManager.Instance.DATA_PLAYER_FOLDER + this.ClassName + "/" + this.ClassName;
        }
    }

    public virtual string TurnOrderPotrait
    {
        get
        {
            return SystemsManager.Instance.DATA_PLAYER_FOLDER + this.ClassName + "/" + this.ClassName;
        }
    }

    public virtual string PaletteLocationSkin
    {
        get
        {
            return SystemsManager.Instance.DATA_PLAYER_FOLDER + this.ClassName + "/" + "palette/" + "skintone";
        }
    }

    public virtual string PaletteLocationOutfit
    {
        get
        {
            return SystemsManager.Instance.DATA_PLAYER_FOLDER + this.ClassName + "/" + "palette/" + "outfit";
        }
    }

    public virtual string PaletteLocationHair
    {
        get
        {
            return SystemsManager.Instance.DATA_PLAYER_FOLDER + this.ClassName + "/" + "palette/" + "hair";
        }
    }

    public Sprite PortraitImage
    {
        get
        {
            return this.mPortraitImage;
        }
    }

    public Sprite PortraitTurnImage
    {
        get
        {
            return this.mPortraitTurnImage;
        }
    }

    public Vector2 CharacterIdlePosOffset
    {
        get
        {
            return this.mCharacterIdlePosOffset;
        }
    }

    public Vector2 CharacterIdleSize
    {
        get
        {
            return this.mCharacterIdleSize;
        }
    }

    public string CharacterIdleResourceName
    {
        get
        {
            return this.mCharacterIdleResourceName;
        }
    }

    public float CurrentCombatRound { get; private set; }

    /// <summary>
    /// A value above zero cuts gains in AddXp by a quarter.
    /// </summary>
    public int FatigueDays { get; protected set; }
}
