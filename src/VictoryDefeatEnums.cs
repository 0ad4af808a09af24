/*
 * Defines a war's result, which defaults to ACTIVE, and the kind of war.
 */
using UnityEngine;

public enum WarResult
{
    ACTIVE,
    SIDE_A_WON,
    SIDE_B_WON,
    TRUCE,
    NOBODY,
}

public enum WarType
{
    Land,
    Religious,
    Economic,
    Rebellion,
}
