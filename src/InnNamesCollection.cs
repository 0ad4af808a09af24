using System.Collections.Generic;

/// <summary>
/// Word lists from Cities/InnInfo.txt for naming a city's inn.
/// </summary>
public class InnNamesCollection
{
	public List<string> Adjectives = new List<string>();
	public List<string> Nouns = new List<string>();

	/// <summary>
	/// "The" plus a random adjective and noun, e.g. "The Rusty Anchor".
	/// </summary>
	public string GetRandomInnName()
	{
		return "The " + Adjectives[UnityEngine.Random.Range(0, Adjectives.Count)].Trim() + " " +
		       Nouns[UnityEngine.Random.Range(0, Nouns.Count)].Trim();
	}
}
