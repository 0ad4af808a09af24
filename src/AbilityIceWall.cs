/*
 * Support spell that raises ice wall obstacles on one or two cells and pushes any unit standing
 * there in a chosen direction. DealDamage handles each picked cell in order, FirstCell first,
 * applying damage, knockback, ice and defense buffs according to upgrades. It then starts
 * _delayIcewall, which spawns and configures the wall after a short delay. With upgrade (3,0) it
 * also registers EndOfTurn, which buffs good guys standing next to ice walls. StartOfCombat
 * unregisters that listener, so each combat starts without it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityIceWall : PlayerSkill
{
    public AbilityIceWall(BaseClass c) : base(c)
    {
        IdName = "IceWall";
        CanTargetEmptyCell = true;
        CanWeCrit = false;
        mResourceSkillAnimation = "Attack1";

        this.mToolTipInfo.aoeDetails = "1";
        this.mToolTipInfo.castTimeInfo = "Instant";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DEBUFF;
        SkillBarInfoType = InfoBarDetailEnum.SelectLocation;
        ChoosePushDirection = true;
        CanTargetSameCellTwice = false;
    }

    /// <summary>
    /// Two picks are needed only with (1,0), and FirstCell is cleared on every selection.
    /// </summary>
    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        FirstCell = null;

        if (CheckForUpgrade(1, 0))
        {
            Requires2Cells = true;
        }
        else
        {
            Requires2Cells = false;
        }

        return base.OnSelectedOnTaskBar(user);
    }

    /// <summary>
    /// The second-target prompt appears only when a first cell is set and two cells are required.
    /// </summary>
    public override void SetFirstCellSelected(MyHexagon h)
    {
        base.SetFirstCellSelected(h);

        if (h == null || !Requires2Cells)
        {
            SkillBarInfoType = InfoBarDetailEnum.SelectLocation;
        }
        else
        {
            SkillBarInfoType = InfoBarDetailEnum.SelectSecondTarget;
        }
        UpdateSkillBarInfoDetails();
    }

    public override void PostInit()
    {
        base.PostInit();

        //Additional Targeting
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);

        //Additional targets
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);

        //Hazards
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);

        //Walls
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    /// <summary>
    /// Adds one BuffDefense for each adjacent, unit-free ice wall, so a good guy beside two walls
    /// receives it twice. Units that are not good guys are ignored.
    /// </summary>
    private void EndOfTurn(BaseClass bc)
    {
        if (CheckForUpgrade(3, 0) && bc.IsGoodGuy)
        {
            List<Cell> cells = new List<Cell>();

            cells.AddRange(bc.StageObject.Cell.GetValidCellNeighbours());

            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i].Unit == null && cells[i].OccupyingObject != null && cells[i].OccupyingObject is CombatGridObstacle && (cells[i].OccupyingObject as CombatGridObstacle).gameObject.TryGetComponent<IceWallTile>(out _))
                {
                    bc.AddBuff(new BuffDefense(bc, null, 1, 0, 15));
                }
            }
        }
    }
    public override void StartOfCombat()
    {
        base.StartOfCombat();

        // Drops any EndOfTurn registration left from an earlier cast; DealDamage adds it again
        // when (3,0) is owned.
        EventManager.Instance.RemoveEndOfTurnCombatListener(EndOfTurn);
    }

    public override bool HasAttackPower
    {
        get
        {
            return CheckForUpgrade(1, 3);
        }
    }
    protected override void DealDamage(float attackStrength)
    {
        // Wall health is 2, or 3 with (0,0).
        int health = 2;
        if (CheckForUpgrade(0, 0))
        {
            health += 1;
        }
        List<Cell> targettedCells = new List<Cell>();

        if (FirstCell != null)
        {
            targettedCells.Add(FirstCell);
        }

        targettedCells.Add(mLastCellTargetted);

        if (CheckForUpgrade(3, 0))
        {
            // Removing before adding means repeated casts do not register EndOfTurn more than
            // once.
            EventManager.Instance.RemoveEndOfTurnCombatListener(EndOfTurn);
            EventManager.Instance.AddEndOfTurnCombatListener(EndOfTurn);
        }

        for (int i = 0; i < targettedCells.Count; i++)
        {
            // The only cell, or the second of two picks, uses ChosenPushDirection; the first of
            // two picks uses ChosenPushDirectionFirst. When dir equals TOTAL_DIRECTIONS, the unit
            // in the cell is neither damaged nor pushed.
            HexDirection dir = FirstCell == null || i == 1 ? ChosenPushDirection : ChosenPushDirectionFirst;
            bool destroy = false;
            if (HexDirection.TOTAL_DIRECTIONS != dir && targettedCells[i].Unit != null)
            {
                if (CheckForUpgrade(1, 3))
                {
                    targettedCells[i].Unit.CharacterClass.TakeDamage(this, null, ResistType.FROST, GetDamageAmount(mLastUser, 1f), mLastUser, false, false, true, false, false, true, false);
                }
                if (targettedCells[i].Unit != null && targettedCells[i].Unit.CharacterClass.IsAlive)
                {
                    // A knockback-immune unit stays put, so its wall is marked to be destroyed
                    // after it spawns. Other units are pushed toward the neighbour opposite dir,
                    // two cells with (2,1) and one otherwise.
                    if (targettedCells[i].Unit.CharacterClass.AreWeImmune(ResistType.KNOCKBACK))
                    {
                        destroy = true;
                    }
                    else
                    {
                        targettedCells[i].Unit.IsBeingDisplaced = true;
                        targettedCells[i].Unit.KnockbackCharacter(targettedCells[i].GetCelInDirection(Hexagon.GetOppositeDirection(dir)), CheckForUpgrade(2, 1) ? 2 : 1, 0, false);
                    }
                }
            }
            if (CheckForUpgrade(2, 0))
            {
                foreach (Cell c in targettedCells[i].GetValidCellNeighbours())
                {
                    c.ApplyIceToCell();
                }
            }
            if (CheckForUpgrade(3, 0))
            {
                foreach (var item in targettedCells[i].GetValidCellNeighboursWithUnits())
                {
                    if (item.Unit.CharacterClass.IsGoodGuy)
                    {
                        item.Unit.CharacterClass.AddBuff(new BuffDefense(item.Unit.CharacterClass, null, 1, 0, 15));
                    }
                }
            }
            // Each wall spawns in its own coroutine, so the loop moves on without waiting for
            // earlier walls.
            SystemsManager.Instance.StartChildCoroutine(_delayIcewall(destroy, targettedCells[i], health));
            EventManager.Instance.TriggerSpellOnTile(targettedCells[i], this);
        }
    }

    /// <summary>
    /// Spawns the wall 0.15 seconds after DealDamage, links it to the cell and sets its health.
    /// Upgrades add 2 freeze rounds with (2,2), flanking with (3,1), and Large rather than Medium
    /// knock-into damage with (2,3).
    /// </summary>
    private IEnumerator _delayIcewall(bool destroyOnCreation, Cell cell, int health)
    {
        yield return new WaitForSeconds(0.15f);
        GameObject go = UnityEngine.Object.Instantiate(mLastUser.StageObject.EffectPrefabs[0], cell.transform.position, Quaternion.identity, cell.transform);
        cell.SetOccupiedObject(go);
        go.GetComponent<IceWallTile>().OurCell = cell;
        go.GetComponent<IceWallTile>().Obstacle.BounceOfHexFreezeForXRounds = CheckForUpgrade(2, 2) ? 2 : 0;
        go.GetComponent<CombatGridObstacle>().SetHealth(health);
        if (CheckForUpgrade(3, 1))
        {
            go.GetComponent<IceWallTile>().CanFlank = true;
        }
        if (CheckForUpgrade(2, 3))
        {
            go.GetComponent<CombatGridObstacle>().KnockIntoDamageAmount = SizeID.Large;
        }
        else
        {
            go.GetComponent<CombatGridObstacle>().KnockIntoDamageAmount = SizeID.Medium;
        }
        // Half a second later, if the wall was marked or a unit still stands in the cell, the wall
        // is broken with 999 damage. The unit is then restored as the cell's occupant, because
        // SetOccupiedObject had replaced it with the wall.
        yield return new WaitForSeconds(.5f);
        if (destroyOnCreation || cell.Unit != null)
        {
            BaseUnitStageObject unit = cell.Unit;
            go.GetComponent<CombatGridObstacle>().TakeDamage(999f, null);
            cell.SetOccupiedObject(unit);
        }
    }

    /// <summary>
    /// Defers entirely to the base targeting.
    /// </summary>
    public override List<Cell> GetTargettableCells(Unit unit)
    {
        return base.GetTargettableCells(unit);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.IcebinderSupportMagic);
    }
}
