/*
 * Implements a line attack that strikes a row of cells one after another. DoSkill resets the cell
 * counter mCurCell, and DealDamage starts the DoAttacks coroutine, which spawns one effect prefab
 * per targeted cell, 0.4 seconds apart, linked back to this skill. Each AdditionalDamageCallback
 * call rebuilds the same cell list from mLastCellTargetted and resolves the cell at mCurCell, then
 * advances the counter. GetTargettedCells defines the line for both the attack and the damage
 * preview, so the per-cell falloff in the preview matches the falloff in the attack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityRushOfLight : PlayerSkill
{
	public AbilityRushOfLight(BaseClass c) : base(c)
	{
		IdName = "HolyBarrage";
		CurrentSkillTypeClassification = SkillTypeClassification.SPELL_MELEE_DMG;
		RequiresLineOfSight = LineOfSightType.LOS_ONLY_FULL_BLOCKED;
		mResourceSkillAnimation = "Attack3";
		mToolTipInfo.aoeDetails = "3";
		mToolTipInfo.castTimeInfo = "Instant";
		mToolTipInfo.hexPreviewAnim = "MiddleRow";
		CanTargetEmptyCell = true;
	}

	public override void PostInit()
	{
		base.PostInit();
		// CUSTOM entries are checked directly in this class; the others use the generic upgrade
		// effects.
		UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
		UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
		UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);
		UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
		UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
	}

	public override void AdditionalDamageCallback()
	{
		float damage = base.GetDamageAmount(mLastUser, mDamageStrength);
		if(!CheckForUpgrade(0, 1))
		{
			// Damage falls by 15% per step along the line unless upgrade (0,1) is owned; the third
			// cell (index 2) takes 1 - 0.3 = 0.7 of full damage.
			damage *= 1f - mCurCell * 0.15f;
		}
		List<Cell> targettedCells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell, false);
		// Extra calls past the end of the line resolve nothing, but the counter still advances.
		if(mCurCell < targettedCells.Count)
		{
			Unit unitOfCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(targettedCells[mCurCell]);
			if(unitOfCell != null)
			{
				BaseClass targetClass = unitOfCell.CharacterClass;
				// Every unit found gains a stack, whichever side it is on and whether or not the
				// hit lands.
				if(CheckForUpgrade(3, 0))
				{
					(mLastUser as Guardian).IncreaseRadiantStacck(1);
				}
				// With upgrade (2,0), allies that already have an overshield get it refreshed
				// instead of taking damage.
				if(CheckForUpgrade(2, 0) && targetClass.IsGoodGuy && targetClass.HasBuff(ResistType.OVERSHIELD))
				{
					BuffBase buffBase = targetClass.CurrentBuffs.Find((BuffBase d) => d != null && d.Type == ResistType.OVERSHIELD);
					if(buffBase != null)
					{
						(buffBase as BuffOvershield).RefreshShield();
					}
					FModSounds.Instance.PlayOneShot(FModEvents.GuardianHolyBarrageHit, mLastUser.StageObject.transform.position);
				}
				else if (!CheckForBlockOrDodge(targetClass))
				{
					FModSounds.Instance.PlayOneShot(FModEvents.GuardianHolyBarrageHit, mLastUser.StageObject.transform.position);
					bool crit = false;
					if(base._CheckForCrit(mLastUser, unitOfCell.CharacterClass, 0f))
					{
						crit = true;
						// The crit is applied to damage itself, so it is computed fresh on each call
						// and does not carry over between cells.
						damage = base.GetCritDamageAmount(damage);
					}
					if(CheckForUpgrade(2, 1))
					{
						// The restrain is applied before the damage and lasts 2 turns.
						unitOfCell.CharacterClass.AddDebuff(new DebuffRestrain(unitOfCell.CharacterClass, null, 2));
					}
					unitOfCell.CharacterClass.TakeDamage(this, null, mDamageType, damage, mLastUser, crit, false, true, false, false, true, false);
				}
				else
				{
					FModSounds.Instance.PlayOneShot(FModEvents.GuardianHolyBarrageMiss, mLastUser.StageObject.transform.position);
				}
			}
			else if(DealDamageToObstacles(targettedCells[mCurCell] as MyHexagon, 1f))
			{
				FModSounds.Instance.PlayOneShot(FModEvents.GuardianHolyBarrageHit, mLastUser.StageObject.transform.position);
			}
			else
			{
				FModSounds.Instance.PlayOneShot(FModEvents.GuardianHolyBarrageMiss, mLastUser.StageObject.transform.position);
			}
		}
		// Advancing the counter is what makes the next call resolve the next cell.
		mCurCell++;
	}

	protected override void DealDamage(float attackStrength)
	{
		SystemsManager.Instance.StartCoroutine(DoAttacks());
	}

	private IEnumerator DoAttacks()
	{
		List<Cell> cells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell, false);
		for(int i = 0; i < cells.Count; i++)
		{
			GameObject stomp =  GameObject.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Guardian/HolyBarrage/HolyBarrage.prefab"));
			stomp.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;
			stomp.transform.position = cells[i].transform.position;
			stomp.transform.SetParent(cells[i].transform, true);
			// Mirrors the effect horizontally for cells left of the caster so it faces away from
			// them.
			if(cells[i].transform.position.x < mLastUser.StageObject.transform.position.x)
			{
				stomp.transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			yield return new WaitForSeconds(.4f);
		}
		// The extra second lets the last effect finish before the attack is reported complete.
		yield return new WaitForSeconds(1f);
		OnAttackAnimComplete();
	}

	protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
	{
		// The line covers 2 cells, or 3 with upgrade (0,0).
		int lineLength = (!CheckForUpgrade(0, 0)) ?  2 : 3;
		HexDirection hexDirection = Hexagon.GetHexDirection(castingCell, targetCell);
		List<Cell> lineCells = new List<Cell>();
		// Upgrade (3,1) repeats the target cell lineLength times, so every hit lands on that one
		// cell.
		if(CheckForUpgrade(3, 1))
		{
			for(int i = 0; i < lineLength; i++)
			{
				lineCells.Add(targetCell);
			}
		}
		else
		{
			// Walk far enough to cover the furthest reachable target. Cells before the target cell
			// are dropped, and so are any beyond lineLength cells from it.
			lineCells.AddRange(GetCellsInDirectionFromStart(castingCell, hexDirection, lineLength + (Range - 1), false));
			int cellsFromTarget = 0;
			// For example, with Range 2 and lineLength 2 the walk gives 3 cells; a target in the
			// second cell keeps cells 2 and 3, and a target in the first keeps cells 1 and 2. If
			// the target cell is not on the walked line, the list ends up empty. The j-- after
			// each RemoveAt keeps the loop on the element that shifted into place.
			for(int j = 0; j < lineCells.Count; j++)
			{
				if(lineCells[j] == targetCell || cellsFromTarget > 0)
				{
					cellsFromTarget++;
					if(cellsFromTarget > lineLength)
					{
						lineCells.RemoveAt(j--);
					}
				}
				else
				{
					lineCells.RemoveAt(j--);
				}
			}
		}
		
		if(showDamagePreview)
		{
			float totalDamage = 0f;
			BaseClass firstTarget = null;
			for(int k = 0; k < lineCells.Count; k++)
			{
				if(lineCells[k].Unit != null)
				{
					if(firstTarget == null)
					{
						firstTarget = lineCells[k].Unit.CharacterClass;
					}
					float strength = 1f;
					if(!CheckForUpgrade(0, 1))
					{
						// Index k counts empty cells too, matching how mCurCell indexes the same
						// list during the attack.
						strength *= 1f - (k * 0.15f);
					}
					// Every estimate uses the first unit's cell as its reference.
					float estimatedDamage = EstimatePotentialDamageFromAttack(lineCells[k], castingCell, strength, firstTarget.StageObject.Cell);
					totalDamage += estimatedDamage;
					// With upgrade (3,1) every entry is the same cell, so the estimates are summed
					// and shown once on that unit rather than overwriting each other.
					if(!CheckForUpgrade(3, 1))
					{
						lineCells[k].Unit.CharacterClass.UpdateDamagePreview(estimatedDamage);
					}
				}
			}
			if(CheckForUpgrade(3, 1) && firstTarget != null)
			{
				firstTarget.UpdateDamagePreview(totalDamage);
			}
		}	

		return lineCells;
	}

	public override List<Cell> GetTargettableCells(Unit unit)
	{
		// Targets any cell reached by GetAdjacentlyTargettableCells within Range;
		// CanTargetEmptyCell allows empty cells.
		return GetAdjacentlyTargettableCells(unit, Range, false, false, true);
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
	{
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		// Reset before the animation starts, so the first callback resolves the first cell.
		mCurCell = 0;
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.GuardianHolyBarrage, mLastUser.StageObject.transform.position);
	}

	private int mCurCell;
}
