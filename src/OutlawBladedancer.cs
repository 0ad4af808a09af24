/*
 * Melee outlaw enemy whose turn plan switches on a channel flag. Hone opens a two-turn window in
 * which Slice adds bleed, and Slice also knocks back diagonal targets. Channel warns the left and
 * right hexes and sets danceAttackChanneling, so the next DoCombatAi offers only DanceOfDeath,
 * which strikes one side hex and clears the flag. InterruptCasting resets both dance flags, and
 * death runs the shared waver check.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutlawBladedancer : BaseEnemy
{
	public override FModEvents BasicWeaponSfx
	{
		get
		{
			return FModEvents.Count;
		}
	}

	protected override bool CanShowViolentDeath
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Rounds in which Slice adds bleed: Hone sets 2 and each StartCombatTurn lowers it, floored at
	/// 0, so the next turn start leaves 1 (still bleeding) and the one after leaves 0.
	/// </summary>
	private int RoundsToAddBleed;

	/// <summary>
	/// True from DanceCallback until DanceAttackCallback or an interrupt; DoCombatAi reads it to
	/// offer only the dance strike.
	/// </summary>
	private bool danceAttackChanneling;

	/// <summary>
	/// True means the next dance strike hits the side behind the current facing; rearmed whenever a
	/// channel starts or is interrupted.
	/// </summary>
	private bool hitBehindFirst = true;

	private SimpleSkillWithCallback danceChargeSkill;

	public OutlawBladedancer()
	{
		mIsGoodGuy = false;
		Type = EnemyType.MELEE;
		CanBleed = true;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.PIERCING;
		RoundsToAddBleed = 0;
		VoicePack = FModSounds.Instance.GetVoicePack(VoicePackName.FEMALE0);
		// Slice doubles as the attack of opportunity, and OnSlice runs after it lands.
		WeaponAttack sliceAttack = new WeaponAttack("Slice", this);
		sliceAttack.InitWeaponAttack(ResistType.SLASHING, "Forceful Swing", "", 1f, 1f, FModEvents.BladeDancerSlice, "", 1, "Attack0", OnSlice);
		sliceAttack.VoiceTrack = VoicePack.OnDealDamage0;
		sliceAttack.OnHitLandedSound = FModEvents.SliceBodyImpact;
		mSkills.Add(sliceAttack);
		AttackOfOpportunitySkill = sliceAttack;
		SimpleSkillWithCallback honeSkill = new SimpleSkillWithCallback("Hone", this);
		honeSkill.InitWeaponAttack(ResistType.NONE, "Hone", "", 0f, FModEvents.BladeDancerHone, "", 1, "Attack2", HoneCallback, SkillTypeClassification.BUFF_SELF);
		honeSkill.CooldownRounds = 4;
		honeSkill.CanWeCrit = false;
		honeSkill.PreventMovement = true;
		honeSkill.PanToTargetOnUse = (honeSkill.ShowTargettingOnCell = false);
		mSkills.Add(honeSkill);
		// The channel animation is a bool, so Channel0 stays on until DanceAttackCallback turns it
		// off.
		danceChargeSkill = new SimpleSkillWithCallback("Channel", this);
		danceChargeSkill.InitWeaponAttack(ResistType.NONE, "Dance of Death", "", 0f, FModEvents.BladeDancerDanceStart, "", 1, "Channel0", DanceCallback, SkillTypeClassification.MELEE_DMG);
		danceChargeSkill.AnimationIsBool = true;
		danceChargeSkill.CanWeCrit = false;
		danceChargeSkill.ChannelTurnLength = 4;
		danceChargeSkill.PanToTargetOnUse = (danceChargeSkill.ShowTargettingOnCell = false);
		mSkills.Add(danceChargeSkill);
		// It may target an empty cell because its callback chooses the struck side hex itself and
		// ignores the target.
		SimpleSkillWithCallback danceOfDeathSkill = new SimpleSkillWithCallback("DanceOfDeath", this);
		danceOfDeathSkill.InitWeaponAttack(ResistType.NONE, "Dance of Death", "", 0f, FModEvents.BladeDancerDanceAttack, "", 1, "Attack1", DanceAttackCallback, SkillTypeClassification.MELEE_DMG);
		danceOfDeathSkill.PreventMovement = true;
		danceOfDeathSkill.CanTargetEmptyCell = true;
		danceOfDeathSkill.VoiceTrack = VoicePack.OnDealDamage1;
		danceOfDeathSkill.ShowTargettingOnCell = false;
		mSkills.Add(danceOfDeathSkill);
		ClassName = "OutlawBladedancer";
		ClassDescription = "<elementdark></elementdark>Human";
		PreferredCol = CombatPositionCol.FRONT;
		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		DeathCry = FModEvents.OutlawDeath;
		ChannelingAudio0 = FModEvents.BladeDancerDanceLoop;
	}

	/// <summary>
	/// Clearing both flags returns DoCombatAi to its normal choices and makes the next dance start
	/// on the behind side.
	/// </summary>
	public override void InterruptCasting(List<ResistType> conditionsToRemove)
	{
		base.InterruptCasting(conditionsToRemove);
		danceAttackChanneling = false;
		hitBehindFirst = true;
	}

	public void HoneCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// The buff lasts as long as the bleed window and carries a zero amount, so it marks the
		// window rather than changing a stat.
		RoundsToAddBleed = 2;
		caster.AddBuff(new BuffGenericStatMod(caster, null, RoundsToAddBleed, 0f, "Hone", "Slice attack will add bleed", CharacterEnums.CharacterSubStats.NUM_STATS, true, "hone"));
	}

	public void DanceCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		SetChanneledTargets();
		danceAttackChanneling = true;
		hitBehindFirst = true;
	}

	public override void SetChanneledTargets()
	{
		base.SetChanneledTargets();
		// Only the straight left and right neighbours are warned, the two hexes
		// DanceAttackCallback can strike; a side missing at the grid edge is skipped.
		Cell sideCell = base.StageObject.Cell.GetCelInDirection(HexDirection.RIGHT);
		if (sideCell != null)
		{
			AddHexAttackWarning(sideCell as MyHexagon);
		}
		sideCell = base.StageObject.Cell.GetCelInDirection(HexDirection.LEFT);
		if (sideCell != null)
		{
			AddHexAttackWarning(sideCell as MyHexagon);
		}
	}

	public void DanceAttackCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		SetAnimBool("Channel0", false);
		danceAttackChanneling = false;
		HexDirection hexDirection = HexDirection.TOTAL_DIRECTIONS;
		if (hitBehindFirst)
		{
			// Example: facing right, the first strike hits LEFT (behind) and any later one before
			// the next channel hits RIGHT; facing left mirrors this.
			hexDirection = ((!base.StageObject.IsFacingRight) ? HexDirection.RIGHT : HexDirection.LEFT);
		}
		else
		{
			hexDirection = ((!base.StageObject.IsFacingRight) ? HexDirection.LEFT : HexDirection.RIGHT);
		}
		hitBehindFirst = false;
		// A missing or empty hex takes nothing; any occupant, friend or foe, takes slashing damage
		// at a 1.5 multiplier.
		Cell struckCell = base.StageObject.Cell.GetCelInDirection(hexDirection);
		if (struckCell != null)
		{
			Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(struckCell);
			if (unitOfCell != null)
			{
				unitOfCell.CharacterClass.TakeDamage(s, null, ResistType.SLASHING, s.GetDamageAmount(unitOfCell.CharacterClass, 1.5f), this);
			}
		}
	}

	public float OnSlice(BaseClass target, bool didWeCrit, float damageDealt)
	{
		if (RoundsToAddBleed > 0)
		{
			target.AddDebuff(new DebuffBleed(target, this, 99));
		}
		// Knockback happens only for the four diagonal directions; any other direction returns
		// first.
		HexDirection hexDirection = Hexagon.GetHexDirection(base.StageObject.Cell, target.StageObject.Cell);
		if (hexDirection == HexDirection.DOWN_LEFT || hexDirection == HexDirection.UP_LEFT)
		{
			hexDirection = HexDirection.LEFT;
		}
		else
		{
			if (hexDirection != HexDirection.DOWN_RIGHT && hexDirection != HexDirection.UP_RIGHT)
			{
				return 0f;
			}
			hexDirection = HexDirection.RIGHT;
		}
		target.StageObject.KnockbackCharacter(base.StageObject.Cell, 1);
		return 0f;
	}

	public override bool StartCombatTurn()
	{
		// The window is counted down before the base turn logic runs.
		RoundsToAddBleed = Mathf.Max(0, RoundsToAddBleed - 1);
		return base.StartCombatTurn();
	}

	protected override void _OnDeath()
	{
		OutlawChief.DoWaverCheck(this);
		base._OnDeath();
	}

	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		// Hone scores 0 from a cell next to an opponent and 1 otherwise.
		if (skill.IdName == "Hone")
		{
			if (cell.GetNeighbourOpponents(true, base.StageObject.Cell).Count > 0)
			{
				return 0f;
			}
			return 1f;
		}
		if (skill.IdName == "Channel")
		{
			// Both side hexes must exist and be valid; any non-good-guy beside the cell scores 0,
			// and only good guys on both sides score 10, so a single flanked target scores 0.
			Cell leftCell = cell.GetCelInDirection(HexDirection.LEFT);
			Cell rightCell = cell.GetCelInDirection(HexDirection.RIGHT);
			if (leftCell == null || !leftCell.ValidHexInCombat || rightCell == null || !rightCell.ValidHexInCombat)
			{
				return 0f;
			}
			int targetsBeside = 0;
			if (leftCell.Unit != null)
			{
				if (!leftCell.Unit.CharacterClass.IsGoodGuy)
				{
					return 0f;
				}
				targetsBeside++;
			}
			if (rightCell.Unit != null)
			{
				if (!rightCell.Unit.CharacterClass.IsGoodGuy)
				{
					return 0f;
				}
				targetsBeside++;
			}
			return (targetsBeside == 2) ? 10 : 0;
		}
		return 1f;
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		List<AiCombatDesire> desires = new List<AiCombatDesire>();
		// The dance strike is allowed without a target since it hits side hexes.
		if (danceAttackChanneling)
		{
			AiCombatDesire aiCombatDesire = new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("DanceOfDeath"));
			aiCombatDesire.CanStillAttackWithoutTarget = true;
			desires.Add(aiCombatDesire);
		}
		else
		{
			AiCombatDesire aiCombatDesire = new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("Channel"));
			desires.Add(aiCombatDesire);
			// Otherwise Channel comes first, Hone only when no opponent is adjacent, and Slice
			// last.
			if (base.StageObject.Cell.GetNeighbourOpponents(true, base.StageObject.Cell).Count == 0)
			{
				aiCombatDesire = new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("Hone"));
				aiCombatDesire.CanStillAttackWithoutTarget = true;
				desires.Add(aiCombatDesire);
			}
			desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Slice")));
		}
		return desires;
	}
}
