/// <summary>
/// Holds one RealmSimVariablesData, created with its defaults, under Data.
/// </summary>
public class RealmSimVariables
{
	public RealmSimVariablesData Data = new RealmSimVariablesData();
}
