using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hazard that, once triggered, swaps its warning marker for a spawned enemy in the marked cell.
/// </summary>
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
                CombatGridObstacle componentInChildren = SpawnDetails.SpawnInWarningObject.GetComponentInChildren<CombatGridObstacle>();
                if (componentInChildren != null)
                {
                    // Frees the warning object's hex before destroying it, so the grid does not
                    // keep a reference to a destroyed obstacle.
                    componentInChildren.SetHex(null);
                }
                UnityEngine.Object.Destroy(SpawnDetails.SpawnInWarningObject);
            }
            SpawnDetails.CellToSpawnIn.gameObject.SetActive(value: true);
            // With no living party member there is nothing for the spawn to face, so it is
            // skipped.
            if (PartyManager.Instance.GetCurrentAliveParty().Count > 0)
            {
                BaseClass baseClass = CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(SpawnDetails.id, SpawnDetails.CellToSpawnIn, true, new List<CharacterTrait>(), SpawnDetails.VariantType);
                // Faces toward the first living party member, going by which side of the spawn
                // cell they are on.
                baseClass.StageObject.SetFacing(PartyManager.Instance.GetCurrentAliveParty()[0].StageObject.transform.position.x > SpawnDetails.CellToSpawnIn.transform.position.x);
                if (SpawnDetails.NPC != null)
                {
                    baseClass.CharacterInfo.FirstName = SpawnDetails.NPC.Name;
                }
                // Marked as having acted, so the new enemy does not take a turn in the round it
                // appears.
                CombatEngineTIO.Instance.ActedThisRound.Add(baseClass);
                BaseEnemy baseEnemy = baseClass as BaseEnemy;
                baseEnemy.PointWorthFinal = SpawnDetails.PointWorthFinal;
                for (int i = 0; i < SpawnDetails.ForcedTraits.Count; i++)
                {
                    baseClass.AddTrait(SpawnDetails.ForcedTraits[i]);
                }
                // Starts at full HP once any trait changes to max HP are applied.
                baseClass.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = baseClass.GetSubStat(CharacterEnums.CharacterSubStats.HP).GetMaxHP();
                // Random traits go only to bosses without forced traits; elites get 4, or 2 on
                // Easy, plus one immunity.
                if (SpawnDetails.ForcedTraits.Count == 0 && DynamicDataManager.Instance.CharacterConfig[baseClass.ClassName].IsBoss)
                {
                    if (SpawnDetails.VariantType == EnemyVariantType.Elite)
                    {
                        baseEnemy.Variant = EnemyVariantType.Elite;
                        baseEnemy.GiveRandomTraits((SystemsManager.Instance.DifficultyOptions.DifficultyPreset == DifficultyPresetEnum.Adventurer) ? 2 : 4);
                        baseEnemy.GiveImmunityTrait(1);
                    }
                    else
                    {
                        if (SystemsManager.Instance.DifficultyOptions.DifficultyPreset == DifficultyPresetEnum.Adventurer)
                        {
                            baseEnemy.GiveRandomTraits(1);
                        }
                        else
                        {
                            int dungeonDifficulty = TioDungeons.Instance.DungeonDifficulty;
                            // Outside Easy: dungeon difficulty 1 gives 1 trait, 2 gives 2, any
                            // other value gives 3.
                            int num = 3;
                            switch (dungeonDifficulty)
                            {
                                case 1:
                                    num = 1;
                                    break;
                                case 2:
                                    num = 2;
                                    break;
                            }
                            baseEnemy.GiveRandomTraits(num);
                        }
                        baseEnemy.GiveImmunityTrait(1);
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
