/*
 * Outlaw support enemy with three callback skills: peckingOrder throws a projectile that damages
 * and marks the target, construct places a trap tile near the target, and patchJob cleanses and
 * heals the most wounded adjacent unit. DoCombatAi gives OutlawTrapper construct and every other
 * variant patchJob, each followed by peckingOrder, and ConsiderTargetViabilityFromCell scores
 * cells for all three. Death runs the shared waver check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OutlawScout : ShieldWallSoldier
{
    public override string VariantOfSameTypeName => "OutlawScout";

    protected override bool CanShowViolentDeath => false;

    public override bool CanDoAttackOfOpportunity => false;

    public OutlawScout()
    {
        mIsGoodGuy = false;
        Type = EnemyType.RANGED;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.PIERCING;
        VoicePack = FModSounds.Instance.GetVoicePack(VoicePackName.FEMALE0);
        SimpleSkillWithCallback peckingOrder = new SimpleSkillWithCallback("peckingOrder", this);
        peckingOrder.InitWeaponAttack(ResistType.NONE, "Pecking Order", "", 0f, FModEvents.OutlawScoutPeckingOrder, "", 5, "Attack0", PeckingCallback, SkillTypeClassification.RANGE_DMG);
        mSkills.Add(peckingOrder);
        SimpleSkillWithCallback construct = new SimpleSkillWithCallback("construct", this);
        construct.InitWeaponAttack(ResistType.NONE, "Construct", "", 0f, FModEvents.OutlawScoutTrap, "", 1, "Attack1", SetTrap, SkillTypeClassification.MELEE_DMG);
        construct.CooldownRounds = 2;
        construct.CanWeCrit = false;
        construct.ShowTargettingOnCell = false;
        mSkills.Add(construct);
        SimpleSkillWithCallback patchJob = new SimpleSkillWithCallback("patchJob", this);
        // Patch Job has a two-round cooldown; its callback picks its own heal target.
        patchJob.InitWeaponAttack(ResistType.NONE, "Patch Job", "", 0f, FModEvents.GrapplerHealingTranceEnd, "", 99, "Attack1", DoHeal, SkillTypeClassification.SPELL_BUFF);
        patchJob.CooldownRounds = 2;
        patchJob.CanWeCrit = false;
        patchJob.ShowTargettingOnCell = false;
        mSkills.Add(patchJob);
        ClassName = VariantOfSameTypeName;
        ClassDescription = "Outlaw";
        DeathCry = FModEvents.OutlawDeath;
        PreferredCol = CombatPositionCol.FRONT;
    }

    protected override void _OnDeath()
    {
        OutlawChief.DoWaverCheck(this);
        base._OnDeath();
    }

    private void DoHeal(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Picks the neighbour with the lowest HP percent; the null check makes the first neighbour
        // win regardless of the starting 100, and ties keep the earlier one. With no neighbours
        // nothing is healed.
        BaseClass healTarget = null;
        float lowestHpPercent = 100f;
        foreach (Unit neighbourOpponent in caster.StageObject.Cell.GetNeighbourOpponents(onlyIncludePlayers: false))
        {
            float curStatPercent = neighbourOpponent.CharacterClass.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP);
            if (curStatPercent < lowestHpPercent || healTarget == null)
            {
                lowestHpPercent = curStatPercent;
                healTarget = neighbourOpponent.CharacterClass;
            }
        }
        if (healTarget != null)
        {
            // Conditions are cleared before the 180 heal is cast.
            healTarget.ClearConditions(false, true);
            caster.CastHeal(healTarget, 180);
        }
    }

    public void SetTrap(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        Cell cell = null;
        List<Cell> trapCells = new List<Cell>();
        // For each unit next to the target, the target cell's GetCellBehind for that unit's cell
        // is a candidate, kept only if it is a free valid neighbour of this scout. Two units can
        // yield the same hex twice, making it likelier in the random pick.
        foreach (Unit neighbourOpponent in target.StageObject.Cell.GetNeighbourOpponents(onlyIncludePlayers: false, StageObject.Cell))
        {
            Cell cellBehind = target.StageObject.Cell.GetCellBehind(neighbourOpponent.Cell);
            if (StageObject.Cell.GetValidCellNeighboursNotOccupied().Contains(cellBehind))
            {
                trapCells.Add(cellBehind);
            }
        }
        if (trapCells.Count == 0)
        {
            // Falls back to any free neighbour of this scout; with none, no trap is placed and a
            // warning is logged.
            trapCells = StageObject.Cell.GetValidCellNeighboursNotOccupied();
        }
        if (trapCells.Count > 0)
        {
            cell = trapCells[UnityEngine.Random.Range(0, trapCells.Count)];
            // The instance, parented to the chosen hex, must carry a TrapTile, which is given its
            // cell.
            Object.Instantiate(StageObject.EffectPrefabs[1], cell.transform.position, Quaternion.identity, cell.transform).GetComponent<TrapTile>().OurCell = cell;
        }
        else
        {
            Debug.LogWarning("Couldnt find a hex to put a trap in");
        }
    }

    public void PeckingCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Damage is applied inside the coroutine, timed to the projectile's arrival.
        SystemsManager.Instance.StartChildCoroutine(_pecking(s, caster, target));
    }

    private IEnumerator _pecking(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        yield return new WaitForSeconds(0.1f);
        // EffectPrefabs[0] spawns at the caster's hand child object and flies to the target's head
        // in 0.2 s.
        GameObject bullet = Object.Instantiate(StageObject.EffectPrefabs[0], caster.StageObject.CharacterObject.transform.Find("hand").position, Quaternion.identity, caster.StageObject.transform);
        TinyTween.Vector3Tween posTween = new TinyTween.Vector3Tween();
        posTween.Start(bullet.transform.position, target.StageObject.GetHeadOfCharacter().position, 0.2f);
        while (posTween.State == TinyTween.TweenState.Running)
        {
            posTween.Update(Time.deltaTime);
            bullet.transform.position = posTween.CurrentValue;
            yield return null;
        }
        // The three-round mark is added only when ApplyDmgToTarget returns a unit.
        BaseClass targetHit = s.ApplyDmgToTarget(1f, target.StageObject);
        if (targetHit != null)
        {
            target.AddDebuff(new DebuffMarked(target, null, 3));
        }
        yield return new WaitForSeconds(0.4f);
        // The return flight takes 0.7 s and skips moving the projectile if it has been destroyed.
        posTween.Start(bullet.transform.position, caster.StageObject.CharacterObject.transform.Find("hand").position, 0.7f, TinyTween.ScaleFuncs.SineEaseIn);
        while (posTween.State == TinyTween.TweenState.Running)
        {
            posTween.Update(Time.deltaTime);
            if (bullet != null)
            {
                bullet.transform.position = posTween.CurrentValue;
            }
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);
        // Signals the end of the attack only after the return, about 1.6 s after the callback.
        s.OnAttackAnimComplete();
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "construct")
        {
            // Scores 1.35 when any player next to the target has a free hex behind it from the
            // target, otherwise 0.5; the candidate cell is not used.
            List<Unit> neighbourOpponents = target.StageObject.Cell.GetNeighbourOpponents(onlyIncludePlayers: true, StageObject.Cell);
            {
                foreach (Unit player in neighbourOpponents)
                {
                    Cell cellBehind = target.StageObject.Cell.GetCellBehind(player.Cell);
                    if (!cellBehind.IsTaken)
                    {
                        return 1.35f;
                    }
                }
                return 0.5f;
            }
        }
        if (skill.IdName == "peckingOrder")
        {
            // Moving to another cell next to a player lowers Pecking Order to 0.5; otherwise it
            // falls through to 1.
            if (cell != StageObject.Cell && cell.GetNeighbourOpponents(onlyIncludePlayers: true, StageObject.Cell).Count > 0)
            {
                return 0.5f;
            }
        }
        else if (skill.IdName == "patchJob")
        {
            // The first neighbour at or below either threshold decides: at most 0.5 scores 5, at
            // most 0.7 scores 1.25. Example: neighbours at 0.6 then 0.4 score 1.25, not 5. None
            // qualifying scores 0.
            foreach (Unit neighbourOpponent in cell.GetNeighbourOpponents(onlyIncludePlayers: false, StageObject.Cell))
            {
                float curStatPercent = neighbourOpponent.CharacterClass.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP);
                if (curStatPercent <= 0.5f)
                {
                    return 5f;
                }
                if (curStatPercent <= 0.7f)
                {
                    return 1.25f;
                }
            }
            return 0f;
        }
        return 1f;
    }

    public override List<AiCombatDesire> DoCombatAi()
    {
        List<AiCombatDesire> desires = new List<AiCombatDesire>();
        // Trapper builds traps and other variants heal; Pecking Order is always added after.
        if (VariantOfSameTypeName == "OutlawTrapper")
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("construct")));
        }
        else
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("patchJob")));
        }
        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("peckingOrder")));
        return desires;
    }
}
