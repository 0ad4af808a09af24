/// <summary>
/// Positive traits. COUNT equals 3, the number of traits before it.
/// </summary>
public enum PositiveTrait { COURAGEOUS, FEARLESS, LEADERSHIP, COUNT }
