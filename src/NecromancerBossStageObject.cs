/*
 * Necromancer boss stage object adding nothing to BaseEnemyStageObject.
 */
using UnityEngine;

public class NecromancerBossStageObject : BaseEnemyStageObject
{
	public NecromancerBossStageObject()
	{
	}
}
