/// <summary>
/// How a ruling house picks its next ruler.
/// </summary>
public enum HouseSuccessionRules
{
}
