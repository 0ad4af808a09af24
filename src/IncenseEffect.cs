/*
 * Holds an incense effect's kind as both enum and string, two floats and a description.
 */
using System;
using UnityEngine;

public class IncenseEffect
{
    public IncenseEffectEnum TypeEnum;

    public string Type;

    public float Value;

    public float Value2;

    public string Description;
}
