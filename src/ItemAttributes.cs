/*
 * Holds item attributes as name/value pairs, with the attribute-name constants and a
 * ScriptableObject asset that lists them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AttributeName
{
    /// <summary>
    /// Lookup key that ItemOnObject uses to find a store item's cost attribute.
    /// </summary>
    public static string COST = "Cost";
}
[System.Serializable]
public class ItemAttribute
{
    public string attributeName = "";
    public int attributeValue = 1;

    public ItemAttribute(string attributeName, int attributeValue)
    {
        this.attributeName = attributeName;
        this.attributeValue = attributeValue;
    }

    public ItemAttribute()
    {
    }
}
public class ItemAttributeList : ScriptableObject
{
    [SerializeField]
    public List<ItemAttribute> itemAttributeList = new List<ItemAttribute>();
}
