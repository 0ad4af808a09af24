/*
 * Skeleton stage object adding nothing to BaseEnemyStageObject.
 */
using UnityEngine;

public class SkeletonStageObject : BaseEnemyStageObject {
	public SkeletonStageObject()
	{
	}
}
