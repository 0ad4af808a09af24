/*
 * Outlaw chief stage object adding nothing to BaseEnemyStageObject.
 */
using UnityEngine;

public class OutlawChiefStageObject : BaseEnemyStageObject {
	public OutlawChiefStageObject()
	{
	}
}
