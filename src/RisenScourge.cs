/*
 * Defines a melee undead enemy. Its constructor registers five skills, and private callbacks carry
 * out their effects when they land. Pulverize debuffs its target. Nightmare puts a target to sleep
 * and chains a fear when the sleep ends. The two Bone Yard skills spawn destructible obstacle
 * prefabs, one set around the scourge and one around a target. When a Bone Yard hex holds a party
 * member, a coroutine holds an end-of-round block, knocks the unit back, and then either places
 * the obstacle or destroys it and gives the hex back to the unit. ConsiderTargetViabilityFromCell
 * scores cells per skill id, and DoCombatAi lists the skills to try, adding Nightmare only on a
 * random roll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RisenScourge : BaseEnemy
{
    public override FModEvents BasicWeaponSfx => FModEvents.GenericSwing;

    /// <summary>
    /// The skill ids given here ("BoneYard", "BoneYardCircle", "NightmareScourge") are looked up by
    /// string in ConsiderTargetViabilityFromCell or DoCombatAi, so renaming an id must be mirrored
    /// there.
    /// </summary>
    public RisenScourge() : base ()
    {
        mIsGoodGuy = false;
        Type = EnemyType.MELEE;
        CanBleed = false;
        RemoveFromTurnOrderOnDeath = false;
        MainDamageType = ResistType.SLASHING;

        DataSubCategory = "Risen/";

        WeaponAttack weaponAttack = new WeaponAttack((BaseClass)this);
        // Pulverize is also set as the attack of opportunity skill.
        AttackOfOpportunitySkill = weaponAttack;
        weaponAttack.InitWeaponAttack(ResistType.SLASHING, "Pulverize", "", 1f, 0f, FModEvents.RisenScourgePulverize, "", 1, "Attack1"
            , null
            , PulverizeCallback);
        mSkills.Add(weaponAttack);

        SimpleSkillWithCallback boneyard = new SimpleSkillWithCallback("BoneYard", this);
        boneyard.InitWeaponAttack(ResistType.NONE, "Bone Yard", "", 0f, FModEvents.RisenScourgeBoneYard, "", 1, "Attack0"
            , BoneyardCallback, SkillTypeClassification.MELEE_DMG, null, 0f);
        boneyard.CanWeCrit = false;
        boneyard.ShowTargettingOnCell = false;
        boneyard.PanToTargetOnUse = false;
        boneyard.CooldownRounds = 3;
        mSkills.Add(boneyard);

        SimpleSkillWithCallback circle = new SimpleSkillWithCallback("BoneYardCircle", this);
        circle.InitWeaponAttack(ResistType.NONE, "Bone Yard", "", 0f, FModEvents.RisenScourgeBoneYard, "", 4, "Attack0"
            , BoneyardCircleCallback, SkillTypeClassification.MELEE_DMG, null, 0f);
        circle.CanWeCrit = false;
        circle.ShowTargettingOnCell = false;
        circle.PanToTargetOnUse = false;
        circle.CooldownRounds = 3;
        mSkills.Add(circle);

        mSkills.Add(new AbilityRisenScourgeBoneSeeker(this));

        SimpleSkillWithCallback nightmare = new SimpleSkillWithCallback("NightmareScourge", this);
        nightmare.InitWeaponAttack(ResistType.NONE, "Nightmare", "", 0f, FModEvents.RisenScourgeNightmare, "", 1, "Attack0"
            , NightmareCallback, SkillTypeClassification.SPELL_DMG, null, 0f);
        nightmare.CanWeCrit = false;
        nightmare.CooldownRounds = 3;
        mSkills.Add(nightmare);

        ClassName = "RisenScourge";
        ClassDescription = "<elementdark>Undead</elementdark> Risen";
        PreferredCol = CombatPositionCol.FRONT;
        BlockDodgeSoundEffect = FModEvents.DodgeSound;
        DeathCry = FModEvents.RisenScourgeDeath;
    }

    /// <summary>
    /// BoneSeeker asks for a preferred distance of 5; every other skill falls back to the base
    /// preference.
    /// </summary>
    public override int GetPreferredDistance(BaseSkill skill)
    {
        if (skill is AbilityRisenScourgeBoneSeeker)
            return 5;

        return base.GetPreferredDistance(skill);
    }

    /// <summary>
    /// Applies sundered armor and decay even when damageDealt is zero, unlike the skeleton bash,
    /// which checks for damage first. Returns the damage unchanged.
    /// </summary>
    private float PulverizeCallback(BaseClass target, bool didWeCrit, float damageDealt)
    {
        target.AddDebuff(new DebuffSunderedArmor(target, null, 1, 20f));
        var d = new DebuffDecay(target, null, 99);
        target.AddDebuff(d);

        return damageDealt;
    }

    /// <summary>
    /// Spawns the scourge's first effect prefab at the target and drains 10 spirit. It then puts
    /// the target to sleep for 2, with the scourge as secondary character, which
    /// SleepFinishedCallback passes on to the fear.
    /// </summary>
    private void NightmareCallback(SimpleSkillWithCallback skill, BaseClass caster, BaseClass target)
    {
        var eff = GameObject.Instantiate(StageObject.EffectPrefabs[0]);
        eff.transform.position = target.StageObject.transform.position;
        target.ModifySpirit(-10, true);
        var d = new DebuffSleep(target, caster, 2);
        d.FinishedCallback = SleepFinishedCallback;
        target.AddDebuff(d);
    }

    /// <summary>
    /// A fear lasting 2 follows only if the sleep ran its course, the sleeper is not knocked down,
    /// and it can be feared. The fear keeps the sleep's secondary character.
    /// </summary>
    private void SleepFinishedCallback(bool ranItsCourse, DebuffBase debuff)
    {
        if (ranItsCourse && !debuff.Character.IsKnockedDown && debuff.Character.CanBeFeared)
        {
            var feard = new DebuffFear(debuff.Character, debuff.SecondaryCharacter, 2);
            debuff.Character.AddDebuff(feard);
        }
    }

    /// <summary>
    /// Fills each free valid hex around the target with a Bone Yard obstacle of 2 health that
    /// self-destructs after 99 rounds. Occupied hexes get nothing, and no damage is dealt. Example:
    /// a target with six neighbours, two of them taken, gets four obstacles.
    /// </summary>
    private void BoneyardCircleCallback(SimpleSkillWithCallback skill, BaseClass caster, BaseClass target)
    {
        var validCells = target.StageObject.Cell.GetValidCellNeighbours();
        for (int i = 0; i < validCells.Count; ++i)
        {
            Cell c = validCells[i];
            if (c != null && c.ValidHexInCombat && !c.IsTaken)
            {
                var g = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/Boneyard/Boneyard.prefab"), c.transform.position, Quaternion.identity, TioDungeons.Instance.CurrentCombatTile.transform);
                var cg = g.GetComponent<CombatGridObstacle>();
                cg.DestructionSound = FModEvents.RocksFalling;
                cg.SelfDestructOnPlayerDeath = this;
                cg.SelfDestructInNumRounds = 99;
                cg.SetHealth(2);
                cg.SetHex(c as MyHexagon);
            }
        }
    }

    /// <summary>
    /// Works from the scourge's own cell, not the target's, and considers only these four diagonal
    /// neighbours. These are the same four directions that ConsiderTargetViabilityFromCell rewards
    /// for "BoneYard".
    /// </summary>
    private void BoneyardCallback(SimpleSkillWithCallback skill, BaseClass caster, BaseClass target)
    {
        var dirs = new HexDirection[4] {
        HexDirection.UP_RIGHT,
        HexDirection.UP_LEFT,
        HexDirection.DOWN_LEFT,
        HexDirection.DOWN_RIGHT };

        var cells = new List<Cell>();
        foreach (var d in dirs)
            cells.Add(StageObject.Cell.GetCelInDirection((int)d));

        // A hex already carrying any of these effected tile types is skipped, so a Bone Yard is
        // not laid over an exit, trap or other listed tile.
        var tileTypes = new List<EffectedTileType>() { EffectedTileType.ExitCell, EffectedTileType.Hazard, EffectedTileType.IceWall, EffectedTileType.PlankTrap, EffectedTileType.PullOfTheVoid, EffectedTileType.SnowPit, EffectedTileType.SpectralBlade, EffectedTileType.StunGrenade, EffectedTileType.TarPit, EffectedTileType.TrapTile, EffectedTileType.VoidBreach };
        var ets = CombatEngineTIO.Instance.GetEffectedTilesByTypes(tileTypes);

        for (int i = 0; i < cells.Count; ++i)
        {
            Cell c = cells[i];
            if (c != null && c.ValidHexInCombat)
            {
                var u = CombatEngineTIO.Instance.CellGrid.GetUnitOfCell(c);
                // Empty hexes and hexes holding a party member qualify. A hex holding another
                // enemy, or marked taken with no unit found, is skipped.
                if (!c.IsTaken || (c.IsTaken && u != null && u.CharacterClass.IsGoodGuy))
                {
                    var et = ets.Find((d) => d != null && d.OurCell == c);
                    if (et == null)
                    {
                        // Damage is applied to the hex before the obstacle exists, so a party
                        // member standing there is hit before any push.
                        skill.ApplyDmgToTarget(1f, c);

                        var g = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/Combat/CharacterAbilities/Enemies/Boneyard/Boneyard.prefab"), c.transform.position, Quaternion.identity, TioDungeons.Instance.CurrentCombatTile.transform);
                        var cg = g.GetComponent<CombatGridObstacle>();
                        cg.DestructionSound = FModEvents.RocksFalling;
                        cg.SelfDestructOnPlayerDeath = this;
                        // These obstacles expire after 3 rounds, unlike the 99 of the circle
                        // variant, and their health is not set here.
                        cg.SelfDestructInNumRounds = 3;

                        if (u != null)
                        {
                            // The unit still holds the hex, so placement is left to pushBack,
                            // which first tries to move the unit off it.
                            SystemsManager.Instance.StartChildCoroutine(pushBack(u, cg, c));
                        }
                        else
                        {
                            cg.SetHex(c as MyHexagon);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds an end-of-round block named "boneyard" for the whole sequence and releases it as the
    /// final step. The waits of 0.15 s, 0.5 s and 0.15 s pace the knockback and cleanup.
    /// </summary>
    private IEnumerator pushBack(Unit u, CombatGridObstacle cgo, Cell c)
    {
        var id = CombatEngineTIO.Instance.AddEndOfRoundBlock("boneyard");
        yield return new WaitForSeconds(0.15f);
        // Knockback is relative to the scourge's cell with a distance of 1. A false result is
        // taken to mean the unit stayed on the hex, so the obstacle must be removed.
        bool destroyit = !u.CharacterClass.StageObject.KnockbackCharacter(StageObject.Cell, 1, 0, false);
        yield return new WaitForSeconds(0.5f);
        if (destroyit)
        {
            // The huge damage destroys the obstacle outright; after a short wait the hex is handed
            // back to the unit that stayed on it.
            cgo.TakeDamage(1000000f, null);
            yield return new WaitForSeconds(0.15f);
            c.SetOccupiedObject(u);
        }
        else
        {
            // The unit was moved, so the obstacle now claims the hex it left.
            cgo.SetHex(c as MyHexagon);
        }

        CombatEngineTIO.Instance.RemoveEndOfRoundBlock(id);
    }

    /// <summary>
    /// Scores a candidate cell for the AI by skill id. Any id not handled below returns a neutral
    /// 1.
    /// </summary>
    public override float ConsiderTargetViabilityFromCell(BaseSkill skill, Cell cell, BaseClass target)
    {
        if (skill.IdName == "BoneSeeker")
        {
            // Walks up to skill.Range cells toward the target, starting with the candidate cell
            // itself, and counts cells holding a living party member. Each counts 1.5, so two
            // party members in line score 3.0.
            var d = Hexagon.GetHexDirection(cell, target.StageObject.Cell);

            var checkCell = cell;
            var enemyInStraight = 0;
            for (int i = 0; i < skill.Range; ++i)
            {
                var party = PartyManager.Instance.GetCurrentAliveParty();
                foreach (var pm in party)
                {
                    if (pm.StageObject.Cell == checkCell)
                    {
                        ++enemyInStraight;
                        break;
                    }
                }

                if (checkCell == null)
                    break;

                checkCell = checkCell.GetCelInDirection(d);
            }

            return enemyInStraight * 1.5f;
        }
        else if (skill.IdName == "BoneYardCircle")
        {
            // Any party member beside the target vetoes the circle with 0. Otherwise each free
            // neighbour adds 1, so four free neighbours with no party member adjacent score 4.
            var validCells = target.StageObject.Cell.GetValidCellNeighbours();
            float vScore = 0f;
            foreach (var c in validCells)
            {
                if (c.Unit != null && c.Unit.CharacterClass.IsGoodGuy)
                    return 0f;
                else if (!c.IsTaken)
                    vScore += 1f;
            }

            return vScore;
        }
        else if (skill.IdName == "BoneYard")
        {
            // Checks units around the candidate cell. A party member on one of the four diagonals
            // adds 2, and one on another side adds 0.35. A non-party unit on a diagonal subtracts
            // 2. Example: two party members and one ally on diagonals give 2 + 2 - 2 = 2.
            var validCells = cell.GetValidCellNeighboursWithUnits();
            float vScore = 0f;
            foreach (var c in validCells)
            {
                var checkDir = Hexagon.GetHexDirection(cell, c);
                bool isTraightJunk = checkDir == HexDirection.UP_LEFT || checkDir == HexDirection.UP_RIGHT || checkDir == HexDirection.DOWN_LEFT || checkDir == HexDirection.DOWN_RIGHT;
                if (c.Unit.CharacterClass.IsGoodGuy)
                {
                    if (isTraightJunk)
                        vScore += 2f;
                    else
                        vScore += 0.35f;
                }
                else if (isTraightJunk)
                {
                    vScore -= 2f;
                }
            }
            return vScore;
        }

        return 1f;
    }

    /// <summary>
    /// Returns desires in a fixed order, with Nightmare inserted before Pulverize only when the
    /// roll passes.
    /// </summary>
    public override List<AiCombatDesire> DoCombatAi()
    {
        var returnVal = new List<AiCombatDesire>();

        var desire = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("BoneYardCircle"));
        returnVal.Add(desire);

        desire = new AiCombatDesire(AiCombatDesireType.RangeAttack, GetSkillById("BoneSeeker"));
        returnVal.Add(desire);

        // Integer Random.Range returns 0 to 99, so the test passes for 26 of 100 values, about a
        // 26% chance per call.
        if (UnityEngine.Random.Range(0, 100) <= 25)
        {
            desire = new AiCombatDesire(AiCombatDesireType.SpellAttack, GetSkillById("NightmareScourge"));
            returnVal.Add(desire);
        }

        desire = new AiCombatDesire(AiCombatDesireType.MeleeAttack, GetSkillById("Pulverize"));
        returnVal.Add(desire);

        return returnVal;
    }
}
