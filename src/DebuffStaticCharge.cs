/*
 * Stacks charges in Value, from 1 by default up to 4, which raise the chance that a hit stuns the
 * character. A global damage handler, subscribed on creation and removed on Shutdown, filters for
 * this character and rolls against the chance table. On success, it replaces this debuff with a
 * one-round Disabled. Failed rolls may add charges from Stormcaller casters or an upgraded Arc
 * Lightning.
 */
using UnityEngine;

public class DebuffStaticCharge : DebuffBase
{
	public DebuffStaticCharge(BaseClass character, BaseClass secondaryCharacter = null, int roundsToLast = 999, int value = 1)
		: base(character, secondaryCharacter, roundsToLast, ResistType.LIGHTNING)
	{
		mResourceIcon = "staticCharge";
		UniqueNameId = "staticCharge";
		mName = "Static Charge";
		mDescription = "Increased chance to be stunned.\n\n1 charge = 5%\n2 charges = 15%\n3 charges = 40%\n4 charges = 75%\n";
		EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent;
		base.Value = value;
	}

	public float GetBonusToBeStunChance()
	{
		switch (base.Value)
		{
		case 0:
		case 1:
			return 5f;
		case 2:
			return 15f;
		case 3:
			return 40f;
		case 4:
			return 75f;
		default:
			// Values above 4 or below 0 give no bonus; the caps keep Value at 4 or less.
			return 0f;
		}
	}

	public override void Shutdown()
	{
		EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
		base.Shutdown();
	}

	private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
	{
		if (characterThatTookDamage == mCharacter)
		{
			// The roll is 0 to 99, so a chance of 40 means 41 chances in 100; a success returns
			// before any charge is added.
			if ((float)Random.Range(0, 100) <= GetBonusToBeStunChance())
			{
				characterThatTookDamage.AddDebuff(new DebuffDisabled(characterThatTookDamage, null, 1));
				characterThatTookDamage.RemoveDebuff(this);
				characterThatTookDamage.AddStatusText("Static Charge");
				return;
			}
			if (attack != null && attack.Caster != null && attack.Caster.ClassName == "Stormcaller")
			{
				base.Value++;
			}
			// Both checks can pass for one hit, adding two charges before the cap is applied.
			if (attack != null && attack is AbilityArcLightning && (attack as AbilityArcLightning).CheckForUpgrade(2, 1))
			{
				base.Value++;
			}
			if (base.Value >= 4)
			{
				base.Value = 4;
			}
		}
	}

	public void IncrementCharge(int amount = 1)
	{
		base.Value += amount;
		if (base.Value >= 4)
		{
			base.Value = 4;
		}
	}
}
