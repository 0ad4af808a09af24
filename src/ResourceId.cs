/// <summary>
/// Resources. Count equals 18, and Other, which comes after it, equals 19.
/// </summary>
public enum ResourceId {
    Grain,
    Fish,
    Meat,
    Wood,
    Iron,
    Stone,
    Furs,
    Ale,
    Wine,
    Spice,
    Salt,
    Medicine,
    Wealth,
    Gems,
    Aether,
    Gold,
    Cloth,
    Military,
    Count,
    Other
}
