/// <summary>
/// Mission location kinds, with None as the zero default value.
/// </summary>
public enum MissionLocationEnum {
    None,
    Cave,
    Outpost,
    Crypt,
    Sewer,
    Caravan,
    BasedOnTileset
}
