/*
 * Defines a piercing melee demon enemy that fights with a line-hitting lance, a pull-of-the-void
 * tile and a corrupting touch. Two skill callbacks spawn tile effects parented to grid cells and
 * track them in TileEffects, which _OnDeath clears after the base empower handoff. The latest pull
 * tile is also kept in PullOfTheVoidTile so that a new cast replaces it. DoCombatAi offers the
 * pull, the lance and the touch, and ConsiderTargetViabilityFromCell scores each from a candidate
 * cell, repeating the cell search that the pull callback uses. Impale is registered as the attack
 * of opportunity but is not offered by DoCombatAi.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dreadknight : EmpowerDemonEnemy
{
    public override FModEvents BasicWeaponSfx { get { return FModEvents.Count; } }

    private SimpleSkillWithCallback chargeSkill;
    private SimpleSkillWithCallback pullAttack;
    /// <summary>
    /// The latest pull tile placed; it is destroyed before the next one is placed.
    /// </summary>
    private PullOfTheVoidTile PullOfTheVoidTile;
    /// <summary>
    /// Tile objects created by OnTouch and PullOfTheVoidCallback, destroyed on death.
    /// </summary>
    private List<GameObject> TileEffects = new List<GameObject>();

    public Dreadknight()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.PIERCING;

        WeaponAttack atk = new WeaponAttack("attack", this);
        atk.InitWeaponAttack(ResistType.PIERCING, "Impale", "", 1, 0, FModEvents.DreadKnightDarkLance, "", 1, Constants.AnimAttack0);
        AttackOfOpportunitySkill = atk;
        mSkills.Add(atk);

        atk = new WeaponAttack("CorruptingTouch", this);
        atk.InitWeaponAttack(ResistType.SLASHING, "Corrupting Touch", "", 1, 0, FModEvents.DreadKnightCorruptingTouch, "", 2, Constants.AnimAttack2, OnTouch);
        mSkills.Add(atk);

        SimpleSkillWithCallback skill = new SimpleSkillWithCallback("DarkLance", this);
        skill.RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
        skill.OnHitLandedSound = FModEvents.SliceBodyImpact;
        skill.ShowTargettingOnCell = false;
        skill.CooldownRounds = 2;
        skill.InitWeaponAttack(ResistType.PIERCING, "Dark Lance", "", 0, FModEvents.DreadKnightDarkLance, "", 2, Constants.AnimAttack0, LanceCallback, SkillTypeClassification.MELEE_DMG);
        mSkills.Add(skill);

        pullAttack = new SimpleSkillWithCallback("PullOfTheVoidAttack", this);
        pullAttack.InitWeaponAttack(ResistType.NONE, "Pull Of The Void", "", 0, FModEvents.DreadKnightPullofTheVoidAttack, "", 4, Constants.AnimAttack1, PullOfTheVoidCallback, SkillTypeClassification.SPELL_DMG);
        pullAttack.CanWeCrit = false;
        pullAttack.CooldownRounds = 4;
        pullAttack.ShowTargettingOnCell = false;
        pullAttack.PanToTargetOnUse = false;
        mSkills.Add(pullAttack);

        ClassName = "Dreadknight";
        ClassDescription = "<elementdark></elementdark>Demon";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.DreadKnightDeath;
    }


    /// <summary>
    /// Destroys every tracked tile that is still alive, then resets the list.
    /// </summary>
    protected override void _OnDeath() {
        base._OnDeath();
        for (int i = 0; i < TileEffects.Count; i++) {
            if (TileEffects[i] != null) {
                UnityEngine.Object.Destroy(TileEffects[i]);
            }
        }
        TileEffects = new List<GameObject>();
    }

    /// <summary>
    /// Resolves the lance along the line from the caster through the target: one is the hex next to
    /// the caster in that direction and two is the hex beyond it. With no target, only the last
    /// targeted cell is hit.
    /// </summary>
    public void LanceCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        // Attack first 2 units in that row
        // Slide them 1 hex in that direction
        // if it collides, does some extra damage
        if (target != null) {
            if (caster.StageObject.Cell != null && target.StageObject.Cell != null) {
                HexDirection hitdir = Hexagon.GetHexDirection(caster.StageObject.Cell, target.StageObject.Cell);
                Cell one = caster.StageObject.Cell.GetCelInDirection(hitdir);
                Cell two = one == null ? null : one.GetCelInDirection(hitdir);

                // A unit on the first hex is hit. If the hit lands, it loses 10 spirit and, only
                // when no unit stands on the second hex, is knocked back 1 relative to the
                // caster's cell.
                if (one != null && one.Unit != null) {
                    if (s.ApplyDmgToTarget(1, one.Unit, false) != null) {
                        one.Unit.CharacterClass.ModifySpirit (-10, true, false);
                        if (two == null || two.Unit == null) {
                            one.Unit.KnockbackCharacter(caster.StageObject.Cell, 1, 0);
                        }
                    }
                }
                // A unit on the second hex is hit and, if the hit lands, loses 10 spirit and is
                // pulled 1 toward the caster's cell.
                if (two != null && two.Unit != null) {
                    if (s.ApplyDmgToTarget(1, two.Unit, false) != null) {
                        two.Unit.CharacterClass.ModifySpirit (-10, true, false);
                        if (caster.StageObject.Cell != null) {
                            two.Unit.PullCharacter(caster.StageObject.Cell, 1, 0.15f, 0);
                        }
                    }
                }
            }
        } else {
            s.ApplyDmgToTarget(1, s.LastCellTargeted, false);
        }
    }

    /// <summary>
    /// Places a single pull tile next to the target, destroying the previous one first. Among the
    /// target's unoccupied, untaken neighbours that have no entry in EffectedTiles, it picks the
    /// cell with the most neighbouring opponents. Because the comparison is strict, the first of
    /// equal counts is kept and a cell with 0 is never picked; for example, counts 2, 3, 3 choose
    /// the first cell with 3.
    /// </summary>
    public void PullOfTheVoidCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target) {
        // Look for the target with the most neighbors that isnt taken ...
        Cell bestTargetCell = null;
        if (PullOfTheVoidTile != null) {
            UnityEngine.Object.Destroy(PullOfTheVoidTile.gameObject);
        }


        int amt = 0;
        foreach (Cell c in target.StageObject.Cell.GetValidCellNeighboursNotOccupied()) {
            if (c.IsTaken == false) {
                if (CombatEngineTIO.Instance.EffectedTiles.Find(cd => cd.OurCell == c) == null) {
                    int totalTargets = c.GetNeighbourOpponents(true,StageObject.Cell).Count;
                    if (totalTargets > amt) {
                        amt = totalTargets;
                        bestTargetCell = c;
                    }
                }
            }
    }

        if (bestTargetCell == null) {
            // Fallback when no candidate has a neighbouring opponent: the grid cell closest to the
            // target's position.
            bestTargetCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(target.StageObject.transform.position);
        }

        if (bestTargetCell != null) {
            // Prefab 1 is the pull tile; it is parented to the chosen cell, bound to it via
            // OurCell, activated and tracked for cleanup on death.
            GameObject go = UnityEngine.Object.Instantiate (StageObject.EffectPrefabs[1], bestTargetCell.transform.position, Quaternion.identity, bestTargetCell.transform);
            PullOfTheVoidTile = go.GetComponent<PullOfTheVoidTile>();
            PullOfTheVoidTile.OurCell = bestTargetCell;
            PullOfTheVoidTile.ActivateDebuff();
            TileEffects.Add(PullOfTheVoidTile.gameObject);
        }
    }

    /// <summary>
    /// Touch hit callback: removes at most one tracked corrupted tile already on the target's cell,
    /// then spawns an untracked prefab 2 effect and a new, tracked corrupted tile from prefab 0 on
    /// that cell.
    /// </summary>
    public float OnTouch(BaseClass target, bool didWeCrit, float damageDealt) {
        // Remove the existing corrupted hex?
        for (int i = 0; i < TileEffects.Count; i++) {
            if (TileEffects[i] != null ) {
                if (TileEffects[i].GetComponent<CorruptedTile>() != null && TileEffects[i].GetComponent<CorruptedTile>().OurCell == target.StageObject.Cell) {
                    UnityEngine.Object.Destroy (TileEffects[i]);
                    // Breaking right after RemoveAt means the shifted indexes are never visited.
                    TileEffects.RemoveAt (i);
                    break;
                }
            }
        }

        UnityEngine.Object.Instantiate (StageObject.EffectPrefabs[2], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform);

        GameObject go = UnityEngine.Object.Instantiate(StageObject.EffectPrefabs[0], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform);
        go.GetComponent<CorruptedTile>().OurCell = target.StageObject.Cell;
        TileEffects.Add(go);

        return 0;
    }

    /// <summary>
    /// Pull repeats the callback's search and scores 0.6 per neighbouring opponent of the best
    /// cell, so 3 opponents score 1.8. With no eligible cell it scores 0, because the callback's
    /// closest-cell fallback is not considered here. Skills other than the pull and the lance score
    /// 1.
    /// </summary>
    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target) {
        // PULL ATTACK
        if (skill.IdName == "PullOfTheVoidAttack") {
            // General. If there is not already an effect tile, score based on the amount of neighbour targets
            float amt = 0;
            Cell bestTargetCell = null;
            foreach (Cell c in target.StageObject.Cell.GetValidCellNeighboursNotOccupied()) {
                if (c.IsTaken == false) {
                    if (CombatEngineTIO.Instance.EffectedTiles.Find(cd => cd.OurCell == c) == null) {
                        int totalTargets = c.GetNeighbourOpponents(true,StageObject.Cell).Count;
                        if (totalTargets > amt) {
                            amt = totalTargets;
                            bestTargetCell = c;
                        }
                    }
                }
            }

            if (bestTargetCell == null || amt == 0) {
                return 0;
            }
            return amt * 0.6f;
        } else if (skill.IdName == "DarkLance") {
            // Lance traces the two hexes beyond the candidate cell toward the target; both must
            // exist and be valid combat hexes, otherwise the score is 0.
            HexDirection hitdir = Hexagon.GetHexDirection(cell, target.StageObject.Cell);
            Cell one = cell.GetCelInDirection(hitdir);
            if (one == null || one.ValidHexInCombat == false) {
                return 0;
            }
            Cell two = one.GetCelInDirection(hitdir);
            if (two == null || two.ValidHexInCombat == false) {
                return 0;
            }
            // YOU CAN SCORE PULLS!
            if (two.Unit != null && two.Unit.CharacterClass.IsGoodGuy) {
                // A hero on the second hex would be pulled into the first: the score is 5 if that
                // hex has a hole obstacle or trap effect tiles, and 1.25 if it is merely empty. If
                // the first hex holds a unit and no hazard, scoring falls through to the checks
                // below.
                MyHexagon blockTest = (one as MyHexagon);
                if ((blockTest.Obstacle != null && blockTest.Obstacle.IsHole) || TioAiFlow.DoesHexContainEffectTilesWithTraps(blockTest)) {
                    return 5f;
                } else if (one.Unit == null) {
                    return (1.25f);
                }
            }
            // A hero on the first hex scores 0.2 with the second hex empty and 0.9 with a hero
            // behind it as well; every other layout scores 0.
            if (one.Unit != null && one.Unit.CharacterClass.IsGoodGuy) {
                if (two.Unit == null) {
                    return (0.2f);
                } else if (two.Unit.CharacterClass.IsGoodGuy) {
                    return (0.9f);
                }
            }

            return 0;
        }

        return 1.0f;
    }
    /// <summary>
    /// Each of the three desires has weight 1.0; the pull is a spell attack, the lance a range
    /// attack and the touch a melee attack.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi() {

        List<AiCombatDesire> desires = new List<AiCombatDesire>();
       
        AiCombatDesire channelSkillDesire = new AiCombatDesire (AiCombatDesireType.SpellAttack, GetSkillById("PullOfTheVoidAttack"), 1.0f);
        desires.Add (channelSkillDesire);

        channelSkillDesire = new AiCombatDesire (AiCombatDesireType.RangeAttack, GetSkillById("DarkLance"), 1.0f);
        desires.Add (channelSkillDesire);

        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("CorruptingTouch"), (1.0f)));

        return desires;
    }
}
