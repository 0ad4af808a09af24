/*
 * Defines a melee enemy with four callback skills, plus the scoring and desire list the combat AI
 * uses to choose among them. The constructor registers each skill with the callback that performs
 * its effect when it resolves. ConsiderTargetViabilityFromCell rates a candidate cell and target
 * for each skill id, and DoCombatAi offers all four skills in a fixed order. Two callbacks move
 * the unit by hand, so they must keep the transform and both cells' occupancy in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class Assassin : BaseEnemy
{
    public int RoundsToAddBleed;
    public bool HasVanished = false;
    protected override bool CanShowViolentDeath
    {
        get { return false; }
    }
    
    public override FModEvents BasicWeaponSfx
    {
        get { return FModEvents.GenericSwing; }
    }

    public Assassin()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.PIERCING;

        // Add Skills
        var hook = new SimpleSkillWithCallback("mark", this);
        // The mark skill also serves as the attack of opportunity, so free strikes go through the
        // same damage-and-debuff callback.
        hook.InitWeaponAttack(ResistType.NONE, "Assassin's Mark", "", 0, FModEvents.SwordImpale, "", 1, "Attack0", MarkCallback,
            SkillTypeClassification.MELEE_DMG);
        mSkills.Add(hook);
        AttackOfOpportunitySkill = hook;
        
        var vanish = new SimpleSkillWithCallback("vanish", this);
        // Vanish relocates the unit itself, which is why it is flagged as a movement ability that
        // also prevents the normal move.
        vanish.InitWeaponAttack(ResistType.NONE, "Vanish", "", 0, FModEvents.VanishOut, "", 1, "Attack1", VanishCallback,
            SkillTypeClassification.BUFF_SELF);
        vanish.CooldownRounds = 3;
        vanish.IsMovementTypeAbility = true;
        vanish.PreventMovement = true;
        vanish.CanWeCrit = false;
        mSkills.Add(vanish);

        hook = new SimpleSkillWithCallback("poison", this);
        hook.InitWeaponAttack(ResistType.NONE, "Poison Daggers", "", 0, FModEvents.SwordImpale, "", 1, "Attack2", PoisonCallback,
            SkillTypeClassification.MELEE_DMG);
        hook.CooldownRounds = 2;
        hook.ShowTargettingOnCell = false;
        mSkills.Add(hook);
        
        hook = new SimpleSkillWithCallback("blade", this);
        // Blade reaches 3 cells, unlike the other skills here, because its callback carries the
        // unit past the target.
        hook.InitWeaponAttack(ResistType.NONE, "Way Of The Blade", "", 0, FModEvents.VanishOut, "", 3, "Attack3", BladeCallback,
            SkillTypeClassification.RANGE_DMG);
        hook.CooldownRounds = 3;
        mSkills.Add(hook);
        
        ClassName = "Assassin";
        ClassDescription = "<elementdark>Dark</elementdark> Assassin";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.OutlawDeath;
    }

    /// <summary>
    /// Blinds units next to the starting cell, then teleports to a random free cell within 4 that
    /// has no adjacent opponents. If there is no such cell, the unit stays put but the blind still
    /// lands.
    /// </summary>
    public void VanishCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        caster.ClearConditions(false, true);

        var emptyCells = new List<Cell>();
        foreach (var c in CombatEngineTIO.Instance.CellGrid.GetCellsInRange(StageObject.Cell, 4))
        {
            if (c.GetNeighbourOpponents(true, StageObject.Cell).Count == 0 && !c.IsTaken)
                emptyCells.Add(c);
        }
        
        // This runs before the move, so the blind hits units around the cell being left. There is
        // no side check, so every adjacent unit is blinded.
        foreach (var c in StageObject.Cell.GetValidCellNeighboursWithUnits())
            c.Unit.CharacterClass.AddDebuff(new DebuffBlind(c.Unit.CharacterClass, null, 1));

        if (emptyCells.Count > 0)
        {
            var destination = emptyCells[Random.Range(0, emptyCells.Count)];
            StageObject.transform.position = destination.transform.position;
            // The old cell is cleared before StageObject.Cell is reassigned. Reversing the order
            // would clear the destination and leave the old cell marked as occupied.
            StageObject.Cell.SetOccupiedObject(null);
            StageObject.Cell = destination;
            StageObject.Cell.SetOccupiedObject(StageObject);
        }

        caster.ClearConditions(false, true);
    }
    
    public void MarkCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Deals 1.0 damage to the target's cell, or passes null when there is no target. The mark
        // goes on whatever unit the hit returns, so a miss adds nothing.
        var targetHit = s.ApplyDmgToTarget(1.0f, target != null ? target.StageObject.Cell : null, false);
        if (targetHit != null)
            targetHit.AddDebuff(new DebuffMarked(targetHit, null, 3));
    }
    
    public void PoisonCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // The arc is NE when the target's cell lies left of the assassin's (smaller x) and NW
        // otherwise. Only good-guy units in it take 0.7 damage and a poison debuff with duration
        // argument 99.
        foreach (var cell in StageObject.Cell.GetValidCellNeighboursInArc(target.StageObject.Cell.transform.position.x < StageObject.Cell.transform.position.x ? HexDirection.NE : HexDirection.NW))
        {
            if (cell != null && cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy)
            {
                BaseClass victim = s.ApplyDmgToTarget(0.7f, cell, false);
                if (victim != null)
                    victim.AddDebuff(new DebuffPoison(victim, null, 99));
            }
        }
    }
    
    public void BladeCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // The strike is spread over two waits, so it runs as a coroutine on the systems manager.
        SystemsManager.Instance.StartChildCoroutine(_blade(s, caster, target));
    }
    
    /// <summary>
    /// Hits for 0.3, waits 0.7 s, then steps to the cell beyond the target along the
    /// caster-to-target direction and faces the target. It waits another 0.7 s and hits for 1.0,
    /// about 1.4 s in all.
    /// </summary>
    IEnumerator _blade(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        s.ApplyDmgToTarget(0.3f, target.StageObject.Cell, false);

        yield return new WaitForSeconds(0.7f);

        // The direction is read before the move, while the caster still stands on its original
        // cell.
        var dir = Hexagon.GetHexDirection(caster.StageObject.Cell, target.StageObject.Cell);
        var destination = target.StageObject.Cell.GetCelInDirection(dir);
        StageObject.transform.position = destination.transform.position;
        StageObject.Cell.SetOccupiedObject(null);
        StageObject.Cell = destination;
        StageObject.Cell.SetOccupiedObject(StageObject);
        // Passes true when the unit ends up left of the target, so that it faces the target.
        StageObject.SetFacing(StageObject.transform.position.x < target.StageObject.transform.position.x);
        
        FModSounds.Instance.PlayOneShot(FModEvents.VanishBackIn);
        
        yield return new WaitForSeconds(0.7f);
        
        s.ApplyDmgToTarget(1.0f, target.StageObject.Cell, false);
        
        FModSounds.Instance.PlayOneShot(FModEvents.SliceBodyImpact);
    }
    /// <summary>
    /// Skills not listed here, such as mark, score a flat 1.
    /// </summary>
    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "vanish")
        {
            // Each current debuff adds 0.4 to every vanish score. For example, 2 debuffs and 3
            // adjacent opponents give 1.25 + 0.8 = 2.05.
            float vanishAdd = CurrentDebuffs.Count * 0.4f;
            
            int enemies = CombatEngineTIO.Instance.GetEnemies().Count;
            int neighbours = cell.GetNeighbourOpponents(true, StageObject.Cell).Count;
            var hp = GetCurStatPercent(CharacterEnums.CharacterSubStats.HP);

            // A single adjacent opponent counts only when health is below 35% and more than one
            // enemy is present; otherwise that case falls to the base score.
            if (neighbours == 1 && hp < 0.35f && enemies > 1)
                return 0.65f + vanishAdd;
            
            if (neighbours == 2)
                return 0.7f + vanishAdd;

            if (neighbours >= 3)
                return 1.25f + vanishAdd;
            
            return 0f + vanishAdd;
        }

        if (skill.IdName == "poison")
        {
            float poisonVictimAdd = 0f;

            // Mirrors the arc choice in PoisonCallback, but from the candidate cell. Each good guy
            // in the arc adds 0.75 and each other unit subtracts 0.5, so two good guys and one
            // ally score 1.0.
            foreach (var arcCell in cell.GetValidCellNeighboursInArc(target.StageObject.Cell.transform.position.x < cell.transform.position.x ? HexDirection.NE : HexDirection.NW))
            {
                if (arcCell != null && arcCell.Unit != null)
                    poisonVictimAdd += arcCell.Unit.CharacterClass.IsGoodGuy ? 0.75f : -0.5f;
            }

            return poisonVictimAdd;
        }

        if (skill.IdName == "blade")
        {
            // The landing cell is the one beyond the target as seen from the candidate cell; if it
            // is missing or taken, the skill scores 0.
            var dir = Hexagon.GetHexDirection(cell, target.StageObject.Cell);
            var besideTarget = target.StageObject.Cell.GetCelInDirection(dir);
            if (besideTarget != null && !besideTarget.IsTaken)
            {
                // Coming from this side
                dir = Hexagon.GetHexDirection(target.StageObject.Cell, cell);
                // Checks the target's neighbour on the attacker's side: a good guy standing there
                // lifts the score to 1.5, otherwise it is 0.7.
                besideTarget = target.StageObject.Cell.GetCelInDirection(dir);
                if (besideTarget != null && besideTarget.Unit != null && besideTarget.Unit.CharacterClass.IsGoodGuy)
                    return 1.5f;
                
                return 0.7f;
            }
            return 0f;
        }

        return 1;
    }

    /// <summary>
    /// All four skills use the MeleeAttack desire type, in the order blade, vanish, poison, mark.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi()
    {
        return new List<AiCombatDesire>()
        {
            new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("blade")),
            new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("vanish")),
            new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("poison")),
            new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("mark"))
        };
    } 
}
