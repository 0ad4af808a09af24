/*
 * An enemy that poisons each target it damages, then passes control to the base damage-dealt
 * handling.
 */
using UnityEngine;

public class BlightedSicknessCharacter : BaseEnemy
{
	public override void OnDamageDealt (int totalDamageTaken, BaseClass target, BaseSkill abilityUsed)
	{
		if(totalDamageTaken > 0)
			target.AddDebuff(new DebuffPoison(target, null, 99));
		
		base.OnDamageDealt (totalDamageTaken, target, abilityUsed);
	}
}
