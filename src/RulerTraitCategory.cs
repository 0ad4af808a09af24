/// <summary>
/// Four ruler trait categories, with Personality as the zero default.
/// </summary>
public enum RulerTraitCategory {
	Personality,
	Abilities,
	Health,
	Other
}
