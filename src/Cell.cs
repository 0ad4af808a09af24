/*
 * Serves as the abstract grid cell used both as a pathfinding node and as the pointer target in
 * combat. It tracks what occupies it and derives IsTaken, CanWeStandHere and line-of-sight
 * blocking from that, while subclasses supply geometry, neighbours and marking. Pointer handlers
 * set or clear the grid's highlighted cell, show stats or targeting UI for the unit here, and
 * raise the cell events. Effect helpers spawn puddle, fire or death props here and raise a
 * cast-element event one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;
using Random = System.Random;
using UnityEngine.InputSystem;

public abstract class Cell : MonoBehaviour, IGraphNode, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
    [HideInInspector, SerializeField]
    private Vector2 _offsetCoord;
    /// <summary>
    /// Wraps a serialized field hidden from the Inspector, so the coordinate persists with the
    /// object without being shown for editing.
    /// </summary>
    public Vector2 OffsetCoord { get { return _offsetCoord; } set { _offsetCoord = value; } }
    public float Usefullness = 0;
    public bool ValidHexInCombat;
    public bool ForceUntargettable;
    public UnityEngine.Object OccupyingObject;
    public int MovementCost;
    public bool ContainsTurnEndingTrap;
    public bool DidTurnEndingTrapTrigger;
    public bool CancelMovement = false;

    public abstract int GetDistance(Cell other);

    public abstract List<Cell> GetNeighbours();

    public abstract List<Cell> GetNeighbours(List<Cell> cells);

    public abstract List<Cell> GetNeighbours(bool randomizeOrder);

    public abstract List<Cell> GetValidCellNeighbours();

    public abstract List<Cell> GetValidCellNeighboursWithUnits();

    public abstract List<Cell> GetValidCellNeighboursNotOccupied();

    public abstract List<Cell> GetValidCellNeighboursInArc(HexDirection dir);

    public abstract List<Unit> GetNeighbourOpponents(bool onlyIncludePlayers = false, Cell ignoreCell = null, bool includeFriendlies = false);

    public abstract UnityEngine.Vector3 GetCellDimensions();

    public abstract void MarkAsWithinMovementRange(bool visible);
    public abstract void MarkAsWithinAttackRange(bool visible);
    public abstract void MarkAsDeployment(bool visible);
    public abstract void MarkAsDeploymentHighlight(bool visible);


    // Some marker functions
    public abstract void MarkAsReachable(bool fadeIn = false);
    public abstract void MarkAsReachableWithSprint(bool fadeIn = false);
    public abstract void MarkAsSprintPath();
    public abstract void MarkAsSprintTarget();
    public abstract void MarkAsObstructed();
    public abstract void MarkAsPath();
    public abstract void MarkAsAttackable();
    public abstract void MarkAsAttackableTarget();
    public abstract void MarkAsAttackableTargetExtra(bool showFullCellLit);
    public abstract void MarkAsCurrentTurn();
    public abstract void MarkAsCurrentTurn(bool isGoodGuy, bool hideAll = false);
    public abstract void MarkAsTurnover();
    public abstract void MarkAsHighlighted();
    public abstract void UnMark();
    public abstract void MarkMoveTarget();
    public abstract void MarkAsOutOfRange();
    public abstract void OnClick();

    public abstract void MarkAsAllyTargettable();
    public abstract void MarkAsAllyTargetAffected(bool showFullCellLit);
    public abstract void MarkAsAllyTarget();
    public abstract void HideAll();

    /// <summary>
    /// True only when the cell is valid in combat, is not forced untargettable and has no occupying
    /// object.
    /// </summary>
    public bool CanWeStandHere
    {
        get
        {
            return ValidHexInCombat && !ForceUntargettable && !IsTaken;
        }
    }

    /// <summary>
    /// Uses Unity's overloaded null check, so a destroyed occupying object also counts as free.
    /// </summary>
    public bool IsTaken { get { return OccupyingObject != null; } }

    /// <summary>
    /// Always replaces OccupyingObject. Unit is set only for a BaseUnitStageObject and cleared when
    /// null is passed, so any other object leaves the previous Unit in place.
    /// </summary>
    public void SetOccupiedObject(UnityEngine.Object go)
    {
        OccupyingObject = go;
        if (go != null && go is BaseUnitStageObject)
        {
            Unit = go as BaseUnitStageObject;
        }

        if (Unit != null && go == null)
        {
            Unit = null;
        }
    }

    public event EventHandler CellClicked;
    public event EventHandler CellClickedReleased;
    public event EventHandler CellHighlighted;
    public event EventHandler CellDehighlighted;
    public event EventHandler CellMouseOver;

    private BaseUnitStageObject mUnit;
    public BaseUnitStageObject Unit
    {
        get { return mUnit; }
        // While Unit is still null, the OnPointerExit call skips its UI branch. It only clears the
        // grid's highlighted cell and isMouseOver, then raises the mouse-exit event and
        // CellDehighlighted.
        set
        {
            // Failsafe if we target a character before our cell is highlighted/engaged with.
            if(mUnit == null) OnPointerExit(null);

            mUnit = value;
        }
    }

    /// <summary>
    /// Only world x positions are compared. A destination further right gives RIGHT; any other
    /// case, including equal x, gives LEFT.
    /// </summary>
    public static HexDirection GetHexDirectionSideOfCell(Cell destination, Cell origin)
    {
        if (destination.transform.position.x > origin.transform.position.x)
            return HexDirection.RIGHT;

        return HexDirection.LEFT;
    }

    /// <summary>
    /// A standing unit takes precedence over the occupying object. In either case only FULL
    /// obstruction blocks, and an object that is not a CombatGridObstacle never blocks.
    /// </summary>
    public bool CheckIfBlocksLineOfSight()
    {
        if (Unit != null)
        {
            return Unit.ObstructionType == ObstructionTypeEnum.FULL;
        }
        else
        {
            return OccupyingObject != null
                   && OccupyingObject is CombatGridObstacle
                   && ((OccupyingObject as CombatGridObstacle).ObstructionType == ObstructionTypeEnum.FULL);
        }
    }

    public bool AllowsAoO = true;
    public bool Selectable = true;

    public Cell GetCellBehind(Cell attacker)
    {
        return GetCellBehind(attacker, false);
    }
    /// <summary>
    /// Looks up the neighbour in the direction Hexagon.GetHexDirection gives for attacker and this
    /// cell. Returns null when no cell lies there or, with onlyIfAvailable, when that cell fails
    /// CanWeStandHere.
    /// </summary>
    public Cell GetCellBehind(Cell attacker, bool onlyIfAvailable)
    {
        Cell cell = GetCelInDirection(Hexagon.GetHexDirection(attacker, this));
        if (cell != null)
        {
            if (onlyIfAvailable)
            {
                if (cell.CanWeStandHere) return cell;
            }
            else return cell;
        }
        return null;
    }


    /// <summary>
    /// Acts only during active combat with the skill bar active. It is skipped if any effect on
    /// this cell is a puddle, snow pit or crypt plank trap, or cannot be overwritten.
    /// </summary>
    public void ApplyPuddleToCell()
    {
        if (CombatEngineTIO.Instance.IsCombatActive && CombatEngineTIO.Instance.SkillBarUiObject.IsActive)
        {
            bool dontApply = false;
            foreach (EffectedTile effectedTile in CombatEngineTIO.Instance.EffectedTiles)
            {
                if (effectedTile != null && effectedTile.OurCell == this)
                {
                    if (effectedTile is PuddleTile || effectedTile is SnowPitTile
                                                   || effectedTile is CryptPlankTrapTile
                                                   || !effectedTile.CanBeOverwritten
                    )
                        dontApply = true;
                }
            }

            if (!dontApply)
            {
                // The puddle is not parented to the cell, only placed at its position.
                var puddle = Instantiate(Loader.Instance.LoadAsset("Prefabs/Dungeons/CommonProps/Puddle/Puddle.prefab"));
                puddle.transform.position = transform.position;
            }
        }
    }
    public void ApplyIceToCell()
    {
        DireHoarwulf.AddSlowEffectToCell(this);
    }
    /// <summary>
    /// Spawns the fire prop as a child of this cell and links it back through OurCell, with a
    /// lifetime of roundsToLast.
    /// </summary>
    public FireOnTile ApplyFireToCell(HexDirection directionToSpread, int roundsToLast)
    {
        FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerWildfireSpread);
        var fire = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/GeneralEffects/FireOnTile/FireOnTile.prefab"), transform);
        fire.transform.position = transform.position;
        switch (directionToSpread)
        {
            case HexDirection.LEFT:
            case HexDirection.DOWN_LEFT:
            case HexDirection.UP_LEFT:
                fire.transform.localScale = new Vector3(-1f, 1f, 1f);
                break;
        }

        var script = fire.GetComponent<FireOnTile>();
        script.DestroyInNumRounds = roundsToLast;
        script.OurCell = this;

        SystemsManager.Instance.StartChildCoroutine(_castElement());

        return script;
    }
    public DeathOnTile ApplyDeathToCell(int roundsToLast, BaseClass bc)
    {
        // Only the first ice effect found on this cell is told not to turn into a puddle; the loop
        // stops there.
        foreach (EffectedTile effectedTile in CombatEngineTIO.Instance.EffectedTiles)
        {
            if (effectedTile.OurCell == this && effectedTile is IceTerrainCellEffect)
            {
                (effectedTile as IceTerrainCellEffect).TurnIntoPuddle = false;
                break;
            }
        }
        FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerWildfireSpread);

        // The prop is parented to the cell and records roundsToLast as its turn count and bc as
        // its creator.
        var deathProp = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/GeneralEffects/DeathOnTile/DeathOnTile.prefab"), transform);
        deathProp.transform.position = transform.position;
        DeathOnTile deathOnTile = deathProp.GetComponent<DeathOnTile>();
        deathOnTile.DestroyInNumTurns = roundsToLast;
        deathOnTile.Creator = bc;
        deathOnTile.OurCell = this;

        SystemsManager.Instance.StartChildCoroutine(_castElement());

        return deathOnTile;
    }
    /// <summary>
    /// Yields one frame, then raises the FIRE cast event for this cell. Both fire and death
    /// placement start it through SystemsManager.
    /// </summary>
    IEnumerator _castElement()
    {
        yield return null;
        EventManager.Instance.TriggerCastElementTypeOnCell(this, ElementType.FIRE);
    }




    /// <summary>
    /// Records this cell as the grid's highlighted cell before running the shared logic; calling
    /// OnPointerEnterLogic alone leaves that record untouched.
    /// </summary>
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        CombatEngineTIO.Instance.CellGrid.CurrentCellHighlighted = this;

        OnPointerEnterLogic();
    }

    public void OnPointerEnterLogic()
    {
        isMouseOver = true;
        EventManager.Instance.TriggerMouseOverCombatCell(this);
        if (Unit != null && Unit.CharacterClass != null)
        {
            // Enemies and members of the current alive party get the compact stats hover, with
            // HoverStatsUi hidden and a delayed full display. Any other friendly unit shows the
            // targeting UI instead.
            if (!Unit.CharacterClass.IsGoodGuy || PartyManager.Instance.GetCurrentAliveParty(false, false).Contains(Unit.CharacterClass))
            {
                var ui = CombatEngineTIO.Instance.GetPlayerStatsUI(Unit.CharacterClass);
                if (ui != null)
                {
                    ui.OnOver(false, true);
                    ui.HoverStatsUi.gameObject.SetActive(false);

                    StartCoroutine(_startTimerForFullStatsDisplay());
                }
            }
            else
            {
                CombatEngineTIO.Instance.ShowTargettingUi(Unit.CharacterClass);
            }
        }

        if (CellHighlighted != null)
        {
            CellHighlighted(this, new EventArgs());
        }
    }

    /// <summary>
    /// After 0.7 seconds, shows full stats only if a unit still stands here and the pointer has not
    /// left, since OnPointerExit clears isMouseOver.
    /// </summary>
    System.Collections.IEnumerator _startTimerForFullStatsDisplay()
    {
        yield return new WaitForSeconds(0.7f);

        if (Unit != null && isMouseOver)
        {
            var ui = CombatEngineTIO.Instance.GetPlayerStatsUI(Unit.CharacterClass);
            if (ui != null)
            {
                ui.OnOver(true);
            }
        }
    }

    /// <summary>
    /// Unity calls this every frame while the mouse is over the collider, and isMouseOver ties it
    /// to the pointer handlers. A right click in that frame opens the codex entry for the unit's
    /// class when a stats UI exists.
    /// </summary>
    public void OnMouseOver()
    {
        if (isMouseOver)
        {
            if (CellMouseOver != null)
            {
                CellMouseOver(this, new EventArgs());
            }

            if (Unit != null)
            {
                if (Mouse.current.rightButton.wasPressedThisFrame)
                {
                    var ui = CombatEngineTIO.Instance.GetPlayerStatsUI(Unit.CharacterClass);
                    if (ui != null)
                    {
                        CodexDatabase.Instance.ShowCodex(Unit.CharacterClass.ClassName);
                    }
                }
            }
        }
    }

    public virtual void PlayClickToMove()
    {

    }

    /// <summary>
    /// Scans the alive party for the smallest GetDistance from this cell, starting from 9999. Ties
    /// keep the first found: distances 4, 2, 2 pick the second member and return 2.
    /// </summary>
    public Cell GetClosestPlayerCell(out int distance)
    {
        var currPartyDudesAlive = PartyManager.Instance.GetCurrentAliveParty(false, true);
        var closestDistance = 9999;
        BaseClass closestChar = null;
        foreach (var c in currPartyDudesAlive)
        {
            var distTemp = GetDistance(c.StageObject.Cell);
            if (distTemp < closestDistance)
            {
                closestDistance = distTemp;
                closestChar = c;
            }
        }
        distance = closestDistance;
        return closestChar.StageObject.Cell;
    }

    public virtual void OnPointerExit(PointerEventData data)
    {
        CombatEngineTIO.Instance.CellGrid.CurrentCellHighlighted = null;

        isMouseOver = false;
        // Mirrors OnPointerEnterLogic: the same unit test decides whether the stats UI is switched
        // off or the targeting UI is cleared with null.
        if (Unit != null && Unit.CharacterClass != null)
        {
            if (!Unit.CharacterClass.IsGoodGuy || PartyManager.Instance.GetCurrentAliveParty(false, false).Contains(Unit.CharacterClass))
            {
                var ui = CombatEngineTIO.Instance.GetPlayerStatsUI(Unit.CharacterClass);
                if (ui != null) ui.OnOff();
            }
            else
            {
                CombatEngineTIO.Instance.ShowTargettingUi(null);
            }
        }

        EventManager.Instance.TriggerMouseExitCombatCell(this);

        if (CellDehighlighted != null)
        {
            CellDehighlighted(this, new EventArgs());
        }
    }


    public virtual void OnPointerUp(PointerEventData eventData)
    {
        // Fires only for the left button and only while the pointer is still over this cell, so a
        // release elsewhere raises nothing.
        if (CellClickedReleased != null && eventData.button == PointerEventData.InputButton.Left && isMouseOver)
        {
            CellClickedReleased(this, new EventArgs());
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A left press raises CellClicked. A right press on a unit that is not a good guy opens
        // its codex entry when a stats UI exists for it.
        if (CellClicked != null && eventData.button == PointerEventData.InputButton.Left)
        {
            CellClicked(this, new EventArgs());
        }

        if (Unit != null)
        {
            if (eventData.button == PointerEventData.InputButton.Right && Unit.CharacterClass.IsGoodGuy == false)
            {
                var ui = CombatEngineTIO.Instance.GetPlayerStatsUI(Unit.CharacterClass);
                if (ui != null)
                {
                    CodexDatabase.Instance.ShowCodex(Unit.CharacterClass.ClassName);
                }
            }
        }
    }

    /// <summary>
    /// Set on pointer enter and cleared on pointer exit; read by OnMouseOver, OnPointerUp and the
    /// full-stats timer.
    /// </summary>
    private bool isMouseOver = false;

    /// <summary>
    /// The base direction lookups return null, so GetCellBehind finds nothing unless a subclass
    /// overrides them.
    /// </summary>
    public virtual Cell GetCelInDirection(int direction)
    {
        return null;
    }

    public virtual Cell GetCelInDirection(HexDirection direction)
    {
        return null;
    }

    public virtual Cell GetNeighbourFarthestFromEnemy(bool isGoodGuy)
    {
        return null;
    }

    #region InterfaceIGraphNode
    /// <summary>
    /// Satisfies IGraphNode by casting with as, so a node that is not a Cell reaches the abstract
    /// GetDistance as null.
    /// </summary>
    public int GetDistance(IGraphNode other)
    {
        return GetDistance(other as Cell);
    }
    #endregion InterfaceIGraphNode
}
