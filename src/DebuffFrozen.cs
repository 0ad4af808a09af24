/*
 * Freezes a character: it cannot attack, gains knockback immunity, has its conditions cleared on
 * arrival and absorbs a set number of hits. OnDamageReceived counts hits down from three and ends
 * the freeze at zero. ProcessNextTurn ends it when the round count runs out, and end-of-turn
 * processing never ends it. Shutdown plays a shatter effect while combat is active and releases
 * the knockback immunity.
 */
using UnityEngine;

public class DebuffFrozen : DebuffBase
{
	/// <summary>
	/// Hits left before the freeze breaks; the description is rebuilt from this value.
	/// </summary>
	private int HP = 3;

	public TempResist TR1;

	public DebuffFrozen(BaseClass character, BaseClass secondaryCharacter, int roundsTolast)
		: base(character, secondaryCharacter, roundsTolast, ResistType.FREEZE)
	{
		mResourceIcon = "frozen";
		mName = "Frozen";
		UpdateDescription();
		ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/GeneralEffects/FrozenEffect/FrozenEffect.prefab";
		IconClassName = "debufffrozen";
		ConditionEffectOnPlayer = Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
		ConditionEffectOnPlayer.transform.SetParent(character.StageObject.transform, worldPositionStays: false);
		// The ice sits 5 units below the cell's centre and 10 units lower on z than the character.
		ConditionEffectOnPlayer.transform.position = new Vector3(Character.StageObject.Cell.transform.position.x, Character.StageObject.Cell.transform.position.y - 5f, character.StageObject.transform.position.z - 10f);
		AttackDisabled = true;
		AlwaysDoOnTurnEvenIfWeDelayTurn = true;
		// Kept so that Shutdown can remove this exact immunity.
		TR1 = character.AddTempImmunity(ResistType.KNOCKBACK, 999);
		character.ClearConditions(false, true, false, 0);
		FModSounds.Instance.PlayOneShot(FModEvents.FrozenDebuff);
		InterruptChannels = true;
	}

	private void UpdateDescription()
	{
		if (HP == 1)
		{
			mDescription = "Unable to act while frozen, also immune to all damage for the duration of the effect.\n\nNegates 1 more attack.";
		}
		else
		{
			mDescription = "Unable to act while frozen, also immune to all damage for the duration of the effect.\n\nNegates the next " + HP + " attacks.";
		}
	}

	public override void Shutdown()
	{
		if (CombatEngineTIO.Instance.IsCombatActive)
		{
			GameObject gameObject = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/GeneralEffects/FrozenEffectShatter/FrozenEffectShatter.prefab"), Vector3.zero, Quaternion.identity);
			gameObject.transform.SetParent(Character.StageObject.transform, worldPositionStays: false);
			gameObject.transform.position = new Vector3(Character.StageObject.Cell.transform.position.x, Character.StageObject.Cell.transform.position.y - 5f, Character.StageObject.transform.position.z - 10f);
		}
		Character.RemoveTempImmunity(TR1);
		FModSounds.Instance.PlayOneShot(FModEvents.IcebinderIceHit);
		base.Shutdown();
	}

	public override bool OnDamageReceived(BaseClass attacker)
	{
		// Three hits trace as 3 to 2, then 2 to 1 with the description switching to the singular
		// text, then 1 to 0, which returns true and breaks the freeze without the base call.
		HP--;
		if (HP <= 0)
		{
			return true;
		}
		UpdateDescription();
		return base.OnDamageReceived(attacker);
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool result = base.ProcessNextTurn(character);
		// The comparison uses the count before the increment. With mRoundsToLast 2, the call that
		// finds mCurrentRound already at 2 ends the freeze and skips the status text.
		if (mCurrentRound++ >= mRoundsToLast)
		{
			return true;
		}
		AddStatusText();
		return result;
	}

	public override bool ProcessEndOfTurn()
	{
		return false;
	}
}
