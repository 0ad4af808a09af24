using UnityEngine;

/// <summary>
/// The art of an ability's effect (a strike, a pillar, wings ...). The skill that made it sets
/// Skill; the art's animation events call back into that skill: the hit frame deals the skill's
/// extra damage, the sound frame plays its audio, and the end removes the art.
/// </summary>
public class AbilityArtPrefabBase : MonoBehaviour
{
	public BaseSkill Skill;

	public void OnAttackHit()
	{
		if (Skill != null)
		{
			Skill.AdditionalDamageCallback();
		}
	}

	public void OnPlayAudio()
	{
		if (Skill != null)
		{
			Skill.OnPlayAudio();
		}
	}

	public void OnAnimComplete()
	{
		Destroy(gameObject);
	}
}
