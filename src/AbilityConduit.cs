/*
 * Channelled lightning spell. DoSkill starts a channel that lasts LengthOfChannel turns, marks the
 * cells to be hit, ends the user's turn after a short delay and subscribes to damage, knockout,
 * death and combat-end events. While channelling, enemies that damage the user gain static charge.
 * FinishChanneling unleashes the attack only if the channel is still active, and DealDamage then
 * hits each affected cell with damage that falls off by 0.75 per unit struck. Reset clears the
 * channelling flag and unsubscribes every handler, and it is reached on completion, interruption,
 * the user or target falling, and combat end.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AbilityConduit : PlayerSkill
{
    /// <summary>
    /// Not dodgeable or blockable, so no block check is made in DealDamage. The cast starts the
    /// bool animation Channel0; UnleashAbility later switches to the Attack5 trigger, and DoSkill
    /// and InterruptCasting restore these two fields.
    /// </summary>
    public AbilityConduit(BaseClass c) : base(c)
    {
        IdName = "Conduit";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DMG;
        IsDodgeOrBlockable = false;
        RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";
        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "1 Turn";
        CanTargetAlly = true;
        CanTargetEmptyCell = true;
    }


    /// <summary>
    /// CUSTOM slots read in this class: (0,1) shortens the channel, (1,1) fears enemies near the
    /// user, (2,0) spreads charge to neighbouring opponents, (2,1) raises the fear argument to 2,
    /// (2,2) adds overload damage, (2,3) adds a storm shroud while channelling, (3,0) turns charge
    /// into disable and (3,1) switches to straight-line targeting.
    /// </summary>
    public override void PostInit()
    {
        base.PostInit();

        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);

        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);

        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        
    }

    /// <summary>
    /// RequiresStraightLine is refreshed on both hover and selection so that the base targeting
    /// follows the current state of upgrade (3, 1).
    /// </summary>
    public override void OnMouseOverAbilityOnTaskBar(Unit unit, Cell cell)
    {
        RequiresStraightLine = CheckForUpgrade(3, 1);
        base.OnMouseOverAbilityOnTaskBar(unit, cell);
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        RequiresStraightLine = CheckForUpgrade(3, 1);
        return base.OnSelectedOnTaskBar(user);
    }

    /// <summary>
    /// With upgrade (3, 1) the targetable set comes from GetAdjacentlyTargettableCells within Range
    /// instead of the base rule.
    /// </summary>
    public override List<Cell> GetTargettableCells(Unit unit)
    {
        if (CheckForUpgrade(3, 1))
        {
            return GetAdjacentlyTargettableCells(unit, Range, true, false, true);
        }
        return base.GetTargettableCells(unit);
    }

    protected override void DealDamage(float attackStrength)
    {
        base.DealDamage(attackStrength);
        List<Cell> cellsToAffect = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.Cell);

        // Overload: with upgrade (2, 2) and no uses remaining, the whole cast starts at 1.5 times
        // damage and shows a status text.
        float damageMultiplier = 1;
        if (CheckForUpgrade(2, 2) && UpgradeData.CurrentUsesRemaining == 0)
        {
            mLastUser.AddStatusText("Overload");
            damageMultiplier = 1.5f;
        }

        for (int i = 0; i < cellsToAffect.Count; i++)
        {
            Unit target = cellsToAffect[i].Unit;
            Cell cell = cellsToAffect[i];

            // A conduit prefab is spawned on every affected cell, whether or not a unit stands
            // there.
            GameObject prefab = GameObject.Instantiate(Loader.Instance.LoadAsset(conduitPrefabPath));
            prefab.transform.position = cell.transform.position;


            if (target != null && target.CharacterClass.IsAlive && target.Cell != null)
            {
                // The multiplier shrinks by 0.75 after each living unit hit, in list order.
                // Without overload three units take 1, 0.75 and 0.5625 of the damage; with
                // overload 1.5, 1.125 and 0.84375. Empty cells or dead units do not reduce it.
                float dmg = GetDamageAmount(mLastUser, mDamageStrength * attackStrength * damageMultiplier);
                damageMultiplier *= 0.75f;

                bool isCrit = false;
                if (_CheckForCrit(mLastUser, target.CharacterClass))
                {
                    PerformCritEffects(cell);
                    isCrit = true;
                    dmg = GetCritDamageAmount(dmg);
                }
                target.CharacterClass.TakeDamage(this, null, mDamageType, dmg, mLastUser, isCrit, false, true);

                //apply charge or disable based on upgrades
                if (CheckForUpgrade(3, 0)
                    && target.CharacterClass.CurrentDebuffs.Find(d => d.UniqueNameId == "staticCharge") != null)
                {
                    target.CharacterClass.CurrentDebuffs.Find(d => d.UniqueNameId == "staticCharge").Shutdown();
                    target.CharacterClass.AddDebuff(new DebuffDisabled(
                        target.CharacterClass, null,
                        2));
                }
                else
                {
                    target.CharacterClass.ApplyStaticCharge(true, 1);
                    if (CheckForUpgrade(2, 0))
                    {
                        List<Unit> units = target.Cell.GetNeighbourOpponents(false);
                        foreach (Unit u in units)
                        {
                            u.CharacterClass.ApplyStaticCharge(true, 1);
                        }
                    }
                }
                //fear nearby enemies
                if (CheckForUpgrade(1, 1))
                {
                    List<Cell> cells = CombatEngineTIO.Instance.CellGrid.GetCellsInRange(mLastUser.StageObject.Cell, 2);
                    for (int ii = 0; ii < cells.Count; ii++)
                    {
                        if (cell != cells[ii])
                        {
                            if (cells[ii].Unit != null && !cells[ii].Unit.CharacterClass.IsGoodGuy)
                            {
                                if (cells[ii].Unit.CharacterClass.CanBeFeared)
                                {
                                    cells[ii].Unit.CharacterClass.AddDebuff(new DebuffFear(cells[ii].Unit.CharacterClass, mLastUser, CheckForUpgrade(2, 1) ? 2 : 1));
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                //apply dmg to hex
                DealDamageToObstacles(cell as MyHexagon);
            }
        }
    }

    /// <summary>
    /// Channel length in turns: 5 by default, 4 with upgrade (0, 1), and 4 in a dungeon when the
    /// combat engine's OverrideCannotMiss flag is set.
    /// </summary>
    public override int LengthOfChannel
    {
        get
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON
                && CombatEngineTIO.Instance.OverrideCannotMiss)
            {
                return 4;
            }
            if (!CheckForUpgrade(0, 1))
            {
                return 5;
            }
            return 4;
        }
    }

    /// <summary>
    /// If Reset already ran because the user or target fell, IsCurrentlyChanneling is false and the
    /// channel ends without unleashing. Reset runs in both cases so the handlers are removed.
    /// </summary>
    protected override bool FinishChanneling()
    {
        base.FinishChanneling();
        if (IsCurrentlyChanneling)
        {
            UnleashAbility();
        }
        Reset();
        return true;
    }

    /// <summary>
    /// Sets the combat state to WAITING, switches to the Attack5 animation and queues this skill
    /// with the combat engine.
    /// </summary>
    private void UnleashAbility()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerConduitExplosion);

        CombatEngineRef.SetCombatState(CombatState.WAITING);
        mResourceSkillAnimation = "Attack5";
        CombatEngineTIO.Instance.SetQueuedAbility(this);

        mLastUser.SetTriggerAnim("Attack5", true);
    }

    /// <summary>
    /// An interrupted channel restores the Channel0 bool animation that UnleashAbility may have
    /// replaced, then cleans up.
    /// </summary>
    public override void InterruptCasting()
    {
        base.InterruptCasting();

        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";

        Reset();
    }

    /// <summary>
    /// The animation fields are restored before base.DoSkill because UnleashAbility may have
    /// changed them during the previous cast.
    /// </summary>
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        AnimationIsBool = true;
        mResourceSkillAnimation = "Channel0";

        base.DoSkill(user, cell, costsSpirit, attackStrength);

        if (CheckForUpgrade(2, 3))
        {
            mLastUser.AddBuff(new BuffStormShroud(mLastUser, 99, this));
        }

        // Each subscription made in DoSkill is undone in Reset, so every cast must end through
        // Reset before the next one subscribes again.
        EventManager.Instance.OnBaseClassTakeDamageEvent += Instance_OnBaseClassTakeDamageEvent;

        IsCurrentlyChanneling = true;
        CombatEngineTIO.Instance.StartChanneling(user, LengthOfChannel);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
        // _delayStart ends the user's turn 1.5 seconds later, so the turn does not wait for the
        // channel to finish.
        SystemsManager.Instance.StartChildCoroutine(_delayStart());

        EventManager.Instance.OnCharacterKnockedOutEvent += DispellChannel;
        EventManager.Instance.OnCharacterDiedEvent += OnDied;
        EventManager.Instance.OnCombatEnd += EndOfCombat;


        // Warnings use the same GetTargettedCells as DealDamage, so the marked hexes match the
        // cells that would be hit from this cast position.
        List<Cell> cellsToShow = GetTargettedCells(cell, user.StageObject.Cell);
        for (int i = 0; i < cellsToShow.Count; i++)
        {
            user.AddHexAttackWarning(cellsToShow[i] as MyHexagon);
        }
    }

    /// <summary>
    /// While subscribed, any attack that damages the user puts static charge on its caster if that
    /// caster is not a good guy. Damage with no attack is ignored.
    /// </summary>
    private void Instance_OnBaseClassTakeDamageEvent(BaseClass characterThatTookDamage, BaseSkill attack, float dmgAmount)
    {
        if (characterThatTookDamage == mLastUser && attack != null && !attack.Caster.IsGoodGuy)
        {
            attack.Caster.ApplyStaticCharge(true, 1);
        }
    }

    private void OnDied(BaseClass bc, Cell c)
    {
        DispellChannel(bc);
    }

    /// <summary>
    /// Ends the channel without unleashing when the knocked out or dead character is the user or
    /// the last target.
    /// </summary>
    private void DispellChannel(BaseClass bc)
    {
        if (bc == mLastUser || (mLastTarget != null && bc == mLastTarget.CharacterClass))
        {
            Reset();
        }
    }

    private void EndOfCombat(EndOfCombatReason reason)
    {
        Reset();
    }

    /// <summary>
    /// With upgrade (3, 1) the cells are those in the line from the caster toward the target, up to
    /// the target's distance. The preview applies the same 0.75 falloff per unit as DealDamage.
    /// </summary>
    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        if (CheckForUpgrade(3, 1))
        {
            List<Cell> cells = GetCellsInDirectionFromStart(castingCell, Hexagon.GetHexDirection(castingCell, targetCell), castingCell.GetDistance(targetCell), false);
            if (showDamagePreview)
            {
                float dmg = 1;
                if (CheckForUpgrade(2, 2) && UpgradeData.CurrentUsesRemaining == 1)
                {
                    dmg = 1.5f;
                }
                for (int i = 0; i < cells.Count; i++)
                {
                    if (cells[i].Unit != null)
                    {
                        float d = EstimatePotentialDamageFromAttack(cells[i], castingCell, dmg);
                        cells[i].Unit.CharacterClass.UpdateDamagePreview(d);
                        dmg *= 0.75f;
                    }
                }
            }
            return cells;
        }
        return base.GetTargettedCells(targetCell, castingCell, showDamagePreview);
    }

    /// <summary>
    /// Preview damage gets the 1.5 overload factor here when upgrade (2, 2) is owned and one use
    /// remains.
    /// </summary>
    protected override float EstimatePotentialDamageFromAttack(Cell targetCell, Cell castingCell, float power = 1, Cell losCell = null)
    {
        if (CheckForUpgrade(2, 2) && UpgradeData.CurrentUsesRemaining == 1)
        {
            power *= 1.5f;
        }
        return base.EstimatePotentialDamageFromAttack(targetCell, castingCell, power, losCell);
    }

    /// <summary>
    /// Removing a handler that is not subscribed does nothing in C#, so Reset can run from several
    /// paths in one cast. It also stops the Channel0 animation and removes the stormShroud buff
    /// added by upgrade (2, 3).
    /// </summary>
    private void Reset()
    {

        Caster.SetAnimBool("Channel0", false, true);
        IsCurrentlyChanneling = false;
        EventManager.Instance.OnCharacterKnockedOutEvent -= DispellChannel;
        EventManager.Instance.OnCharacterDiedEvent -= OnDied;
        EventManager.Instance.OnCombatEnd -= EndOfCombat;
        EventManager.Instance.OnBaseClassTakeDamageEvent -= Instance_OnBaseClassTakeDamageEvent;
        Caster.RemoveBuff("stormShroud");
    }

    private IEnumerator _delayStart()
    {
        yield return new WaitForSeconds(1.5f);
        CombatEngineTIO.Instance.GoToNextTurn(mLastUser, 0);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerConduitCharge);
    }

    #region Resources
    private const string conduitPrefabPath = "Prefabs/Combat/CharacterAbilities/Stormcaller/Conduit/conduit.prefab";
    #endregion
}
