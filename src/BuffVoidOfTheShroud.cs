/*
 * Builds an immunity buff in one of two forms, both sharing the unique id "VoidShroud". The shroud
 * form loads a visual effect and places it at the character's center. The other form has no visual
 * effect and cannot be cleansed or interrupted. Every hit received adds an "Immune" status text
 * before the base handling runs.
 */
using UnityEngine;

public class BuffVoidOfTheShroud : BuffBase
{
	public BuffVoidOfTheShroud(BaseClass character, int roundsToLast, bool isVoidShround = true)
		: base(character, null, roundsToLast)
	{
		mResourceIcon = "genericBuff";
		if (isVoidShround)
		{
			mName = "Void Shroud";
			UniqueNameId = "VoidShroud";
			mDescription = "Immune to all damage but also unable to take any action";
			ConditionEffectOnPlayerToLoadLoc = "Prefabs/Combat/GeneralEffects/VoidShroud/VoidShroud.prefab";
			ConditionEffectOnPlayer = Object.Instantiate(Loader.Instance.LoadAsset(ConditionEffectOnPlayerToLoadLoc), Vector3.zero, Quaternion.identity);
			// Passing false keeps the prefab's local values, so the localPosition set next is
			// relative to the stage render transform.
			ConditionEffectOnPlayer.transform.SetParent(character.StageObject.GetStageRenderTransform(), false);
			ConditionEffectOnPlayer.transform.localPosition = character.StageObject.GetCenterOfCharacter().localPosition;
		}
		else
		{
			CanBeCleansed = false;
			CanBeInterupted = false;
			mName = "Immortal";
			UniqueNameId = "VoidShroud";
			mDescription = "Immune to all damage";
		}
	}

	public override bool OnDamageReceived(BaseClass attacker)
	{
		mCharacter.AddStatusText("Immune");
		return base.OnDamageReceived(attacker);
	}
}
