/// <summary>
/// Type descriptors in opposing pairs, with None first and PureRandom last.
/// </summary>
public enum CharacterTraitTypeDescriptor
{
    None,
    Power, Weak,
    Ninja, NotStealthy,
    Student, TerribleLearner,
    Tactical, TacticallyInept,
    Reliable, Unreliable,
    NeverGiveUp, QuickToGiveUp,
    Scout, BadLookout,
    PureRandom
}
