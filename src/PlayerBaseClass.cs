/*
 * Player-side character logic layered on BaseClass. It tracks which player skills are unlocked and
 * which are flagged for combat, caps unlocked abilities by level, and can auto-level a character
 * by spending XP, skill unlocks, attribute points and ability upgrade points at random. All of it
 * reads and writes the same mSkills list and the IsUnlocked / IsBeingUsedForCombat flags on each
 * PlayerSkill. RequiredSkillsAtCreation must be filled through ForceRequiredSkillsAtCreation
 * before Init runs, because Init reads it to pick the starting skills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerBaseClass : BaseClass {
  public override bool CanDoAttackOfOpportunity {
    get {
      // The TIRED_EYES party time mod blocks attacks of opportunity outright; otherwise the base
      // class decides.
      if (TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.TIRED_EYES)) {
        return false;
      }
      return base.CanDoAttackOfOpportunity;
    }
  }

  public int NumPotentialCombatAbilities {
    get {
      // Maps level to the ability cap: levels 0-3 give 3, 4-6 give 4, 7-9 give 5, and anything
      // else, including 10 and above, gives 6.
      switch (CurrentCharacterLevel) {
        case 0:
        case 1:
        case 2:
        case 3:
          return 3;
        case 4:
        case 5:
        case 6:
          return 4;
        case 7:
        case 8:
        case 9:
          return 5;
        default:
          return 6;
      }
    }
  }

  public override bool HasLevelUpPointsToSpend {
    get {
      return base.HasLevelUpPointsToSpend;
    }
  }

  public int NumAbilitiesUnlocked {
    get {
      int unlocked = 0;
      // Only player skills count, so entries such as the weapon attack are skipped.
      foreach (BaseSkill skill in this.mSkills) {
        if (skill.IsPlayerSkill && (skill as PlayerSkill).IsUnlocked) {
          unlocked++;
        }
      }
      return unlocked;
    }
  }

  public int NumActiveAbilitiesRequired {
    get {
      int unlocked = 0;
      foreach (BaseSkill skill in this.mSkills) {
        if (skill.IsPlayerSkill && (skill as PlayerSkill).IsUnlocked) {
          unlocked++;
        }
      }
      // Same unlocked count, capped at MAX_ACTIVE_SKILLS: 6 unlocked gives 4, while 2 unlocked
      // gives 2.
      return Mathf.Min(PlayerBaseClass.MAX_ACTIVE_SKILLS, unlocked);
    }
  }

  public List<BaseSkill> GetCombatActiveSkills() {
    return this.GetCombatActiveSkills(false);
  }

  // Generates a skill list based on which skills the player has equipped.
  // If they have less equipped than they should, then it auto-equips them.
  public List<BaseSkill> GetCombatActiveSkills(bool onlyPlayerSkills) {
    int equipped = 0;
    List<BaseSkill> activeSkills = new List<BaseSkill>();
    int unlocked = 0;
    foreach (BaseSkill skill in this.mSkills) {
      if (skill.IsPlayerSkill) {
        PlayerSkill playerSkill = skill as PlayerSkill;
        if (playerSkill.IsUnlocked) {
          unlocked++;
        }
        if (playerSkill.IsBeingUsedForCombat && playerSkill.IsUnlocked) {
          equipped++;
          activeSkills.Add(skill);
        }
      } else if (!onlyPlayerSkills) {
        activeSkills.Add(skill);
      }
    }
    // When non-player skills are kept, inserted entries are shifted one slot so they land after
    // the first list entry instead of before it.
    int insertOffset = (!onlyPlayerSkills) ? 1 : 0;
    // With exactly 6 unlocked but fewer than MAX_ACTIVE_SKILLS equipped, real skills are flagged
    // for combat and inserted. In any other case the list is only padded for display, and no flags
    // change.
    if (unlocked == 6 && equipped < MAX_ACTIVE_SKILLS) {
      while (equipped < MAX_ACTIVE_SKILLS) {
        Debug.LogWarning("WOHH! Somehow we dont have enough abilities equipped. Lets force them to have enough");
        for (int i = 0; i < this.mSkills.Count; i++) {
          // Takes the first player skill in mSkills that is neither listed nor flagged, flags it
          // and inserts it after the equipped ones.
          if (!activeSkills.Contains(this.mSkills[i]) &&
              this.mSkills[i].IsPlayerSkill &&
              !(this.mSkills[i] as PlayerSkill).IsBeingUsedForCombat) {
            (this.mSkills[i] as PlayerSkill).IsBeingUsedForCombat = true;
            activeSkills.Insert(equipped + insertOffset, this.mSkills[i]);
            equipped++;
            break;
          }
        }
      }
    } else {
      while (equipped < MAX_ACTIVE_SKILLS) {
        // Each pass inserts the first locked player skill found, so the same locked skill can fill
        // several slots. For example, 2 equipped with offset 1 puts it at indices 3 and then 4.
        for (int j = 0; j < this.mSkills.Count; j++) {
          if (this.mSkills[j].IsPlayerSkill &&
              !(this.mSkills[j] as PlayerSkill).IsUnlocked) {
            activeSkills.Insert(equipped + insertOffset, this.mSkills[j]);
            equipped++;
            break;
          }
        }
      }
    }
    return activeSkills;
  }

  public List<PlayerSkill> GetPlayerSkillsCurrentlyActivated() {
    List<PlayerSkill> activated = new List<PlayerSkill>();
    // Collects every PlayerSkill flagged for combat, without checking IsUnlocked and without any
    // cap.
    using (List<BaseSkill>.Enumerator enumerator = this.mSkills.GetEnumerator()) {
      while (enumerator.MoveNext()) {
        BaseSkill baseSkill = enumerator.Current;
        if (baseSkill is PlayerSkill &&
            (baseSkill as PlayerSkill).IsBeingUsedForCombat) {
          activated.Add(baseSkill as PlayerSkill);
        }
      }
    }
    return activated;
  }

  public int TotalUpgradeAttPointsSpent() {
    return this.mTioStatObjects.Sum((TioCharacterStatObject d) =>
                                        d.UpgradePointsSpent);
  }

  public List<TioCharacterStatObject> GetStarredStats() {
    List<TioCharacterStatObject> starred =
        new List<TioCharacterStatObject>();
    for (int i = 0; i < this.mTioStatObjects.Count; i++) {
      // A stat is starred while fewer than 6 upgrade points remain before its next level.
      if (this.mTioStatObjects[i].UpgradePointsToNextLevel < 6) {
        starred.Add(this.mTioStatObjects[i]);
      }
    }
    return starred;
  }

  public override void OnTakeDamageFinished(bool didWeTakeDmg, BaseClass bc, BaseSkill skill) {
    base.OnTakeDamageFinished(didWeTakeDmg, bc, skill);
    // Any damage that lands clears the WinTakeNoDmg achievement flag.
    if (didWeTakeDmg) {
      AchievementManager.Instance.WinTakeNoDmg = false;
    }
  }

  /// <summary>
  /// Adds exactly the XP still needed and triggers one level up. If autoSpendPoints is set, it
  /// spends in three phases: random unlocks up to the level cap, attribute points on random starred
  /// stats, then ability upgrade points on random upgrades.
  /// </summary>
  public void ForceLevelUp(bool autoSpendPoints = true) {
    int xpNeededToLevel = this.GetXpNeededToLevel();
    this.mXP += xpNeededToLevel;
    this.TriggerLevelUp(false);
    if (autoSpendPoints) {
      this.TotalUpgradeAttPointsSpent();
      // Example: at level 5 the cap is 4, so with 3 unlocked, one random locked skill is unlocked.
      // The loop also stops early once no locked skill remains.
      while (this.NumPotentialCombatAbilities - this.NumAbilitiesUnlocked > 0) {
        List<PlayerSkill> playerSkills = this.GetPlayerSkills();
        playerSkills.RemoveAll((PlayerSkill d) => d.IsUnlocked);
        if (playerSkills.Count == 0) {
          break;
        }
        playerSkills.Shuffle<PlayerSkill>();
        playerSkills[0].IsUnlocked = true;
        // NumActiveAbilitiesRequired already counts the new unlock, so the new skill is equipped
        // only while the equipped count is below min(4, unlocked).
        if (this.GetPlayerSkillsCurrentlyActivated().Count < this.NumActiveAbilitiesRequired) {
          this.SetAsActiveForCombatSkill(playerSkills[0]);
        }
      }
      while (this.AttributePointsAvailable > 0) {
        List<TioCharacterStatObject> starredStats = this.GetStarredStats();
        // Expects at least one starred stat. An index into an empty list would throw.
        CharacterStatObject characterStatObject = starredStats[UnityEngine.Random.Range(0, starredStats.Count)];
        // Tries the chosen stat up to AttributePointsAvailable times and stops at the first
        // AddUpgradePoint that returns true.
        for (int i = this.AttributePointsAvailable; i > 0; i--) {
          if (characterStatObject.AddUpgradePoint()) {
            break;
          }
        }
      }
      List<PlayerSkill> upgradableSkills = this.GetPlayerSkills();
      // Skills above rank 6 are excluded. Once four or more candidates are above rank 1, rank-1
      // skills are dropped as well, so points go to skills that are already ranked.
      upgradableSkills.RemoveAll((PlayerSkill d) => d.UpgradeData.RankNumber > 6);
      if (upgradableSkills.FindAll((PlayerSkill d) => d.UpgradeData.RankNumber > 1).Count >= 4) {
        upgradableSkills.RemoveAll((PlayerSkill d) => d.UpgradeData.RankNumber == 1);
      }
      int passes = 0;
      // Points are only spent when an upgrade is bought, so the 100-pass cap is what ends the loop
      // when nothing can be bought.
      while (this.AbilityUpgradePoints > 0 && passes++ < 100) {
        List<PlayerSkill> unlockedSkills = new List<PlayerSkill>(upgradableSkills);
        unlockedSkills.RemoveAll((PlayerSkill d) => d.IsUnlocked == false);
        // Expects at least one unlocked candidate to remain.
        PlayerSkill playerSkill = unlockedSkills[UnityEngine.Random.Range(0, unlockedSkills.Count)];
        // Range(0, 100) yields 0-99, so this is a 30% chance to prefer a skill ranked above 1.
        if (UnityEngine.Random.Range(0, 100) >= 70) {
          List<PlayerSkill> rankedSkills = new List<PlayerSkill>();
          foreach (PlayerSkill candidate in unlockedSkills) {
            if (candidate.UpgradeData.RankNumber > 1) {
              rankedSkills.Add(candidate);
            }
          }
          if (rankedSkills.Count > 0) {
            playerSkill = rankedSkills[UnityEngine.Random.Range(0, rankedSkills.Count)];
          }
        }
        List<AbilityUpgradeTierObject> upgradeChoices = playerSkill.UpgradeData.AllUpgrades.Values.Where(
            (AbilityUpgradeTierObject d) => {
              return playerSkill.CanWeUpgrade(this, d);
            }).ToList<AbilityUpgradeTierObject>();
        // After this filter, only tier 0 and tier 1 upgrades that CanWeUpgrade allows remain.
        upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier >= 2);
        // Values 0-90 pass, a 91% chance. Ranked skills then keep to one branch: if upgrade (0,0)
        // is unlocked, choices are narrowed to that side; otherwise they are narrowed to the
        // index-1 side of tier 0 and the index-2/3 side of tier 1.
        if (playerSkill.UpgradeData.RankNumber > 1 &&
            UnityEngine.Random.Range(0, 100) <= 90) {
          if (playerSkill.UpgradeData.GetUpgrade(0, 0).IsUnlocked) {
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 0 && d.Index == 1);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 1 && d.Index == 2);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 1 && d.Index == 3);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 2 && d.Index == 2);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 2 && d.Index == 3);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 3 && d.Index == 1);
          } else {
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 0 && d.Index == 0);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 1 && d.Index == 0);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 1 && d.Index == 1);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 2 && d.Index == 0);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 2 && d.Index == 1);
            upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.Tier == 3 && d.Index == 0);
          }
        }

        // Upgrades already owned are removed. A point is spent only when a choice is left.
        upgradeChoices.RemoveAll((AbilityUpgradeTierObject d) => d.IsUnlocked);
        if (upgradeChoices.Count > 0) {
          upgradeChoices[UnityEngine.Random.Range(0, upgradeChoices.Count)].IsUnlocked = true;
          this.AbilityUpgradePoints--;
        }
      }
    }
  }

  public List<PlayerSkill> GetPlayerSkills() {
    // Builds a new list, so callers can remove entries without touching mSkills.
    List<PlayerSkill> playerSkills = new List<PlayerSkill>();
    using (List<BaseSkill>.Enumerator enumerator = this.mSkills.GetEnumerator()) {
      while (enumerator.MoveNext()) {
        BaseSkill current = enumerator.Current;
        if (current is PlayerSkill) {
          playerSkills.Add(current as PlayerSkill);
        }
      }
    }
    return playerSkills;
  }

  public void SetAsActiveForCombatSkill(PlayerSkill skill) {
    skill.IsBeingUsedForCombat = true;
  }

  /// <summary>
  /// For each charge, the equipped player skills are reshuffled and the first unlocked one below
  /// MaxUses gets one use back. A charge with no such skill is lost. GetCombatActiveSkills may also
  /// flag skills for combat as a side effect.
  /// </summary>
  public void RecoverRandomAbilityCharge(int charges) {
    for (int i = 0; i < charges; i++) {
      List<BaseSkill> combatActiveSkills = this.GetCombatActiveSkills(true);
      if (combatActiveSkills.Count > 0) {
        combatActiveSkills.Shuffle<BaseSkill>();
        for (int j = 0; j < combatActiveSkills.Count; j++) {
          PlayerSkill playerSkill = combatActiveSkills[j] as PlayerSkill;
          if (playerSkill.IsUnlocked &&
              playerSkill.UpgradeData.CurrentUsesRemaining <
              playerSkill.UpgradeData.MaxUses) {
            playerSkill.UpgradeData.CurrentUsesRemaining++;
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Must be called before Init, which reads this list.
  /// </summary>
  public void ForceRequiredSkillsAtCreation(List<string> s) {
    this.RequiredSkillsAtCreation = s;
  }

  public override void Init(bool isLoadedFromFile = false,
                            string firstName = "",
                            string lastName = "",
                            int age = -1,
                            bool isCodex = false) {
    // isCodex is not forwarded; the base always receives false.
    base.Init(isLoadedFromFile, firstName, lastName, age, false);
    // The "AllLocked" entry skips all starting unlocks and equips.
    if (!this.RequiredSkillsAtCreation.Contains("AllLocked")) {
      List<PlayerSkill> playerSkills = this.GetPlayerSkills();
      List<PlayerSkill> unlockedSkills = new List<PlayerSkill>();
      int unlockedCount = 0;
      for (int i = 0; i < playerSkills.Count; i++) {
        PlayerSkill playerSkill = playerSkills[i];
        if (this.RequiredSkillsAtCreation.Contains(playerSkill.IdName)) {
          unlockedSkills.Add(playerSkill);
          playerSkill.IsUnlocked = true;
          unlockedCount++;
          // Decrementing i makes up for the removal, so the next skill is not skipped.
          playerSkills.RemoveAt(i--);
        }
      }
      // Tops up to three unlocked skills with random picks. One required skill leads to two random
      // ones; three or more leads to none.
      while (unlockedCount < 3) {
        int index = UnityEngine.Random.Range(0, playerSkills.Count);
        playerSkills[index].IsUnlocked = true;
        unlockedSkills.Add(playerSkills[index]);
        playerSkills.RemoveAt(index);
        unlockedCount++;
      }
      unlockedSkills.Shuffle<PlayerSkill>();
      // Every skill unlocked here is flagged for combat, up to 6 of them.
      for (int j = 0; j < unlockedSkills.Count && j < 6; j++) {
        this.SetAsActiveForCombatSkill(unlockedSkills[j]);
      }
    }
  }

  /// <summary>
  /// Skill IdName values to unlock at Init, plus the optional "AllLocked" marker.
  /// </summary>
  protected List<string> RequiredSkillsAtCreation = new List<string>();

  /// <summary>
  /// Upper bound on equipped player skills, used for padding and by NumActiveAbilitiesRequired.
  /// </summary>
  public static int MAX_ACTIVE_SKILLS = 4;
}
