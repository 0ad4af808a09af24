/*
 * Outlaw chief melee enemy, plus a BlackSkullCaptain variant that only renames it and turns off
 * the violent death. Its four abilities are separate classes looked up by id in DoCombatAi, which
 * may first offer NoQuarter on a roll scaled by adjacent allies, then LeapingStrike, Stagger and
 * MarkAndCleave. ConsiderTargetViabilityFromCell scores cells for Stagger and LeapingStrike, and
 * the static DoWaverCheck is called from the death handler of each outlaw class here.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackSkullCaptain : OutlawChief
{
	public override string VariantOfSameTypeName
	{
		get
		{
			return "BlackSkullCaptain";
		}
	}

	protected override bool CanShowViolentDeath
	{
		get
		{
			return false;
		}
	}

	public BlackSkullCaptain()
	{
	}
}

public class OutlawChief : BaseEnemy
{
	protected override bool CanShowViolentDeath
	{
		get
		{
			return true;
		}
	}

	public override FModEvents BasicWeaponSfx
	{
		get
		{
			return FModEvents.GenericSwing;
		}
	}

	public override string VariantOfSameTypeName
	{
		get
		{
			return "OutlawChief";
		}
	}

	public OutlawChief()
	{
		mIsGoodGuy = false;
		Type = EnemyType.MELEE;
		CanBleed = true;
		VoicePack = FModSounds.Instance.GetVoicePack(VoicePackName.MALE0);
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.PIERCING;
		mSkills.Add(new AbilityChiefMarkAndCleave(this));
		mSkills.Add(new AbilityChiefStagger(this));
		mSkills.Add(new AbilityChiefLeapingStrike(this));
		mSkills.Add(new AbilityChiefNoQuarter(this));
		// The virtual property resolves to the subclass override even in this base constructor, so
		// a BlackSkullCaptain gets its own ClassName.
		ClassName = VariantOfSameTypeName;
		ClassDescription = "<elementdark></elementdark>Human";
		PreferredCol = CombatPositionCol.FRONT;
		BlockDodgeSoundEffect = FModEvents.AxeBlock;
		DeathCry = FModEvents.OutlawChiefDeath;
	}

	protected override void _OnDeath()
	{
		DoWaverCheck(this);
		base._OnDeath();
	}

	/// <summary>
	/// Callers run it from their death handler, before base._OnDeath. Each adjacent Outlaw
	/// without the debuff gains a waver debuff with a duration of 99. A unit that already wavers
	/// is skipped, so stacks never build up.
	/// </summary>
	public static void DoWaverCheck(BaseClass character)
	{
		foreach (Unit neighbour in character.StageObject.Cell.GetNeighbourOpponents(false, null))
		{
			if (neighbour.CharacterClass.ClassName.Contains("Outlaw") && !neighbour.CharacterClass.HasDebuff("debuffWaver"))
			{
				neighbour.CharacterClass.AddDebuff(new DebuffWaver(neighbour.CharacterClass, 99));
			}
		}
	}

	/// <summary>
	/// Every skill asks for distance 1.
	/// </summary>
	public override int GetPreferredDistance(BaseSkill skill)
	{
		return 1;
	}

	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		if (skill.IdName == "Stagger")
		{
			return TioAiFlow.CellValueForKnockback(skill, cell, target, 0.5f);
		}
		if (skill.IdName == "LeapingStrike")
		{
			try
			{
				// Needs standable cells behind the target from this cell and behind this cell from
				// the target; distance 1 uses the knockback score at 0.65, distance 2 scores 0.95
				// only if the target has no occupied neighbours and the next hex toward it is
				// free, and any other distance or any exception scores 0.
				if (cell.GetCellBehind(target.StageObject.Cell).CanWeStandHere && target.StageObject.Cell.GetCellBehind(cell).CanWeStandHere)
				{
					int distance = cell.GetDistance(target.StageObject.Cell);
					if (distance == 1)
					{
						return TioAiFlow.CellValueForKnockback(skill, cell, target, 0.65f);
					}
					if (distance == 2)
					{
						if (target.StageObject.Cell.GetValidCellNeighboursWithUnits().Count > 0)
						{
							return 0f;
						}
						Cell cellTowardTarget = cell.GetCelInDirection(Hexagon.GetHexDirection(cell, target.StageObject.Cell));
						if (cellTowardTarget.IsTaken)
						{
							return 0f;
						}
						return 0.95f;
					}
				}
			}
			catch (System.Exception)
			{
			}
			return 0f;
		}
		return 1f;
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		List<AiCombatDesire> desires = new List<AiCombatDesire>();
		// The roll is 0 to 99, and allies are neighbours that are not good guys. Example: two
		// allies give a threshold of 70, so 71 of the 100 rolls add NoQuarter.
		int roll = Random.Range(0, 100);
		int adjacentAllies = 0;
		List<Cell> validCellNeighboursWithUnits = base.StageObject.Cell.GetValidCellNeighboursWithUnits();
		foreach (Cell neighbourCell in validCellNeighboursWithUnits)
		{
			if (!neighbourCell.Unit.CharacterClass.IsGoodGuy)
			{
				adjacentAllies++;
			}
		}
		if (adjacentAllies > 0 && roll <= adjacentAllies * 35)
		{
			AiCombatDesire aiCombatDesire = new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("NoQuarter"));
			aiCombatDesire.CanStillAttackWithoutTarget = true;
			desires.Add(aiCombatDesire);
		}
		desires.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("LeapingStrike")));
		desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Stagger")));
		desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("MarkAndCleave")));
		return desires;
	}
}
