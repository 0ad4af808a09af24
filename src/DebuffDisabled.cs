/*
 * Stun debuff that shows an effect above the head, adds a DEF mod with a 0.5 multiplier, sets
 * AttackDisabled and interrupts channels. On each next-turn step it rolls against
 * ChanceToMissTurn, which is 100 by default. On a pass, status text is shown after 0.2 seconds,
 * once any combat camera animation has ended. Shutdown removes the same DEF mod.
 */
using System.Collections;
using UnityEngine;

public class DebuffDisabled : DebuffBase
{
	protected int mChanceToMissTurn;

	private StatMod mod;

	public int ChanceToMissTurn
	{
		get
		{
			return mChanceToMissTurn;
		}
		set
		{
			mChanceToMissTurn = value;
		}
	}

	public DebuffDisabled(BaseClass character, BaseClass secondaryCharacter = null, int roundsTolast = 1)
		: base(character, secondaryCharacter, roundsTolast, ResistType.STUN)
	{
		mResourceIcon = "stunned";
		mName = "Stunned";
		mDescription = Resist.GetDescriptionFromEnum(ResistType.STUN);
		mChanceToMissTurn = 100;
		ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/SpriteEffects/ConditionEffects/stunFX.prefab";
		IconClassName = "debuffstun";
		ConditionEffectOnPlayer = Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
		ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetHeadOfCharacter(), false);
		// After parenting, the world position is raised by 20 units.
		ConditionEffectOnPlayer.transform.position += new Vector3(0f, 20f, 0f);
		AttackDisabled = true;
		AlwaysDoOnTurnEvenIfWeDelayTurn = true;
		mod = new StatMod(mRoundsToLast, 0, 0.5f, character);
		character.AddSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
		InterruptChannels = true;
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		bool result = base.ProcessNextTurn(character);
		// Unity's integer Random.Range never returns 100, so a chance of 100 always passes and 0
		// never does. For example, 30 passes on rolls 0 to 29.
		if (Random.Range(0, 100) < mChanceToMissTurn)
		{
			// Runs on SystemsManager because this debuff is not a MonoBehaviour and cannot start
			// coroutines itself.
			SystemsManager.Instance.StartChildCoroutine(ShowStatusText());
		}
		return result;
	}

	public override void Shutdown()
	{
		Character.RemoveSubStatMod(CharacterEnums.CharacterSubStats.DEF, mod);
		base.Shutdown();
	}

	private IEnumerator ShowStatusText()
	{
		yield return new WaitForSeconds(0.2f);
		while (CameraAnimManager.Instance.IsCombatCameraAnimating)
		{
			yield return null;
		}
		AddStatusText();
	}
}
