/// <summary>
/// Negative traits. COUNT equals 3, the number of traits before it.
/// </summary>
public enum NegativeTrait { FEARFUL, CRYBABY, BROKEN, COUNT }
