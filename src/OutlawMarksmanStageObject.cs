/*
 * Outlaw marksman stage object adding nothing to BaseEnemyStageObject.
 */
using UnityEngine;

public class OutlawMarksmanStageObject : BaseEnemyStageObject {
	public OutlawMarksmanStageObject()
	{
	}
}
