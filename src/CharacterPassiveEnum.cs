/// <summary>
/// Passive abilities some enemies carry.
/// </summary>
public enum CharacterPassiveEnum { Volatile, HealingSpores }
