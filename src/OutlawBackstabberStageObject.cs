/*
 * Outlaw backstabber stage object adding nothing to BaseEnemyStageObject.
 */
using UnityEngine;

public class OutlawBackstabberStageObject : BaseEnemyStageObject {
	public OutlawBackstabberStageObject()
	{
	}
}
