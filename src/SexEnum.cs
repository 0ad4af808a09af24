/// <summary>
/// Sexes. NUM equals 2, the number of sexes before it.
/// </summary>
public enum SexEnum { MALE, FEMALE, NUM }
