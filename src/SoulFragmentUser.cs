/*
 * Enemy that keeps a count of soul fragments and mirrors it in a buff icon on its stats UI.
 * GainFragment raises the count and rebuilds the icon, while UseFragment lowers it and hides the
 * icon at zero.
 */
using UnityEngine;

public class SoulFragmentUser : BaseEnemy
{
	public int NumFragments;

	private BuffDebuffMouseOverUI soulFragment;

	public override bool CanDoAttackOfOpportunity => false;

	public void GainFragment(int amount)
	{
		NumFragments += amount;
		if (soulFragment != null)
		{
			CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.RemoveBuffDebuff(soulFragment.BufforDebuffObj);
		}
		// A fresh buff holding the new total replaces the old icon each time, so the shown value
		// always equals NumFragments after a gain.
		BuffSoulFragment buffSoulFragment = new BuffSoulFragment(this, null, 99999);
		buffSoulFragment.Value = NumFragments;
		soulFragment = CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.AddBuff(buffSoulFragment);
	}

	public void UseFragment(int amount)
	{
		NumFragments -= amount;
		// Clamped at zero: 3 fragments minus 5 gives 0, not -2.
		NumFragments = Mathf.Max(0, NumFragments);
		if (soulFragment != null)
		{
			soulFragment.BufforDebuffObj.Value = NumFragments;
			soulFragment.UpdateText();
			// The icon is removed at zero, but soulFragment still holds it, so the next gain
			// removes it again before adding a new one.
			if (soulFragment.BufforDebuffObj.Value <= 0)
			{
				CombatEngineTIO.Instance.GetPlayerStatsUI(this)?.RemoveBuffDebuff(soulFragment.BufforDebuffObj);
			}
		}
	}
}
