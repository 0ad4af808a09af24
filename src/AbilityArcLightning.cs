/*
 * Casts a lightning arc on a targeted cell that spreads to units on the neighbouring cells.
 * DealDamage first spawns one prefab on each affected cell and one line prefab for each unordered
 * pair of affected cells, then starts _doDmg. That coroutine waits briefly, recomputes the same
 * cell list and applies damage, static charge and optional sleep. GetTargettedCells supplies the
 * affected list for the visuals, the delayed damage and the damage preview, and its first entry is
 * the targeted cell, which the distance falloff measures from. CUSTOM upgrades set in PostInit are
 * read back through CheckForUpgrade during targeting and damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityArcLightning : PlayerSkill
{
    /// <summary>
    /// Allies may be chosen as the centre cell while empty cells may not; whether allies are then
    /// damaged depends on upgrade (2, 0) in _doDmg.
    /// </summary>
    public AbilityArcLightning(BaseClass c) : base(c)
    {
        IdName = "ArcLightning";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DMG;
        RequiresLineOfSight = LineOfSightType.LOS_PARTIAL_TREATED_AS_NOTHING;
        mResourceSkillAnimation = "Attack2";
        mToolTipInfo.aoeDetails = "3";
        mToolTipInfo.hexPreviewAnim = "ArcUpOrDown";
        mToolTipInfo.castTimeInfo = "Instant";
        CanTargetAlly = true;
        CanTargetEmptyCell = false;
    }

    /// <summary>
    /// Binds each upgrade slot (row, index) to an effect. The CUSTOM entries have no generic effect
    /// and are checked by hand in this class: (2,0) spares good-guy units, (2,1) raises the static
    /// charge argument to 2, (2,2) gives full damage to already charged units, (3,0) adds sleep and
    /// (3,1) adds a second ring of targets.
    /// </summary>
    public override void PostInit()
    {
        base.PostInit();

        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);

        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);

        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1f);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);

    }
    /// <summary>
    /// Damage fraction by hex distance from the targeted cell: the target itself (distance 0) takes
    /// 1.0 of the damage, and a neighbour at distance 1 or a second-ring unit at distance 2 takes
    /// 0.75.
    /// </summary>
    private static float[] dmgPercent = { 1.0f, 0.75f, 0.75f };

    /// <summary>
    /// Runs the base damage step, then builds only the visuals; the actual damage is applied later
    /// by _doDmg, after its 0.3 second wait, so the arcs are on screen first.
    /// </summary>
    protected override void DealDamage(float attackStrength)
    {
        base.DealDamage(attackStrength);

        List<Cell> cellsToAffect = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);

        // Records each pair of cells that already has a line prefab, so that a line is created
        // once per unordered pair. With three affected cells A, B and C the loops visit six
        // ordered pairs but create only three lines: A-B, A-C and B-C.
        List<CellChecked> prefabsInstantiated = new List<CellChecked>();

        for (int i = 0; i < cellsToAffect.Count; i++)
        {
            // One prefab at each affected cell; the same variable is then reused for each line
            // prefab below.
            GameObject prefab = GameObject.Instantiate(Loader.Instance.LoadAsset(arcLightningPrefabPath));
            prefab.transform.position = cellsToAffect[i].transform.position;
            // Child 0 of each spawned prefab carries the AbilityArtPrefabBase that is handed a
            // reference to this skill.
            prefab.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;

            for (int x = 0; x < cellsToAffect.Count; x++)
            {
                if (x != i)
                {
                    //Check if the arc has been aleady instantiated between the two cells. if so don't instantiate it again
                    bool arcAlreadyCreated = false;
                    // Matches in either order, so B-A is treated as the same pair as A-B.
                    foreach (CellChecked c in prefabsInstantiated)
                    {
                        if ((c.c0 == cellsToAffect[i] && c.c1 == cellsToAffect[x]) 
                            || (c.c1 == cellsToAffect[i] && c.c0 == cellsToAffect[x]))
                        {
                            arcAlreadyCreated = true;
                        }
                    }
                    if (arcAlreadyCreated)
                    {
                        continue;
                    }
                    //Create new arc for cell i -> cell x
                    prefab = GameObject.Instantiate(Loader.Instance.LoadAsset(arcLightningLinePrefabPath));
                    
                    // Places the line at the midpoint between the two cells.
                    prefab.transform.position = cellsToAffect[i].transform.position
                        + (cellsToAffect[x].transform.position - cellsToAffect[i].transform.position) * 0.5f;
                    prefab.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;

                    // For the four diagonal directions child 1 of the art object is hidden and the
                    // x scale picks mirrored (-1) or normal (1): DOWN_LEFT and UP_RIGHT are
                    // mirrored, UP_LEFT and DOWN_RIGHT are not. Any other direction hides child 0
                    // instead and keeps the prefab's own scale.
                    switch (Hexagon.GetHexDirection(cellsToAffect[i], cellsToAffect[x]))
                    {
                        case HexDirection.DOWN_LEFT:
                            prefab.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                            prefab.transform.localScale = new Vector3(-1f, 1f, 1f);
                            break;
                        case HexDirection.UP_LEFT:
                            prefab.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                            prefab.transform.localScale = new Vector3(1f, 1f, 1f);
                            break;
                        case HexDirection.UP_RIGHT:
                            prefab.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                            prefab.transform.localScale = new Vector3(-1f, 1f, 1f);
                            break;
                        case HexDirection.DOWN_RIGHT:
                            prefab.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                            prefab.transform.localScale = new Vector3(1f, 1f, 1f);
                            break;
                        default:
                            prefab.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                            break;
                    }

                    CellChecked cc = new CellChecked();
                    cc.c0 = cellsToAffect[i];
                    cc.c1 = cellsToAffect[x];
                    
                    prefabsInstantiated.Add(cc);
                }
            }
        }
        // Damage is deferred to a coroutine run through SystemsManager rather than applied here.
        SystemsManager.Instance.StartChildCoroutine(_doDmg());
    }

    /// <summary>
    /// Calls GetTargettedCells again instead of reusing the list from DealDamage, so the cells are
    /// taken as they stand after the wait, with index 0 still the targeted cell.
    /// </summary>
    private IEnumerator _doDmg()
    {
        yield return new WaitForSeconds(0.3f);
        List<Cell> cellsToAffect = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);

        // Base damage is computed once and scaled per cell below.
        float dmg = GetDamageAmount(mLastUser, mDamageStrength);

        for (int i = 0; i < cellsToAffect.Count; i++)
        {

            // Cells that are not taken are skipped entirely; a taken cell with no unit is treated
            // as an obstacle.
            if (cellsToAffect[i].IsTaken)
            {
                Unit u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cellsToAffect[i]);
                if (u != null)
                {
                    //dont target friends if upgrade says so
                    if (CheckForUpgrade(2, 0) && u.CharacterClass.IsGoodGuy)
                    {
                        continue;
                    }
                    //Dodge or block
                    if (CheckForBlockOrDodge(u.CharacterClass))
                    {
                        continue;
                    }

                    // Charge is read before this hit, so both the upgrade (2, 2) bonus and the
                    // new-charge step below see the state from before this cast.
                    bool hasCharge = u.CharacterClass.CurrentDebuffs.Find(d => d != null && d.UniqueNameId == "staticCharge") != null;
                    bool isCrit = false;

                    //calc dmg
                    int dist = i == 0 ? 0 : cellsToAffect[i].GetDistance(cellsToAffect[0]);
                    float totalDmg = dmg * dmgPercent[Mathf.Min(dmgPercent.Length, dist)];
                    //if already has charge set damage to max
                    if (CheckForUpgrade(2, 2) && hasCharge)
                    {
                        totalDmg = dmg;
                    }
                    // Crit is rolled after the charge bonus, so GetCritDamageAmount scales the
                    // already adjusted value.
                    if (_CheckForCrit(mLastUser, u.CharacterClass, 0f))
                    {
                        isCrit = true;
                        totalDmg = GetCritDamageAmount(totalDmg);
                    }
                    
                    u.CharacterClass.TakeDamage(this, null, 
                        mDamageType, 
                        totalDmg, 
                        mLastUser, 
                        isCrit, 
                        false, true);

                    //give charge debuff
                    if (!hasCharge && !u.CharacterClass.IsGoodGuy)
                    {
                        u.CharacterClass.AddDebuff(new DebuffStaticCharge(
                            u.CharacterClass, null,
                            999,
                            CheckForUpgrade(2, 1) ? 2 : 1
                            ));
                    }
                    //sleepy
                    if (CheckForUpgrade(3, 0))
                    {
                        u.CharacterClass.AddDebuff(new DebuffSleep(
                            u.CharacterClass, null,
                            1 
                            ));
                    }
                }
                else
                {
                    //apply dmg to hex
                    DealDamageToObstacles(cellsToAffect[i] as MyHexagon);
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// The animation is started 0.1 seconds after the base cast, by method name through
    /// DelaySkillCall.
    /// </summary>
    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }



    /// <summary>
    /// The friendly-fire warning is shown only while upgrade (2, 0), which spares good-guy units,
    /// is not owned.
    /// </summary>
    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        ShowFriendlyFireWarningPotentially = !CheckForUpgrade(2, 0);
        return base.OnSelectedOnTaskBar(user);
    }

    /// <summary>
    /// Builds the affected list in a fixed order: the targeted cell first, then its neighbours that
    /// hold a unit, then with upgrade (3, 1) a second ring. The order matters because the falloff
    /// in both _doDmg and the preview measures distance from entry 0.
    /// </summary>
    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        List<Cell> affectedCells = new List<Cell>();
        affectedCells.Add(targetCell);
        //find neighbours with units
        affectedCells.AddRange(targetCell.GetNeighbours().FindAll(d => d.Unit != null));

        if (CheckForUpgrade(3, 1))
        {
            List<Cell> secondCells = new List<Cell>();
            //get a second ring of units
            for (int i = 0; i < affectedCells.Count; i++)
            {
                // Neighbours of the centre are already in affectedCells, so only cells one step
                // further out are added; the Contains checks keep each cell once.
                List<Cell> neighbours = affectedCells[i].GetValidCellNeighboursWithUnits();
                for (int ii = 0; ii < neighbours.Count; ii++)
                {
                    if (!secondCells.Contains(neighbours[ii]) && !affectedCells.Contains(neighbours[ii]))
                    {
                        secondCells.Add(neighbours[ii]);
                    }
                }
            }
            affectedCells.AddRange(secondCells);
        }

        // The preview passes only the falloff fraction as power and the targeted cell as losCell,
        // and lets EstimatePotentialDamageFromAttack turn that into a number; the upgrade (2, 2)
        // full-damage case is not applied here.
        if (showDamagePreview)
        {
            for (int i = 0; i < affectedCells.Count; i++)
            {
                Cell c = affectedCells[i];
                if (c.Unit != null)
                {
                    //dont target friends if upgrade says so
                    if (CheckForUpgrade(2, 0) && c.Unit.CharacterClass.IsGoodGuy)
                    {
                        continue;
                    }
                    //calc dmg
                    int dist = i == 0 ? 0 : affectedCells[i].GetDistance(affectedCells[0]);
                    float totalDmg = dmgPercent[Mathf.Min(dmgPercent.Length, dist)];

                    float dmg = EstimatePotentialDamageFromAttack(c, castingCell, 
                        totalDmg, 
                        affectedCells[0]);
                    c.Unit.CharacterClass.UpdateDamagePreview(dmg);
                }
            }
        }


        return affectedCells;
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerArcLightning);
    }

    /// <summary>
    /// Unordered pair of cells that already has a connecting line prefab in DealDamage.
    /// </summary>
    private class CellChecked
    {
        public Cell c0;
        public Cell c1;
    }

    #region Resources
    private const string arcLightningPrefabPath = "Prefabs/Combat/CharacterAbilities/Stormcaller/Arclightning/arcLightning.prefab";
    private const string arcLightningLinePrefabPath = "Prefabs/Combat/CharacterAbilities/Stormcaller/Arclightning/arcLightningLine.prefab";
    #endregion
}
