using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// class of a state when the player selects something
/// </summary>
class CellGridStateAbilitySelected : CellGridState
{
    /// <summary>
    /// ability for which the state is initialized
    /// </summary>
    private BaseSkill _skill;

    /// <summary>
    /// character that uses the ability
    /// </summary>
    private Unit _unit;

    /// <summary>
    /// all cells that're options for skill target
    /// </summary>
    private List<Cell> _pathsInRange;

    /// <summary>
    /// enemies targettable with the skill
    /// </summary>
    private List<Unit> _unitsInRange;

    /// <summary>
    /// current cell of the character
    /// </summary>
    private Cell _unitCell;

    /// <summary>
    /// ghost of the caster of the skill in hight
    /// </summary>
    private BaseUnitStageObject MovementPreviewGhost;
    
    private MyHexagon CurHoverCell;
    /// <summary>
    /// TOTAL_DIRECTIONS means that no push direction has been chosen yet.
    /// </summary>
    private HexDirection PushToDirection = HexDirection.TOTAL_DIRECTIONS;

    #region Constructors
    
    /// <summary>
    /// Clears FirstCell on every PlayerSkill of the unit, so a two-cell skill always starts from
    /// its first pick. A null unit skips this reset.
    /// </summary>
    public CellGridStateAbilitySelected(CellGrid cellGrid, Unit unit, BaseSkill skill) : base(cellGrid)
    {
        // reset the first cell if we have a player skill with the reqire 2 cells
        if (unit != null)
        {
            foreach (BaseSkill skl in unit.CharacterClass.GetSkills())
            {
                if (skl is PlayerSkill)
                {
                    (skl as PlayerSkill).FirstCell = null;
                }
            }
        }

        _skill = skill;
        _unit = unit;
        _pathsInRange = new List<Cell>();
        _unitsInRange = new List<Unit>();
    }
    
    #endregion

    #region Selecting this skill - Preview Channel Time
    /// <summary>
    /// Shows the turn-order preview only for player skills whose channel length is above zero.
    /// </summary>
    public void CheckForChannelPreview()
    {
        if (_skill.IsPlayerSkill)
        {
            var playerSkill = _skill as PlayerSkill;
            if (playerSkill.LengthOfChannel > 0)
            {
                CombatEngineTIO.Instance.TurnOrderUI.SetChannelPreview(playerSkill.LengthOfChannel);
            }
        }
    }
    #endregion
    
    /// <summary>
    /// &amp;&amp; binds tighter than ||. A click is dropped when the cell is taken and the skill
    /// needs an empty cell, or when the cell is empty and the skill cannot target empty cells.
    /// </summary>
    public override void OnCellClicked(Cell cell)
    {
        // if skill can only target an empty cell - avoid letting the skill goes off
        if (_skill.CanOnlyTargetEmptyCell && cell.IsTaken
            || !cell.IsTaken && !_skill.CanTargetEmptyCell)
        {
            return;
        }
        
        // we are waiting on other combat engine logic to complete, then proceed 
        if (CombatEngineTIO.Instance.CellHoverLogicHandledAlready)
        {
            // While other engine logic owns the hover, the click is passed on as an event and
            // nothing else runs here.
            EventManager.Instance.TriggerSpecialMouseSelectedCombatCell(cell);
            return;
        }
        
        List<BaseClass> allMemebers = new List<BaseClass>();
        var units = PartyManager.Instance.GetCurrentParty();
        var enemies = CombatEngineTIO.Instance.GetEnemies();
        
        allMemebers.AddRange(units);
        for (int i = 0; i < enemies.Count; i++)
        {
            allMemebers.Add(enemies[i]);
        }
        
        if (_skill.CanHighlightCells && _pathsInRange.Contains(cell))
        {
            PlayerSkill qSkill = CombatEngineTIO.Instance.QueuedAbility as PlayerSkill;

            // For two-cell skills the first valid click only stores the cell and refreshes the
            // ranges. With just one cell in range, the cell is only stored if the same cell may be
            // picked twice. Otherwise the click falls through and commits at once.
            if (qSkill != null && qSkill.Requires2Cells)
            {
                if (qSkill.FirstCell == null)
                {
                    if (_pathsInRange.Count > 1 || qSkill.CanTargetSameCellTwice)
                    {
                        qSkill.SetFirstCellSelected(cell as MyHexagon);
                        RefreshCellStates();
                        
                        return;
                    }
                }
            }

            // Commits the target unless this is the second click of a two-cell skill on the same
            // cell as the first and repeats are not allowed. In that case the click does nothing.
            if (qSkill == null 
                || !qSkill.Requires2Cells 
                || qSkill.FirstCell == null  
                || qSkill.FirstCell != cell 
                || qSkill.CanTargetSameCellTwice)
            {
                _cellGrid.CellGridState = new CellGridStateWaitingForInput(_cellGrid, _unit);
                CombatEngineTIO.Instance.CombatTargetSelected(cell);
                FModSounds.Instance.PlayOneShot(FModEvents.MouseClick);
            }
            
        }
    }

