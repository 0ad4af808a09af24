/*
 * Resolves a fire sweep from the user's cell into several neighbouring cells. GetTargettedCells
 * chooses the cells: three around the user toward the target, or every valid neighbour with
 * upgrade (3,1). DealDamage walks that list, spawning a direction-trimmed Heatwave effect, raising
 * the fire element event, and hitting any unit with burning-multiplied damage plus upgrade
 * debuffs. After the loop, optional upgrades grant the user a Heatshield scaled by burning
 * neighbours or disable the user. DoSkill runs the base cast and schedules the animation 0.1 s
 * later.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityCrossfire : PlayerSkill
{
    public AbilityCrossfire(BaseClass c) : base(c)
    {
        IdName = "Crossfire";

        CanTargetEmptyCell = true; // Still need to allow targetting cells to get the effect
        mDamageOnKnockbackCollision = false;

        mResourceSkillAnimation = "Attack4";

        mToolTipInfo.aoeDetails = "4";
        mToolTipInfo.castTimeInfo = "Instant";
        mToolTipInfo.hexPreviewAnim = "AllDiag";

        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_MELEE_DMG;
    }

    #region Init Methods

    public override void PostInit()
    {
        base.PostInit();

        // Slots are (tier, index) and the trailing labels name them. Only the CUSTOM slots are
        // read by CheckForUpgrade in this class; the charge and potency slots are not.
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);     // Heatshield
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);     // Disabling Flames
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);     // Restrict CIO Targets
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);     // Fuelled by Flames
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);     // The Flames Spread - Exabolts
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);     // Fueled by Flames, Potency
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);     // Marked
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);     // Stronger Heatshield
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);     // Longer Disabling Flames
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);     // Crossfire, Potency
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);     // Change: Knockback...
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);     // Cast in all directions
    }

    #endregion Init Methods


    protected override void DealDamage(float attackStrength)
    {
        // Targets are recomputed from the user's current cell without preview, so the hit set
        // matches what GetTargettedCells would show.
        List<Cell> targets = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);
        for (var i = 0; i < targets.Count; i++)
        {
            // One Heatwave effect is spawned per target cell, placed on and parented to the user's
            // cell, and its art component is pointed back at this skill.
            GameObject cinders = GameObject.Instantiate(Loader.Instance.LoadAsset(@"Prefabs/Combat/CharacterAbilities/Pyrolancer/Heatwave/Heatwave.prefab"));
            cinders.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;
            cinders.transform.position = mLastUser.StageObject.Cell.transform.position;
            cinders.transform.SetParent(mLastUser.StageObject.Cell.transform, true);

            // The prefab's first child holds three branches named side, up and down. Each
            // direction keeps one branch and hides the other two, and a -1 x scale mirrors the
            // effect for the right-hand directions. A direction not listed leaves all three
            // branches visible.
            switch (Hexagon.GetHexDirection(mLastUser.StageObject.Cell, targets[i]))
            {

                case HexDirection.RIGHT:
                    cinders.transform.localScale = new Vector3(-1, 1, 1);
                    cinders.transform.GetChild(0).Find("down").gameObject.SetActive(false);
                    cinders.transform.GetChild(0).Find("up").gameObject.SetActive(false);
                    break;

                case HexDirection.DOWN_RIGHT:
                    cinders.transform.localScale = new Vector3(-1, 1, 1);
                    cinders.transform.GetChild(0).Find("side").gameObject.SetActive(false);
                    cinders.transform.GetChild(0).Find("up").gameObject.SetActive(false);
                    break;

                case HexDirection.DOWN_LEFT:
                    cinders.transform.GetChild(0).Find("side").gameObject.SetActive(false);
                    cinders.transform.GetChild(0).Find("up").gameObject.SetActive(false);
                    break;

                case HexDirection.LEFT:
                    cinders.transform.GetChild(0).Find("down").gameObject.SetActive(false);
                    cinders.transform.GetChild(0).Find("up").gameObject.SetActive(false);
                    break;

                case HexDirection.UP_LEFT:
                    cinders.transform.GetChild(0).Find("side").gameObject.SetActive(false);
                    cinders.transform.GetChild(0).Find("down").gameObject.SetActive(false);
                    break;

                case HexDirection.UP_RIGHT:
                    cinders.transform.GetChild(0).Find("side").gameObject.SetActive(false);
                    cinders.transform.GetChild(0).Find("down").gameObject.SetActive(false);
                    cinders.transform.localScale = new Vector3(-1, 1, 1);
                    break;
            }

            Unit target = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(targets[i]);

            // For Pyro Class Combos
            EventManager.Instance.TriggerCastElementTypeOnCell(targets[i], ElementType.FIRE);

            if (target != null)
            {
                BaseClass targetCharacter = target.CharacterClass;

                #region Upgrade Bonuses
                // Marked is added before the block or dodge check, so a target that avoids the
                // damage is still marked, with 2 passed as its duration.
                if (CheckForUpgrade(2, 0))
                {
                    targetCharacter.AddDebuff(new DebuffMarked(targetCharacter, null, 2));
                }
                #endregion Upgrade Bonuses

                if (CheckForBlockOrDodge(targetCharacter) == false)
                {
                    float damageAmount = GetDamageAmount(mLastUser, mDamageStrength * attackStrength);
                    bool crit = false;
                    if (_CheckForCrit(mLastUser, targetCharacter, 0))
                    {
                        crit = true;
                        damageAmount = GetCritDamageAmount(damageAmount);
                    }


                    // This requires the user to be a Pyrolancer; the burning multiplier scales the
                    // crit-adjusted amount.
                    var damageMult = (mLastUser as Pyrolancer).GetBurningMultiplier();
                    var totalDamageAmount = damageAmount * damageMult;

                    
                    targetCharacter.TakeDamage(this, null, mDamageType, totalDamageAmount, mLastUser, crit, false, true, false, false, true, false);



                    // Custom Crossfire Mechanics
                    if (CheckForUpgrade(3, 0))
                    {
                        // Upgrade (3,0) knocks the target back 1, using the user's cell as the
                        // source.
                        targetCharacter.StageObject.KnockbackCharacter(mLastUser.StageObject.Cell, 1, 0,false);
                    }

                    // Burn is checked after the damage and knockback. The disable needs (0,1) and
                    // lasts 2 with upgrade (2,2), otherwise 1.
                    if (targetCharacter.HasDebuff(ResistType.BURN) && CheckForUpgrade(0, 1))
                    {
                        targetCharacter.AddDebuff(new DebuffDisabled(targetCharacter, mLastUser, CheckForUpgrade(2,2)?2:1));
                    }




                }

            }
            else
            {
                // Reached when the cell holds no unit, so empty target cells still damage
                // obstacles.
                DealDamageToObstacles(targets[i] as MyHexagon, 1f);
            }

        }

        // Heatshield

        if (CheckForUpgrade(0, 0))
        {
            // Counts valid neighbours of the user's cell that hold a fire tile or a unit with
            // burn. For example, 2 such cells give 40 + 20 = 60, or 50 + 20 = 70 with upgrade
            // (2,1); that value is fed through GetHealAmount into a Heatshield lasting 3.
            int tilesBurning = 0;
            foreach(var tile in mLastUser.StageObject.Cell.GetValidCellNeighbours())
            {
                if(tile.gameObject.GetComponentInChildren<FireOnTile>()!=null || (tile.Unit != null && tile.Unit.CharacterClass.HasDebuff(ResistType.BURN)))
                {
                    tilesBurning++;
                }
            }
            mLastUser.AddBuff(new BuffHeatshield(mLastUser, Caster, 3, GetHealAmount(mLastUser, CheckForUpgrade(2, 1) ? 50 + (10 * tilesBurning) : 40 + tilesBurning * 10)));
        }



        if (CheckForUpgrade(3, 1))
        {
            // Casting in all directions gives the user a Disabled debuff of 1.
            mLastUser.AddDebuff(new DebuffDisabled(mLastUser, null, 1));
        }
    }
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        // The animation is scheduled 0.1 s after the base cast.
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    #region Targetting

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        // Upgrade (3,1) replaces the three-cell arc with every valid neighbour. Upgrade (1,0) then
        // drops cells holding a unit whose IsGoodGuy is true, so those units are neither previewed
        // nor hit.
        List<Cell> cells = CellGrid.Get3CellsAroundUserNearTarget(castingCell, targetCell);
        if (CheckForUpgrade(3, 1))
        {
            cells = castingCell.GetValidCellNeighbours();
        }
        if (CheckForUpgrade(1, 0))
        {
            cells.RemoveAll(c => c.Unit != null && c.Unit.CharacterClass.IsGoodGuy);
        }

        if (showDamagePreview)
        {
            // Each unit cell gets its own preview with multiplier 1 times the user's burning
            // multiplier, passing the cell itself as the final argument.
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i].Unit != null)
                {
                    var pyrolancer = mLastUser as Pyrolancer;

                    // Crossfire damage multiplier is 1
                    var damageAmount = 1.0f;

                    // Add in Burn multiplier
                    damageAmount *= (float)pyrolancer.GetBurningMultiplier();


                    float estimatedDamage = EstimatePotentialDamageFromAttack(cells[i], castingCell, damageAmount, cells[i]);
                    cells[i].Unit.CharacterClass.UpdateDamagePreview(estimatedDamage);
                }
            }
        }

        return cells;
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        // Any neighbouring cell of the unit's cell can be picked as the target, and the arc is
        // then built toward it.
        return unit.Cell.GetNeighbours();
    }
    #endregion Targetting

    public override void OnPlayAudio()
    {
        
        FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerCrossfire);
    }
}
