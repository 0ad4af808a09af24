/*
 * A melee crushing attack against an adjacent cell, or with upgrade (3,0) against the two cells
 * around the user nearest the target. GetTargettedCells builds the hit cells, drops allied units
 * and can push damage previews. DealDamage recomputes those cells at hit time. Each unit that
 * fails to block or dodge takes damage, possibly a crit, and gets a Disabled debuff plus any
 * upgrade debuffs. Cells with no unit are passed to DealDamageToObstacles.
 */
using UnityEngine;
using System.Collections.Generic;
using CharacterEnums;

public class AbilitySmashingTune : PlayerSkill 
{
    List<GameObject> mFires = new List<GameObject>();
    public AbilitySmashingTune(BaseClass c) : base(c)
    {
        IdName = "SmashingTune";
        mResourceSkillAnimation = "Attack6";
        mDamageType = ResistType.CRUSHING;
        CurrentSkillTypeClassification = SkillTypeClassification.MELEE_DMG;
    }

    public override void PostInit()
    {
        base.PostInit();
        UpgradeData.GetUpgrade(0,0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(0,1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_SMALL);
        UpgradeData.GetUpgrade(1,0).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1,1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1f);
        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2,0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2,1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(2,2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DMG, SkillUpgradeData.POTENCY_UPGRADE_MEDIUM);
        UpgradeData.GetUpgrade(2,3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM,1f);
        UpgradeData.GetUpgrade(3,0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1f);
    }

    protected override void DealDamage(float attackStrength)
    {
        // The cells are recomputed from the last targeted cell and the user's current cell, not
        // taken from the preview.
        List<Cell> validCells = GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.CharacterUnit.Cell);
        for (int i = 0; i < validCells.Count; i++)
        {            
            // When no unit is found, the else branch below damages obstacles on that hex.
            Unit unit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(validCells[i]);            
            if (unit != null)
            {
                BaseClass bc = unit.CharacterClass;

                if (!CheckForBlockOrDodge(bc))
                {
                    // Damage scales mDamageStrength by attackStrength before GetDamageAmount, and
                    // a crit then replaces it with GetCritDamageAmount.
                    float damage = GetDamageAmount(mLastUser, mDamageStrength * attackStrength);
                    bool isCrit = false;
                    if (_CheckForCrit(mLastUser, bc))
                    {
                        isCrit = true;
                        damage = GetCritDamageAmount(damage);
                    }

                    bc.TakeDamage(this, null, mDamageType, damage, mLastUser, isCrit);
                    // The disable lasts 2 rounds, or 3 with upgrade (2,0).
                    bc.AddDebuff(new DebuffDisabled(bc, null, CheckForUpgrade(2, 0) ? 3 : 2));


                    if (CheckForUpgrade(3, 1))
                        bc.StageObject.KnockbackCharacter(mLastUser.StageObject.Cell, 3);

                    if (CheckForUpgrade(0, 0))
                        bc.AddDebuff(new DebuffSunderedArmor(bc, null, 1, 100));
                    if (CheckForUpgrade(1, 3))
                        bc.AddDebuff(new DebuffMarked(bc, null, CheckForUpgrade(2, 3) ? 3 : 2));

                    if (CheckForUpgrade(2, 1))
                        bc.AddDebuff(new DebuffGreviousWounds(bc, 3));


                    if (CheckForUpgrade(1, 1))
                        bc.ClearConditions(true);
                }
            }
            else
                DealDamageToObstacles(validCells[i] as MyHexagon);
        }
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {        
        base.DoSkill(user, cell, costsSpirit, attackStrength);
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        List<Cell> validCells = new List<Cell>();

        if (CheckForUpgrade(3, 0))
        {
            // The `as` cast yields null if the helper returns a different collection type, and the
            // RemoveAll below would then throw.
            validCells = CellGrid.Get2CellsAroundUserNearTarget(castingCell, targetCell) as List<Cell>;
        }
        else
        {
            validCells.Add(targetCell);
        }

        // Cells holding allies are dropped so the attack never hits them; empty cells stay so
        // obstacles can still be hit.
        validCells.RemoveAll(c => c.Unit != null && c.Unit.CharacterClass.IsGoodGuy == true);

        if (showDamagePreview)
        {
            for (int i = 0; i < validCells.Count; i++)
            {
                if (validCells[i].Unit != null)
                {
                    // Each previewed cell also serves as its own line-of-sight cell in the
                    // estimate.
                    float currentDamagePreview = EstimatePotentialDamageFromAttack(validCells[i], castingCell, 1, validCells[i]);
                    validCells[i].Unit.CharacterClass.UpdateDamagePreview(currentDamagePreview);
                }
            }
        }
        return validCells;
    }

    public override List<Cell> GetTargettableCells(Unit unit)
    {
        // Every neighbour can be selected, allies included; allies are filtered out only when the
        // hit cells are built.
        return unit.Cell.GetNeighbours();
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.BalladeerSmashingTune);
    }

}
