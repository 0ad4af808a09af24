/*
 * Builds inn names from "The", one random trimmed adjective and one random trimmed noun, so "Red "
 * and "Boar" give "The Red Boar".
 */
using System.Collections.Generic;

public class InnNamesCollection
{
	public List<string> Adjectives = new List<string>();
	public List<string> Nouns = new List<string>();

	public string GetRandomInnName()
	{
		return "The " + Adjectives[UnityEngine.Random.Range(0, Adjectives.Count)].Trim() + " " +
		       Nouns[UnityEngine.Random.Range(0, Nouns.Count)].Trim();
	}
}
