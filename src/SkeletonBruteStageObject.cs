/*
 * Skeleton brute stage object adding nothing to BaseEnemyStageObject.
 */
using UnityEngine;

public class SkeletonBruteStageObject : BaseEnemyStageObject
{
	public SkeletonBruteStageObject()
	{
	}
}