    /// <summary>
    /// Clearing CurHoverCell also ends the CheckPushDirection loop for the cell being left.
    /// </summary>
    public override void OnCellDeselected(Cell cell)
    {
        // Resets the position if they are currently choosing a direction
        if (PushToDirection != HexDirection.TOTAL_DIRECTIONS)
        {
            CombatEngineTIO.Instance.ClearPushPullObjects();
            PushToDirection = HexDirection.TOTAL_DIRECTIONS;
        }
        CurHoverCell = null;
        
        // we are waiting on other combat engine logic to complete, then proceed 
        if (CombatEngineTIO.Instance.CellHoverLogicHandledAlready)
        {
            return;
        }

        // show default image
        base.OnCellDeselected(cell);
        
        // reset all damage preview
        foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
        {
            // Zero clears each enemy's damage preview.
            enemy.UpdateDamagePreview(0f);   
        }
        
        _skill.OnCellMouseExit(_unit, cell);

        Unit unitOnCell = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
        TioInputManager.Instance.SetCursor(CursorType.HAND);        
        if (unitOnCell != null)
        {
            unitOnCell.CharacterClass.StageObject.ShowOutline(false);
        }
        
        // if skill can only target an empty cell - avoid letting the skill goes off
        if (_skill.CanOnlyTargetEmptyCell && cell.IsTaken)
        {
            return;
        }
        
        if (_skill.CanHighlightCells)
        {
            foreach (Cell bhex in _pathsInRange)
            {
                // if skill can only target an empty cell - avoid letting the skill goes off
                if (_skill.CanOnlyTargetEmptyCell && bhex.IsTaken)
                {
                    continue;
                }
                
                // A cell gets the ally style when the skill is for allies or the cell holds a
                // good-guy unit. Every other in-range cell is marked attackable.
                if (_skill.ForUseOnAlly 
                    || (bhex.Unit != null && bhex.Unit.CharacterClass.IsGoodGuy)
                    || (_skill.CanTargetAnyone && bhex.Unit != null && bhex.Unit.CharacterClass.IsGoodGuy))
                {
                    bhex.MarkAsAllyTargettable();
                }
                else
                {
                    bhex.MarkAsAttackable();
                }
            }
        }
        
        // Cells outside the target range lose any marking left from hovering.
        foreach (Cell c in _cellGrid.Cells.Except(_pathsInRange))
        {
            c.UnMark();
        }
    }

    /// <summary>
    /// for skills that spread cells to highlight only when mouse hover 
    /// </summary>
    /// <param name="cell"></param>
    public override void OnCellMouseOver(Cell cell)
    {
        base.OnCellMouseOver(cell);
        
        // if skill can only target an empty cell - avoid letting the skill goes off
        if (_skill.CanOnlyTargetEmptyCell && cell.IsTaken)
        {
            return;
        }
        
        // Only cells in range get the skill's hover spread.
        if (!_pathsInRange.Contains(cell))
        {
            return;
        }
        
        _skill.OnCellMouseOver(_unit, cell, _cellGrid);
    }

