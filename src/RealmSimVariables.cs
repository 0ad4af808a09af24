/// <summary>
/// The realm simulation's tuning values, reached as RealmSimManager.Variables.Data.
/// </summary>
public class RealmSimVariables
{
	public RealmSimVariablesData Data = new RealmSimVariablesData();
}
