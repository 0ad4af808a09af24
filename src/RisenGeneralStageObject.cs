/*
 * Risen general stage object adding nothing to BaseEnemyStageObject.
 */
using UnityEngine;

public class RisenGeneralStageObject : BaseEnemyStageObject {
	public RisenGeneralStageObject()
	{
	}
}
