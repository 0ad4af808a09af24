/*
 * Calls down a series of strikes around a targeted cell. DoSkill resets the strike counter and the
 * list of struck unit IDs and schedules DoAnimation. When the base DealDamage runs, it starts
 * CastOnRandomSpot, which fires strikes 0.35 seconds apart; each spawns the tempest art and either
 * damages the unit on the chosen cell or hits obstacles there. After the last strike an optional
 * crit buff scales with the hits, CheckIfDone ends the skill and the counter is cleared.
 * GetTargettedCells previews the target plus its neighbours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityTempest : PlayerSkill
{

    private int mNumCasts = 0;  //how many strikes we've cast
    /// <summary>
    /// Holds one ID per landed strike, so a unit hit twice appears twice; a new list is created in
    /// DoSkill.
    /// </summary>
    private List<string> mTargetsStruck; //how many of the strikes actually hit

    public AbilityTempest(BaseClass c) : base(c)
    {
        IdName = "Tempest";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DMG;
        CanTargetEmptyCell = true;
        CanTargetAlly = true;
        RequiresLineOfSight = LineOfSightType.LOS_NOT_REQUIRED;
        mResourceSkillAnimation = "Attack3";

        mToolTipInfo.aoeDetails = "7";
        mToolTipInfo.hexPreviewAnim = "Random";
        mToolTipInfo.castTimeInfo = "Instant";
    }

    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);

        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }

    /// <summary>
    /// Runs as a coroutine, so the strikes, damage and final CheckIfDone are spread over time after
    /// DealDamage returns.
    /// </summary>
    private IEnumerator CastOnRandomSpot()
    {

        // The strike count is 4, plus 2 with (0,1), 1 with (1,0) and 2 with (2,3), giving 4 to 9
        // strikes.
        int numStrikes = 4;
        if(CheckForUpgrade(0,1)) { numStrikes += 2; }
        if(CheckForUpgrade(1,0)) { numStrikes += 1; }
        if(CheckForUpgrade(2,3)) { numStrikes += 2; }

        // With upgrade (3,0), the first two strikes land on the targeted cell. Afterwards
        // forceCenter keeps decrementing below zero, which only keeps the test false.
        int forceCenter = CheckForUpgrade(3, 0) == true ? 2 : 0;
        // Post-increment makes mNumCasts 1 on the first pass, so the loop runs numStrikes times.
        while (mNumCasts++ < numStrikes)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.StormcallerTempestStrike);
            Cell randNearby = null;
            if (forceCenter-- > 0)
            {
                randNearby = mLastCellTargetted;
            } else
            {
                // Without forced strikes, the first strike still targets the targeted cell and
                // later ones pick a random adjacent cell. Each pick is retried while it is null or
                // inactive, with failed capping the retries.
                int failed = 0;
                while (randNearby == null || randNearby.gameObject.activeInHierarchy == false)
                {
                    randNearby = mNumCasts == 1 ? mLastCellTargetted : CombatEngineTIO.Instance.CellGrid.GetRandomAdjacentCell(mLastCellTargetted, true);
                    //Just in case, we don't want infinite loops in case the unit is stuck in a corner VER-1879

                    if (failed++ > 100)
                        break;

                }
            }

            GameObject go = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Stormcaller/Tempest/tempest.prefab"));
            go.transform.position = randNearby.transform.position;
            go.transform.GetChild(0).GetComponent<AbilityArtPrefabBase>().Skill = this;

            //Deal damage
            Unit u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(randNearby);
            // Damage and the (2,x) debuffs land on whatever unit stands here, ally or enemy; only
            // static charge checks the side.
            if (u != null)
            {
                FModSounds.Instance.PlayOneShot(FModEvents.StormcallerTempestHitLanded);
                BaseClass target = u.CharacterClass;

                // Crit is rolled per strike, and a crit replaces the amount with
                // GetCritDamageAmount of the base amount.
                float damageAmount = GetDamageAmount(mLastUser, mDamageStrength);

                bool critted = false;
                if (_CheckForCrit(mLastUser, target))
                {
                    critted = true;
                    damageAmount = GetCritDamageAmount(damageAmount);
                }

                target.TakeDamage(this, null, mDamageType, damageAmount, mLastUser, critted);

                // Static charge is added only to non-allied targets that lack one, so repeated
                // hits do not stack it.
                if(target.CurrentDebuffs.Find(d => d.UniqueNameId == "staticCharge") == null && !target.IsGoodGuy)
                    target.AddDebuff(new DebuffStaticCharge(target));

                if (CheckForUpgrade(2,0))
                {
                    target.AddDebuff(new DebuffBlind(target, null, 2));
                }

                if(CheckForUpgrade(2,1))
                {
                    target.AddDebuff(new DebuffGreviousWounds(target));
                }

                if(CheckForUpgrade(2, 2))
                {
                    target.AddDebuff(new DebuffMarked(target, null, 2));
                }

                // Recorded for each landed strike, ally or enemy, for the (3,1) buff.
                mTargetsStruck.Add(target.UNIQUE_ID.ToString());
            } else
            {
                // A strike on a cell with no unit deals obstacle damage at a factor of 1.0 to that
                // cell as a hexagon.
                DealDamageToObstacles(randNearby as MyHexagon, 1.0f); //Try to destroy I guess
            }

            yield return new WaitForSeconds(0.35f);
        }

        // Upgrade (3,1) gives the user 5% crit chance per landed strike for 2 rounds; for example,
        // 3 hits give +15%.
        if(CheckForUpgrade(3,1))
        {
            mLastUser.AddBuff(new BuffGenericStatMod(mLastUser, null, 2, 5 * mTargetsStruck.Count, "Siphon Power", "Critical Chance +" + (5 * mTargetsStruck.Count) + "%", CharacterEnums.CharacterSubStats.CRIT_CHANCE));
        }

        yield return new WaitForSeconds(0.3f);
        CheckIfDone();
        // Cleared after CheckIfDone as well as in DoSkill, so the next cast starts counting from
        // zero.
        mNumCasts = 0;
    }



    protected override void DealDamage(float attackStrength)
    {
        // Base damage handling runs first; the strikes then follow from the coroutine.
        base.DealDamage(attackStrength);
        SystemsManager.Instance.StartChildCoroutine(CastOnRandomSpot());
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        List<Cell> returnCells = new List<Cell>();
        if(targetCell != null)
        {
            // The preview covers the target cell and its neighbours; a null target yields an empty
            // list.
            returnCells = targetCell.GetNeighbours();
            returnCells.Add(targetCell);

        }

        return returnCells;
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.StormcallerTempest);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        // The counter is reset before the base DoSkill, and the struck list is replaced, before
        // any strike can run.
        mNumCasts = 0;
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        mTargetsStruck = new List<string>();

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", .1f);
    }
}
