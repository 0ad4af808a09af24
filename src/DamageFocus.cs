/*
 * Holds a focus character with round counters (TotalRounds defaults to 1), an override flag and a
 * damage-source filter that defaults to BOTH.
 */
using UnityEngine;

public class DamageFocus 
{
    public BaseClass Character;
    public int CurrentRounds;
    public int TotalRounds = 1;
    public bool CanOverrideFocusCharacter = true;
    public SourceOfDamage Type = SourceOfDamage.BOTH;
}
