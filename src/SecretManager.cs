/*
 * Stores secret events in one list per secret category and returns a random event from a category
 * that is allowed on a given tileset. The constructor gives each listed category an empty list, so
 * events have to be added to those lists before any lookup can find one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SecretManager
{
	public Dictionary<SecretTypeEnum, List<SecretEvent>> Secrets = new Dictionary<SecretTypeEnum, List<SecretEvent>>();

	public SecretManager()
	{
		Secrets[SecretTypeEnum.consumables] = new List<SecretEvent>();
		Secrets[SecretTypeEnum.enemyEncounter] = new List<SecretEvent>();
		Secrets[SecretTypeEnum.equipment] = new List<SecretEvent>();
		Secrets[SecretTypeEnum.miscItems] = new List<SecretEvent>();
		Secrets[SecretTypeEnum.newPath] = new List<SecretEvent>();
		Secrets[SecretTypeEnum.uniqueEvent] = new List<SecretEvent>();
	}

	public SecretEvent GetSecretEvent(SecretTypeEnum type, TileSetType tileset)
	{
		// The constructor creates no list for random, so this check returns before the dictionary
		// indexer would throw for that key.
		if (type == SecretTypeEnum.random)
		{
			Debug.LogError((object)"tried to get an event of type random but it should never be looking up the event by type random");
			return null;
		}
		// Only events whose TilesetsAllowed contains the requested tileset are kept.
		List<SecretEvent> list = Secrets[type].Where((SecretEvent s) => s.TilesetsAllowed.Contains(tileset)).ToList();
		if (list.Count == 0)
		{
			Debug.LogError((object)"tried looking for a secret but didnt find any of that type on this tileset");
			return null;
		}
		// The integer Range excludes its upper bound, so with 3 matches the index is 0, 1 or 2,
		// each with equal chance.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}
