/*
 * Casts a buff on an ally or the caster. It clears the target's conditions and grants conditional
 * immunity for 3 turns plus any extra upgrade duration. Further buffs, an overshield or taunts are
 * added depending on which upgrade slots are unlocked. With upgrade (3,0), targeting takes two
 * steps: OnSelectedOnTaskBar resets FirstCell and decides Requires2Cells, and SetFirstCellSelected
 * switches the skill-bar prompt to ask for a second ally. GetTargettedCells then returns both
 * chosen cells to DealDamage. An overshield can get a shutdown callback that hits adjacent
 * opponents with crushing damage equal to its full value.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityAnthemOfWarding : PlayerSkill
{
    public AbilityAnthemOfWarding(BaseClass c) : base(c)
    {
        IdName = "AnthemOfWarding";
        CurrentSkillTypeClassification = SkillTypeClassification.SPELL_BUFF;
        CanTargetSelf = true;
        ForUseOnAlly = true;
        CanTargetEmptyCell = false;
        CanWeCrit = false;
        IsDodgeOrBlockable = false;

        //sound effects & anims
        mResourceSkillAnimation = "Attack4";
        mToolTipInfo.aoeDetails = "1";
        mToolTipInfo.castTimeInfo = "Instant";

        SkillBarInfoType = InfoBarDetailEnum.SelectAlly;

        CanUseOutOfCombat = true;
        
        CanTargetSameCellTwice = false;

    }

    /// <summary>
    /// Slots marked CUSTOM carry no generic effect of their own. DealDamage and GetTargettedCells
    /// test them with CheckForUpgrade. Only row 1, slots 1 to 3, use the generic charge, range and
    /// duration modifiers.
    /// </summary>
    public override void PostInit()
    {
        base.PostInit();
        //THESE ARE CUSTOM UPGRADES
        UpgradeData.GetUpgrade(0, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);//RALLYING

        UpgradeData.GetUpgrade(0, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);//DEFENSIVE

        UpgradeData.GetUpgrade(1, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);//CROWD_PLEASER

        UpgradeData.GetUpgrade(1, 1).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE, 1);

        UpgradeData.GetUpgrade(1, 2).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_RANGE, 1);

        UpgradeData.GetUpgrade(1, 3).SetEffect(AbilityUpgradeEffectEnum.USER_MODIFY_DURATION, 1);

        //THESE ARE CUSTOM UPGRADES
        UpgradeData.GetUpgrade(2, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);//FIGURE_AIL

        UpgradeData.GetUpgrade(2, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);//FOOTWORK

        //THESE ARE CUSTOM UPGRADES
        UpgradeData.GetUpgrade(2, 2).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);//SPITE_SHIELDING

        UpgradeData.GetUpgrade(2, 3).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);//LASTING_ANTHEM

        //THESE ARE CUSTOM UPGRADES
        UpgradeData.GetUpgrade(3, 0).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);//FURY_WARD

        UpgradeData.GetUpgrade(3, 1).SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 1);//TAUNTING_MELODY


    }

    protected override void DealDamage(float attackStrength)
    {
        // Each returned cell must hold a unit, because c.Unit is used without a null check. The
        // constructor sets CanTargetEmptyCell to false.
        foreach (Cell c in GetTargettedCells(mLastCellTargetted, mLastUser.StageObject.Cell))
        {
            // Conditions are cleared before any buff is added, so this skill's own buffs are never
            // wiped by this call.
            c.Unit.CharacterClass.ClearConditions();

            //add base upgrades
            c.Unit.CharacterClass.AddBuff(new BuffConditionalImmunity(c.Unit.CharacterClass, 3 + UpgradeData.GetAdditionalDuration()));

            // Every timed buff here lasts 3 plus GetAdditionalDuration(). For example, an extra
            // duration of 1 gives 4 turns.
            if (CheckForUpgrade(0,0))//RALLYING
            {
                c.Unit.CharacterClass.AddBuff(new BuffIgnoreAOO(c.Unit.CharacterClass, 3 + UpgradeData.GetAdditionalDuration()));
            }

            if (CheckForUpgrade(1, 0))//CROWD PLEASER
            {
                c.Unit.CharacterClass.AddBuff(new BuffGenericStatMod(c.Unit.CharacterClass, null, 3 + UpgradeData.GetAdditionalDuration(), 10, "Crowd Pleaser", "+10 Speed", CharacterEnums.CharacterSubStats.SPD));
            }

            if (CheckForUpgrade(2, 1))//FOOTWORK
            {
                c.Unit.CharacterClass.AddBuff(new BuffGenericStatMod(c.Unit.CharacterClass, null, 3 + UpgradeData.GetAdditionalDuration(), 15, "Footwork", "+15 Evasion", CharacterEnums.CharacterSubStats.EVA));
            }

            // The DEFENSIVE shield is worth mBaseHealValue, plus 40 when (2,2) is unlocked. For
            // example, a base of 50 gives 90. Upgrades (2,2) and (2,3) do nothing unless (0,1) is
            // also unlocked.
            if (CheckForUpgrade(0,1))
            {
                //add base upgrades
                BuffOvershield shield = c.Unit.CharacterClass.ApplyOvershield(3 + UpgradeData.GetAdditionalDuration(), mBaseHealValue + (CheckForUpgrade(2,2) ? 40f : 0f), Caster);
                //add unique upgrades
                if (CheckForUpgrade(2, 3))
                {
                    // When the shield ends, this callback turns its full value into damage against
                    // the opponents next to the shielded unit.
                    shield.OnShutdownCallback = BuffOvershield_OnShutdownCallback;
                }
            }

            // Each opponent next to the buffed ally is taunted toward that ally for a fixed 2
            // turns, which GetAdditionalDuration does not extend.
            if (CheckForUpgrade(3, 1))//TAUNTING MELODY
            {
                foreach (Unit u in c.Unit.Cell.GetNeighbourOpponents())
                {
                    u.CharacterClass.AddDebuff(new DebuffTaunt(u.CharacterClass, c.Unit.CharacterClass,2));
                }
            }
        }
    }

    protected override List<Cell> GetTargettedCells(Cell targetCell, Cell castingCell, bool showDamagePreview = false)
    {
        // With FURY_WARD the base area logic is skipped. The result is the first picked cell, if
        // there is one, followed by the clicked cell. If no first cell was picked, only the
        // clicked cell is hit.
        if (CheckForUpgrade(3, 0))//FURY_WARD
        {
            List<Cell> targets = new List<Cell>();
            if (FirstCell != null)
                targets.Add(FirstCell);
            targets.Add(targetCell);
            return targets;
        }
        return base.GetTargettedCells(targetCell, castingCell, showDamagePreview);
    }

    void BuffOvershield_OnShutdownCallback(TempAttributeModBase b)
    {
        // The damage applies only while combat is active. A shield that ends after combat deals
        // nothing.
        if (CombatEngineTIO.Instance.IsCombatActive && b != null)
        {
            BuffOvershield b2 = b as BuffOvershield;
            if (b2.Character != null && b2.Character.StageObject != null && b2.Character.StageObject.Cell != null)
            {
                List<Unit> units = b2.Character.StageObject.Cell.GetNeighbourOpponents();
                foreach (Unit u in units)
                {
                    // No skill or source is passed, only the resist type and the shield's full
                    // value.
                    u.CharacterClass.TakeDamage(null, null, ResistType.CRUSHING, b2.FullShieldValue);
                }
            }
        }
    }

    public override void OnPlayAudio()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.BalladeerAnthemOfWarding);
    }

    public override void DoSkill(BaseClass user, Cell cell, bool costsSpirit, float attackStrength)
    {

        base.DoSkill(user, cell, costsSpirit, attackStrength);
        // "DoAnimation" is looked up by name after 0.1 seconds, so renaming that method would
        // break the call silently.
        SystemsManager.Instance.DelaySkillCall(this, "DoAnimation", 0.1f);
    }

    public override void SetFirstCellSelected(MyHexagon h)
    {
        base.SetFirstCellSelected(h);
        // A null hexagon, or a cast that needs only one cell, keeps the single-ally prompt.
        // Otherwise the player is asked for a second ally.
        if (h == null || !Requires2Cells)
        {
            SkillBarInfoType = InfoBarDetailEnum.SelectAlly;
        }
        else
        {
            SkillBarInfoType = InfoBarDetailEnum.Select2ndAlly;
        }
        UpdateSkillBarInfoDetails();
    }

    public override bool OnSelectedOnTaskBar(BaseClass user)
    {
        // FirstCell is cleared so a pick from an earlier cast does not carry over.
        FirstCell = null;
        List<Cell> targettableCells = GetTargettableCells(user.StageObject);
        // Two cells are required only with FURY_WARD and at least two valid targets. With a single
        // valid target, the spell falls back to one cell.
        Requires2Cells = CheckForUpgrade(3, 0) && targettableCells.Count >= 2;
        return base.OnSelectedOnTaskBar(user);
    }
}
