/*
 * A line-of-sight spell that damages the targeted cell and, when Requires2Cells is set, also a
 * first chosen cell. OnSelectedOnTaskBar clears the first pick and sets Requires2Cells from
 * upgrade (3,1). SetFirstCellSelected switches the prompt between the first and second target.
 * PrepareDamage spawns art on each cell and starts the _dmg coroutine, which applies damage after
 * 0.25 s. Both methods rebuild the cell list in the same way, so FirstCell and mLastCellTargetted
 * must not change during that delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityCleansingLight : PlayerSkill
{
    public AbilityCleansingLight(BaseClass c) : base(c)
    {
        IdName = "CleansingLight";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_DMG;
        mResourceSkillAnimation = "Attack5";

        SkillBarInfoType = InfoBarDetailEnum.SelectTarget;

        RequiresLineOfSight = LineOfSightType.LOS_REQUIRED;

        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";

        // Picking the same cell twice is allowed; _dmg then cuts the second hit to 25%.
        CanTargetSameCellTwice = true;
    }

    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);

        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);

        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
    }

    public override void PrepareDamage()
    {
        // The first pick goes at index 0 and the final target last; _dmg depends on this order for
        // its reductions.
        List<Cell> cells = new List<Cell>();
        if (Requires2Cells && FirstCell != null)
        {
            cells.Add(FirstCell as Cell);
        }
        cells.Add(mLastCellTargetted);
        

        for (int i = 0; i < cells.Count; i++)
        {
            GameObject tile = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Guardian/CleansingLight/CleansingLight.prefab"));
            (tile.transform.GetChild(0) as Transform).GetComponent<AbilityArtPrefabBase>().Skill = this;
            tile.transform.position = cells[i].transform.position;
            // Passing true keeps the world position just set, so the art stays on the cell and
            // follows it.
            tile.transform.SetParent(cells[i].transform, true);
        }

        SystemsManager.Instance.StartCoroutine(_dmg());
    }

    IEnumerator _dmg()
    {
        // The damage waits 0.25 s after the art is spawned.
        yield return new WaitForSeconds(0.25f);

        List<Cell> cells = new List<Cell>();
        if (Requires2Cells && FirstCell != null)
        {
            cells.Add(FirstCell as Cell);
        }
        cells.Add(mLastCellTargetted);

        for (int i = 0; i < cells.Count; i++)
        {
            // A null cell or one with no unit goes to obstacle damage instead.
            if (cells[i] != null && cells[i].Unit != null)
            {
                BaseClass target = cells[i].Unit.CharacterClass;

                if (!CheckForBlockOrDodge(target))
                {
                    float damage = GetDamageAmount(mLastUser, mDamageStrength);
                    // Index 0 takes full damage. A later hit on the same cell takes 25%, and on a
                    // different cell 50%; for a base of 100, that gives 100 then 25, or 100 then
                    // 50. With a single cell, only the full hit happens.
                    if (i != 0)
                    {
                        if (cells[0] == cells[i])
                        {
                            damage *= 0.25f;
                        }
                        else
                        {
                            damage *= 0.5f;
                        }
                    }

                    bool isCrit = false;
                    // The crit multiplier applies after the reduction.
                    if (_CheckForCrit(mLastUser, target))
                    {
                        isCrit = true;
                        damage = GetCritDamageAmount(damage);
                    }

                    if (CheckForUpgrade(2,2))
                    {
                        // Buffs and debuffs are counted before ClearConditions removes them, and
                        // each adds 15%: 2 buffs plus 2 debuffs gives ×1.6.
                        float totalEffects = target.CurrentBuffs.Count + target.CurrentDebuffs.Count;
                        target.ClearConditions();
                        damage = damage * (1f+(totalEffects * 0.15f));
                    }

                    target.TakeDamage(this, null, mDamageType, damage, mLastUser, isCrit);

                    if (CheckForUpgrade(1, 3))
                    {
                        // The burn is applied after the damage.
                        target.ApplyBurnToTarget(1);
                    }

                    if (CheckForUpgrade(1, 0))
                    {
                        // The blind lasts 1, or 2 with upgrade (2,0).
                        target.AddDebuff(new DebuffBlind(target, null, CheckForUpgrade(2,0) ? 2 : 1));
                    }

                    if (CheckForUpgrade(3, 0))
                    {
                        foreach (Unit u in cells[i].GetNeighbourOpponents())
                        {
                            // Each unit from GetNeighbourOpponents gets an overshield worth 25% of
                            // this hit's final damage, with a first argument of 3.
                            u.CharacterClass.ApplyOvershield(3, damage * 0.25f, mLastUser);
                        }
                    }
                }
            }
            else
            {
                DealDamageToObstacles(cells[i] as MyHexagon, 1);
            }
        }
    }

    public override void SetFirstCellSelected(MyHexagon h)
    {
        base.SetFirstCellSelected(h);

        if (h == null || !Requires2Cells)
        {
            SkillBarInfoType = InfoBarDetailEnum.SelectTarget;
        }
        else
        {
            SkillBarInfoType = InfoBarDetailEnum.SelectSecondTarget;
        }

        UpdateSkillBarInfoDetails();
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        FirstCell = null;
        GetTargettableCells(user.StageObject);
        // Set on every selection, before the base call, so a newly bought upgrade (3,1) takes
        // effect the next time the skill is picked.
        Requires2Cells = CheckForUpgrade(3,1);

        return base.OnSelectedOnTaskBar(user);
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.GuardianCleansingLight);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }
}
