/*
 * Spear enemy that thrusts in melee and throws a javelin at range. The Javelin callback starts a
 * coroutine that flies a javelin prefab to the target, applies damage on arrival, and then
 * completes the caster's attack animation. IsCellViableToAttack keeps the thrower off cells next
 * to a party member. DoCombatAi picks Javelin or Thrust from the distance to the first party
 * member returned.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class VanguardSoldier : BaseEnemy
{
    public VanguardSoldier() : base()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.CRUSHING;

        WeaponAttack mp = new WeaponAttack("Thrust", (BaseClass)this);
        mp.InitWeaponAttack(ResistType.PIERCING, "Thrust", "", 1f, 0f, FModEvents.SwordImpale, "", 1, "Attack0", OnThrust);
        mSkills.Add(mp);
        // Thrust also serves as the attack of opportunity skill.
        AttackOfOpportunitySkill = mp;

        SimpleSkillWithCallback s = new SimpleSkillWithCallback("Javelin", this);
        s.InitWeaponAttack(ResistType.PIERCING, "Javelin", "", 0f, FModEvents.ThrowSomething, "", 4, "Attack1", OnJavelin, SkillTypeClassification.RANGE_DMG);
        s.MinRange = 2;
        mSkills.Add(s);

        ClassName = "HouseSkirmisher";
        ClassDescription = "<elementdark></elementdark>Warrior";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.MaleDeaths;
    }

    public override FModEvents BasicWeaponSfx => FModEvents.Count;

    protected override bool CanShowViolentDeath => true;

    public float OnThrust(BaseClass target, bool didWeCrit, float damageDealt)
    {
        return 0f;
    }

    bool firstHit = true;
    public void OnRepel(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        if (target == null)
            return;
        if (!firstHit)
        {
            if (s.ApplyDmgToTarget(0.3f, target.StageObject.Cell) != null)
            {
                target.StageObject.KnockbackCharacter(caster.StageObject.Cell, 1, 0);
            }
        }
        else
        {
            s.ApplyDmgToTarget(1f, (Unit)target.StageObject);
        }
        firstHit = !firstHit;
    }

    public void OnJavelin(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // The callback returns at once; the hit happens later inside the coroutine.
        SystemsManager.Instance.StartChildCoroutine(_throwJavelin(s, caster, target));
    }

    private IEnumerator _throwJavelin(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // A scale of -1 mirrors the sprite when the target is to the caster's left.
        float scale = target.StageObject.transform.position.x < caster.StageObject.transform.position.x ? -1 : 1;

        Vector3 endPos = target.StageObject.GetCenterOfCharacter().position;

        GameObject effect = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/Javelin/Javelin.prefab"), caster.StageObject.GetCenterOfCharacter().position, Quaternion.identity);
        effect.transform.localScale = new Vector3(scale, 1f, 1f);
        Vector3 diff = endPos - effect.transform.position;
        // Atan2 of the offset gives the flight angle in degrees; for example, an offset of (100,
        // 100) gives 45.
        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

        var q = Quaternion.LookRotation(Vector3.forward);
        // The extra 180 degrees turns the mirrored sprite back to face the flight direction.
        q *= Quaternion.Euler(0f, 0f, angle + (scale < 0 ? 180f : 0f));
        effect.transform.localRotation = q;

        TinyTween.Vector2Tween tween = new TinyTween.Vector2Tween();
        // Flight time is 0.06 s per 100 units of distance, measured to the target's transform
        // rather than the centre point the tween ends at. Example: 500 units gives 0.3 s.
        float dist = Vector2.Distance(effect.transform.position, target.StageObject.transform.position) / 100f;
        tween.Start(effect.transform.position, endPos, 0.06f * dist, TinyTween.ScaleFuncs.Linear);

        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            Vector2 cv = tween.CurrentValue;
            // Only x and y follow the tween; the prefab's z is kept.
            effect.transform.position = new Vector3(cv.x, cv.y, effect.transform.position.z);
            yield return 0;
        }

        FModSounds.Instance.PlayOneShot(FModEvents.HitByArrow);
        // Damage lands only after the flight finishes, followed by removal of the prefab and a
        // 0.25 s pause.
        s.ApplyDmgToTarget(1f, target.StageObject as Unit);

        GameObject.Destroy(effect);

        yield return new WaitForSeconds(0.25f);

        // The caster's animation is completed only after the whole throw sequence.
        caster.StageObject.GetComponentInChildren<CharacterAnimationHandler>().OnAnimComplete();
    }

    /// <summary>
    /// For Javelin or Spearwall, a cell with any party member as a neighbour is rejected before the
    /// base check, so these are not used from a cell adjacent to the party.
    /// </summary>
    public override bool IsCellViableToAttack(Cell c, BaseSkill skill, BaseClass target)
    {
        if (skill.IdName == "Javelin" || skill.IdName == "Spearwall")
        {
            if (c.GetValidCellNeighboursWithUnits().Find((d) => d.Unit.CharacterClass.IsGoodGuy) != null)
                return false;
        }

        return base.IsCellViableToAttack(c, skill, target);
    } 

    /// <summary>
    /// With no party members the distance list is empty and Thrust is chosen. Otherwise Javelin is
    /// chosen only when the first distance exceeds 1.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi()
    {
        var returnVal = new List<AiCombatDesire>();
        List<BaseClass> orderedByRange;
        List<int> distances;
        PartyManager.Instance.GetPartySortedByRangeFromEnemy(this, out orderedByRange, out distances);

        if (distances.Count > 0 && distances[0] > 1)
        { 
            var desire = new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("Javelin"));
            returnVal.Add(desire);
        }
        else
        {
            var desire = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Thrust"));
            returnVal.Add(desire);
        }

        return returnVal;
    }
}
