/*
 * Bounty hunter variant with its own type name and no violent death, which its base class allows.
 */
using UnityEngine;
public class BlackSkullHunter : BountyHunterEnemy {
	public override string VariantOfSameTypeName {
		get { return "BlackSkullHunter"; }
	}
	protected override bool CanShowViolentDeath {
		get { return false; }
	}
	public BlackSkullHunter():base() {
	}

}
