/*
 * Provides the shared logic every combat skill builds on: targeting filters, crit and hit rolls,
 * damage and heal arithmetic, hover previews and impact effects. The constructor stores the owning
 * character, PostInit then loads damage type, strength, heal value, icon and range from the
 * ability config, and StartOfTurn ticks the cooldown once per turn. DoSkill records the user,
 * target unit and target cell in fields that the damage, tooltip, range and effect methods read
 * later, and may pre-roll a crit for the whole action. Damage methods go through
 * CheckForBlockOrDodge, _CheckForCrit and GetDamageAmount, and the action ends through
 * OnAttackAnimComplete, which calls CheckIfDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CharacterEnums;
using UnityEngine;

public class BaseSkill
{
	public enum FocusCostIndex
	{
		NONE,
		LOW,
		MEDIUM,
		HIGH,
		HIGHER,
		HIGHEST
	}

	/// <summary>
	/// Optional AI filter that CheckIfCanAiTarget consults; with no callback assigned every
	/// character counts as targetable.
	/// </summary>
	public delegate bool AiTargetTestCallbackDelegate(BaseClass character, BaseSkill skill);

	public bool HandleTargetTakingDamageSoundOverride;

	public bool IgnoreFreeze;

	public bool RequiresStraightLine;

	public bool CanUseOutOfCombat;

	public FModEvents OnHitLandedSound = FModEvents.Count;

	public FModEvents ExtraSound = FModEvents.Count;

	public InfoBarDetailEnum SkillBarInfoType;

	protected bool mCanOnlyTargetEmptyCell;

	public bool CanHighlightCells = true;

	/// <summary>
	/// Shared by all skills. When false, only the random roll in _DoCritCalculationLogic is
	/// disabled; forced crits and KillerInstinct crits still happen.
	/// </summary>
	public static bool IS_CRIT_ALLOWED = true;

	/// <summary>
	/// Set by DoSkill's pre-roll through PerformCritEffects. When pre-rolling is on, _CheckForCrit
	/// returns this instead of rolling again, and DidWeBlockOrDodge treats a true value as an
	/// automatic hit.
	/// </summary>
	private bool mDidWeCritThisAction;

	public AiTargetTestCallbackDelegate AiTargetTestCallback;

	private string mIdName = "";

	protected bool OncePerCombatRechargeAvailable = true;

	protected ResistType mDamageType;

	protected float mDamageStrength;

	protected float mBaseHealValue;

	protected ResistType mSecondaryDamageType;

	protected int mKnockback;

	protected bool mDamageOnKnockbackCollision;

	protected int mCooldownRounds;

	protected bool IsDodgeOrBlockable = true;

	protected string mResourceSkillIcon = "";

	protected string mResourceSkillAnimation = "";

	/// <summary>
	/// Set to CooldownRounds by DoSkill and lowered by one in StartOfTurn, never below zero; for
	/// example a cooldown of 2 becomes 1 and then 0 over the next two turns.
	/// </summary>
	public int RoundsTillUsable;

	protected int mRange = 1;

	protected int mMinRange;

	/// <summary>
	/// Owning character, first set by the constructor and replaced by StartOfTurn and DoSkill.
	/// Range, tooltips, damage estimates and the target filters all dereference it.
	/// </summary>
	protected BaseClass mLastUser;

	protected Unit mLastTarget;

	protected Cell mLastCellTargetted;

	protected SkillToolTipInfo mToolTipInfo = new SkillToolTipInfo();

	/// <summary>
	/// Cells highlighted on the previous hover frame; AreTargetsNew compares against this list and
	/// replaces it.
	/// </summary>
	protected List<Cell> mLastFrameTargets = new List<Cell>();

	public bool AnimationPaused;

	private bool mIsUsable = true;

	private bool doEndOfRoundChannelOverLogic;

	/// <summary>
	/// Used as a multiplier in EstimatePotentialDamageFromAttack: 1 leaves damage unchanged and 0
	/// removes it. StartOfTurn and every CheckForBlockOrDodge call reset it to 1.
	/// </summary>
	public float NextDamageReducedByPercent = 1f;

	private CombatEngineTIO mCombatRef;

	private string mDescription = "";

	/// <summary>
	/// AI weighting that grows by 0.5 each StartOfTurn and drops back to 0 when DoSkill runs, so a
	/// skill left unused for four turns carries a bonus of 2.
	/// </summary>
	public float DesireToUseBonus;

	/// <summary>
	/// Debuff names that each add a flat 30 damage in GetBonusDamageFromDebuffs when the last
	/// target carries them.
	/// </summary>
	public List<string> BonusDamageIfDebuffExists = new List<string>();

	private bool mForUseOnAlly;

	/// <summary>
	/// Falls back to Name the first time it is read while still empty and caches that value, so
	/// later Name changes no longer affect it. Config lookups in PostInit use this key.
	/// </summary>
	public virtual string IdName
	{
		get
		{
			if (mIdName == "")
			{
				mIdName = Name;
			}
			return mIdName;
		}
		protected set
		{
			mIdName = value;
		}
	}

	public bool LastAttackHit { get; set; }

	public bool PreventMovement { get; set; }

	public bool PreventMovementTemp { get; set; }

	public bool IsMovementTypeAbility { get; set; }

	private bool HasValidTargets { get; set; }

	public bool ShowFriendlyFireWarningPotentially = true;

	public LineOfSightType RequiresLineOfSight { get; set; }

	public bool PlayedHitLandedYet { get; protected set; }

	public bool CanWeCrit { get; set; }

	public virtual bool HasAttackPower => true;

	public bool CanWePreRollCrit { get; set; }

	public virtual string OutOfCombatDescription => "";

	public bool ShowTargettingOnCell { get; set; }

	public bool PanToTargetOnUse { get; set; }

	public ResistType DamageType => mDamageType;

	public int CooldownRounds
	{
		get
		{
			return mCooldownRounds;
		}
		set
		{
			mCooldownRounds = value;
		}
	}

	public int BaseRange => mRange;

	public virtual string RangeDisplay => Range.ToString();

	public BaseClass Caster => mLastUser;

	public Cell LastCellTargeted => mLastCellTargetted;

	public bool CanBeRedirected { get; protected set; }

	public virtual bool GetIsPushAbility(Cell target)
	{
		return false;
	}

	public virtual bool GetIsPullAbility(Cell target)
	{
		return false;
	}

	public bool OnSkillHoverShowAoe { get; protected set; }

	/// <summary>
	/// Found lazily through the object tagged "Systems" and cached after the first lookup.
	/// </summary>
	protected CombatEngineTIO CombatEngineRef
	{
		get
		{
			if (mCombatRef == null)
			{
				mCombatRef = GameObject.FindGameObjectWithTag("Systems").GetComponent<CombatEngineTIO>();
			}
			return mCombatRef;
		}
	}

	public bool CanTargetAnyone { get; set; }

	/// <summary>
	/// Setting this also sets CanTargetAlly to the same value, so an ally-use skill can target
	/// allies without a separate assignment.
	/// </summary>
	public bool ForUseOnAlly
	{
		get
		{
			return mForUseOnAlly;
		}
		protected set
		{
			mForUseOnAlly = value;
			CanTargetAlly = value;
		}
	}

	public bool CanTargetAlly { get; set; }

	public bool CanTargetSelf { get; set; }

	public bool CanTargetEmptyCell { get; set; }

	public bool RequireEmptyCellBehind { get; protected set; }

	public string Name { get; set; }

	public virtual string Description
	{
		get
		{
			return BasicDescription;
		}
		set
		{
			mDescription = value;
		}
	}

	/// <summary>
	/// Fills the "[dmg]" and "[heal]" placeholders in the stored description with the current
	/// tooltip values. For example "Deals [dmg]" with an ATK of 20 and a strength of 1.5 shows
	/// "Deals 30" when no other modifiers apply.
	/// </summary>
	public string BasicDescription
	{
		get
		{
			string damageText = GetTooltipDamage();
			string healText = GetToolTipHealAmount();
			return mDescription.Replace("[dmg]", damageText).Replace("[heal]", healText);
		}
	}

	public virtual string ResourceSkillIcon => mResourceSkillIcon;

	/// <summary>
	/// Returns null when no icon id is set or when the id is not in the ability art table.
	/// </summary>
	public Sprite GetIconSprite()
	{
		if (mResourceSkillIcon == "")
		{
			return null;
		}
		DynamicArt art;
		if (DynamicDataManager.Instance.AbilityArt.TryGetValue(mResourceSkillIcon, out art))
		{
			return art.Art;
		}
		return null;
	}

	public bool IsAOE { get; set; }

	public virtual bool GetIsUsable()
	{
		return mIsUsable;
	}

	public SkillToolTipInfo ToolTipInfo => mToolTipInfo;

	public bool TargetEntireRow { get; set; }

	public bool TargetEntireCol { get; set; }

	public bool PushDirectionRequiresUnit = true;

	public SkillTypeClassification CurrentSkillTypeClassification { get; set; }

	public SourceOfDamage DamageSource { get; set; }

	public string AnimationName => mResourceSkillAnimation;

	public bool AnimationIsBool { get; set; }

	public bool CanOnlyTargetEmptyCell
	{
		get
		{
			return mCanOnlyTargetEmptyCell;
		}
		set
		{
			mCanOnlyTargetEmptyCell = value;
		}
	}

	/// <summary>
	/// Base range plus the caster's bonus for this skill; it needs mLastUser to be set.
	/// </summary>
	public virtual int Range => mRange + mLastUser.GetBonusRange(this);

	public int MinRange
	{
		get
		{
			return mMinRange;
		}
		set
		{
			mMinRange = value;
		}
	}

	public bool AimDirectionChanged { get; set; }

	protected bool UseOnCellMouseOver { get; set; }

	public string ExtraToolTipInfo { get; set; }

	public bool CanBeDisabled { get; protected set; }

	public bool IsCurrentlyChanneling { get; set; }

	public bool IsPlayerSkill;

	public FModEvents VoiceTrack = FModEvents.Count;


	/// <summary>
	/// Sets the default profile: a single-target melee skill aimed at an enemy, with line of sight
	/// required, crits allowed and pre-rolled, and no cooldown.
	/// </summary>
	public BaseSkill(BaseClass character)
	{
		PanToTargetOnUse = true;
		ShowTargettingOnCell = true;
		IsCurrentlyChanneling = false;
		PreventMovement = false;
		CanBeDisabled = true;
		IsMovementTypeAbility = false;
		AnimationIsBool = false;
		mCooldownRounds = 0;
		DamageSource = SourceOfDamage.MELEE;
		IsAOE = false;
		CanTargetSelf = false;
		CanTargetEmptyCell = false;
		CanBeRedirected = true;
		CanTargetAlly = false;
		ForUseOnAlly = false;
		RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
		Name = "";
		mLastUser = character;
		CanWeCrit = true;
		CanWePreRollCrit = true;
		RequireEmptyCellBehind = false;
		IsPlayerSkill = false;
	}

	public virtual void OnCasterDeath()
	{
	}

	/// <summary>
	/// Must run after construction so that IdName resolves. Name and description are replaced only
	/// when the config text starts with "tio_" (in any case) and is treated as a localization key;
	/// otherwise they keep their earlier values. Damage type, strength, heal value, icon and range
	/// are always overwritten when the config entry is found.
	/// </summary>
	public virtual void PostInit()
	{
		CharacterAbilityConfig config;
		if (DynamicDataManager.Instance.CharacterAbilityConfig.TryGetValue(IdName, out config))
		{
			if (config.AbilityName.Length >= 4 && config.AbilityName.Substring(0, 4).ToLowerInvariant() == "tio_")
			{
				Name = I2.Loc.LocalizationManager.GetTranslation(config.AbilityName);
			}
			if (config.Description.Length >= 4 && config.Description.Substring(0, 4).ToLowerInvariant() == "tio_")
			{
				Description = I2.Loc.LocalizationManager.GetTranslation(config.Description);
			}
			mDamageType = config.DmgType;
			mDamageStrength = config.DmgValue;
			mBaseHealValue = config.BaseValue;
			mResourceSkillIcon = config.UniqueId;
			mRange = config.Range;
		}
		else if (this is PlayerSkill)
		{
			Debug.LogWarning(IdName + " could not be found in the CharacterAbilityConfig dictionary");
		}
	}

	public void AddBonusDamageIfDebuffExists(string debuffName)
	{
		BonusDamageIfDebuffExists.Add(debuffName);
	}

	public virtual void StartOfCombat()
	{
		OncePerCombatRechargeAvailable = true;
	}

	/// <summary>
	/// Clears the per-turn flags, ticks the cooldown down and makes the caster the current user.
	/// Only a player character's channel is finished here; the return value is FinishChanneling's
	/// result, and it is false when nothing was channeled.
	/// </summary>
	public virtual bool StartOfTurn(BaseClass caster)
	{
		PreventMovementTemp = false;
		AnimationPaused = false;
		LastAttackHit = false;
		bool result = false;
		if (IsCurrentlyChanneling && caster.IsGoodGuy)
		{
			result = FinishChanneling();
			caster.doEndOfRoundChannelingLogic = true;
		}
		RoundsTillUsable = Mathf.Max(0, RoundsTillUsable - 1);
		AimDirectionChanged = false;
		mLastUser = caster;
		NextDamageReducedByPercent = 1f;
		DesireToUseBonus += 0.5f;
		return result;
	}

	protected virtual bool FinishChanneling()
	{
		return false;
	}

	/// <summary>
	/// Rolls a crit against the target. Skills that cannot crit, animations containing "Channel",
	/// attacks of opportunity, guarding targets and staggered users never crit. Injuries add 100
	/// times their amount as percentage points, and Executioner adds 100 when the target has less
	/// than 25% HP. A pending forced crit is used up here only once those early exits have passed.
	/// </summary>
	protected bool _DoCritCalculationLogic(BaseClass user, BaseClass target, float bonusCritChance = 0f)
	{
		if (!CanWeCrit || mResourceSkillAnimation.Contains("Channel") || CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
		{
			return false;
		}
		if (target != null && target.HasBuff("guardingBuff"))
		{
			return false;
		}
		if (user != null && user.HasDebuff(ResistType.STAGGERED))
		{
			return false;
		}
		float bonusChance = bonusCritChance;
		if (target != null)
		{
			List<InjuryEffectReasonObject> critInjuries = InjuriesManager.Instance.HandleLogic(new InjuryEffectEnum[1] { InjuryEffectEnum.IncreasedChanceToBeCrit }, target);
			foreach (InjuryEffectReasonObject item in critInjuries)
			{
				bonusChance += item.InjuryEffect.Amount * 100f;
			}
			if (user != null && user.HasTrait(CharacterTrait.Executioner) && target.GetCurStatPercent(CharacterSubStats.HP) < 0.25f)
			{
				bonusChance += 100f;
			}
		}
		if (user != null && user.ForceNextAttackToCrit)
		{
			user.ForceNextAttackToCrit = false;
			return true;
		}
		if (user != null && user.HasTrait(CharacterTrait.KillerInstinct) && target != null && (target.HasDebuff(ResistType.SLEEP) || target.HasDebuff(ResistType.RESTRAIN)))
		{
			return true;
		}
		// Random.Range on ints returns 0 to 99, so a total chance of 10 succeeds on 10 of the 100
		// values, which is 10%, and any total of 100 or more always crits.
		if (IS_CRIT_ALLOWED && user != null)
		{
			return UnityEngine.Random.Range(0, 100) < user.ChanceToCrit() + BonusCritChanceForSkill() + bonusChance;
		}
		return false;
	}

	protected virtual float BonusCritChanceForSkill()
	{
		return 0f;
	}

	/// <summary>
	/// With pre-rolling on, this reuses the result from DoSkill so that every target of the action
	/// shares it; otherwise each call rolls on its own. On a crit it fires the crit event, status
	/// text, spirit gain for both sides and the impact effect, and it dereferences target.
	/// </summary>
	protected bool _CheckForCrit(BaseClass user, BaseClass target, float bonusCritChance = 0f)
	{
		bool isCrit = (CanWePreRollCrit ? mDidWeCritThisAction : _DoCritCalculationLogic(user, target, bonusCritChance));
		if (isCrit)
		{
			EventManager.Instance.TriggerJustGotACritEvent(target, this);
			target.AddStatusText("", StatusEffectType.CRIT);
			CombatEngineTIO.Instance.GenerateSpirit(user, SpiritChangeAction.GOT_A_CRITICAL_HIT);
			CombatEngineTIO.Instance.GenerateSpirit(target, SpiritChangeAction.RECEIVED_CRITICAL_HIT);
			UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/CritImpact/CritImpact.prefab"), target.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);
		}
		return isCrit;
	}

	/// <summary>
	/// Picks the down, up or flat impact line by comparing target and caster cell heights with a
	/// 20-unit threshold, then mirrors it when the caster stands to the right of the target.
	/// </summary>
	private void _ShowLine(Vector3 pos)
	{
		GameObject lineEffect = null;
		if (mLastTarget.Cell.transform.position.y - mLastUser.StageObject.Cell.transform.position.y < -20f)
		{
			lineEffect = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/LineDownImpact/LineDownImpact.prefab"), pos, Quaternion.identity);
		}
		else if (mLastTarget.Cell.transform.position.y - mLastUser.StageObject.Cell.transform.position.y > 20f)
		{
			lineEffect = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/LineUpImpact/LineUpImpact.prefab"), pos, Quaternion.identity);
		}
		else
		{
			lineEffect = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/LineImpact/LineImpact.prefab"), pos, Quaternion.identity);
		}
		if (Caster.StageObject.transform.position.x > mLastTarget.transform.position.x)
		{
			lineEffect.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Returns early when there is no target character or stage object. Physical types draw a line
	/// and a type-specific impact; elemental and status types show a tinted magic impact only for
	/// melee-classified skills. Other types get no effect.
	/// </summary>
	protected virtual void ShowHitEffect(ResistType type)
	{
		if (!(mLastTarget != null) || mLastTarget.CharacterClass == null || mLastTarget.CharacterClass.StageObject == null)
		{
			return;
		}
		GameObject impactEffect = null;
		switch (type)
		{
		case ResistType.PIERCING:
			_ShowLine(mLastTarget.CharacterClass.StageObject.GetCenterOfCharacterWorldPos());
			impactEffect = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/PierceImpact/PierceImpact.prefab"), mLastTarget.CharacterClass.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);
			break;
		case ResistType.CRUSHING:
			_ShowLine(mLastTarget.CharacterClass.StageObject.GetCenterOfCharacterWorldPos());
			impactEffect = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/CrushingImpact/CrushingImpact.prefab"), mLastTarget.CharacterClass.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);
			break;
		case ResistType.SLASHING:
			_ShowLine(mLastTarget.CharacterClass.StageObject.GetCenterOfCharacterWorldPos());
			impactEffect = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/SlashImpact/SlashImpact.prefab"), mLastTarget.CharacterClass.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);
			break;
		case ResistType.HOLY:
		case ResistType.DARK:
		case ResistType.LIGHTNING:
		case ResistType.FIRE:
		case ResistType.FROST:
		case ResistType.EARTH:
		case ResistType.FORCE:
		case ResistType.BLEED:
		case ResistType.POISON:
		case ResistType.CHARM:
		case ResistType.SLEEP:
		case ResistType.FREEZE:
		case ResistType.BURN:
		case ResistType.SILENCE:
		case ResistType.BLIND:
		case ResistType.TAUNT:
		case ResistType.SPIRIT:
		case ResistType.NECROTIC:
		case ResistType.SLOW:
		case ResistType.DECAY:
			if (CurrentSkillTypeClassification == SkillTypeClassification.MELEE_DMG)
			{
				impactEffect = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/MagicImpact/MagicImpact.prefab"), mLastTarget.CharacterClass.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);
				impactEffect.GetComponentInChildren<MagicHitEffect>().SetType(type);
			}
			break;
		}
		if (impactEffect != null && Caster.StageObject.transform.position.x > mLastTarget.transform.position.x)
		{
			impactEffect.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
	}

	protected virtual void CastEffectOnTarget(Vector3 destination)
	{
		GameObject pillar = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpellEffects/LightningPillarSingle.prefab"), destination + new Vector3(-8f, 20f, 5f), Quaternion.identity);
		Quaternion quaternion = Quaternion.LookRotation(Vector3.forward);
		quaternion *= Quaternion.Euler(270f, 0f, 0f);
		pillar.transform.rotation = quaternion;
	}

	protected void FireProjectile(Vector3 spawnPos, Vector3 destination)
	{
		GameObject projectile = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpellEffects/LightningProjectile.prefab"), spawnPos + new Vector3(0f, 0f, 5f), Quaternion.identity);
		projectile.transform.LookAt(destination + new Vector3(0f, 0f, 5f));
		projectile.GetComponent<Rigidbody>().AddForce(projectile.transform.forward * 30000f);
	}

	/// <summary>
	/// Scales the value up by MENDING as a percentage; for example a value of 10 with MENDING 25
	/// gives 12.5.
	/// </summary>
	public virtual float GetHealAmount(BaseClass user, float value)
	{
		return value + value * (user.GetCurrentSubStat(CharacterSubStats.MENDING) / 100f);
	}

	/// <summary>
	/// Applies only to player weapon attacks and to QuickShot. The first windSurge buff found
	/// decides the result: half the damage when its boost is active, otherwise 0.
	/// </summary>
	private float GetWindSurgeBonus(float dmg)
	{
		if (Caster.IsGoodGuy && ((this is WeaponAttack) || IdName == "QuickShot"))
		{
			for (int i = 0; i < Caster.CurrentBuffs.Count; i++)
			{
				if (Caster.CurrentBuffs[i] != null && Caster.CurrentBuffs[i].UniqueNameId == "windSurge")
				{
					if (!((BuffWindSurge)Caster.CurrentBuffs[i]).DoDmgBoost)
					{
						break;
					}
					return dmg * 0.5f;
				}
			}
		}
		return 0f;
	}

	/// <summary>
	/// Multiplies ATK by the strength, adds the flat debuff bonus, then the wind surge bonus, then
	/// subtracts each matching injury amount from a multiplier that cannot fall below 0. Example:
	/// ATK 20 times 1.5 is 30, one listed debuff adds 30 for 60, wind surge adds 30 for 90, and a
	/// 0.2 melee injury on a melee skill gives 90 times 0.8, which is 72.
	/// </summary>
	public virtual float GetDamageAmount(BaseClass user, float dmg = 1f)
	{
		float bonusDamageFromDebuffs = GetBonusDamageFromDebuffs();
		float damage = user.GetCurrentSubStat(CharacterSubStats.ATK) * dmg + bonusDamageFromDebuffs;
		damage += GetWindSurgeBonus(damage);
		List<InjuryEffectReasonObject> reductions = InjuriesManager.Instance.HandleLogic(new InjuryEffectEnum[2]
		{
			InjuryEffectEnum.MeleeAttackReduction,
			InjuryEffectEnum.SpellsDealLessDamage
		}, user);
		float multiplier = 1f;
		foreach (InjuryEffectReasonObject item in reductions)
		{
			if ((item.InjuryEffect.TypeEnum == InjuryEffectEnum.MeleeAttackReduction && CurrentSkillTypeClassification == SkillTypeClassification.MELEE_DMG) || (item.InjuryEffect.TypeEnum == InjuryEffectEnum.SpellsDealLessDamage && CurrentSkillTypeClassification == SkillTypeClassification.SPELL_DMG) || (item.InjuryEffect.TypeEnum == InjuryEffectEnum.SpellsDealLessDamage && CurrentSkillTypeClassification == SkillTypeClassification.SPELL_MELEE_DMG))
			{
				multiplier -= item.InjuryEffect.Amount;
			}
		}
		return damage * Mathf.Max(0f, multiplier);
	}

	public virtual string GetToolTipHealAmount()
	{
		return "";
	}

	/// <summary>
	/// Shows "N/A" when the strength is 0 or less, otherwise the rounded full damage estimate for
	/// the current user.
	/// </summary>
	public virtual string GetTooltipDamage()
	{
		if (mDamageStrength > 0f)
		{
			return Utility.RoundToInt(GetDamageAmount(mLastUser, mDamageStrength)).ToString();
		}
		return "N/A";
	}

	public virtual float BonusDamageFromUpgradesForTooltip()
	{
		return 0f;
	}

	/// <summary>
	/// Each listed name found among the last target's debuffs adds 30, so a name listed twice
	/// counts twice. With no last target the result is 0.
	/// </summary>
	private float GetBonusDamageFromDebuffs()
	{
		float bonus = 0f;
		if (mLastTarget != null)
		{
			for (int i = 0; i < BonusDamageIfDebuffExists.Count; i++)
			{
				if (mLastTarget.CharacterClass.CurrentDebuffs.Find((DebuffBase d) => d.Name == BonusDamageIfDebuffExists[i]) != null)
				{
					bonus += 30f;
				}
			}
		}
		return bonus;
	}

	public virtual bool CheckForValidTargets(BaseClass user)
	{
		return GetTargettableCells(user.StageObject).Count > 0;
	}

	public virtual void SetUsable(bool isUsable)
	{
		SetUsable(isUsable, "");
	}

	/// <summary>
	/// Builds a three-cell arc on the side of the caster facing the target: the neighbour in
	/// direction 3 when the target is further right in x, otherwise direction 0. A RIGHT result
	/// adds directions 2 and 4, a LEFT result adds 1 and 5, and missing neighbours are skipped. If
	/// the chosen neighbour is null or classifies as neither, the list is empty.
	/// </summary>
	public List<Cell> GetNeighborCellsInArc(Cell targetCell)
	{
		Cell casterCell = mLastUser.StageObject.Cell;
		List<Cell> arcCells = new List<Cell>();
		if (targetCell.transform.position.x > casterCell.transform.position.x)
		{
			targetCell = casterCell.GetCelInDirection(3);
		}
		else
		{
			targetCell = casterCell.GetCelInDirection(0);
		}
		if (targetCell != null)
		{
			switch (Hexagon.GetHexDirection(casterCell, targetCell))
			{
			case HexDirection.RIGHT:
			{
				arcCells.Add(targetCell);
				Cell diagonal = casterCell.GetCelInDirection(2);
				if (diagonal != null)
				{
					arcCells.Add(diagonal);
				}
				diagonal = casterCell.GetCelInDirection(4);
				if (diagonal != null)
				{
					arcCells.Add(diagonal);
				}
				break;
			}
			case HexDirection.LEFT:
			{
				arcCells.Add(targetCell);
				Cell diagonal = casterCell.GetCelInDirection(1);
				if (diagonal != null)
				{
					arcCells.Add(diagonal);
				}
				diagonal = casterCell.GetCelInDirection(5);
				if (diagonal != null)
				{
					arcCells.Add(diagonal);
				}
				break;
			}
			}
		}
		return arcCells;
	}

	private IEnumerator _doAttackWithDelay(Unit unit, float dmgAmount, bool crit, float delay)
	{
		yield return new WaitForSeconds(delay);
		unit.CharacterClass.TakeDamage(this, null, mDamageType, dmgAmount, mLastUser, crit);
	}

	/// <summary>
	/// Computes damage once for all cells, then resolves block or dodge and crit for each occupied
	/// cell separately. Each hit is delayed by delay times the cell's index in the list, so with a
	/// delay of 0.2 the third cell lands after 0.4 seconds. Occupied cells without a unit damage
	/// their obstacle instead, and only characters that were hit are returned.
	/// </summary>
	public List<BaseClass> DoAttackAdjacentCells(float attackStrength, float delay = 0f)
	{
		List<Cell> targettedCells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);
		float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength * attackStrength);
		List<BaseClass> hitCharacters = new List<BaseClass>();
		for (int i = 0; i < targettedCells.Count; i++)
		{
			if (!targettedCells[i].IsTaken)
			{
				continue;
			}
			Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(targettedCells[i]);
			if (unitOfCell != null)
			{
				if (!CheckForBlockOrDodge(unitOfCell.CharacterClass))
				{
					bool isCrit = false;
					float unitDmgAmount = dmgAmount;
					if (_CheckForCrit(mLastUser, unitOfCell.CharacterClass))
					{
						isCrit = true;
						// The crit multiplier is applied to this target's damage only, so other
						// targets in the list keep the base damage.
						unitDmgAmount = GetCritDamageAmount(dmgAmount);
					}
					SystemsManager.Instance.StartChildCoroutine(_doAttackWithDelay(unitOfCell, unitDmgAmount, isCrit, delay * i));
					hitCharacters.Add(unitOfCell.CharacterClass);
				}
			}
			else
			{
				DealDamageToObstacles(targettedCells[i] as MyHexagon);
			}
		}
		return hitCharacters;
	}

	protected virtual void OnDamageAdditional(BaseClass target, float dmgAmount, bool didWeCrit)
	{
	}

	public virtual void SetUsable(bool isUsable, string extraText)
	{
		mIsUsable = isUsable;
	}

	public virtual bool OnSelectedOnTaskBar(BaseClass user)
	{
		EventManager.Instance.TriggerAbilitySelectedOnTaskBar(this);
		return true;
	}

	public void UpdateSkillBarInfoDetails()
	{
		CombatEngineTIO.Instance.SkillBarUiObject.UpdateInfoBar(SkillBarInfoType);
	}

	public virtual void OnMouseOverAbilityOnTaskBar(Unit unit, Cell cell)
	{
		if (OnSkillHoverShowAoe)
		{
			OnCellHighlight(unit, cell, CombatEngineTIO.Instance.CellGrid, false);
		}
	}

	/// <summary>
	/// Must run before the damage callbacks because it records the user, target unit and cell that
	/// they read. It starts the cooldown and resets AI desire. During an attack of opportunity it
	/// returns before the camera, sound and crit pre-roll, with no crit. A crit is pre-rolled only
	/// when a unit stands on the cell.
	/// </summary>
	public virtual void DoSkill(BaseClass user, Cell cell, bool costsFocus, float attackStrength)
	{
		CombatEngineTIO.Instance.SkillBarUiObject.UpdateInfoBar(InfoBarDetailEnum.None);
		user.StageObject.CharacterObject.GetComponent<CharacterAnimationHandler>().AssociatedSkill = this;
		PlayedHitLandedYet = false;
		DesireToUseBonus = 0f;
		RoundsTillUsable = CooldownRounds;
		mLastUser = user;
		mLastTarget = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
		mLastCellTargetted = cell;
		if (CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
		{
			mDidWeCritThisAction = false;
			return;
		}
		if (!user.IsGoodGuy && mLastCellTargetted != null && ShowTargettingOnCell)
		{
			mLastCellTargetted.MarkAsCurrentTurn();
		}
		PlaySoundsAndCameraMovements();
		if (mLastTarget != null)
		{
			if (CanWePreRollCrit && _DoCritCalculationLogic(mLastUser, mLastTarget.CharacterClass))
			{
				PerformCritEffects(cell);
			}
			else
			{
				mDidWeCritThisAction = false;
			}
		}
		else
		{
			mDidWeCritThisAction = false;
		}
	}

	/// <summary>
	/// Zoom time grows with the camera's x distance from the cell; at a distance of 0 it is 0.3
	/// seconds and at 138 it is (138 + 138) / 138 * 0.3, which is 0.6 seconds.
	/// </summary>
	protected void PerformCritEffects(Cell cell)
	{
		mDidWeCritThisAction = true;
		float zoomTime = (Mathf.Abs(Camera.main.transform.position.x - cell.transform.position.x) + 138f) / 138f * 0.3f;
		CameraAnimManager.Instance.Effects.ZoomIn(zoomTime, TinyTween.ScaleFuncs.SineEaseInOut, mLastTarget.CharacterClass.StageObject.GetCameraFocusPosition(), slightlyFaster: true);
		CameraAnimManager.Instance.Effects.TiltShiftOn(CameraEffects.TiltShiftType.Combat);
		SystemsManager.Instance.StartCoroutine(_playCritPreRollEffect());
	}

	/// <summary>
	/// Holds AnimationPaused for 1 second with zoom effects enabled, or 0.2 seconds otherwise,
	/// while the crit activation effect and sound play.
	/// </summary>
	private IEnumerator _playCritPreRollEffect()
	{
		AnimationPaused = true;
		GameObject critEffect = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/SpriteEffects/CritActivate/CritActivate.prefab"), Caster.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);
		if (!Caster.StageObject.IsFacingRight)
		{
			critEffect.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		FModSounds.Instance.PlayOneShot(FModEvents.CritActivation);
		if (GlobalPrefabs.Instance.SystemOptions.ZoomEffects)
		{
			yield return new WaitForSeconds(1f);
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
		}
		AnimationPaused = false;
	}

	protected virtual void CheckIfDone()
	{
		CheckIfDone(null);
	}

	/// <summary>
	/// An attack of opportunity only clears the engine flag; otherwise the user is told that the
	/// ability finished. In both cases the targeted cell's turn marker is removed.
	/// </summary>
	protected virtual void CheckIfDone(BaseClass target)
	{
		if (CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
		{
			Debug.Log("Ending ATTACK OF OPPORTUNITY");
			CombatEngineTIO.Instance.AttackOfOpportunityInProgress = false;
		}
		else
		{
			mLastUser.AbilityFinished(this);
		}
		if (mLastCellTargetted != null)
		{
			mLastCellTargetted.MarkAsTurnover();
		}
	}

	public virtual void PrepareDamage()
	{
		DealDamage(1f);
	}

	public virtual void MiscCallback()
	{
	}

	protected virtual void DealDamage(float attackStrength)
	{
	}

	public virtual bool DealDamageToObstacles(MyHexagon hex, float dmg = 1f)
	{
		if (hex.Obstacle != null)
		{
			hex.Obstacle.TakeDamage(dmg);
			return true;
		}
		return false;
	}

	public virtual void InformFinalDamageAmountDealt(BaseClass target, float amount)
	{
		mLastUser.LastDungeonStats.DealDamage(amount, target);
	}

	/// <summary>
	/// Resolves whether the attack misses, and also handles sounds, spirit, effects and the
	/// accuracy bonus. A hit resets the user's bonus accuracy; a player miss with the focus1 perk
	/// sets it to 20 for the next attack.
	/// </summary>
	protected virtual bool CheckForBlockOrDodge(BaseClass character)
	{
		NextDamageReducedByPercent = 1f;
		bool blockedOrDodged = DidWeBlockOrDodge(mLastUser, character);
		if (!blockedOrDodged)
		{
			mLastUser.BonusAcc = 0f;
			PlayHitLandedSound();
		}
		else
		{
			if (mLastUser.IsGoodGuy)
			{
				EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.ON_ATTACK_MISS, mLastUser);
				DynamicDialogueManager.Instance.PlayDialogue();
				if (GuildManager.Instance.Upgrades.HasPerkById("focus1"))
				{
					mLastUser.BonusAcc = 20f;
				}
			}
			character.OnSuccessfulBlockOrDodge(mLastUser);
		}
		// A frozen target always gets the block sound, spirit changes and a "Blocked" label, and
		// skips the normal block or dodge presentation below; the rolled result is kept unchanged.
		if (character.HasDebuff(ResistType.FREEZE))
		{
			FModSounds.Instance.PlayOneShot(FModEvents.BlockThud);
			CombatEngineTIO.Instance.GenerateSpirit(character, SpiritChangeAction.DODGE_ATTACK);
			CombatEngineTIO.Instance.GenerateSpirit(mLastUser, SpiritChangeAction.MISS_ATTACK);
			character.AddStatusText("Blocked");
		}
		else if (IsDodgeOrBlockable && blockedOrDodged)
		{
			FModSounds.Instance.PlayOneShot(character.BlockDodgeSoundEffect);
			character.StageObject.SetFacing(!mLastUser.StageObject.IsFacingRight);
			if (character.EvasionType == EvasionType.BLOCK)
			{
				GameObject blockEffect = UnityEngine.Object.Instantiate(GlobalPrefabs.Instance.BlockEffect, character.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);
				if (!character.StageObject.IsFacingRight)
				{
					blockEffect.transform.localScale = new Vector3(-1f, 1f, 1f);
				}
			}
			character.DoBlockAnimation();
			CombatEngineTIO.Instance.GenerateSpirit(character, SpiritChangeAction.DODGE_ATTACK);
			CombatEngineTIO.Instance.GenerateSpirit(mLastUser, SpiritChangeAction.MISS_ATTACK);
			blockedOrDodged = true;
			NextDamageReducedByPercent = 0f;
			// Each TakeDamageFromBlock injury on the defender adds its amount to the damage
			// multiplier, capped at 1, and turns the blocked attack back into a hit; for example
			// one 0.25 injury lets 25% of the damage through.
			foreach (InjuryEffectReasonObject item in InjuriesManager.Instance.HandleLogic(new InjuryEffectEnum[1] { InjuryEffectEnum.TakeDamageFromBlock }, character))
			{
				NextDamageReducedByPercent += item.InjuryEffect.Amount;
				NextDamageReducedByPercent = Mathf.Min(1f, NextDamageReducedByPercent);
				blockedOrDodged = false;
			}
		}
		if (!blockedOrDodged)
		{
			LastAttackHit = true;
			ShowHitEffect(mDamageType);
		}
		else
		{
			LastAttackHit = false;
			if (character.EvasionType != EvasionType.BLOCK)
			{
				character.AddStatusText("Miss");
			}
		}
		PlayedHitLandedYet = false;
		return blockedOrDodged;
	}

	/// <summary>
	/// Flanked, staggered or non-evading targets are always hit. Otherwise the chance is accuracy
	/// plus the adjacent-ally bonus plus bonus accuracy, minus the target's block or dodge value,
	/// capped at 100; for example 90 + 5 + 20 - 30 gives 85. The result is not floored.
	/// </summary>
	public virtual float CalculateChanceToHit(BaseClass caster, BaseClass target)
	{
		if (target.StageObject.IsFlanked || target.HasDebuff(ResistType.STAGGERED) || !target.CanEvade)
		{
			return 100f;
		}
		float blockOrDodgeValue = target.GetBlockOrDodgeValue();
		float accuracy = caster.GetCurrentSubStat(CharacterSubStats.ACCURACY);
		accuracy += GuildManager.Instance.Upgrades.GetAdjacentAllyAccBonus(target);
		accuracy += caster.BonusAcc;
		float chanceToHit = Mathf.Min(100f, accuracy - blockOrDodgeValue);
		Debug.Log("Chance To Hit : " + chanceToHit);
		return chanceToHit;
	}

	/// <summary>
	/// Cannot miss on a pre-rolled crit, a missing, knocked-down or non-evading target, the engine
	/// override, or any player skill other than the default attack, or a default attack with the
	/// never-miss enchantment.
	/// </summary>
	private bool DidWeBlockOrDodge(BaseClass caster, BaseClass target)
	{
		if (mDidWeCritThisAction || target == null || target.IsKnockedDown || CombatEngineTIO.Instance.OverrideCannotMiss || !target.CanEvade || (caster.IsGoodGuy && (caster.GetDefaultAttack() != this || caster.Gear.HasEnchantmentEffect(EnchantmentEffect.NeverMissBasicAttack))))
		{
			return false;
		}
		// Rolls 0 to 99. With an 85% chance to hit, an enemy misses on 86 to 99, which is 14%. A
		// player's roll is lowered by 10 before the comparison, so it misses only on 96 to 99,
		// which is 4%.
		float roll = UnityEngine.Random.Range(0, 100);
		float chanceToHit = CalculateChanceToHit(caster, target);
		Debug.Log("Chance To Block/Dodge : we rolled : " + roll + ", needed to roll above " + chanceToHit);
		if (caster.IsGoodGuy)
		{
			roll -= 10f;
		}
		// A forced dodge is checked after the roll and is used up by this attack.
		if (target.ForceDodgeNextAttack)
		{
			target.ForceDodgeNextAttack = false;
			return true;
		}
		return roll > chanceToHit;
	}

	/// <summary>
	/// An empty animation name falls back to "Attack0". The caster turns toward the target's unit,
	/// or the cell when it is empty, unless it is targeting its own cell. Names starting with
	/// "Channel" are set as a bool; other names are fired as triggers.
	/// </summary>
	public virtual void DoAnimation()
	{
		string animationName = AnimationName;
		if ("" == animationName)
		{
			animationName = "Attack0";
		}
		if (mLastUser.StageObject.CharacterUnit.Cell != mLastCellTargetted && mLastCellTargetted != null)
		{
			mLastUser.StageObject.SetFacing(mLastUser.StageObject.transform.position.x < ((mLastCellTargetted.Unit != null) ? mLastCellTargetted.Unit.transform.position.x : mLastCellTargetted.transform.position.x));
		}
		if (animationName.StartsWith("Channel"))
		{
			mLastUser.SetAnimBool(animationName, true, true);
		}
		else
		{
			mLastUser.SetTriggerAnim(animationName, true);
		}
	}

	/// <summary>
	/// Pans the camera to the target only when panning is on, no crit is pending, and the console
	/// and options allow it. A PanToOnTurn of 3 blocks all panning, 2 blocks it for player casters,
	/// and 1 blocks it for enemy casters.
	/// </summary>
	public virtual void PlaySoundsAndCameraMovements()
	{
		if (PanToTargetOnUse && !mDidWeCritThisAction && mLastTarget != null && mLastTarget.CharacterClass != null && ConsoleInitializer.CameraPanFocusEnabled && (!ConsoleInitializer.CameraPanFocusJustOnEnemy || (ConsoleInitializer.CameraPanFocusJustOnEnemy && !Caster.IsGoodGuy)) && GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 3 && ((Caster.IsGoodGuy && GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 2) || (!Caster.IsGoodGuy && GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 1)))
		{
			CameraAnimManager.Instance.AddCameraFocus(mLastTarget.CharacterClass.StageObject.GetCameraFocusPosition(), 0.5f, 0.5f);
		}
	}

	public virtual IEnumerator PlaySkillSound(string id, float delay)
	{
		yield return new WaitForSeconds(delay);
	}

	/// <summary>
	/// Player multiplier is 1.5, or 2 with the pendant, plus the bonus crit damage as a percentage;
	/// a bonus of 20 gives 1.7, or 2.2 with the pendant. For other casters the bonus value itself
	/// is the multiplier.
	/// </summary>
	public virtual float GetCritDamageAmount(float amount)
	{
		if (mLastUser.IsGoodGuy)
		{
			float baseMultiplier = (mLastUser.CheckForHyldrsPendant() ? 2f : 1.5f);
			return amount * (baseMultiplier + mLastUser.GetBonusCritDamage() * 0.01f);
		}
		return amount * mLastUser.GetBonusCritDamage();
	}

	public virtual void DoDebuffs()
	{
	}

	public virtual void SkillCallback1()
	{
	}

	/// <summary>
	/// Lights the affected cells, outlines enemies in red and allies in cyan, warns about friendly
	/// fire, shows push or pull arrows, and sends every affected character to the target details
	/// UI. Hovering a taken cell with an empty-cell-only skill does nothing.
	/// </summary>
	public virtual void OnCellHighlight(Unit caster, Cell targetCell, CellGrid cellGrid, bool showFullCellLit)
	{
		if (CanOnlyTargetEmptyCell && targetCell.IsTaken)
		{
			return;
		}
		List<Cell> targettedCells = GetTargettedCells(targetCell, caster.Cell, showDamagePreview: true);
		List<BaseClass> affectedCharacters = new List<BaseClass>();
		for (int i = 0; i < targettedCells.Count; i++)
		{
			if (CanHighlightCells)
			{
				if (ForUseOnAlly || (targettedCells[i].Unit != null && targettedCells[i].Unit.CharacterClass.IsGoodGuy && CanTargetAnyone))
				{
					targettedCells[i].MarkAsAllyTargetAffected(showFullCellLit);
				}
				else
				{
					targettedCells[i].MarkAsAttackableTargetExtra(showFullCellLit);
				}
			}
			if (!targettedCells[i].IsTaken)
			{
				continue;
			}
			Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(targettedCells[i]);
			if (!(unitOfCell != null))
			{
				continue;
			}
			affectedCharacters.Add(unitOfCell.CharacterClass);
			if (!ForUseOnAlly && !unitOfCell.CharacterClass.IsGoodGuy)
			{
				unitOfCell.CharacterClass.StageObject.ShowOutline(true, Color.red);
				CombatEngineTIO.Instance.GetPlayerStatsUI(unitOfCell.CharacterClass)?.SetDamagePreview(true);
			}
			else if (ForUseOnAlly || CanTargetAnyone)
			{
				unitOfCell.CharacterClass.StageObject.ShowOutline(true, Color.cyan);
				CombatEngineTIO.Instance.GetPlayerStatsUI(unitOfCell.CharacterClass)?.SetDamagePreview(false);
			}
			if (unitOfCell.CharacterClass.IsGoodGuy && !ForUseOnAlly && !CanTargetAnyone && ShowFriendlyFireWarningPotentially)
			{
				unitOfCell.CharacterClass.StageObject.ShowFriendlyFireWarning();
			}
			if (GetIsPushAbility(targettedCells[i]))
			{
				CombatEngineTIO.Instance.CellGrid.ShowPushPullArrow(caster.CharacterClass.StageObject.Cell, targettedCells[i], targettedCells[i]);
			}
			if (GetIsPullAbility(targettedCells[i]))
			{
				CombatEngineTIO.Instance.CellGrid.ShowPushPullArrow(targettedCells[i], caster.CharacterClass.StageObject.Cell, targettedCells[i]);
			}
		}
		if (CanHighlightCells)
		{
			if (ForUseOnAlly || (targetCell.Unit != null && targetCell.Unit.CharacterClass.IsGoodGuy && CanTargetAnyone))
			{
				targetCell.MarkAsAllyTarget();
			}
			else
			{
				targetCell.MarkAsAttackableTarget();
			}
		}
		CombatEngineTIO.Instance.UpdateTargetDetailsUI(caster.CharacterClass, affectedCharacters, this);
	}

	/// <summary>
	/// The unit's available targets are passed through the skill's filters.
	/// </summary>
	public virtual List<Cell> GetTargettableCells(Unit unit)
	{
		return RemoveInvalidCellsBaseOnSkill(unit.GetAvailableTargets(CombatEngineTIO.Instance.CellGrid.Cells, this));
	}

	public virtual bool CheckIfCanAiTarget(BaseClass unit)
	{
		if (AiTargetTestCallback != null)
		{
			return AiTargetTestCallback(unit, this);
		}
		return true;
	}

	/// <summary>
	/// Base shape is the target cell alone. With showDamagePreview, the estimated damage is also
	/// pushed to the unit on that cell when the skill has attack power.
	/// </summary>
	protected virtual List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
	{
		List<Cell> result = new List<Cell>();
		if (targetCell != null)
		{
			result.Add(targetCell);
			if (showDamagePreview && targetCell.Unit != null && HasAttackPower)
			{
				float potentialDamage = EstimatePotentialDamageFromAttack(targetCell, castingCell);
				targetCell.Unit.CharacterClass.UpdateDamagePreview(potentialDamage);
			}
		}
		return result;
	}

	public void ShowDamagePreview(Cell targetCell)
	{
		GetTargettedCells(targetCell, mLastUser.StageObject.Cell, showDamagePreview: true);
	}

	/// <summary>
	/// Estimates damage before any roll and applies the modifiers in order. Example: a base of 100
	/// becomes 75 on a resistant target, then 90 with MARKED, then 45 when line of sight is partly
	/// blocked, then 36 against DEF 20, assuming DamageReductionCalculation leaves it unchanged.
	/// Immunity and VoidShroud set it to 0.
	/// </summary>
	protected virtual float EstimatePotentialDamageFromAttack(Cell targetCell, Cell castingCell, float power = 1f, Cell losCell = null)
	{
		float damage = 0f;
		if (targetCell.Unit != null)
		{
			BaseClass user = mLastUser;
			damage = GetDamageAmount(user, mDamageStrength) * power;
			damage = user.AugmentDamageEstimationBasedOnRange(this, damage, targetCell.GetDistance(castingCell));
			if (targetCell.Unit.IsFlanked)
			{
				if (targetCell.Unit.CharacterClass.HasTrait(CharacterTrait.Claustrophobic))
				{
					damage *= DebuffFlanked.PercentChangeIncreased;
				}
				else
				{
					damage *= DebuffFlanked.PercentChange;
				}
			}
			damage *= NextDamageReducedByPercent;
			// Range and spell skills fired by a caster standing next to the target, while not
			// channeling, deal half unless the caster has the amulet of stillness.
			if (user != null && user.StageObject != null && !user.IsChanneling() && (CurrentSkillTypeClassification == SkillTypeClassification.RANGE_DMG || CurrentSkillTypeClassification == SkillTypeClassification.SPELL_DMG) && targetCell.GetValidCellNeighboursWithUnits().Contains(user.StageObject.Cell) && (user == null || !user.CheckForAmuletOfStillness()))
			{
				damage *= 0.5f;
			}
			if (targetCell.Unit.CharacterClass.AreWeResistant(DamageType))
			{
				damage *= 0.75f;
			}
			if (targetCell.Unit.CharacterClass.AreWeVulnerable(DamageType))
			{
				damage *= GetVulnerableDamageIncrease();
			}
			if (targetCell.Unit.CharacterClass.AreWeImmune(DamageType))
			{
				damage = 0f;
			}
			if (targetCell.Unit.CharacterClass.HasDebuff(ResistType.MARKED))
			{
				damage *= 1.2f;
			}
			if (targetCell.Unit.CharacterClass.HasDebuff(ResistType.WET) && DamageType == ResistType.LIGHTNING)
			{
				damage *= 1.5f;
			}
			if (user != null)
			{
				float boosterDamage = 0f;
				// Each booster adds a share of the damage after the multipliers so far, adjusted
				// for the target's resistance or vulnerability to the booster's own type.
				foreach (DamageBooster currentDamageBooster in user.CurrentDamageBoosters)
				{
					float boost = damage * currentDamageBooster.DmgBoostPercent;
					if (targetCell.Unit.CharacterClass.AreWeResistant(currentDamageBooster.DmgType))
					{
						boost *= 0.75f;
					}
					if (targetCell.Unit.CharacterClass.AreWeVulnerable(currentDamageBooster.DmgType))
					{
						boost *= GetVulnerableDamageIncrease();
					}
					boosterDamage += boost;
				}
				damage += boosterDamage;
			}
			losCell = ((losCell == null) ? targetCell : losCell);
			if (CombatEngineTIO.Instance.IsPartiallyBlockedCell(losCell))
			{
				damage *= 0.5f;
			}
			if (user != null && user.IsGoodGuy && targetCell.Unit.CharacterClass.IsGoodGuy && user.HasTrait(CharacterTrait.DamageControl))
			{
				damage *= 0.5f;
			}
			damage = targetCell.Unit.CharacterClass.DamageReductionCalculation(damage);
			damage -= damage * (targetCell.Unit.CharacterClass.GetCurrentSubStat(CharacterSubStats.DEF) / 100f);
			if (targetCell.Unit.CharacterClass.HasBuff("VoidShroud"))
			{
				damage = 0f;
			}
		}
		return damage;
	}

	/// <summary>
	/// Vulnerability multiplies damage by 1.25, unless the current dungeon has the VulnerableFoes
	/// mod, whose value is used instead.
	/// </summary>
	public static float GetVulnerableDamageIncrease()
	{
		if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && PartyManager.Instance.HasDungeonMod(DungeonModsEnum.VulnerableFoes))
		{
			return PartyManager.Instance.GetDungeonMod(DungeonModsEnum.VulnerableFoes).Value;
		}
		return 1.25f;
	}

	protected virtual List<Cell> GetCellsInDirectionFromStart(Cell origin, HexDirection direction, int count, bool removeInvalidCellsBaseOnSkill = false)
	{
		return GetCellsInDirectionFromStart(origin, direction, count, removeInvalidCellsBaseOnSkill, needsLineOfSight: false);
	}

	/// <summary>
	/// Walks up to count cells in one direction and stops at the grid edge. With filtering on it
	/// also stops at the first obstacle and then applies the skill's filters.
	/// </summary>
	protected virtual List<Cell> GetCellsInDirectionFromStart(Cell origin, HexDirection direction, int count, bool removeInvalidCellsBaseOnSkill, bool needsLineOfSight)
	{
		List<Cell> cells = new List<Cell>();
		Cell cell = origin;
		for (int i = 0; i < count; i++)
		{
			cell = cell.GetCelInDirection((int)direction);
			if (cell == null || (removeInvalidCellsBaseOnSkill && (cell as MyHexagon).Obstacle != null))
			{
				break;
			}
			cells.Add(cell);
		}
		if (removeInvalidCellsBaseOnSkill)
		{
			cells = RemoveInvalidCellsBaseOnSkill(cells);
		}
		return cells;
	}

	/// <summary>
	/// Filters the list in place and returns it. CanTargetAnyone keeps only occupied cells and
	/// bypasses every other rule, including forced untargetability. The loops use RemoveAt(i--) so
	/// the index stays on the element that slides into the removed slot.
	/// </summary>
	protected virtual List<Cell> RemoveInvalidCellsBaseOnSkill(List<Cell> targets)
	{
		if (CanTargetAnyone)
		{
			targets.RemoveAll((Cell c) => c.Unit == null);
		}
		else
		{
			if (!CanTargetSelf)
			{
				targets.RemoveAll((Cell c) => c == mLastUser.StageObject.Cell);
			}
			if (!CanTargetEmptyCell)
			{
				targets.RemoveAll((Cell c) => !c.IsTaken);
			}
			if (CanOnlyTargetEmptyCell)
			{
				targets.RemoveAll((Cell c) => c.IsTaken);
			}
			// Ally skills that cannot target empty cells drop cells holding units whose side
			// differs from the user's.
			if (ForUseOnAlly && !CanTargetEmptyCell)
			{
				for (int i = 0; i < targets.Count; i++)
				{
					Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(targets[i]);
					if (unitOfCell != null && unitOfCell.CharacterClass.IsGoodGuy != mLastUser.IsGoodGuy)
					{
						targets.RemoveAt(i--);
					}
				}
			}
			if (!CanTargetAlly)
			{
				for (int j = 0; j < targets.Count; j++)
				{
					Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(targets[j]);
					if (unitOfCell != null && unitOfCell.CharacterClass.IsGoodGuy == mLastUser.IsGoodGuy && !unitOfCell.CharacterClass.HasDebuff(ResistType.CHARM) && unitOfCell.CharacterClass.HasDebuff(ResistType.FREEZE))
					{
						targets.RemoveAt(j--);
					}
				}
			}
			for (int k = 0; k < targets.Count; k++)
			{
				if (targets[k].ForceUntargettable)
				{
					targets.RemoveAt(k--);
				}
			}
		}
		return targets;
	}

	public virtual void PlayExtraSound()
	{
		FModSounds.Instance.PlayOneShot(ExtraSound);
	}

	public virtual void AdditionalDamageCallback()
	{
	}

	/// <summary>
	/// Compares by position, so the same cells in a new order count as a change. On a change the
	/// old cells are reset to attackable and the passed list itself becomes the stored list.
	/// </summary>
	protected bool AreTargetsNew(List<Cell> cells)
	{
		bool changed = false;
		if (mLastFrameTargets.Count != cells.Count)
		{
			changed = true;
		}
		else
		{
			for (int i = 0; i < cells.Count; i++)
			{
				if (mLastFrameTargets[i] != cells[i])
				{
					changed = true;
					break;
				}
			}
		}
		if (changed)
		{
			for (int j = 0; j < mLastFrameTargets.Count; j++)
			{
				mLastFrameTargets[j].MarkAsAttackable();
			}
			mLastFrameTargets = cells;
		}
		return changed;
	}

	/// <summary>
	/// Clears outlines, friendly-fire warnings and damage previews for every living party member
	/// and enemy, whichever cell was left.
	/// </summary>
	public virtual void OnCellMouseExit(Unit caster, Cell targetCell)
	{
		foreach (BaseClass item in PartyManager.Instance.GetCurrentAliveParty())
		{
			item.StageObject.ShowingFriendlyFireWarning = false;
			item.StageObject.ShowOutline(false);
			CombatEngineTIO.Instance.GetPlayerStatsUI(item)?.SetDamagePreview(true, false);
		}
		foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
		{
			enemy.StageObject.ShowOutline(false);
		}
	}

	/// <summary>
	/// Recomputes the highlight only when the aim direction changed or nothing is highlighted yet,
	/// and never for the caster's own cell. The change flag is cleared in both cases.
	/// </summary>
	public virtual void OnCellMouseOver(Unit caster, Cell targetCell, CellGrid cellGrid)
	{
		if (UseOnCellMouseOver && (AimDirectionChanged || mLastFrameTargets.Count == 0))
		{
			if (caster.Cell != targetCell)
			{
				List<Cell> targettedCells = GetTargettedCells(targetCell, caster.Cell, showDamagePreview: true);
				if (AreTargetsNew(targettedCells))
				{
					CombatEngineTIO.Instance.CellGrid.RefreshAllCellStates();
					for (int i = 0; i < targettedCells.Count; i++)
					{
						targettedCells[i].MarkAsAttackableTargetExtra(true);
					}
					targetCell.MarkAsAttackableTarget();
				}
			}
			AimDirectionChanged = false;
		}
	}

	public virtual void OnAttackAnimComplete()
	{
		CheckIfDone();
	}

	/// <summary>
	/// Plays the hit sound at most once until PlayedHitLandedYet is reset, which DoSkill and
	/// CheckForBlockOrDodge do.
	/// </summary>
	public virtual void PlayHitLandedSound()
	{
		if (!PlayedHitLandedYet)
		{
			FModSounds.Instance.PlayOneShot(OnHitLandedSound);
			PlayedHitLandedYet = true;
		}
	}

	public virtual void OnPlayAudio()
	{
		Debug.Log(Name + " doesn't have any audio to play");
	}

	/// <summary>
	/// The Count value marks that no voice is assigned.
	/// </summary>
	public virtual void PlayCharacterVoice()
	{
		if (VoiceTrack != FModEvents.Count)
		{
			FModSounds.Instance.PlayOneShot(VoiceTrack);
		}
	}

	protected static string LOCKED_RESOURCE_ICON = "lockedAbility";

	/// <summary>
	/// Puts combat into the waiting state and disables the task bar, then shows the "Continue
	/// Channeling" text after 0.15 seconds; the coroutine ends 0.45 seconds after it starts.
	/// </summary>
	protected virtual void SkipTurnContinueChanneling(BaseClass character, BaseClass secondaryCharacter)
	{
		CombatEngineTIO.Instance.SetCombatState(CombatState.WAITING);
		CombatEngineTIO.Instance.DisableAllAbilitiesOnTaskBar();
		SystemsManager.Instance.StartChildCoroutine(SkipTurnContinueChannelingCoroutine());
	}

	protected IEnumerator SkipTurnContinueChannelingCoroutine()
	{
		yield return new WaitForSeconds(0.15f);
		mLastUser.AddStatusText("Continue Channeling", StatusEffectType.POSITIVE);
		yield return new WaitForSeconds(0.3f);
	}

	/// <summary>
	/// Returns the unit's neighbours in directions 3 and 0, skipping any that do not exist.
	/// </summary>
	protected virtual List<Cell> GetLeftAndRightCells(Unit unit)
	{
		List<Cell> cells = new List<Cell>();
		Cell celInDirection = unit.Cell.GetCelInDirection(3);
		if (celInDirection != null)
		{
			cells.Add(celInDirection);
		}
		celInDirection = unit.Cell.GetCelInDirection(0);
		if (celInDirection != null)
		{
			cells.Add(celInDirection);
		}
		return cells;
	}

	protected List<Cell> GetAdjacentlyTargettableCells(Unit unit, int rangeFromStart)
	{
		return GetAdjacentlyTargettableCells(unit, rangeFromStart, requireLoS: false, onlyTargetEmptyCells: false);
	}

	/// <summary>
	/// Walks outward in all six directions for up to rangeFromStart steps, collecting cells that
	/// pass the attackable, empty-cell or line-of-sight tests. A failing non-null cell is skipped
	/// but the walk continues past it; the walk in that direction stops only at the grid edge.
	/// </summary>
	protected List<Cell> GetAdjacentlyTargettableCells(Unit unit, int rangeFromStart, bool requireLoS, bool onlyTargetEmptyCells = false, bool anyValid = false)
	{
		List<Cell> cells = new List<Cell>();
		for (int i = 0; i < 6; i++)
		{
			Cell cell = unit.Cell;
			for (int j = 0; j < rangeFromStart; j++)
			{
				cell = cell.GetCelInDirection(i);
				if ((anyValid && CellGrid.IsAttackableCell(cell, true, true)) || (((onlyTargetEmptyCells && CellGrid.IsValidEmptyCell(cell)) || CellGrid.IsAttackableCell(cell)) && (!requireLoS || !cell.CheckIfBlocksLineOfSight())))
				{
					cells.Add(cell);
				}
				else if (cell == null)
				{
					break;
				}
			}
		}
		return cells;
	}

	public virtual void InterruptCasting()
	{
		IsCurrentlyChanneling = false;
	}
}
