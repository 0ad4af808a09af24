/*
 * Extends Warlord as a powered-up boss variant. Outside codex use, it hides the active
 * "Warlord(Clone)" object and plays an awakening shout, then enables a passive.
 */
using UnityEngine;

public class WarlordPoweredUp : Warlord
{
	public override string VariantOfSameTypeName => "WarlordPoweredUp";

	public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
	{
		base.Init(isLoadedFromFile, firstName, lastName, age, isCodex);
		if (!isCodex)
		{
			// GameObject.Find returns only active objects, and null when there is no match, in
			// which case nothing is hidden.
			GameObject gameObject = GameObject.Find("Warlord(Clone)");
			if (gameObject != null)
			{
				gameObject.SetActive(value: false);
			}
			FModSounds.Instance.PlayOneShot(FModEvents.TorinPoweredUpAwakeningShout);
		}
		HasPassive = true;
		IsBoss = true;
	}

	public WarlordPoweredUp()
	{
	}
}
