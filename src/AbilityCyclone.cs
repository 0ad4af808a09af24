/*
 * Moves the caster in a straight hex line to a chosen cell and hits each occupied cell it passes.
 * DoSkill records the starting cell and starts DoDamage, which starts DoFlightAnim. The two
 * coroutines then run side by side over the shared fields mLastUser and mLastCellTargetted.
 * DoDamage handles each path cell on a timer while DoFlightAnim tweens the caster and finally
 * swaps cell occupancy. Upgrade (3,1) lets the line end on an enemy, which then trades places with
 * the caster instead of being knocked aside; other upgrades add damage, puddles, debuffs and
 * end-of-cast buffs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TinyTween;
using UnityEngine;

// Token: 0x020003B0 RID: 944
public class AbilityCyclone : PlayerSkill
{
    // Token: 0x06002341 RID: 9025 RVA: 0x000EED20 File Offset: 0x000ECF20
    public AbilityCyclone(BaseClass c) : base(c)
    {
        this.IdName = "Cyclone";
        this.CanTargetEmptyCell = true;
        // Empty-only targeting is just the starting value; the two taskbar hooks below recompute
        // it from upgrade (3,1) each time.
        this.mCanOnlyTargetEmptyCell = true;
        this.CanWeCrit = false;
        this.RequiresLineOfSight = LineOfSightType.LOS_PARTIAL_TREATED_AS_NOTHING;
        this.mResourceSkillAnimation = "Attack1";
        base.IsMovementTypeAbility = true;
        this.mToolTipInfo.aoeDetails = "4";
        this.mToolTipInfo.hexPreviewAnim = "MiddleRow";
        this.mToolTipInfo.castTimeInfo = "Instant";
        this.SkillBarInfoType = InfoBarDetailEnum.SelectDestination;
        this.ChoosePushDirection = true;
        this.CanTargetAlly = false;
    }

    // Token: 0x06002343 RID: 9027 RVA: 0x000EEE25 File Offset: 0x000ED025
    public override bool VerifyCellToChoosePushDirection(Cell c)
    {
        // With upgrade (3,1) no cell qualifies for choosing a push direction; otherwise the base
        // rule decides.
        return !this.CheckForUpgrade(3, 1) && base.VerifyCellToChoosePushDirection(c);
    }

    // Token: 0x06002345 RID: 9029 RVA: 0x000EEE48 File Offset: 0x000ED048
    public override void PostInit()
    {
        base.PostInit();
        // The CUSTOM entries are read back by index in this class: (0,1) damage and static charge,
        // (1,1) restrain, (2,0) puddles, (2,1) guard, (2,2) sparing allies, (3,0) overshield,
        // (3,1) an enemy-held destination.
        this.UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        this.UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        this.UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        this.UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        this.UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_LARGE);
        this.UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        this.UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    }

    // Token: 0x06002346 RID: 9030 RVA: 0x000EEFA5 File Offset: 0x000ED1A5
    public override void OnMouseOverAbilityOnTaskBar(Unit unit, Cell cell)
    {
        // Recomputed on hover so that targeting reflects the current state of upgrade (3,1) before
        // the base call runs.
        base.CanOnlyTargetEmptyCell = !this.CheckForUpgrade(3, 1);
        base.OnMouseOverAbilityOnTaskBar(unit, cell);
    }

    // Token: 0x06002347 RID: 9031 RVA: 0x000EEFBD File Offset: 0x000ED1BD
    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        // The same rule as on hover, set before the base selection logic runs.
        base.CanOnlyTargetEmptyCell = !this.CheckForUpgrade(3, 1);
        return base.OnSelectedOnTaskBar(user);
    }

    // Token: 0x06002348 RID: 9032 RVA: 0x000EEFD5 File Offset: 0x000ED1D5
    private IEnumerator DoDamage()
    {
        List<BaseClass> applyWetToThese = new List<BaseClass>();
        // Captured before the flight. The caster's Cell field keeps pointing here until
        // DoFlightAnim swaps cells at the end, and every knockback below uses it as its reference.
        Cell startingCell = this.mLastUser.StageObject.Cell;
        // Built without damage preview, so no preview values are touched during the actual cast.
        List<Cell> cells = base.GetTargettedCells(this.mLastCellTargetted, this.mLastUser.StageObject.Cell, false);
        cells.Remove(startingCell); // dont push self...
        // Read before the swap, because once DoFlightAnim finishes the target cell holds the
        // caster.
        Unit destinationUnit = this.mLastCellTargetted.Unit;
        // Damage is computed once for the whole pass and shared by every unit hit.
        float dmgAmount = this.GetDamageAmount(this.mLastUser, this.mDamageStrength);
        // The flight runs alongside this coroutine, which only follows its own timers and never
        // waits for the flight to end.
        SystemsManager.Instance.StartChildCoroutine(this.DoFlightAnim());
        yield return new WaitForSeconds(0.1f);
        if (destinationUnit != null)
        {
            // A unit standing on the destination is appended, so it is handled last, after
            // everything along the path.
            cells.Add(destinationUnit.Cell);
        }
        // Worked timing: with 4 cells each step waits 0.8/4 = 0.2s, so the loop ends about 0.9s
        // after the cast (0.1 + 0.8). An empty list skips the loop body entirely.
        int total = cells.Count;
        for (int i = 0, length = total; i < length; i++)
        {
            // The flight's tween time is spread evenly over the path, so every cell is handled
            // before the caster lands and swaps.
            yield return new WaitForSeconds(0.8f / total);
            // With upgrade (2,0) every path cell gets a puddle, whether or not anything stands on
            // it.
            if (this.CheckForUpgrade(2, 0))
            {
                cells[i].ApplyPuddleToCell();
            }
            // Only taken cells are processed, and the caster's current cell is skipped.
            if (cells[i].IsTaken && mLastUser.StageObject.Cell != cells[i])
            {
                Unit u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cells[i]);
                // mLastTarget follows each taken cell in turn, so after the loop it refers to the
                // last one processed, or null if that was an obstacle.
                mLastTarget = u;

                if (u != null)
                {
                    // With upgrade (2,2), allies are passed over completely: no sound, damage,
                    // debuff, knockback or wetting. Without it, allies are affected like enemies.
                    if (!this.CheckForUpgrade(2, 2) || !u.CharacterClass.IsGoodGuy)
                    {
                        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerTempestHitLanded);
                        // Damage is dealt only with upgrade (0,1), the same check HasAttackPower
                        // uses. Without it the cyclone still displaces and debuffs.
                        if (this.CheckForUpgrade(0, 1))
                        {
                            bool isCrit = false;
                            float unitDmgAmount = dmgAmount;
                            if (this._CheckForCrit(this.mLastUser, u.CharacterClass, 0f))
                            {
                                isCrit = true;
                                // The crit value is kept per unit, so the shared base damage
                                // stays the same for later units.
                                unitDmgAmount = this.GetCritDamageAmount(dmgAmount);
                            }
                            u.CharacterClass.TakeDamage(this, null, this.mDamageType, unitDmgAmount, this.mLastUser, isCrit, false, true,
                                false, false, true, false);

                            // Static charge goes only to enemies that do not already carry one, so
                            // repeated hits never stack it.
                            if (u.CharacterClass.CurrentDebuffs.Find(d => d.UniqueNameId == "staticCharge") == null && !u.CharacterClass.IsGoodGuy)
                            {
                                u.CharacterClass.AddDebuff(new DebuffStaticCharge(u.CharacterClass, null, 999, 1));
                            }
                        }
                        if (this.CheckForUpgrade(1, 1))
                        {
                            u.CharacterClass.AddDebuff(new DebuffRestrain(u.CharacterClass, null, 2));
                        }
                        // With upgrade (3,1), the destination unit is staggered and left for
                        // DoFlightAnim to move onto the caster's starting cell. Every other unit
                        // is knocked sideways relative to startingCell.
                        if (destinationUnit == u && this.CheckForUpgrade(3, 1))
                        {
                            u.CharacterClass.AddDebuff(new DebuffStaggered(u.CharacterClass, null, 1));
                        }
                        else
                        {
                            u.KnockbackCharacterToTheSide(startingCell, true, false, false);
                        }
                        if (this.CheckForUpgrade(2, 0))
                        {
                            // Wetting is deferred to _wetThese, so the puddle is placed on the
                            // cell each unit occupies 0.15s after the loop, not the cell where it
                            // was hit.
                            applyWetToThese.Add(u.CharacterClass);
                        }
                    }
                }
                else
                {
                    // A taken cell with no unit is treated as an obstacle and takes 1 damage.
                    DealDamageToObstacles(cells[i] as MyHexagon, 1f);
                }
            }
        }

        // These end-of-cast effects run once, after the whole path, not once per target.
        if (CheckForUpgrade(2, 1))
        {
            mLastUser.AddBuff(new BuffGuard(mLastUser, null, 1, "Increase Defense and Evasion by 25% for 1 Round. This will end your turn."));
        }

        if (CheckForUpgrade(3, 0))
        {
            mLastUser.ApplyOvershield(3, 120f, mLastUser, false);
        }

        if (this.CheckForUpgrade(2, 0))
        {
            SystemsManager.Instance.StartChildCoroutine(_wetThese(applyWetToThese));
        }
    }

    // Token: 0x0600234A RID: 9034 RVA: 0x000EF40C File Offset: 0x000ED60C
    private IEnumerator _wetThese(List<BaseClass> characters)
    {
        // Waits 0.15s, then puddles each character's current cell. Characters whose stage object
        // or cell is gone by then are skipped.
        yield return new WaitForSeconds(0.15f);
        foreach (BaseClass g in characters)
        {
            if (g != null && g.StageObject != null && g.StageObject.Cell != null)
            {
                g.StageObject.Cell.ApplyPuddleToCell();
            }
        }
        yield break;
    }

    // Token: 0x0600234B RID: 9035 RVA: 0x000EF41B File Offset: 0x000ED61B
    private IEnumerator DoFlightAnim()
    {
        Vector3 startPos = this.mLastUser.StageObject.transform.position;
        Vector3 destination = this.mLastCellTargetted.transform.position;
        // Facing and the prefab's x scale both depend on whether the destination lies to the right
        // of the start. Moving left mirrors the effect with scale -1.
        bool flip = startPos.x < destination.x;
        mLastUser.StageObject.SetFacing(flip);

        GameObject animObj = GameObject.Instantiate<GameObject>(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Stormcaller/Cyclone/cycloneAnim.prefab"));
        animObj.transform.position = startPos;
        animObj.transform.localScale = new Vector3(startPos.x < destination.x ? 1 : -1, 1, 1);

        // A 0.25s windup, then the 0.8s tween and a 0.35s pause: the flight lasts about 1.4s, well
        // after DoDamage's loop has ended.
        yield return new WaitForSeconds(0.25f);
        Vector3Tween spellPosTween = new Vector3Tween();
        // The tween is advanced by hand each frame with Time.deltaTime until it leaves the Running
        // state.
        spellPosTween.Start(animObj.transform.position, destination, 0.8f, ScaleFuncs.SineEaseInOut);
        while (spellPosTween.State == TweenState.Running)
        {
            spellPosTween.Update(Time.deltaTime);
            // The effect keeps its own z while the caster takes the full tweened position.
            animObj.transform.position = new Vector3(spellPosTween.CurrentValue.x, spellPosTween.CurrentValue.y, animObj.transform.position.z);
            mLastUser.StageObject.transform.position = spellPosTween.CurrentValue;
            yield return null;
        }

        // This step only moves things visually. The caster is placed on the target, and a
        // displaced unit is drawn at the caster's old cell, which StageObject.Cell still names at
        // this point.
        if (this.mLastUser.StageObject.Cell != null)
        {
            (this.mLastUser.StageObject.Cell as MyHexagon).MarkAsTurnover();
            this.mLastUser.StageObject.transform.position = this.mLastCellTargetted.transform.position;
            if (this.mLastCellTargetted.Unit != null)
            {
                this.mLastCellTargetted.Unit.transform.position = this.mLastUser.StageObject.Cell.transform.position;
            }
        }

        yield return new WaitForSeconds(.35f);

        // The target's unit is read again after the pause. With an empty destination it stays null
        // and only the caster moves.
        Unit u = null;
        if (this.mLastCellTargetted.Unit != null)
        {
            u = this.mLastCellTargetted.Unit;
        }

        // Occupancy is cleared, moved and then set, so the old cell is free before a displaced
        // unit is put into it below.
        this.mLastUser.StageObject.Cell.SetOccupiedObject(null);
        this.mLastUser.StageObject.Cell = this.mLastCellTargetted;
        this.mLastUser.StageObject.Cell.SetOccupiedObject(this.mLastUser.StageObject);
        if (u != null)
        {
            // playerCellAtStartOfAttack is assigned in DoSkill right after the coroutines start,
            // and more than a second of waits passes before it is read here.
            u.Cell = this.playerCellAtStartOfAttack;
            u.Cell.SetOccupiedObject(u.CharacterClass.StageObject);
            u.transform.position = this.playerCellAtStartOfAttack.transform.position;
        }
        // Completion is signalled only after the cell swap, so anything reacting to it sees the
        // final positions.
        this.OnAttackAnimComplete();
        yield break;
    }

    // Token: 0x17000844 RID: 2116
    // (get) Token: 0x06002350 RID: 9040 RVA: 0x000EF457 File Offset: 0x000ED657
    public override bool HasAttackPower
    {
        get
        {
            // Cyclone counts as an attack only with upgrade (0,1), matching the check DoDamage
            // uses before dealing damage.
            return this.UpgradeData.GetUpgrade(0, 1).IsUnlocked;
        }
    }

    // Token: 0x06002351 RID: 9041 RVA: 0x000EF470 File Offset: 0x000ED670
    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        // The line starts at the casting cell, runs in the hex direction of the target, and is as
        // long as the distance to it.
        List<Cell> result = this.GetCellsInDirectionFromStart(castingCell, Hexagon.GetHexDirection(castingCell, targetCell), castingCell.GetDistance(targetCell), false);
        if (showDamagePreview && this.HasAttackPower)
        {
            foreach (Cell c in result)
            {
                // Only enemies get a preview, and only when the ability deals damage.
                if (c.Unit != null && !c.Unit.CharacterClass.IsGoodGuy)
                {
                    float dmgAmount = this.EstimatePotentialDamageFromAttack(c, castingCell, 1f, targetCell);
                    c.Unit.CharacterClass.UpdateDamagePreview(dmgAmount);
                }
            }
        }
        return result;
    }

    // Token: 0x06002352 RID: 9042 RVA: 0x000EF528 File Offset: 0x000ED728
    public override List<Cell> GetTargettableCells(Unit unit)
    {
        // Range and the empty-only rule come from the current CanOnlyTargetEmptyCell, as last set
        // by the taskbar hooks.
        List<Cell> result = this.GetAdjacentlyTargettableCells(unit, this.Range, true, this.CanOnlyTargetEmptyCell, !this.CanOnlyTargetEmptyCell);
        // Drops obstacles (taken cells with no unit) and cells held by allies, leaving empty cells
        // and any enemy-held cells the call returned.
        result.RemoveAll(c => c.IsTaken && (c.Unit == null || c.Unit.CharacterClass.IsGoodGuy));
        return result;
    }

    // Token: 0x06002353 RID: 9043 RVA: 0x000EF568 File Offset: 0x000ED768
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        // The animation is delayed by 0.1s, the same lead DoDamage waits before its first step.
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
        SystemsManager.Instance.StartChildCoroutine(this.DoDamage());
        // Recorded for DoFlightAnim, which moves a displaced destination unit onto this cell.
        playerCellAtStartOfAttack = mLastUser.StageObject.Cell;
    }

    // Token: 0x06002354 RID: 9044 RVA: 0x000EF5A5 File Offset: 0x000ED7A5
    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieTakeFlight);
        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerCyclone);
    }

    // Token: 0x04001740 RID: 5952
    private Cell playerCellAtStartOfAttack;
}
