/*
 * Defines a boss enemy that gains and uses soul fragments and runs a two-turn siphon, where one
 * skill starts a channel and marks the adjacent cells. SiphonCallback sets siphonChanneling, and
 * on the next decision DoCombatAi offers only the release skill. SiphonDamageCallback or
 * InterruptCasting then clears the flag. Wither turns decay debuffs on good guys into necrotic
 * damage and fragments, and ConsiderTargetViabilityFromCell scores Wither and the channel start.
 */
using System.Collections.Generic;
using UnityEngine;

public class NecromancerBoss : SoulFragmentUser
{
    /// <summary>
    /// True between starting the siphon channel and releasing or interrupting it; DoCombatAi
    /// branches on it.
    /// </summary>
    public bool siphonChanneling;
    private SimpleSkillWithCallback SiphonChannel;

    public NecromancerBoss()
    {
        mIsGoodGuy = false;
        MainDamageType = ResistType.DARK;
        Type = EnemyType.RANGED;
        CanBleed = true;

        // Add Skills
        var steal = new AbilitySoulConjurerAbsorb(this, 3);
        steal.Sound = FModEvents.DeathLordSoulReave;
        mSkills.Add(steal);

        // Casting the summon calls SummonCallback, which passes 5 to UseFragment.
        var raiseSkelly = new AbilitySummonSkeleton(this, new[] {EnemyIds.Skeleton, EnemyIds.SkeletonArcher}, 3, (AbilitySummonSkeleton.SummonCB)SummonCallback);
        raiseSkelly.PanToTargetOnUse = raiseSkelly.ShowTargettingOnCell = false;
        raiseSkelly.Sound = FModEvents.DeathLordRaiseDead;
        mSkills.Add(raiseSkelly);

        SiphonChannel = new SimpleSkillWithCallback("SiphonChannel", this);
        SiphonChannel.InitWeaponAttack(ResistType.NECROTIC, "Soul Siphon", "", 0, FModEvents.DeathLordSiphonChannel, "", 1, "Channel0",
            SiphonCallback, SkillTypeClassification.BUFF_SELF);
        SiphonChannel.PanToTargetOnUse = SiphonChannel.ShowTargettingOnCell = false;
        // Channel0 is driven as a bool animation, so it stays on until SiphonDamageCallback sets
        // it back to false.
        SiphonChannel.AnimationIsBool = true;
        SiphonChannel.ChannelTurnLength = 5;
        SiphonChannel.CooldownRounds = 3;
        mSkills.Add(SiphonChannel);
        
        var siphon = new SimpleSkillWithCallback("Siphon", this);
        siphon.InitWeaponAttack(ResistType.NECROTIC, "Soul Siphon", "", 0, FModEvents.DeathLordSiphonAttack, "", 1, "Attack3",
            SiphonDamageCallback, SkillTypeClassification.MELEE_DMG);
        siphon.PanToTargetOnUse = siphon.ShowTargettingOnCell = false;
        siphon.PreventMovement = true;
        siphon.CanTargetSelf = true;
        mSkills.Add(siphon);

        var wither = new SimpleSkillWithCallback("Wither", this);
        // A range of 99 lets Wither reach essentially any target.
        wither.InitWeaponAttack(ResistType.NECROTIC, "Wither", "", 0, FModEvents.DeathLordWither, "", 99, "Attack2", 
            WitherCallback, SkillTypeClassification.RANGE_DMG);
        SiphonChannel.CooldownRounds = 2;
        wither.PreventMovement = true;
        mSkills.Add(wither);

        ClassName = "DeathLord";
        ClassDescription = "<elementdark>Dark</elementdark> Necromancer";
        PreferredCol = CombatPositionCol.FRONT;
        DeathCry = FModEvents.DeathLordDying;
        BlockDodgeSoundEffect = FModEvents.ClothDodge;
    }

    public override void InterruptCasting(List<ResistType> conditionsToRemove)
    {
        base.InterruptCasting(conditionsToRemove);
        // Clearing the flag here stops the next AI turn from offering the release once the channel
        // has been broken.
        siphonChanneling = false;
    }

    private void SummonCallback()
    {
        UseFragment(5);
    }

