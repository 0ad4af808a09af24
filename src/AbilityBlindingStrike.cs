/*
 * A melee strike that damages and blinds each unit in its target area, with extra effects from
 * upgrades, and damages obstacles in empty cells of that area. DoSkill runs the base skill, then
 * calls DoAnimation by name after 0.1 s. PrepareDamage spawns the strike art at the target and
 * links it to this skill. GetTargettedCells picks the area both for the damage preview and for
 * AdditionalDamageCallback, so the preview and the real hit always use the same shape. PostInit
 * binds each upgrade slot to an effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityBlindingStrike : PlayerSkill
{
    public AbilityBlindingStrike(BaseClass c) : base(c)
    {
        IdName = "BlindingStrike";
        mResourceSkillAnimation = "Attack4";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_MELEE_DMG;
    }

    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);

        // Slots set to CUSTOM have no generic modifier; their behaviour is coded in
        // AdditionalDamageCallback, which reads them with CheckForUpgrade using the same index
        // pair.
        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);

        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1);
        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);

        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);
    }

    public override void AdditionalDamageCallback()
    {
        // The area is rebuilt from the last targeted cell and the user's current cell, through the
        // same override used for the preview.
        List<Cell> cells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);
        for (int i = 0; i < cells.Count; i++)
        {
            Cell c = cells[i];
            if (CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(c) != null)
            {
                BaseClass target = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(c).CharacterClass;

                // A block or dodge skips everything for this unit, including the blind and the
                // knockback.
                if (!CheckForBlockOrDodge(target))
                {
                    float damage = GetDamageAmount(mLastUser, mDamageStrength);

                    bool isCrit = false;
                    if (_CheckForCrit(mLastUser, target))
                    {
                        isCrit = true;
                        damage = GetCritDamageAmount(damage);
                    }

                    // With upgrade (1,2), a channelling target is interrupted before the damage
                    // lands, with charm and sleep passed as the resist types.
                    if (CheckForUpgrade(1, 2))
                    {
                        if (target.IsChanneling())
                        {
                            List<ResistType> rt = new List<ResistType>();
                            rt.Add(ResistType.CHARM);
                            rt.Add(ResistType.SLEEP);
                            target.InterruptCasting(rt);
                        }
                    }

                    float returnamt = target.TakeDamage(this, null, mDamageType, damage, mLastUser, isCrit);
                    // This check runs before this hit's blind is added, so the disabled debuff
                    // applies only to a target that was already blind; a first strike only blinds.
                    if (CheckForUpgrade(2, 1))
                    {
                        if (target.HasDebuff(ResistType.BLIND))
                        {
                            target.AddDebuff(new DebuffDisabled(target, null, 1));
                        }
                    }
                    // The blind lasts 1 turn plus any extra from the duration upgrades; for
                    // example, if GetAdditionalDuration returns 2, the blind lasts 3.
                    DebuffBlind db = new DebuffBlind(target, mLastUser, 1 + UpgradeData.GetAdditionalDuration());
                    target.AddDebuff(db);

                    if (CheckForUpgrade(1, 0))
                    {
                        // The slow argument is 3 with upgrade (1,0) alone and 2 when (2,0) is also
                        // owned.
                        target.ApplySlow(CheckForUpgrade(2, 0) ? 2 : 3);
                    }

                    // The blood effect plays only when TakeDamage returned more than zero and the
                    // target can bleed.
                    if (returnamt > 0 && target.CanBleed)
                    {
                        CombatEngineTIO.Instance.CharacterHitByAttack(target, mLastTarget.CharacterClass, BLOOD_EFFECT.SMALL_AMOUNT, ResistType.SLASHING);
                    }

                    if (CheckForUpgrade(3, 0))
                    {
                        // With upgrade (3,0), the target is knocked back relative to the user's
                        // cell, with an amount of 1.
                        target.StageObject.KnockbackCharacter(mLastUser.StageObject.Cell,1);
                    }
                }
            }
            else
            {
                // A cell with no unit passes its damage to obstacles, cast to MyHexagon.
                DealDamageToObstacles(c as MyHexagon, 1);
            }
        }
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.GuardianBlindingStrike);
    }

    public override void PrepareDamage()
    {
        // Without a last target, no art is spawned.
        if (mLastTarget != null)
        {
            GameObject tile = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Guardian/BlindingStrike/BlindingStrike.prefab"), mLastTarget.CharacterClass.StageObject.GetCenterOfCharacter().position, Quaternion.identity);
            (tile.transform.GetChild(0) as Transform).GetComponent<AbilityArtPrefabBase>().Skill = this;
        }
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        List<Cell> cells = new List<Cell>();
        // Without upgrade (3,1), the base area is used; with it, the two cells around the user
        // nearest the target are used.
        if (!CheckForUpgrade(3, 1))
        {
            cells = base.GetTargettedCells(targetCell, castingCell, showDamagePreview);
        }
        else
        {
            cells = CellGrid.Get2CellsAroundUserNearTarget(castingCell, targetCell);
        }
        
        // During the preview, each occupied cell gets the same estimate, computed once from the
        // target cell and the casting cell.
        if (showDamagePreview)
        {
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i].Unit != null)
                {
                    float dmg = EstimatePotentialDamageFromAttack(targetCell, castingCell, 1);
                    ((Unit)cells[i].Unit).CharacterClass.UpdateDamagePreview(dmg);
                }
            }
        }

        return cells;
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {
        base.DoSkill(user, cell, costsSpirit, attackStrength);

        // base.DoSkill runs first so the user and target are recorded before the animation starts
        // 0.1 s later.
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }
}