    public override void OnCellSelected(Cell cell)
    {
        // reset the location of the unit if they moved around while in "choose-direction mode"
        CombatEngineTIO.Instance.ClearPushPullObjects();
        
        // if skill can only target an empty cell - avoid letting the skill goes off
        if (_skill.CanOnlyTargetEmptyCell && cell.IsTaken)
        {
            return;
        }
        
        // we are waiting on other combat engine logic to complete, then proceed 
        if (CombatEngineTIO.Instance.CellHoverLogicHandledAlready)
        {
            return;
        }
        
        // highlight default image
        base.OnCellSelected(cell);
        
        if (!_pathsInRange.Contains(cell))
        {
            return;
        }

        _skill.OnCellHighlight(_unit, cell, _cellGrid, true);

        if (!_skill.ForUseOnAlly)
        {
            TioInputManager.Instance.SetCursor(CursorType.ATTACK);
        }

        // show the img of the caster on the target if relevant (eg Shadow Dagger)
        if (_skill is PlayerSkill)
        {
            CurHoverCell = cell as MyHexagon;

            PlayerSkill playerSkill = _skill as PlayerSkill;
            // creates a hologram (with MovementPreviewGhost these are the image of the caster of the skill,
            // with only a red color palette and less transparency under the cells of caracters in a movement phase) 
            if (playerSkill.ShowGhostOnHexHighlight)
            {
                // The ghost goes to SpecialGhostHex when the skill sets one, otherwise to the
                // hovered cell. It only appears if that cell has no unit.
                var cellToSet = playerSkill.SpecialGhostHex != null ? playerSkill.SpecialGhostHex : cell;

                if (MovementPreviewGhost != null 
                    && cellToSet.Unit == null)
                {
                    // make it appear
                    MovementPreviewGhost.gameObject.SetActive(true);
                    MovementPreviewGhost.CharacterSprite.color = new Color(MovementPreviewGhost.CharacterSprite.color.r, MovementPreviewGhost.CharacterSprite.color.g, MovementPreviewGhost.CharacterSprite.color.b, .5f);
                    MovementPreviewGhost.transform.position = cellToSet.transform.position;                
                    MovementPreviewGhost.SetFacing(_unit.CharacterClass.StageObject.IsFacingRight);
                }
            }
            
            // A new loop starts on every hover and ends once CurHoverCell is cleared or no longer
            // meets its condition.
            SystemsManager.Instance.StartChildCoroutine(CheckPushDirection());
        }
    }

