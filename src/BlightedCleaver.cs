/*
 * Defines a BlightedHulk variant whose variant name reads BlightedCleaver.
 */
using UnityEngine;

public class BlightedCleaver : BlightedHulk
{
	public override string VariantOfSameTypeName { get { return "BlightedCleaver"; } }
}
