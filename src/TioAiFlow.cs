/*
 * Runs one AI-controlled character's combat turn as a coroutine. Play(CellGrid, BaseClass)
 * prepares grid state and starts Play(BaseEnemy). That coroutine scores every reachable cell for
 * every usable skill and target, falls back to attacking an obstacle or walking toward the party
 * when nothing scores, and filters candidates by attack-of-opportunity risk. It then moves and
 * either fires the chosen skill or ends the turn. The stages share fields: allCells for
 * pathfinding, hasLineOfSight, which DoAiLineOfSightCheck writes and the caller reads straight
 * after, and mWaitForMovement, which OnFinishedMoving clears to release the post-move wait. The
 * static CellValueFor helpers return scores for knockback, charge and arc placements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TIO.Quests;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Player whose turn logic lives in coroutines, so the Play override returns at once and
/// IsRunning tracks whether the coroutine is still working.
/// </summary>
public class TioAiFlow : Player
{
    public TioAiFlow()
    {
        _rnd = new System.Random();
    }

    /// <summary>
    /// Entry point for an AI turn: puts the grid into its AI-turn state, records the grid for the
    /// coroutine, clears the movement wait flag and ensures the unit has a cell before starting the
    /// planning coroutine.
    /// </summary>
    public override void Play(CellGrid cellGrid, BaseClass character)
    {
        // Set before any yield, so anything polling IsRunning sees the turn as busy from the first
        // frame; it is cleared only at the very end of the coroutine.
        IsRunning = true;
        cellGrid.CellGridState = new CellGridStateAiTurn(cellGrid);
        _cellGrid = cellGrid;
        mWaitForMovement = false;

        // A unit without a cell is snapped to the grid cell nearest its world position, because
        // the marking below and every distance and path check in the coroutine start from this
        // cell.
        if (character.StageObject.CharacterUnit.Cell == null)
        {
            character.StageObject.CharacterUnit.Cell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(
                character.StageObject.transform.position, true);
            character.StageObject.transform.position = character.StageObject.transform.position;
        }

        character.StageObject.CharacterUnit.Cell.MarkAsCurrentTurn(character.IsGoodGuy, true);
        // A fresh list each turn, so attack-of-opportunity penalties recorded by
        // CheckForAttackOfOpportunity do not carry into the next turn.
        cellsMarkedForAttackOfOpportunities = new List<Cell>();

        // The cast uses 'as', so a character that is not a BaseEnemy reaches the coroutine as
        // null.
        StartCoroutine(Play(character as BaseEnemy));
    }

    /// <summary>
    /// Decides and carries out the turn in stages, yielding so frames keep rendering. The stages
    /// are: wait for scripted scenes, gather candidate cells, score skill/target/cell triples, fall
    /// back when nothing scores, filter by attacks of opportunity, move, wait for movement, then
    /// use the skill or end the turn.
    /// </summary>
    private IEnumerator Play(BaseEnemy enemy)
    {
        Debug.Log(enemy.CharacterInfo.FirstLastName + " is starting their turn (AI)");

        // Combat speed applies through timeScale for the whole turn, so every WaitForSeconds delay
        // below shrinks or stretches with it; it is set back to 1 near the end of the non-taunted
        // branch.
        Time.timeScale = CombatEngineTIO.Instance.CombatSpeed;
        yield return new WaitForEndOfFrame();

        // Holds the turn while a scripted-scene panel is open, checking again every frame.
        while (QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() != null)
        {
            yield return null;
        }

        var isCharmed = enemy.HasDebuff(ResistType.CHARM);

        // A taunted character that can attack does no planning here. It waits for the turn to pass
        // to someone else, and after four seconds of Time.time it forces the turn to advance so
        // combat cannot stall.
        if (enemy.HasDebuff(ResistType.TAUNT) && enemy.CanAttack)
        {
            var timeStuckForTooLong = Time.time;
            while (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == enemy)
            {
                if (Time.time - timeStuckForTooLong > 4f)
                {
                    Debug.Log("We are taunted and taking too long to make a move");
                    // Letting the engine advance and finishing the ability moves the turn on even
                    // though the taunted unit never acted.
                    CombatEngineTIO.Instance.CanWeAdvanceToNextTurn = true;
                    enemy.AbilityFinished();
                    break;
                }

                yield return null;
            }
        }
        else
        {
            var restrained = enemy.HasDebuff(ResistType.RESTRAIN);

            // Restrained characters get zero movement points. This limits candidate cells to
            // distance 0 and later makes notMoving true during execution.
            var movPoints = restrained ? 0 : enemy.MovementPoints;

            // allCells is rebuilt every turn from combat-valid, targetable cells and is the cell
            // set passed to every FindPath call, so cells excluded here can never be on a path.
            allCells = new List<Cell>();

            var cellsWithinRange = new List<Cell>();

            if (_cellGrid != null && _cellGrid.Cells != null)
            {
                for (var i = 0; i < _cellGrid.Cells.Count; i++)
                {
                    if (_cellGrid.Cells[i] != null)
                        if (_cellGrid.Cells[i].ValidHexInCombat)
                            if (!_cellGrid.Cells[i].ForceUntargettable)
                            {
                                allCells.Add(_cellGrid.Cells[i]);

                                // Straight hex distance from the unit's cell: with 4 movement
                                // points, a cell 4 hexes away is included and one 5 away is not.
                                // Obstacles can still make the real path longer, which is
                                // rechecked against path length later.
                                if (_cellGrid.Cells[i].GetDistance(enemy.StageObject.CharacterUnit.Cell) <= movPoints)
                                {
                                    cellsWithinRange.Add(_cellGrid.Cells[i]);
                                }
                            }
                }
            }

            Debug.Log("AI is working with " + allCells.Count + " cells and " + cellsWithinRange.Count +
                      " are within targeting range potentially");


            PartyManager.Instance.GetCurrentAliveParty();
            // Party sorted by how much this enemy hates each member. The order matters because
            // party[0] is the walk-toward target in the movement fallback.
            var party = PartyManager.Instance.GetCurrentAlivePartySortedByMostHated(enemy);

            try
            {
                // Drops frozen members, but the count check stops removals once one member
                // remains, so this loop never empties the list. With three frozen members, the
                // first two are removed and the last stays. RemoveAt(i--) re-examines the index
                // the next element shifted into.
                for (var i = 0; i < party.Count(); i++)
                {
                    if (party.Count() <= 1) break;

                    if (party[i].HasDebuff(ResistType.FREEZE))
                    {
                        party.RemoveAt(i--);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }

            // Appending the current cell makes staying put a candidate even if the filters above
            // left it out.
            cellsWithinRange.Add(enemy.StageObject.Cell);

            //determine our orders
            var timeStart = Time.fixedTime;
            // abilitiesToConsider groups cells per action/target pair, while
            // allCellsConsideredForEveryAbility is the flat list that every later stage sorts,
            // filters and executes.
            var abilitiesToConsider = new List<AbilityToConsider>();
            var allCellsConsideredForEveryAbility = new List<CellToConsider>();

            // Skill desires come from the enemy's own AI; entries with no skill or still on
            // cooldown are dropped before any scoring.
            var aiActions = enemy.DoCombatAi();
            aiActions.RemoveAll(ss => ss.Skill == null || ss.Skill.RoundsTillUsable > 0);

            var numAiCheckCounter = 0;
            // Characters that cannot attack skip scoring entirely and reach the fallback below
            // with an empty candidate list.
            if (enemy.CanAttack)
            {
                var allPotentialTargets = new List<BaseClass>();

                //if we are charmed then we dont want players in the target list
                if (!isCharmed)
                {
                    allPotentialTargets.AddRange(new List<BaseClass>(party));
                }

                // Enemy-side characters are always added so they can be buff targets; party
                // members are added only when not charmed.
                allPotentialTargets.AddRange(new List<BaseClass>(CombatEngineTIO.Instance.GetEnemiesAsBaseClass()));

                if (enemy.HasDebuff(ResistType.RESTRAIN))
                {
                    // Restrained characters drop movement-type abilities before the target loop.
                    aiActions.RemoveAll(d => d.Skill.IsMovementTypeAbility);
                }

                Debug.Log("Checking targets...");
                for (var j = 0; j < allPotentialTargets.Count; j++)
                {
                    var potentialTarget = allPotentialTargets[j];

                    // A target flagged to be ignored is skipped only when other targets exist, so
                    // a lone target is always evaluated.
                    if (allPotentialTargets.Count > 1 && potentialTarget.ShouldAiIgnoreThisTarget())
                    {
                        continue;
                    }

                    for (var k = 0; k < aiActions.Count; k++)
                    {
                        var aiAction = aiActions[k];


                        // Pairs actions with targets. Against a good-guy target while not charmed,
                        // buff actions are skipped and the rest go through. For any other target,
                        // or whenever charmed, only buff actions go through, and a buff that
                        // cannot target self is skipped for the character itself unless charmed.
                        if (potentialTarget.IsGoodGuy && !isCharmed
                                ? aiAction.Type == AiCombatDesireType.BuffUnit
                                : aiAction.Type != AiCombatDesireType.BuffUnit ||
                                  (!aiAction.Skill.CanTargetSelf && potentialTarget == enemy && !isCharmed))
                        {
                            continue;
                        }

                        var abilityToConsider = new AbilityToConsider();
                        abilityToConsider.CombatDesire = aiAction;
                        abilityToConsider.PrimaryTarget = potentialTarget;

                        // A candidate cell at exactly this distance from the target gets a 1.2
                        // multiplier below.
                        var desiredDistance = enemy.GetPreferredDistance(aiAction.Skill);

                        var iteration = 0;

                        for (var cellIter = 0; cellIter < cellsWithinRange.Count; cellIter++)
                        {
                            Cell c = cellsWithinRange[cellIter];

                            // Actions flagged CanStillAttackWithoutTarget bypass these gates. The
                            // gates reject occupied cells other than the current one, moving for a
                            // skill that forbids movement, a target missing the required debuff,
                            // and charmed targets.
                            if (!aiAction.CanStillAttackWithoutTarget)
                            {
                                if ((abilityToConsider.CombatDesire.Skill.PreventMovement &&
                                     c != enemy.StageObject.Cell) ||
                                    (c.IsTaken && c != enemy.StageObject.Cell))
                                    continue;

                                if (aiAction.RequireDebuffOnTarget != ResistType.NONE)
                                    if (!potentialTarget.HasDebuff(aiAction.RequireDebuffOnTarget))
                                        continue;

                                if (potentialTarget.HasDebuff(ResistType.CHARM)) continue;
                            }

                            // The counter passes values 0 to 20 and trips on 21, then resets, so
                            // the coroutine yields one frame every 22 cell checks and spreads the
                            // nested target/action/cell loops across frames.
                            if (numAiCheckCounter++ > 20)
                            {
                                numAiCheckCounter = 0;
                                yield return null;
                            }

                            var cellToOtherCellDist = c.GetDistance(abilityToConsider.PrimaryTarget.StageObject.Cell);
                            // Ranged and spell damage skills count as split-hex projectiles unless
                            // the enemy is channelling; from a cell next to an opponent, their
                            // usable range collapses to 1.
                            var isThisASplitHexProjectile = !enemy.IsChanneling() && (abilityToConsider.CombatDesire.Skill.CurrentSkillTypeClassification ==
                                                        SkillTypeClassification.RANGE_DMG ||
                                                        abilityToConsider.CombatDesire.Skill
                                                            .CurrentSkillTypeClassification ==
                                                        SkillTypeClassification.SPELL_DMG);

                            // Example: a Range 6 ranged skill from a cell with an adjacent
                            // opponent gets maxRange 1, so only targets one hex away qualify from
                            // that cell.
                            var maxRange = isThisASplitHexProjectile && (c.GetNeighbourOpponents().Count > 0)
                                ? 1
                                : abilityToConsider.CombatDesire.Skill.Range;

                            //prevent movement that doesnt result in attack option
                            if (abilityToConsider.CombatDesire.Skill.PreventMovement && c != enemy.StageObject.Cell &&
                                cellToOtherCellDist > maxRange)
                                continue;

                            //attackAndMoveAction consider
                            if (aiAction.CanStillAttackWithoutTarget ||
                                (cellToOtherCellDist >= abilityToConsider.CombatDesire.Skill.MinRange
                                 && cellToOtherCellDist <= maxRange
                                 && abilityToConsider.CombatDesire.Skill.CheckIfCanAiTarget(
                                     abilityToConsider.PrimaryTarget)
                                 || enemy.IsChanneling()))
                            {
                                // Reached when the action needs no target, or the target is
                                // between MinRange and maxRange and passes CheckIfCanAiTarget.
                                // Because && binds tighter than ||, channelling alone also passes.
                                // The cell must then be standable or be the current cell.
                                if (c.CanWeStandHere || c == enemy.StageObject.Cell)
                                {
                                    if (enemy.IsCellViableToAttack(c, abilityToConsider.CombatDesire.Skill,
                                            potentialTarget))
                                    {
                                        // Path over allCells. An empty path is only accepted for
                                        // the current cell, where no movement is needed.
                                        var path = enemy.StageObject.CharacterUnit.FindPath(allCells, c);

                                        if (path.Count > 0 || c == enemy.StageObject.Cell)
                                        {
                                            // A path of N cells needs at least N movement points;
                                            // for example, a 5-cell path with 4 points is
                                            // rejected.
                                            if (c == enemy.StageObject.Cell.GetDistance(c) <= 1 || movPoints >= path.Count)
                                            {
                                                // Skills with range 50 or more skip the geometric
                                                // test and count as clear. DoAiLineOfSightCheck
                                                // returns nothing; it writes the hasLineOfSight
                                                // field that the try block reads right after.
                                                if (maxRange < 50)
                                                {
                                                    DoAiLineOfSightCheck((MyHexagon) c,
                                                        (MyHexagon) potentialTarget.StageObject.Cell, iteration++,
                                                        enemy);
                                                }
                                                else
                                                {
                                                    hasLineOfSight = AI_LINE_OF_SIGHT.CLEAR;
                                                }

                                                try
                                                {
                                                    if (hasLineOfSight != AI_LINE_OF_SIGHT.BLOCKED)
                                                    {
                                                        var cellToConsider = new CellToConsider();
                                                        cellToConsider.Cell = c;
                                                        cellToConsider.AbilityToConsider = abilityToConsider;
                                                        cellToConsider.TargettedCell = potentialTarget.StageObject.Cell;
                                                        // The base score is the desire's preference plus the
                                                        // skill's bonus, and the multipliers after it scale
                                                        // that sum. Example: preference 10 plus bonus 2
                                                        // gives 12. Partial sight makes it 3.6, the
                                                        // preferred distance makes it 4.32, and a flanked
                                                        // target makes it about 5.18.
                                                        cellToConsider.Usefullness =
                                                            aiAction.PreferenceScore;
                                                        cellToConsider.Usefullness +=
                                                            abilityToConsider.CombatDesire.Skill.DesireToUseBonus;
                                                        cellToConsider.LOS = hasLineOfSight;

                                                        if (hasLineOfSight == AI_LINE_OF_SIGHT.PARTIAL)
                                                        {
                                                            cellToConsider.Usefullness *= 0.3f;
                                                        }

                                                        if (cellToOtherCellDist == desiredDistance)
                                                        {
                                                            cellToConsider.Usefullness *= 1.2f;
                                                        }

                                                        if (potentialTarget.StageObject.IsFlanked)
                                                        {
                                                            cellToConsider.Usefullness *= 1.2f;
                                                        }

                                                        // Acting from the current cell without moving is
                                                        // favoured fivefold, except for split-hex
                                                        // projectiles, which have their own rule below.
                                                        if (c == enemy.StageObject.Cell && !isThisASplitHexProjectile)
                                                        {
                                                            cellToConsider.Usefullness *= 5;
                                                        }

                                                        // A split-hex projectile fired from the current cell
                                                        // at an adjacent target is scaled by 0.25 for
                                                        // characters with TacticalRetreat and by 3 for all
                                                        // others.
                                                        if (isThisASplitHexProjectile && cellToOtherCellDist == 1 &&
                                                            cellToConsider.Cell == enemy.StageObject.Cell)
                                                        {
                                                            if (enemy.HasTrait(CharacterTrait.TacticalRetreat))
                                                            {
                                                                cellToConsider.Usefullness *= 0.25f;
                                                            }
                                                            else
                                                            {
                                                                cellToConsider.Usefullness *= 3;
                                                            }
                                                        }

                                                        // When adjacent, the cell across the target from
                                                        // this cell is looked up. If a non-good-guy unit
                                                        // stands there, the target is sandwiched and the
                                                        // score is multiplied by 3.5.
                                                        if (c.GetDistance(cellToConsider.TargettedCell) == 1)
                                                        {
                                                            var cellBehindUs =
                                                                cellToConsider.TargettedCell.GetCelInDirection(
                                                                    Hexagon.GetHexDirection(c,
                                                                        cellToConsider.TargettedCell));
                                                            if (cellBehindUs != null && cellBehindUs.Unit != null &&
                                                                !cellBehindUs.Unit.CharacterClass.IsGoodGuy)
                                                            {
                                                                cellToConsider.Usefullness *= 3.5f;
                                                            }
                                                        }

                                                        // The enemy's own viability factor can scale or zero
                                                        // the score. A zero here, like the PreventMovement
                                                        // rule below for any cell but the current one, drops
                                                        // the candidate at the positive-score check.
                                                        cellToConsider.Usefullness *= enemy.ConsiderTargetViabilityFromCell(
                                                            abilityToConsider.CombatDesire.Skill, c,
                                                            potentialTarget);

                                                        if (abilityToConsider.CombatDesire.Skill.PreventMovement)
                                                        {
                                                            cellToConsider.Usefullness *= c == enemy.StageObject.Cell ? 1 : 0;
                                                        }

                                                        if (cellToConsider.Usefullness > 0)
                                                        {
                                                            abilityToConsider.Cells.Add(cellToConsider);
                                                            allCellsConsideredForEveryAbility.Add(cellToConsider);
                                                        }
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    Debug.LogError("had an issue when checking a cells usefullness : " +
                                                                   e);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The ability is recorded even when none of its cells scored; only the
                        // flat list drives the choice.
                        abilitiesToConsider.Add(abilityToConsider);
                    }
                }

                Debug.Log("Finished checking targets");
            }

            // Set only by the obstacle fallback. It later lets the skill fire at a target cell
            // with no unit, provided that cell is adjacent.
            var itsOkToAttackWithoutATarget = false;
            // Fallbacks run only when no skill/target/cell scored above zero, which includes every
            // turn where the enemy cannot attack.
            if (allCellsConsideredForEveryAbility.Count == 0)
            {
                var aggroObstacles = new List<CombatGridObstacle>();

                // Collects targetable obstacles from the grid's avoided cells. TryGetComponent
                // fetches the CombatGridObstacle on the same GameObject before IsTargettable is
                // read.
                for (var i = 0; i < _cellGrid.CellsToAvoid.Count; i++)
                {
                    var avoidedCell = _cellGrid.CellsToAvoid[i];
                    if (avoidedCell != null)
                        if (avoidedCell.OccupyingObject is CombatGridObstacle)
                            if ((avoidedCell.OccupyingObject as CombatGridObstacle).gameObject
                                .TryGetComponent<CombatGridObstacle>(out CombatGridObstacle obs))
                                if (obs.IsTargettable)
                                    aggroObstacles.Add(obs);
                }

                if (aggroObstacles.Count > 0)
                {
                    // The closest obstacle by hex distance comes first, and only that one is
                    // attacked. Attacking it requires an AttackOfOpportunitySkill, which becomes
                    // the skill used.
                    aggroObstacles = aggroObstacles.OrderBy(d => d.Hex.GetDistance(enemy.StageObject.Cell)).ToList();
                    if (enemy.AttackOfOpportunitySkill != null)
                    {
                        //we want to attack the closest obstacle, figure out how to sit next to it
                        var neighbours = aggroObstacles[0].Hex.GetValidCellNeighbours();
                        // If already adjacent, the only option is to stay put. Otherwise the
                        // options are unoccupied neighbours whose path length fits in movPoints.
                        if (neighbours.Contains(enemy.StageObject.Cell))
                        {
                            neighbours = new List<Cell>();
                            neighbours.Add(enemy.StageObject.Cell);
                        }
                        else
                        {
                            neighbours.RemoveAll(d => d.Unit != null);
                            for (var i = 0; i < neighbours.Count; i++)
                            {
                                var path = enemy.StageObject.CharacterUnit.FindPath(allCells, neighbours[i]);
                                if (movPoints < path.Count)
                                {
                                    neighbours.RemoveAt(i--);
                                }
                            }
                        }


                        if ((neighbours.Count > 0) && enemy.AttackOfOpportunitySkill != null)
                        {
                            // This second filter compares against enemy.MovementPoints rather than
                            // movPoints and also drops neighbours whose path came back empty.
                            for (var i = 0; i < neighbours.Count; i++)
                            {
                                var path = enemy.StageObject.CharacterUnit.FindPath(allCells, neighbours[i]);
                                var numSteps = path.Count;
                                // A path of length zero is rejected here unless the neighbour is
                                // the enemy's own cell, which needs no movement.
                                if ((numSteps == 0 && neighbours[i] != enemy.StageObject.Cell) ||
                                    numSteps > enemy.MovementPoints)
                                {
                                    neighbours.RemoveAt(i--);
                                }
                            }

                            if (neighbours.Count > 0)
                            {
                                // A synthetic melee desire with no primary target. A random
                                // qualifying neighbour becomes the cell, the obstacle's hex the
                                // target cell, and 99999 the score.
                                var atk = new AiCombatDesire(AiCombatDesireType.MeleeAttack,
                                    enemy.AttackOfOpportunitySkill, 1f);

                                var atc = new AbilityToConsider();
                                atc.CombatDesire = atk;
                                atc.PrimaryTarget = null;
                                var randomCell = neighbours[UnityEngine.Random.Range(0, neighbours.Count)];
                                var ai = new CellToConsider();
                                ai.Cell = randomCell;
                                ai.Usefullness = 99999;
                                ai.TargettedCell = aggroObstacles[0].Hex;
                                ai.AbilityToConsider = atc;
                                allCellsConsideredForEveryAbility.Add(ai);

                                itsOkToAttackWithoutATarget = true;
                                Debug.Log("Going to attack an obstacle");
                            }
                        }
                    }
                }

                // Still nothing, so the enemy walks toward party[0]. The cell in cellsWithinRange
                // closest to that member is taken, its path is reversed and trimmed to the first
                // movPoints entries, and the last kept entry becomes the destination. Example: a
                // 7-cell path with 3 points keeps entries 0 to 2 and picks entry 2.
                if (allCellsConsideredForEveryAbility.Count == 0)
                {
                    Debug.Log(
                        "no cells to consider for abilities, might just move or stay still instead");

                    var randomFallbackCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(
                        party[0].StageObject.Cell.transform.position, true, cellsWithinRange);


                    {
                        if (randomFallbackCell != null)
                        {
                            var path = enemy.StageObject.CharacterUnit.FindPath(allCells,
                                randomFallbackCell);
                            path.Reverse();

                            // RemoveAt(i--) keeps removing at index movPoints until the list is
                            // exactly that long.
                            for (var i = 0; i < path.Count; i++)
                            {
                                if (i >= movPoints)
                                {
                                    path.RemoveAt(i--);
                                }
                            }

                            if (path.Count == 0)
                            {
                                randomFallbackCell = null;
                            }
                            else
                            {
                                randomFallbackCell = path[path.Count - 1];
                            }
                        }

                        // This entry has no AbilityToConsider, so after any movement the
                        // end-of-turn checks take the early-end branch instead of using a skill.
                        // With no reachable fallback cell, the current cell is used.
                        if (randomFallbackCell != null)
                        {
                            var cons = new CellToConsider();
                            cons.Cell = randomFallbackCell;
                            cons.Usefullness = 99999;
                            cons.TargettedCell = randomFallbackCell;
                            cons.AbilityToConsider = null;
                            allCellsConsideredForEveryAbility.Add(cons);
                        }

                        else
                        {
                            var cons = new CellToConsider();
                            cons.Cell = enemy.StageObject.Cell;
                            cons.Usefullness = 99999;
                            cons.TargettedCell = cons.Cell;
                            cons.AbilityToConsider = null;
                            allCellsConsideredForEveryAbility.Add(cons);
                        }
                    }
                }
            }


            Debug.Log("Took " + (Time.fixedTime - timeStart) + " ms to calculate AI");

            // Waits for any camera focus to finish before acting, polling every 0.01 seconds of
            // scaled time.
            while (CameraAnimManager.Instance.IsCameraFocusingOnSpot())
            {
                yield return new WaitForSeconds(0.01f);
            }

            // With primal instincts, the good-guy target with the lowest current HP among all
            // candidates becomes prey. Adding 999999 to its entries outranks every other score,
            // including the 99999 fallbacks. Prey-hunters also keep single-hit AoO entries later.
            if (enemy.HasPrimalInstincts)
            {
                BaseClass prey = null;
                for (var i = 0; i < allCellsConsideredForEveryAbility.Count; i++)
                {
                    if (allCellsConsideredForEveryAbility[i].TargettedCell.Unit != null &&
                        allCellsConsideredForEveryAbility[i].TargettedCell.Unit.CharacterClass.IsGoodGuy)
                    {
                        if (prey == null ||
                            allCellsConsideredForEveryAbility[i].TargettedCell.Unit.CharacterClass.GetCurrentSubStat(
                                CharacterEnums.CharacterSubStats.HP) <
                            prey.GetCurrentSubStat(CharacterEnums.CharacterSubStats.HP))
                            prey = allCellsConsideredForEveryAbility[i].TargettedCell.Unit.CharacterClass;
                    }
                }

                if (prey != null)
                {
                    for (var i = 0; i < allCellsConsideredForEveryAbility.Count; i++)
                    {
                        if (allCellsConsideredForEveryAbility[i].TargettedCell.Unit.CharacterClass == prey)
                        {
                            allCellsConsideredForEveryAbility[i].Usefullness += 999999;
                        }
                    }
                }
            }

            // The default choice is captured before sorting, so when no entry is accepted below it
            // is the first-added candidate, not the best one.
            CellToConsider chosenCellToConsider = allCellsConsideredForEveryAbility[0];

            if (enemy.CanAttack)
            {
                allCellsConsideredForEveryAbility = allCellsConsideredForEveryAbility.OrderByDescending(or => or.Usefullness)
                    .ToList();

                //make sure the highest scores are shuffled
                var sameCellScores = new List<CellToConsider>();
                // The leading run of equal top scores is shuffled back into place, so ties are
                // broken at random. Example: scores 12, 12, 12, 8 shuffle the three 12s and leave
                // 8 fourth.
                var cellScore = allCellsConsideredForEveryAbility[0].Usefullness;
                for (var j = 0; j < allCellsConsideredForEveryAbility.Count; j++)
                {
                    if (allCellsConsideredForEveryAbility[j].Usefullness != cellScore)
                        break;

                    sameCellScores.Add(allCellsConsideredForEveryAbility[j]);
                }

                Utility.Shuffle(sameCellScores);
                allCellsConsideredForEveryAbility.RemoveRange(0, sameCellScores.Count);
                allCellsConsideredForEveryAbility.InsertRange(0, sameCellScores);

                var path = new List<Cell>();

                var hitWithAOO = new List<CellToConsider>();
                var removed = new List<CellToConsider>();
                var passedTest = true;
                var globYo = 0;

                // Checks at most the first ten entries for attacks of opportunity, skipping
                // entries for the current cell. passedTest starts true and is only ever set false,
                // so the loop stops at the first moving candidate only if no earlier one
                // triggered; after a trigger, every remaining entry of the ten is checked.
                for (var i = 0; i < 10; i++)
                {
                    globYo++;
                    if (i >= allCellsConsideredForEveryAbility.Count)
                        break;
                    var cellToConsider = allCellsConsideredForEveryAbility[i];

                    if (cellToConsider.Cell == enemy.StageObject.Cell)
                        continue;

                    var willBeHitWithAOO = false;

                    //START ATTACK OF OPPOPRTUNITY CODE
                    path = enemy.StageObject.CharacterUnit.FindPath(allCells, cellToConsider.Cell);
                    // Reversing and then walking from the last index down visits the path in the
                    // order FindPath returned it.
                    path.Reverse();
                    // enemyUnits starts as the opponents adjacent to the current cell and grows
                    // with every opponent the path comes next to.
                    var enemyUnits = enemy.StageObject.Cell.GetNeighbourOpponents(true, enemy.StageObject.Cell);
                    bool done = false;
                    // At each step, a tracked opponent that is no longer adjacent would get a free
                    // hit. The first such departure marks the candidate for hitWithAOO. A second
                    // departure moves it to removed instead and stops the walk, through done,
                    // since the inner break only leaves the foreach.
                    for (var pas = path.Count - 1; pas >= 0; pas--)
                    {
                        var cell = path[pas];
                        var newBoyz = cell.GetNeighbourOpponents(true, cell);
                        foreach (var unit in enemyUnits)
                        {
                            if (enemyUnits.Contains(unit))
                            {
                                if (!newBoyz.Contains(unit))
                                {
                                    if (willBeHitWithAOO)
                                    {
                                        willBeHitWithAOO = false;
                                        done = true;
                                        removed.Add(cellToConsider);
                                        break;
                                    }

                                    willBeHitWithAOO = true;
                                    passedTest = false;
                                }
                            }
                        }

                        foreach (var nn in newBoyz)
                        {
                            if (!enemyUnits.Contains(nn))
                            {
                                enemyUnits.Add(nn);
                            }
                        }

                        if (done)
                        {
                            break;
                        }
                    }

                    if (willBeHitWithAOO)
                    {
                        hitWithAOO.Add(cellToConsider);
                    }

                    //END ATTACK OF OPPOPRTUNITY CODE

                    if (passedTest)
                    {
                        break;
                    }
                }

                // Removal happens only when it would leave at least one entry; if every entry was
                // marked, all are kept. Single-hit entries are removed the same way unless the
                // enemy has primal instincts.
                Debug.Log("removed = " + removed.Count + "    hitWithAOO = " + hitWithAOO.Count);
                //remove any cells that would be hit with AOOs
                if (removed.Count < allCellsConsideredForEveryAbility.Count)
                {
                    for (var i = 0; i < removed.Count; i++)
                    {
                        allCellsConsideredForEveryAbility.Remove(removed[i]);
                    }
                }

                if (!enemy.HasPrimalInstincts)
                    if (hitWithAOO.Count < allCellsConsideredForEveryAbility.Count)
                    {
                        for (var i = 0; i < hitWithAOO.Count; i++)
                        {
                            allCellsConsideredForEveryAbility.Remove(hitWithAOO[i]);
                        }
                    }

                //force move is mainly for special scripted situations
                if (enemy.ForceMoveToThisCell != null)
                {
                    // A forced move replaces every candidate with the scripted entry.
                    allCellsConsideredForEveryAbility = new List<CellToConsider>();
                    allCellsConsideredForEveryAbility.Add(enemy.ForceMoveToThisCell);
                }

                // The top entry is appended again as the last one. The execution loop accepts the
                // last entry even when its path is longer than movPoints, so the best choice gets
                // a final attempt.
                allCellsConsideredForEveryAbility.Add(allCellsConsideredForEveryAbility[0]);
                // At the start of a new round the AI pauses before acting, for a shorter time
                // under OPTIMIZATION_TEST.
                if (CombatEngineTIO.Instance.IsNewRound)
                {
                    if (Boot.OPTIMIZATION_TEST)
                    {
                        yield return new WaitForSeconds(1);
                    }
                    else
                    {
                        yield return new WaitForSeconds(1.75f);
                    }
                }

                // Walks candidates in order and stops at the first one that can be carried out: a
                // move within range, a forced move, or a stationary action from the current cell.
                // Cells held by another unit are skipped.
                for (var i = 0; i < allCellsConsideredForEveryAbility.Count; i++)
                {
                    var cellToConsider = allCellsConsideredForEveryAbility[i];
                    var c = cellToConsider.Cell;

                    if (!c.IsTaken || c.Unit == null || c.Unit.CharacterClass == enemy)
                    {
                        path = enemy.StageObject.CharacterUnit.FindPath(allCells, c);

                        while (CameraAnimManager.Instance.IsCombatCameraAnimating)
                        {
                            yield return null;
                        }

                        // Pads the turn so at least 0.4 seconds of fixedTime pass after planning
                        // started, or none under OPTIMIZATION_TEST. Example: if planning took 0.1,
                        // a further 0.3 is waited after the 0.01.
                        var timeLeft = Boot.OPTIMIZATION_TEST ? 0 : 0.4f - (Time.fixedTime - timeStart);
                        if (timeLeft > 0)
                        {
                            yield return new WaitForSeconds(0.01f);
                            yield return new WaitForSeconds(timeLeft);
                        }


                        // notMoving means the chosen skill forbids movement or there are no
                        // movement points. Fallback entries have no AbilityToConsider, so for them
                        // only the points count.
                        var notMoving = cellToConsider.AbilityToConsider != null &&
                                        cellToConsider.AbilityToConsider.CombatDesire.Skill.PreventMovement ||
                                        movPoints == 0;

                        if (!notMoving && c != null && path.Count > 0 &&
                            (movPoints >= path.Count || i == allCellsConsideredForEveryAbility.Count - 1))
                        {
                            chosenCellToConsider = cellToConsider;

                            // If the chosen cell is the current one, nothing moves and
                            // mWaitForMovement stays false. Otherwise the handler is subscribed
                            // before Move, so the finish event clears the flag.
                            if (c != enemy.StageObject.CharacterUnit.Cell)
                            {
                                mWaitForMovement = true;
                                enemy.StageObject.CharacterUnit.Cell.UnMark();
                                enemy.StageObject.CharacterUnit.UnitFinishedMoving += OnFinishedMoving;
                                enemy.StageObject.CharacterUnit.Move(c, path);
                            }

                            break;
                        }

                        // A forced move walks the stage object gradually and yields each frame
                        // until its cell matches the scripted one.
                        if (enemy.ForceMoveToThisCell != null)
                        {
                            if (enemy.StageObject.Cell != enemy.ForceMoveToThisCell.Cell)
                            {
                                // The camera follow and quarter-second pause are skipped when the
                                // PanToOnTurn option is 1 or 3.
                                if (GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 3 &&
                                    GlobalPrefabs.Instance.SystemOptions.PanToOnTurn != 1)
                                {
                                    CameraAnimManager.Instance.FollowObject(enemy.StageObject);
                                    yield return new WaitForSeconds(0.25f);
                                }

                                enemy.StageObject.MoveToNewLocationGradually(
                                    enemy.ForceMoveToThisCell.Cell);
                                while (enemy.StageObject.Cell != enemy.ForceMoveToThisCell.Cell)
                                {
                                    yield return true;
                                }

                                CameraAnimManager.Instance.FollowObject(null);
                            }

                            chosenCellToConsider = cellToConsider;
                            break;
                        }

                        if (notMoving && c == enemy.StageObject.Cell)
                        {
                            chosenCellToConsider = cellToConsider;
                            break;
                        }
                    }
                }
            }

            // didWeMove keeps whether a move started, because the wait loop below clears
            // mWaitForMovement.
            var didWeMove = mWaitForMovement;
            float timeWaiting = 0;
            // Released only by OnFinishedMoving; the elapsed time is accumulated but does not end
            // the wait.
            while (mWaitForMovement)
            {
                timeWaiting += Time.deltaTime;
                yield return null;
            }

            enemy.SetAnimFloat("Speed", 0);

            // A short pause follows a move and a longer one follows standing still;
            // OPTIMIZATION_TEST removes both.
            if (didWeMove)
            {
                if (!Boot.OPTIMIZATION_TEST)
                {
                    yield return new WaitForSeconds(0.35f);
                }
            }
            else
            {
                if (Boot.OPTIMIZATION_TEST)
                {
                    yield return null;
                }
                else
                {
                    yield return new WaitForSeconds(0.68f);
                }
            }

            // Final gate. A dead enemy only logs, and a turn mismatch logs an error. An incomplete
            // choice, a position other than the chosen cell, or an early-end flag ends the turn
            // without a skill. Otherwise the chosen skill is used.
            if (!enemy.IsAlive)
            {
                Debug.Log(enemy.ClassNameDisplay + " is dead so aborting their turn");
            }
            else if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() != enemy)
            {
                Debug.LogError("Somehow we just tried to let a character act when it wasn't their turn. " +
                               enemy.CharacterInfo.FirstLastName);
            } 
            else if (chosenCellToConsider == null || chosenCellToConsider.TargettedCell == null || chosenCellToConsider.AbilityToConsider == null || chosenCellToConsider.AbilityToConsider.CombatDesire == null || chosenCellToConsider.AbilityToConsider.CombatDesire.Skill == null 
                    || enemy.StageObject.Cell != chosenCellToConsider.Cell 
                    || enemy.StageObject.EndTurnPrematurely || enemy.EndCurrentTurnAsap)
            {
                yield return new WaitForSeconds(0.5f);
                Debug.Log("Ending AI turn early");
                // Re-checked after the half-second wait, since the turn may have moved on
                // meanwhile; a dead character's turn end is left to the death handling.
                if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() == enemy)
                {
                    CombatEngineTIO.Instance.CanWeAdvanceToNextTurn = true;
                    if (enemy.IsAlive)
                        enemy.AbilityFinished();
                    else
                    {
                        Debug.Log(
                            "Ending our turn but not forcing the AI to end because it will be handled after the death anim plays");
                    }
                }
                else
                {
                    Debug.Log("tried to go to the next turn when it wasnt our turn " + enemy.CharacterInfo.FirstLastName);
                }
            }
            else
            {
                BaseSkill skill = chosenCellToConsider.AbilityToConsider.CombatDesire.Skill;
                // Wraiths that moved this turn swap the chosen skill for their Wait skill, which
                // is selected on the task bar before use.
                if (didWeMove && enemy is WraithEnemyType)
                {
                    skill = enemy.GetSkills().First(d => d.IdName == "Wait");
                    skill.OnSelectedOnTaskBar(enemy);
                }
              
                if (CombatEngineTIO.Instance.GetCurrentCharactersTurn() != enemy)
                {
                    Debug.LogError("Somehow it was not the current characters turn and we tried to do something! Ignoring ability");
                }
                else
                {
                    // The skill is used only while base HP is above zero and attacking is allowed.
                    // The target cell must also hold a unit, or the skill must accept empty cells,
                    // or the obstacle fallback must have chosen a cell adjacent to the enemy.
                    if (enemy.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 0 && enemy.CanAttack &&
                        (chosenCellToConsider.TargettedCell.Unit != null || skill.CanTargetEmptyCell ||
                         (itsOkToAttackWithoutATarget
                          && chosenCellToConsider.TargettedCell.GetDistance(enemy.StageObject.Cell) == 1)))
                    {
                        // Partial sight on a skill with range above 1 spawns a partial
                        // line-of-sight marker at the target's centre. Otherwise a split-hex
                        // projectile against an adjacent target spawns the half-damage marker
                        // below the target's centre. Both markers are registered in
                        // PartialLineOfSightObjects.
                        if (chosenCellToConsider.LOS == AI_LINE_OF_SIGHT.PARTIAL &&
                            chosenCellToConsider.TargettedCell.Unit != null && skill.Range > 1)
                        {
                            var go = GameObject.Instantiate(
                                Loader.Instance.LoadAsset("Prefabs/Combat/HexPrefabs/PartialLineOfSight.prefab"),
                                chosenCellToConsider.TargettedCell.Unit.GetCenterOfCharacter().position,
                                Quaternion.identity);
                            go.GetComponent<PartialLoSBlockedCell>().Cell = chosenCellToConsider.TargettedCell;
                            CombatEngineTIO.Instance.PartialLineOfSightObjects.Add(go
                                .GetComponent<PartialLoSBlockedCell>());
                        }
                        else if (chosenCellToConsider.TargettedCell.Unit != null)
                        {
                            var isThisASplitHexProjectile = !enemy.IsChanneling() && (
                                skill.CurrentSkillTypeClassification == SkillTypeClassification.RANGE_DMG ||
                                skill.CurrentSkillTypeClassification == SkillTypeClassification.SPELL_DMG);

                            if (isThisASplitHexProjectile && enemy.StageObject.Cell.GetValidCellNeighbours()
                                .Contains(chosenCellToConsider.TargettedCell))
                            {
                                var go = GameObject.Instantiate(
                                    Loader.Instance.LoadAsset("Prefabs/Combat/HexPrefabs/HalfDamage.prefab"),
                                    chosenCellToConsider.TargettedCell.Unit.CharacterClass.StageObject
                                        .GetCenterOfCharacter().position - new Vector3(0, 15, 0),
                                    Quaternion.identity);
                                CombatEngineTIO.Instance.PartialLineOfSightObjects.Add(go
                                    .GetComponent<PartialLoSBlockedCell>());
                            }
                        }

                        Debug.Log(skill.IdName + " is being used");
                        // The ability is queued on the combat engine before DoAbility runs it
                        // against the target cell.
                        CombatEngineTIO.Instance.SetQueuedAbility(skill);
                        enemy.DoAbility(skill.IdName, chosenCellToConsider.TargettedCell);
                    }
                    else
                    {
                        Debug.Log("Ending AI turn early because we couldnt attack");
                        CombatEngineTIO.Instance.CanWeAdvanceToNextTurn = true;
                        enemy.AbilityFinished();
                    }
                }
            }

            // A forced move is consumed once the turn has used it.
            if (enemy.ForceMoveToThisCell != null)
            {
                enemy.ForceNextMovementToCell(null);
            }

            Time.timeScale = 1;
            enemy.StageObject.HideTurnIndicator();
        }

        // Reached after either branch; the taunted branch arrives here without resetting
        // timeScale.
        IsRunning = false;
    }

    /// <summary>
    /// Writes its result into hasLineOfSight instead of returning it. The engine's full-obstruction
    /// score decides first: 14 or more is blocked, 8 to 13 partial, below 8 clear. Example: a score
    /// of 12 is partial, but it becomes blocked when the target is an opposing unit with
    /// guardingBuff.
    /// </summary>
    private void DoAiLineOfSightCheck(MyHexagon c1, MyHexagon c2, int numChecked, BaseEnemy enemy)
    {
        hasLineOfSight = AI_LINE_OF_SIGHT.CLEAR;
        var obstructionScore = CombatEngineTIO.Instance._DoLineOfSightCellToCellCalculations(c1, c2, ObstructionTypeEnum.FULL);

        if (obstructionScore >= 14)
        {
            hasLineOfSight = AI_LINE_OF_SIGHT.BLOCKED;
        }
        else if (obstructionScore >= 8)
        {
            hasLineOfSight = AI_LINE_OF_SIGHT.PARTIAL;
        }

        if (obstructionScore >= 12 && c2.Unit != null && c2.Unit.CharacterClass.IsGoodGuy != enemy.IsGoodGuy && c2.Unit.CharacterClass.HasBuff("guardingBuff"))
            hasLineOfSight = AI_LINE_OF_SIGHT.BLOCKED;

        // A clear result gets a second, physical check: a 2D linecast between the hex centres
        // collects hexes holding an obstructing obstacle, or an obstructing unit other than the
        // attacker.
        if (hasLineOfSight == AI_LINE_OF_SIGHT.CLEAR)
        {
            var ray = Physics2D.LinecastAll(c1.transform.position, c2.transform.position);
            var blockingHexes = new List<MyHexagon>();
            foreach (var h in ray)
            {
                        var hit = h.collider.GetComponent<MyHexagon>();
                        var unit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(hit);
                        if ((hit != null && hit.Obstacle != null && hit.Obstacle.ObstructionType != ObstructionTypeEnum.NONE)
                            || (unit != null && unit.ObstructionType != ObstructionTypeEnum.NONE) && unit != enemy.StageObject)
                            blockingHexes.Add(hit);
            }

            // Blockers within one hex of the attacker are ignored. A farther blocker with no unit
            // makes sight partial at once. A unit blocker next to the target triggers a reverse
            // partial-obstruction score, and a score of 12 or more makes sight partial.
            for (var i = 0; i < blockingHexes.Count; i++)
            {
                if (blockingHexes[i].GetDistance((Cell) c1) > 1)
                    if (blockingHexes[i].Unit != null)
                    {
                        if (blockingHexes[i].GetDistance((Cell) c2) == 1)
                        {
                            obstructionScore = CombatEngineTIO.Instance._DoLineOfSightCellToCellCalculations(c2, c1, ObstructionTypeEnum.PARTIAL);
                            if (obstructionScore >= 12)
                            {
                                hasLineOfSight = AI_LINE_OF_SIGHT.PARTIAL;
                                return;
                            }
                        }
                    }
                    else
                    {
                        hasLineOfSight = AI_LINE_OF_SIGHT.PARTIAL;
                        return;
                    }
            }
        }
    }

    /// <summary>
    /// Returns true whenever the skill is null or is not a stationary single-target skill, meaning
    /// PreventMovement with no empty-cell or self targeting. For such a skill, it returns true only
    /// if some alive party member is within Range hexes of the caster.
    /// </summary>
    public static bool IsPotentialAbilityInRangeAndPreventingMovement(BaseSkill skillToUse)
    {
        if (skillToUse != null &&
            skillToUse.PreventMovement
            && !skillToUse.CanTargetEmptyCell
            && !skillToUse.CanTargetSelf)
        {
            var baseClassT = PartyManager.Instance.GetCurrentAliveParty();
            foreach (var bc in baseClassT)
            {
                if (bc.StageObject.Cell.GetDistance(skillToUse.Caster.StageObject.Cell) <= skillToUse.Range)
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Keeps the people who are alive, within the skill's range of the enemy, and accepted by
    /// CheckIfCanAiTarget. Any cell between them and the enemy that blocks line of sight rejects
    /// the person.
    /// </summary>
    private List<BaseClass> GetPotentialTargets(List<BaseClass> people, BaseSkill skillToUse, BaseEnemy enemy)
    {
        var isGg = people.Count > 0 && (people[0] is BaseEnemy == false);

        var gg = new List<BaseClass>();

        for (var i = 0; i < people.Count; i++)
        {
            if (people[i].IsAlive
                && people[i].StageObject.CharacterUnit.Cell.GetDistance(enemy.StageObject.CharacterUnit.Cell) <=
                skillToUse.Range)
            {
                bool canSeePerson = true;
                foreach (var c in CombatEngineTIO.Instance.CellGrid.GetCellsBetween(
                    enemy.StageObject.CharacterUnit.Cell, people[i].StageObject.Cell))
                {
                    if (c.CheckIfBlocksLineOfSight())
                    {
                        canSeePerson = false;
                    }
                }

                if (canSeePerson)
                {
                    if (skillToUse.CheckIfCanAiTarget(people[i]))
                    {
                        gg.Add(people[i]);
                    }
                }
            }
        }

        return gg;
    }


    public void Update()
    {
    }

    public static float HACK_ABORT_WALK_TIME = 8;

    private CellGrid _cellGrid;
    private System.Random _rnd;
    /// <summary>
    /// True while the AI's unit is walking; it is set just before Move and cleared by
    /// OnFinishedMoving.
    /// </summary>
    private bool mWaitForMovement = false;
    public bool IsRunning = false;

    //AI global stuff
    private AI_LINE_OF_SIGHT hasLineOfSight;

    /// <summary>
    /// Cells already penalised by CheckForAttackOfOpportunity; a second penalising visit raises the
    /// running penalty for later path cells. Play resets it each turn.
    /// </summary>
    private List<Cell> cellsMarkedForAttackOfOpportunities = new List<Cell>();
    /// <summary>
    /// The cell set for pathfinding, rebuilt at the start of each planning pass.
    /// </summary>
    private List<Cell> allCells = new List<Cell>();

    /// <summary>
    /// Unsubscribes itself so a later move cannot invoke it twice, then releases the movement wait.
    /// The sender is cast to Unit with 'as'.
    /// </summary>
    private void OnFinishedMoving(object sender, EventArgs e)
    {
        (sender as Unit).UnitFinishedMoving -= OnFinishedMoving;
        mWaitForMovement = false;
    }

    /// <summary>
    /// Lowers Usefullness on path cells where stepping away from an adjacent opponent would provoke
    /// an attack. It reverses the caller's path list in place, then walks it, comparing the
    /// opponents adjacent before and after each step.
    /// </summary>
    IEnumerator CheckForAttackOfOpportunity(List<Cell> path, IList<BaseClass> enemyUnits, BaseEnemy enemy)
    {
        //calc if we pass by anyone on our path during our movement
        var activePlayers = new List<BaseClass>();
        path.Reverse();

        // activePlayers starts as the opponents adjacent to the start cell; the inner break
        // records at most one unit per neighbour cell.
        var neigh = enemy.StageObject.CharacterUnit.Cell.GetNeighbours();
        for (var i = 0; i < neigh.Count; i++)
        for (var j = 0; j < enemyUnits.Count; j++)
            if (enemyUnits[j].StageObject.CharacterUnit.Cell == neigh[i])
            {
                activePlayers.Add(enemyUnits[j]);
                break;
            }

        // Each cell first loses the accumulated penalty, then 110 for each opponent left behind. A
        // cell already in the marked list also adds 110 to the penalty for every later cell.
        // Example: leaving one opponent at a marked cell costs that cell 110, and every following
        // cell loses at least 110 more.
        float penalty = 0;
        for (var pas = 0; pas < path.Count; pas++)
        {
            var cell = path[pas];
            var players = new List<BaseClass>();
            neigh = cell.GetNeighbours();
            for (var i = 0; i < neigh.Count; i++)
            for (var j = 0; j < enemyUnits.Count; j++)
                if (enemyUnits[j].StageObject.CharacterUnit.Cell == neigh[i])
                {
                    players.Add(enemyUnits[j]);
                    break;
                }

            cell.Usefullness -= penalty;
            for (var i = 0; i < activePlayers.Count; i++)
                if (!players.Contains(activePlayers[i]))
                {
                    if (cellsMarkedForAttackOfOpportunities.Contains(cell))
                    {
                        //was already selected once, and this current cell will trigger, no point in wasting time here, AI will not likely go here because its a bit stupid
                        penalty += 110;
                        cell.Usefullness -= 110;
                    }
                    else
                    {
                        cell.Usefullness -= 110;
                        cellsMarkedForAttackOfOpportunities.Add(cell);
                    }
                }

            // The opponents next to this cell become the reference for the next step.
            activePlayers = players;
        }

        yield return null;
    }

    /// <summary>
    /// Scores knocking the target away from cell. It returns 0 when there is no cell behind the
    /// target, and 10 when the cell behind is blocked and holds a hole, an obstacle marked as a
    /// prime knockback target, or a knockback trap. It returns fallbackValue otherwise.
    /// </summary>
    public static float CellValueForKnockback(BaseSkill skill, Cell cell, BaseClass target, float fallbackValue = 1f)
    {
        var behindCell = target.StageObject.Cell.GetCellBehind(cell);

        if (behindCell == null)
        {
            return 0;
        }

        if (!behindCell.ValidHexInCombat || behindCell.IsTaken)
        {
            // The cast with 'as' reads the blocked cell as a MyHexagon so its obstacle can be
            // inspected.
            var hex = (behindCell as MyHexagon);
            if (hex.Obstacle != null)
            {
                if (hex.Obstacle.IsHole || hex.Obstacle
                        .AiIsPrimeKnockbackIntoTarget) //hitting obstacles sometimes will be a desired target for AI
                {
                    return 10;
                }
            }

            //some traps can damage monsters, this can match those up
            foreach (var trap in CombatEngineTIO.Instance.EffectedTiles)
            {
                if (trap.IsKnockbackIntoCandidate && trap.OurCell == behindCell)
                {
                    return 10;
                }
            }

            return fallbackValue;
        }

        return fallbackValue;
    }

    /// <summary>
    /// True only for an occupied hex that also holds a trap flagged as a knockback candidate.
    /// </summary>
    public static bool DoesHexContainEffectTilesWithTraps(MyHexagon c)
    {
        if (c != null && c.IsTaken)
        {
            foreach (var trap in CombatEngineTIO.Instance.EffectedTiles)
            {
                if (trap.IsKnockbackIntoCandidate && trap.OurCell == c)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks a charge that pushes a line of units. Starting at the cell next to cell toward the
    /// target, each of distance cells must hold a good guy not immune to knockback, and the cell
    /// after them must be free. Example: distance 2, two pushable good guys in a row and an empty
    /// cell behind returns 1. An empty cell in the line leaves count below distance and returns 0.
    /// </summary>
    public static float CellValueForChargeAndReplaceCellWithSelf(BaseSkill skill, Cell cell, BaseClass target,
        int distance = 1)
    {
        var dir = Hexagon.GetHexDirection(cell, target.StageObject.Cell);

        float count = 0;
        var targetCell = cell.GetCelInDirection(dir);
        for (var i = 0; i < distance; i++)
        {
            if (targetCell == null)
            {
                return 0;
            }

            if (targetCell.Unit != null)
            {
                // An enemy-side or knockback-immune unit anywhere in the line rejects the charge
                // at once.
                if (targetCell.Unit.CharacterClass.IsGoodGuy == false ||
                    targetCell.Unit.CharacterClass.AreWeImmune(ResistType.KNOCKBACK))
                {
                    return 0;
                }

                count += 1;
            }

            // Advances one cell per pass, so after the loop targetCell is the landing cell just
            // beyond the pushed line.
            targetCell = targetCell.GetCelInDirection(dir);
        }

        if (targetCell == null || targetCell.IsTaken)
        {
            return 0;
        }

        if (distance == count)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Counts good guys in the neighbour arc facing the target: NE when the target's world x is
    /// smaller than the cell's, else SE. No hits score 0, one scores 0.5, and two or more score 10.
    /// With abortOnAlly, any other unit in the arc returns 0, including good guys when the caster
    /// is charmed.
    /// </summary>
    public static float CellValueForArcInFrontOf(BaseSkill skill, Cell cell, BaseClass target, bool abortOnAlly)
    {
        var neighbours =
            cell.GetValidCellNeighboursInArc(target.StageObject.Cell.transform.position.x <
                                             cell.transform.position.x
                ? HexDirection.NE
                : HexDirection.SE);

        float count = 0;
        foreach (var n in neighbours)
        {
            if (n != null && n.Unit != null)
            {
                if (n.Unit.CharacterClass.IsGoodGuy && !skill.Caster.IsCharmed)
                {
                    count += 1;
                }
                else if (abortOnAlly)
                {
                    return 0;
                }
            }
        }

        if (count == 0)
        {
            return 0;
        }

        if (count == 1)
        {
            return 0.5f;
        }

        return 10;
    }
}
