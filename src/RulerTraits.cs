using System.Collections.Generic;

/// <summary>
/// A ruler trait as read from WorldSim/traits.json. Name, Category, ConflictingTraits and
/// AttributeEffect come from the file; PopulationManager resolves the enum fields from them.
/// </summary>
public class RulerTraits
{
	public string Name = "";
	public string Category = "";
	public string[] ConflictingTraits = new string[0];
	public string[] AttributeEffect = new string[0];

	public RulerTraitsEnum Type;
	public RulerTraitCategory CategoryEnum;
	public List<RulerTraitsEnum> ConflictingTraitEnums = new List<RulerTraitsEnum>();
}
