/*
 * Defines an allied offense class that fights with a lance. Its constructor registers a piercing
 * Thrust attack and six abilities that all start locked. Each Thrust hit goes through
 * OnMeleeHitCallback, which multiplies the damage by GetBurningMultiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public class VanguardSoldierAlly : PlayerBaseClass
{
	public override Color ClassTextColor { get { return Color.red; } }
	public override SexEnum PreferredSex { get { return SexEnum.MALE; } }
	public override string ClassIcon { get { return "";  } }
	public override string DialoguePortrait { get { return "pyrolancer"; } }

	public VanguardSoldierAlly()
	{
		HasAlternativePalettes = false;
		EvasionType = EvasionType.BLOCK;
		Archetype = ClassArchetype.OFFENSE;
		MainDamageType = ResistType.PIERCING;

		// Thrust is both the first entry in mSkills and the attack-of-opportunity skill, and its
		// hit callback applies the fire multiplier.
		var attack = new WeaponAttack("vanguardStab", this);
		attack.InitWeaponAttack(ResistType.PIERCING, "Thrust", "Deal [dmg] piercing damage.", 1f, 0f, FModEvents.SwordImpale, null, 1, "Attack0",
		                        null,
		                        OnMeleeHitCallback);
		attack.OnHitLandedSound = FModEvents.SwordImpale;
		mSkills.Add(attack);
		AttackOfOpportunitySkill = attack;
		
		// Every ability after Thrust starts locked, so a fresh instance can only use Thrust until
		// something sets IsUnlocked.
		PlayerSkill unlockable = new AbilityBlazingLance(this);
		unlockable.IsUnlocked = false;
		mSkills.Add(unlockable);

		unlockable = new AbilityPyromania(this);
		unlockable.IsUnlocked = false;
		mSkills.Add(unlockable);

		unlockable = new AbilityWildfire(this);
		unlockable.IsUnlocked = false;
		mSkills.Add(unlockable);

		unlockable = new AbilityReturnToCinder(this);
		unlockable.IsUnlocked = false;
		mSkills.Add(unlockable);

		unlockable = new AbilityCrossfire(this);
		unlockable.IsUnlocked = false;
		mSkills.Add(unlockable);

		unlockable = new AbilityInfernalPillar(this);
		unlockable.IsUnlocked = false;
		mSkills.Add(unlockable);

		mWeaponType = WeaponType.Lance;

		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.TOP));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.BOTTOM));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.MIDDLE, CombatPositionRow.MIDDLE));
		mDesiredCombatPositions.Add(new DesiredCombatPos(CombatPositionCol.FRONT, CombatPositionRow.MIDDLE));

		ClassName = "VanguardSoldierAlly";
		PassiveDescription =
			"";
		AutoDeathOnZeroHp = true;
	}

	public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false )
	{
		// Assigned before base.Init runs. isCodex is always forwarded as false, and the first name
		// is overwritten after base.Init returns.
		RequiredSkillsAtCreation = new List<string> { "AllLocked" };
		base.Init(isLoadedFromFile, firstName, lastName, age, false );
		CharacterInfo.FirstName = "Vanguard Soldier";
	}

	private float OnMeleeHitCallback(BaseClass target, bool wecrit, float dmgDealt)
	{
		return dmgDealt * GetBurningMultiplier();
	}

	/// <summary>
	/// Starts at 1 and adds 0.05 for each valid neighbouring cell. A cell counts if its unit has a
	/// BURN debuff or, when the cell holds no unit, if it has a FireOnTile component; fire under an
	/// occupied cell is not checked. Example: two burning neighbours and one empty fire tile give
	/// 1.15.
	/// </summary>
	public float GetBurningMultiplier()
	{
		var dmg = 0f;
		var neighbors = StageObject.Cell.GetValidCellNeighbours();
		foreach (var e in neighbors)
		{
			if (e.Unit != null)
			{
				if (e.Unit.CharacterClass.HasDebuff(ResistType.BURN))
					dmg += 0.05f;
			}
			else if (e.GetComponent<FireOnTile>() != null)
				dmg += 0.05f;
		}

		return 1f + dmg;
	}

	protected override void SetDefaultPortrait()
	{
		PortraitFaceTypeId = "male3";
		base.SetDefaultPortrait();
	}
}
