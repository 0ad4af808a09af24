/*
 * Singleton registry that gathers combat groupings from JSON records, keyed by group name, and
 * hands out encounters for battles. AddEncounterGroup creates a group the first time a name
 * appears and adds one encounter per call. FinalizeGroupings then shuffles each group's encounters
 * once loading is done. GetEncounter maps "local" to the current kingdom's group and falls back to
 * Bandits for unknown names. It steps through the matching non-boss encounters by a cursor kept on
 * the group, while boss encounters are drawn at random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CombatEncounterManager
{
    Dictionary<string, CombatGroup> CombatGroups = new Dictionary<string, CombatGroup>();
    private static CombatEncounterManager _instance;
    public static CombatEncounterManager Instance{
        get{
            if (_instance == null)
            {
                _instance = new CombatEncounterManager();
            }
            return _instance;
        }
    }
    public void AddEncounterGroup(CombatGroupingJson group)
    {
        CombatGroup combatGroup;
        // Only the first record for a name sets its display name and scouting report; later
        // records with the same name only add encounters.
        if(CombatGroups.TryGetValue(group.Name, out combatGroup) == false)
        {
            combatGroup = new CombatGroup();
            combatGroup.name = group.Name;
            combatGroup.nameDisplay = group.NameDisplay;
            combatGroup.scoutingReport = new List<GroupingScoutingReport>();

            if(group.ScoutingReport != null)
            {
                for (int i = 0; i < group.ScoutingReport.Length; i++)
                {
                    var report = new GroupingScoutingReport();
                    // Each entry is read as "name:portrait", so it needs at least one colon for
                    // info[1] to exist.
                    var info = group.ScoutingReport[i].Split(':');
                    report.Name = info[0];
                    report.Portrait = info[1];
                    combatGroup.scoutingReport.Add(report);
                }
            }
            CombatGroups[group.Name] = combatGroup;
        }

        var data = new CombatGroupEnemyData();
        foreach(var c in group.Group)
        {
            data.enemies.Add(Utility.GetEnumFromString<EnemyIds>(c));
        }
        data.loot = new List<string>(group.Loot);
        data.weight = group.Weight;
        data.isBossEncounter = group.IsBossEncounter;
        combatGroup.encounters.Add(data);
    }
    public void FinalizeGroupings()
    {
        foreach(var cg in CombatGroups.Values)
        {
            cg.encounters.Shuffle();
        }
    }
    public string GetCombatGroupnameDescriptor(string group)
    {
        if (CombatGroups.TryGetValue(group, out var cg))
        {
            return cg.nameDisplay;
        }
        // An unknown name gets the display name of whichever group the dictionary enumerates
        // first; "House" is returned only when no groups are loaded.
        foreach (var c in CombatGroups.Values)
        {
            return c.nameDisplay;
        }
        return "House";
    }
    public List<EnemyIds> GetEnemyIdsFromDataForBattle(CombatGroupEnemyData data)
    {
        // Shuffles a copy, so the stored encounter's enemy order stays as loaded.
        var retVal = new List<EnemyIds>(data.enemies);
        retVal.Shuffle();
        return retVal;
    }
    public List<GroupingScoutingReport> GetScoutingReport(string groupName)
    {
        if (CombatGroups.TryGetValue(groupName, out var group))
            return group.scoutingReport;

        return new List<GroupingScoutingReport>();
    }
    public CombatGroupEnemyData GetEncounter(string groupName, bool isBossEncounter = false)
    {
        // Quotes are stripped so that a quoted name such as "\"Bandits\"" still matches its key.
        groupName = groupName.Replace("\"", "");
        if(groupName == "local" || groupName == "Local")
        {
            // For example, a kingdom whose IdName is "Forest" resolves to the group "ForestMobs".
            groupName = GuildManager.Instance.GetCurrentKingdom().IdName + "Mobs";
        }

        if(CombatGroups.ContainsKey(groupName) == false)
        {
            Debug.LogError(groupName + " not found in the grouping files! Substituting in Bandits just so we dont crash");
            groupName = "Bandits";
        }
        var group = CombatGroups[groupName];
        var encountersToChooseFrom = group.encounters.Where(d => d.isBossEncounter == isBossEncounter).ToList();
        if (isBossEncounter)
        {
            // Random.Range with ints excludes the maximum, so this picks an index from 0 to
            // Count-1 and needs at least one boss encounter.
            return encountersToChooseFrom[UnityEngine.Random.Range(0, encountersToChooseFrom.Count)];
        }

        // With three non-boss encounters, calls return indices 0, 1 and 2; the fourth call resets
        // to 0 and reshuffles, which changes the order on later calls.
        if (group.curIndex >= encountersToChooseFrom.Count)
        {
            group.curIndex = 0;
            group.encounters.Shuffle();
        }
        return encountersToChooseFrom[group.curIndex++];
    }
    /// <summary>
    /// Unlisted names give an empty list.
    /// </summary>
    public static List<EnemyGroupClassification> GetEnemiesFromGroupName(string name)
    {
        var retVal = new List<EnemyGroupClassification>();
        switch (name)
        {
            case "Brightmanes":
                retVal.Add(EnemyGroupClassification.ANIMAL);
                break;
            case "UndeadMix":
            case "Undead0":
                retVal.Add(EnemyGroupClassification.HUMAN);
                retVal.Add(EnemyGroupClassification.SKELETON);
                break;
        }
        return retVal;
    }
}
