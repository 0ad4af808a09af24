/*
 * Charm makes a character attack its own side. Each next-turn step finds the nearest other member
 * of that side and forces the character's default attack on it. The debuff sets AttackDisabled and
 * interrupts channels, clearing taunt, charm, sleep and fear. It is removed as soon as the charmed
 * character takes damage or the charmer dies. A bonusPower above 1 adds an ATK multiplier mod for
 * the duration.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebuffCharm : DebuffBase
{
	private StatMod bonusPowerMod;

	public DebuffCharm(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float bonusPower = 1f)
		: base(character, secondaryCharacter, roundsToLast, ResistType.CHARM)
	{
		mResourceIcon = "charmed";
		UniqueNameId = "charmed";
		mName = "Charm";
		mDescription = Resist.GetDescriptionFromEnum(ResistType.CHARM);
		ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/GeneralEffects/Charm/Charm.prefab";
		ConditionEffectOnPlayer = Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
		ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetStageRenderTransform(), false);
		ConditionEffectOnPlayer.transform.localPosition = character.StageObject.GetCenterOfCharacter().localPosition + new Vector3(0f, 30f, 1f);
		AttackDisabled = true;
		AlwaysDoOnTurnEvenIfWeDelayTurn = true;
		ConditionsToRemoveOnInterrupt = new List<ResistType>
		{
			ResistType.TAUNT,
			ResistType.CHARM,
			ResistType.SLEEP,
			ResistType.FEAR
		};
		InterruptChannels = true;
		EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent;
		EventManager.Instance.OnCharacterDiedEvent += Instance_OnCharacterDiedEvent;
		// At the default of 1, no mod is made and bonusPowerMod stays null.
		if (bonusPower > 1f)
		{
			bonusPowerMod = new StatMod(mRoundsToLast, 0, bonusPower, character);
			character.AddSubStatMod(CharacterEnums.CharacterSubStats.ATK, bonusPowerMod);
		}
	}

	private void Instance_OnCharacterDiedEvent(BaseClass character, Cell cell)
	{
		if (character == SecondaryCharacter)
		{
			Character.RemoveDebuffByType(ResistType.CHARM);
		}
	}

	public override void Shutdown()
	{
		Character.RemoveSubStatMod(CharacterEnums.CharacterSubStats.ATK, bonusPowerMod);
		EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
		EventManager.Instance.OnCharacterDiedEvent -= Instance_OnCharacterDiedEvent;
		base.Shutdown();
	}

	/// <summary>
	/// Damage from any source, including an ally, removes the charm.
	/// </summary>
	private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
	{
		if (characterThatTookDamage == Character)
		{
			Character.RemoveDebuffByType(ResistType.CHARM);
		}
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool result = base.ProcessNextTurn(character);
		BaseClass target = null;
		// 9999 is the starting distance, so the first candidate closer than that becomes the
		// target.
		int closestDistance = 9999;
		if (character.IsGoodGuy)
		{
			foreach (BaseClass ally in PartyManager.Instance.GetCurrentAliveParty())
			{
				if (ally == character)
				{
					continue;
				}
				// The comparison is strict, so on equal distances the earlier member in the list
				// is kept.
				int distance = ally.StageObject.Cell.GetDistance(character.StageObject.Cell);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					target = ally;
				}
			}
		}
		else
		{
			foreach (BaseClass enemy in CombatEngineTIO.Instance.GetEnemies())
			{
				if (enemy == character)
				{
					continue;
				}
				int distance = enemy.StageObject.Cell.GetDistance(character.StageObject.Cell);
				if (distance < closestDistance)
				{
					closestDistance = distance;
					target = enemy;
				}
			}
		}
		// A knocked-down or stunned character, or a dead target, returns true without any forced
		// attack, in place of the base result.
		if (character.IsKnockedDown || (target != null && !target.IsAlive) || character.HasDebuff(ResistType.STUN))
		{
			return true;
		}
		// When the side has no other member, target stays null and nothing is forced.
		if (target != null)
		{
			CombatEngineTIO.Instance.ForceAbilityUseOnTarget(character.GetDefaultAttack(), target);
		}
		return result;
	}

	public override bool ProcessEndOfTurn()
	{
		return base.ProcessEndOfTurn();
	}
}
