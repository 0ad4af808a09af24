/*
 * Defines a BlightedHulk variant whose variant name reads BlightedOverlord.
 */
using UnityEngine;

public class BlightedOverlord : BlightedHulk
{
	public override string VariantOfSameTypeName { get { return "BlightedOverlord"; } }
}
