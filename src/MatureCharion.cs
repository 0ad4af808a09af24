/*
 * CharionBehemoth variant identified solely through its VariantOfSameTypeName override value.
 */
using UnityEngine;

public class MatureCharion : CharionBehemoth
{
	public override string VariantOfSameTypeName { get { return "MatureCharion"; } }
}
