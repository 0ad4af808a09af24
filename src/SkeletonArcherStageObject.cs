/*
 * Skeleton archer stage object adding nothing to BaseEnemyStageObject.
 */
using UnityEngine;

public class SkeletonArcherStageObject : BaseEnemyStageObject {
	public SkeletonArcherStageObject()
	{
	}
}
