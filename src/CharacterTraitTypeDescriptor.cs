/// <summary>
/// The kinds of trait groups that backstories draw from; each good kind has an inverse bad kind.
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
