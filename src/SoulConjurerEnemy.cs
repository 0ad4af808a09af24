/*
 * Defines a ranged necromancer enemy that builds soul fragments and spends them on summons.
 * Outside codex use, Init schedules one free fragment half a second later. DoCombatAi offers only
 * a summon once 5 fragments are held, and otherwise only the SoulReave attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SoulConjurerEnemy : SoulFragmentUser
{
    protected override bool CanShowViolentDeath
    {
        get { return false; }
    }

    public SoulConjurerEnemy()
    {
        mIsGoodGuy = false;
        MainDamageType = ResistType.DARK;
        Type = EnemyType.RANGED;
        CanBleed = true;

        // Add Skills
        mSkills.Add(new AbilitySoulConjurerAbsorb(this, 5));
        mSkills.Add(new AbilitySummonSkeleton(this, new[] {EnemyIds.Skeleton, EnemyIds.SkeletonArcher}, 1, (AbilitySummonSkeleton.SummonCB)SummonCallback));

        ClassName = "SoulConjurer";
        ClassDescription = "<elementdark>Dark</elementdark> Necromancer";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
    }

    private void SummonCallback()
    {
        // Passes 3 to UseFragment, while the AI offers the summon only at 5 or more fragments.
        UseFragment(3);
    }

    public override void Init(bool isLoadedFromFile, string firstName = "", string lastName = "", int age = -1, bool isCodex = false)
    {
        // Age and isCodex are always forwarded as -1 and false, whatever the caller passed; the
        // caller's isCodex is used only for the check below.
        base.Init(isLoadedFromFile, firstName, lastName, -1, false);

        if(!isCodex)
            SystemsManager.Instance.StartChildCoroutine(_delayedInit());
    }

    /// <summary>
    /// The 0.5 s wait runs on the systems manager's coroutine, so the fragment arrives after Init
    /// has returned.
    /// </summary>
    IEnumerator _delayedInit()
    {
        yield return new WaitForSeconds(0.5f);
        GainFragment(1);
    }
    
    public override List<AiCombatDesire> DoCombatAi()
    {
        var desires = new List<AiCombatDesire>();

        if (NumFragments >= 5)
        {
            var summon = new AiCombatDesire(AiCombatDesireType.SummonUnit, GetSkillById("RaiseDead"));
            summon.CanStillAttackWithoutTarget = true;
            desires.Add(summon);
        }
        else
        {
            var attack = new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("SoulReave"));
            desires.Add(attack);
        } 

        return desires;
    }
}
