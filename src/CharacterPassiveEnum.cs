/// <summary>
/// Passive effects a character can carry: Volatile or HealingSpores.
/// </summary>
public enum CharacterPassiveEnum { Volatile, HealingSpores }
