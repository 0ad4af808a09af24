/*
 * Holds a damage boost for one resist type, stored as a fraction and shown as a percentage, and an
 * optional proc prefab. The prefab is spawned on the character's stage object at each next-turn
 * step, before the base processing runs. Example: 0.25 with FIRE reads "Increased FIRE Damage by
 * 25%".
 */
using UnityEngine;

public class DamageBooster : BuffBase
{
	private ResistType mDmgType;

	protected float mDmgBoostPercent;

	public ResistType DmgType => mDmgType;

	public string ProcAnimPrefab { get; private set; }

	public float DmgBoostPercent => mDmgBoostPercent;

	public DamageBooster(BaseClass character, BaseClass secondaryCharacter, int roundsToLast, float dmgBoost, ResistType type, string procPrefab)
		: base(character, secondaryCharacter, roundsToLast)
	{
		ProcAnimPrefab = procPrefab;
		mDmgType = type;
		mDmgBoostPercent = dmgBoost;
		mDescription = "Increased " + DmgType.ToString() + " Damage by " + mDmgBoostPercent * 100f + "%";
	}

	public override bool ProcessNextTurn(BaseClass character)
	{
		if (ProcAnimPrefab != "")
		{
			Object.Instantiate(Loader.Instance.LoadAsset(ProcAnimPrefab), Vector3.zero, Quaternion.identity).transform.SetParent(mCharacter.StageObject.transform, false);
		}
		return base.ProcessNextTurn(character);
	}
}
