/*
 * Diseased variant; BrightmaneKing gives it Hunter's Strike, which leaves miasma tiles.
 */
using UnityEngine;

public class DiseasedBrightmane : BrightmaneKing
{
	public override string VariantOfSameTypeName { get { return "DiseasedBrightmane"; } }
}
