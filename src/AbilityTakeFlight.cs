/*
 * Implements a leap to an empty cell at least two away that damages units along the straight path.
 * DoSkill moves the caster's cell occupancy to the destination at once and starts DoDamage. After
 * a delay, DoDamage launches DoFlightAnim and walks the path cell by cell. The animation coroutine
 * tweens the sprite, snaps it onto the new cell and then reports the attack finished. Upgrade
 * flags add momentum buffs, sideways knockback, bleed, an overshield per hit and sparing of
 * friendly units.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilityTakeFlight : PlayerSkill
{
    /// <summary>
    /// Records the cell the caster stood on when DoSkill ran, before occupancy moves to the
    /// destination.
    /// </summary>
    Cell playerCellAtStartOfAttack;

    public AbilityTakeFlight(BaseClass c) : base(c)
    {
        IdName = "TakeFlight";
        CanTargetEmptyCell = true;
        mCanOnlyTargetEmptyCell = true;
        CanWeCrit = false;
        RequiresLineOfSight = LineOfSightType.LOS_PARTIAL_TREATED_AS_NOTHING;
        mResourceSkillAnimation = "Attack5";
        IsMovementTypeAbility = true;
        mToolTipInfo.aoeDetails = "4";
        mToolTipInfo.hexPreviewAnim = "MiddleRow";
        mToolTipInfo.castTimeInfo = "Instant";
        SkillBarInfoType = InfoBarDetailEnum.SelectDestination;
    }

    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }

    IEnumerator DoDamage()
    {
        // The path and the base damage are read before the first wait, so they stay fixed for the
        // whole flight.
        List<Cell> cells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);
        float dmgAmount = GetDamageAmount(mLastUser, mDamageStrength);

        yield return new WaitForSeconds(0.45f);

        SystemsManager.Instance.StartChildCoroutine(DoFlightAnim());

        if (CheckForUpgrade(1, 0))
        {
            // Upgrade (1, 0) grants +2 MOV and +10 SPD, each built with a first value of 1, or 2
            // with upgrade (2, 0).
            mLastUser.AddBuff(new BuffGenericStatMod(mLastUser, null, CheckForUpgrade(2, 0) ? 2 : 1, 2f, "Momentum +Movement", "+2 Movement", CharacterEnums.CharacterSubStats.MOV));
            mLastUser.AddBuff(new BuffGenericStatMod(mLastUser, null, CheckForUpgrade(2, 0) ? 2 : 1, 10f, "Momentum +Speed", "+10 Speed", CharacterEnums.CharacterSubStats.SPD));
        }

        int hits = 0;

        // The final path entry is never checked. The caster-cell comparison keeps the caster from
        // hitting itself, since its occupancy has already moved.
        for (int i = 0; i < cells.Count - 1; i++)
        {
            // Each cell waits 0.09 s, e.g. a four-cell path checks its first three cells over
            // about 0.27 s after the 0.45 s start delay.
            yield return new WaitForSeconds(0.09f);
            if (cells[i].IsTaken && mLastUser.StageObject.Cell != cells[i])
            {
                Unit maybeTargetUnit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cells[i]);
                mLastTarget = maybeTargetUnit;
                if (maybeTargetUnit != null)
                {
                    // With upgrade (3, 1), units flagged IsGoodGuy are passed over, with no block
                    // check, damage or obstacle handling.
                    if (!(CheckForUpgrade(3, 1) && maybeTargetUnit.CharacterClass.IsGoodGuy))
                    {
                        if (!CheckForBlockOrDodge(maybeTargetUnit.CharacterClass))
                        {
                            hits++;
                            bool isCrit = false;
                            float hitAmount = dmgAmount;
                            if (_CheckForCrit(mLastUser, maybeTargetUnit.CharacterClass))
                            {
                                isCrit = true;
                                // A crit scales only this unit's damage; later units start from
                                // the base value.
                                hitAmount = GetCritDamageAmount(dmgAmount);
                            }
                            maybeTargetUnit.CharacterClass.TakeDamage(this, null, mDamageType, hitAmount, mLastUser, isCrit, ignoresDefense: CheckForUpgrade(0, 1) && maybeTargetUnit.CharacterClass.GetCurrentSubStat(CharacterEnums.CharacterSubStats.DEF) <= 20);
                            FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieTakeFlightHitLanded);
                            if (CheckForUpgrade(2, 1))
                            {
                                // The knockback comes after the damage call, so the unit is moved
                                // only once it has been hit.
                                maybeTargetUnit.KnockbackCharacterToTheSide(mLastUser.StageObject.Cell, true, true, false);
                            }
                            if (CheckForUpgrade(2, 3))
                            {
                                maybeTargetUnit.CharacterClass.AddDebuff(new DebuffBleed(maybeTargetUnit.CharacterClass, null, 9));
                            }
                        }
                    }
                }
                else
                {
                    DealDamageToObstacles(cells[i] as MyHexagon);
                }
            }
        }

        if (hits > 0)
        {
            if (CheckForUpgrade(3, 0))
            {
                // The overshield scales with landed hits, e.g. 3 hits give 3 × mBaseHealValue.
                mLastUser.ApplyOvershield(3, mBaseHealValue * hits, mLastUser);
            }
        }
    }

    IEnumerator DoFlightAnim()
    {
        Vector3 initialPos = mLastUser.StageObject.transform.position;
        Vector3 destination = mLastCellTargetted.transform.position;

        // Facing is set from the horizontal direction of travel; equal x faces left.
        bool faceRight = destination.x > initialPos.x;
        mLastUser.StageObject.SetFacing(faceRight);

        bool hasPlayedLanding = false;

        TinyTween.Vector2Tween vTween = new TinyTween.Vector2Tween();
        // Tweens x and y over 1 second with sine ease-out and keeps the sprite's original z each
        // frame.
        vTween.Start(mLastUser.StageObject.transform.position, destination, 1f, TinyTween.ScaleFuncs.SineEaseOut);
        while (vTween.State == TinyTween.TweenState.Running)
        {
            vTween.Update(Time.deltaTime);
            mLastUser.StageObject.transform.position = new Vector3(vTween.CurrentValue.x, vTween.CurrentValue.y, mLastUser.StageObject.transform.position.z);
            // The landing animation triggers once, when the horizontal gap to the destination
            // first drops below 200 units.
            if(!hasPlayedLanding && Mathf.Abs(destination.x - mLastUser.StageObject.transform.position.x) < 200)
            {
                hasPlayedLanding = true;
                mLastUser.SetTriggerAnim("PlayExtraAnim0");
            }
            yield return null;
        }

        // After the tween, the sprite snaps to the exact position of the cell that DoSkill already
        // set as the destination.
        if (mLastUser.StageObject.Cell != null)
        {
            (mLastUser.StageObject.Cell as MyHexagon).MarkAsTurnover();
            mLastUser.StageObject.transform.position = mLastUser.StageObject.Cell.transform.position;
        }

        yield return new WaitForSeconds(0.5f);

        // Called only after the extra 0.5 s wait, so the attack completes about 1.5 s after the
        // flight starts.
        OnAttackAnimComplete();
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        // The path length equals the distance to the target, in the target's hex direction from
        // the caster.
        List<Cell> cellsInDirectionFromStart = GetCellsInDirectionFromStart(castingCell, Hexagon.GetHexDirection(castingCell, targetCell), castingCell.GetDistance(targetCell), false);

        if (showDamagePreview)
        {
            for(int i = 0; i < cellsInDirectionFromStart.Count; i++)
            {
                if (cellsInDirectionFromStart[i].Unit != null)
                {
                    // Friendly units get no preview when upgrade (3, 1) spares them, matching
                    // DoDamage.
                    if (!(CheckForUpgrade(3, 1) && cellsInDirectionFromStart[i].Unit.CharacterClass.IsGoodGuy))
                    {
                        float damagePreview = EstimatePotentialDamageFromAttack(cellsInDirectionFromStart[i], castingCell, 1.0f, targetCell);
                        cellsInDirectionFromStart[i].Unit.CharacterClass.UpdateDamagePreview(damagePreview);
                    }
                }
            }
        }

        return cellsInDirectionFromStart;
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        List<Cell> cells = GetAdjacentlyTargettableCells(unit, Range, true);
        // Only empty cells at distance 2 or more remain, so the leap never lands on a unit or next
        // to the start.
        cells.RemoveAll(c => c.IsTaken || c.GetDistance(unit.Cell) <= 1);
        return cells;
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation");
        SystemsManager.Instance.StartChildCoroutine(DoDamage());

        playerCellAtStartOfAttack = mLastUser.StageObject.Cell;
        // Occupancy moves to the destination immediately, before the flight animation, so the grid
        // already sees the caster at the landing cell while it flies.
        mLastUser.StageObject.Cell.SetOccupiedObject(null);
        mLastUser.StageObject.Cell = mLastCellTargetted;
        mLastUser.StageObject.Cell.SetOccupiedObject(mLastUser.StageObject);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieTakeFlight);
    }
}
