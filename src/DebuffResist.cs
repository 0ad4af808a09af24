/*
 * Resist debuff whose type and amount are set after construction through SetResistType, with a
 * description built from both.
 */
using UnityEngine;

public class DebuffResist : DebuffBase
{
	protected int mResistAmount;

	private ResistType mResist;

	public int ResistAmount
	{
		get
		{
			return mResistAmount;
		}
		set
		{
			mResistAmount = value;
		}
	}

	public override string Description => mResist.ToString() + " resist minus " + mResistAmount * -1;

	public DebuffResist(BaseClass character, BaseClass secondaryCharacter, int roundsToLast)
		: base(character, secondaryCharacter, roundsToLast, ResistType.NONE)
	{
		mResourceIcon = "genericDebuff";
		mName = "Debuff Resist";
		UniqueNameId = "DebuffResist";
		EventManager.Instance.OnBaseClassTakeDamageEvent += OnDamage;
	}

	public override void Shutdown()
	{
		EventManager.Instance.OnBaseClassTakeDamageEvent -= OnDamage;
		base.Shutdown();
	}

	public void OnDamage(BaseClass target, BaseSkill skill, float amount)
	{
		// Runs for every damage event of any character while this debuff exists, adding 1.2 times
		// the amount to the static DmgMitigation; 10 damage adds 12.
		BaseClass.DmgMitigation += amount * 1.2f;
	}

	public void SetResistType(ResistType resist, int amount)
	{
		// Positive amounts are flipped so mResistAmount stays zero or negative; 15 becomes -15,
		// and the description then reads "minus 15".
		if (amount > 0)
		{
			Debug.Log((object)"Tried to set a resist debuff by a positive number. But its ok we multiplied the number by -1 to fix it!");
			amount *= -1;
		}
		mName = resist.ToString() + " Resist Debuff";
		mResist = resist;
		mResistAmount = amount;
	}
}
