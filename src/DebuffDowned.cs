/*
 * Downed debuff that places a Downed effect above the character's center and otherwise leaves turn
 * processing to the base. A damage handler is subscribed at creation and unsubscribed at shutdown.
 * Its DOWNED type stops DebuffBase from firing the sustained-debuff dialogue.
 */
using UnityEngine;

public class DebuffDowned : DebuffBase
{
	public DebuffDowned(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, roundsToLast, ResistType.DOWNED)
	{
		mResourceIcon = "downed";
		mName = "Downed";
		mDescription = Resist.GetDescriptionFromEnum(ResistType.DOWNED);
		ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/GeneralEffects/Downed/Downed.prefab";
		ConditionEffectOnPlayer = Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
		ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetStageRenderTransform(), false);
		// The effect sits 30 units above the center and 1 unit along z.
		ConditionEffectOnPlayer.transform.localPosition = character.StageObject.GetCenterOfCharacter().localPosition + new Vector3(0f, 30f, 1f);
		EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent;
	}

	public override void Shutdown()
	{
		EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
		base.Shutdown();
	}

	/// <summary>
	/// The body is empty, so damage has no effect on this debuff.
	/// </summary>
	private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
	{
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		return base.ProcessNextTurn(character);
	}
}
