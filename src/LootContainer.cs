/// <summary>
/// Where loot sits: on the floor, in a crate or in a barrel.
/// </summary>
public enum LootContainer {
    FLOOR,
    CRATE,
    BARREL
}
