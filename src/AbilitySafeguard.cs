/*
 * Implements a channeled ally shield. DoSkill fills Targets with the caster and either the chosen
 * ally or, with upgrade (3,1), every unit from GetNeighbourOpponents(true) around the caster. It
 * then spawns a glyph and starts the channel. FinishChanneling gives each living target an
 * overshield plus any upgrade buffs, then tears down listeners and glyphs and advances the turn.
 * If a unit in Targets dies, or combat ends, the caster's InterruptCasting is called, and this
 * skill's override runs the same teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AbilitySafeguard : PlayerSkill
{
	public AbilitySafeguard(BaseClass c) : base(c)
	{
		IdName = "Safeguard";
		CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
		CanWeCrit = false;
		mResourceSkillAnimation = "Channel0";
		AnimationIsBool = true;
		ForUseOnAlly = true;
		mToolTipInfo.castTimeInfo = "3 Turns";
		SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
	}

	public override int LengthOfChannel
	{
		get
		{
			// Base length is 4 turns, or 3 with upgrade (1,3); upgrade (3,1) adds 2, so owning
			// both gives 5.
			int addChannel = 0;
			if(CheckForUpgrade(3, 1))
			{
				addChannel = 2;
			}
			return (!CheckForUpgrade(1, 3)) ? 4 + addChannel : 3 + addChannel;
		}
	}

	public override void PostInit()
	{
		base.PostInit();
		UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
		UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
		UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
	}

	public override void InterruptCasting()
	{
		base.InterruptCasting();
		RemoveListeners();
	}

	private IEnumerator DoGlyph()
	{
		yield return new WaitForSeconds(.1f);
		// Runs 0.1 seconds after DoSkill and parents the glyph to the caster's cell; mGlyphs keeps
		// it so RemoveListeners can destroy it.
		GameObject glyph = UnityEngine.Object.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Guardian/Safeguard/SafeguardGlyph.prefab"), mLastUser.StageObject.Cell.transform.position, Quaternion.identity);
		glyph.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;
		glyph.transform.SetParent(mLastUser.StageObject.Cell.transform);
		glyph.transform.localPosition = Vector3.zero;
		mGlyphs.Add(glyph);
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
	{
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
		SystemsManager.Instance.StartChildCoroutine(DoGlyph());
		// Targets is rebuilt before base.DoSkill runs. In the single-ally branch, the chosen cell
		// must hold a unit.
		Targets = new List<BaseClass>();
		Targets.Add(Caster);
		if(CheckForUpgrade(3, 1))
		{
			foreach(Unit u in Caster.StageObject.Cell.GetNeighbourOpponents(true))
			{
				Targets.Add(u.CharacterClass);
			}
		}
		else
		{
			Targets.Add(cell.Unit.CharacterClass);
		}
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		IsCurrentlyChanneling = true;
		CombatEngineTIO.Instance.StartChanneling(user, LengthOfChannel);
		EventManager.Instance.OnCharacterDiedEvent += DispellChannel;
		EventManager.Instance.OnCombatEnd += EndOfCombat;
	}

	protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
	{
		// Mirrors the target set DoSkill builds under upgrade (3,1): the caster's cell plus each
		// neighbouring unit's cell.
		if(CheckForUpgrade(3, 1))
		{
			List<Cell> cells = new List<Cell>();
			cells.Add(castingCell);
			foreach(Unit u in castingCell.GetNeighbourOpponents(true))
			{
				cells.Add(u.Cell);
			}
			return cells;
		}
		return base.GetTargettedCells(targetCell, castingCell, showDamagePreview);
	}

	public override string GetTooltipDamage()
	{
		// The shown value is the base heal, times 1.15 with upgrade (0,1), rounded, plus a bonus
		// of MENDING percent of the base. For example, base 100 with mending 20 and the upgrade
		// shows 115 + 20 = 135.
		float mendingBonus = mBaseHealValue * (Caster.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING) * 0.01f);
		return Mathf.Round(Mathf.RoundToInt(mBaseHealValue * ((!CheckForUpgrade(0, 1)) ? 1f : 1.15f)) + mendingBonus).ToString();
	}

	protected override bool FinishChanneling()
	{
		base.FinishChanneling();
		// The crit is rolled once and applies to all targets alike.
		bool isCrit = CheckForUpgrade(2, 2) && UnityEngine.Random.Range(0, 100) < mLastUser.ChanceToCrit();
		float guidanceMod = 1f;
		if(CheckForUpgrade(2, 3))
		{
			// Each PassiveTracker point adds 15%; a tracker of 3 gives 1.45. The tracker is then
			// spent.
			guidanceMod = 1f + ((mLastUser as Guardian).PassiveTracker * 0.15f);
			(mLastUser as Guardian).PassiveTracker = 0;
		}
		// The duration is 3 or 4 turns, plus one, so 4 or 5.
		int buffDuration = ((!CheckForUpgrade(1, 0)) ? 3 : 4);
		buffDuration++;
		for(int i = 0; i < Targets.Count; i++)
		{
			// Targets that died during the channel get nothing.
			if(Targets[i].IsAlive)
			{
				float val = mBaseHealValue * ((!CheckForUpgrade(0, 1)) ? 1f : 1.15f);
				if(isCrit)
				{
					// With the (0,1) upgrade and a crit, a base of 100 becomes 100 * 1.15 * 1.5 =
					// 172.5 before the guidance multiplier.
					val *= 1.5f;
					Targets[i].AddStatusText(string.Empty, StatusEffectType.CRIT);
					FModSounds.Instance.PlayOneShot(FModEvents.CritActivation);
				}
				val *= guidanceMod;
				Targets[i].ApplyOvershield(buffDuration, val, mLastUser);
				if(CheckForUpgrade(2, 0)) //stalwart
				{
					Targets[i].AddBuff(new BuffGenericStatMod(Targets[i], null, buffDuration, 15f, "Stalwart", "+15 Defense granted from Safeguard upgrade", CharacterEnums.CharacterSubStats.DEF));
				}
				if(CheckForUpgrade(2, 1))
				{
					// Existing conditions are cleared first, then immunity blocks new ones for the
					// buff's duration.
					Targets[i].ClearConditions(false, false, false, 0);
					Targets[i].AddBuff(new BuffConditionalImmunity(Targets[i], buffDuration));
				}
				if(CheckForUpgrade(3, 0))
				{
					foreach(Unit u in Targets[i].StageObject.Cell.GetNeighbourOpponents(false))
					{
						// Pushes each adjacent unit one cell away from the shielded target's cell.
						u.KnockbackCharacter(Targets[i].StageObject.Cell, 1, 0);
					}
				}
			}
		}
		RemoveListeners();
		mLastUser.SetTriggerAnim("CombatReady", true);
		CombatEngineTIO.Instance.GoToNextTurn(mLastUser, 1);
		return true;
	}

	private void EndOfCombat(EndOfCombatReason reason)
	{
		// The caster is always in Targets, so this interrupts the channel.
		DispellChannel(mLastUser, null);
	}

	public void DispellChannel(BaseClass bc, Cell c)
	{
		foreach(BaseClass b in Targets)
		{
			// Matching is by UNIQUE_ID; it stops after the first match so the channel is
			// interrupted only once.
			if(bc.UNIQUE_ID == b.UNIQUE_ID)
			{
				mLastUser.InterruptCasting();
				return;
			}
		}
	}

	/// <summary>
	/// Shared teardown for the finished and interrupted paths: stops the channel animation,
	/// unsubscribes the handlers and destroys the glyph objects held in mGlyphs.
	/// </summary>
	private void RemoveListeners()
	{
		mLastUser.SetAnimBool("Channel0", false, true);
		IsCurrentlyChanneling = false;
		EventManager.Instance.OnCharacterDiedEvent -= DispellChannel;
		EventManager.Instance.OnCombatEnd -= EndOfCombat;
		for(int i = 0; i < mGlyphs.Count; i++)
		{
			UnityEngine.Object.Destroy(mGlyphs[i]);
		}
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.GuardianSafeguard);
	}

	private List<GameObject> mGlyphs = new List<GameObject>();

	/// <summary>
	/// Filled by DoSkill and read by FinishChanneling and DispellChannel.
	/// </summary>
	private List<BaseClass> Targets = new List<BaseClass>();
}
