/// <summary>
/// One religion as parsed from the religions JSON, stored by Id.
/// </summary>
public class ReligionData
{
	public string Id = "";
	public string Name = "";
	public string DietyName = "";
}
