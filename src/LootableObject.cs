/*
 * Holds a lootable object's name, required key index (-1 by default) and loot list, beside an
 * empty MonoBehaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LootableObjectData
{
    public string ObjectName = "";
    public int KeyIndexRequired = -1;
    public List<LootDetails> Contents = new List<LootDetails>();
}

internal class LootableObject: MonoBehaviour { }
