/// <summary>
/// A change to one ruler attribute and the opinion modifier it came from, read from
/// "Attribute:Value".
/// </summary>
public class AttributeMod
{
	public RulerAttribute Type;
	public int Value;
	public OpinionModifier From;
}
