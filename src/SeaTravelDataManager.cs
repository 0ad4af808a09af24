using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Holds the ships ports can offer, read from WorldSim/seaTravel.json on first use.
/// </summary>
public class SeaTravelDataManager
{
	private static SeaTravelDataManager _instance;

	public static SeaTravelDataManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SeaTravelDataManager();
				_instance.Load();
			}
			return _instance;
		}
	}

	private List<ShipsToHire> Ships = new List<ShipsToHire>();

	private void Load()
	{
		foreach (var chunk in DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/seaTravel.json"))
		{
			try
			{
				var ship = JsonConvert.DeserializeObject<ShipsToHire>(chunk);
				if (ship != null)
					Ships.Add(ship);
			}
			catch (Exception)
			{
				Debug.LogError("Couldn't parse the seaTravel.json file");
			}
		}
	}

	/// <summary>
	/// One of the listed ships at random; the same object each time it is drawn, so a port can
	/// spot duplicates.
	/// </summary>
	public ShipsToHire GetRandomBoat()
	{
		return Ships[UnityEngine.Random.Range(0, Ships.Count)];
	}
}
