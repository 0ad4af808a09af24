/// <summary>
/// The body region an injury tier belongs to; the injury data names it in lower case.
/// </summary>
public enum InjuryLocationCategory { head, torso, thorax_abdomen, arm, leg }
