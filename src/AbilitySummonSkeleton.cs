/*
 * Summon skill with no damage and no crits. It spawns NumSummonsPerCast enemies, each drawn at
 * random from PotentialSummons, registers each one created as the caster's summon, and then
 * invokes the optional callback once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//A summon ability that works based on enemy ids.
public class AbilitySummonSkeleton : BaseSkill
{
    public delegate void SummonCB();

    private SummonCB Callback;

    public List<EnemyIds> PotentialSummons = new List<EnemyIds>();
    public int NumSummonsPerCast = 1;
    public FModEvents Sound = FModEvents.SoulConjurerSummon;

    public AbilitySummonSkeleton(BaseClass c, EnemyIds[] ids, int numSummons, SummonCB cb) : base(c)
    {
        IdName = "RaiseDead";
        Callback = cb;
        // The given ids are copied into a new list.
        PotentialSummons = new List<EnemyIds>(ids);
        NumSummonsPerCast = numSummons;

        Name = "Raise the Dead";
        mResourceSkillIcon = "";
        Description = " ";

        CanWeCrit = false;
        PreventMovement = true;

        mDamageType = ResistType.DARK;
        mDamageStrength = 0.0f;
        mDamageOnKnockbackCollision = false;
        mCooldownRounds = 10;

        // Only an empty cell can be targeted.
        CanOnlyTargetEmptyCell = true;
        CanTargetEmptyCell = true;

        mResourceSkillAnimation = AnimationNames.ATTACK1_ANIM;
        ShowTargettingOnCell = false;

        PanToTargetOnUse = false;
        CurrentSkillTypeClassification = SkillTypeClassification.SUMMON_UNIT;
        mRange = 2;
    }

    protected override void DealDamage(float attackStrength)
    {
        for (int i = 0; i < NumSummonsPerCast; i++)
        {
            // Drawn with replacement, so one cast can spawn the same id twice. PotentialSummons
            // must hold at least one id, because an empty list makes index 0 out of range.
            EnemyIds ChosenSummon = PotentialSummons[Random.Range(0, PotentialSummons.Count)];
            // Passes the caster's cell, not the targeted cell.
            var newSummon = CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(ChosenSummon, mLastUser.StageObject.Cell, true, new List<CharacterTrait>());

            // A null result is not registered, but the loop still counts it toward
            // NumSummonsPerCast.
            if (newSummon != null)
            {
                mLastUser.AddSummon(newSummon);
            }
        }

        // Runs even when no summon was created.
        if (Callback != null)
        {
            Callback.Invoke();
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(Sound);
    }
}
