/// <summary>
/// Ruler attributes. Total equals 5, the number of attributes before it.
/// </summary>
public enum RulerAttribute {
	Diplomacy,
	Governance,
	Warfare,
	Scheming,
	Devotion,
	Total
}
