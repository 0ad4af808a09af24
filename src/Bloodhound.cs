/*
 * A Warhound variant named Bloodhound, which Warhound's AI gives a Snarl desire.
 */
using UnityEngine;

public class Bloodhound : Warhound
{
	public override string VariantOfSameTypeName { get { return "Bloodhound"; } }

}
