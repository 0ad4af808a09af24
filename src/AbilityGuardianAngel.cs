/*
 * Carries a chosen ally to a cell beside the user and gives it an overshield. GetTargettableCells
 * first offers other living party members within Range; when upgrade (0,1) makes StartOfTurn
 * require two cells, a second pass offers empty cells near the user. DoSkill clears
 * hasCharacterMoved and schedules DoAnimation, which resolves the target and plays the shout.
 * PrepareDamage spawns wings linked back to this skill. AdditionalDamageCallback toggles on
 * hasCharacterMoved: one call hides the target and queues mirrored wings, and the next moves and
 * shields it, applies upgrade effects and ends the turn after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AbilityGuardianAngel : PlayerSkill
{
    /// <summary>
    /// False until the first AdditionalDamageCallback of a cast. It picks which half of that method
    /// runs and is reset by DoSkill and by the second half.
    /// </summary>
    private bool hasCharacterMoved = false;
    public AbilityGuardianAngel(BaseClass c) : base(c)
    {
        IdName = "GuardianAngel";
        CanWeCrit = false;
        RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;
        mResourceSkillAnimation = "Attack4";
        ForUseOnAlly = true;
        CanTargetSelf = false;

        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";
        CanBeRedirected = false;
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
    }
    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 2);
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 99);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }

    /// <summary>
    /// Shows the rounded base heal, 25% larger with upgrade (2,0), plus a mending bonus of MENDING
    /// percent of the unboosted base. For example, a base of 40 with mending 10 and (2,0) gives 50
    /// + 4 = "54".
    /// </summary>
    public override string GetTooltipDamage()
    {
        //('HEAL') HEAL CALC = (SCALING + MENDING BONUS)
        float base_heal = mBaseHealValue;
        float mendingBonus = base_heal * ((float)Caster.GetCurrentSubStat(CharacterEnums.CharacterSubStats.MENDING) * 0.01f);
        int sign = (int)Mathf.Round(base_heal + (CheckForUpgrade(2, 0) ? base_heal * 0.25f : 0));

        return (Mathf.Round((sign + mendingBonus))).ToString();
    }

    public override bool StartOfTurn(BaseClass caster)
    {
        // Each turn starts with no first cell chosen and the ally-selection prompt; once upgrade
        // (0,1) is unlocked, the skill needs both a target and a destination.
        FirstCell = null;
        if (CheckForUpgrade(0, 1)) Requires2Cells = true;
        SkillBarInfoType = InfoBarDetailEnum.SelectAlly;

        return base.StartOfTurn(caster);
    }

    public override void SetFirstCellSelected(MyHexagon h)
    {
        base.SetFirstCellSelected(h);
        // The prompt switches to choosing a location only when a first cell exists and a second is
        // needed; clearing the selection with null restores the ally prompt.
        if (h == null || !Requires2Cells) SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
        else SkillBarInfoType = InfoBarDetailEnum.SelectLocation;
        UpdateSkillBarInfoDetails();
    }

    public override void DoAnimation()
    {
        base.DoAnimation();
        // With a first cell chosen, the target is the unit standing on it; otherwise the existing
        // mLastTarget stays.
        mLastTarget = FirstCell != null ? CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(FirstCell) : mLastTarget;
        GameObject anim = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Valkyrie/GuardianAngelWings/GuardianAngelShout.prefab"), mLastUser.StageObject.transform.position + new Vector3(0, 0, 0), Quaternion.identity);
        // The facing checked is the target's, even though the shout is placed at the user.
        if (!mLastTarget.CharacterClass.StageObject.IsFacingRight)
        {
            //Flip the animation if facing wrong direction 
            anim.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    public override void PrepareDamage()
    {
        
        // The wings are parented to the target's cell, 65 units below its centre, and the art
        // component on the first child is linked to this skill.
        var angel = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Valkyrie/GuardianAngelWings/GuardianAngelWings.prefab"), mLastTarget.Cell.transform.position + new Vector3(0,-65,0), Quaternion.identity, mLastTarget.Cell.transform).transform.GetChild(0);
        angel.GetComponent<AbilityArtPrefabBase>().Skill = this;
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        // Reset per cast so the first AdditionalDamageCallback after DoSkill takes the hide
        // branch.
        hasCharacterMoved = false;
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        // Only the single chosen cell is affected, with no area around it.
        return new List<Cell>() { targetCell };
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        List<Cell> validSpots = new List<Cell>();
        // In the second phase a first cell is already chosen, so the choices are destinations
        // rather than allies.
        if (FirstCell!=null)
        {
            SkillBarInfoType = InfoBarDetailEnum.SelectDestination;
            // Ring one is the set of unoccupied cells next to the user.
            validSpots = mLastUser.StageObject.Cell.GetValidCellNeighboursNotOccupied();
            // Upgrade (1,2) adds the unoccupied neighbours of ring one; these overlap ring one and
            // each other, so Distinct removes repeats. Upgrade (2,2) then expands from the raw
            // outer list, which may still hold duplicates, to add a third ring.
            if (CheckForUpgrade(1, 2))
            {
                List<Cell> outer = new List<Cell>();
                for (int i = 0; i < validSpots.Count; i++)
                {
                    outer.AddRange(validSpots[i].GetValidCellNeighboursNotOccupied());
                }
                validSpots.AddRange(outer);
                validSpots = validSpots.Distinct().ToList();

                if (CheckForUpgrade(2, 2))
                {
                    List<Cell> innerOuter = new List<Cell>();
                    for (int i = 0; i < outer.Count; i++)
                    {
                        innerOuter.AddRange(outer[i].GetValidCellNeighboursNotOccupied());
                    }
                    validSpots.AddRange(innerOuter);
                    validSpots = validSpots.Distinct().ToList();
                }
            }
            // Both flags are rewritten in each branch so the mode from the previous phase does not
            // linger.
            CanTargetEmptyCell = CanOnlyTargetEmptyCell = true;
        }
        else
        {
            CanTargetEmptyCell = CanOnlyTargetEmptyCell = false;
            IList<BaseClass> allies = PartyManager.Instance.GetCurrentAliveParty(false, true);
            for (int i = 0;i<allies.Count;i++)
            {
                // The user is skipped, matching CanTargetSelf being false; distance is measured
                // cell to cell against Range.
                if (allies[i] != mLastUser && allies[i].StageObject.Cell.GetDistance(mLastUser.StageObject.Cell) <= Range) validSpots.Add(allies[i].StageObject.Cell);
            }
        }
        return validSpots;
    }

    public override void AdditionalDamageCallback()
    {
        // On the first call the target is moved far off-screen, hiding it while the second wings
        // play 0.3 seconds later.
        if (!hasCharacterMoved)
        {
            hasCharacterMoved = true;
            //Hide target
            mLastTarget.transform.position = new Vector3(-9999, -9999, -9999);
            SystemsManager.Instance.StartChildCoroutine(DelaySecondWings());
        }
        else
        {
            // On the second call the flag is reset, so a further call would start the hide step
            // again.
            hasCharacterMoved = false;
            // The exit event fires while Cell still holds the old cell; the enter event below
            // fires after the switch.
            EventManager.Instance.TriggerOnExitCombatCellEvent(mLastTarget.Cell, mLastTarget.CharacterClass);
            // The destination is the cell chosen in the second selection when two cells are
            // required, otherwise the user's neighbour farthest from enemies.
            Cell newCell = Requires2Cells ? mLastCellTargetted : mLastUser.StageObject.Cell.GetNeighbourFarthestFromEnemy(mLastUser.IsGoodGuy);
            mLastTarget.transform.position = newCell.transform.position;
            // Freeing the old cell before reassigning Cell, then claiming the new one, keeps the
            // old cell from staying marked as occupied by the target.
            mLastTarget.Cell.SetOccupiedObject(null);
            mLastTarget.Cell = newCell;
            mLastTarget.Cell.SetOccupiedObject(mLastTarget.CharacterClass.StageObject);
            // The coroutine waits 0.5 seconds before CheckIfDone, so the event, overshield and
            // upgrade steps below still run first.
            SystemsManager.Instance.StartChildCoroutine(DelayEndofTurn());
            EventManager.Instance.TriggerOnEnterCombatCellEvent(mLastTarget.Cell, mLastTarget.CharacterClass);
            // For example, a base of 40 becomes 50 with upgrade (2,0). The overshield lasts 3
            // rounds, or 4 with (1,0).
            float heal_amount = mBaseHealValue + (CheckForUpgrade(2, 0) ? mBaseHealValue * 0.25f : 0);
            mLastTarget.CharacterClass.ApplyOvershield(3 + (CheckForUpgrade(1, 0) ? 1 : 0), heal_amount, mLastUser, false);
            // Upgrade (3,1) clears conditions on every opponent next to the new cell and marks
            // each for 3 rounds.
            if (CheckForUpgrade(3, 1))
            {
                foreach (Unit x in newCell.GetNeighbourOpponents())
                {
                    x.CharacterClass.ClearConditions(true);
                    x.CharacterClass.AddDebuff(new DebuffMarked(x.CharacterClass, null, 3));
                }
            }
            // An extra heal goes out only when the moved ally is knocked down and (2,1) is
            // unlocked; the heal amount is truncated to int.
            if (mLastTarget.CharacterClass.IsKnockedDown&&CheckForUpgrade(2,1))
            {
                mLastUser.CastHeal(mLastTarget.CharacterClass, (int) GetHealAmount(Caster, mBaseHealValue));
            }
        }
    }
    private IEnumerator DelaySecondWings()
    {
        yield return new WaitForSeconds(.3f);
        // Uses the same placement as in PrepareDamage, but the wings are mirrored by a -1 x scale.
        var angel = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Valkyrie/GuardianAngelWings/GuardianAngelWings.prefab"), mLastTarget.Cell.transform.position + new Vector3(0, -65, 0), Quaternion.identity, mLastTarget.Cell.transform);
        angel.transform.localScale = new Vector3(-1,1,1);
        angel.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;
    }
    private IEnumerator DelayEndofTurn()
    {
        yield return new WaitForSeconds(.5f);
        CheckIfDone();
    }
    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.ValkyrieGuardianAngel);
    }
}