    public void SiphonCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        SetChanneledTargets();
        siphonChanneling = true;
    }

    /// <summary>
    /// Adds a hex attack warning to each cell around the boss, which are the cells
    /// SiphonDamageCallback later damages.
    /// </summary>
    public override void SetChanneledTargets()
    {
        base.SetChanneledTargets();
        foreach (var cell in StageObject.Cell.GetValidCellNeighbours())
            AddHexAttackWarning(cell as MyHexagon);
    }

    public void WitherCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Works on the target's cell plus its neighbours with units; only good guys carrying a
        // decay debuff are affected.
        if (target == null)
            return;

        var validCells = target.StageObject.Cell.GetValidCellNeighboursWithUnits();
        validCells.Add(target.StageObject.Cell);

        foreach (var cell in validCells)
        {
            if (cell.Unit != null && cell.Unit.CharacterClass.IsGoodGuy)
            {
                var decay = (cell.Unit.CharacterClass.CurrentDebuffs.Find(d=>d.Type == ResistType.DECAY) as DebuffDecay);
                if (decay != null)
                {
                    // Spawn effect
                    var wither = Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/DeathLord/Attack1/WitherHitEffect.prefab"),
                        cell.Unit.CharacterClass.StageObject.GetCenterOfCharacter().position, Quaternion.identity, cell.Unit.CharacterClass.StageObject.transform);
                    wither.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = s;
                    
                    // flip?
                    var direction = caster.StageObject.CharacterUnit.Cell.transform.position.x >
                                    cell.Unit.CharacterClass.StageObject.Cell.transform.position.x
                        ? -1
                        : 1 ;
                
                    // Scale x is -1 when the caster stands right of the victim, which mirrors the
                    // effect toward the caster.
                    wither.transform.localScale = new Vector3(direction, 1, 1);
                    
                    // Each consumed decay grants one fragment. Damage is the 2.5-multiplier amount
                    // times the decay's Value, so a Value of 3 triples it. The decay is then
                    // removed so it cannot be consumed twice.
                    GainFragment(1);    
                    cell.Unit.CharacterClass.TakeDamage(s, null, ResistType.NECROTIC, s.GetDamageAmount(caster, 2.5f) * decay.Value,
                        this);
                    cell.Unit.CharacterClass.RemoveDebuffByType(ResistType.DECAY);
                }
            }
        }
    }
    
    /// <summary>
    /// Ends the channel and deals 1.5-multiplier necrotic damage to every unit in an adjacent cell,
    /// with no side check. Each unit hit heals the boss 150 and grants one fragment, so two units
    /// give 300 health and 2 fragments.
    /// </summary>
    public void SiphonDamageCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        siphonChanneling = false;
        SetAnimBool("Channel0", false);
        
        var soulsAbsorbed = 0;
        foreach (var cell in caster.StageObject.Cell.GetValidCellNeighbours())
        {
            if (cell != null)
            {
                var unit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
                if (unit != null)
                {
                    soulsAbsorbed++;
                    unit.CharacterClass.TakeDamage(s, null, ResistType.NECROTIC, s.GetDamageAmount(caster, 1.5f), this);
                }
            }
        }

        if (soulsAbsorbed > 0)
        {
            HealSelf(150 * soulsAbsorbed);
            GainFragment(soulsAbsorbed);
        }
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        // Wither scores only when the target already carries decay, since the callback does
        // nothing without it.
        if (skill.IdName == "Wither")
        {
            if (target.HasDebuff(ResistType.DECAY))
                return 1.0f;
            return 0;
        }

        if (skill.IdName == "SiphonChannel")
        {
            // Two adjacent opponents score 1.2, three or more score 5.0, and fewer score 0.
            var neighbours = cell.GetNeighbourOpponents(true, StageObject.Cell);
            if (neighbours.Count == 2)
                return 1.2f;
            if (neighbours.Count > 2)
                return 5.0f;
            return 0;
        }
        
        return 1.0f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
        var desires = new List<AiCombatDesire>();
        if (siphonChanneling)
        {
            // The release is allowed without a target because the siphon hits the cells around the
            // boss rather than a chosen unit.
            SiphonChannel.IsCurrentlyChanneling = false;
            var siphon = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Siphon"));
            siphon.CanStillAttackWithoutTarget = true;
            desires.Add(siphon);
        }
        else
        {
            // Summoning is offered only at 5 or more fragments, matching the 5 passed to
            // UseFragment in SummonCallback.
            if (NumFragments >= 5)
                desires.Add(new AiCombatDesire(AiCombatDesireType.SummonUnit, GetSkillById("RaiseDead")));
            desires.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("SiphonChannel")));
            desires.Add(new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("SoulReave")));
        }

        return desires;
    }
}
