/// <summary>
/// The two groups a trait can fall into: Personality or Development.
/// </summary>
public enum CharacterTraitCategory { Personality, Development }
