/*
 * Runtime form of one named grouping: display name, encounter list, a cursor into it and its
 * scouting reports.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;


#region JSON CLASSES

public class CombatGroup
{
    public string name;
    public string nameDisplay;
    /// <summary>
    /// GetEncounter's position among the non-boss encounters; it is reset to 0 once it passes the
    /// end.
    /// </summary>
    public int curIndex;
    public List<CombatGroupEnemyData> encounters = new List<CombatGroupEnemyData>();
    public List<GroupingScoutingReport> scoutingReport = new List<GroupingScoutingReport>();
}
#endregion
