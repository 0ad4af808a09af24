/*
 * Plain data holders for turn order and combat scheduling. TurnOrderCalculationObject pairs a
 * character with a speed pool and is the base for hazard, delayed-turn, new-round and channeling
 * entries. The remaining classes describe mid-combat events, pending enemy spawns, deferred
 * actions and blockers, each identified by a generated ShortGuid where one is present.
 */
using System.Collections.Generic;
using UnityEngine;

public class MidCombatEvent
{
    public int round;
    public string eventName = "";
}
public class TurnOrderCalculationObject
{
    public BaseClass character;
    public float speedPool;
}
public class SpawnInEnemies
{
    /// <summary>
    /// A new spawn waits one round by default.
    /// </summary>
    public int RoundsUntilSpawn = 1;
    public EnemyIds id;
    public Cell CellToSpawnIn;
    public EnemyVariantType VariantType;
    public GameObject SpawnInWarningObject;
    public EventNpcData NPC;
    public string ForcedSpawnSide = "";
    public float PointWorthFinal = -1f;
    public List<CharacterTrait> ForcedTraits = new List<CharacterTrait>();
}
public class TurnOrderHazard : TurnOrderCalculationObject
{
    public HazardsType HazardType;
    public List<HazardTileBase> Tiles = new List<HazardTileBase>() ;
    public int NumTurns = -1;
}
public class TurnOrderDelayTurnCalculationObject : TurnOrderCalculationObject
{ }
#region scripted combat events
public class NewRoundTurnorderObj : TurnOrderCalculationObject
{ }
#endregion
public class ChannelingDelayObject : TurnOrderCalculationObject
{
    public int NumTurnsLeft;
    /// <summary>
    /// Starts true for each newly created object.
    /// </summary>
    public bool IsNewlyAdded = true;
}
public class CombatActionOnAnotherTurn
{
    public CallFunctionOnTurn FunctionToCall;
    public int NumTurnsToWaitToCall;
    public int CurTurn;
    public BaseClass Character;
    public BaseClass SecondaryCharacter;
    /// <summary>
    /// Each instance gets a fresh ID when constructed, so two actions with identical fields still
    /// differ.
    /// </summary>
    public ShortGuid ID = ShortGuid.NewGuid();
}
public class CodeBlocker
{
    public string reason;
    /// <summary>
    /// Assigned from a new Guid through conversion, so every blocker gets its own identifier.
    /// </summary>
    public ShortGuid guid = System.Guid.NewGuid();
    public float RemoveAutomaticallyInSeconds = -1f;
}
