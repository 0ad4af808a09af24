/*
 * Models a per-skill upgrade tree and the effects it grants. AbilityUpgradeEffect holds an effect
 * kind, a value and a duration. It applies buffs or debuffs when the ability is used or succeeds,
 * and it defers custom effects to the PlayerSkill. AbilityUpgradeTierObject is one node; its id
 * setter derives the tier, index and localization keys, and only unlocked nodes forward their
 * effect. SkillUpgradeData builds twelve linked nodes for a class and skill, sums unlocked effects
 * into rank, range, damage, charges and duration, and tracks remaining uses. It saves and loads
 * the use count and one unlock flag per node, with both sides walking the dictionary in the same
 * order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CharacterEnums;

/// <summary>
/// An upgrade effect: which kind, its numeric value and how many rounds a resulting buff lasts.
/// </summary>
public class AbilityUpgradeEffect
{
    public AbilityUpgradeEffectEnum Effect;
    public float Value;
    /// <summary>
    /// Set to -1 by the two-argument SetEffect overload.
    /// </summary>
    public int RoundsToLast;
    /// <summary>
    /// Read only for CUSTOM effects, which pass it to the ability.
    /// </summary>
    public string CustomEffectData = "";

    public AbilityUpgradeEffect(AbilityUpgradeEffectEnum e, float value, int rounds)
    {
        Effect = e;
        Value = value;
        RoundsToLast = rounds;
    }

    /// <summary>
    /// Effect kinds not handled here, such as damage or charge bonuses, are read by the
    /// SkillUpgradeData totals instead.
    /// </summary>
    public void OnAbilityUsed(BaseClass user, PlayerSkill ability)
    {
        switch (Effect)
        {
            case AbilityUpgradeEffectEnum.CUSTOM:
                {
                    ability.OnAbilityUsed_HandleCustomUpgradeEffect(CustomEffectData);
                    break;
                }
            case AbilityUpgradeEffectEnum.USER_MODIFY_EVASION:
                {
                    // Value is shown as a percentage for evasion; the movement buff below shows it
                    // as a plain number.
                    user.AddBuff(new BuffGenericStatMod(user, null, RoundsToLast, Value, "EVA Increased", "EVA increased by " + Value + "%", CharacterSubStats.EVA, false, "genericBuff", ""));
                    break;
                }
            case AbilityUpgradeEffectEnum.USER_MODIFY_MOV:
                {
                    user.AddBuff(new BuffGenericStatMod(user, null, RoundsToLast, Value, "MOV Increased", "MOV increased by " + Value, CharacterSubStats.MOV, false, "genericBuff", ""));
                    break;
                }
        }
    }

    public void OnAbilitySuccess(BaseClass user, BaseClass target, MyHexagon targetCell, PlayerSkill ability)
    {
        switch (Effect)
        {
            case AbilityUpgradeEffectEnum.CUSTOM:
                {
                    ability.OnAbilitySuccess_HandleCustomUpgradeEffect(CustomEffectData);
                    break;
                }
            case AbilityUpgradeEffectEnum.TARGET_MODIFY_DEF:
                {
                    // The debuff always lasts one round, whatever RoundsToLast holds; the text
                    // negates Value, so a Value of -20 reads "Defense reduced by 20%".
                    target.AddDebuff(new DebuffGenericStatMod(target, null, 1, Value, "Sundered Armor", "Defense reduced by " + (Value * -1) + "%", CharacterSubStats.DEF, false));
                    break;
                }
        }
    }
}

/// <summary>
/// One node of the upgrade tree, linked both ways to its neighbours and unlocked independently.
/// </summary>
public class AbilityUpgradeTierObject
{
    string mUniqueId = "";
    public string UniqueId
    {
        set
        {
            mUniqueId = value;
            // Tier comes from the third-to-last character and Index from the last, so an id ending
            // in "1_3" gives Tier 1 and Index 3; other layouts fail to parse.
            Tier = int.Parse(mUniqueId.Substring(mUniqueId.Length - 3, 1));
            Index = int.Parse(mUniqueId.Substring(mUniqueId.Length - 1, 1));

            DisplayName = "tio_upgrade_" + mUniqueId + "Name";
            Description = "tio_upgrade_" + mUniqueId + "Description";
            ToolTipText = "tio_upgrade_" + mUniqueId + "Tooltip";

            // load placeholders
            if (I2.Loc.LocalizationManager.GetTranslation(DisplayName).Contains("tio_upgrade_"))
            {
                // Reached when the translated name still contains the key prefix; all three texts
                // are then replaced by one fixed placeholder set.
                DisplayName = I2.Loc.ScriptLocalization.tio_upgrade_chargePlus1Name;
                Description = I2.Loc.ScriptLocalization.tio_upgrade_chargePlus1Description;
                ToolTipText = I2.Loc.ScriptLocalization.tio_upgrade_chargePlus1Tooltip;
            }
        }
        get { return mUniqueId; }
    }
    public string DisplayName;
    public string Description;
    public string ToolTipText;
    public bool IsUnlocked = false;
    /// <summary>
    /// NextNodes and PrevNodes are kept mirrored by AddNextNode.
    /// </summary>
    public List<AbilityUpgradeTierObject> NextNodes = new List<AbilityUpgradeTierObject>();
    public List<AbilityUpgradeTierObject> PrevNodes = new List<AbilityUpgradeTierObject>();

    public int Tier;
    public int Index;

    public AbilityUpgradeEffect Effect;

    /// <summary>
    /// Links both directions; calling it twice adds duplicate entries.
    /// </summary>
    public void AddNextNode(AbilityUpgradeTierObject nextNode)
    {
        NextNodes.Add(nextNode);
        nextNode.PrevNodes.Add(this);
    }

    public void SetEffect(string customEventData)
    {
        // Creates a CUSTOM effect with value 0, then attaches the data string that the ability
        // interprets.
        SetEffect(AbilityUpgradeEffectEnum.CUSTOM, 0);
        Effect.CustomEffectData = customEventData;
    }

    public void SetEffect(AbilityUpgradeEffectEnum effect, float value = 1f)
    {
        SetEffect(effect, value, -1);
    }

    public void SetEffect(AbilityUpgradeEffectEnum effect, float value, int roundsToLast)
    {
        Effect = new AbilityUpgradeEffect(effect, value, roundsToLast);
    }

    public void OnAbilityUsed(BaseClass user, PlayerSkill ability)
    {
        // Locked nodes contribute nothing, even if they have an effect assigned.
        if (IsUnlocked)
        {
            Effect.OnAbilityUsed(user, ability);
        }

    }

    public void OnAbilitySuccess(BaseClass user, BaseClass target, MyHexagon targetCell, PlayerSkill ability)
    {
        if (IsUnlocked)
        {
            Effect.OnAbilitySuccess(user, target, targetCell, ability);
        }

    }

    /// <summary>
    /// Writes a single bool per node, so the reader must visit the nodes in the same order.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(IsUnlocked);
    }

    public void LoadData(ES2Reader reader)
    {
        IsUnlocked = reader.Read<bool>();
    }
}

public class SkillUpgradeData
{
    /// <summary>
    /// Base charges before bonuses; the MaxUses getter adds GetAdditionalCharges to this.
    /// </summary>
    int mMaxUses = 4;

    
    /// <summary>
    /// Recomputed on every read; for example, a base of 4 plus one charge upgrade on Adventurer
    /// gives 6. The setter stores only the base.
    /// </summary>
    public int MaxUses
    {
        get { return mMaxUses + GetAdditionalCharges(); }
        set { mMaxUses = value; }
    }

    public int CurrentUsesRemaining = 4;

    public Dictionary<string, AbilityUpgradeTierObject> AllUpgrades = new Dictionary<string, AbilityUpgradeTierObject>();

    public static float POTENCY_UPGRADE_SMALL = 0.15f;
    public static float POTENCY_UPGRADE_MEDIUM = 0.2f;
    public static float POTENCY_UPGRADE_LARGE = 0.3f;

    /// <summary>
    /// -1 marks the cached damage total as not yet computed.
    /// </summary>
    float AdditionalDamageFromUpgrades = -1;

    public int RankNumber
    {
        get
        {
            // Counts unlocked nodes plus one, so a skill with nothing unlocked is rank 1.
            return AllUpgrades.Values.Sum(d => (!d.IsUnlocked) ? (0) : (1)) + 1;
        }
    }

    public int RangeUpgrades
    {
        get
        {
            int total = 0;

            foreach (var upgradeData in AllUpgrades.Values)
            {
                if (upgradeData.IsUnlocked && upgradeData.Effect.Effect == AbilityUpgradeEffectEnum.USER_MODIFY_RANGE)
                {
                    // Values are truncated to int, so 1.9 adds 1 range.
                    total += (int)upgradeData.Effect.Value;
                }
            }

            return total;
        }
    }

    public void StatusChanged()
    {
        // Must be called after unlock states change, or GetAdditionalDamagePercent keeps returning
        // the old total.
        AdditionalDamageFromUpgrades = -1;
    }

    /// <summary>
    /// Sums the values of unlocked damage upgrades once and caches the result; unlocked 0.15 and
    /// 0.2 upgrades give 0.35.
    /// </summary>
    public float GetAdditionalDamagePercent()
    {
        if (AdditionalDamageFromUpgrades == -1)
        {
            AdditionalDamageFromUpgrades = 0;
            foreach (AbilityUpgradeTierObject upgradeData in AllUpgrades.Values)
            {
                if (upgradeData.Effect.Effect == AbilityUpgradeEffectEnum.USER_MODIFY_DMG && upgradeData.IsUnlocked)
                {
                    AdditionalDamageFromUpgrades += upgradeData.Effect.Value;
                }
            }
        }
        return AdditionalDamageFromUpgrades;
    }

    public SkillUpgradeData(BaseClass character, BaseSkill skill)
    {
        // Builds twelve nodes keyed by class name plus skill id plus a "tier_index" suffix.
        string[] keysToUse = { "0_0", "0_1", "1_0", "1_1", "1_2", "1_3", "2_0", "2_1", "2_2", "2_3", "3_0", "3_1" };

        for (int i = 0; i < keysToUse.Length; i++)
        {
            var node = new AbilityUpgradeTierObject();
            node.UniqueId = character.ClassName + skill.IdName + keysToUse[i];
            AllUpgrades[node.UniqueId] = node;
        }

        // Links the tree: 0_0 leads to 1_0 and 1_1, 0_1 to 1_2 and 1_3, each tier-1 node to the
        // tier-2 node with the same index, and the tier-2 nodes merge in pairs into 3_0 and 3_1.
        AllUpgrades[character.ClassName + skill.IdName + "0_0"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "1_0"]);
        AllUpgrades[character.ClassName + skill.IdName + "0_0"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "1_1"]);

        AllUpgrades[character.ClassName + skill.IdName + "0_1"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "1_2"]);
        AllUpgrades[character.ClassName + skill.IdName + "0_1"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "1_3"]);

        AllUpgrades[character.ClassName + skill.IdName + "1_0"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "2_0"]);
        AllUpgrades[character.ClassName + skill.IdName + "1_1"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "2_1"]);
        AllUpgrades[character.ClassName + skill.IdName + "1_2"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "2_2"]);
        AllUpgrades[character.ClassName + skill.IdName + "1_3"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "2_3"]);

        AllUpgrades[character.ClassName + skill.IdName + "2_0"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "3_0"]);
        AllUpgrades[character.ClassName + skill.IdName + "2_1"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "3_0"]);
        AllUpgrades[character.ClassName + skill.IdName + "2_2"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "3_1"]);
        AllUpgrades[character.ClassName + skill.IdName + "2_3"].AddNextNode(AllUpgrades[character.ClassName + skill.IdName + "3_1"]);
    }

    /// <summary>
    /// Adds unlocked charge upgrades, the Energized dungeon mod and the difficulty bonus, then
    /// subtracts one for exhaustion; the result can be negative.
    /// </summary>
    public int GetAdditionalCharges()
    {
        int amt = 0;

        foreach (AbilityUpgradeTierObject upgradeData in AllUpgrades.Values)
        {
            if (upgradeData.IsUnlocked && upgradeData.Effect != null)
            {
                if (upgradeData.Effect.Effect == AbilityUpgradeEffectEnum.USER_MODIFY_CHARGE)
                {
                    amt += (int)upgradeData.Effect.Value;
                }
            }
        }

        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && PartyManager.Instance.HasDungeonMod(DungeonModsEnum.Energized))
        {
            amt += (int)PartyManager.Instance.GetDungeonMod(DungeonModsEnum.Energized).Value;
        }

        // Only these two presets give a bonus charge; every other preset adds nothing.
        switch (SystemsManager.Instance.DifficultyOptions.DifficultyPreset)
        {
            case DifficultyPresetEnum.Mercenary:
            case DifficultyPresetEnum.Adventurer:
                {
                    ++amt;
                    break;
                }
        }

        // Exhaustion is checked only in a dungeon with a live dungeon instance.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON
           && TioDungeons.Instance != null && TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.EXHAUSTION))
        {
            --amt;
        }

        return amt;
    }

    /// <summary>
    /// Sums unlocked duration upgrades, truncating each value to int.
    /// </summary>
    public int GetAdditionalDuration()
    {
        int amt = 0;

        foreach (AbilityUpgradeTierObject upgradeData in AllUpgrades.Values)
        {
            if (upgradeData.IsUnlocked && upgradeData.Effect != null)
            {
                if (upgradeData.Effect.Effect == AbilityUpgradeEffectEnum.USER_MODIFY_DURATION)
                {
                    amt += (int)upgradeData.Effect.Value;
                }
            }
        }

        return amt;
    }

    public void ResetUses()
    {
        // Refills to the full total, including the current bonuses.
        CurrentUsesRemaining = MaxUses;
    }

    public void GiveNumUses(int uses)
    {
        // Caps at MaxUses; a negative number of uses can push the count below zero.
        CurrentUsesRemaining = Mathf.Min(MaxUses, CurrentUsesRemaining + uses);
    }

    /// <summary>
    /// Builds a bullet list of the tooltips of unlocked upgrades that have a non-empty translation.
    /// </summary>
    public string GetTooltipString()
    {
        string text = "";

        int lastIdx = AllUpgrades.Count - 1;
        int curIdx = 0;

        // Because the rank is always at least 1, the leading blank lines are always added.
        if (RankNumber > 0)
        {
            text += "\n\n";
        }

        foreach (AbilityUpgradeTierObject upgradeData in AllUpgrades.Values)
        {
            if (upgradeData.IsUnlocked && upgradeData.ToolTipText != "" && I2.Loc.LocalizationManager.GetTranslation(upgradeData.ToolTipText) != "")
            {
                text += Utility.BulletPointIcon + " " + I2.Loc.LocalizationManager.GetTranslation(upgradeData.ToolTipText);

                // The index advances for every node, locked ones included, so with 12 nodes only
                // the node at index 11 omits the trailing newline.
                if (curIdx < lastIdx)
                {
                    text += "\n";
                }
            }

            ++curIdx;
        }

        return text;
    }

    public AbilityUpgradeTierObject GetUpgrade(int tier, int index)
    {
        // Returns the first node with that tier and index; Linq's First throws when none matches.
        return AllUpgrades.Values.First(d => d.Tier == tier && d.Index == index);
    }

    public bool CustomUpgradeCheck(string data)
    {
        // Reports whether the first node carrying this custom data string is unlocked.
        return AllUpgrades.Values.First(d => d.Effect.CustomEffectData == data).IsUnlocked;
    }

    public void OnAbilityUsed(BaseClass user, PlayerSkill ability)
    {
        foreach (AbilityUpgradeTierObject upgradeData in AllUpgrades.Values)
        {
            upgradeData.OnAbilityUsed(user, ability);
        }
    }

    public void OnAbilitySuccess(BaseClass user, BaseClass target, MyHexagon targetCell, PlayerSkill ability)
    {
        foreach (AbilityUpgradeTierObject upgradeData in AllUpgrades.Values)
        {
            upgradeData.OnAbilitySuccess(user, target, targetCell, ability);
        }
    }

    /// <summary>
    /// Leaves AllUpgrades empty, so the totals are zero and saving writes only the use count.
    /// </summary>
    public SkillUpgradeData()
    {

    }

    /// <summary>
    /// Upgrade effects fire before the use count changes.
    /// </summary>
    public void UseSkill(BaseClass user, PlayerSkill ability)
    {
        OnAbilityUsed(user, ability);

        // Using the skill with no uses left registers a one-time end-of-turn HP penalty.
        if (CurrentUsesRemaining == 0)
        {
            EventManager.Instance.AddEndOfTurnCombatListener(_noUsesRemainingTakeDamage);
        }

        // Only non-channeled uses spend a charge, and the count never drops below 0.
        if(ability.LengthOfChannel ==  0)
        {
            CurrentUsesRemaining = Mathf.Max(0, CurrentUsesRemaining - 1);
        }
      
    }

    void _noUsesRemainingTakeDamage(BaseClass bc)
    {
        // Unregisters first so the penalty applies only once per registration; it deals 40% of max
        // HP, so 50 max HP means 20 damage.
        EventManager.Instance.RemoveEndOfTurnCombatListener(_noUsesRemainingTakeDamage);
        bc.TakeDamage(null, null, ResistType.NONE, bc.GetMaxSubStat(CharacterSubStats.HP) * 0.4f, null, false, false, true, true, false, false, true);
    }

    public void SetMaxUses(int numUses)
    {
        // Sets the base, then refills to the new total including bonuses.
        MaxUses = numUses;
        ResetUses();
    }

    /// <summary>
    /// Writes the use count and then one unlock flag per node; LoadData reads them back in the same
    /// order.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        writer.Write(CurrentUsesRemaining);
        foreach (AbilityUpgradeTierObject upgradeData in AllUpgrades.Values)
        {
            upgradeData.SaveData(writer);
        }
    }

    public void LoadData(ES2Reader reader)
    {
        CurrentUsesRemaining = reader.Read<int>();
        foreach (AbilityUpgradeTierObject upgradeData in AllUpgrades.Values)
        {
            upgradeData.LoadData(reader);
        }
    }
}
