/*
 * Kingdom data holding its capital, counties and neighbors; Liege goes from capital to ruler to
 * faction and gives null when any link is missing.
 */
using System.Collections.Generic;

public class Kingdom
{
	public string IdName = "";
	public string Name = "";
	public CityDetails Capital;
	public bool IsVisible = true;
	public bool BordersOpen = true;
	public List<Kingdom> Neighbors = new List<Kingdom>();
	public List<CityDetails> counties = new List<CityDetails>();

	public SimRulingHouse Liege => Capital != null && Capital.Ruler != null && Capital.Ruler.Faction != null ? Capital.Ruler.Faction.Liege : null;
}
