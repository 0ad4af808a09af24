using System.Collections.Generic;

/// <summary>
/// One kind of opinion modifier as read from WorldSim/opinionModifiers.json. Type is resolved from
/// Name and TraitMods from TraitsToAdjust when the file is loaded. Duration is in days; 0 keeps the
/// modifier until it is removed. A kind that does not stack is refreshed instead of added twice.
/// </summary>
public class OpinionModifierData
{
	public string Name = "";
	public string[] TraitsToAdjust = new string[0];
	public int Value;
	public int Duration;
	public int YearlyChange;
	public bool Stacks;

	public OpinionModifierEnum Type;
	public List<TraitMod> TraitMods = new List<TraitMod>();
}
