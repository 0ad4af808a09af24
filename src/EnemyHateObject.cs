/*
 * Pairs a character with a current hate value and a separate temporary hate value.
 */
using UnityEngine;

public class EnemyHateObject
{
    public float CurrentHate;
    public float TempHate;
    public BaseClass Character;
}
