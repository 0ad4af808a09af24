/*
 * Defines a frost melee enemy and four variants that only override VariantOfSameTypeName. The
 * shared constructor reads that virtual name, which dispatches to the most derived override, to
 * pick each variant's skills. Standing still builds a crystalize defence buff: StartCombatTurn
 * records the cell, EndOfTurn compares against it and grows the buff, and fire or burn damage
 * strips it. Stopping and claw hits leave frozen terrain through the static AddSlowEffectToCell.
 * DoCombatAi and the cell scoring branch on the same variant names.
 */
using System;
using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;

/// <summary>
/// Each of these variants changes only the name, and every difference in skills and AI comes from
/// DireHoarwulf checking that string.
/// </summary>
public class DiseasedHoarwulf : DireHoarwulf
{
    public override string VariantOfSameTypeName { get { return "DiseasedHoarwulf"; } }
}

public class CorruptedHoarwulf : DireHoarwulf
{
    public override string VariantOfSameTypeName { get { return "CorruptedHoarwulf"; } }
}

public class AdultHoarwulf : DireHoarwulf
{
    public override string VariantOfSameTypeName { get { return "AdultHoarwulf"; } }
}

public class YoungHoarwulf : DireHoarwulf
{
    public override string VariantOfSameTypeName { get { return "YoungHoarwulf"; } }
}

public class DireHoarwulf : BaseEnemy
{
    /// <summary>
    /// Cell held when the turn began; EndOfTurn grows crystalize only while the wolf is still on
    /// it.
    /// </summary>
    private Cell OldCell;

    public override string VariantOfSameTypeName { get { return "DireHoarwulf"; } }

    public override FModEvents BasicWeaponSfx { get { return FModEvents.GenericSwing; } }

    /// <summary>
    /// Every variant gets the claw under id IceClaw, dark-typed for Corrupted and frost-typed
    /// otherwise. Dire and Young add the frost breath ability. Dire adds PackHunt, with a
    /// five-round cooldown, and Frostcall. Adult and Corrupted add howl. Diseased keeps only the
    /// claw.
    /// </summary>
    public DireHoarwulf()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = true;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.FROST;
        DataSubCategory = "Beasts/";

        WeaponAttack weaponAttack = new WeaponAttack("IceClaw", this);
        // The same claw instance is the attack of opportunity, so opportunity hits also run
        // IceClawCallback.
        AttackOfOpportunitySkill = weaponAttack;

        if (VariantOfSameTypeName == "CorruptedHoarwulf")
        {
            weaponAttack.InitWeaponAttack(ResistType.DARK, "Claw", "", 1f, 0f, FModEvents.HoarwulfClaw, "", 1, "Attack0", null, new WeaponAttack.OnHitCallback(IceClawCallback));
        }
        else
        {
            weaponAttack.InitWeaponAttack(ResistType.FROST, "Ice Claw", "", 1f, 0f, FModEvents.HoarwulfClaw, "", 1, "Attack0", null, new WeaponAttack.OnHitCallback(IceClawCallback));
        }

        mSkills.Add(weaponAttack);

        if (VariantOfSameTypeName != "DiseasedHoarwulf")
        {
            if (VariantOfSameTypeName == "DireHoarwulf" || VariantOfSameTypeName == "YoungHoarwulf")
            {
                mSkills.Add(new AbilityHoarwulfFrostBreath(this));
            }
            if (VariantOfSameTypeName == "DireHoarwulf")
            {
                SimpleSkillWithCallback packHunt = new SimpleSkillWithCallback("PackHunt", this);
                packHunt.InitWeaponAttack(ResistType.FROST, "Pack Hunt", "", 0, FModEvents.NullbeastGrowl, "", 1, "Attack4", SummonCallback, SkillTypeClassification.SPELL_BUFF, null, 0f);
                packHunt.CanWeCrit = false;
                packHunt.CooldownRounds = 5;
                packHunt.ShowTargettingOnCell = false;

                mSkills.Add(packHunt);

                mSkills.Add(new AbilityFrostcall(this));
            }

            if ((VariantOfSameTypeName == "AdultHoarwulf" || VariantOfSameTypeName == "CorruptedHoarwulf"))
            {

                SimpleSkillWithCallback howl = new SimpleSkillWithCallback("howl", this);
                howl.InitWeaponAttack(ResistType.FROST, "Howl", "", 0f, FModEvents.HoarwulfFrostcall, "", 1, "Attack2", OnHowl, SkillTypeClassification.SPELL_BUFF, null, 0f);
                howl.CanWeCrit = false;
                howl.ShowTargettingOnCell = false;

                mSkills.Add(howl);
            }
        }

