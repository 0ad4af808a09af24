/*
 * Defines a wraith enemy whose constructor registers three callback skills, Wail, Terrorize and
 * Protector, each bound to its own handler. On its turn, DoCombatAi offers Wail plus either
 * Terrorize or Protector depending on the variant name, and ConsiderTargetViabilityFromCell scores
 * candidate cells for those skills. Terrorize and Protector act on the target's cell and the cell
 * directly behind it as seen from the caster, while Wail reaches every neighbouring opponent.
 * Subclasses change behaviour by overriding VariantOfSameTypeName, which the constructor and the
 * handlers compare against "SpectralMatriarch".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpectralWeeper : WraithEnemyType
{
    public override string VariantOfSameTypeName => "SpectralWeeper";
    public override FModEvents BasicWeaponSfx => FModEvents.Count;
    public override bool CanDoAttackOfOpportunity => false;
    protected override bool CanShowViolentDeath => false;
    public SpectralWeeper()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.DARK;
        mCanBeHitWithAttackOfOpportunity = false;
       
        TeleportOnMove = true;

        // The ids "Wail", "Terrorize" and "Protector" are the same strings that DoCombatAi and
        // ConsiderTargetViabilityFromCell look up, so renaming one means changing all of them.
        SimpleSkillWithCallback SpectralWail = new SimpleSkillWithCallback("Wail", this);
        // VariantOfSameTypeName is virtual, so this call in the constructor already sees a
        // subclass override; a variant returning "SpectralMatriarch" gets the other display name.
        SpectralWail.InitWeaponAttack(ResistType.DARK, VariantOfSameTypeName == "SpectralMatriarch" ? "Pity for the Dead" :"Despair", "", 0f, FModEvents.SpectralWeeperWail, "", 1, "Attack0", OnWail,
               SkillTypeClassification.MELEE_DMG);
        mSkills.Add(SpectralWail);
        SpectralWail.ShowTargettingOnCell = false;

        SimpleSkillWithCallback terrorize = new SimpleSkillWithCallback("Terrorize", this);
        terrorize.InitWeaponAttack(ResistType.DARK, "Terrorize", "", 0f, FModEvents.SpectralWeeperTerror, "", 1, "Attack1", OnTerrorize,
               SkillTypeClassification.MELEE_DMG);
        // Terrorize and Protector share a three-round cooldown, while Wail has none set here and
        // stays available every turn.
        terrorize.CooldownRounds = 3;
        terrorize.ShowTargettingOnCell = false;
        terrorize.CanWeCrit = false;

        mSkills.Add(terrorize);

        SimpleSkillWithCallback protector = new SimpleSkillWithCallback("Protector", this);
        protector.InitWeaponAttack(ResistType.DARK, "Protector of the Dead", "", 0f, FModEvents.SpectralWeeperTerror, "", 1, "Attack1", OnProtector,
               SkillTypeClassification.SPELL_BUFF);
        // Letting Protector target allies is what allows the AI to aim this buff at fellow
        // enemies.
        protector.CanTargetAlly = true;
        protector.CanWeCrit = false;
        protector.CooldownRounds = 3;
        protector.ShowTargettingOnCell = false;

        mSkills.Add(protector);

        // the ID of the class.
        ClassName = VariantOfSameTypeName;

        // provide a bit of info about the class.
        ClassDescription = "<elementdark></elementdark>Wraith";

        // preferred placement in the combat.
        PreferredCol = CombatPositionCol.FRONT;
        CanBleed = false;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
    }

    /// <summary>
    /// Runs the base teleport behaviour first, then plays this enemy's own teleport sound.
    /// </summary>
    public override void OnTeleport()
    {
        base.OnTeleport();
        FModSounds.Instance.PlayOneShot(FModEvents.SpectralReaperTeleport);
    }

    /// <summary>
    /// OnProtector - SpectralWeeper ability
    /// </summary>
    /// <param name="s"></param>
    /// <param name="caster"></param>
    /// <param name="target"></param>
    public void OnProtector(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // The hit list starts with the target's cell and may gain at most one more.
        List<Cell> celsToHit = new List<Cell>();

        celsToHit.Add(target.StageObject.Cell);
        // The second cell is the one beyond the target along the caster-to-target direction; it is
        // dropped when off the grid or not a valid combat hex.
        Cell secondCell = celsToHit[0].GetCelInDirection(Hexagon.GetHexDirection(caster.StageObject.Cell, celsToHit[0]));

        if (secondCell != null && secondCell.ValidHexInCombat)
        {
            celsToHit.Add(secondCell);
        }

        foreach (Cell c in celsToHit)
        {
            // Only standing units on the bad-guy side get their conditions cleared and an
            // overshield, so heroes in the line are skipped.
            if (c.Unit != null && !c.Unit.CharacterClass.IsKnockedDown && !c.Unit.CharacterClass.IsGoodGuy)
            {
                c.Unit.CharacterClass.ClearConditions();
                c.Unit.CharacterClass.ApplyOvershield(3, 140f,this);
            }
        }
    }

    /// <summary>
    /// OnWail - SpectralWeeper ability
    /// </summary>
    /// <param name="s"></param>
    /// <param name="caster"></param>
    /// <param name="target"></param>
    public void OnWail(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // During an attack of opportunity the wail strikes only the given target and returns
        // before the area effect.
        if (CombatEngineTIO.Instance.AttackOfOpportunityInProgress)
        {
            s.ApplyDmgToTarget(1, (Unit)target?.StageObject);
            return;
        }

        // Opponents are gathered around the caster's own cell, not the target's, so every adjacent
        // hero is affected.
        List<Unit> hitUnits = caster.StageObject.Cell.GetNeighbourOpponents(true, StageObject.Cell);

        foreach (Unit u in hitUnits)
        {
            // The Matriarch variant weakens each neighbour instead of dealing damage.
            if (VariantOfSameTypeName == "SpectralMatriarch")
            {
                u.CharacterClass.AddDebuff(new DebuffWeaken(u.CharacterClass, null, 2));
            }
            else
            {
                // Conditions are cleared only when ApplyDmgToTarget returns a result, so units it
                // returns null for keep theirs.
                if (s.ApplyDmgToTarget(1,u) != null)
                {
                    u.CharacterClass.ClearConditions(true, false, false);
                }  
            }
        }
    }

    /// <summary>
    /// OnTerrorize - SpectralWeeper ability
    /// </summary>
    /// <param name="s"></param>
    /// <param name="caster"></param>
    /// <param name="target"></param>
    public void OnTerrorize(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Uses the same two-cell line as OnProtector: the target's cell plus the next valid cell
        // behind it.
        List<Cell> celsToHit = new List<Cell>();

        celsToHit.Add(target.StageObject.Cell);
        Cell secondCell = celsToHit[0].GetCelInDirection(Hexagon.GetHexDirection(caster.StageObject.Cell, celsToHit[0]));

        if (secondCell != null && secondCell.ValidHexInCombat)
        {
            celsToHit.Add(secondCell);
        }

        foreach (Cell c in celsToHit)
        {
            // Fear lands only on standing heroes that can be feared; enemies in the line are
            // ignored.
            if (c.Unit != null && !c.Unit.CharacterClass.IsKnockedDown && c.Unit.CharacterClass.IsGoodGuy && c.Unit.CharacterClass.CanBeFeared)
            {
                c.Unit.CharacterClass.AddDebuff(new DebuffFear(c.Unit.CharacterClass, caster, 2));
            }
        }
    }

    /// <summary>
    /// ConsiderTargetViabilityFromCell - SpectralWeeper AI evaluations
    /// </summary>
    /// <param name="skill"></param>
    /// <param name="cell"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        // For Terrorize a knocked-down target scores 0, otherwise the base score is 0.75.
        if (skill.IdName == "Terrorize")
        {
            if (target.IsKnockedDown)
            {
                return 0;
            }

            float additionalValue = 0.75f;

            // Check if another hero is behind target
            Cell secondCell = target.StageObject.Cell.GetCelInDirection(Hexagon.GetHexDirection(cell, target.StageObject.Cell));

            if (secondCell != null && secondCell.ValidHexInCombat && secondCell.Unit != null && secondCell.Unit.CharacterClass.IsGoodGuy)
            {
                // A hero standing behind the target would also be feared, so the score rises by
                // 0.3.
                additionalValue += .3f;
            }
            
            // For example, a standing target with a hero behind it scores 1.05; without one, 0.75.
            return additionalValue;
        }
        else if (skill.IdName == "Wail")
        {
            // AOE consider related to neighboring cells
            return 0.6f + (cell.GetNeighbourOpponents(true, StageObject.Cell).Count* 0.2f);
        }

        // Wail, handled just above, scores 0.6 plus 0.2 per neighbouring opponent of the candidate
        // cell, so three opponents give 1.2; any other skill, such as Protector, scores a flat
        // 1.0.
        return 1.0f;
    }

    /// <summary>
    /// Builds the list of actions the AI may choose from this turn, each with weight 1.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi()
    {
        List<AiCombatDesire> desires = new List<AiCombatDesire>();

        // Only the base "SpectralWeeper" variant uses Terrorize; every other variant name gets
        // Protector as a buff instead.
        if (VariantOfSameTypeName == "SpectralWeeper")
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Terrorize"), 1));
        }
        else
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, GetSkillById("Protector"), 1));
        }

        // Wail is offered to every variant in addition to the skill chosen above.
        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Wail"), 1f));

        return desires;
    }
}
