/*
 * Pairs a trap type with the name of its scripted event node.
 */
using UnityEngine;

public class TrapObject
{
    public TrapType Type;
    public string TrapNodeName;

    public TrapObject(TrapType t, string node)
    {
        Type = t;
        TrapNodeName = node;
    }
}
