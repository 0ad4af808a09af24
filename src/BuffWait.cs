/*
 * Marks a character that has delayed its turn by showing a pass-turn effect on its head. The
 * roundsToLast argument is not used: the base always gets 9999, and the buff is removed by events
 * instead. It is removed when that character's next combat turn starts, or shut down when the
 * character dies.
 */
using UnityEngine;

public class BuffWait : BuffBase
{
	public BuffWait(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, 9999)
	{
		UniqueNameId = "waitingBuff";
		mResourceIcon = "waiting";
		mName = "Wait";
		mDescription = "This character has delayed their turn for this round.";
		ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/SpriteEffects/ConditionEffects/PassTurn/PassTurn.prefab";
		ConditionEffectOnPlayer = Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc));
		ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetHeadOfCharacter(), false);
		ConditionEffectOnPlayer.transform.localPosition = Vector3.zero;
		EventManager.Instance.OnStartCombatTurnEvent += Instance_OnStartCombatTurnEvent;
		EventManager.Instance.OnCharacterDiedEvent += Instance_OnCharacterDiedEvent;
	}

	private void Instance_OnCharacterDiedEvent(BaseClass character, Cell cell)
	{
		if (character == Character)
		{
			Shutdown();
		}
	}

	private void Instance_OnStartCombatTurnEvent(BaseClass user)
	{
		// Removal goes through the character's RemoveBuff here, while the death handler calls
		// Shutdown directly.
		if (user == mCharacter)
		{
			mCharacter.RemoveBuff(this);
		}
	}

	/// <summary>
	/// Both handlers are unsubscribed so the event manager stops calling this buff. The effect's
	/// animator then gets the Exit trigger, and the reference is dropped before the base shutdown.
	/// </summary>
	public override void Shutdown()
	{
		EventManager.Instance.OnStartCombatTurnEvent -= Instance_OnStartCombatTurnEvent;
		EventManager.Instance.OnCharacterDiedEvent -= Instance_OnCharacterDiedEvent;
		if (ConditionEffectOnPlayer != null)
		{
			ConditionEffectOnPlayer.GetComponentInChildren<Animator>().SetTrigger("Exit");
		}
		ConditionEffectOnPlayer = null;
		base.Shutdown();
	}
}
