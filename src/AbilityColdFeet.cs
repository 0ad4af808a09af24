/*
 * Lays a trap on one empty cell, or on two with upgrade (3,0), and springs it on the first unit
 * that enters. DoSkill records the trap cells and subscribes OnCellEntered and OnCombatOver.
 * DealDamage spawns one marker object per trap cell. When a unit steps onto a trap cell,
 * OnCellEntered restrains and debuffs it, pins it there, damages it, applies upgrade effects and
 * removes that trap's entries. Listeners are dropped once no traps remain. At combat end, Reset
 * clears trap flags, destroys leftover markers and empties both lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityColdFeet : PlayerSkill
{
	/// <summary>
	/// These are the live trap cells, kept index-aligned with mPentagram. Entries are removed as
	/// traps fire and are not cleared by a new cast.
	/// </summary>
	private List<Cell> mTargettedCell = new List<Cell>();

	/// <summary>
	/// Holds one marker per trap cell, added in the same order as mTargettedCell, so OnCellEntered
	/// can animate and drop the matching marker by index.
	/// </summary>
	private List<GameObject> mPentagram = new List<GameObject>();

	public AbilityColdFeet(BaseClass c)
		: base(c)
	{
		IdName = "ColdFeet";
		CanWeCrit = false;
		mCanOnlyTargetEmptyCell = (CanTargetEmptyCell = true);
		mResourceSkillAnimation = "Attack1";
		base.mToolTipInfo.aoeDetails = "1";
		base.mToolTipInfo.castTimeInfo = "Instant";
		base.CurrentSkillTypeClassification = SkillTypeClassification.SPELL_MELEE_DMG;
		SkillBarInfoType = InfoBarDetailEnum.SelectLocation;
	}

	public override List<Cell> GetTargettableCells(Unit unit)
	{
		List<Cell> targettableCells = base.GetTargettableCells(unit);
		for (int i = 0; i < targettableCells.Count; i++)
		{
			// Cells carrying an AvoidCell child cannot be targeted. The i-- keeps the element that
			// shifts into the removed slot from being skipped.
			if (targettableCells[i] != null && targettableCells[i].GetComponentInChildren<AvoidCell>() != null)
			{
				targettableCells.RemoveAt(i--);
			}
		}
		return targettableCells;
	}

	public override void PostInit()
	{
		base.PostInit();
		base.UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);
		base.UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		base.UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
		base.UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
		base.UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		base.UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
		CanTargetSameCellTwice = false;
	}

	public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
	{
		base.DoSkill(user, cell, costsSpirit, attackStrength);
		// Unsubscribing first prevents a second cast, made while earlier traps are live, from
		// registering OnCellEntered twice and firing it twice per entry.
		RemoveListeners();
		EventManager.Instance.OnEnterCombatCellEvent += OnCellEntered;
		EventManager.Instance.OnCombatEnd += OnCombatOver;
		List<Cell> trapCells = new List<Cell>();
		trapCells.Add(mLastCellTargetted);
		if (FirstCell != null)
		{
			trapCells.Add(FirstCell);
		}
		for (int i = 0; i < trapCells.Count; i++)
		{
			// Traps from earlier casts stay in the list alongside the new ones.
			mTargettedCell.Add(trapCells[i]);
			EventManager.Instance.TriggerSpellOnTile(trapCells[i], this);
		}
		SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
	}

	private void OnCombatOver(EndOfCombatReason reason)
	{
		Reset();
	}

	public override bool OnSelectedOnTaskBar(BaseClass user)
	{
		FirstCell = null;
		// Upgrade (3,0) makes the cast need two cells. Clearing FirstCell stops an old first pick
		// from leaking in.
		Requires2Cells = CheckForUpgrade(3, 0);
		return base.OnSelectedOnTaskBar(user);
	}

	public override void SetFirstCellSelected(MyHexagon h)
	{
		base.SetFirstCellSelected(h);
		if (h == null || !Requires2Cells)
		{
			SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
		}
		else
		{
			SkillBarInfoType = InfoBarDetailEnum.Select2ndAlly;
		}
		UpdateSkillBarInfoDetails();
	}

	protected override void DealDamage(float attackStrength)
	{
		List<Cell> trapCells = new List<Cell>();
		trapCells.Add(mLastCellTargetted);
		if (FirstCell != null)
		{
			trapCells.Add(FirstCell);
		}
		for (int i = 0; i < trapCells.Count; i++)
		{
			// Each marker is parented to its cell's transform so it stays on that cell. Markers
			// are appended in the same order DoSkill adds cells to mTargettedCell.
			mPentagram.Add(UnityEngine.Object.Instantiate(mLastUser.StageObject.EffectPrefabs[2], trapCells[i].transform.position, Quaternion.identity, trapCells[i].transform));
		}
	}

	public void OnCellEntered(Cell combatCell, BaseClass obj)
	{
		if (obj == null)
		{
			return;
		}
		for (int i = 0; i < mTargettedCell.Count; i++)
		{
			// Only the trap on the entered cell fires. With (0,0), good-guy units pass over it
			// without triggering it.
			if (!(combatCell == mTargettedCell[i]) || (CheckForUpgrade(0, 0) && obj.IsGoodGuy))
			{
				continue;
			}
			FModSounds.Instance.PlayOneShot(FModEvents.IcebinderIceHit);
			// Cold Feet lasts one round, or two with (1,1). The (3,1) flag is passed into the
			// debuff.
			int rounds = 1;
			if (CheckForUpgrade(1, 1))
			{
				rounds++;
			}
			obj.AddDebuff(new DebuffRestrain(obj, null, 1));
			obj.AddDebuff(new DebuffColdFeet(obj, rounds, CheckForUpgrade(3, 1)));
			mLastTarget = obj.StageObject.CharacterUnit;
			// The unit is moved off its previous cell and pinned to the trap cell. The old cell is
			// turned over, hidden and emptied. If the unit is alive, it stops moving early and
			// occupies the trap cell.
			mLastTarget.Cell.MarkAsTurnover();
			mLastTarget.Cell.HideAll();
			mLastTarget.Cell.SetOccupiedObject(null);
			mLastTarget.Cell = combatCell;
			if (mLastTarget.CharacterClass.IsAlive)
			{
				mLastTarget.CharacterClass.EarlyStopMoving = true;
				mLastTarget.Cell.SetOccupiedObject(mLastTarget.CharacterClass.StageObject);
			}
			Unit characterUnit = obj.StageObject.CharacterUnit;
			// mPentagram[i] is this trap's marker, and the Animator on its first child plays the
			// exit trigger.
			mPentagram[i].transform.GetChild(0).GetComponent<Animator>().SetTrigger("Exit");
			FModSounds.Instance.PlayOneShot(FModEvents.Count);
			if (characterUnit != null)
			{
				float damage = GetDamageAmount(mLastUser, mDamageStrength);
				bool bypassAllMitigation = false;
				// A crit both scales the damage and bypasses all mitigation.
				if (_CheckForCrit(mLastUser, mLastTarget.CharacterClass))
				{
					bypassAllMitigation = true;
					damage = GetCritDamageAmount(damage);
				}
				characterUnit.CharacterClass.TakeDamage(this, null, mDamageType, damage, mLastUser, bypassAllMitigation);
				// With (2,0), a kill refunds one use, but only while
				// OncePerCombatRechargeAvailable is still true.
				if (!characterUnit.CharacterClass.IsAlive && CheckForUpgrade(2, 0) && OncePerCombatRechargeAvailable)
				{
					OncePerCombatRechargeAvailable = false;
					UpgradeData.GiveNumUses(1);
				}
				if (CheckForUpgrade(2, 1))
				{
					characterUnit.CharacterClass.AddDebuff(new DebuffDisabled(characterUnit.CharacterClass, null, 1));
				}
				if (CheckForUpgrade(2, 2))
				{
					characterUnit.CharacterClass.AddDebuff(new DebuffMarked(characterUnit.CharacterClass, null, 3));
				}
			}
			if (CheckForUpgrade(2, 3))
			{
				// With (2,3), every valid neighbour of the sprung trap gets ice.
				foreach (Cell validCellNeighbour in combatCell.GetValidCellNeighbours())
				{
					validCellNeighbour.ApplyIceToCell();
				}
			}
			// Both lists drop index i together to stay aligned. The i-- keeps the next trap, now
			// shifted into slot i, from being skipped. Once the lists are empty, the listeners are
			// removed.
			mPentagram.RemoveAt(i);
			mTargettedCell.RemoveAt(i--);
			if (mTargettedCell.Count == 0)
			{
				RemoveListeners();
			}
		}
	}

	private void RemoveListeners()
	{
		EventManager.Instance.OnEnterCombatCellEvent -= OnCellEntered;
		EventManager.Instance.OnCombatEnd -= OnCombatOver;
	}

	private void Reset()
	{
		for (int i = 0; i < mTargettedCell.Count; i++)
		{
			// Traps that never fired still mark their cells, so the flag is cleared before the
			// list is replaced.
			mTargettedCell[i].ContainsTurnEndingTrap = false;
		}
		mTargettedCell = new List<Cell>();
		RemoveListeners();
		for (int j = 0; j < mPentagram.Count; j++)
		{
			// Markers for traps that never fired are still in the scene and are destroyed here.
			UnityEngine.Object.Destroy(mPentagram[j]);
		}
		mPentagram = new List<GameObject>();
	}

	public override void OnPlayAudio()
	{
		FModSounds.Instance.PlayOneShot(FModEvents.IcebinderSupportMagic);
	}
}
