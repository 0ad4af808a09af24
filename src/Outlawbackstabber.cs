/*
 * Defines a melee outlaw enemy whose AI randomly mixes a vanish, a bleed-preparing hone and its
 * basic puncture. On death it notifies OutlawChief before the base death handling. HoneCallback
 * arms RoundsToAddBleed, and ShowHim puts the unit back on its cell with an animation and sound.
 * DoCombatAi always ends with the puncture desire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class OutlawBackstabber : BaseEnemy
{
    public int RoundsToAddBleed;
    public override string VariantOfSameTypeName
    {
        get { return "OutlawBackstabber"; }
    }

    protected override bool CanShowViolentDeath
    {
        get { return true; }
    }
    
    public override FModEvents BasicWeaponSfx
    {
        get { return FModEvents.GenericSwing; }
    }

    public OutlawBackstabber()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.PIERCING;

        // Add Skills
        var attack1 = new AbilityBackstabberPuncture(this);
        mSkills.Add(attack1);
        // Puncture doubles as the attack of opportunity.
        AttackOfOpportunitySkill = attack1;
        mSkills.Add(new AbilityBackstabberVanish(this));
        var buff = new SimpleSkillWithCallback("Hone", this);
        buff.InitWeaponAttack(ResistType.NONE, "Hone", "", 0, FModEvents.BladeDancerHone, "", 1, "Attack3", HoneCallback,
            SkillTypeClassification.BUFF_SELF);
        buff.CooldownRounds = 3;
        buff.CanWeCrit = false;
        mSkills.Add(buff);
        
        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark>Dark</elementdark> Undead";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.OutlawDeath;
    }

    protected override void _OnDeath()
    {
        // The waver check runs before base._OnDeath, so it happens ahead of the base death
        // handling.
        OutlawChief.DoWaverCheck(this);
        base._OnDeath();
    }

    public void HoneCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Sets the count to 4 each time Hone resolves, overwriting any remaining value.
        RoundsToAddBleed = 4;
    }
    
    public void ShowHim()
    {
        // Moves the transform to the position of the occupied cell before playing the reappear
        // animation and sound.
        StageObject.transform.position = StageObject.Cell.transform.position;
        SetTriggerAnim("Attack2");
        FModSounds.Instance.PlayOneShot(FModEvents.VanishBackIn);
    }
    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "Puncture")
        {
            return 1.0f;
        }

        if (skill.IdName == "Hone")
        {
            // Hone scores 0 from any cell with an adjacent opponent, so it is chosen only out of
            // contact.
            if (cell.GetNeighbourOpponents(true, StageObject.Cell).Count > 0)
                return 0f;
            return 1;
        }
        return 1;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
        var decs = new List<AiCombatDesire>();
        if (VariantOfSameTypeName == "OutlawBackstabber")
        {
            PartyManager.Instance.GetPartySortedByRangeFromEnemy(this, out var p, out var d);

            bool doVanish = false;

            // Vanish becomes eligible when any distance in d is 5 or less.
            for (var i = 0; i < d.Count; i++)
            {
                if (d[i] <= 5)
                {
                    doVanish = true;
                    break;
                }            
            }

            // Random.Range with ints excludes 100, so <= 50 passes 51 of 100 values and <= 35
            // below passes 36, giving chances of 51% and 36%.
            if (Random.Range(0, 100) <= 50)
            {
                if (doVanish)
                {
                    decs.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("Vanish")));
                }
            }
            if (Random.Range(0, 100) <= 35)
                decs.Add(new AiCombatDesire(AiCombatDesireType.BuffSelf, GetSkillById("Hone")));
        }
        decs.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Puncture")));

        return decs;
    } 
}
