/*
 * Plain data holders: a spawn set keeps separate lists of position groupings for good-guy and
 * villain units.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitTileSpawnGrouping
{
    public List<Vector3> Positions = new List<Vector3>();
}

public class UnitCollectionTileSpawnSet
{
    public List<UnitTileSpawnGrouping> GoodGuys = new List<UnitTileSpawnGrouping>();
    public List<UnitTileSpawnGrouping> Villains = new List<UnitTileSpawnGrouping>();
}
