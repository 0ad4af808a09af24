/*
 * Hits one adjacent enemy twice while the caster vaults past it, then knocks the enemy back. By
 * default the target needs a free cell behind it. Upgrade (3, 0) turns selection into two steps:
 * first an enemy next to the caster, then a free cell next to that enemy, which becomes both the
 * caster's landing cell and the point the enemy is knocked back from. The selection hooks reset
 * the mode flags only while no first cell is picked, and GetTargettableCells switches its list on
 * FirstCell. DealDamage hands the timed hit, move and hit sequence to a coroutine.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AbilityCripplingForce : PlayerSkill
{
	/// <summary>
	/// Holds the cell the caster stood on before the coroutine moved it; DoSkill sets it back to
	/// null on each use.
	/// </summary>
	Cell casterCell;
	public AbilityCripplingForce(BaseClass c) : base(c)
	{
		IdName = "CripplingForce";
		CanTargetEmptyCell = false;
		mResourceSkillAnimation = "Attack6";
		RequireEmptyCellBehind = true;
		IsMovementTypeAbility = true;
		CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
		RequiresLineOfSight = LineOfSightType.LOS_ONLY_FULL_BLOCKED;
	}

	public override bool OnSelectedOnTaskBar(BaseClass user)
	{
		// The flags are only reset before the first pick, so selecting the ability again midway
		// through a two-step selection does not switch it back to single-target mode.
		if (FirstCell == null)
		{
			// With (3, 0) the ability asks for a destination as a second pick instead of needing a
			// free cell behind the target.
			if (CheckForUpgrade(3,0))
			{
				RequireEmptyCellBehind = false;
				Requires2Cells = true;
			}
			else
			{ 
                RequireEmptyCellBehind = true;
				Requires2Cells = false;
			}
		}
		return base.OnSelectedOnTaskBar(user);
	}

	public override void OnMouseOverAbilityOnTaskBar(Unit unit, Cell cell)
	{
		base.OnMouseOverAbilityOnTaskBar(unit, cell);
		// Mirrors OnSelectedOnTaskBar, so the flags match the upgrade set even when the ability is
		// only hovered.
		if (FirstCell == null)
		{
			if (CheckForUpgrade(3, 0))
			{
				RequireEmptyCellBehind = false;
				Requires2Cells = true;
			}
			else
			{
				RequireEmptyCellBehind = true;
				Requires2Cells = false;
			}
		}
	}

	public override void SetFirstCellSelected(MyHexagon h)
	{
		base.SetFirstCellSelected(h);
		// Once the enemy is picked in two-step mode, the bar asks for a destination; a null cell
		// or single-step mode goes back to asking for a target.
		if (h == null || !Requires2Cells)
		{
			SkillBarInfoType = InfoBarDetailEnum.SelectTarget;
		}
		else
		{
			SkillBarInfoType = InfoBarDetailEnum.SelectDestination;
		}

		UpdateSkillBarInfoDetails();
	}

	public override void OnCellHighlight(Unit caster, Cell targetCell, CellGrid cellGrid, bool showFullCellLit)
	{
		base.OnCellHighlight(caster, targetCell, cellGrid, showFullCellLit);

		if (CheckForUpgrade(3, 0))
		{
			// Only after the enemy is picked: draws the push/pull arrow from the hovered cell and
			// the picked enemy's cell.
			if (FirstCell != null)
				CombatEngineTIO.Instance.CellGrid.ShowPushPullArrow(targetCell, FirstCell, FirstCell, true);
		}
	}

	public override List<Cell> GetTargettableCells(Unit unit)
	{
		if (CheckForUpgrade(3, 0))
		{
			List<Cell> targettableCells = new List<Cell>();
			if (FirstCell == null)
			{
				CombatEngineTIO.Instance.SkillBarUiObject.UpdateInfoBar(InfoBarDetailEnum.SelectTarget);
				// The first pick uses the caster's cell from mLastUser, not the unit argument. It
				// offers adjacent enemies that have at least one free neighbour to land on.
				targettableCells = mLastUser.StageObject.Cell.GetValidCellNeighboursWithUnits();
				targettableCells.RemoveAll(d => d.Unit.CharacterClass.IsGoodGuy);
				targettableCells.RemoveAll(d => d.Unit.CharacterClass.StageObject.Cell.GetValidCellNeighboursNotOccupied().Count == 0);
                CanOnlyTargetEmptyCell = CanTargetEmptyCell = false;
			}
			else
			{
				// The second pick offers only free cells next to the chosen enemy, hence
				// CanOnlyTargetEmptyCell.
				CanOnlyTargetEmptyCell = CanTargetEmptyCell = true;
				targettableCells.AddRange(FirstCell.Unit.Cell.GetValidCellNeighboursNotOccupied());
			}

			return targettableCells;
		}
		return base.GetTargettableCells(unit);
	}

	public override void PostInit()
	{
		base.PostInit();
		UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
		UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);
		UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
		UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
		UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
		UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
	}

	public override bool GetIsPullAbility(Cell target)
	{
		// Without (3, 0), the enemy is knocked back from the caster's landing cell beyond it. With
		// (3, 0), the landing cell is picked freely, so no pull is reported.
		return !CheckForUpgrade(3,0);
	}

	protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
	{
		var ret = base.GetTargettedCells(targetCell, castingCell, showDamagePreview);

		if (showDamagePreview)
		{
			for(int i = 0;i < ret.Count; ++i)
			{
				Cell c = ret[i];
				if (c.Unit != null)
				{
					float dmgAmount = EstimatePotentialDamageFromAttack(c, castingCell);
					// The preview mirrors _doAttack: each hit is halved by (1, 0) unless (2, 0) is
					// also owned, then doubled for the two hits. An estimate of 40 shows 40 with
					// (1, 0) alone and 80 otherwise.
					if (CheckForUpgrade(1, 0) && !CheckForUpgrade(2,0))
						dmgAmount *= 0.5f;
					dmgAmount *= 2;
					c.Unit.CharacterClass.UpdateDamagePreview( dmgAmount );
				}
			}
		}
		return ret;
	}

	protected override void DealDamage(float attackStrength)
	{
		// The timed sequence runs as a coroutine on SystemsManager, so DealDamage returns before
		// either hit lands.
		SystemsManager.Instance.StartCoroutine(_doAttack(attackStrength));
	}

	IEnumerator _doAttack(float attackStrength)
	{
		// In two-step mode the enemy is the first pick and mLastCellTargetted is the landing cell;
		// otherwise the targeted cell holds the enemy.
		Cell attackThisCell = CheckForUpgrade(3, 0) ? FirstCell : mLastCellTargetted;
		Unit u = attackThisCell.Unit;
		// Block or dodge cancels the whole sequence, including the caster's move and the
		// knockback. The else branch then damages obstacles on that cell.
		if (u != null && !CheckForBlockOrDodge(u.CharacterClass))
		{
			float dmgAmount = GetDamageAmount( mLastUser, mDamageStrength * attackStrength );
			// Upgrade (1, 0) trades half the damage of each hit for a 2-turn Disabled; (2, 0)
			// removes the penalty.
			if(CheckForUpgrade(1,0))
			{
				if(!CheckForUpgrade(2,0))
					dmgAmount *= 0.5f;
				u.CharacterClass.AddDebuff(new DebuffDisabled(u.CharacterClass, null, 2));
			}
			if (CheckForUpgrade(2, 2))
			{
				u.CharacterClass.AddDebuff(new DebuffSunderedArmor(u.CharacterClass, null, 1, 20));
			}
			if(CheckForUpgrade(3,1))
			{
				u.CharacterClass.ClearConditions( true, false, false );
				mLastUser.ClearConditions( false, true, false );
			}
			// Crit is rolled once; the same amount and crit flag are reused for the second hit.
			bool didWeCrit = false;
			if (_CheckForCrit(mLastUser, u.CharacterClass))
			{
				didWeCrit = true;
				dmgAmount = GetCritDamageAmount(dmgAmount);
			}
			u.CharacterClass.TakeDamage( this, null, mDamageType, dmgAmount * 1f, mLastUser, didWeCrit );

			yield return new WaitForSeconds( 0.3f );

			GameObject fx = GameObject.Instantiate( Caster.StageObject.EffectPrefabs[0] );
			fx.transform.position = Caster.StageObject.transform.position;
			fx.transform.localScale = new Vector3( Caster.StageObject.IsFacingRight ? 1 : -1, 1, 1 );

			// By default the landing cell is the one directly beyond the enemy, continuing the
			// caster-to-enemy direction.
			Cell destCell = CheckForUpgrade(3, 0) ? mLastCellTargetted : attackThisCell.GetCelInDirection(
				Hexagon.GetHexDirection(Caster.StageObject.Cell, attackThisCell));
			if (destCell != null)
			{
				// If that cell is off the combat grid or occupied, the first free neighbour of it
				// that is also adjacent to the enemy is used. If none qualifies, the check below
				// fails and the caster stays put.
				if (!destCell.ValidHexInCombat || destCell.IsTaken)
				{
					foreach (Cell c in destCell.GetValidCellNeighbours())
					{
						if (c.GetDistance(attackThisCell) == 1 && !c.IsTaken)
						{
							destCell = c;
							break;
						}
					}
				}
				if (destCell.ValidHexInCombat && !destCell.IsTaken)
				{
					casterCell = Caster.StageObject.Cell;
					// Occupancy is moved by hand: the old cell is cleared before the new one is
					// set, and the transform snaps straight to the cell.
					Caster.StageObject.Cell.SetOccupiedObject( null );
					Caster.StageObject.Cell = destCell;
					Caster.StageObject.transform.position = destCell.transform.position;
					destCell.SetOccupiedObject( Caster.StageObject );
					Caster.StageObject.SetFacing( destCell.transform.position.x < attackThisCell.transform.position.x );
				}
			}

			yield return new WaitForSeconds( 0.4f );

			u.CharacterClass.TakeDamage( this, null, mDamageType, dmgAmount * 1f, mLastUser, didWeCrit );

			// With (3, 0) the enemy is knocked back from the chosen cell. Otherwise it is knocked
			// back from the caster's current cell, which is the landing cell if the move
			// succeeded.
			Cell knockbackPoint = CheckForUpgrade(3, 0) ? mLastCellTargetted : Caster.StageObject.Cell;
			if(knockbackPoint != null)
			{
				// Knockback is 1 cell, or 2 with (2, 1); (1, 1) passes 1 instead of 0 as the third
				// argument.
				u.CharacterClass.StageObject.KnockbackCharacter(knockbackPoint, CheckForUpgrade(2, 1) ? 2 : 1, CheckForUpgrade(1, 1) ? 1 : 0);
				if(CheckForUpgrade(1,3))
				{
					// (1, 3) staggers every unit in a valid cell next to the knockback point, with
					// no side check, for 1 turn or 2 with (1, 1). The list is taken after the
					// knockback, so the pushed enemy is included only if it is still adjacent.
					List<Cell> cells = knockbackPoint.GetValidCellNeighboursWithUnits();
					foreach(Cell c in cells)
					{
						c.Unit.CharacterClass.AddDebuff(new DebuffStaggered(c.Unit.CharacterClass, null, 1 + (CheckForUpgrade(1,1) ? 1 : 0)));
					}
				}
			}
		}
		else
		{
			DealDamageToObstacles(attackThisCell as MyHexagon);
		}

		// Runs on every path, hit or miss, using whatever cell the caster ends on.
		EventManager.Instance.TriggerOnEnterCombatCellEvent(Caster.StageObject.Cell, Caster);
	}

	public override void DoSkill( BaseClass user, Cell cell, bool costsSpirit, float attackStrength )
	{
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		// Reset so each use starts without the cell saved by a previous use.
		casterCell = null;
		
		SystemsManager.Instance.DelaySkillCall( this, "DoAnimation", 0.1f );
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.GrapplerCripplingForce);
	}
}
