/// <summary>
/// Pairs a requirement type with its string data, empty by default.
/// </summary>
public class ScriptedEventRequirement
{
	public ScriptedEventRequirementType Type;

	public string Data = "";
}
