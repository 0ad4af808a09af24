/*
 * Implements a shield-wall enemy with a thrust or javelin attack, a repel that alternates in
 * strength, and a spearwall channel that reacts to player units moving next to it. Channeling
 * turns off attacks of opportunity, sets IsCharging and subscribes to the global cell-entry event.
 * The first good-guy unit to enter a neighbouring cell makes the handler unsubscribe, end the
 * channel animation and start a coroutine that deals damage once no other living skirmisher is mid
 * wall-attack. Ending the channel, an interrupt or death each remove the subscription, and while
 * IsCharging is set the AI offers only the ChargeEnd skill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class HouseSkirmisher : ShieldWallSoldier
{
    public override string VariantOfSameTypeName { get { return "HouseSkirmisher"; } }
    public override FModEvents BasicWeaponSfx { get { return FModEvents.Count; } }
    /// <summary>
    /// Shared across every Repel use and target. True means the next Repel hits at full strength,
    /// false means the weak knockback hit.
    /// </summary>
    private bool firstHit = true;
    /// <summary>
    /// Set by the channel and cleared by its end, an interrupt or a triggered wall attack.
    /// DoCombatAi reads it to choose between ChargeEnd and the normal skills.
    /// </summary>
    bool IsCharging = false;
    SimpleSkillWithCallback ChargeSkill;
    SimpleSkillWithCallback ChargeAttack;
    SimpleSkillWithCallback ChargeEndSkill;
    /// <summary>
    /// Raised for the length of a wall attack. Other skirmishers' _doWallDmg coroutines poll it so
    /// they take turns.
    /// </summary>
    public bool isAttackingWithWall;
    protected override bool CanShowViolentDeath { get { return true; } }

    public HouseSkirmisher() : base()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.CRUSHING;

        SimpleSkillWithCallback repel = null;

        // VariantOfSameTypeName is virtual, so a subclass overriding it with "HousePikeman" gets
        // the Thrust skill here and no javelin. This class itself returns "HouseSkirmisher" and
        // takes the else branch.
        if (VariantOfSameTypeName == "HousePikeman")
        {
            SimpleSkillWithCallback attack = new SimpleSkillWithCallback("Thrust", this);
            attack.InitWeaponAttack(ResistType.PIERCING, "Thrust", "", 0, FModEvents.SwordImpale, "", 1, "Attack2", OnThrust, SkillTypeClassification.MELEE_DMG);
            mSkills.Add(attack);

            AttackOfOpportunitySkill = attack;
        }
        else
        {


            SimpleSkillWithCallback attack = new SimpleSkillWithCallback("Attack", this);
            attack.InitWeaponAttack(ResistType.PIERCING, "Thrust", "", 0, FModEvents.SwordImpale, "", 1, "Attack2", null, SkillTypeClassification.MELEE_DMG);
            mSkills.Add(attack);

            AttackOfOpportunitySkill = attack;

            SimpleSkillWithCallback javelin = new SimpleSkillWithCallback("Javelin", this);
            javelin.InitWeaponAttack(ResistType.PIERCING, "Javelin", "", 0, FModEvents.ThrowSomething, "", 4, "Attack0", OnJavelin, SkillTypeClassification.RANGE_DMG);
            // MinRange 2 keeps the javelin from being thrown at an adjacent target. The damage
            // itself is dealt later by _throwJavelin.
            javelin.MinRange = 2;
            mSkills.Add(javelin);
        }

        repel = new SimpleSkillWithCallback("Repel", this);
        repel.InitWeaponAttack(ResistType.CRUSHING, "Repel", "", 0, FModEvents.SwordImpale, "", 1, "Attack1", OnRepel, SkillTypeClassification.MELEE_DMG);
        // Repel waits two rounds between uses, independently of the firstHit alternation.
        repel.CooldownRounds = 2;
        repel.PanToTargetOnUse = false;
        repel.ShowTargettingOnCell = false;
        mSkills.Add(repel);

        ChargeSkill = new SimpleSkillWithCallback("Channel", this);
        ChargeSkill.InitWeaponAttack(ResistType.NONE, "Spearwall", "", 0, FModEvents.Count, "", 3, "Channel0", ChannelCallback, SkillTypeClassification.BUFF_SELF);
        // The "Channel0" animation is driven as a bool here, so every exit path (end skill,
        // interrupt, wall trigger) clears it with SetAnimBool. ChannelTurnLength is 8 and movement
        // is blocked while channeling.
        ChargeSkill.AnimationIsBool = true;
        ChargeSkill.CanWeCrit = false;
        ChargeSkill.ChannelTurnLength = 8;
        ChargeSkill.PreventMovement = true;
        mSkills.Add(ChargeSkill);

        ChargeAttack = new SimpleSkillWithCallback("ChargeAttack", this);
        // ChargeAttack has no callback. _doWallDmg calls its ApplyDmgToTarget directly when a
        // player unit steps adjacent.
        ChargeAttack.InitWeaponAttack(ResistType.NONE, "Spearwall", "", 0, FModEvents.SwordImpale, "", 1, "Attack3", null, SkillTypeClassification.BUFF_SELF);
        ChargeAttack.CanWeCrit = true;
        ChargeAttack.PreventMovement = true;
        mSkills.Add(ChargeAttack);

        ChargeEndSkill = new SimpleSkillWithCallback("ChargeEnd", this);
        // ChargeEndSkill only runs ChannelEndCallback to undo the channel state.
        ChargeEndSkill.InitWeaponAttack(ResistType.NONE, "No Target", "", 0, FModEvents.Count, "", 99, "Attack4", ChannelEndCallback, SkillTypeClassification.BUFF_SELF);
        ChargeEndSkill.CanWeCrit = false;
        ChargeEndSkill.PreventMovement = true;
        mSkills.Add(ChargeEndSkill);

        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark></elementdark>Warrior";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.Count;
    }

    public void OnThrust(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // Skips null or dead targets. The last argument is true only when the target's current
        // defence is 20 or less, for example 15 gives true and 25 false.
        if (s == null || target == null || target.StageObject == null || !target.IsAlive)
            return;
        s.ApplyDmgToTarget(1, target.StageObject, target.GetCurrentDef() <= 20);
    }

    /// <summary>
    /// Alternates on each use through firstHit. The first use deals full damage to the target. The
    /// second deals 0.3 damage on the target's cell and, if that returned a result, knocks the
    /// target back one cell relative to the caster's cell. A null target returns before the toggle,
    /// so it does not advance the cycle.
    /// </summary>
    public void OnRepel(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        if (target == null)
            return;
        if (!firstHit)
        {
            if (s.ApplyDmgToTarget(0.3f, target.StageObject.Cell) != null)
            {
                target.StageObject.KnockbackCharacter(caster.StageObject.Cell, 1);
            }
        }
        else
        {
            s.ApplyDmgToTarget(1, target.StageObject);            
        }
        firstHit = !firstHit;        
    }
    #region
    /// <summary>
    /// Each call adds another handler subscription and each -= removes one, so every channel start
    /// needs a matching exit.
    /// </summary>
    public void ChannelCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        CanDoAOO = false;
        IsCharging = true;
        EventManager.Instance.OnEnterCombatCellEvent += Instance_OnEnterCombatCellEvent;
    }
    /// <summary>
    /// Unsubscribes before base death handling so a dead unit no longer reacts to units entering
    /// cells.
    /// </summary>
    protected override void _OnDeath()
    {
        EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
        base._OnDeath();
    }
    public void ChannelEndCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        CanDoAOO = true;
        IsCharging = false;
        EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
        SetAnimBool("Channel0", false);
    }
    /// <summary>
    /// Runs the base interrupt first, then does the same reset as ChannelEndCallback. _doWallDmg
    /// also finishes through this method.
    /// </summary>
    public override void InterruptCasting(List<ResistType> conditionsToRemove)
    {
        base.InterruptCasting(conditionsToRemove);
        EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
        CanDoAOO = true;
        IsCharging = false;
        SetAnimBool("Channel0", false);
    }
    /// <summary>
    /// Fires for every unit entering any cell. Only a good-guy unit entering one of this unit's
    /// neighbouring cells triggers the wall attack. The handler unsubscribes itself first so it
    /// fires once per channel, and any exception, such as a null entering character, is only logged
    /// by message.
    /// </summary>
    private void Instance_OnEnterCombatCellEvent(Cell cell, BaseClass enteringCharacter)
    {
        try
        {
            if (enteringCharacter.IsGoodGuy &&  StageObject != null && StageObject.Cell != null && StageObject.Cell.GetNeighbours().Contains(cell))
            {
                EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
                SystemsManager.Instance.StartChildCoroutine(_doWallDmg(enteringCharacter));
                IsCharging = false;
                SetAnimBool("Channel0", false);
                SetTriggerAnim("Attack3");
                // The entering unit's move can no longer be undone once it has provoked the wall
                // attack.
                enteringCharacter.CanUndoMovement = false;
            }
        }
        catch(Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }
    /// <summary>
    /// False from channel start until the channel ends, is interrupted, or two seconds after a wall
    /// hit.
    /// </summary>
    private bool CanDoAOO = true;
    public override bool CanDoAttackOfOpportunity { get { return CanDoAOO; } }

    private IEnumerator _doWallDmg(BaseClass target)
    {
        isAttackingWithWall = true;
        List<HouseSkirmisher> allSkirmishers = new List<HouseSkirmisher>();
        // The other living skirmishers are collected once, at the start, excluding this unit by
        // UNIQUE_ID. The `is` check also includes subclasses.
        foreach (BaseClass a in CombatEngineTIO.Instance.GetEnemies())
        {
            if (a.IsAlive && a.UNIQUE_ID != this.UNIQUE_ID)
            {
                if (a is HouseSkirmisher)
                {
                    allSkirmishers.Add(a as HouseSkirmisher);
                }
            }
        }
        // Yields one frame at a time while any of them has isAttackingWithWall set, so wall hits
        // from several skirmishers land one after another.
        while ((allSkirmishers.Find(d => d.isAttackingWithWall)) != null)
            yield return null;
        #region wait for animation to connectto soldiers
        yield return new WaitForEndOfFrame();
        #endregion
        // Hits the unit that triggered the wall at full multiplier. The flag is cleared right
        // after so waiting skirmishers can go ahead.
        ChargeAttack.ApplyDmgToTarget(1, target.StageObject);
        isAttackingWithWall = false;
        yield return new WaitForSeconds(2);
        CanDoAOO = true;
        // Passes an empty condition list. This call runs the shared reset: it unsubscribes again
        // and clears IsCharging and the channel animation.
        InterruptCasting(new List<ResistType>());
    }
    #endregion

    public void OnJavelin(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        SystemsManager.Instance.StartChildCoroutine(_throwJavelin(s, caster, target));
    }

    /// <summary>
    /// Flies a javelin prefab from the caster's centre to the target's centre, captured at the
    /// start. On arrival it deals damage and, if that returned a result, adds bleed. After a 0.25 s
    /// pause it reports animation completion to the caster's animation handler.
    /// </summary>
    private IEnumerator _throwJavelin(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        // I really don't know about scaling and velocity and collision stuffs so instead I just rotate and transform position
        float scaleModifier = (target.StageObject.transform.position.x < caster.StageObject.transform.position.x) ? -1 : 1;
        Vector3 targetCenter = target.StageObject.GetCenterOfCharacter().position;
        GameObject effect = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/Javelin/Javelin.prefab"), caster.StageObject.GetCenterOfCharacter().position, Quaternion.identity);
        effect.transform.localScale = new Vector3(scaleModifier, 1, 1);

        Vector3 vectorToTarget = targetCenter - effect.transform.position;
        // This is the Z angle in degrees of the caster-to-target vector. For example, a target
        // straight above gives 90; the 180 offset below is added only to the mirrored sprite.
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * 180f / (float)Math.PI;

        // LookRotation(Vector3.forward) is the identity, so only the Z rotation matters. For
        // example, a target straight left gives a vector (-d, 0) and an angle of 180. With
        // scaleModifier -1 that becomes 360, no turn at all, because the x-flip already points the
        // sprite left.
        Quaternion q = Quaternion.LookRotation(Vector3.forward);
        q *= Quaternion.Euler(0, 0, angle + (scaleModifier < 0 ? 180 : 0));

        effect.transform.localRotation = q;

        TinyTween.Vector2Tween tween = new TinyTween.Vector2Tween();
        // Duration grows with distance, measured to the target's transform rather than its centre.
        // A distance of 500 gives Speed 5 and a 0.3 s flight.
        float Dist = Vector2.Distance(effect.transform.position, target.StageObject.transform.position);
        float Speed = Dist / 100;
        tween.Start(effect.transform.position, targetCenter, 0.06f * Speed, TinyTween.ScaleFuncs.Linear);
        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            Vector2 temp = tween.CurrentValue;
            // Keeps the prefab's original z while moving it in x and y.
            effect.transform.position = new Vector3(temp.x, temp.y, effect.transform.position.z);
            yield return 0;
        }
        FModSounds.Instance.PlayOneShot(FModEvents.HitByArrow);
        if (s.ApplyDmgToTarget(1, target.StageObject) != null)
        {
            target.AddDebuff(new DebuffBleed(target, null, 99));
        }
        GameObject.Destroy(effect);
        yield return new WaitForSeconds(0.25f);
        // Completion is signalled only after the projectile has landed and been destroyed.
        caster.StageObject.GetComponentInChildren<CharacterAnimationHandler>().OnAnimComplete();
    }

    public override bool IsCellViableToAttack(Cell c, BaseSkill skill, BaseClass target)
    {
        // Javelin and Channel are never used from a cell that has a good-guy unit next to it.
        // Other skills go straight to the base check.
        if (skill.IdName == "Javelin" || skill.IdName == "Channel")
        {
            if (c.GetValidCellNeighboursWithUnits().Find(d => d.Unit.CharacterClass.IsGoodGuy) != null)
            {
                return false;
            }
        }
        return base.IsCellViableToAttack(c, skill, target);
    }

    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "Channel")
        {
            // we want it to be as close as possible while being on a different col than the enemy
            int distToTarget = target.StageObject.Cell.GetDistance(cell);
            // Scores by distance only: 2 cells gives 0.9 and 3 gives 0.8, while adjacent or 4 or
            // more gives 0.
            if (distToTarget == 1)
                return 0f;
            if (distToTarget == 2)
                return 0.9f;
            if (distToTarget == 3)
                return 0.8f;
            return 0f;
        }
        if (skill.IdName == "Javelin")
        {
            // Returns 0 if any alive party member, or the target itself, is adjacent to the
            // candidate cell, otherwise 1.
            foreach (var chara in PartyManager.Instance.GetCurrentAliveParty(false, true))
            {
                if (chara.StageObject.Cell.GetDistance(cell) == 1)
                {
                    return 0f;
                }
            }
            if (target.StageObject.Cell.GetDistance(cell) == 1)
            {
                return 0f;
            }
            return 1f;
        }
        else if (skill.IdName == "Repel")
        {
            // Repel's cell value comes entirely from the shared knockback scoring.
            return TioAiFlow.CellValueForKnockback(skill, cell, target);
        }
        return 1f;
    }

    /// <summary>
    /// While charging, ChargeEnd is the only desire. Otherwise Javelin is offered only to the
    /// HouseSkirmisher and RebelSkirmisher variants, Repel to every variant, and Thrust only to
    /// HousePikeman. This matches which skills the constructor created.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi()
    {
        List<AiCombatDesire> desires = new List<AiCombatDesire>();
        if (IsCharging)
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("ChargeEnd"), 1));
        }
        else
        {
            if (VariantOfSameTypeName == "HouseSkirmisher" || VariantOfSameTypeName == "RebelSkirmisher")
            {
                desires.Add(new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("Javelin"), 1));
            }
            desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Repel"), 1));
            if (VariantOfSameTypeName == "HousePikeman")
            {
                desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Thrust"), 1));
            }
        }
        return desires;
    }
}