    /// <summary>
    /// Runs once per frame while a cell is hovered and it either holds a unit or the skill does not
    /// need one for a push direction.
    /// </summary>
    public IEnumerator CheckPushDirection()
    {
        while (CurHoverCell != null && (CurHoverCell.Unit != null || !_skill.PushDirectionRequiresUnit))
        {
            if (_skill is PlayerSkill)
            {
                PlayerSkill playerSkill = _skill as PlayerSkill;
                if (playerSkill.ChoosePushDirection && playerSkill.VerifyCellToChoosePushDirection(CurHoverCell))
                {
                    // Calculate the angle between the hex and the mouse
                    Vector2 mousePos = Mouse.current.position.ReadValue();
                    // The mouse is in screen pixels, so the cell position is also taken in screen
                    // space before the angle is measured.
                    Vector2 worldPos = Utility.GetScreenPositionFromWorldPosition(CurHoverCell.transform.position);

                    // The angle is in degrees, wrapped into [0, 360). Each direction covers 60
                    // degrees, starting at 20. For example, a mouse offset of (1, -1) gives -45 +
                    // 360 = 315, which is DOWN_RIGHT, and straight up gives 90, which is UP_LEFT.
                    // Angles from 320 up to 20 give RIGHT.
                    float angle = (Mathf.Atan2(mousePos.y - worldPos.y, mousePos.x - worldPos.x) * 180f / Mathf.PI + 360) % 360;
                    Cell toCell = null;

                    HexDirection dir = HexDirection.TOTAL_DIRECTIONS;
                    if (angle >= 20 && angle < 80)
                    {
                        dir = HexDirection.UP_RIGHT;
                    }
                    else if (angle >= 80 && angle < 140)
                    {
                        dir = HexDirection.UP_LEFT;
                    }
                    else if (angle >= 140 && angle < 200)
                    {
                        dir = HexDirection.LEFT;
                    }
                    else if (angle >= 200 && angle < 260)
                    {
                        dir = HexDirection.DOWN_LEFT;
                    }
                    else if (angle >= 260 && angle < 320)
                    {
                        dir = HexDirection.DOWN_RIGHT;
                    }
                    else
                    {
                        dir = HexDirection.RIGHT;
                    }

                    // toCell is only set when the direction changes, so the arrow is redrawn once
                    // per change rather than every frame.
                    if (dir != PushToDirection)
                    {
                        PushToDirection = dir;
                        CombatEngineTIO.Instance.ClearPushPullObjects();
                        toCell = CurHoverCell.GetCelInDirection(PushToDirection);
                    }
                    
                    if (toCell != null)
                    {
                        CombatEngineTIO.Instance.CellGrid.ShowPushPullArrow(CurHoverCell, toCell, CurHoverCell, true);
                    }

                    // Until the first of two cells is picked, the direction is stored for that
                    // first cell.
                    if (playerSkill.Requires2Cells && playerSkill.FirstCell == null)
                    {
                        playerSkill.ChosenPushDirectionFirst = PushToDirection;
                    }
                    else
                    {
                        playerSkill.ChosenPushDirection = PushToDirection;
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// The order matters: targets are rebuilt, then cut by the adjacency rule, then by line of
    /// sight, and only then marked.
    /// </summary>
    public override void RefreshCellStates()
    {
        _pathsInRange = _skill.GetTargettableCells(_unit);
        
        // No uses left shows the caster's friendly-fire warning.
        if (_skill is PlayerSkill && (_skill as PlayerSkill).UsesRemaining == 0)
        {
            _skill.Caster.StageObject.ShowFriendlyFireWarning();
        }
        
        // Prevent using Ranged Attacks when enemies are next to you and you do not have Amulet of Stillness
        if (_skill.CurrentSkillTypeClassification is SkillTypeClassification.RANGE_DMG or SkillTypeClassification.SPELL_DMG)
        {
            if (!_skill.Caster.CheckForAmuletOfStillness())
            {
                // Adjacent enemies that are asleep, frozen or stunned are not counted.
                int enemyCountNear = 0;
                var enemies = _unit.Cell.GetNeighbourOpponents(false);

                foreach (Unit u in enemies)
                {
                    if (!u.CharacterClass.HasDebuff(ResistType.SLEEP)
                        && !u.CharacterClass.HasDebuff(ResistType.FREEZE)
                        && !u.CharacterClass.HasDebuff(ResistType.STUN))
                    {
                        enemyCountNear++;
                    }
                }

                if (enemyCountNear >= 1)
                {
                    // One active adjacent enemy cuts the range to distance 0 or 1. For example, a
                    // range-3 spell keeps only the caster's cell and its neighbours.
                    _pathsInRange.RemoveAll(d => d.GetDistance(_unit.Cell) > 1);
                }
            }
        }
        
        if (_skill.RequiresLineOfSight != LineOfSightType.LOS_NOT_REQUIRED)
        {
            CombatEngineTIO.Instance.ClearPushPullObjects();
            // The list is passed by ref, so it may be replaced with the cells in line of sight.
            CombatEngineTIO.Instance.CalculateLineOfSight(_skill, ref _pathsInRange);
        }
        else
        {
            CombatEngineTIO.Instance.ClearLineOfSightObjects();
        }
        
        foreach (Cell c in _cellGrid.Cells.Except(_pathsInRange))
        {
            c.UnMark();
        }
        
        if (_skill.CanHighlightCells)
        {
            foreach (Cell cell in _pathsInRange)
            {
                // if skill can only target an empty cell - avoid letting the skill goes off
                if (_skill.CanOnlyTargetEmptyCell && cell.IsTaken)
                {
                    continue;
                }
                
                if (_skill.ForUseOnAlly 
                    || (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy)
                    || (_skill.CanTargetAnyone && cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy))
                {
                    cell.MarkAsAllyTargettable();
                }
                else
                {
                    cell.MarkAsAttackable();
                }
            }
        }
        else
        {
            // Skills that do not highlight cells hide every mark on the caster's cell.
            _skill.Caster.StageObject.Cell.HideAll();
        }
    }

    /// <summary>
    /// While combat is WAITING, only the channel preview and any old ghost are cleared. No cells,
    /// units or ghost are set up.
    /// </summary>
    public override void OnStateEnter()
    {
        base.OnStateEnter();

        _unitCell = _unit.Cell;            
        
        // delete the preview of the cost in TO of the skill on the turn order portrait (default skill doesn't have a cost)
        CombatEngineTIO.Instance.TurnOrderUI.DestroyChannelPreview();

        if (MovementPreviewGhost != null)
        {
            // Destroy the caster img because it has change
            Object.Destroy(MovementPreviewGhost.gameObject);
        }

        if (CombatEngineTIO.Instance.CurrentCombatState == CombatState.WAITING)
        {
            return;
        }

        RefreshCellStates();

        foreach (Unit unit in _cellGrid.Units)
        {
            // Units of another player that the caster can attack from its cell are marked and
            // kept, so that exit can reset them.
            if (!unit.PlayerNumber.Equals(_unit.PlayerNumber) && _unit.IsUnitAttackable(unit, _unit.Cell, _skill))
            {
                unit.SetState(new UnitStateMarkedAsReachableEnemy(unit));
                _unitsInRange.Add(unit);
            }
        }

        CombatEngineTIO.Instance.SkillBarUiObject.ShowSelection(_skill);
        
        // Sets the preview of the cost in TO of the skill on the turn order portrait
        if (_skill.IsPlayerSkill)
        {
            var playerSkill = _skill as PlayerSkill;
            if (playerSkill.LengthOfChannel > 0)
            {
                CombatEngineTIO.Instance.TurnOrderUI.SetChannelPreview(playerSkill.LengthOfChannel);
            }
        }
        
        // instantiate a ghost in hight of the caster if relevant
        if (MovementPreviewGhost == null && _skill is PlayerSkill && (_skill as PlayerSkill).ShowGhostOnHexHighlight)
        {
            // The ghost is a copy of the caster's class prefab under DungeonFloor. It has its
            // animator off, half alpha and no collision, and stays hidden until a cell is hovered.
            MovementPreviewGhost = Object.Instantiate(Loader.Instance.LoadAsset(_unit.CharacterClass.ResourceObject, BundleEnum.CharacterClasses),
                Vector3.zero, Quaternion.identity).GetComponent<BaseUnitStageObject>();

            // fix parent of this object
            MovementPreviewGhost.transform.SetParent(GameObject.FindGameObjectWithTag("DungeonFloor").transform);
            MovementPreviewGhost.AllowOffscreenPointer = false;
            
            MovementPreviewGhost.SetCharacterClassObject(_unit.CharacterClass);
            MovementPreviewGhost.SetStageObject(MovementPreviewGhost.gameObject);
            MovementPreviewGhost.GetAnimator().enabled = false;

            // prevent error
            if (_unit.CharacterClass.HasAlternativePalettes)
            {
                MovementPreviewGhost.PaletteSwapper?.UpdatePalette(_unit.CharacterClass.CurrentSkinPaletteIndex, _unit.CharacterClass.CurrentOutfitPaletteIndex, _unit.CharacterClass.CurrentHairPaletteIndex);
            }
            
            MovementPreviewGhost.CharacterSprite.color = new Color(MovementPreviewGhost.CharacterSprite.color.r, MovementPreviewGhost.CharacterSprite.color.g, MovementPreviewGhost.CharacterSprite.color.b, .5f);
            MovementPreviewGhost.DisableCollision();
            
            // to make it not appear yet we don't necessary need to spawn it
            MovementPreviewGhost.gameObject.SetActive(false);
        }

        OnStateEnterPost();
    }

    public override void OnStateExit()
    {
        CurHoverCell = null;
        PushToDirection = HexDirection.TOTAL_DIRECTIONS;
        
        // Line-of-sight objects stay while an ability is queued.
        if (CombatEngineTIO.Instance.QueuedAbility == null)
        {
            CombatEngineTIO.Instance.ClearLineOfSightObjects();
        }

        foreach (BaseEnemy enemy in CombatEngineTIO.Instance.GetEnemies())
        {
            enemy.UpdateDamagePreview(0f);   
        }

        _unit.OnUnitDeselected();
        foreach (Unit unit in _unitsInRange)
        {
            // Units in range that have been destroyed since are skipped.
            if (unit == null)
            {
                continue;
            }
            unit.SetState(new UnitStateNormal(unit));
        }
        
        CombatEngineTIO.Instance.SkillBarUiObject.HideSelection();
        CombatEngineTIO.Instance.UpdateTargetUI(null);

        List<BaseClass> playerParty = PartyManager.Instance.GetCurrentAliveParty(false, true).ToList();
        foreach (BaseClass c in playerParty)
        {
            c.StageObject.ShowingFriendlyFireWarning = false;
            c.StageObject.ShowOutline(false);
        }

        List<BaseEnemy> enemies = CombatEngineTIO.Instance.GetEnemies();

        foreach (BaseEnemy c in enemies)
        {
            c.StageObject.ShowOutline(false);
        }

        // Any exception while unmarking is ignored, so the ghost and cursor are still reset.
        try
        {
            foreach (Cell c in _cellGrid.Cells)
            {
                c.UnMark();
            }
        }
        catch (System.Exception)
        {
        }
        

        // destroy the caster img
        if (MovementPreviewGhost != null)
        {
            Object.Destroy(MovementPreviewGhost.gameObject);
        }
        
        TioInputManager.Instance.SetCursor(CursorType.HAND);
    }
}
