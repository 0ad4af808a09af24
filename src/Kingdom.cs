using System.Collections.Generic;

/// <summary>
/// A kingdom of the realm: its counties (cities), capital and bordering kingdoms. Hidden kingdoms
/// are not shown or reachable on the world map.
/// </summary>
public class Kingdom
{
	public string IdName = "";
	public string Name = "";
	public CityDetails Capital;
	public bool IsVisible = true;
	public bool BordersOpen = true;
	public List<Kingdom> Neighbors = new List<Kingdom>();
	public List<CityDetails> counties = new List<CityDetails>();

	/// <summary>
	/// The liege of the faction that holds the kingdom's capital.
	/// </summary>
	public SimRulingHouse Liege => Capital != null && Capital.Ruler != null && Capital.Ruler.Faction != null ? Capital.Ruler.Faction.Liege : null;
}
