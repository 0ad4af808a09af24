/*
 * Plain data holders pairing an ability the AI weighs with candidate cells, each of which can
 * point back to its ability.
 */
using System.Collections.Generic;
using UnityEngine;
using static Utility;

public class CellToConsider
{
    public Cell Cell;
    public Cell TargettedCell;
    public float Usefullness;
    public AbilityToConsider AbilityToConsider;
    public AI_LINE_OF_SIGHT LOS;
}

public class AbilityToConsider
{
    public AiCombatDesire CombatDesire;
    public BaseClass PrimaryTarget;
    /// <summary>
    /// Starts empty rather than null, so cells can be added straight after construction.
    /// </summary>
    public List<CellToConsider> Cells = new List<CellToConsider>();

}
