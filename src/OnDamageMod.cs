/*
 * Buff that, when triggered, gives the target character one follow-up debuff chosen by its
 * OnDamageModTypes value. The buffed character is the source, and the debuff lasts the configured
 * number of rounds. With CritOnly set, a trigger without a crit does nothing. Otherwise, an
 * optional proc prefab is spawned on the target's stage object first.
 */
using UnityEngine;

public class OnDamageMod : BuffBase
{
	private bool mCritOnly;

	private OnDamageModTypes mDamageModType;

	private int mNumRoundTriggeredEffectLasts = 1;

	public bool CritOnly => mCritOnly;

	public string ProcAnimPrefab { get; private set; }

	public OnDamageModTypes DamageModType => mDamageModType;

	public int NumRoundTriggeredEffectLasts => mNumRoundTriggeredEffectLasts;

	public OnDamageMod(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, bool critOnly, OnDamageModTypes modType, int numRoundTriggeredEffectLasts, string procAnimationPrefab)
		: base(character, secondaryCharacter, roundsToLast)
	{
		mResourceIcon = "genericBuff";
		mDamageModType = modType;
		mCritOnly = critOnly;
		mNumRoundTriggeredEffectLasts = numRoundTriggeredEffectLasts;
		ProcAnimPrefab = procAnimationPrefab;
	}

	/// <summary>
	/// character is the target that receives the effect, not mCharacter, which owns this buff.
	/// </summary>
	public void TriggerDamageMod(BaseClass character, bool didWeCrit)
	{
		if (CritOnly && !didWeCrit)
		{
			return;
		}
		if (ProcAnimPrefab != "")
		{
			Object.Instantiate(Loader.Instance.LoadAsset(ProcAnimPrefab), Vector3.zero, Quaternion.identity).transform.SetParent(character.StageObject.transform, false);
		}
		// Types without a case still spawn the prefab but apply nothing. Burn goes through
		// ApplyBurnToTarget with 1 as its second argument, instead of building a DebuffBurn
		// directly.
		switch (DamageModType)
		{
		case OnDamageModTypes.MARK_FOR_X_ROUNDS:
			character.AddDebuff(new DebuffMarked(character, mCharacter, NumRoundTriggeredEffectLasts));
			break;
		case OnDamageModTypes.BURN_FOR_X_ROUNDS:
			character.ApplyBurnToTarget(NumRoundTriggeredEffectLasts, 1, mCharacter);
			break;
		case OnDamageModTypes.BLEED_FOR_X_ROUNDS:
			character.AddDebuff(new DebuffBleed(character, mCharacter, NumRoundTriggeredEffectLasts));
			break;
		case OnDamageModTypes.SLEEP_FOR_X_ROUNDS:
			character.AddDebuff(new DebuffSleep(character, mCharacter, NumRoundTriggeredEffectLasts));
			break;
		case OnDamageModTypes.WEAKEN_FOR_X_ROUNDS:
			character.AddDebuff(new DebuffWeaken(character, mCharacter, NumRoundTriggeredEffectLasts));
			break;
		}
	}
}
