/*
 * Pairs one sub-stat with its modifier and two range bounds.
 */
using CharacterEnums;

public class GearStatModifiers
{
	public CharacterSubStats Stat;
	public float Modifier;
	public float LowRange;
	public float HighRange;
}
