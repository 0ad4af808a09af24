/*
 * Hunter variant; BrightmaneKing gives this name Hunter's Strike and Hunter's Call.
 */
using UnityEngine;

public class BrightmaneHunter : BrightmaneKing
{
	public override string VariantOfSameTypeName { get { return "BrightmaneHunter"; } }
}
