/// <summary>
/// Race values. SOMETHING is the only member and has value 0.
/// </summary>
public enum RaceEnum {
    SOMETHING
}
