/// <summary>
/// Declares the succession rules type, which has no values.
/// </summary>
public enum HouseSuccessionRules
{
}
