using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class SeaTravelDataManager : MonoBehaviour
{
	private static SeaTravelDataManager _instance;

	public static SeaTravelDataManager Instance
	{
		get => _instance == null ? _instance = FindObjectOfType(typeof(SeaTravelDataManager)) as SeaTravelDataManager : _instance;
	}

	private List<ShipsToHire> Ships = new List<ShipsToHire>();

	public void Awake()
	{
		Ships = new List<ShipsToHire>();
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
