/*
 * Outlaw enforcer stage object adding nothing to BaseEnemyStageObject.
 */
using UnityEngine;

public class OutlawEnforcerStageObject : BaseEnemyStageObject {
	public OutlawEnforcerStageObject()
	{
	}
}
