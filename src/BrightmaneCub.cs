/*
 * Cub variant; BrightmaneKing's constructor gives this name Frenzy and Lightrend.
 */
using UnityEngine;

public class BrightmaneCub : BrightmaneKing
{
	public override string VariantOfSameTypeName { get { return "BrightmaneCub"; } }
}