        ClassName = VariantOfSameTypeName;
        ClassDescription = "<elementdark></elementdark>Human";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.HoarwulfDeath;
    }

    /// <summary>
    /// Puts a DebuffTaunt tied to this wolf on the target. It then replaces any crystalize with a
    /// new one built with 30, in the argument that EndOfTurn fills with its capped amount.
    /// </summary>
    public void OnHowl(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        target.AddDebuff(new DebuffTaunt(target, this, 3));
        RemoveBuff("crystalize");
        AddBuff(new BuffCrystalize(this, null, 99, 30));
    }

    /// <summary>
    /// Any damage taken while burning, or damage from a fire-typed skill, shatters crystalize; the
    /// base handler still runs afterwards.
    /// </summary>
    public override void OnTakeDamageFinished(bool didWeTakeDmg, BaseClass bc, BaseSkill skill)
    {
        if (didWeTakeDmg && (HasDebuff(ResistType.BURN) || (skill != null && skill.DamageType == ResistType.FIRE)))
        {
            RemoveBuff("crystalize");
        }

        base.OnTakeDamageFinished(didWeTakeDmg, bc, skill);
    }

    /// <summary>
    /// Records the starting cell before the base turn logic; a null StageObject leaves the earlier
    /// value in place.
    /// </summary>
    public override bool StartCombatTurn()
    {
        if (StageObject != null)
        {
            OldCell = StageObject.Cell;
        }

        return base.StartCombatTurn();
    }

    /// <summary>
    /// Any current crystalize is removed, and a new one is added only if the wolf ends on the cell
    /// it started on, with 10 plus the old DefAmount, capped at 30. Four still turns give 10, 20,
    /// 30, then 30 again (10 + 30 = 40, capped). One move drops the buff, so the next still turn
    /// restarts at 10.
    /// </summary>
    public override void EndOfTurn()
    {
        int def = 10;
        if (HasBuff("crystalize"))
        {
            BuffCrystalize crystalize = CurrentBuffs.Find(d => d.UniqueNameId == "crystalize") as BuffCrystalize;
            def += crystalize.DefAmount;
            def = Mathf.Min(30, def);

            RemoveBuff(crystalize);
        }

        if (OldCell == StageObject.Cell)
        {
            AddBuff(new BuffCrystalize(this, null, 99, def));
        }

        OldCell = StageObject.Cell;

        base.EndOfTurn();
    }

    /// <summary>
    /// Freezes the wolf's own cell on each stop; requireGoodGuy is false because the wolf occupies
    /// it, and the tile joins this wolf's destroy list.
    /// </summary>
    public override void StoppedMoving()
    {
        AddSlowEffectToCell(StageObject.Cell, this, false);
        base.StoppedMoving();
    }

    /// <summary>
    /// Nothing happens during combat setup, for a null cell, for a cell already in
    /// IceTerrainCellEffect.IceCells, or for a cell with an AvoidCell whose object name contains
    /// ReturnToCinder. With requireGoodGuy true, the cell must be empty or hold a good guy. When
    /// obj is given, the tile joins its DestroyWhenStageObjDestroyed list.
    /// </summary>
    public static void AddSlowEffectToCell(Cell cell, BaseClass obj = null, bool requireGoodGuy = true)
    {
        // Find returns null when no ice effect covers the cell, and Unity's object-to-bool
        // conversion makes that false, so only unfrozen cells pass.
        if (!BasicEvent.IsEventSettingUpCombat && cell != null && !IceTerrainCellEffect.IceCells.Find(c => c.OurCell == cell))
        {
            bool isFine = true;
            // Scans every AvoidCell in the scene on each call.
            foreach (AvoidCell avoidCell in GameObject.FindObjectsOfType<AvoidCell>())
            {
                if (avoidCell != null && avoidCell.OurCell == cell)
                {
                    if (avoidCell.gameObject.name.Contains("ReturnToCinder"))
                    {
                        isFine = false;
                        break;
                    }
                }
            }

            if (isFine)
            {
                Unit unit = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(cell);
                if (unit == null || unit.CharacterClass.IsGoodGuy || !requireGoodGuy)
                {
                    // Spawned 15 units below the cell's position and parented to the cell.
                    GameObject tile = MonoBehaviour.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/GeneralEffects/FrozenTerrain.prefab"), cell.transform.position - new Vector3(0f, 15f, 0f), Quaternion.identity, cell.transform);
                    tile.GetComponent<IceTerrainCellEffect>().OurCell = cell;
                    if (obj != null)
                    {
                        obj.DestroyWhenStageObjDestroyed.Add(tile);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Corrupted and Diseased names spawn the first EffectPrefabs entry as a corrupted or miasma
    /// tile on the target's cell. Other variants double the returned damage against a frozen
    /// target, so 12 becomes 24. An unfrozen target instead gets its cell iced, with the tile tied
    /// to the target and no side check.
    /// </summary>
    public float IceClawCallback(BaseClass target, bool didWeCrit, float damageTotal)
    {
        if (VariantOfSameTypeName == "CorruptedHoarwulf")
        {
            UnityEngine.Object.Instantiate(StageObject.EffectPrefabs[0], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform).GetComponent<CorruptedTile>().OurCell = target.StageObject.Cell;
        }
        else if (VariantOfSameTypeName == "DiseasedHoarwulf")
        {
            UnityEngine.Object.Instantiate(StageObject.EffectPrefabs[0], target.StageObject.Cell.transform.position, Quaternion.identity, target.StageObject.Cell.transform).GetComponent<MiasmaTile>().OurCell = target.StageObject.Cell;
        }
        else
        {
            if (target.HasDebuff(ResistType.FREEZE))
            {
                damageTotal *= 2f;
            }
            else
            {
                AddSlowEffectToCell(target.StageObject.Cell, target, requireGoodGuy: false);
            }
        }

        return damageTotal;
    }

    /// <summary>
    /// Marks each member that GetCurrentAliveParty returns with a DebuffMarked built with 5, then
    /// brings two YoungHoarwulf into combat from one random side.
    /// </summary>
    public void SummonCallback(SimpleSkillWithCallback s, BaseClass caster, BaseClass target)
    {
        foreach (BaseClass character in PartyManager.Instance.GetCurrentAliveParty(false, true))
        {
            character.AddDebuff(new DebuffMarked(character, null, 5));
        }

        string dir = "";
        // The int overload excludes 4, giving 0 to 3; case 3 and default share the right side.
        int ran = UnityEngine.Random.Range(0, 4);
        switch (ran)
        {
            case 0:
                {
                    dir = "left";
                    break;
                }
            case 1:
                {
                    dir = "down";
                    break;
                }
            case 2:
                {
                    dir = "up";
                    break;
                }
            case 3:
            default:
                {
                    dir = "right";
                    break;
                }
        }

        for (int i = 0; i < 2; i++)
        {
            QuestAndDialogueLoader.Instance.AddNpcDuringCombat("YoungHoarwulf", dir);
        }
    }

    /// <summary>
    /// Fixed scores rank Frostcall (5) and PackHunt (4) above the default 1. Howl scores one point
    /// per neighbouring opponent below 65% HP, so neighbours at 50% and 80% score 1.
    /// </summary>
    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "FrostBreath")
        {
            return TioAiFlow.CellValueForArcInFrontOf(skill, cell, target, true);
        }
        else if (skill.IdName == "Frostcall")
        {
            return 5.0f;
        }
        else if (skill.IdName == "PackHunt")
        {
            return 4.0f;
        }
        else if (skill.IdName == "howl")
        {
            float val = 0;
            foreach (Unit u in cell.GetNeighbourOpponents(false, StageObject.Cell))
            {
                if (u.CharacterClass.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 0.65f)
                {
                    val++;
                }
            }
            return val;
        }

        return 1;
    }

    /// <summary>
    /// Dire wants Frostcall once at least two ice tiles hold good guys. Dire and Corrupted want
    /// PackHunt at 75% HP or less, and Adult and Corrupted always want howl. FrostBreath and
    /// IceClaw are appended for every variant.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi()
    {
        List<AiCombatDesire> desires = new List<AiCombatDesire>();

        if (VariantOfSameTypeName == "DireHoarwulf")
        {
            int icyCells = 0;
            foreach (IceTerrainCellEffect c in IceTerrainCellEffect.IceCells)
            {
                Unit u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(c.OurCell);
                if (u != null && u.CharacterClass.IsGoodGuy)
                    icyCells++;
            }

            if (icyCells >= 2)
            {
                desires.Add(new AiCombatDesire(AiCombatDesireType.BuffUnit, GetSkillById("Frostcall"), 1f));
            }
        }

        if (VariantOfSameTypeName == "DireHoarwulf" || VariantOfSameTypeName == "CorruptedHoarwulf")
        {
            if (GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) <= 0.75f)
            {
                desires.Add(new AiCombatDesire(AiCombatDesireType.SummonUnit, GetSkillById("PackHunt"), 1f));
            }
        }

        if (VariantOfSameTypeName == "AdultHoarwulf" || VariantOfSameTypeName == "CorruptedHoarwulf")
        {
            desires.Add(new AiCombatDesire(AiCombatDesireType.SummonUnit, GetSkillById("howl"), 1f));
        }

        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("FrostBreath"), 1f));
        desires.Add(new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("IceClaw"), 1f));

        return desires;
    }
}
