/*
 * Holds a character's combat, stat, injury and portrait state, and the setup that fills it. Init
 * runs only while CharacterInfo is null: it reads the config entry for ClassName, creates or
 * blanks the character info, rolls stats, starts the portrait coroutine and registers the built-in
 * skills by IdName. The portrait coroutine waits for DynamicDataManager to finish loading before
 * SetDefaultPortrait picks a face type, then one image per layer, filtered by age, face and a
 * weighted hair color. ApplyInjuryToBodyPart keeps the per-part dictionary and the flat injury
 * list in step and applies the new injury's effects. Loyalty changes are scaled and clamped to
 * 0–100.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TIO;
using TIO.Quests;
using UnityEngine;

public partial class BaseClass
{
	private ShortGuid uniqueId = ShortGuid.Empty;

	public ClassArchetype Archetype = ClassArchetype.NONE;

	public bool CanDoLastChance = true;

	protected bool mCanBeHitWithAttackOfOpportunity = true;

	public List<string> SpecialId = new List<string>();

	protected string mClassNameDisplay = "";

	public string DefaultWeapon = "";

	public bool AllowDeathAnim = true;

	public int LastDayKnockedDown = -1;

	public CharacterContract Contract = new CharacterContract();

	public LastDungeonStats LastDungeonStats = new LastDungeonStats();

	public CharacterVoicePack VoicePack = new CharacterVoicePack();

	public List<GameObject> DestroyWhenStageObjDestroyed = new List<GameObject>();

	private List<DamageFocus> mDamageFocuses = new List<DamageFocus>();

	private List<CharacterTraitObject> mTraits = new List<CharacterTraitObject>();

	public bool IsFirstTurnInteraction = true;

	public string RestingAtInfirmary = "";

	public bool SkipAwakeningSound = true;

	protected FModEvents AwakeningSound = FModEvents.Count;

	public FModEvents BlockDodgeSoundEffect = FModEvents.BlockThud;

	protected FModEvents DeathCry = FModEvents.Count;

	protected FModEvents ChannelingAudio0 = FModEvents.Count;

	protected FModEvents ChannelingAudio1 = FModEvents.Count;

	public bool DoInjuryMovementChecks = true;

	public CharacterJobEnum Job = CharacterJobEnum.None;

	private List<BuffBase> mBuffs = new List<BuffBase>();

	private List<DebuffBase> mDebuffs = new List<DebuffBase>();

	private List<ResistType> mAllDebuffsThisCombat = new List<ResistType>();

	private List<DamageBooster> mDamageBoosters = new List<DamageBooster>();

	private List<OnDamageMod> mOnDamageMods = new List<OnDamageMod>();

	public List<EnemyHateObject> mEnemyHateList = new List<EnemyHateObject>();

	private Dictionary<ShortGuid, PlayerRelationship> mRelationships = new Dictionary<ShortGuid, PlayerRelationship>();

	public List<int> DatesUsedOnMissions = new List<int>();

	public int DeathDay = -1;

	public EquippedGear Gear = new EquippedGear();

	private int mCurrentLevel = 1;

	protected Vector3 mCharacterSheetPosition = new Vector3(35f, -50f, 0f);

	public bool NextAbilityCostsCharge = true;

	protected List<DesiredCombatPos> mDesiredCombatPositions = new List<DesiredCombatPos>();

	protected List<BaseClass> mSummonedAllies = new List<BaseClass>();

	protected List<TioCharacterStatObject> mTioStatObjects = new List<TioCharacterStatObject>();

	protected List<SubStatObject> mSubStats = new List<SubStatObject>();

	protected List<BaseSkill> mSkills = new List<BaseSkill>();

	/// <summary>
	/// Filled in Init from each registered skill's IdName; a later skill with the same IdName
	/// replaces the earlier entry.
	/// </summary>
	private Dictionary<string, BaseSkill> SkillsByName = new Dictionary<string, BaseSkill>();

	public List<ResistType> mResists = new List<ResistType>();

	public List<TempResist> mTempResists = new List<TempResist>();

	public List<ResistType> mVulnerabilities = new List<ResistType>();

	public List<ResistType> mImmunities = new List<ResistType>();

	public List<TempResist> mTempImmunity = new List<TempResist>();

	public List<TempResist> mTempVulnerability = new List<TempResist>();

	protected bool mIsGoodGuy = true;

	/// <summary>
	/// Maps each portrait layer to an image id inside the face type named by PortraitFaceTypeId, so
	/// the ids only make sense together with that face type.
	/// </summary>
	public Dictionary<PortraitLayerEnum, string> PortraitCustomizations = new Dictionary<PortraitLayerEnum, string>();

	public string PortraitFaceTypeId = "";

	public bool HasAlternativePalettes = true;

	public int CurrentOutfitPaletteIndex = -1;

	/// <summary>
	/// Keyed by body part; RemoveInjury stores null instead of removing the key, so a present key
	/// can still mean no injury.
	/// </summary>
	private Dictionary<BodyPartLocationEnum, BodyPartInjuryTier> mInjuries = new Dictionary<BodyPartLocationEnum, BodyPartInjuryTier>();

	/// <summary>
	/// Flat copy of the current injuries, kept in step with mInjuries by ApplyInjuryToBodyPart and
	/// RemoveInjury.
	/// </summary>
	private List<BodyPartInjuryTier> mInjuryList = new List<BodyPartInjuryTier>();

	/// <summary>
	/// Replaced by SetDefaultPortrait before the hair, eyebrow and facial hair layers are chosen;
	/// _GetDefaultPortraitForLayer keeps only hair images whose names contain it.
	/// </summary>
	private string defaultHairColor = "black";

	/// <summary>
	/// These weights are overwritten on each GetRandomHairColor call, so their starting values do
	/// not affect its result.
	/// </summary>
	protected float ChanceForHairColorBlack = 1f;

	protected float ChanceForHairColorRed = 1f;

	protected float ChanceForHairColorGrey = 1f;

	protected float ChanceForHairColorBrown = 1f;

	protected float ChanceForHairColorBlonde = 1f;

	public List<HexTileAttackWarning> HexTileAttackWarnings = new List<HexTileAttackWarning>();

	private List<BaseClass> tempKillList = new List<BaseClass>();

	/// <summary>
	/// Gives each new character a fresh random id and builds the two stat lists in enum order, so
	/// list index i holds stat i; AddSubStatMod and RemoveSubStatMod scan by that same bound.
	/// </summary>
	public BaseClass()
	{
		UNIQUE_ID = (ShortGuid)Guid.NewGuid();
		CurrentLocation = PlayerLocation.PARTY;
		CanBleed = true;
		NumAllowedSummons = 0;
		RemoveFromTurnOrderOnDeath = true;
		EvasionType = global::EvasionType.DODGE;
		LastSkillWeUsed = null;
		IsBandaged = false;
		IsTargettable = true;
		ClassName = "";
		ClassDescription = "";
		InjuryPoints = 0;
		TotalBleedOutPips = 6;
		// The bleed-out counter starts full, at all 6 pips.
		CurrentBleedOutPips = TotalBleedOutPips;
		for (int i = 0; i < (int)CharacterEnums.CharacterSubStats.NUM_STATS; i++)
		{
			mSubStats.Add(new SubStatObject(0f, LocalizationManager.GetTranslation(CharacterStatObject.SubStatName[i]), LocalizationManager.GetTranslation(CharacterStatObject.SubStatNameShort[i]), this, (CharacterEnums.CharacterSubStats)i));
		}
		for (int j = 0; j < (int)CharacterEnums.CharacterSubStats.NUM_STATS; j++)
		{
			mTioStatObjects.Add(new TioCharacterStatObject(0f, LocalizationManager.GetTranslation(CharacterStatObject.SubStatName[j]), LocalizationManager.GetTranslation(CharacterStatObject.SubStatNameShort[j]), this, (CharacterEnums.CharacterSubStats)j));
		}
		CurrentTemperment = Temperment.NORMAL;
		// Starting loyalty on the 0–100 scale that AdjustLoyalty clamps to.
		mLoyalty = 10f;
	}

	/// <summary>
	/// Unlike AdjustLoyalty, this ignores the event, applies no upgrade or trait scaling and does
	/// not clamp.
	/// </summary>
	public void SetLoyalty(LoyaltyEvents e, float value)
	{
		mLoyalty = value;
	}

	/// <summary>
	/// Only gains are scaled: first by the guild upgrade modifier, then by 0.9 for the Disloyal
	/// trait; losses pass through unchanged. Example: +10 with modifier 1.2 and Disloyal gives 10 ×
	/// 1.2 × 0.9 = 10.8.
	/// </summary>
	public void AdjustLoyalty(LoyaltyEvents e, float value)
	{
		if (value > 0f)
		{
			value *= GuildManager.Instance.Upgrades.GetLoyaltyModifier();
			if (HasTrait(CharacterTrait.Disloyal))
			{
				value *= 0.9f;
			}
		}
		switch (e)
		{
		case LoyaltyEvents.FromSpiritAdjustment:
			mLoyalty += value;
			break;
		// Contract updates count half, so the 10.8 from the example adds 5.4.
		case LoyaltyEvents.ContractUpdated:
			mLoyalty += value * 0.5f;
			break;
		case LoyaltyEvents.NotPayingEmployees:
			mLoyalty += value;
			break;
		case LoyaltyEvents.QuestComplete:
			mLoyalty += value;
			break;
		case LoyaltyEvents.QuestFailed:
			mLoyalty += value;
			break;
		case LoyaltyEvents.UniqueScriptedEvent:
			mLoyalty += value;
			break;
		case LoyaltyEvents.BuyRoundAtInn:
			mLoyalty += value;
			break;
		case LoyaltyEvents.Bonus:
			mLoyalty += value;
			break;
		default:
			mLoyalty += value;
			break;
		}
		// Clamped after every change; for example 98 + 5.4 ends at 100, and 3 − 8 ends at 0.
		mLoyalty = Mathf.Min(100f, Mathf.Max(0f, mLoyalty));
	}

	/// <summary>
	/// The mod is returned even when stat mods are globally disabled and nothing was added, so
	/// callers can keep it and later hand it to RemoveSubStatMod. Only the first stat object
	/// matching the enum receives it.
	/// </summary>
	public StatMod AddSubStatMod(CharacterEnums.CharacterSubStats stat, StatMod mod)
	{
		if (!CombatEngineTIO.Instance.OverrideDisableStatMods)
		{
			// The bound NUM_STATS (14) must match the number of stat objects built in the constructor.
			for (int i = 0; i < (int)CharacterEnums.CharacterSubStats.NUM_STATS; i++)
			{
				if (mTioStatObjects[i].StatEnum == stat)
				{
					mTioStatObjects[i].StatMods.Add(mod);
					break;
				}
			}
		}
		return mod;
	}

	/// <summary>
	/// Removes by id, so every entry sharing the mod's id goes, and null entries are pruned in the
	/// same pass; a null mod does nothing.
	/// </summary>
	public void RemoveSubStatMod(CharacterEnums.CharacterSubStats stat, StatMod mod)
	{
		if (mod != null)
		{
			for (int i = 0; i < (int)CharacterEnums.CharacterSubStats.NUM_STATS; i++)
			{
				if (mTioStatObjects[i].StatEnum == stat)
				{
					mTioStatObjects[i].StatMods.RemoveAll((StatMod d) => d == null || d.id == mod.id);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Stops at the first equipped item with the break-and-heal effect, runs that effect and
	/// returns true; other such items are not touched. Each item is cast to Equipment.
	/// </summary>
	public bool CheckForDeathSaveFromLegendary()
	{
		using (List<Item>.Enumerator enumerator = GetEquippedItems().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (((Equipment)enumerator.Current).LegendaryEffect == LegendaryEffect.BreakAndHealOnDeath)
				{
					LegendaryItemManager.DoBreakAndHealOnDeathEffect((Equipment)enumerator.Current, this);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only reports whether the effect is equipped; unlike the death-save check it triggers
	/// nothing.
	/// </summary>
	public bool CheckForCoatOfMirrors()
	{
		using (List<Item>.Enumerator enumerator = GetEquippedItems().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (((Equipment)enumerator.Current).LegendaryEffect == LegendaryEffect.CoatOfMirrors)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The foreach with an Equipment loop variable casts each equipped item; this and the following
	/// checks return on the first item carrying the matching legendary effect.
	/// </summary>
	public bool CheckForTrueArcShield()
	{
		foreach (Equipment equippedItem in GetEquippedItems())
		{
			if (equippedItem.LegendaryEffect == LegendaryEffect.TrueArcShield)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckForLumellasWings()
	{
		foreach (Equipment equippedItem in GetEquippedItems())
		{
			if (equippedItem.LegendaryEffect == LegendaryEffect.Lumella)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckForChameleonCloak()
	{
		foreach (Equipment equippedItem in GetEquippedItems())
		{
			if (equippedItem.LegendaryEffect == LegendaryEffect.ChameleonCloak)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckForAmuletOfStillness()
	{
		foreach (Equipment equippedItem in GetEquippedItems())
		{
			if (equippedItem.LegendaryEffect == LegendaryEffect.Stillness)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckForHyldrsPendant()
	{
		foreach (Equipment equippedItem in GetEquippedItems())
		{
			if (equippedItem.LegendaryEffect == LegendaryEffect.HyldrsPendant)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckForKnifesEdge()
	{
		foreach (Equipment equippedItem in GetEquippedItems())
		{
			if (equippedItem.LegendaryEffect == LegendaryEffect.KnifesEdge)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckForPhantomShroud()
	{
		foreach (Equipment equippedItem in GetEquippedItems())
		{
			if (equippedItem.LegendaryEffect == LegendaryEffect.PhantomShroud)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasHarlandsSpyglass()
	{
		foreach (Equipment equippedItem in GetEquippedItems())
		{
			if (equippedItem.LegendaryEffect == LegendaryEffect.HardlandsSpyglass)
			{
				return true;
			}
		}
		return false;
	}

	public void ApplyInjuryToBodyPart(BodyPartLocationEnum part, bool force1TierIncrement)
	{
		// Null when this part has never been injured.
		BodyPartInjuryTier injury = (mInjuries.ContainsKey(part) ? mInjuries[part] : null);
		// GetNewInjury receives the current tier for this part, or null if the part is unhurt, and
		// returns the part's next injury. From here on, injury holds that new injury, not
		// the old one.
		mInjuries[part] = InjuriesManager.Instance.GetNewInjury(injury, part, force1TierIncrement);
		injury = mInjuries[part];
		// Any list entry for this part or with the same name is removed before the add, so
		// mInjuryList holds at most one copy of each named injury.
		mInjuryList.RemoveAll((BodyPartInjuryTier inj) => inj.TypeEnum == part || inj.Name == mInjuries[part].Name);
		// GetNewInjury may return null, which is stored in the dictionary but never added to the
		// list.
		if (mInjuries[part] != null)
		{
			mInjuryList.Add(mInjuries[part]);
		}
		if (injury != null)
		{
			for (int j = 0; j < injury.InjuryEffects.Count; j++)
			{
				InjuryEffectJsonObject foundEffect;
				// Effect ids missing from the effects dictionary are logged and skipped, so the
				// remaining effects still apply.
				if (!InjuriesManager.Instance.InjuryEffectsDictionary.TryGetValue(injury.InjuryEffects[j], out foundEffect))
				{
					Debug.Log(injury.InjuryEffects[j] + " not found");
					continue;
				}
				InjuryEffectJsonObject injuryEffectJsonObject = InjuriesManager.Instance.InjuryEffectsDictionary[injury.InjuryEffects[j]];
				switch (injuryEffectJsonObject.TypeEnum)
				{
				case InjuryEffectEnum.Dead:
				{
					// If an equipped legendary item saves the character, the death popup and death
					// handling are both skipped.
					if (CheckForDeathSaveFromLegendary())
					{
						break;
					}
					GenPop genPop = PopupManager.Instance.SpawnSimpleGenPop("Death", CharacterInfo.FirstLastName + " has succumbed to " + CharacterInfo.pronounPossessive + " injuries.\n\n" + injury.InjuryLabel + "\n" + injury.Description, true);
					genPop.AddOkButton();
					genPop.Show(true);
					_OnDeath();
					// Outside active combat in a dungeon, the combat engine is told of the death
					// here and the stage object is destroyed.
					if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !CombatEngineTIO.Instance.IsCombatActive)
					{
						CombatEngineTIO.Instance.OnCharacterDeath(this, null);
						DestroyStageObject();
					}
					break;
				}
				case InjuryEffectEnum.AddTrait:
					// The effect's Attribute string is parsed as a CharacterTrait name.
					AddTrait(Utility.GetEnumFromString<CharacterTrait>(injuryEffectJsonObject.Attribute));
					break;
				}
			}
			// Each injury adds its tier plus one; a tier 2 injury adds 3 points.
			InjuryPoints += injury.InjuryTier + 1;
		}
		// In a dungeon, any bandage is lost and feedback is shown; the icons and dialogue come
		// from a delayed coroutine, while stats UI and scripted-event text update at once.
		if (AreWeInADungeon())
		{
			IsBandaged = false;
			SystemsManager.Instance.StartChildCoroutine(_showInjuryIconsAndText(mInjuries[part]));
			CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
			QuestAndDialogueLoader.Instance.InsertTextIntoScriptedEvent(CharacterInfo.FirstLastName + " has been injured! (" + injury.InjuryLabel + ")");
		}
	}

	/// <summary>
	/// Waits 0.8 seconds, then, only if the character is still alive, triggers minor-injury
	/// dialogue for tiers 0–2 and major-injury dialogue above, and shows the labelled status text.
	/// Spirit is generated for the alive party whether or not the injured character survived.
	/// </summary>
	private IEnumerator _showInjuryIconsAndText(BodyPartInjuryTier injury)
	{
		yield return new WaitForSeconds(0.8f);
		if (IsAlive)
		{
			if (injury.InjuryTier <= 2)
			{
				EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.MINOR_INJURY, this);
			}
			else
			{
				EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.MAJOR_INJURY, this);
			}
			AddStatusText(Utility.GetInjuryIconBasedOnCategory(injury.InjuryCategory) + injury.InjuryLabel);
		}
		IList<BaseClass> currentAliveParty = PartyManager.Instance.GetCurrentAliveParty(false, true);
		for (int i = 0; i < currentAliveParty.Count; i++)
		{
			CombatEngineTIO.Instance.GenerateSpirit(currentAliveParty[i], SpiritChangeAction.INJURY_RECEIVED);
		}
		CombatEngineTIO.Instance.UpdatePlayerStatsUI(this);
	}

	/// <summary>
	/// The part's key stays in mInjuries with a null value; list entries for the part are dropped.
	/// </summary>
	public void RemoveInjury(BodyPartLocationEnum part)
	{
		mInjuries[part] = null;
		mInjuryList.RemoveAll((BodyPartInjuryTier p) => p.TypeEnum == part);
	}

	/// <summary>
	/// Replaces both collections with new empty ones and also resets FatigueDays.
	/// </summary>
	public void RemoveAllInjuries()
	{
		mInjuries = new Dictionary<BodyPartLocationEnum, BodyPartInjuryTier>();
		mInjuryList = new List<BodyPartInjuryTier>();
		FatigueDays = 0;
	}

	/// <summary>
	/// Coroutine started by InitImages. PortraitObject and TurnOrderPotrait are path prefixes that
	/// get ".png" appended; a missing file leaves that sprite unchanged.
	/// </summary>
	private IEnumerator LoadImages()
	{
		if (File.Exists(this.PortraitObject + ".png"))
		{
			byte[] pngBytes = File.ReadAllBytes(this.PortraitObject + ".png");
			// The 2×2 size is a placeholder; LoadImage resizes the texture to the PNG's
			// dimensions.
			Texture2D portraitTexture = new Texture2D(2, 2);
			portraitTexture.LoadImage(pngBytes);

			if (portraitTexture != null)
			{
				// Point filtering keeps pixel art sharp when scaled; the sprite pivot Vector2.zero
				// is the bottom-left corner.
				portraitTexture.filterMode = FilterMode.Point;
				this.mPortraitImage = Sprite.Create(portraitTexture, new Rect(0f, 0f, portraitTexture.width, portraitTexture.height), Vector2.zero);
			}
		}
		if (File.Exists(this.TurnOrderPotrait + ".png"))
		{
			byte[] pngBytes = File.ReadAllBytes(this.TurnOrderPotrait + ".png");
			Texture2D turnOrderTexture = new Texture2D(2, 2);
			turnOrderTexture.LoadImage(pngBytes);
			if (turnOrderTexture != null)
			{
				turnOrderTexture.filterMode = FilterMode.Point;
				this.mPortraitTurnImage = Sprite.Create(turnOrderTexture, new Rect(0f, 0f, turnOrderTexture.width, turnOrderTexture.height), Vector2.zero);
			}
		}
		// SetDefaultPortrait reads DynamicDataManager's config and portrait tables, so the
		// coroutine yields one frame at a time until loading finishes.
		while (!DynamicDataManager.Instance.FinishedLoading)
		{
			yield return null;
		}
		if (!this._portraitDataSet)
		{
			this.SetDefaultPortrait();
		}
		yield break;
	}

	/// <summary>
	/// Order matters: the face type must be chosen before any layer lookup, the Face layer before
	/// the hair color roll (which reads the face image name), the hair color before the hair layers
	/// that filter on it, and the age swaps last.
	/// </summary>
	protected virtual void SetDefaultPortrait()
	{
		CharacterConfigJson classData = DynamicDataManager.Instance.CharacterConfig[ClassName];
		var allFaces = new List<PortraitDataObject>();
		foreach (var item in DynamicDataManager.Instance.PortraitCustomizationImages.Values)
		{
			if (classData.PortraitHead.Contains(item.Id))
			{
				allFaces.Add(item);
			}
		}
		// If the class config lists no matching head ids, any face type may be picked.
		if (allFaces.Count == 0)
		{
			allFaces = DynamicDataManager.Instance.PortraitCustomizationImages.Values.ToList();
		}
		this.PortraitFaceTypeId = allFaces[UnityEngine.Random.Range(0, allFaces.Count)].Id;
		this.PortraitCustomizations[PortraitLayerEnum.Aging] = "";
		this.PortraitCustomizations[PortraitLayerEnum.Apparel] = this._GetDefaultPortraitForLayer(PortraitLayerEnum.Apparel, classData.PortraitApparel).Id;
		// ApparelTop always mirrors the Apparel id.
		this.PortraitCustomizations[PortraitLayerEnum.ApparelTop] = this.PortraitCustomizations[PortraitLayerEnum.Apparel];
		this.PortraitCustomizations[PortraitLayerEnum.Face] = this._GetDefaultPortraitForLayer(PortraitLayerEnum.Face, classData.PortraitFace).Id;
		this.defaultHairColor = this.GetRandomHairColor();
		this.PortraitCustomizations[PortraitLayerEnum.Hair] = this._GetDefaultPortraitForLayer(PortraitLayerEnum.Hair, new string[0]).Id;
		this.PortraitCustomizations[PortraitLayerEnum.Eyebrows] = this._GetDefaultPortraitForLayer(PortraitLayerEnum.Eyebrows, new string[0]).Id;
		this.PortraitCustomizations[PortraitLayerEnum.Eyes] = this._GetDefaultPortraitForLayer(PortraitLayerEnum.Eyes, new string[0]).Id;
		this.PortraitCustomizations[PortraitLayerEnum.FacialHair] = this._GetDefaultPortraitForLayer(PortraitLayerEnum.FacialHair, new string[0]).Id;
		this.PortraitCustomizations[PortraitLayerEnum.Backgrounds] = this._GetDefaultPortraitForLayer(PortraitLayerEnum.Backgrounds, new string[0]).Id;
		this.PortraitCustomizations[PortraitLayerEnum.Scars] = this._GetDefaultPortraitForLayer(PortraitLayerEnum.Scars, new string[0]).Id;
		this.PortraitCustomizations[PortraitLayerEnum.Tattoos] = this._GetDefaultPortraitForLayer(PortraitLayerEnum.Tattoos, new string[0]).Id;
		// Age thresholds stack: a 55-year-old gets the old-age hair swaps and then the elderly
		// Aging layer.
		if (this.CharacterInfo.GetAge() >= 40)
		{
			this._EnterOldAge();
		}
		if (this.CharacterInfo.GetAge() >= 50)
		{
			this._EnterElderlyAge();
		}
	}

	public void ResetDefaultPortrait()
	{

		SetDefaultPortrait();
		
	}

	/// <summary>
	/// Sets the Aging layer to the id currently on the Face layer.
	/// </summary>
	private void _EnterElderlyAge()
	{
		var facedata = DynamicDataManager.Instance.PortraitCustomizationImages[PortraitFaceTypeId];
		this.PortraitCustomizations[PortraitLayerEnum.Aging] = this.PortraitCustomizations[PortraitLayerEnum.Face];
	}

	/// <summary>
	/// The part of the current hair image name before the first '_' is taken as a base, and the
	/// first hair entry whose name contains that base and is marked OldAge replaces it. First
	/// requires at least one such entry. Names without '_' keep their hair.
	/// </summary>
	private void _EnterOldAge()
	{
		var faceData = DynamicDataManager.Instance.PortraitCustomizationImages[PortraitFaceTypeId];
		XmlPortraitContent facialHair;
		string[] nameParts = faceData.Images[PortraitLayerEnum.Hair][this.PortraitCustomizations[PortraitLayerEnum.Hair]].Img.Split(new char[]
		{
			'_'
		});
		if (nameParts.Length > 1)
		{
			XmlPortraitContent oldAgeHair = faceData.Images[PortraitLayerEnum.Hair].First(delegate (KeyValuePair<string, XmlPortraitContent> d)
			{
				if (d.Value.Img.Contains(nameParts[0]))
				{
					return d.Value.OldAge;
				}
				return false;
			}).Value;
			if (oldAgeHair != null)
			{
				this.PortraitCustomizations[PortraitLayerEnum.Hair] = oldAgeHair.Id;
			}
		}
		// TryGetValue lets a facial hair id missing from this face type skip the swap instead of
		// failing.
		if (faceData.Images[PortraitLayerEnum.FacialHair].TryGetValue(this.PortraitCustomizations[PortraitLayerEnum.FacialHair], out facialHair))
		{
			nameParts = facialHair.Img.Split(new char[]
			{
				'_'
			});
			if (nameParts.Length > 1)
			{
				XmlPortraitContent oldAgeFacialHair = faceData.Images[PortraitLayerEnum.FacialHair].First(delegate (KeyValuePair<string, XmlPortraitContent> d)
				{
					if (d.Value.Img.Contains(nameParts[0]))
					{
						return d.Value.OldAge;
					}
					return false;
				}).Value;
				if (oldAgeFacialHair != null)
				{
					this.PortraitCustomizations[PortraitLayerEnum.FacialHair] = oldAgeFacialHair.Id;
				}
			}
		}
	}

	/// <summary>
	/// Builds the candidate list from the given ids, or the whole layer when none are given, then
	/// narrows it and returns a random survivor. At least one candidate must remain, since the
	/// final pick indexes the list.
	/// </summary>
	private XmlPortraitContent _GetDefaultPortraitForLayer(PortraitLayerEnum layer, string[] defaultId)
	{
		var data = DynamicDataManager.Instance.PortraitCustomizationImages[PortraitFaceTypeId];
		var images = new List<XmlPortraitContent>();
		if (defaultId.Length != 0)
		{
			// When default ids are given, candidates are the requested layer's entries with
			// those ids.
			foreach (var image in data.Images[layer].Values)
			{
				if (defaultId.Contains(image.Id))
				{
					images.Add(image);
				}
			}
		}
		else
		{

			images = data.Images[layer].Values.ToList();
		}
		// Under 40, images marked OldAge are excluded.
		if (this.CharacterInfo.GetAge() < 40)
		{
			images.RemoveAll((XmlPortraitContent d) => d.OldAge);
		}
		bool isHair = false;
		switch (layer)
		{
			case PortraitLayerEnum.Eyebrows:
			case PortraitLayerEnum.Hair:
			case PortraitLayerEnum.FacialHair:
				isHair = true;
				break;
			case PortraitLayerEnum.Scars:
				// Random.Range(0, 100) yields 0–99, so values 0–30 return the layer's "empty"
				// entry 31% of the time; tattoos below use 0–50, which is 51%. These early returns
				// skip the face and hair filters.
				if (UnityEngine.Random.Range(0, 100) <= 30)
				{
					return data.Images[layer]["empty"];
				}
				break;
			case PortraitLayerEnum.Tattoos:
				if (UnityEngine.Random.Range(0, 100) <= 50)
				{
					return data.Images[layer]["empty"];
				}
				break;
		}
		// Entries tied to a different face id are removed; entries with no face restriction stay.
		// RemoveAt(i--) re-checks the element that shifts into the freed slot.
		for (int i = 0; i < images.Count; i++)
		{
			if (images[i].Face != null && images[i].Face != "" && images[i].Face != this.PortraitCustomizations[PortraitLayerEnum.Face])
			{
				images.RemoveAt(i--);
			}
		}
		if (isHair)
		{
			for (int j = 0; j < images.Count; j++)
			{
				// Only hair names containing '_' are color-specific; they must contain the rolled
				// color, while names without '_' always stay.
				if (images[j].Img.Contains("_") && !images[j].Img.Contains(this.defaultHairColor))
				{
					images.RemoveAt(j--);
				}
			}
		}
		return images[UnityEngine.Random.Range(0, images.Count)];
	}

	/// <summary>
	/// Returns the first color found in the order red, grey, brown, blonde, black, so a name
	/// containing both "red" and "black" gives red; with no match it rolls a random color.
	/// </summary>
	private string _hairColorFromString(string imgName)
	{
		if (imgName.Contains("red"))
		{
			return "red";
		}
		if (imgName.Contains("grey"))
		{
			return "grey";
		}
		if (imgName.Contains("brown"))
		{
			return "brown";
		}
		if (imgName.Contains("blonde"))
		{
			return "blonde";
		}
		if (imgName.Contains("grey"))
		{
			return "grey";
		}
		if (imgName.Contains("black"))
		{
			return "black";
		}
		return this.GetRandomHairColor();
	}

	/// <summary>
	/// Weights depend on the chosen face image: a name containing "black" or "brown" gives black
	/// 100 and brown 100, an even split. Otherwise the total is 70 + 30 + 0 + 100 + 65 = 265, and a
	/// roll below 70 is black, below 100 red, grey has zero width, below 200 brown, and the rest
	/// blonde; a roll of 150 gives brown.
	/// </summary>
	private string GetRandomHairColor()
	{
		PortraitDataObject data = DynamicDataManager.Instance.PortraitCustomizationImages[this.PortraitFaceTypeId];
		string img = data.Images[PortraitLayerEnum.Face][this.PortraitCustomizations[PortraitLayerEnum.Face]].Img;
		if (img.Contains("black") || img.Contains("brown"))
		{
			this.ChanceForHairColorBlack = 100f;
			this.ChanceForHairColorRed = 0f;
			this.ChanceForHairColorGrey = 0f;
			this.ChanceForHairColorBrown = 100f;
			this.ChanceForHairColorBlonde = 0f;
		}
		else
		{
			this.ChanceForHairColorBlack = 70f;
			this.ChanceForHairColorRed = 30f;
			this.ChanceForHairColorGrey = 0f;
			this.ChanceForHairColorBrown = 100f;
			this.ChanceForHairColorBlonde = 65f;
		}
		float maxValue = this.ChanceForHairColorBlack;
		maxValue += this.ChanceForHairColorRed;
		maxValue += this.ChanceForHairColorGrey;
		maxValue += this.ChanceForHairColorBrown;
		maxValue += this.ChanceForHairColorBlonde;
		float roll = UnityEngine.Random.Range(0f, maxValue);
		float runningTotal = 0f;
		if (roll < this.ChanceForHairColorBlack)
		{
			return "black";
		}
		runningTotal += this.ChanceForHairColorBlack;
		if (roll < runningTotal + this.ChanceForHairColorRed)
		{
			return "red";
		}
		runningTotal += this.ChanceForHairColorRed;
		if (roll < runningTotal + this.ChanceForHairColorGrey)
		{
			return "grey";
		}
		runningTotal += this.ChanceForHairColorGrey;
		if (roll < runningTotal + this.ChanceForHairColorBrown)
		{
			runningTotal += this.ChanceForHairColorBrown;
			return "brown";
		}
		return "blonde";
	}


	/// <summary>
	/// Runs LoadImages on SystemsManager's coroutine runner, so the portrait is set some frames
	/// later, not during this call.
	/// </summary>
	public virtual void InitImages()
	{
		SystemsManager.Instance.StartChildCoroutine(LoadImages());
	}


	/// <summary>
	/// Guarded by CharacterInfo being null, so a second call does nothing. CharacterInfo is created
	/// before InitImages because the portrait code reads the character's age.
	/// </summary>
	public virtual void Init(bool isLoadedFromFile = false, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
	{
		if (CharacterInfo == null)
		{
			Debug.Log("Init:: "+ClassName);

			CharacterConfigJson characterConfigJson = DynamicDataManager.Instance.CharacterConfig[ClassName];
			// Names starting with "tio_" (ordinal comparison) are treated as localization keys;
			// any other name is shown as written.
			ClassNameDisplay = characterConfigJson.Name.StartsWith("tio_", StringComparison.Ordinal) ? LocalizationManager.GetTranslation(characterConfigJson.Name) : characterConfigJson.Name;
			DefaultWeapon = characterConfigJson.DefaultWeapon;
			if (!isLoadedFromFile)
			{
				CharacterInfo = DynamicDataManager.Instance.CharacterStoryGenerator.CreateNewCharacter(this, firstName, lastName, age);
			}
			else
			{
				// Loaded characters get an empty StoryPerson instead of a generated one.
				CharacterInfo = new StoryPerson();
			}
			RerollStats();
			InitImages();

			mSkills.Add(new MoveSkill(this));
			mSkills.Add(new UndoMoveSkill(this));
			mSkills.Add(new UseItemSkill(this));
			mSkills.Add(new FleeFight(this));
			mSkills.Add(new GuardSkill(this));
			// The pass-turn skill is kept in its own field as well as in the skill list.
			PassTurnSkill = new PassTurn(this);
			mSkills.Add(PassTurnSkill);
			mSkills.Add(new UseLegendaryItemSkill(this));
			// Each skill is registered by name and then gets PostInit, in the order added.
			foreach (BaseSkill skill in mSkills)
			{
				SkillsByName[skill.IdName] = skill;
				skill.PostInit();
			}
			_RecalculateResists();
			RerollStarredStats();
			Gear.Init(this);
		}
	}
}
