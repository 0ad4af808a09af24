/*
 * A hazard tile that, when triggered, removes its warning object and spawns a reinforcement enemy
 * on the prepared cell. The enemy faces the first living party member, is marked as having acted
 * this round, takes the configured point worth and forced traits, and starts at full HP. Bosses
 * spawned without forced traits get random traits chosen by variant and difficulty, plus one
 * immunity trait. Any exception is logged rather than raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReinforcementTileHazard : HazardTileBase
{
    public SpawnInEnemies SpawnDetails;

    public override void TriggerHazard()
    {
        base.TriggerHazard();
        try
        {
            if (SpawnDetails.SpawnInWarningObject != null)
            {
                // The warning obstacle is detached from its hex before destruction so the cell is
                // free for the spawn.
                CombatGridObstacle warningObstacle = SpawnDetails.SpawnInWarningObject.GetComponentInChildren<CombatGridObstacle>();
                if (warningObstacle != null)
                {
                    warningObstacle.SetHex(null);
                }
                UnityEngine.Object.Destroy(SpawnDetails.SpawnInWarningObject);
            }
            SpawnDetails.CellToSpawnIn.gameObject.SetActive(value: true);
            // With no living party member there is no one to face and nothing to fight, so nothing
            // is spawned.
            if (PartyManager.Instance.GetCurrentAliveParty().Count > 0)
            {
                BaseClass spawnedCharacter = CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(SpawnDetails.id, SpawnDetails.CellToSpawnIn, true, new List<CharacterTrait>(), SpawnDetails.VariantType);
                // Faces toward the first living party member by comparing x positions with the
                // spawn cell.
                spawnedCharacter.StageObject.SetFacing(PartyManager.Instance.GetCurrentAliveParty()[0].StageObject.transform.position.x > SpawnDetails.CellToSpawnIn.transform.position.x);
                if (SpawnDetails.NPC != null)
                {
                    spawnedCharacter.CharacterInfo.FirstName = SpawnDetails.NPC.Name;
                }
                // Listed as having acted this round so it does not take a turn in the round it
                // arrived.
                CombatEngineTIO.Instance.ActedThisRound.Add(spawnedCharacter);
                BaseEnemy spawnedEnemy = spawnedCharacter as BaseEnemy;
                spawnedEnemy.PointWorthFinal = SpawnDetails.PointWorthFinal;
                for (int i = 0; i < SpawnDetails.ForcedTraits.Count; i++)
                {
                    spawnedCharacter.AddTrait(SpawnDetails.ForcedTraits[i]);
                }
                // Sets current HP to the max so the enemy starts at full health after its traits
                // are added.
                spawnedCharacter.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = spawnedCharacter.GetSubStat(CharacterEnums.CharacterSubStats.HP).GetMaxHP();
                // Random traits are only given to bosses, and only when no forced traits were
                // given.
                if (SpawnDetails.ForcedTraits.Count == 0 && DynamicDataManager.Instance.CharacterConfig[spawnedCharacter.ClassName].IsBoss)
                {
                    if (SpawnDetails.VariantType == EnemyVariantType.Elite)
                    {
                        spawnedEnemy.Variant = EnemyVariantType.Elite;
                        // Elite bosses get 2 random traits on Adventurer and 4 on other presets.
                        spawnedEnemy.GiveRandomTraits((SystemsManager.Instance.DifficultyOptions.DifficultyPreset == DifficultyPresetEnum.Adventurer) ? 2 : 4);
                        spawnedEnemy.GiveImmunityTrait(1);
                    }
                    else
                    {
                        if (SystemsManager.Instance.DifficultyOptions.DifficultyPreset == DifficultyPresetEnum.Adventurer)
                        {
                            spawnedEnemy.GiveRandomTraits(1);
                        }
                        else
                        {
                            // On other presets the count follows dungeon difficulty: 1 gives 1
                            // trait, 2 gives 2, any other value gives 3.
                            int dungeonDifficulty = TioDungeons.Instance.DungeonDifficulty;
                            int traitCount = 3;
                            switch (dungeonDifficulty)
                            {
                                case 1:
                                    traitCount = 1;
                                    break;
                                case 2:
                                    traitCount = 2;
                                    break;
                            }
                            spawnedEnemy.GiveRandomTraits(traitCount);
                        }
                        spawnedEnemy.GiveImmunityTrait(1);
                    }
                }
            }
            UnityEngine.Object.Destroy(SpawnDetails.SpawnInWarningObject);
        }
        catch (Exception ex)
        {
            Debug.LogError("Problem with reinforcement spawning : " + ex.Message);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }
}
