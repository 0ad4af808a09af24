/*
 * Front-line outlaw melee enemy and its Marauder variant, which differ in weapon attack and AI
 * choice. Both also carry Repel and Mocking Guard, score Repel cells by knockback value, and run
 * the waver check on death.
 */
using System.Collections.Generic;

public class OutlawMarauder : OutlawEnforcer
{
	public override string VariantOfSameTypeName
	{
		get
		{
			return "OutlawMarauder";
		}
	}

	public OutlawMarauder()
	{
	}
}

public class OutlawEnforcer : BaseEnemy
{
	public override string VariantOfSameTypeName
	{
		get
		{
			return "OutlawEnforcer";
		}
	}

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
			return FModEvents.ArrowReleased;
		}
	}

	public OutlawEnforcer()
	{
		mIsGoodGuy = false;
		Type = EnemyType.MELEE;
		RemoveFromTurnOrderOnDeath = false;
		MainDamageType = ResistType.SLASHING;
		WeaponAttack weaponAttack = new WeaponAttack("attack", this);
		// The virtual name resolves to the subclass here, so Enforcer gets the slashing Split and
		// Marauder the crushing Sunder Armor with OnSunder on hit.
		if (VariantOfSameTypeName == "OutlawEnforcer")
		{
			weaponAttack.InitWeaponAttack(ResistType.SLASHING, "Split", "I dunno", 1f, 1f, FModEvents.HitByAxe);
		}
		else
		{
			weaponAttack.InitWeaponAttack(ResistType.CRUSHING, "Sunder Armor", "I dunno", 1f, 1f, FModEvents.HitByAxe, "", 1, "Attack0", null, OnSunder);
		}
		AttackOfOpportunitySkill = weaponAttack;
		mSkills.Add(weaponAttack);
		mSkills.Add(new AbilityEnforcerRepel(this));
		// Mocking Guard has a three-round cooldown and never crits.
		SimpleSkillWithCallback simpleSkillWithCallback = new SimpleSkillWithCallback("mocking", this);
		simpleSkillWithCallback.InitWeaponAttack(ResistType.NONE, "Mocking Guard", "", 0f, FModEvents.HitByAxe, "", 1, "Attack2", MockingGuard, SkillTypeClassification.SPELL_DEBUFF);
		simpleSkillWithCallback.CooldownRounds = 3;
		simpleSkillWithCallback.CanWeCrit = false;
		mSkills.Add(simpleSkillWithCallback);
		ClassName = VariantOfSameTypeName;
		ClassDescription = "<elementdark>Dark</elementdark> Undead";
		DeathCry = FModEvents.GenericMaleDeath;
		PreferredCol = CombatPositionCol.FRONT;
	}

	protected override void _OnDeath()
	{
		OutlawChief.DoWaverCheck(this);
		base._OnDeath();
	}

	public float OnSunder(BaseClass target, bool didWeCrit, float damageDealt)
	{
		// Each hit adds a one-round sundered-armor debuff with value 10 and leaves the damage
		// unchanged.
		target.AddDebuff(new DebuffSunderedArmor(target, null, 1, 10f));
		return damageDealt;
	}

	public void MockingGuard(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
	{
		// Taunts the target toward the caster for one round and gives the caster one round of 25
		// defense and +25 evasion.
		FModSounds.Instance.PlayOneShot(FModEvents.AxeBlock);
		target.AddDebuff(new DebuffTaunt(target, caster, 1));
		caster.AddBuff(new BuffDefense(caster, null, 1, 0f, 25));
		caster.AddBuff(new BuffGenericStatMod(caster, null, 1, 25f, "Increased Evasion", "+25% Evasion", CharacterEnums.CharacterSubStats.EVA, false, "genericBuff"));
	}

	public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
	{
		if (skill.IdName == "Repel")
		{
			// Repel cells are valued by their knockback result at full weight.
			return TioAiFlow.CellValueForKnockback(skill, cell, target, 1f);
		}
		return 1f;
	}

	public override List<AiCombatDesire> DoCombatAi()
	{
		List<AiCombatDesire> list = new List<AiCombatDesire>();
		// Marauder prefers Repel and Enforcer Mocking Guard, both weighted 0.65, with the basic
		// attack as fallback.
		if (VariantOfSameTypeName == "OutlawMarauder")
		{
			list.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Repel"), 0.65f));
		}
		else
		{
			list.Add(new AiCombatDesire(AiCombatDesireType.DebuffUnit, GetSkillById("mocking"), 0.65f));
		}
		list.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("attack")));
		return list;
	}
}
