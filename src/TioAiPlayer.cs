/*
 * Runs one enemy's turn in turn-based hex combat as a coroutine: it gathers the reachable cells
 * and the likely targets, scores every cell from which each usable skill could hit each target,
 * and then picks, moves and acts. The public Play resets per-turn state and starts the coroutine,
 * which calls DoAiLineOfSightCheck for each candidate cell and reads its verdict back through the
 * shared hasLineOfSight field. When no skill fits, the coroutine falls back to attacking a nearby
 * obstacle, walking toward the most hated party member, or standing still. Candidates whose route
 * leaves opponents' reach are filtered out before moving, and the turn always ends through an
 * ability or through AbilityFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// TioAiPlayer does all the work around moving units and attacking.
/// </summary>
public class TioAiPlayer : Player
{
    /// <summary>
    /// Set at the start of each Play call and read throughout the coroutine, so Play must run
    /// before the coroutine touches the grid.
    /// </summary>
    private CellGrid _cellGrid;
    private System.Random _rnd;
    /// <summary>
    /// Cells already charged for leaving an opponent's reach; CheckForAttackOfOpportunity uses
    /// membership to decide whether a repeat charge also accumulates, and Play resets the list
    /// every turn.
    /// </summary>
    private List<Cell> cellsMarkedForAttackOfOpportunities = new List<Cell>();
    
    /// <summary>
    /// True from the moment a Move is started until OnFinishedMoving fires; the coroutine polls it
    /// to know when walking is done.
    /// </summary>
    private bool mWaitForMovement = false;
    private bool mSkipTurn = false;
    
    /// <summary>
    /// Output slot for DoAiLineOfSightCheck: the nested coroutine writes its verdict here and the
    /// caller reads it right after yielding on it, so checks must not overlap.
    /// </summary>
    private AI_LINE_OF_SIGHT hasLineOfSight;

    public static bool DEBUG_PICK_ACTION_ON = false;
    /// <summary>
    /// Every valid, targetable combat cell for the current turn, used as the search space for each
    /// FindPath call.
    /// </summary>
    private List<Cell> allCells = new List<Cell>();

    /// <summary>
    /// Default constructor that instantiates a new random number generator
    /// </summary>
    public TioAiPlayer()
    {
        _rnd = new System.Random();
    }

    /// <summary>
    /// Executes the desired automated logic for enemies
    /// </summary>
    /// <param name="cellGrid"></param>
    public override void Play(CellGrid cellGrid, BaseClass character)
    {
        // The grid state is switched to the AI-turn state before anything else, then the flags
        // left over from the previous enemy's turn are cleared.
        cellGrid.CellGridState = new CellGridStateAiTurn(cellGrid);
        _cellGrid = cellGrid;
        mWaitForMovement = false;
        mSkipTurn = false;
        character.StageObject.CharacterUnit.Cell.MarkAsCurrentTurn(character.IsGoodGuy);
        // A fresh list per turn keeps attack-of-opportunity charges from one turn leaking into the
        // next.
        cellsMarkedForAttackOfOpportunities = new List<Cell>();
        StartCoroutine(Play(character as BaseEnemy));
    }

    /// <summary>
    /// Plans and carries out one enemy's turn; yields are used to spread expensive checks over
    /// frames and to wait for cutscenes, camera moves and walking.
    /// </summary>
    private IEnumerator Play(BaseEnemy enemy)
    {
        Debug.Log(enemy.CharacterInfo.FirstLastName+" is starting their turn (AI)");

        // Combat speed scales Time.time and Time.deltaTime, so every timed wait and timeout below
        // runs in scaled time until the scale is reset to 1 at the end.
        Time.timeScale = CombatEngineTIO.Instance.CombatSpeed;
        yield return new WaitForEndOfFrame();

        // No planning starts while a scripted scene panel is open; the loop yields one frame at a
        // time until it closes.
        while (TIO.Quests.QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() != null)
        {
            yield return null;
        }

        // Resets the walking timeout to 8 seconds each turn, since the value is a shared static
        // that other code may lower.
        TioAiFlow.HACK_ABORT_WALK_TIME = 8;

        // A taunted enemy does no planning here; it only waits for the turn to pass, and after 4
        // scaled seconds it forces the turn to advance itself.
        if(enemy.HasDebuff(ResistType.TAUNT) && enemy.CanAttack)
        {
           float tmTakingTooLong = Time.time;
            while (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == enemy)
            {
                if(Time.time - tmTakingTooLong > 4)
                {
                    Debug.Log("We are taunted and taking too long to make a move");
                   
                    CombatEngineTIO.Instance.CanWeAdvanceToNextTurn = true;
                    enemy.AbilityFinished(null);
                    break;
                }
                yield return null;
            }
        }
        else
        {
            //It is our turn! (this is where combat gets started)
            bool restrain = enemy.HasDebuff(ResistType.RESTRAIN);
            // Restrained enemies get zero movement points, which shrinks the reachable set to
            // cells at distance 0 and makes every later move check fail.
            int movPoints = restrain ? 0 : enemy.MovementPoints;

            allCells = new List<Cell>();
            List<Cell> cellsWithinRange = new List<Cell>();

            // Collects all usable cells, and among them those within hex distance movPoints of the
            // enemy; this is straight-line hex distance, not path length, so real reachability is
            // checked later with FindPath.
            if (_cellGrid != null && _cellGrid.Cells != null)
            {
                for (int i = 0; i < _cellGrid.Cells.Count; i++)
                {
                    if (_cellGrid.Cells[i] != null && _cellGrid.Cells[i].ValidHexInCombat && !_cellGrid.Cells[i].ForceUntargettable)
                    {
                        allCells.Add(_cellGrid.Cells[i]);
                        if (_cellGrid.Cells[i].GetDistance(enemy.StageObject.CharacterUnit.Cell) <= movPoints)
                        {
                            cellsWithinRange.Add(_cellGrid.Cells[i]);
                        }
                    }
                }
            }
            Debug.Log("AI is working with " + allCells.Count + " cells and " + cellsWithinRange.Count + " are within targeting range potentially");

            PartyManager.Instance.GetCurrentAliveParty();
            // Party members come back ordered by how much this enemy hates them, so index 0 after
            // filtering is the preferred target.
            IList<BaseClass> people = PartyManager.Instance.GetCurrentAlivePartySortedByMostHated(enemy);
            try
            {
                // Drops frozen party members and those farther than movPoints + 1, but stops as
                // soon as one remains, so the list is never emptied here; with movPoints 4 a
                // member 6 away is dropped and one 5 away is kept. RemoveAt(i--) keeps the index
                // on the next item.
                for (int i = 0; i < people.Count; i++)
                {
                    if (people.Count <= 1) { break; }

                    if (people[i].HasDebuff(ResistType.FREEZE))
                    {
                        people.RemoveAt(i--);
                    }
                    else
                    {
                        if (people[i].StageObject.Cell.GetDistance(enemy.StageObject.Cell) > movPoints + 1)
                        {
                            people.RemoveAt(i--);
                        }
                    }
                }
            }catch(Exception ex) { Debug.Log(ex.Message); }
            // The first survivor of the filter is treated as the most hated target; it doubles
            // cell scores and is the fallback walking goal.
            BaseClass mostHated = people[0];

            // The enemy's own cell is added so that using a skill without moving is always one of
            // the options.
            cellsWithinRange.Add(enemy.StageObject.Cell);
            // Start stop watch
            var timeStart = Time.fixedTime;

            List<AbilityToConsider> abilitiesToConsider = new List<AbilityToConsider>();
            List<CellToConsider> allCellsConsideredForEveryAbility = new List<CellToConsider>();

            // DoCombatAi supplies the skills this enemy wants to use, each with a desire type and
            // preference score; skills that are missing or still on cooldown are removed.
            List<AiCombatDesire> aiActions = enemy.DoCombatAi(); /// <summary>Returns a list of all the skills we can use</summary>
            aiActions.RemoveAll((AiCombatDesire ss) => ss.Skill == null || ss.Skill.RoundsTillUsable > 0 );

            //Melee AI
            List<Cell> neighbours = enemy.StageObject.Cell.GetValidCellNeighbours();
            for (int i = 0; i < neighbours.Count; i++)
            {
                Cell neighbourCell = neighbours[i];
                if (neighbourCell != null)
                {
                    Unit blockingUnit = _cellGrid.GetUnitOfCell(neighbourCell);
                    if (blockingUnit != null)
                    {
                        if (blockingUnit.CharacterClass.IsGoodGuy)
                        {
                            break;
                        }
                    }
                }
            }

            // Scoring only happens when the enemy can attack; otherwise the candidate list stays
            // empty and the fallbacks below decide.
            if (enemy.CanAttack)
            {
                // Targets are the filtered party plus the enemy's own side, so buffs for allies
                // are scored in the same loop as attacks.
                List<BaseClass> allPotentialTargets = new List<BaseClass>();
                allPotentialTargets.AddRange(new List<BaseClass>(people));
                allPotentialTargets.AddRange(new List<BaseClass>(CombatEngineTIO.Instance.GetEnemiesAsBaseClass()));

                // A restrained enemy also may not use movement skills.
                if (enemy.HasDebuff(ResistType.RESTRAIN))
                {
                    aiActions.RemoveAll((AiCombatDesire d) => d.Skill.IsMovementTypeAbility);
                }
                
                Debug.Log("Checking targets...");

                for (int i = 0; i < allPotentialTargets.Count; i++)
                {
                    BaseClass potentialTarget = allPotentialTargets[i];
                    // A target's ignore flag is honoured only when there is more than one target
                    // to choose from.
                    if (allPotentialTargets.Count <= 1 || !potentialTarget.ShouldAiIgnoreThisTarget())
                    {
                        for (int j = 0; j < aiActions.Count; j++)
                        {
                            AiCombatDesire aiAction = aiActions[j];

                            // Party members are never buffed, while allies and the enemy itself
                            // only receive buffs, and the enemy buffs itself only if the skill
                            // allows self-targeting.
                            if (potentialTarget.IsGoodGuy)
                            {
                                if (aiAction.Type == AiCombatDesireType.BuffUnit)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (aiAction.Type != AiCombatDesireType.BuffUnit || (!aiAction.Skill.CanTargetSelf && potentialTarget == enemy))
                                {
                                    continue;
                                }
                            }

                            AbilityToConsider abilityToConsider = new AbilityToConsider();
                            abilityToConsider.CombatDesire = aiAction;
                            abilityToConsider.PrimaryTarget = potentialTarget;
                            // The preferred distance for this skill gives a small score bonus when
                            // a cell lands exactly on it.
                            int desiredDistance = enemy.GetPreferredDistance(aiAction.Skill);

                            // Counts line-of-sight checks for this skill and target pair;
                            // DoAiLineOfSightCheck yields a frame on every tenth one, starting
                            // with the first.
                            int iteration = 0;
                            for (int cellIter = 0; cellIter < cellsWithinRange.Count; cellIter++)
                            {
                                Cell c = cellsWithinRange[cellIter];
                                // Skills that can fire without a target bypass all the filters in
                                // this block.
                                if (!aiAction.CanStillAttackWithoutTarget)
                                {
                                    //If our AI will not still attackwithout a target then we will do these checks
                                    if (abilityToConsider.CombatDesire.RequireHorizTarget && c.transform.position.y != potentialTarget.StageObject.Cell.transform.position.y)
                                    {
                                        //This cell doesnt match the actual targets position
                                        continue;
                                    }

                                    if (abilityToConsider.CombatDesire.Skill.PreventMovement && c != enemy.StageObject.Cell)
                                    {
                                        //If this skill prevents movement then its a self target requirement only, so just skip all these checks pointless to do
                                        continue;
                                    }
                                    if (c.IsTaken && c != enemy.StageObject.Cell)
                                    {
                                        continue;
                                    }

                                    // Some desires only make sense on a target that already has a
                                    // given debuff, such as a follow-up to a control effect.
                                    if (aiAction.RequireDebuffOnTarget != ResistType.NONE)
                                    {
                                        if (!potentialTarget.HasDebuff(aiAction.RequireDebuffOnTarget))
                                        {
                                            continue;
                                        }
                                    }

                                    if (potentialTarget.HasDebuff(ResistType.CHARM))
                                    {
                                        //dont bother attacking charmed enemies
                                        continue;
                                    }
                                }


                                // Distance is measured from the candidate cell to the target, not
                                // from where the enemy stands now.
                                int distance = c.GetDistance(abilityToConsider.PrimaryTarget.StageObject.Cell);
                                if (!abilityToConsider.CombatDesire.Skill.PreventMovement || c == enemy.StageObject.Cell || distance <= abilityToConsider.CombatDesire.Skill.Range)
                                {
                                    // The target must sit inside the skill's MinRange to Range
                                    // window and pass the skill's own AI target check; targetless
                                    // skills and channelling enemies skip this test.
                                    if (aiAction.CanStillAttackWithoutTarget || (distance >= abilityToConsider.CombatDesire.Skill.MinRange && distance <= abilityToConsider.CombatDesire.Skill.Range && abilityToConsider.CombatDesire.Skill.CheckIfCanAiTarget(abilityToConsider.PrimaryTarget)) || enemy.IsChanneling())
                                    {
                                        if (c.CanWeStandHere || c == enemy.StageObject.Cell)
                                        {
                                            if (enemy.IsCellViableToAttack(c, abilityToConsider.CombatDesire.Skill, potentialTarget))
                                            {
                                                // A cell counts as reachable when FindPath returns
                                                // at least one step, or when it is the enemy's own
                                                // cell; adjacent cells are accepted even if the path
                                                // is longer than movPoints.
                                                int numStepsAway = enemy.StageObject.CharacterUnit.FindPath(allCells, c).Count;
                                                if (numStepsAway > 0 || c == enemy.StageObject.Cell)
                                                {
                                                    if (enemy.StageObject.Cell.GetDistance(c) <= 1 || movPoints >= numStepsAway)
                                                    {
                                                        //Gross but we need to stagger the checks because they are very expensive
                                                        Debug.Log(aiAction.Skill.Name+" doing line of sight checks");
                                                        // Runs the nested line-of-sight coroutine to
                                                        // completion before continuing; its result lands in
                                                        // hasLineOfSight.
                                                        yield return DoAiLineOfSightCheck((c as MyHexagon), (potentialTarget.StageObject.Cell as MyHexagon), iteration++, enemy);
                                                        try
                                                        {
                                                            //Desire to cell checks
                                                            if (hasLineOfSight != AI_LINE_OF_SIGHT.BLOCKED)
                                                            {
                                                                Debug.Log(aiAction.Skill.Name + " has LOS, now checking usefulness");
                                                                CellToConsider cellToConsider = new CellToConsider();
                                                                cellToConsider.Cell = c;
                                                                cellToConsider.AbilityToConsider = abilityToConsider;
                                                                cellToConsider.TargettedCell = potentialTarget.StageObject.Cell;
                                                                // The score starts from the desire's preference plus
                                                                // the skill's bonus and is then multiplied. For
                                                                // example, a base of 10 with partial sight (×0.3 =
                                                                // 3) against the most hated target (×2 = 6) at the
                                                                // preferred distance (×1.2 = 7.2) from the current
                                                                // cell (×5 = 36) ends at 36 before the viability
                                                                // factor.
                                                                cellToConsider.Usefullness = aiAction.PreferenceScore + abilityToConsider.CombatDesire.Skill.DesireToUseBonus;

                                                                cellToConsider.LOS = hasLineOfSight;
                                                                if (hasLineOfSight == AI_LINE_OF_SIGHT.PARTIAL)
                                                                {
                                                                    cellToConsider.Usefullness *= 0.3f;
                                                                }
                                                                if (abilityToConsider.PrimaryTarget == mostHated)
                                                                {
                                                                    cellToConsider.Usefullness *= 2;
                                                                }
                                                                if (distance == desiredDistance)
                                                                {
                                                                    cellToConsider.Usefullness *= 1.2f;
                                                                }
                                                                if (potentialTarget.StageObject.IsFlanked)
                                                                {
                                                                    cellToConsider.Usefullness *= 1.2f;
                                                                }
                                                                if (c == enemy.StageObject.Cell)
                                                                {
                                                                    // The strong ×5 for the current cell makes acting
                                                                    // without moving win unless another cell scores five
                                                                    // times higher on its other factors.
                                                                    cellToConsider.Usefullness *= 5;
                                                                }

                                                                //If this enemy is going to attack the cell right next to it, increase the chance if an ally stands behind the target
                                                                if (c.GetDistance(cellToConsider.TargettedCell) == 1)
                                                                {
                                                                    // Finds the cell directly behind the target as seen
                                                                    // from the attacking cell; if an ally of the enemy
                                                                    // stands there, the melee-range score is multiplied
                                                                    // by 3.5.
                                                                    Cell nonblockedStepBack = cellToConsider.TargettedCell.GetCelInDirection(Hexagon.GetHexDirection(c, cellToConsider.TargettedCell));
                                                                    if (nonblockedStepBack != null)
                                                                    {
                                                                        if (nonblockedStepBack.Unit != null)
                                                                        {
                                                                            if (!nonblockedStepBack.Unit.CharacterClass.IsGoodGuy)
                                                                            {
                                                                                cellToConsider.Usefullness *= 3.5f;
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                                // Each enemy type can scale the score here; a factor
                                                                // of 0 removes the cell through the check below.
                                                                cellToConsider.Usefullness *= enemy.ConsiderTargetViabilityFromCell(abilityToConsider.CombatDesire.Skill, c, potentialTarget);

                                                                if (abilityToConsider.CombatDesire.Skill.PreventMovement)
                                                                {
                                                                    // A skill that forbids movement keeps its score only
                                                                    // at the enemy's current cell and zeroes it anywhere
                                                                    // else.
                                                                    cellToConsider.Usefullness *= c == enemy.StageObject.Cell ? 1 : 0; // dont move if we dont want to 
                                                                }

                                                                // Only positive scores are recorded, so a zeroed or
                                                                // negative cell is never chosen.
                                                                if (cellToConsider.Usefullness > 0f)
                                                                {
                                                                    abilityToConsider.Cells.Add(cellToConsider);
                                                                    allCellsConsideredForEveryAbility.Add(cellToConsider);
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // A failure while scoring one cell is logged and
                                                            // skips only that cell, so the search goes on.
                                                            Debug.LogError("had an issue when checking a cells usefullness : " + ex);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            abilitiesToConsider.Add(abilityToConsider);
                        }
                    }
                }

                Debug.Log("Finished checking targets");
            }
            bool itsOkToAttackWithoutATarget = false;

            //last resort, check for obstacles
            if (allCellsConsideredForEveryAbility.Count == 0)
            {
                List<CombatGridObstacle> obstacles = new List<CombatGridObstacle>();
                for (int i = 0; i < _cellGrid.CellsToAvoid.Count; i++)
                {
                    // Looks only at cells marked to avoid that hold a targetable
                    // CombatGridObstacle.
                    if (_cellGrid.CellsToAvoid[i] != null && _cellGrid.CellsToAvoid[i].OccupyingObject is CombatGridObstacle &&
                        (_cellGrid.CellsToAvoid[i].OccupyingObject as CombatGridObstacle).gameObject.TryGetComponent<CombatGridObstacle>(out CombatGridObstacle s) && s.IsTargettable)
                    {
                        obstacles.Add(s);
                    }
                }
                if (obstacles.Count > 0)
                {
                    // The obstacle nearest to the enemy by hex distance becomes the target.
                    obstacles = (from d in obstacles orderby d.Hex.GetDistance(enemy.StageObject.Cell) ascending select d).ToList<CombatGridObstacle>();
                    // Attacking an obstacle needs an attack-of-opportunity skill; without one the
                    // code goes on to the move-or-stay fallback.
                    if (enemy.AttackOfOpportunitySkill != null)
                    {
                        List<Cell> validCellsNearIt = obstacles[0].Hex.GetValidCellNeighbours();
                        // Already next to the obstacle means staying put; otherwise the free
                        // neighbours are kept only if FindPath reaches them within movPoints
                        // steps.
                        if (validCellsNearIt.Contains(enemy.StageObject.Cell))
                        {
                            validCellsNearIt = new List<Cell> { enemy.StageObject.Cell };
                        }
                        else
                        {
                            validCellsNearIt.RemoveAll((Cell d) => d.Unit != null);
                            for(int i = 0; i < validCellsNearIt.Count; i++)
                            {
                                int numStepsAway = enemy.StageObject.CharacterUnit.FindPath(allCells, validCellsNearIt[i]).Count;
                                if(numStepsAway == 0 || movPoints < numStepsAway)
                                {
                                    validCellsNearIt.RemoveAt(i--);
                                }
                            }
                        }

                        if (validCellsNearIt.Count > 0)
                        {
                            // Builds a melee desire around the attack-of-opportunity skill with no
                            // primary target, and marks the situation so a distance-1 attack on a
                            // cell with no unit is allowed later.
                            AiCombatDesire attackOfOpp = new AiCombatDesire(AiCombatDesireType.MeleeAttack, enemy.AttackOfOpportunitySkill, 1);
                            AbilityToConsider abilityToConsider = new AbilityToConsider();
                            abilityToConsider.CombatDesire = attackOfOpp;
                            abilityToConsider.PrimaryTarget = null;
                            // One of the valid approach cells is picked at random; the score of
                            // 99999 puts it ahead of any other fallback.
                            Cell cellToMoveTo = validCellsNearIt[UnityEngine.Random.Range(0, validCellsNearIt.Count)];
                            CellToConsider cellToConsider = new CellToConsider();
                            cellToConsider.Cell = cellToMoveTo;
                            cellToConsider.Usefullness = 99999;
                            cellToConsider.TargettedCell = obstacles[0].Hex;
                            cellToConsider.AbilityToConsider = abilityToConsider;
                            allCellsConsideredForEveryAbility.Add(cellToConsider);
                            itsOkToAttackWithoutATarget = true;

                            Debug.Log("Going to attack an obstacle");
                        }
                    }
                }

                //check for move to cell, 
                if (allCellsConsideredForEveryAbility.Count == 0)
                {
                    Debug.Log("no cells to consider for abilities, might just move or stay still instead");
                    // The closest reachable cell to the most hated target's position, picked from
                    // the cells within range.
                    Cell cellToGoTo = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(mostHated.StageObject.Cell.transform.position, true, cellsWithinRange);
                    if (cellToGoTo != null)
                    {
                        List<Cell> path = enemy.StageObject.CharacterUnit.FindPath(allCells, cellToGoTo);
                        // Once reversed, the path keeps only its first movPoints entries and the
                        // last kept one becomes the goal: a 5-cell path with movPoints 3 keeps
                        // entries 0 to 2 and moves to entry 2.
                        path.Reverse();
                        for (int i = 0; i < path.Count; i++)
                        {
                            if (i >= movPoints)
                            {
                                path.RemoveAt(i--);
                            }
                        }
                        if (path.Count == 0)
                        {
                            cellToGoTo = null;
                        }
                        else
                        {
                            cellToGoTo = path[path.Count - 1];
                        }
                    }
                    if (cellToGoTo != null)
                    {
                        CellToConsider cellToConsider = new CellToConsider();
                        cellToConsider.Cell = cellToGoTo;
                        cellToConsider.Usefullness = 99999;
                        cellToConsider.TargettedCell = cellToGoTo;
                        // With no ability attached, this entry only moves the enemy; the action
                        // step later ends the turn without using a skill.
                        cellToConsider.AbilityToConsider = null;
                        allCellsConsideredForEveryAbility.Add(cellToConsider);
                    }
                    else
                    {
                        // If no walking goal exists, standing on the current cell becomes the only
                        // option, so the list is never empty past this point.
                        CellToConsider cellToConsider = new CellToConsider();
                        cellToConsider.Cell = enemy.StageObject.Cell;
                        cellToConsider.Usefullness = 99999;
                        cellToConsider.TargettedCell = cellToConsider.Cell;
                        cellToConsider.AbilityToConsider = null;
                        allCellsConsideredForEveryAbility.Add(cellToConsider);
                    }
                }
            }

            Debug.Log("Took " + (Time.fixedTime - timeStart) + " ms to calculate AI");
            // Waits for any camera focus to end before acting, polling every 0.01 seconds.
            while (CameraAnimManager.Instance.IsCameraFocusingOnSpot())
            {
                yield return new WaitForSeconds(0.01f);
            }

            // With primal instincts, the party member with the lowest current HP among all scored
            // targets is found, and every candidate aimed at that member gets a huge bonus so it
            // outranks any normal score.
            if (enemy.HasPrimalInstincts)
            {
                BaseClass mostBloodyTarget = null;
                for (int i = 0; i < allCellsConsideredForEveryAbility.Count; i++)
                {
                    if(allCellsConsideredForEveryAbility[i].TargettedCell.Unit != null && allCellsConsideredForEveryAbility[i].TargettedCell.Unit.CharacterClass.IsGoodGuy)
                    {
                        if (mostBloodyTarget == null || allCellsConsideredForEveryAbility[i].TargettedCell.Unit.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP) < mostBloodyTarget.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP))
                        {
                            mostBloodyTarget = allCellsConsideredForEveryAbility[i].TargettedCell.Unit.CharacterClass;
                        }
                    }
                }
                if(mostBloodyTarget != null)
                {
                    for (int i = 0; i < allCellsConsideredForEveryAbility.Count; i++)
                    {
                        if(allCellsConsideredForEveryAbility[i].TargettedCell.Unit != null && allCellsConsideredForEveryAbility[i].TargettedCell.Unit.CharacterClass == mostBloodyTarget)
                        {
                            allCellsConsideredForEveryAbility[i].Usefullness += 10000000000;
                        }
                    }
                }
            }
            // The default choice is the first candidate in scoring order; if the enemy cannot
            // attack, this choice is never replaced.
            CellToConsider chosenCellToConsider = allCellsConsideredForEveryAbility[0];

            if (enemy.CanAttack)
            {
                // Sorts by score from high to low, then shuffles the group tied for the top score
                // so that equal best options are chosen at random; scores 6, 6, 3 shuffle the two
                // 6s and leave the 3 last.
                allCellsConsideredForEveryAbility = (from @on in allCellsConsideredForEveryAbility
                                                         orderby @on.Usefullness descending
                                                         select @on).ToList();

                List<CellToConsider> topCells = new List<CellToConsider>();
                float highestUseScoreSoFar = allCellsConsideredForEveryAbility[0].Usefullness;
                for (int i = 0; i < allCellsConsideredForEveryAbility.Count; i++)
                {
                    if (allCellsConsideredForEveryAbility[i].Usefullness != highestUseScoreSoFar)
                    {
                        break;
                    }
                    else
                    {
                        topCells.Add(allCellsConsideredForEveryAbility[i]);
                    }
                }
                Utility.Shuffle(topCells);
                allCellsConsideredForEveryAbility.RemoveRange(0, topCells.Count);
                allCellsConsideredForEveryAbility.InsertRange(0, topCells);

                //AOO Checks
                List<Cell> path = new List<Cell>();
                List<CellToConsider> hitWithAoO = new List<CellToConsider>();
                List<CellToConsider> removed = new List<CellToConsider>();
                bool ofBreakEarly = true;
                int ofIterations = 0;
                // Checks at most the first 10 candidates for routes that leave an opponent's
                // reach.
                for (int i = 0; i < 10; i++) //really should never hit this unless something has gone horribly wrong or enemies basically have 3 turns to get to you HAHA
                {
                    ofIterations++;
                    if (i >= allCellsConsideredForEveryAbility.Count) { break; }

                    CellToConsider cellToConsider = allCellsConsideredForEveryAbility[i];
                    Cell cellToMoveTo = cellToConsider.Cell;
                    // The scan stops at the first candidate that needs no movement, since staying
                    // still cannot provoke anything.
                    if (cellToMoveTo == enemy.StageObject.Cell) { break; }

                    bool hurtWithAoO = false;
                    path = enemy.StageObject.CharacterUnit.FindPath(allCells, cellToMoveTo);

                    // Starts from the opponents adjacent to the current cell and walks the path
                    // from its last entry to its first, adding the opponents met on each step to
                    // the tracked set.
                    List<Unit> neighbourUnits = enemy.StageObject.Cell.GetNeighbourOpponents(true, enemy.StageObject.Cell);
                    bool added = false;
                    for (int j = path.Count - 1; j >= 0; j--)
                    {
                        Cell nextPathCell = path[j];
                        List<Unit> nextPathCellNeigbourUnits = nextPathCell.GetNeighbourOpponents(true, nextPathCell);
                        foreach (var unit in neighbourUnits)
                        {
                            if (neighbourUnits.Contains(unit))
                            {
                                // A tracked opponent not adjacent to the next step counts as one
                                // departure; the first one flags the candidate as hit, and a
                                // second one anywhere on the same path moves it to the removed
                                // list instead.
                                if (!nextPathCellNeigbourUnits.Contains(unit))
                                {
                                    if (hurtWithAoO)
                                    {
                                        hurtWithAoO = false;
                                        added = true;
                                        removed.Add(cellToConsider);
                                        break;
                                    }
                                    hurtWithAoO = true;
                                    ofBreakEarly = false;
                                }
                            }
                        }
                        foreach (var unit in nextPathCellNeigbourUnits)
                        {
                            if (!neighbourUnits.Contains(unit))
                            {
                                neighbourUnits.Add(unit);
                            }
                        }
                        if (added) { break; }
                    }
                    if (hurtWithAoO)
                    {
                        hitWithAoO.Add(cellToConsider);
                    }
                    // ofBreakEarly stays true only while no departure has been seen, so if the
                    // first candidate's route is clear the scan ends there; after any departure it
                    // checks every candidate up to the limit.
                    if (ofBreakEarly)
                    {
                        break;
                    }
                }
                Debug.Log("removed = "+removed.Count+"    hitWithAOO = "+hitWithAoO.Count);
                // Removals are applied only when they would leave at least one candidate; the
                // removed and hit lists never hold the same entry.
                if(removed.Count < allCellsConsideredForEveryAbility.Count)
                {
                    for(int i = 0; i < removed.Count; i++)
                    {
                        allCellsConsideredForEveryAbility.Remove(removed[i]);
                    }
                }
                if (hitWithAoO.Count < allCellsConsideredForEveryAbility.Count)
                {
                    for (int i = 0; i < hitWithAoO.Count; i++)
                    {
                        allCellsConsideredForEveryAbility.Remove(hitWithAoO[i]);
                    }
                }

                // A forced destination replaces every scored option with that single entry.
                if(enemy.ForceMoveToThisCell != null)
                {
                    allCellsConsideredForEveryAbility = new List<CellToConsider>();
                    allCellsConsideredForEveryAbility.Add(enemy.ForceMoveToThisCell);
                }

                // The best entry is appended at the end; since the last entry may move even beyond
                // movPoints, the enemy always has a move to fall back on.
                allCellsConsideredForEveryAbility.Add(allCellsConsideredForEveryAbility[0]); // Add the best cell to the back of the queue so we always have a best movement spot in case the rest fail


                if (CombatEngineTIO.Instance.IsNewRound)
                {
                    // Give the player some time to read
                    yield return new WaitForSeconds(1.75f);
                }


                for (int i = 0; i < allCellsConsideredForEveryAbility.Count; i++)
                {
                    CellToConsider cellToConsider = allCellsConsideredForEveryAbility[i];
                    Cell cellToMoveTo = cellToConsider.Cell;
                    // Skips destinations held by some other unit; the enemy's own cell stays
                    // allowed.
                    if (!cellToMoveTo.IsTaken || cellToMoveTo.Unit == null || cellToMoveTo.Unit.CharacterClass == enemy)
                    {
                        path = enemy.StageObject.CharacterUnit.FindPath(allCells, cellToMoveTo);
                        while (CameraAnimManager.Instance.IsCombatCameraAnimating)
                        {
                            yield return null;
                        }

                        // Makes the whole think-and-wait phase last at least 0.4 scaled seconds
                        // from when planning began.
                        float timeLeft = 0.4f-(Time.fixedTime - timeStart);
                        if(timeLeft > 0)
                        {
                            yield return new WaitForSeconds(0.01f);
                            yield return new WaitForSeconds(timeLeft);
                        }
                        // Movement is off when the chosen skill forbids it or the enemy has no
                        // movement points.
                        bool preventMovement = (cellToConsider.AbilityToConsider != null && cellToConsider.AbilityToConsider.CombatDesire.Skill.PreventMovement) || movPoints == 0;
                        if (!preventMovement && cellToMoveTo != null && path.Count > 0) //if null and we can do the skill from where we are
                        {
                            // A move goes ahead only if the path fits in movPoints, except for the
                            // last entry, which is always allowed.
                            if(movPoints >= path.Count || i == allCellsConsideredForEveryAbility.Count - 1) // make sure our movement is possible or its forced
                            {
                                chosenCellToConsider = cellToConsider;
                                if (cellToMoveTo != enemy.StageObject.CharacterUnit.Cell)
                                {
                                    // The flag is set and the finish handler subscribed before
                                    // Move is called, so the handler can clear the flag whenever
                                    // the move finishes.
                                    mWaitForMovement = true;
                                    enemy.StageObject.CharacterUnit.Cell.UnMark();
                                    enemy.StageObject.CharacterUnit.UnitFinishedMoving += OnFinishedMoving;
                                    enemy.StageObject.CharacterUnit.Move(cellToMoveTo, path);
                                }
                                break;
                            }
                        }
                        // A forced destination is reached by sliding the enemy there over 1.3
                        // seconds, with the camera following unless the pan option is 1 or 3, and
                        // the loop waits until the cell changes.
                        if (enemy.ForceMoveToThisCell != null)
                        {
                            if (enemy.StageObject.Cell != enemy.ForceMoveToThisCell.Cell)
                            {
                                if(GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 3 && GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 1)
                                {
                                    CameraAnimManager.Instance.FollowObject(enemy.StageObject);
                                    yield return new WaitForSeconds(0.25f);
                                }
                                enemy.StageObject.MoveToNewLocationGradually(enemy.ForceMoveToThisCell.Cell, 1.3f, true);
                                while (enemy.StageObject.Cell != enemy.ForceMoveToThisCell.Cell)
                                {
                                    yield return true;
                                }
                                CameraAnimManager.Instance.FollowObject(null);
                            }
                            chosenCellToConsider = cellToConsider;
                            break;
                        }
                        // A skill that forbids movement is used from the current cell when that
                        // cell is the candidate.
                        if (preventMovement && cellToMoveTo == enemy.StageObject.Cell)
                        {
                            chosenCellToConsider = cellToConsider;
                            break;
                        }
                    }
                }
            }

            // Recorded before the wait, because OnFinishedMoving clears mWaitForMovement when the
            // walk ends.
            bool didWeMove = mWaitForMovement;

            float usefullTimeWaited = 0;
            // Waits for the move to finish but gives up after HACK_ABORT_WALK_TIME scaled seconds
            // of frame time, 8 by default.
            while (mWaitForMovement)
            {
                usefullTimeWaited += Time.deltaTime;
                if (usefullTimeWaited > TioAiFlow.HACK_ABORT_WALK_TIME)
                {
                    Debug.LogError("Something was making the enemy movement take a very long time! So stopping so we don't break (though we still might)");
                    break;
                }
                yield return null;
            }
            TioAiFlow.HACK_ABORT_WALK_TIME = 8;

            enemy.SetAnimFloat("Speed", 0);
            // A shorter pause follows a move and a longer one follows standing still, in scaled
            // seconds.
            if (didWeMove)
            {
                yield return new WaitForSeconds(0.25f);
            }
            else
            {
                yield return new WaitForSeconds(0.68f);
            }
            
            if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() != enemy)
            {
                Debug.LogError("Somehow we just tried to let a character act when it wasn't their turn. "+ enemy.CharacterInfo.FirstLastName);
            }
            else if (chosenCellToConsider == null || chosenCellToConsider.TargettedCell == null || chosenCellToConsider.AbilityToConsider == null || chosenCellToConsider.AbilityToConsider.CombatDesire == null || chosenCellToConsider.AbilityToConsider.CombatDesire.Skill == null || enemy.StageObject.EndTurnPrematurely || enemy.EndCurrentTurnAsap)
            {
                //AI cant do an action, so just end our turn
                yield return new WaitForSeconds(0.5f);
                Debug.Log("Ending AI turn early");
                if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == enemy)
                {
                    CombatEngineTIO.Instance.CanWeAdvanceToNextTurn = true;
                    // A dead enemy does not call AbilityFinished here.
                    if (enemy.IsAlive)
                    {
                        enemy.AbilityFinished();
                    }
                    else
                    {
                        Debug.Log("Ending our turn but not forcing the AI to end because it will be handled after the death anim plays");
                    }
                }
                else
                {
                    Debug.Log("tried to go to the next turn when it wasnt our turn " + enemy.CharacterInfo.FirstLastName);
                }
            }
            else
            {
                BaseSkill skillToUse = chosenCellToConsider.AbilityToConsider.CombatDesire.Skill; 
                // A wraith that moved uses the skill named "Wait" instead of the chosen one.
                if(didWeMove && enemy is WraithEnemyType)
                {
                    skillToUse = enemy.GetSkills().First((BaseSkill d) => d.IdName == "Wait");
                }
                if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() != enemy)
                {
                    Debug.LogError("Somehow it was not the current characters turn and we tried to do something! Ignoring ability");
                }
                else
                {
                    // Acting requires base HP above zero and the ability to attack; otherwise the
                    // turn is handed on.
                    if (enemy.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 0f && enemy.CanAttack)
                    {
                        // The target cell needs a unit, or a skill that can hit empty cells, or
                        // the obstacle fallback with the target exactly one cell away.
                        if (chosenCellToConsider.TargettedCell.Unit != null || skillToUse.CanTargetEmptyCell || (itsOkToAttackWithoutATarget && chosenCellToConsider.TargettedCell.GetDistance(enemy.StageObject.Cell) == 1))
                        {
                            // For ranged skills used with partial sight, a marker prefab is
                            // spawned at the target's center and registered with the engine.
                            if (chosenCellToConsider.LOS == AI_LINE_OF_SIGHT.PARTIAL)
                            {
                                if(chosenCellToConsider.TargettedCell.Unit != null && skillToUse.Range > 1)
                                {
                                    var partialBlockerPrefab = Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/HexPrefabs/PartialLineOfSight.prefab"), chosenCellToConsider.TargettedCell.Unit.GetCenterOfCharacter().position, Quaternion.identity);
                                    partialBlockerPrefab.GetComponent<PartialLoSBlockedCell>().Cell = chosenCellToConsider.TargettedCell;
                                    CombatEngineTIO.Instance.PartialLineOfSightObjects.Add(partialBlockerPrefab.GetComponent<PartialLoSBlockedCell>());
                                }
                            }
                            Debug.Log(skillToUse.IdName + " is being used");
                            // The skill is queued in the engine before DoAbility runs it on the
                            // target cell; the turn then ends through the ability's own finish.
                            CombatEngineTIO.Instance.SetQueuedAbility(skillToUse);
                            enemy.DoAbility(skillToUse.IdName, chosenCellToConsider.TargettedCell, false);
                        }
                        else
                        {
                            Debug.Log("Ending AI turn early because we couldnt attack");
                            CombatEngineTIO.Instance.CanWeAdvanceToNextTurn = true;
                            enemy.AbilityFinished();
                        }
                    }
                    else
                    {
                        Debug.Log("Ending AI turn early because we couldnt attack");
                        CombatEngineTIO.Instance.CanWeAdvanceToNextTurn = true;
                        enemy.AbilityFinished();
                    }
                }
            }

            // A forced destination lasts a single turn and is cleared once it has been used.
            if(enemy.ForceMoveToThisCell != null)
            {
                enemy.ForceNextMovementToCell(null);
            }
            // Restores normal time scale and hides the turn marker after the turn's action has
            // been issued.
            Time.timeScale = 1;
            enemy.StageObject.HideTurnIndicator();
        }
    }

    /// <summary>
    /// Works out how well c1 sees c2 and stores CLEAR, PARTIAL or BLOCKED in hasLineOfSight. A
    /// full-obstruction sum of 14 or more blocks, 8 to 13 is partial; only a clear result goes on
    /// to the finer checks below.
    /// </summary>
    private IEnumerator DoAiLineOfSightCheck(MyHexagon c1, MyHexagon c2, int numChecked, BaseEnemy enemy)
    {
        hasLineOfSight = AI_LINE_OF_SIGHT.CLEAR;
        int lineOfSightSum = CombatEngineTIO.Instance._DoLineOfSightCellToCellCalculations(c1, c2, ObstructionTypeEnum.FULL);
        if (lineOfSightSum >= 14)
        {
            hasLineOfSight = AI_LINE_OF_SIGHT.BLOCKED;
        }
        else if (lineOfSightSum >= 8)
        {
            hasLineOfSight = AI_LINE_OF_SIGHT.PARTIAL;
        }
        if (hasLineOfSight == AI_LINE_OF_SIGHT.CLEAR)
        {
            // Now we will go and check all the things in the way b/w us and the target 
            RaycastHit2D[] hits = Physics2D.LinecastAll(c1.transform.position, c2.transform.position);
            List<MyHexagon> objectsBlockingView = new List<MyHexagon>();
            foreach (var hit in hits)
            {
                MyHexagon h = hit.collider.GetComponent<MyHexagon>();
                Unit potentialUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(h);
                if ((h != null && h.Obstacle != null && h.Obstacle.ObstructionType != ObstructionTypeEnum.NONE) ||
                (potentialUnit != null && potentialUnit.ObstructionType != ObstructionTypeEnum.NONE && potentialUnit != enemy.StageObject && potentialUnit.CharacterClass.IsGoodGuy))
                {
                    objectsBlockingView.Add(h);
                }
            }
            // numChecked comes from the caller's iteration counter, so checks 0, 10, 20 and so on
            // each give up a frame to spread the cost.
            if(numChecked % 10 == 0)
            {
                yield return null;// give it a frame to let the game breathe every 10 of these
            }
            //Check to see if we intersect one of those things with a partial block
            for (int i = 0; i < objectsBlockingView.Count; i++)
            {
                // Blockers next to the viewing cell are ignored. A blocking unit only counts when
                // it stands next to the target and the partial-obstruction sum reaches 12; any
                // other blocker makes the sight partial.
                if (objectsBlockingView[i].GetDistance(c1) > 1)//ignore all things right next to cell1
                {
                    if (objectsBlockingView[i].Unit != null)
                    {
                        if (objectsBlockingView[i].GetDistance(c2) != 1)//units only count when they stand right next to the target
                        {
                            continue;
                        }
                        lineOfSightSum = CombatEngineTIO.Instance._DoLineOfSightCellToCellCalculations(c1, c2, ObstructionTypeEnum.PARTIAL);
                        if (lineOfSightSum < 12)
                        {
                            continue;
                        }
                    }
                    hasLineOfSight = AI_LINE_OF_SIGHT.PARTIAL;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false only for a skill that forbids movement and cannot target an empty cell or its
    /// caster, and then only when no living party member is within its range of the caster; every
    /// other case, null included, returns true.
    /// </summary>
    public static bool IsPotentialAbilityInRangeAndPreventingMovement(BaseSkill skillToUse)
    {
        if (skillToUse != null)
        {
            if (skillToUse.PreventMovement && !skillToUse.CanTargetEmptyCell && !skillToUse.CanTargetSelf)
            {
                IList<BaseClass> people = PartyManager.Instance.GetCurrentAliveParty();
                for (int i = 0; i < people.Count; i++)
                {
                    if (people[i].StageObject.Cell.GetDistance(skillToUse.Caster.StageObject.Cell) <= skillToUse.Range)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the living members of people within the skill's range of the enemy whose straight
    /// run of cells has no line-of-sight blocker and who pass the skill's own AI target check.
    /// </summary>
    private List<BaseClass> GetPotentialTargets(List<BaseClass> people, BaseSkill skillToUse, BaseEnemy enemy)
    {
        List<BaseClass> targets = new List<BaseClass>();
        bool isTargettingEnemies = people.Count > 0 && !(people[0] is BaseEnemy);
        for (int i = 0; i < people.Count; i++)
        {
            if (!people[i].IsAlive)
            {
                //do nothing 
            }
            else if (people[i].StageObject.CharacterUnit.Cell.GetDistance(enemy.StageObject.CharacterUnit.Cell) <= skillToUse.Range)
            {
                bool add = true;
                List<Cell> between = CombatEngineTIO.Instance.CellGrid.GetCellsBetween(enemy.StageObject.CharacterUnit.Cell, people[i].StageObject.Cell);
                for (int j = 0; j < between.Count; j++)
                {
                    if (between[j].CheckIfBlocksLineOfSight())
                    {
                        add = false;
                        break;
                    }
                }
                if (add)
                {
                    if (skillToUse.CheckIfCanAiTarget(people[i]))
                    {
                        targets.Add(people[i]);
                    }
                }
            }
        }
        return targets;
    }

    public void Update()
    {

    }

    /// <summary>
    /// Handles the end of a move started by the coroutine: it unsubscribes itself so it fires once
    /// per move and clears mWaitForMovement, which lets the waiting loop go on.
    /// </summary>
    private void OnFinishedMoving(object sender, EventArgs e)
    {
        Unit unit = sender as Unit;
        unit.UnitFinishedMoving -= OnFinishedMoving;
        mSkipTurn = true;
        mWaitForMovement = false;
    }

    /// <summary>
    /// Reverses the caller's path in place, then walks it, charging 110 usefulness to each cell for
    /// every opponent in enemyUnits that was adjacent at the previous step but not at this one.
    /// </summary>
    private IEnumerator CheckForAttackOfOpportunity(List<Cell> path, IList<BaseClass> enemyUnits, BaseEnemy enemy)
    {
        List<BaseClass> preceedingNeighbourhood = new List<BaseClass>();
        path.Reverse();
        List<Cell> neighbours = enemy.StageObject.CharacterUnit.Cell.GetNeighbours();
        for (int i = 0; i < neighbours.Count; i++)
        {
            for (int j = 0; j < enemyUnits.Count; j++)
            {
                if (enemyUnits[j].StageObject.CharacterUnit.Cell == neighbours[i])
                {
                    preceedingNeighbourhood.Add(enemyUnits[j]);
                    break;
                }
            }
        }
        float totalSub = 0;
        for (int i = 0; i < path.Count; i++)
        {
            Cell c = path[i];
            List<BaseClass> newNeighbourhood = new List<BaseClass>();
            neighbours = c.GetNeighbours();
            for (int j = 0; j < neighbours.Count; j++)
            {
                for (int k = 0; k < enemyUnits.Count; k++)
                {
                    if (enemyUnits[k].StageObject.CharacterUnit.Cell == neighbours[j])
                    {
                        newNeighbourhood.Add(enemyUnits[k]);
                        break;
                    }
                }
            }
            // Cells also lose the running total of repeat charges: a cell already in the marked
            // list adds 110 to totalSub, so every later cell on the path pays it too. For example,
            // a repeat charge on step 2 costs step 2 110 and each later step another 110.
            c.Usefullness -= totalSub;
            for (int j = 0; j < preceedingNeighbourhood.Count; j++)
            {
                if (!newNeighbourhood.Contains(preceedingNeighbourhood[j]))
                {
                    if (cellsMarkedForAttackOfOpportunities.Contains(c))
                    {
                        totalSub += 110;
                        c.Usefullness -= 110;
                    }
                    else
                    {
                        c.Usefullness -= 110;
                        cellsMarkedForAttackOfOpportunities.Add(c);
                    }
                }
            }
            // The neighbourhood of this step becomes the baseline for comparing the next step.
            preceedingNeighbourhood = newNeighbourhood;
        }
        yield return null;
    }
}
