/*
 * Loads religions into ReligionsDictionary once DynamicDataManager exists, then marks the
 * ReligionLoaded segment that world setup waits on; GetRandomReligion picks from whatever loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class ReligionDataManager : MonoBehaviour
{
	private static ReligionDataManager _instance;

	public static ReligionDataManager Instance
	{
		get => _instance == null ? _instance = FindObjectOfType(typeof(ReligionDataManager)) as ReligionDataManager : _instance;
	}

	public Dictionary<string, ReligionData> ReligionsDictionary = new Dictionary<string, ReligionData>();

	public void Awake()
	{
		StartCoroutine(LoadReligions());
	}

	private IEnumerator LoadReligions()
	{
		while (DynamicDataManager.Instance == null)
			yield return null;

		ReligionsDictionary = new Dictionary<string, ReligionData>();
		// Each chunk is parsed on its own: one that fails is logged and skipped, and a repeated Id
		// overwrites the earlier entry.
		foreach (var chunk in DynamicDataManager.GetDataFromFiles(GlobalPrefabs.Instance.DATA_FOLDER + "WorldSim/religions.json"))
		{
			try
			{
				var datum = JsonConvert.DeserializeObject<ReligionData>(chunk);
				if (datum != null)
					ReligionsDictionary[datum.Id] = datum;
			}
			catch (Exception)
			{
				Debug.LogError("Couldn't parse the religions.json file");
			}
		}

		// Reported even if nothing parsed, so the setup waiting on this segment is not held up.
		DynamicDataManager.Instance.LoadingSegmentComplete(DynamicDataIsLoadedEnum.ReligionLoaded);
	}

	public ReligionData GetRandomReligion()
	{
		var all = ReligionsDictionary.Values.ToList();
		return all[UnityEngine.Random.Range(0, all.Count)];
	}
}
