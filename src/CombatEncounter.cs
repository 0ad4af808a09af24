/*
 * Builds and runs one enemy encounter: SetBattle turns a BattleEncounter's enemy list into spawned
 * enemies by spending a point budget. The budget comes from dungeon difficulty, the game's
 * difficulty mode and tile settings. Some picks become elite or veteran variants, and any beyond
 * the up-front limit are queued as timed reinforcements. Bosses are generated first and their
 * points count toward the total, then standard enemies are drawn at random, elites are spread
 * through the spawn order, and every spawned enemy is initialised. ManuallyTriggerCombat hands the
 * encounter to the combat engine and rolls loot into Rewards, while MakeEnemiesWalkToTheirCells
 * seats each enemy on a free grid cell. SetBattle must run before the trigger methods, since they
 * use mBattle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using TIO;
using TIO.Quests;
using UnityEngine;
using Random = UnityEngine.Random;

public class CombatEncounter : MonoBehaviour
{

    /// <summary>
    /// Every enemy spawned for the opening wave, bosses included; queued reinforcements are never
    /// added here, so its count is what the up-front limit is checked against.
    /// </summary>
    public List<BaseEnemy> mEnemies = new List<BaseEnemy>();
    /// <summary>
    /// Starts at the enum's Count value and is replaced in Awake by the regional battle music.
    /// </summary>
    private FModEvents MusicForBattle = FModEvents.Count;
    public string    OnLastEnemyKilled           { get; set; } = "";
    public string    PostBattleEvent             { get; set; }
    public string    PostBattleLossEvent         { get; set; }
    public bool      CustomEnemyPositions        = true;
    public bool      IsActive                    { get { return mActive; } }
    private bool     mActive                     = true;
    public List<string> Rewards = new List<string>();

    public void SetMusic(FModEvents music)
    {
        MusicForBattle = music;
    }

    public FModEvents GetMusic()
    {
        return MusicForBattle;
    }
    
    /// <summary>
    /// Records the enemy's unique id in the grid cell, indexed as [column, row], the same order
    /// GetCombatPos reads back.
    /// </summary>
    private void SetCombatPosition(BaseClass character, CombatPositionCol col, CombatPositionRow row)
    {
        mCombatPositions[(int)col, (int)row] = character.UNIQUE_ID.Value;
    }
    
    /// <summary>
    /// Scans row by row and returns the first match as {column, row}, or {-1, -1} when the id is in
    /// no cell.
    /// </summary>
    public int[] GetCombatPos(ShortGuid guid)
    {
        for(int r = 0; r < 3; r++)
        {
            for (int c = 0; c < 3; c++)
            {
                if(mCombatPositions[c, r] == guid.Value)
                {
                    return new int[2] { c, r };
                }
            }
        }

        return new int[2] { -1, -1 };
    }
    
    /// <summary>
    /// 3x3 grid of enemy unique ids indexed [column, row]; it is only filled by
    /// ConfigureEnemyPositions when CustomEnemyPositions is false.
    /// </summary>
    private string[,] mCombatPositions = new string[,]
    {
         { "", "", "" },
         { "", "", "" },
         { "", "", "" }
    };

    private CombatEngine        mCombatEngine;
    public  BattleEncounter     mBattle;
    public CombatEncounterGoal  CombatGoal;

    /// <summary>
    /// Static, so it is shared by every encounter; SetBattle resets it to false at the end.
    /// </summary>
    public static bool AllowDifficultyAdjusting = false;
    public static int ExtraUnits = 0;
    /// <summary>
    /// Scales the max, elite and veteran budgets after all other multipliers; for example 0.5
    /// halves a 20-point budget to 10.
    /// </summary>
    public float      EncounterPointPercentage = 1f;
    public bool       AllowReinforcements = true;
    public string     ForcedReinforcementLocation = "";
    /// <summary>
    /// Values of zero or below leave the difficulty-based up-front count in place; any positive
    /// value replaces it outright.
    /// </summary>
    public int        UpFrontOverride = -1;
    public int        ExtraEncounterPoints = 0;
    
    private void Awake()
    {
        // Requires an object tagged "Systems" carrying a CombatEngine when this component wakes.
        mCombatEngine = GameObject.FindGameObjectWithTag("Systems").GetComponent<CombatEngine>();

        var battleMusic = FModSounds.Instance.GetRegionalSpecificBattleMusic() ;
        SetMusic(battleMusic);
    }

    /// <summary>
    /// Guards SetEncounterRewards so loot is rolled once per encounter even if the method is called
    /// again.
    /// </summary>
    private bool RewardsSet = false;
    
    /// <summary>
    /// Stops the battle from starting again and, unless the game just ended or the caller
    /// suppresses it, spawns the post-combat screen and hands it this encounter.
    /// </summary>
    public void SetFinished(bool showEndOfCombatScreen = true)
    {
        mBattle.battleEnabled = false;
        if (!SystemsManager.Instance.JustHitGameOver && showEndOfCombatScreen)
        {
            var ui = Instantiate(CombatEngineTIO.Instance.PostCombatScreenPrefab, Vector3.zero, Quaternion.identity).GetComponent<PostCombatUI>();
            ui.SetEncounter(this);
        }
    }

    /// <summary>
    /// Builds the enemy roster in a fixed order: point budgets, boss generation, then either the
    /// event-defined group or a random draw, elite spacing, spawning or queuing, Init, boss fix-ups
    /// and grid placement. DungeonDifficulty is 1-based and every per-difficulty config array is
    /// read at DungeonDifficulty minus one.
    /// </summary>
    public void SetBattle(ref BattleEncounter battle, bool useEventDefinedEnemies = false)
    {
        Debug.Log("CombatEncounter::SetBattle");
        mBattle = battle;
        
        // Tile rewards are copied into Rewards now, before the random loot that
        // SetEncounterRewards adds later.
        Rewards.AddRange(new List<string>(TioDungeons.Instance.CurrentCombatTile.mTileObject.combatRewards));
        
        var currentCachedQuest = PartyManager.Instance.CurrentCachedQuest;

        int curDifficulty = TioDungeons.Instance.DungeonDifficulty;
        
        // Splits the battle's ids into non-boss and boss lists using the IsBoss flag in each
        // enemy's character config; duplicates stay in both lists.
        List<EnemyIds> standardEnemies = new List<EnemyIds>(battle.EnemyIds);
        standardEnemies.RemoveAll(d => DynamicDataManager.Instance.CharacterConfig[d.ToString()].IsBoss);
        List<EnemyIds> bossEnemies = new List<EnemyIds>(battle.EnemyIds);
        bossEnemies.RemoveAll(d => !DynamicDataManager.Instance.CharacterConfig[d.ToString()].IsBoss);
        
        float maxPoints = 0;
        float elitePoints = 0;
        float veteranPoints = 0;

        var diffLowerOneForIndex = curDifficulty - 1;
        // These chained assignments also write maxPoints, but both values are overwritten by the
        // prologue or CombatPoints read just below; only elitePoints and veteranPoints keep these
        // values.
        elitePoints = maxPoints = DynamicDataManager.Instance.MiscConfigData.CombatPointsReservedForElites[diffLowerOneForIndex];
        veteranPoints = maxPoints = DynamicDataManager.Instance.MiscConfigData.CombatPointsReservedForVeterans[diffLowerOneForIndex];
        
        // Prologue budget applies only at difficulty 1 while the guild roster has fewer than five
        // members.
        if (GuildManager.Instance.GetRoster().Count < 5 && curDifficulty == 1)
        {
            maxPoints = DynamicDataManager.Instance.MiscConfigData.CombatPointsPrologue;
        }
        else
        {
            maxPoints = DynamicDataManager.Instance.MiscConfigData.CombatPoints[diffLowerOneForIndex];
        }

        if (TioDungeons.Instance.NotInADungeon)
        {
            maxPoints *= DynamicDataManager.Instance.MiscConfigData.OverworldPointsMultiplier;
            elitePoints *= DynamicDataManager.Instance.MiscConfigData.OverworldPointsMultiplier;
            veteranPoints *= DynamicDataManager.Instance.MiscConfigData.OverworldPointsMultiplier;
        }

        // The boss bonus is added before the difficulty-mode, time-mod and percentage multipliers,
        // so it is scaled by them as well.
        if (bossEnemies.Count > 0)
        {
            maxPoints += DynamicDataManager.Instance.MiscConfigData.BossPointsIncrease[diffLowerOneForIndex];
        }

        int numTraitsPerNonBossElite = 0;
        // Overworld encounters add an extra up-front count on top of the base; a tile flagged for
        // reduced enemies replaces the whole sum, overworld extra included.
        int maxEnemiesUpFront = DynamicDataManager.Instance.MiscConfigData.EnemiesPerEncounterUpfront[diffLowerOneForIndex] +
                                (TioDungeons.Instance.NotInADungeon ? DynamicDataManager.Instance.MiscConfigData.OverworldExtraEnemiesPerEncounterUpFront[diffLowerOneForIndex] : 0);
        var tileSettings = TioDungeons.Instance.GetCurrentTileSettingsDetails();
        if (tileSettings != null)
        {
            if (tileSettings.ReducedEnemiesPerEncounter)   
            {
                maxEnemiesUpFront = DynamicDataManager.Instance.MiscConfigData.EnemiesPerEncounterUpfrontReduced[diffLowerOneForIndex];
            }
        }
        
        if (UpFrontOverride > 0)
        {
            maxEnemiesUpFront = UpFrontOverride;
        }

        int maxReinfocementsEachRound = DynamicDataManager.Instance.MiscConfigData.EnemiesPerReinforcement[diffLowerOneForIndex];
        int firstRoundReinforcements = DynamicDataManager.Instance.MiscConfigData.FirstReinforcementsRound[diffLowerOneForIndex];
        int roundsBetweenReinforcements = DynamicDataManager.Instance.MiscConfigData.RoundsBetweenReinforcements[diffLowerOneForIndex];
        // Counts reinforcements queued into the current reinforcement round; see the scheduling
        // step in the spawn loop.
        int currentReinforcementAmountPerRound = 0;

        // Any mode outside these three cases leaves all three budgets unscaled.
        switch (SystemsManager.Instance.DifficultyOptions.EncounterDifficulty)
        {
            case EncounterDifficultyMode.EASY:
                maxPoints *= DynamicDataManager.Instance.MiscConfigData.EasyDifficultyMultiplier;
                elitePoints *= DynamicDataManager.Instance.MiscConfigData.EasyDifficultyMultiplier;
                veteranPoints *= DynamicDataManager.Instance.MiscConfigData.EasyDifficultyMultiplier;
                break;
            case EncounterDifficultyMode.NORMAL:
                maxPoints *= DynamicDataManager.Instance.MiscConfigData.MediumDifficultyMultiplier;
                elitePoints *= DynamicDataManager.Instance.MiscConfigData.MediumDifficultyMultiplier;
                veteranPoints *= DynamicDataManager.Instance.MiscConfigData.MediumDifficultyMultiplier;
                break;
            case EncounterDifficultyMode.HARD:
                maxPoints *= DynamicDataManager.Instance.MiscConfigData.HardDifficultyMultiplier;
                elitePoints *= DynamicDataManager.Instance.MiscConfigData.HardDifficultyMultiplier;
                veteranPoints *= DynamicDataManager.Instance.MiscConfigData.HardDifficultyMultiplier;
                break;
        }
        
        // The time modifier multiplies only maxPoints, so the extra budget goes to normal enemies
        // once the elite and veteran thresholds are passed.
        if (TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.ENEMY_REINFORCEMENTS))
        {
            var timeMod = TioDungeons.Instance.MapManager.DungeonTime.GetTimeMod(TimePartyModEnum.ENEMY_REINFORCEMENTS);
            if (timeMod != null)
            {
                // add more enemies along to the group
                maxPoints *= timeMod.Value;
            }
        }
        
        bool shouldGiveTraits = false;
        // When the event marks this as a boss fight but no configured boss is present, the first
        // event enemy is promoted to boss.
        if (NpcEventManager.Instance.CurrentEvent != null && 
            NpcEventManager.Instance.CurrentEvent.EnemyEncounterData != null && 
            NpcEventManager.Instance.CurrentEvent.EnemyEncounterData.isBossEncounter &&
            bossEnemies.Count == 0)
        {
            shouldGiveTraits = true;
            // turn the first enemy into a boss
            EnemyIds forcedBoss = NpcEventManager.Instance.CurrentEvent.EnemyEncounterData.enemies[0];
            
            bossEnemies.Add(forcedBoss);
            // The promoted id leaves the battle and every copy of it leaves the standard pool, so
            // it is not drawn again as a regular enemy.
            mBattle.RemoveEnemyId(forcedBoss);
            standardEnemies.RemoveAll(d => d == forcedBoss);
        }
        
        maxPoints *= EncounterPointPercentage;
        elitePoints *= EncounterPointPercentage;
        veteranPoints *= EncounterPointPercentage;
        
        // Set Encounters Here
        mBattle.ShuffleEnemies();

        ExtraUnits = 0;
        List<BaseEnemy> bossEnemiesGenerated = new List<BaseEnemy>();
        List<BaseEnemy> eliteEnemiesGenerated = new List<BaseEnemy>();
        float pointsTotal = 0;
        int tries = 0;

        // Bosses are spawned before standard enemies, so their points count toward pointsTotal and
        // they take up-front slots first.
        for (int cI = 0; cI < bossEnemies.Count; cI++)
        {
            CombatEngineTIO.Instance.IsBossEncounter = true;
            EnemyIds bossId = bossEnemies[cI];

            float encounterValue = 0;
            bool shouldBeElite = false;
            // encounterValue is always zero at this point, so each boss is worth its configured
            // EncounterValue before any scaling.
            if (encounterValue <= 0)
            {
                encounterValue = DynamicDataManager.Instance.CharacterConfig[bossId.ToString()].EncounterValue; 
            }
            
            BaseEnemy ai = Utility.AddEnemyToObject(null, bossId, false, EnemyVariantType.Normal, false);
            // Only the first boss of a promoted encounter takes this path; clearing the flag stops
            // later bosses from being converted too.
            if(shouldGiveTraits)
            {
                shouldGiveTraits = false;
                bossEnemiesGenerated.Add(ai);
                
                // worth 150% of its value
                encounterValue *= 1.5f;
                ai.MakeNonBossIntoBossTypeEnemy();
            }
            // With easing on, bosses get two fixed traits in place of forced or random ones.
            if(SystemsManager.Instance.DifficultyOptions.IsEasingEnabled)
            {
                ai.AddTrait(CharacterTrait.Backstabber);
                ai.AddTrait(CharacterTrait.FreezeImmune);
            }
            else if(shouldBeElite)
            {
                ai.Variant = EnemyVariantType.Elite;
                if (QuestAndDialogueLoader.Instance.ForcedBossTraits.Count > 0)
                {
                    foreach (var bossTrait in QuestAndDialogueLoader.Instance.ForcedBossTraits)
                    {
                        ai.AddTrait(bossTrait);
                    }
            
                    // Forced boss traits are consumed by the first boss that uses them, so later
                    // bosses in the same encounter fall back to random traits.
                    QuestAndDialogueLoader.Instance.ForcedBossTraits = new List<CharacterTrait>();
                }
                else
                {
                    ai.GiveRandomTraits(SystemsManager.Instance.DifficultyOptions.DifficultyPreset == DifficultyPresetEnum.Adventurer ? 2 : 4);
                    ai.GiveImmunityTrait(1);
                }

                encounterValue *= DynamicDataManager.Instance.MiscConfigData.ElitePointMultiplier;
            }
            else if (QuestAndDialogueLoader.Instance.ForcedBossTraits.Count > 0)
            {
                foreach (var bossTrait in QuestAndDialogueLoader.Instance.ForcedBossTraits)
                {
                    ai.AddTrait(bossTrait);
                }
            
                QuestAndDialogueLoader.Instance.ForcedBossTraits = new List<CharacterTrait>();
            }
            else
            {
                // Random boss trait count: 1 on the Adventurer preset, otherwise 1 at difficulty
                // 1, 2 at difficulty 2 and 3 at any higher difficulty, plus one immunity trait in
                // every case on this path.
                if (SystemsManager.Instance.DifficultyOptions.DifficultyPreset == DifficultyPresetEnum.Adventurer)
                {
                    ai.GiveRandomTraits(1);
                }
                else
                {
                    int numTraits = 3;
                    switch (curDifficulty)
                    {
                        case 1:
                            numTraits = 1;
                            break;
                        case 2:
                            numTraits = 2;
                            break;
                    }
                    
                    ai.GiveRandomTraits(numTraits);
                }
                ai.GiveImmunityTrait(1);
            }

            ai.PointWorthFinal = encounterValue;
            mEnemies.Add(ai);
            pointsTotal += encounterValue;

            // pointsTotal already includes the boss, so raising the elite threshold by the same
            // amount keeps the boss from using up the elite budget; for example elitePoints 10
            // with a 15-point boss gives a threshold of 25.
            if (!shouldBeElite)
            {
                elitePoints += encounterValue;
            }
        }

        QuestAndDialogueLoader.Instance.ForceDisableEliteBoss = true;
        
        // Event-defined groups spawn every standard enemy up front as Normal variants, with no
        // point check, no reinforcements and no addition to pointsTotal.
        if (useEventDefinedEnemies)
        {
            for (int cI = 0; cI < standardEnemies.Count; cI++)
            {

                EnemyIds id = standardEnemies[cI];
                
                BaseEnemy ai = Utility.AddEnemyToObject(null, id, false, EnemyVariantType.Normal, false);
                
                float encounterValue = DynamicDataManager.Instance.CharacterConfig[id.ToString()].EncounterValue;

                ai.PointWorthFinal = encounterValue;

                mEnemies.Add(ai);
                eliteEnemiesGenerated.Add(ai);
            }
            Debug.Log("using predefined battle group");
        }
        else
        {
            List<EnemyToDeploy> normalEnemies = new List<EnemyToDeploy>();
            List<EnemyToDeploy> eliteEnemies = new List<EnemyToDeploy>();

            // At difficulties 1 to 3, enemies whose base EncounterValue exceeds 6 are never made
            // elite or veteran.
            bool isBeginner = curDifficulty <= 3;

            // Draws until the budget is passed, 150 draws have failed to fit, or the pool is
            // empty; cap removals below do not count as failed draws.
            while (pointsTotal <= maxPoints && tries < 150 && standardEnemies.Count > 0)
            {
                EnemyIds id = standardEnemies[Random.Range(0, standardEnemies.Count)];
                // numbers to add up
                float encounterValue = 0f;
                EnemyVariantType variation = EnemyVariantType.Normal;
                bool canGenerateEliteOrVet = true;
                
                if(isBeginner && DynamicDataManager.Instance.CharacterConfig[id.ToString()].EncounterValue > 6)
                {
                    canGenerateEliteOrVet = false;
                }

                // The tier follows how much has been spent: below elitePoints gives Elite, below
                // elitePoints plus veteranPoints gives Veteran, otherwise Normal. For example with
                // 10 and 10, a total of 12 gives Veteran.
                if (pointsTotal < (elitePoints) && canGenerateEliteOrVet)
                {
                    variation = EnemyVariantType.Elite;
                    encounterValue = DynamicDataManager.Instance.CharacterConfig[id.ToString()].EncounterValueEliteOverride;
                    // A zero override means none is set, so the base value times the elite
                    // multiplier is used instead.
                    if (encounterValue == 0)
                    {
                        encounterValue = DynamicDataManager.Instance.CharacterConfig[id.ToString()].EncounterValue * DynamicDataManager.Instance.MiscConfigData.ElitePointMultiplier;
                    }
                }
                else if (pointsTotal < (elitePoints + veteranPoints) && canGenerateEliteOrVet)
                {
                    variation = EnemyVariantType.Veteran;
                    encounterValue = DynamicDataManager.Instance.CharacterConfig[id.ToString()].EncounterValueVeteranOverride;
                    if(encounterValue == 0)
                    {
                        encounterValue = DynamicDataManager.Instance.CharacterConfig[id.ToString()].EncounterValue * DynamicDataManager.Instance.MiscConfigData.VeteranPointMultiplier;
                    }
                }

                // Normal picks, and variants whose override and multiplied value are both zero,
                // fall back to the base value.
                if (encounterValue == 0)
                {
                    encounterValue = DynamicDataManager.Instance.CharacterConfig[id.ToString()].EncounterValue;
                }
                
                // Copies of this id already chosen are counted across both lists; once the
                // difficulty's cap is reached the id is dropped from the pool and the draw
                // restarts.
                int enemyAvailableCap = DynamicDataManager.Instance.CharacterConfig[id.ToString()].EncounterCap[diffLowerOneForIndex];
                if (normalEnemies.FindAll(d => d.ID == id).Count + eliteEnemies.FindAll(d => d.ID == id).Count >= enemyAvailableCap)
                {
                    standardEnemies.RemoveAll(d => d == id);
                    if (standardEnemies.Count == 0)
                    {
                        break;
                    }

                    continue;
                }
                
                // A pick that would push the total over maxPoints is discarded and counts as a
                // failed draw, so cheaper enemies can still fill the remainder.
                if (pointsTotal + encounterValue <= maxPoints)
                {
                    List<CharacterTrait> traits = new List<CharacterTrait>();
                    if (variation == EnemyVariantType.Elite)
                    {
                        bool shouldGenerateRandomTraits = true;
                        // An elite of an id already chosen copies the traits of the first earlier
                        // elite with that id, so matching elites share a trait set.
                        foreach (EnemyToDeploy eliteMembers in eliteEnemies)
                        {
                            if (eliteMembers.ID == id)
                            {
                                foreach (var eliteTraits in eliteMembers.Traits)
                                {
                                    shouldGenerateRandomTraits = false;
                                    traits.Add(eliteTraits);
                                }

                                if (!shouldGenerateRandomTraits)
                                {
                                    break;
                                }
                            }
                        }

                        if (traits.Count == 0)
                        {
                            // New trait sets get 1 + numTraitsPerNonBossElite random traits
                            // (currently one) plus one immunity trait.
                            traits.AddRange(BaseEnemy.GetRandomTraits(1 + numTraitsPerNonBossElite));
                            traits.AddRange(BaseEnemy.GetImmunityTrait(1));
                        }
                    }

                    pointsTotal += encounterValue;
                    
                    EnemyToDeploy newEnemy = new EnemyToDeploy();
                    newEnemy.ID = id;
                    newEnemy.Traits = traits;
                    newEnemy.VariantType = variation;
                    newEnemy.PointsWorth = encounterValue;
                    
                    // Veterans go into the normal list; only elites are held apart so they can be
                    // spaced through the spawn order.
                    switch (variation)
                    {
                        case EnemyVariantType.Normal:
                        case EnemyVariantType.Veteran:
                        {
                            normalEnemies.Add(newEnemy);
                            break;
                        }
                        case EnemyVariantType.Elite:
                        {
                            eliteEnemies.Add(newEnemy);
                            break;
                        }
                    }
                }
                else
                {
                    tries++;
                }
            }

            Utility.Shuffle(normalEnemies);
            Utility.Shuffle(eliteEnemies);
            
            // insert elites an equal distance apart
            if (eliteEnemies.Count > 0)
            {
                int totalEnemies = normalEnemies.Count + eliteEnemies.Count;
                float eliteRatioToTotalRequested = (float)maxEnemiesUpFront / ((float)totalEnemies);
                // Mathf.Min caps the opening group at one extra elite. For example 8 normals, 3
                // elites and an up-front count of 4 give a ratio of 4/11, and 3 × 0.36 × 1.25 =
                // 1.36 floors to 1.
                int numElitePerRowWave0 = Mathf.Min(1, Mathf.FloorToInt(eliteEnemies.Count * eliteRatioToTotalRequested * 1.25f));
                
                // The inner divisions are integer. With the numbers above and 2 reinforcements per
                // round: (11 − 4) / 2 = 3, then 3 / 2 = 1. The value is zero when every elite
                // belongs to the opening group.
                int numElitePerRow = eliteEnemies.Count - numElitePerRowWave0 == 0 ? 0 : Mathf.FloorToInt(((totalEnemies - maxEnemiesUpFront) / (eliteEnemies.Count - numElitePerRowWave0)) / maxReinfocementsEachRound);
                int addAtIndex = 0;
                int elitesCounted = 0;
                int eliteRowsMax = numElitePerRowWave0;
                // Each insertion point takes eliteRowsMax + 1 elites before moving on: the first
                // jump is the up-front count, later jumps are one reinforcement batch. With the
                // numbers above, elites land at indices 0, 1 and 4.
                while (eliteEnemies.Count > 0)
                {
                    if (addAtIndex >= normalEnemies.Count)
                    {
                        normalEnemies.Add(eliteEnemies[0]);
                    }
                    else
                    {
                        normalEnemies.Insert(addAtIndex, eliteEnemies[0]);
                    }
                    eliteEnemies.RemoveAt(0);
                    elitesCounted++;
                    
                    if (elitesCounted > eliteRowsMax)
                    {
                        eliteRowsMax = numElitePerRow;
                        elitesCounted = 0;
                        addAtIndex+= addAtIndex == 0 ? maxEnemiesUpFront : maxReinfocementsEachRound;
                    }
                }
            }

            for (int cI = 0; cI < normalEnemies.Count; cI++)
            {
                // mEnemies already holds the bosses, so the up-front limit counts them; everything
                // past it becomes a reinforcement, or is dropped when reinforcements are off.
                if (mEnemies.Count >= maxEnemiesUpFront)
                {
                    if (!AllowReinforcements)
                    {
                        break;
                    }
                    
                    // Batches are counted after incrementing. With 2 per round, a first round of 3
                    // and 2 rounds between, reinforcements arrive as 2 in round 3, then 3 in round
                    // 5, then 3 in round 7.
                    if ((++currentReinforcementAmountPerRound) > maxReinfocementsEachRound)
                    {
                        currentReinforcementAmountPerRound = 0;
                        firstRoundReinforcements += roundsBetweenReinforcements;
                    }

                    CombatEngineTIO.Instance.AddEnemyToCurrentEncounterInNumRounds(normalEnemies[cI].ID, null, firstRoundReinforcements, normalEnemies[cI].Traits, normalEnemies[cI].VariantType, ForcedReinforcementLocation, normalEnemies[cI].PointsWorth);
                    continue;
                }
                
                BaseEnemy ai = Utility.AddEnemyToObject(null, normalEnemies[cI].ID, false, normalEnemies[cI].VariantType, false);

                if (normalEnemies[cI].VariantType == EnemyVariantType.Elite)
                {
                    // Elites without a stored trait list get fresh random traits, matching the
                    // draw-time rule; otherwise the planned traits are applied.
                    if (normalEnemies[cI].Traits.Count == 0)
                    {
                        ai.GiveRandomTraits(1 + numTraitsPerNonBossElite);
                        ai.GiveImmunityTrait(1);
                    }
                    else
                    {
                        foreach (CharacterTrait traits in normalEnemies[cI].Traits)
                        {
                            ai.AddTrait(traits);
                        }
                    }
                }

                ai.PointWorthFinal = normalEnemies[cI].PointsWorth;

                mEnemies.Add(ai);
                eliteEnemiesGenerated.Add(ai);
            }
        }

        // Init runs on every spawned enemy before any boss name or boss conversion is applied.
        foreach (BaseEnemy ai in mEnemies)
        {
            ai.Init(false);

            if (ai.IsBoss)
            {
                // A forced boss name is cleared after use, so only the first boss in mEnemies
                // receives it.
                if (QuestAndDialogueLoader.Instance.ForcedBossName != "")
                {
                    ai.CharacterInfo.FirstName = QuestAndDialogueLoader.Instance.ForcedBossName;
                    QuestAndDialogueLoader.Instance.ForcedBossName = "";
                }
            }

        }

        // Promoted bosses are converted again after Init and may take a forced name only if none
        // was used in the loop above.
        foreach (BaseEnemy bossRedo in bossEnemiesGenerated)
        {
            bossRedo.MakeNonBossIntoBossTypeEnemy();

            if (QuestAndDialogueLoader.Instance.ForcedBossName != "")
            {
                bossRedo.CharacterInfo.FirstName = QuestAndDialogueLoader.Instance.ForcedBossName;
                QuestAndDialogueLoader.Instance.ForcedBossName = "";
            }
        }

        ConfigureEnemyPositions();

        AllowDifficultyAdjusting = false;
        

        Debug.Log("Combat Encounter Points Total = " + pointsTotal);
        
        ConsoleLog.Instance.Log("Combat Encounter Points Total = " + pointsTotal +"/"+maxPoints);
    }

    /// <summary>
    /// Returns null for any index at or past the end of mEnemies.
    /// </summary>
    public BaseClass GetEnemyByIndex(int index)
    {
        if(index < mEnemies.Count)
        {
            return mEnemies[index];
        }

        return null;
    }

    public void MakeEnemiesWalkToTheirCells()
    {
        StartCoroutine(_walkToCell());
    }
    
    /// <summary>
    /// Seats each enemy on a grid cell, waits until no enemy is moving, then snaps positions,
    /// facing and animation, and finally clears the event combat-setup flag.
    /// </summary>
    IEnumerator _walkToCell()
    {
        List<Vector3> walkPositions = new List<Vector3>(CombatEngineTIO.Instance.CellGrid.GetComponent<TioUnitDeploymentGenerator>().EnemyPositions.ToList());
        List<Cell> cells = new List<Cell>(CombatEngineTIO.Instance.CellGrid.Cells);

        foreach (BaseEnemy enemy in mEnemies)
        {
            if( enemy.StageObject.Cell == null )
            {
                // Enemies with no cell pick a random enemy deployment point and take the closest
                // cell still in the local candidate list.
                Vector3 position = walkPositions[Random.Range(0, walkPositions.Count)];

                Cell enemyCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(position, true, cells);
                Cell startingCell = enemyCell;

                // Removing the chosen cell from the candidates stops a later enemy from being
                // given the same cell.
                cells.Remove(startingCell);

                enemy.StageObject.Cell = enemyCell;
                enemyCell.SetOccupiedObject(enemy.StageObject);

                if(enemyCell != startingCell)
                {
                    List<Cell> path = enemy.StageObject.FindPath(CombatEngineTIO.Instance.CellGrid.Cells, startingCell);
                    enemy.StageObject.Move(startingCell, path);
                }
                else
                {
                    EventManager.Instance.TriggerOnEnterCombatCellEvent(enemy.StageObject.Cell, enemy);
                }

            }
            else
            {
                // Enemies that already have a cell keep it and reserve it in the same way.
                cells.Remove(enemy.StageObject.Cell);
                enemy.StageObject.Cell.SetOccupiedObject(enemy.StageObject);
                EventManager.Instance.TriggerOnEnterCombatCellEvent(enemy.StageObject.Cell, enemy);
            }
        }

        yield return null;

        // Polls once per frame until no enemy reports isMoving.
        while(true)
        {
            bool isNotDone = false;

            foreach (BaseEnemy enemy in mEnemies)
            {
                if(enemy.StageObject.isMoving)
                {
                    isNotDone = true;
                }
            }
            
            if( isNotDone )
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        // The enter-cell event fires again here for every enemy, including those that already
        // triggered it above.
        foreach (BaseEnemy enemy in mEnemies)
        {
            EventManager.Instance.TriggerOnEnterCombatCellEvent(   enemy.StageObject.Cell, enemy);
            // Faces the enemy toward the party leader by comparing their x positions.
            enemy.StageObject.SetFacing(PartyManager.Instance.GetLeader().StageObject.transform.position.x > enemy.StageObject.transform.position.x);
            enemy.StageObject.transform.position = enemy.StageObject.Cell.transform.position;
            enemy.SetAnimFloat("Speed", 0f);
         }
         
        yield return null;

        BasicEvent.IsEventSettingUpCombat = false;
        CombatEngineTIO.Instance.SetAllCharactersFacingToClosest();
    }

    /// <summary>
    /// Indexes past the end of mEnemies are logged as errors and nothing moves.
    /// </summary>
    public void SetEnemyPosition(int index, Vector3 pos)
    {
        if(index < mEnemies.Count)
        {
            mEnemies[index].StageObject.transform.position  = pos;
        }
        else
        {
            Debug.LogError("Tried to set the position of an enemy that isnt in the list");
        }
    }

    /// <summary>
    /// Runs only when CustomEnemyPositions is false. Each enemy starts in its preferred column on
    /// row 0 or 1, since Random.Range with ints excludes the maximum.
    /// </summary>
    private void ConfigureEnemyPositions()
    {
        if (!CustomEnemyPositions)
        {
            int[,] taken = new int[3, 3]
            {
                { -1, -1, -1 },
                { -1, -1, -1 },
                { -1, -1, -1 }
            };

            for (int cI = 0; cI < mEnemies.Count; cI++)
            {
                CombatPositionRow row = (CombatPositionRow) Random.Range(0, 2);
                CombatPositionCol col = mEnemies[cI].PreferredCol;

                float overflowTries = 0f;
                int overflow = 0;

                try
                {
                    while (true)
                    {
                        // A column or row equal to the enum's TOTAL value, or beyond the 3x3
                        // bounds, stops the search and the current values are stored as they are.
                        if (col == CombatPositionCol.TOTAL || row == CombatPositionRow.TOTAL || (int)col >= taken.GetLength(0) ||
                            (int)row >= taken.GetLength(1))
                        {
                            break;
                        }

                        if (taken[(int)col, (int)row] == -1)
                        {
                            taken[(int) col, (int) row] = cI;
                            break;
                        }

                        // Row steps are 0 to 2, 1 to 2, and 2 to 0.
                        row = (CombatPositionRow) ((((int) row) + 1) >= 3 ? 0 : 2);

                        // Every second failed try shifts the column one enum value down for
                        // enemies preferring BACK and up for all others, wrapping to FRONT when it
                        // reaches TOTAL.
                        overflowTries += 0.5f;
                        if (overflowTries == 1f)
                        {
                            overflowTries = 0f;
                            col = mEnemies[cI].PreferredCol == CombatPositionCol.BACK
                                ? col - 1
                                : col + 1;

                            if (col == CombatPositionCol.TOTAL)
                                col = CombatPositionCol.FRONT;
                        }

                        overflow++;
                        // After eleven failed tries the search stops, and the last column and row
                        // tried are stored even if already taken.
                        if (overflow > 10)
                        {
                            Debug.LogWarning("Couldn't find a combat position for an enemy!");
                            break;
                        }

                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError("weird error in combat encounter = " + e.Message);
                    // On an exception the enemy is placed at FRONT, TOP.
                    col = CombatPositionCol.FRONT;
                    row = CombatPositionRow.TOP;
                }

                SetCombatPosition(mEnemies[cI], col, row);
            }
        }
    }

    /// <summary>
    /// Starts combat, disables the battle, merges the party's pending loot into Rewards, rolls
    /// encounter loot, and clears the pending list so it is not carried into the next fight.
    /// </summary>
    public void ManuallyTriggerCombat(bool playersOnLeft, bool updateGridPosition = true, bool animateWalkingToCells = true)
    {
        CombatEngineTIO.Instance.StartCombat(this, updateGridPosition, animateWalkingToCells);

        mActive = false;
        mBattle.battleEnabled = false;
        
        Rewards.AddRange(PartyManager.Instance.LootForNextCombatEncounter);
        SetEncounterRewards();
        
        // Uses the boss flag SetBattle set on the combat engine; with easing on, the tutorial boss
        // dialogue plays for the first living party member.
        if (CombatEngineTIO.Instance.IsBossEncounter && SystemsManager.Instance.DifficultyOptions.IsEasingEnabled)
        {
            EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.TUTORIAL_BOSS_FIGHT_START, PartyManager.Instance.GetCurrentAliveParty()[0]);
            DynamicDialogueManager.Instance.PlayDialogue();
        }

        PartyManager.Instance.LootForNextCombatEncounter = new List<string>();
    }

    /// <summary>
    /// Rolls one to three random items and up to two battle-specific drops into Rewards.
    /// Difficulties outside 1 to 5 get no bonus and common-only random items.
    /// </summary>
    public void SetEncounterRewards()
    {
        if (!RewardsSet)
        {
            RewardsSet = true;
            var currentCachedQuest = PartyManager.Instance.CurrentCachedQuest;

            int difficulty = TioDungeons.Instance.DungeonDifficulty;

            int randomRewardNumber = 0;
            // rewardNum is 0 to 99 plus a difficulty bonus of 0 to 4 and a length bonus of 0 to 2,
            // so it peaks at 105.
            int rewardNum = Random.Range(0, 100);

            // add based on difficulty
            switch (difficulty)
            {
                case 1:
                    rewardNum += 0;
                    break;
                case 2:
                    rewardNum += 1;
                    break;
                case 3:
                    rewardNum += 2;
                    break;
                case 4:
                    rewardNum += 3;
                    break;
                case 5:
                    rewardNum += 4;
                    break;
            }

            // add based on length;
            if (currentCachedQuest != null)
            {
                switch (currentCachedQuest.DungeonLength)
                {
                    case DungeonLength.Short:
                        rewardNum += 0;
                        break;
                    case DungeonLength.Medium:
                        rewardNum += 1;
                        break;
                    case DungeonLength.Long:
                        rewardNum += 2;
                        break;
                }
            }

            // can get higher!
            if (rewardNum >= 103)
            {
                randomRewardNumber = 3;
            }
            else if (rewardNum >= 92)
            {
                randomRewardNumber = 2;
            }
            else
            {
                randomRewardNumber = 1;
            }
            
            for (int i = 0; i < randomRewardNumber; i++)
            {
                // All items drop as common
                RarityTier rarity = RarityTier.Common;

                // Higher difficulty increases odds of getting rare or epic item.
                switch (difficulty)
                {
                    case 1:
                        rarity = RarityTier.Common;
                        break;
                    case 2:
                        rarity = Random.Range(0, 100) < 90 ? RarityTier.Common : RarityTier.Rare;
                        break;
                    case 3:
                        rarity = Random.Range(0, 100) >= 90 ? RarityTier.Epic : RarityTier.Rare;
                        break;
                    case 4:
                        rarity = Random.Range(0, 100) >= 90 ? RarityTier.Legendary : RarityTier.Epic;
                        break;
                    case 5:
                        // At difficulty 5 the split is 10% Masterwork, and the rest is divided
                        // evenly between Legendary and Epic.
                        rarity = Random.Range(0, 100) >= 90 ? RarityTier.Masterwork : (Random.Range(0, 100) >= 50 ? RarityTier.Legendary : RarityTier.Epic);
                        break;
                }

                Rewards.Add(DynamicDataManager.Instance.LootManager.GetRandomItemId(rarity));
            }

            if (mBattle.loot != null)
            {
                Utility.Shuffle(mBattle.loot);
                
                // Normal fights take one battle drop, or two with a 20% roll; boss fights take
                // none unless the roll is 91 or higher, which gives one.
                int maxNum = Random.Range(0, 100) >= 80 ? 2 : 1;
                bool isBoss = CombatEngineTIO.Instance.IsBossEncounter;
                if (isBoss)
                {
                    maxNum = Random.Range(0, 100) > 90 ? 1 : 0;
                }
                
                for (int i = 0; i < mBattle.loot.Count && i < maxNum; i++)
                {
                    // Candidate tiers passed to the loot manager for this drop, widening with
                    // difficulty.
                    List<RarityTier> rarity = new List<RarityTier>();

                    switch (difficulty)
                    {
                        case 1:
                            rarity.Add(RarityTier.Common);
                            rarity.Add(RarityTier.Common);
                            rarity.Add(RarityTier.Rare);
                            break;
                        case 2:
                            rarity.Add(RarityTier.Common);
                            rarity.Add(RarityTier.Rare);
                            rarity.Add(RarityTier.Epic);
                            break;
                        case 3:
                            rarity.Add(RarityTier.Common);
                            rarity.Add(RarityTier.Rare);
                            rarity.Add(RarityTier.Legendary);
                            break;
                        case 4:
                            rarity.Add(RarityTier.Common);
                            rarity.Add(RarityTier.Rare);
                            rarity.Add(RarityTier.Legendary);
                            rarity.Add(RarityTier.Masterwork);
                            break;
                        case 5:
                            rarity.Add(RarityTier.Common);
                            rarity.Add(RarityTier.Rare);
                            rarity.Add(RarityTier.Legendary);
                            rarity.Add(RarityTier.Masterwork);
                            break;

                    }

                    // Each entry is comma-separated: the item type comes first; for Armor, OffHand
                    // and Weapon the second field is a subtype or contains "any" or "all", and the
                    // tag follows it. For other types the tag is the second field.
                    List<string> lootGroup = new List<string>(mBattle.loot[i].Split(','));

                    if (lootGroup.Count > 0)
                    {
                        ItemType itemType = Utility.GetEnumFromString<ItemType>(lootGroup[0]);

                        ArmorTypeEnum armor = ArmorTypeEnum.TOTAL;
                        OffhandTypeEnum offhand = OffhandTypeEnum.TOTAL;
                        WeaponTypeEnum weaponType = WeaponTypeEnum.TOTAL;

                        bool lockArmor = false;
                        bool lockWeapon = false;
                        bool lockOffhand = false;

                        int startTagAt = 1;

                        switch (itemType)
                        {
                            case ItemType.Armor:
                            {
                                startTagAt = 2;
                                if (lootGroup[1].Contains("any") || lootGroup[1].Contains("all"))
                                {
                                    // "any" or "all" leaves the subtype at TOTAL, but the lock
                                    // flag below is still set.
                                    armor = ArmorTypeEnum.TOTAL;
                                }
                                else
                                {
                                    armor = Utility.GetEnumFromString<ArmorTypeEnum>(lootGroup[1]);
                                }

                                lockArmor = true;
                                break;
                            }
                            case ItemType.OffHand:
                            {
                                startTagAt = 2;
                                if (lootGroup[1].Contains("any") || lootGroup[1].Contains("all"))
                                {
                                    offhand = OffhandTypeEnum.TOTAL;
                                }
                                else
                                {
                                    offhand = Utility.GetEnumFromString<OffhandTypeEnum>(lootGroup[1]);
                                }

                                lockOffhand = true;
                                break;
                            }
                            case ItemType.Weapon:
                            {
                                startTagAt = 2;
                                if (lootGroup[1].Contains("any") || lootGroup[1].Contains("all"))
                                {
                                    weaponType = WeaponTypeEnum.TOTAL;
                                }
                                else
                                {
                                    weaponType = Utility.GetEnumFromString<WeaponTypeEnum>(lootGroup[1]);
                                }

                                lockWeapon = true;
                                break;
                            }
                        }

                        // Entries without a tag field pass an empty tag to the loot manager.
                        string tag = "";
                        if (lootGroup.Count > startTagAt)
                        {
                            tag = lootGroup[startTagAt];
                        }


                        string reward = DynamicDataManager.Instance.LootManager.GetLootDropByTagAndRarity(
                            itemType, tag, rarity, difficulty,
                            isBoss,
                            armor, weaponType, offhand, lockArmor, lockWeapon, lockOffhand);
                        
                        // Empty results are skipped rather than added to Rewards.
                        if (reward != "")
                        {
                            Rewards.Add(reward);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts combat with the engine's default arguments and skips the reward and pending-loot
    /// handling that ManuallyTriggerCombat does.
    /// </summary>
    public void DEBUG_START_ENCOUNTER()
    {
        CombatEngineTIO.Instance.StartCombat(this);

        mActive = false;
        mBattle.battleEnabled = false;
    }

    /// <summary>
    /// Planned enemy held between the random draw and spawning, carrying the variant, any
    /// pre-rolled traits and the points it was charged.
    /// </summary>
    private class EnemyToDeploy
    {
        public EnemyIds                 ID;
        public EnemyVariantType         VariantType;
        public List<CharacterTrait>     Traits = new List<CharacterTrait>();
        public float                    PointsWorth;
    }
}

/// <summary>
/// Named enemy grouping with a selection weight, a boss flag, scouting entries, member and loot
/// strings, and a display name.
/// </summary>
public class CombatGroupingJson
{
    public string Name;
    /// <summary>
    /// Defaults to 1 unless overwritten.
    /// </summary>
    public float Weight = 1f;
    public bool IsBossEncounter;
    public string[] ScoutingReport;
    public string[] Group;
    public string[] Loot;
    public string NameDisplay = "";
}

/// <summary>
/// Enemy list and loot strings for an event encounter; SetBattle reads the boss flag and the first
/// enemy from this shape when promoting a boss.
/// </summary>
public class CombatGroupEnemyData
{
    public float weight;
    public bool isBossEncounter;
    public List<EnemyIds> enemies = new List<EnemyIds>();
    public List<string> loot = new List<string>();
}


/// <summary>
/// Scouting entry pairing a name with a portrait string.
/// </summary>
public class GroupingScoutingReport
{
    public string Name;
    public string Portrait;
}
