/*
 * Corrupted variant; BrightmaneKing gives this name Corrupted Swipe and Hunter's Call.
 */
using UnityEngine;

public class CorruptedBrightmane : BrightmaneKing
{
	public override string VariantOfSameTypeName { get { return "CorruptedBrightmane"; } }
}
