/*
 * Stage object for enemy units; it adds only an EnemyIds field to the unit base.
 */
using TinyTween;
using UnityEngine;

public class BaseEnemyStageObject : BaseUnitStageObject {
	public EnemyIds EnemyId;

	public BaseEnemyStageObject()
	{
	}
}
