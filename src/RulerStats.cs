using System.Collections.Generic;

/// <summary>
/// A ruler's traits and the attributes the realm simulation weighs in raids and wars.
/// </summary>
public class RulerStats
{
	public Dictionary<RulerTraitsEnum, RulerTraits> Traits = new Dictionary<RulerTraitsEnum, RulerTraits>();
	public int Warfare;
	public int Scheming;
}
