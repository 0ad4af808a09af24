/*
 * Portal tile linked to an obstacle object. While the obstacle has health, the tile spawns a
 * Skeleton enemy on its own cell every two rounds, as long as fewer than eight enemies are
 * present. Hover and special-select events are handled only for its own cell. A current character
 * standing next to it gets a special cursor and tooltip, and selecting the cell plays an effect,
 * advances the turn and deals 1 damage to the obstacle. Handlers are subscribed in OnEnable and
 * removed in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

internal class VoidBreachTile : EffectedTile
{
    [SerializeField]
    private GameObject Obstacle;
    public GameObject EffectPrefab;

    public override void Awake()
    {
        base.Awake();
        DestroyInNumRounds = -1;
        OnEnterCell = _enterCell;
        TooltipName = "Void Breach";
        UpdateDesc(false);
    }

    private void UpdateDesc(bool adjacent)
    {
        if(!adjacent)
        {
            TooltipDesc = $"Every other round new enemies will pour through the Void Breach until it is closed.\n\n<color=red>Must be adjacent to interact with.</color>";
        }
        else
        {
            TooltipDesc = $"Every other round new enemies will pour through the Void Breach until it is closed.\n\n<color=green>Select to attempt to close portal with Breach stone.</color>";
        }

        //Update if present
        if(CellHoverToolTip != null)
        {
            CellHoverToolTip.SetText(TooltipName, TooltipDesc);
        }
    }
    public override void OnEnable()
    {
        base.OnEnable();
        EventManager.Instance.OnMouseOverCombatCell += Instance_OnMouseOverCombatCell;
        EventManager.Instance.OnMouseExitCombatCell += Instance_OnMouseExitCombatCell;
        EventManager.Instance.OnSpecialMouseSelectedCombatCell += Instance_OnSpecialMouseSelectedCombatCell;
    }

    private void Instance_OnSpecialMouseSelectedCombatCell(Cell cell)
    {
        if(cell == OurCell)
        {
            var character = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
            // Selection only counts when the acting character's cell touches the breach.
            if(character != null && character.StageObject.Cell.GetValidCellNeighbours().Contains(OurCell))
            {
                CombatEngineTIO.Instance.CellHoverLogicHandledAlready = false;
                TioInputManager.Instance.SetCursor(CursorType.HAND);
                //Play Anim for attack
                var fxObj = Instantiate(EffectPrefab, character.StageObject.GetCenterOfCharacterWorldPos(), Quaternion.identity);
                // Mirrors the effect when the character stands to the right of the breach.
                if(character.StageObject.transform.position.x > cell.transform.position.x)
                {
                    fxObj.transform.localScale = new Vector3(-1, 1, 1);
                }

                CombatEngineTIO.Instance.GoToNextTurn(1);
                Obstacle.GetComponent<CombatGridObstacle>().TakeDamage(1f, character);
            }
        }
    }

    private void Instance_OnMouseExitCombatCell(Cell cell)
    {
        if(cell == OurCell)
        {
            var character = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
            // Leaving the cell hands hover handling back to the engine.
            CombatEngineTIO.Instance.CellHoverLogicHandledAlready = false;
            if(character != null)
            {
                foreach(var c in cell.GetValidCellNeighboursWithUnits())
                {
                    if(c.Unit.CharacterClass == character)
                    {
                        TioInputManager.Instance.SetCursor(CursorType.HAND);
                        UpdateDesc(false);
                        return;
                    }
                }
            }
        }
    }

    public override void OnDisable()
    {
        EventManager.Instance.OnMouseOverCombatCell -= Instance_OnMouseOverCombatCell;
        EventManager.Instance.OnMouseExitCombatCell -= Instance_OnMouseExitCombatCell;
        EventManager.Instance.OnSpecialMouseSelectedCombatCell -= Instance_OnSpecialMouseSelectedCombatCell;
        
        // Skipped during shutdown or when the engine is already gone.
        if(!Boot.IsShuttingDown && CombatEngineTIO.Instance != null)
        {
            CombatEngineTIO.Instance.CellHoverLogicHandledAlready = false;
        }
        base.OnDisable();
    }

    private void Instance_OnMouseOverCombatCell(Cell cell)
    {
        if(cell == OurCell)
        {
            // Tells the engine that its usual hover logic is already handled for this cell.
            CombatEngineTIO.Instance.CellHoverLogicHandledAlready = true;
            var character = CombatEngineTIO.Instance.GetCurrentCharactersTurn();
            if(character != null)
            {
                foreach(var c in cell.GetValidCellNeighboursWithUnits())
                {
                    if(c.Unit.CharacterClass == character)
                    {
                        // An adjacent current character gets the breach cursor and the prompt to
                        // close the portal.
                        TioInputManager.Instance.SetCursor(CursorType.BREACH);
                        UpdateDesc(true);
                        return;
                    }
                }
            }
        }
    }

    private void _enterCell(BaseClass character)
    {
        if(!Obstacle.activeInHierarchy && character != null)
        {
            _ = character.StageObject.IsBeingDisplaced;
        }
    }

    /// <summary>
    /// Counts down once per end of round while the obstacle has health.
    /// </summary>
    private int SpawnInNumRounds = 2;
    protected override void EndOfRound()
    {
        try
        {
            if(Obstacle != null && Obstacle.GetComponent<CombatGridObstacle>().Health > 0f)
            {
                // Starting from 2, the first round leaves 1 and the second spawns. If the enemy
                // cap blocks the spawn, the counter stays at or below 0 and a spawn is tried every
                // round until one succeeds.
                if(--SpawnInNumRounds <= 0)
                {
                    if(CombatEngineTIO.Instance.GetEnemies().Count < 8)
                    {
                        //Spawn in an enemy!
                        var c = CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(EnemyIds.Skeleton, OurCell, true, new List<CharacterTrait>(), EnemyVariantType.Normal);
                        if(c != null)
                        {
                            if(c.StageObject != null)
                            {
                                c.StageObject.SetFacing(OurCell.transform.position.x < c.StageObject.Cell.transform.position.x);
                                // Reset only after an enemy with a stage object has appeared.
                                SpawnInNumRounds = 2;
                            }
                        }

                    }
                }
            }
        }
        catch(System.Exception ex)
        {
            // Errors are logged by message, so base.EndOfRound still runs.
            Debug.LogError(ex.Message);
        }
        

        base.EndOfRound();
    }
}
