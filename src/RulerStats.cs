/*
 * Holds a ruler's warfare and scheming scores and its traits, keyed by trait enum.
 */
using System.Collections.Generic;

public class RulerStats
{
	public Dictionary<RulerTraitsEnum, RulerTraits> Traits = new Dictionary<RulerTraitsEnum, RulerTraits>();
	public int Warfare;
	public int Scheming;
}
