/// <summary>
/// Job kinds. Count equals 11, the number of members before it, including NONE.
/// </summary>
public enum JobEnum {
    NONE,
    Physician,
    Apothecary,
    Surgeon,
    Stablemaster,
    Armorer,
    Trader,
    Merchant,
    Weaponsmith,
    Artificer,
    OfficerTraining,
    Count
}
