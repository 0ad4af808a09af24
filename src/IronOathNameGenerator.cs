/*
 * Lazily created singleton that serves random names from lists read from Names/names.json in the
 * data folder. The lists are deserialized on first use through the Names property, or earlier by
 * calling LoadNames, which also reloads them.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class IronOathNameGenerator
{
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

    public void LoadNames()
    {
        // Fields missing from the JSON keep their empty default lists.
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
        // An empty list yields an empty string instead of indexing out of range.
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
        // A location name is a prefix and a suffix joined with no space, each picked on its own.
        return Pick(Names.LocationPrefixes) + Pick(Names.LocationSuffixes);
    }
}
