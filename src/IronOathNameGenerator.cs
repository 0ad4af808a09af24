using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Makes up names of people and places from the name lists in Names/names.json of the data folder
/// (read by LoadNames, which DynamicDataManager calls when it wakes). A place name is a prefix
/// joined to a suffix ("Raven" + "hollow").
/// </summary>
public class IronOathNameGenerator
{
    /// <summary>
    /// The lists as names.json writes them.
    /// </summary>
    public class NameLists
    {
        public List<string> HumanMaleFirstNames = new List<string>();
        public List<string> HumanFemaleFirstNames = new List<string>();
        public List<string> HumanLastNames = new List<string>();
        public List<string> LocationPrefixes = new List<string>();
        public List<string> LocationSuffixes = new List<string>();
    }

    private static IronOathNameGenerator _instance;
    public static IronOathNameGenerator Instance => _instance ?? (_instance = new IronOathNameGenerator());

    private NameLists mNames;

    /// <summary>
    /// Reads the name lists; a second call reads them again.
    /// </summary>
    public void LoadNames()
    {
        mNames = JsonConvert.DeserializeObject<NameLists>(File.ReadAllText(GlobalPrefabs.Instance.DATA_FOLDER + "Names/names.json"));
    }

    private NameLists Names
    {
        get
        {
            if (mNames == null)
            {
                LoadNames();
            }
            return mNames;
        }
    }

    private static string Pick(List<string> list)
    {
        return list.Count == 0 ? "" : list[Random.Range(0, list.Count)];
    }

    public string GetHumanMaleFirstName()
    {
        return Pick(Names.HumanMaleFirstNames);
    }

    public string GetHumanFemaleFirstName()
    {
        return Pick(Names.HumanFemaleFirstNames);
    }

    public string GetHumanLastName()
    {
        return Pick(Names.HumanLastNames);
    }

    public string GetLocationName()
    {
        return Pick(Names.LocationPrefixes) + Pick(Names.LocationSuffixes);
    }
}
