/// <summary>
/// A contested source of a resource near a city.
/// </summary>
public class ResourceNodeBase
{
}
