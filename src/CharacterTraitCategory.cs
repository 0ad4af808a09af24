/// <summary>
/// Personality traits shape how a character reacts; development traits can be trained.
/// </summary>
public enum CharacterTraitCategory { Personality, Development }
