/*
 * Ranged outlaw archer whose Full Draw spans two turns, plus three variants that change only the
 * name. Channel stores FullDrawDirection toward the target, warns up to 10 hexes along it, sets
 * IsCharging and ends the turn after a second. While IsCharging, DoCombatAi offers only
 * ChargeAttack, which sends an arrow down the same line and damages each unit it passes. Only
 * OutlawDeadeye chooses Channel; the others use the quick shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackSkullMarksman : OutlawMarksman
{
	public override string VariantOfSameTypeName
	{
		get
		{
			return "BlackSkullMarksman";
		}
	}

	protected override bool CanShowViolentDeath
	{
		get
		{
			return false;
		}
	}

	public BlackSkullMarksman()
	{
	}
}

public class Woodsman : OutlawMarksman
{
	public override string VariantOfSameTypeName
	{
		get
		{
			return "Woodsman";
		}
	}

	public Woodsman()
	{
	}
}

public class OutlawDeadeye : OutlawMarksman
{
	public override string VariantOfSameTypeName
	{
		get
		{
			return "OutlawDeadeye";
		}
	}

	public OutlawDeadeye()
	{
	}
}

public class OutlawMarksman : BaseEnemy
{
	/// <summary>
	/// Set by ChannelCallback, cleared by ChargeAttackCallback or an interrupt; decides whether the
	/// AI fires the charged shot.
	/// </summary>
	private bool IsCharging;

	private SimpleSkillWithCallback ChargeSkill;

	private SimpleSkillWithCallback ChargeAttack;

	/// <summary>
	/// Shared by SetChanneledTargets and DoArrowAnim so warned and struck hexes follow one line;
	/// left unchanged when the channel has no target.
	/// </summary>
	private HexDirection FullDrawDirection;

	public override string VariantOfSameTypeName
	{
		get
		{
			return "OutlawMarksman";
		}
	}

	protected override bool CanShowViolentDeath
	{
		get
		{
			return true;
		}
	}

	public override bool CanDoAttackOfOpportunity
	{
		get
		{
			return false;
		}
	}

	public override FModEvents BasicWeaponSfx
	{
		get
		{
			return FModEvents.ArrowReleased;
		}
	}

	public OutlawMarksman()
	{
		mIsGoodGuy = false;
		Type = EnemyType.RANGED;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.PIERCING;
		// The variant name resolves to the subclass override, so Woodsman labels this shot Half
		// Draw.
		BaseSkill arrowShot = new AbilityArrowShot((VariantOfSameTypeName == "Woodsman") ? "Half Draw" : "Quick Draw", 1f, this, 5);
		mSkills.Add(arrowShot);
		ChargeSkill = new SimpleSkillWithCallback("Channel", this);
		// Full Draw's channel: bool animation, no crits, channel length 5 and straight-line aiming
		// only.
		ChargeSkill.InitWeaponAttack(ResistType.PIERCING, "Full Draw", "", 0f, FModEvents.Count, "", 10, "Channel0", ChannelCallback, SkillTypeClassification.RANGE_DMG);
		ChargeSkill.AnimationIsBool = true;
		ChargeSkill.OnHitLandedSound = FModEvents.SquishyImpact;
		ChargeSkill.CanWeCrit = false;
		ChargeSkill.ChannelTurnLength = 5;
		ChargeSkill.RequiresStraightLine = true;
		mSkills.Add(ChargeSkill);
		ChargeAttack = new SimpleSkillWithCallback("ChargeAttack", this);
		ChargeAttack.InitWeaponAttack(ResistType.PIERCING, "Full Draw", "", 0f, FModEvents.ArrowReleased, "", 1, "Attack1", ChargeAttackCallback, SkillTypeClassification.RANGE_DMG);
		// ChargeAttack cannot move, and IsCellViableToAttack allows it only from the current cell.
		ChargeAttack.PreventMovement = true;
		mSkills.Add(ChargeAttack);
		ClassName = VariantOfSameTypeName;
		ClassDescription = "<elementdark>Dark</elementdark> Undead";
		PreferredCol = CombatPositionCol.BACK;
		BlockDodgeSoundEffect = FModEvents.DodgeSound;
		DeathCry = FModEvents.OutlawDeath;
	}

	protected override void _OnDeath()
	{
		OutlawChief.DoWaverCheck(this);
		base._OnDeath();
	}

	public override void InterruptCasting(List<ResistType> conditionsToRemove)
	{
		base.InterruptCasting(conditionsToRemove);
		IsCharging = false;
	}

	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		if (skill.IdName == "Channel")
		{
			// Walks the candidate cell and up to nine more toward the target: +1 per good guy, -2
			// per other unit, times 1.5. Example: two heroes and one outlaw in line give (2 - 2) x
			// 1.5 = 0; the marksman's own cell counts -2 when it is the candidate.
			HexDirection hexDirection = Hexagon.GetHexDirection(cell, target.StageObject.Cell);
			Cell scanCell = cell;
			int netCount = 0;
			for (int i = 0; i < 10; i++)
			{
				if (scanCell.Unit != null)
				{
					if (scanCell.Unit.CharacterClass.IsGoodGuy)
					{
						netCount++;
					}
					else
					{
						netCount -= 2;
					}
				}
				scanCell = scanCell.GetCelInDirection(hexDirection);
				if (scanCell == null)
				{
					break;
				}
			}
			return netCount * 1.5f;
		}
		return base.ConsiderTargetViabilityFromCell(skill, cell, target);
	}

	public void ChannelCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		if (target != null)
		{
			// The direction is taken before SetChanneledTargets, which reads it; the coroutine
			// then ends this unit's turn after one second.
			FullDrawDirection = Hexagon.GetHexDirection(caster.StageObject.Cell, target.StageObject.Cell);
		}
		SetChanneledTargets();
		IsCharging = true;
		SystemsManager.Instance.StartChildCoroutine(_delayStart());
	}

	public override void SetChanneledTargets()
	{
		base.SetChanneledTargets();
		// Warns hexes outward from this unit, at most 10, stopping before the first missing hex or
		// one that blocks line of sight.
		Cell cell = base.StageObject.Cell;
		for (int i = 0; i < 10; i++)
		{
			Cell celInDirection = cell.GetCelInDirection(FullDrawDirection);
			if (celInDirection == null || celInDirection.CheckIfBlocksLineOfSight())
			{
				break;
			}
			cell = celInDirection;
			AddHexAttackWarning(cell as MyHexagon);
		}
	}

	private IEnumerator _delayStart()
	{
		yield return new WaitForSeconds(1f);
		CombatEngineTIO.Instance.GoToNextTurn(this);
	}

	public void ChargeAttackCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		IsCharging = false;
		SetAnimBool("Channel0", false);
		SystemsManager.Instance.StartChildCoroutine(DoArrowAnim(caster));
	}

	private IEnumerator DoArrowAnim(BaseClass caster)
	{
		BaseUnitStageObject owner = caster.StageObject;
		GameObject arrow = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/Objects/ArrowProjectile.prefab"));
		arrow.transform.position = owner.GetCenterOfCharacter().position + new Vector3(0f, 0f, 0f);
		arrow.transform.localScale = new Vector3(-1f, 1f, 1f);
		float distToCenter = owner.GetCenterOfCharacter().position.y - owner.Cell.transform.position.y;
		Vector3 arrowEnd = owner.GetCenterOfCharacter().position;
		// Collects the same hexes SetChanneledTargets warns, with null for empty ones so each hex
		// gets an equal slice of the flight time.
		List<BaseClass> targets = new List<BaseClass>();
		Cell lastHit = owner.Cell;
		for (int i = 0; i < 10; i++)
		{
			Cell celInDirection = lastHit.GetCelInDirection(FullDrawDirection);
			if (celInDirection == null || celInDirection.CheckIfBlocksLineOfSight())
			{
				break;
			}
			if (celInDirection.Unit != null)
			{
				targets.Add(celInDirection.Unit.CharacterClass);
			}
			else
			{
				targets.Add(null);
			}
			lastHit = celInDirection;
		}
		arrowEnd = new Vector3(lastHit.transform.position.x, lastHit.transform.position.y + distToCenter, owner.transform.position.z);
		Vector3 toEnd = arrowEnd - arrow.transform.position;
		// 57.29578 converts radians to degrees; the extra 180 degrees turn the x-mirrored arrow to
		// face its end point.
		float angle = Mathf.Atan2(toEnd.y, toEnd.x) * 57.29578f;
		Quaternion rotation = Quaternion.LookRotation(Vector3.forward);
		rotation *= Quaternion.Euler(0f, 0f, angle + 180f);
		arrow.transform.localRotation = rotation;
		TinyTween.Vector3Tween tween = new TinyTween.Vector3Tween();
		float distance = Vector3.Distance(arrowEnd, arrow.transform.position);
		// Flight time is distance / 2000, a constant speed of 2000 world units per second.
		tween.Start(arrow.transform.position, arrowEnd, distance / 2000f, TinyTween.ScaleFuncs.Linear);
		int curTarget = 0;
		while (tween.State == TinyTween.TweenState.Running)
		{
			tween.Update(Time.deltaTime);
			arrow.transform.position = tween.CurrentValue;
			// Hex k is struck once elapsed time reaches (k + 1) x Duration / count; example: 4
			// hexes over 0.2 s are hit at 0.05, 0.1, 0.15 and 0.2, and any left when the tween
			// stops are struck at once.
			while (curTarget < targets.Count && (tween.State != TinyTween.TweenState.Running || tween.CurrentTime >= (float)(curTarget + 1) * (tween.Duration / (float)targets.Count)))
			{
				if (targets[curTarget] != null)
				{
					FModSounds.Instance.PlayOneShot(FModEvents.HitByArrow);
					// The hit cannot be dodged; the flag before it is true when the target's
					// current defense is 20 or less.
					ChargeAttack.ApplyDmgToTarget(1f, null, false, targets[curTarget].StageObject, targets[curTarget].GetCurrentDef() <= 20f, dodgable: false);
				}
				curTarget++;
			}
			yield return null;
		}
		UnityEngine.Object.Destroy(arrow);
	}

	public override bool IsCellViableToAttack(Cell c, BaseSkill skill, BaseClass target)
	{
		if (skill.IdName == "ChargeAttack")
		{
			// ChargeAttack is fired in place, so only this unit's cell qualifies.
			return c == base.StageObject.Cell;
		}
		if (skill.IdName == "Channel")
		{
			// Checks directions in enum order from LEFT: a unit-less full obstacle next to c
			// rejects the whole cell once its direction is reached, otherwise a living party
			// member within 10 hexes along a direction accepts it.
			HexDirection hexDirection = HexDirection.LEFT;
			while (hexDirection < HexDirection.TOTAL_DIRECTIONS)
			{
				Cell celInDirection = c.GetCelInDirection(hexDirection);
				if (celInDirection != null)
				{
					if (celInDirection.Unit == null && celInDirection.IsTaken && celInDirection.OccupyingObject is CombatGridObstacle && (celInDirection.OccupyingObject as CombatGridObstacle).ObstructionType == ObstructionTypeEnum.FULL)
					{
						return false;
					}
					for (int i = 0; i < 10; i++)
					{
						foreach (BaseClass member in PartyManager.Instance.GetCurrentAliveParty(false))
						{
							if (member.StageObject.Cell == celInDirection)
							{
								return true;
							}
						}
						celInDirection = celInDirection.GetCelInDirection(hexDirection);
						if (celInDirection == null)
						{
							break;
						}
					}
				}
				hexDirection++;
			}
			return false;
		}
		return base.IsCellViableToAttack(c, skill, target);
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		List<AiCombatDesire> desires = new List<AiCombatDesire>();
		if (IsCharging)
		{
			desires.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, ChargeAttack));
		}
		else if (VariantOfSameTypeName == "OutlawDeadeye")
		{
			desires.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("Channel"), 2f));
		}
		else
		{
			desires.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("Quickdraw")));
		}
		return desires;
	}
}
