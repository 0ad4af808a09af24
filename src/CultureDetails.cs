/// <summary>
/// A culture a city's people belong to, keyed by name in DynamicDataManager.Cultures.
/// </summary>
public class CultureDetails
{
}
