/*
 * Carries out the commands that Yarn dialogue scripts call through YarnCommand. These commands
 * hand out items, coins and enchantments, change quest rewards and outcomes, switch features on or
 * off, stage hazards, move NPCs and party members, change loyalty, spirit and relationships, and
 * start the dungeon-entry flow. Every argument arrives from the script as a string and is parsed
 * here; bad input usually means the command does nothing or logs an error. Many commands share a
 * command name across overloads. Most feedback goes through the panel returned by
 * GetCurrentScriptedSceneUiPanel, and the world-changing work is passed on to the game's singleton
 * managers.
 */
using UnityEngine;
using System.Collections;
using Yarn.Unity;
using System.Collections.Generic;
using I2.Loc;
using System;
using UnityEngine.SceneManagement;


namespace TIO.Quests
{
    public partial class QuestAndDialogueLoader : DialogueUIBehaviour
    {

        /// <summary>
        /// In a dungeon this picks a random purchasable provision; anywhere else it picks a random
        /// resource of the current city. Random.Range(int, int) excludes its upper bound, so with 4
        /// candidates the index is 0 to 3. An empty list gives nothing and logs nothing. The chosen
        /// item goes out through GiveItem(string), which adds it to the guild inventory and shows
        /// it in the scripted event.
        /// </summary>
        [YarnCommand("GiveProvision")]
        public void GiveProvision()
        {
            if(GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
            {
                List<Item> provisions = new List<Item>(DynamicDataManager.Instance.LootManager.GetPurchasableProvisions());
                if (provisions.Count > 0)
                {
                    GiveItem(provisions[UnityEngine.Random.Range(0, provisions.Count)].uniqueID);
                }
            }
            else
            {
                List<Item> resources = new List<Item>(DynamicDataManager.Instance.LootManager.GetRegionalResources(GuildManager.Instance.GetCurrentCity(), true));
                if (resources.Count > 0)
                {
                    GiveItem(resources[UnityEngine.Random.Range(0, resources.Count)].uniqueID);
                }
            }
           
        }

        /// <summary>
        /// Does nothing outside a dungeon. Inside a dungeon it always gives random dungeon loot and
        /// sometimes gives an enchantment as well.
        /// </summary>
        [YarnCommand("LootLockedChest")]
        public void LootLockedChest()
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
            {
                DynamicDataManager.Instance.LootManager.GiveRandomDungeonLoot();
                bool hasScavenger = PartyManager.Instance.HasJob(CharacterJobEnum.Scavenger);
                // Random.Range(0, 100) returns 0 to 99, so the test "<= 65" passes for 66 of the
                // 100 values. The enchantment chance is therefore 66% with a Scavenger in the
                // party and 46% without one.
                if(UnityEngine.Random.Range(0,100) <= (hasScavenger?65:45))
                {
                    GiveEnchantment();
                }
            }
        }

        /// <summary>
        /// This overload takes no arguments, so the reward depends only on the world state. In a
        /// dungeon it gives random dungeon loot. Elsewhere it gives a random resource of the
        /// current city, chosen the same way as in GiveProvision.
        /// </summary>
        [YarnCommand("GiveItem")]
        public void GiveItem()
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
            {
                DynamicDataManager.Instance.LootManager.GiveRandomDungeonLoot();
            }
            else
            {
                List<Item> resources = new List<Item>(DynamicDataManager.Instance.LootManager.GetRegionalResources(GuildManager.Instance.GetCurrentCity(), true));
                if (resources.Count > 0)
                {
                    GiveItem(resources[UnityEngine.Random.Range(0, resources.Count)].uniqueID);
                }
            }
        }

        /// <summary>
        /// Both bounds must parse as integers, or nothing is given. The integer Range excludes its
        /// upper bound, so "1","4" gives 1 to 3 items. Each item comes from the argument-less
        /// GiveItem, so the loot type follows the current world state.
        /// </summary>
        [YarnCommand("GiveRandomItems")]
        public void GiveRandomItems(string num, string num2)
        {
            if (int.TryParse(num, out int lowerBound) && int.TryParse(num2, out int upperBound))
            {
                int itemCount = UnityEngine.Random.Range(lowerBound, upperBound);
                for(int i = 0; i < itemCount; i++)
                {
                    GiveItem();
                }
            }
        }

        /// <summary>
        /// Needs a quest on the current panel. The coin pouch is created under the given unique
        /// name, with a description that includes the quest's parsed name. Its last argument is a
        /// "turnToCoinOnQuestEnd:" tag followed by the quest's node name. GiveQuestItem then looks
        /// up that same unique name, so CreateItem must run first.
        /// </summary>
        [YarnCommand("GiveQuestCoins")]
        public void GiveQuestCoins(string itemUniqueName, string amount)
        {
            if(GetCurrentScriptedSceneUiPanel().AssociatedQuest != null)
            {
                CreateItem(itemUniqueName, "Coin Pouch", "Coins to be used for the contract '" + ScriptedSceneUiPanel.ParseText(GetCurrentScriptedSceneUiPanel().AssociatedQuest.Name, GetCurrentScriptedSceneUiPanel().AssociatedQuest) + "'.", amount, "coinPouch", "true", "turnToCoinOnQuestEnd:" + GetCurrentScriptedSceneUiPanel().AssociatedQuest.Quest.NodeName);
                GiveQuestItem(itemUniqueName);
            }
            else
            {
                Debug.LogError("Tried to create some quest coins but this event we're on doesnt have a quest assocaited with it!");
            }
        }

        /// <summary>
        /// Unlike GiveItem(string), this refuses to act without a quest on the current panel. The
        /// copy's generated id is added to the quest's MustNotSellitems, so the rule applies to
        /// that single instance and not to every item with the same unique name.
        /// </summary>
        [YarnCommand("GiveQuestItem")]
        public void GiveQuestItem(string uniqueName)
        {
            if (GetCurrentScriptedSceneUiPanel().AssociatedQuest != null)
            {
                // Script arguments can still carry double quotes, so they are stripped before the
                // lookup: "\"coins\"" becomes "coins".
                uniqueName = uniqueName.Replace("\"", "");
                Item item = DynamicDataManager.Instance.LootManager.GetCopyOfItem(uniqueName);
                if (item != null)
                {
                    GuildManager.Instance.AddNewItemToGuildInventory(item);
                    GetCurrentScriptedSceneUiPanel().AddItem(item, 1);
                    GetCurrentScriptedSceneUiPanel().AssociatedQuest.MustNotSellitems.Add(item.generatedUniqueId.Value);
                }
                else
                {
                    Debug.LogError("Tried to give an item to the player but it couldnt be found in the database.");
                }
            }
            else
            {
                Debug.LogError("Tried to give a quest item but the quest couldnt be found to attach it to.");
            }
        }

        /// <summary>
        /// Gives one copy of the named item. It adds the copy to the guild inventory and then to
        /// the scripted event with a count of 1. Double quotes are stripped first, as in
        /// GiveQuestItem. An unknown name logs an error that includes the id.
        /// </summary>
        [YarnCommand("GiveItem")]
        public void GiveItem(string uniqueName)
        {
            uniqueName = uniqueName.Replace("\"", "");
            Item item = DynamicDataManager.Instance.LootManager.GetCopyOfItem(uniqueName);
            if (item != null)
            {
                GuildManager.Instance.AddNewItemToGuildInventory(item);
                InsertItemIntoScriptedEvent(item, 1);
            }
            else
            {
                Debug.LogError("Tried to give an item to the player but it couldnt be found in the database. item id = " + uniqueName);
            }
        }

        /// <summary>
        /// Each loop pass fetches its own copy, so "3" adds three separate inventory items. Only
        /// the copy held after the last pass is shown, once, with the total count. If amount does
        /// not parse, or is zero or negative, the loop adds nothing and no text appears.
        /// </summary>
        [YarnCommand("GiveItem")]
        public void GiveItem(string uniqueName, string amount)
        {
            if (int.TryParse(amount, out int result))
            {
                uniqueName = uniqueName.Replace("\"", "");
                string displayName = "";
                Item item = null;
                for (int i = 0; i < result; ++i)
                {
                    item = DynamicDataManager.Instance.LootManager.GetCopyOfItem(uniqueName);
                    if (item != null)
                    {
                        // displayName only records whether at least one copy was found; nothing
                        // else reads it.
                        if (displayName == "")
                        {
                            displayName = item.DisplayName;
                        }
                        GuildManager.Instance.AddNewItemToGuildInventory(item);
                    }
                    else
                    {
                        Debug.LogError("Tried to give an item to the player but it couldnt be found in the database.");
                    }
                }

                if(displayName != "")
                {
                    //Add the text that shows when you add loot
                    InsertItemIntoScriptedEvent(item, result);
                }
            }
        }


        /// <summary>
        /// Records the failure on the quest's "primary" objective before the quest is turned in.
        /// The turn-in passes null as its second argument.
        /// </summary>
        [YarnCommand("FailQuest")]
        public void FailQuest(string questName)
        {
           CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(questName);
            UpdateQuestObjective(quest.Quest.NodeName, "primary", QuestObjectiveStatus.FAILED.ToString(), "");
            
            GuildManager.Instance.TurnInQuest(quest, null);
        }

        /// <summary>
        /// Works like FailQuest, but passes true as the third argument of TurnInQuest. If no active
        /// quest has the given node name, it does nothing.
        /// </summary>
        [YarnCommand("FailQuestSkipResults")]
        public void FailQuestSkipResults(string questName)
        {
            CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(questName);
            if(quest != null)
            {
                UpdateQuestObjective(quest.Quest.NodeName, "primary", QuestObjectiveStatus.FAILED.ToString(), "");
                GuildManager.Instance.TurnInQuest(quest, null, true);
            }
        }
        /// <summary>
        /// Adds a random enchantment's uniqueID to the reward items of the named active quest. The
        /// reward is only stored on the quest here and is not given out. If no quest matches,
        /// nothing happens.
        /// </summary>
        [YarnCommand("AddRewardEnchantmentForQuest")]
        public void AddRewardEnchantmentForQuest(string questNodeName)
        {
            CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(questNodeName);
            if (quest != null)
            {
                EnchantmentEquipmentItem item = DynamicDataManager.Instance.LootManager.GetRandomEnchantment();
                quest.Rewards.Items.Add(item.uniqueID);
            }
        }
        /// <summary>
        /// Same as AddRewardEnchantmentForQuest, except that GetRandomEnchantment gets true, which
        /// selects the rare variant.
        /// </summary>
        [YarnCommand("AddRewardRareEnchantmentForQuest")]
        public void AddRewardRareEnchantmentForQuest(string questNodeName)
        {
            CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(questNodeName);
            if (quest != null)
            {
                EnchantmentEquipmentItem item = DynamicDataManager.Instance.LootManager.GetRandomEnchantment(true);
                quest.Rewards.Items.Add(item.uniqueID);
            }
        }

        /// <summary>
        /// Scales the quest's gold reward by a float multiplier. Mathf.RoundToInt rounds halves to
        /// the even integer, so 125 gold with "0.5" gives 62.5, which becomes 62. A multiplier that
        /// does not parse is caught and logged as a warning. The quest lookup sits inside the try
        /// too, so an unknown node name also ends in that warning.
        /// </summary>
        [YarnCommand("ModifyQuestRewardGold")]
        public void ModifyQuestRewardGold(string questNodeName, string multiplier)
        {
            questNodeName = questNodeName.Replace("\"", "");
            CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(questNodeName);
            try
            {
                float result = float.Parse(multiplier);
                quest.Rewards.goldReward = Mathf.RoundToInt(quest.Rewards.goldReward * result);
            }
            catch (Exception)
            {
                Debug.LogWarning("Failed to parse rewards in ModifyQuestRewards for " + questNodeName);
            }
        }

        /// <summary>
        /// Reads a comma-separated list of reward entries. Entries "xp:N" and "gold:N" replace the
        /// current values instead of adding to them. Any other entry is added whole, colon part
        /// included, to the reward items. So "xp:200,gold:50,sword" sets 200 XP and 50 gold and
        /// adds "sword". Only the type is lowercased, so "XP:10" matches.
        /// </summary>
        [YarnCommand("ModifyQuestRewards")]
        public void ModifyQuestRewards(string questNodeName, string rewards)
        {
            CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(questNodeName);
            try
            {
               
                string[] newRewards = rewards.Split(',');
                foreach (string reward in newRewards)
                {
                    string[] parts = reward.Split(':');
                    string type = parts[0].ToLowerInvariant();

                    // "continue" and "break" both move on to the next entry, because nothing
                    // follows the switch.
                    switch (type)
                    {
                        case "xp":
                            int xp = Int32.Parse(parts[1]);
                            quest.Rewards.xpReward = xp;
                            continue;
                        case "gold":
                            int gold = Int32.Parse(parts[1]);
                            quest.Rewards.goldReward = gold;
                            continue;

                        default:
                            quest.Rewards.Items.Add(reward);
                            break;
                    }

                   
                }
            }
            catch (Exception)
            {
                Debug.LogWarning("Failed to parse rewards in ModifyQuestRewards for " + questNodeName);
            }

        }

        /// <summary>
        /// Nothing changes unless "enabled" parses as a boolean ("true" or "false" in any case).
        /// The feature name is turned into a FeatureNameEnum and used as the key into
        /// FeatureEnabled. The message and whenToEnable text are stored even when the feature is
        /// being enabled.
        /// </summary>
        [YarnCommand("SetFeatureEnabled")]
        public void SetFeatureEnabled(string feature, string enabled, string whenToEnable, string message)
        {
            if (Boolean.TryParse(enabled, out bool result))
            {
                FeatureBlocker featureObj = FeatureEnabled[Utility.GetEnumFromString<FeatureNameEnum>(feature)];
                featureObj.Enabled = result;
                featureObj.ReasonForBeingDisabled = message;
                featureObj.WhenToEnable = whenToEnable;
            }
        }

        /// <summary>
        /// Turns in the named active quest with only the default options of TurnInQuest.
        /// </summary>
        [YarnCommand("CompleteQuest")]
        public void CompleteQuest(string questNodeName)
        {
            CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(questNodeName);
            GuildManager.Instance.TurnInQuest(quest, null);
        }


        /// <summary>
        /// Instantiates the credits prefab at the world origin with no rotation. It then tells the
        /// Credits component found among the prefab's children to hide its main canvas.
        /// </summary>
        [YarnCommand("PlayCredits")]
        public void PlayCredits()
        {
            GameObject scene = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Screens/Credits.prefab"), Vector3.zero, Quaternion.identity);
            scene.GetComponentInChildren<Credits>().HideMainCanvas();
        }

        [YarnCommand("SetOnLastEnemyKilledEvent")]
        public void SetOnLastEnemyKilledEvent(string eventName)
        {
            NpcEventManager.Instance.CurrentEvent.SetOnLastEnemyKilledEvent(eventName);
        }

        /// <summary>
        /// Replaces SpecialHazards with a new list that holds a single falling-arrows hazard. Any
        /// hazards set before are dropped, not kept alongside it.
        /// </summary>
        [YarnCommand("FireArrowsEveryRound")]
        public void FireArrowsEveryRound()
        {
            SpecialHazards = new List<TileSpecificHazard>();
            TileSpecificHazard hazard = new TileSpecificHazard(HazardsType.FallingArrows, 100.0f, 100f, 100f, 10, 10, "Prefabs/Dungeons/Crypt/_SCENES/Props/hazards/fallingArrows.prefab");
            SpecialHazards.Add(hazard);
        }

        /// <summary>
        /// Assigns an empty list instead of null, so code that reads SpecialHazards still gets a
        /// list.
        /// </summary>
        [YarnCommand("StopFiringArrowsEveryRound")]
        public void StopFiringArrowsEveryRound()
        {
            SpecialHazards = new List<TileSpecificHazard>();
        }

        /// <summary>
        /// The flags are case-sensitive substring checks on extra. For example,
        /// "skipResults,skipTurnInEvent" sets both, and "skipResults" alone sets only the first.
        /// </summary>
        [YarnCommand("CompleteQuest")]
        public void CompleteQuest(string questNodeName, string extra)
        {
            CachedQuest quest = GuildManager.Instance.GetActiveQuestByNodeName(questNodeName);
            GuildManager.Instance.TurnInQuest(quest, null, extra.Contains("skipResults"), extra.Contains("skipTurnInEvent"));
        }

        /// <summary>
        /// GameObject.Find only finds active objects, so "WarlordNpc" itself must be active; only
        /// its first child is switched on.
        /// </summary>
        [YarnCommand("ShowTorinNpcOnLedge")]
        public void ShowTorinNpcOnLedge()
        {
            GameObject.Find("WarlordNpc").transform.GetChild(0).transform.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reverses ShowTorinNpcOnLedge by switching the same first child off. The same active
        /// "WarlordNpc" parent must be present.
        /// </summary>
        [YarnCommand("HideTorinNpcOnLedge")]
        public void HideTorinNpcOnLedge()
        {
            GameObject.Find("WarlordNpc").transform.GetChild(0).transform.gameObject.SetActive(false);
        }

        [YarnCommand("HideWindow")]
        public void HideWindow()
        {
            ScriptedSceneUiPanel panel = GetCurrentScriptedSceneUiPanel();
            if (panel != null)
            {
                panel.HidePanel();
            }
        }


        /// <summary>
        /// The old text elements are cleared before the panel is shown, so a reopened window starts
        /// empty.
        /// </summary>
        [YarnCommand("ShowWindow")]
        public void ShowWindow()
        {
            ScriptedSceneUiPanel panel = GetCurrentScriptedSceneUiPanel();
            if (panel != null)
            {
                panel.ClearTextElements();
                panel.ShowPanel();
            }
        }

        /// <summary>
        /// Stores the side text exactly as given, with no parsing or checks.
        /// </summary>
        [YarnCommand("ForceCombatSide")]
        public void ForceCombatSide(string side)
        {

            CombatEngineTIO.Instance.ForcedCombatSide = side;
        }


        /// <summary>
        /// Does nothing when no TioDungeons instance exists.
        /// </summary>
        [YarnCommand("ShowParty")]
        public void ShowParty()
        {
            if (TioDungeons.Instance != null)
            {
                ScriptedSceneUiPanel uiPanel = GetCurrentScriptedSceneUiPanel();
                TioDungeons.Instance.ShowParty();
            }
        }
        /// <summary>
        /// The panel is zoomed out before the party is shown on the named tile. If there is no
        /// panel, the zoom step is skipped.
        /// </summary>
        [YarnCommand("ShowParty")]
        public void ShowParty(string tileName)
        {
            if (TioDungeons.Instance != null)
            {
                ScriptedSceneUiPanel uiPanel = GetCurrentScriptedSceneUiPanel();
                if(uiPanel != null)
                {
                    uiPanel.DoZoomOut();
                }

                TioDungeons.Instance.ShowParty(tileName);
            }
        }

        /// <summary>
        /// The call is skipped when no CombatEngineTIO instance exists.
        /// </summary>
        [YarnCommand("AddVoidPortal")]
        public void AddVoidPortal()
        {
            if (CombatEngineTIO.Instance != null)
            {
                CombatEngineTIO.Instance.AddVoidPortal();
            }
        }

        [YarnCommand("FinishedVoidPortal")]
        public void FinishedVoidPortal()
        {
            RealmSimManager.Instance.ScourgeDragonManager.FinishedVoidPortal();
        }

        [YarnCommand("CloseAllVoidPortals")]
        public void CloseAllVoidPortals()
        {
            RealmSimManager.Instance.ScourgeDragonManager.CloseAllVoidPortals();
        }

        /// <summary>
        /// EndOfScourge gets false first in both outcomes. Its second argument tells success (true)
        /// apart from failure (false).
        /// </summary>
        [YarnCommand("ScourgeEndSuccess")]
        public void ScourgeEndSuccess()
        {
            RealmSimManager.Instance.ScourgeDragonManager.EndOfScourge(false, true);
        }

        [YarnCommand("ScourgeEndFail")]
        public void ScourgeEndFail()
        {
            RealmSimManager.Instance.ScourgeDragonManager.EndOfScourge(false, false);
        }


        /// <summary>
        /// Theme changes are ignored outside a dungeon.
        /// </summary>
        [YarnCommand("SetTheme")]
        public void SetTheme(string theme)
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
            {
                TioDungeons.Instance.SetTheme(theme);
            }
        }

        /// <summary>
        /// Passes empty text for the extra data and the scouting report to the three-argument
        /// overload.
        /// </summary>
        [YarnCommand("ShowPartyOnRegionTileset")]
        public void ShowPartyOnRegionTileset(string scriptedEventNode)
        {
            ShowPartyOnRegionTileset(scriptedEventNode, "");
        }

        /// <summary>
        /// Passes empty text for the scouting report.
        /// </summary>
        [YarnCommand("ShowPartyOnRegionTileset")]
        public void ShowPartyOnRegionTileset(string scriptedEventNode, string extraData)
        {
            ShowPartyOnRegionTileset(scriptedEventNode, extraData, "");
        }

        /// <summary>
        /// Prepares and starts the dungeon-entry flow onto a regional outdoor tileset, forced to a
        /// 1x1 dungeon. Each comma-separated entry in extraData is read in turn: an entry
        /// containing "quest." (any case) names the quest, "skipToDungeon" exactly asks to skip
        /// ahead, and "Tileset:Name" forces the tileset type. Empty extraData still splits into one
        /// empty entry, so the loop runs once.
        /// </summary>
        [YarnCommand("ShowPartyOnRegionTileset")]
        public void ShowPartyOnRegionTileset(string scriptedEventNode, string extraData, string scoutingReport)
        {
            TilesetToLoadInto = TilesetToChoose.RegionalOutdoors;
            ForceTo1x1Dungeon = true;
            ScriptedSceneUiPanel uiPanel = GetCurrentScriptedSceneUiPanel();

            bool skipToDungeon = false;
            // This is reset first; without that, a node name left from an earlier entry into a
            // dungeon would carry over.
            PrepareForDungeonScreen.QuestNodeName = "";
            var extras = extraData.Split(',');
            for (int i = 0; i < extras.Length; ++i)
            {
                if (extras[i].ToLowerInvariant().Contains("quest."))
                {
                    PrepareForDungeonScreen.QuestNodeName = extras[i];

                    if (uiPanel != null)
                    {
                        uiPanel.AssociatedQuest = GuildManager.Instance.GetActiveQuestByNodeName(PrepareForDungeonScreen.QuestNodeName);
                    }
                }
                // This runs on every pass and after the quest entry is checked. The panel's
                // associated quest therefore always overrides the node name, and it becomes the
                // party's active quest.
                if (uiPanel != null)
                {
                    uiPanel.UnBlurOnExit = false;
                    if (uiPanel.AssociatedQuest != null)
                    {
                        PrepareForDungeonScreen.QuestNodeName = uiPanel.AssociatedQuest.Quest.NodeName;
                        PartyManager.Instance.SetCurretlyActiveQuestWeOnPlaying(uiPanel.AssociatedQuest.Quest.NodeName, "");
                    }
                }



                // Any extraData entry equal to the skip flag turns on skipping to the dungeon.
                skipToDungeon = skipToDungeon || extras[i] == "skipToDungeon";
                if(extras[i].Contains("Tileset:"))
                {
                    // Only the text between the first and second colon is used as the enum name,
                    // so "Tileset:Name" yields Name.
                    ForceTilesetType = Utility.GetEnumFromString<TileSetType>(extras[i].Split(':')[1]);
                }
            }

            // Passes false as the third argument. The flags gathered above come next, then the
            // scouting report.
            SystemsManager.Instance.StartEnterDungeonScreenFlow(PrepareForDungeonScreen.QuestNodeName, scriptedEventNode, false, skipToDungeon, scoutingReport);
            if (uiPanel != null && uiPanel.AssociatedQuest != null)
            {
                // Keeps the panel's quest as the current cached quest. The party is then set to
                // exit after combat.
                CurrentQuestCached = uiPanel.AssociatedQuest;
            }
            PartyManager.Instance.ForceExitAfterCombat = true;
        }

        /// <summary>
        /// Starts the dungeon-entry flow for the given quest directly, with no event node, no
        /// skipping and no scouting report.
        /// </summary>
        [YarnCommand("EnterQuestDungeon")]
        public void EnterQuestDungeon(string quest)
        {
            SystemsManager.Instance.StartEnterDungeonScreenFlow(quest, "", false, false, "");
        }

        /// <summary>
        /// The town version of ShowPartyOnRegionTileset. It reads no extra data, takes the quest
        /// only from the panel, keeps the node name in a local variable and does not set
        /// CurrentQuestCached.
        /// </summary>
        [YarnCommand("ShowPartyOnRegionTownTileset")]
        public void ShowPartyOnRegionTownTileset(string scriptedEventNode)
        {
            TilesetToLoadInto = TilesetToChoose.RegionalTown;
            ForceTo1x1Dungeon = true;
            ScriptedSceneUiPanel uiPanel = GetCurrentScriptedSceneUiPanel();
            string questNodeName = "";
            if (uiPanel != null)
            {
                uiPanel.UnBlurOnExit = false;
                if (uiPanel.AssociatedQuest != null)
                {
                    questNodeName = uiPanel.AssociatedQuest.Quest.NodeName;
                    PartyManager.Instance.SetCurretlyActiveQuestWeOnPlaying(uiPanel.AssociatedQuest.Quest.NodeName, "");
                }
            }

            SystemsManager.Instance.StartEnterDungeonScreenFlow(questNodeName, scriptedEventNode, false, false, "");
            PartyManager.Instance.ForceExitAfterCombat = true;
        }

        [YarnCommand("ShowVanguardFactionUI")]
        public void ShowVanguardFactionUI()
        {
            // The null-conditional skips the UI when the "vanguard" faction has no stage object.
            DynamicDataManager.Instance.WorldFactions["vanguard"].StageObject?.ShowFactionUI();
        }

        /// <summary>
        /// Zero is accepted but does nothing at all, not even text. A nonzero value changes the
        /// spirit of each alive party member. It then shows "tio_GainedSpirit" for gains or
        /// "tio_SpiritChange" for losses, with the number passed as text.
        /// </summary>
        [YarnCommand("AdjustPartySpirit")]
        public void AdjustPartySpirit(string value)
        {
            int result = 0;
            if (int.TryParse(value, out result))
            {
                if (result != 0)
                {
                    foreach (BaseClass character in PartyManager.Instance.GetCurrentAliveParty(false, true))
                    {
                        character.ModifySpirit(result, true, false);
                    }

                    ScriptedSceneUiPanel uiPanel = GetCurrentScriptedSceneUiPanel();
                    if (uiPanel != null)
                    {
                        if (result > 0)
                        {
                            uiPanel.SetText(LocalizationManager.GetTranslation("tio_GainedSpirit", result.ToString(), true, 0, true, false, null, null));
                        }
                        else
                        {
                            uiPanel.SetText(LocalizationManager.GetTranslation("tio_SpiritChange", result.ToString(), true, 0, true, false, null, null));
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("Tried to AdjustPartySpirit but couldn't parse the value " + value);
            }
        }

        /// <summary>
        /// Every ordered pair of different, living characters in the event gets a DISAGREE_WITH
        /// change, so each pair is changed in both directions. Three living characters give six
        /// calls. Nothing happens without a panel.
        /// </summary>
        [YarnCommand("AddHateAmongThoseInCurrentEvent")]
        public void AddHateAmongThoseInCurrentEvent()
        {
            ScriptedSceneUiPanel uiPanel = GetCurrentScriptedSceneUiPanel();
            if (uiPanel != null)
            {
                foreach (BaseClass character in uiPanel.ScriptedEventObject.CharactersInvolved)
                {
                    foreach (BaseClass other in uiPanel.ScriptedEventObject.CharactersInvolved)
                    {
                        if (!ReferenceEquals(character, other) && character.IsAlive && other.IsAlive)
                        {
                            character.AlterRelationship(other.UNIQUE_ID, RelationshipAlteringEvent.DISAGREE_WITH);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks result random active roster members and applies AGREE_WITH between every ordered
        /// pair. Text lines are added only during the first outer pass, so three characters give
        /// six relationship changes but only two lines, both naming the first character.
        /// </summary>
        [YarnCommand("AddFondnessBetween")]
        public void AddFondnessBetween(string num)
        {
            if (int.TryParse(num, out int result))
            {
                List<BaseClass> characters = GuildManager.Instance.GetRandomActiveRoster(result);
                bool isFirst = true;
                foreach (BaseClass character in characters)
                {
                    foreach (BaseClass other in characters)
                    {
                        if (!ReferenceEquals(other, character))
                        {
                            if (isFirst)
                            {
                                InsertTextIntoScriptedEvent(character.CharacterInfo.FirstName + " " + Utility.LoyaltyIcon + " " + other.CharacterInfo.FirstName);
                            }
                            character.AlterRelationship(other.UNIQUE_ID, RelationshipAlteringEvent.AGREE_WITH);
                        }
                    }
                    isFirst = false;
                }
            }
            else
            {
                Debug.LogError("Tried to AddFondnessBetween but couldn't parse the value " + num);
            }
        }

        /// <summary>
        /// For each listed trait, roster members who have it gain value in loyalty. Members without
        /// it who have a conflicting trait lose the same amount. So "3" gives +3 to trait holders
        /// and -3 to the conflicting ones. Value is parsed again for each trait, so a bad value
        /// logs one error per trait. A character matching two listed traits is adjusted twice.
        /// </summary>
        [YarnCommand("AdjustGuildLoyaltyBasedOnTraitAction")]
        public void AdjustGuildLoyaltyBasedOnTraitAction(string traitString, string value)
        {
            string[] traits = traitString.Split(',');
            for (int i = 0; i < traits.Length; i++)
            {
                if (int.TryParse(value, out int result))
                {
                    CharacterTrait trait = Utility.GetEnumFromString<CharacterTrait>(traits[i]);
                    List<CharacterTrait> conflictingTraits = CharacterTraitObject.GetConflictingTraits(trait);
                    foreach (BaseClass character in GuildManager.Instance.GetRoster(true))
                    {
                        if (character.HasTrait(trait))
                        {
                            InsertTextIntoScriptedEvent(character.CharacterInfo.FirstName + " " + Utility.LoyaltyIcon + " " + Utility.PositiveOrNegativeArrowsWithText(result, true));
                            character.AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, result);
                        }
                        else if (character.HasTraits(conflictingTraits))
                        {
                            InsertTextIntoScriptedEvent(character.CharacterInfo.FirstName + " " + Utility.LoyaltyIcon + " " + Utility.PositiveOrNegativeArrowsWithText(-result, true));
                            character.AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, -result);
                        }
                    }
                }
                else
                {
                    Debug.LogError("Tried to AdjustGuildLoyaltyBasedOnTraitAction but couldn't parse the value " + value);
                }
            }
        }

        /// <summary>
        /// Runs as a coroutine so it can wait for the map to finish any movement that is under way.
        /// </summary>
        [YarnCommand("MoveToPrevTile")]
        public void MoveToPrevTile()
        {
            StartCoroutine(_moveToPrevTile());
        }

        /// <summary>
        /// A non-null yield value that is not a YieldInstruction waits one frame, so the map is
        /// checked again every frame until it is idle. After that, the previous tile is highlighted
        /// along with the current one and the move-if-allowed routine runs.
        /// </summary>
        private IEnumerator _moveToPrevTile()
        {
            while (!TioDungeons.Instance.MapManager.IsIdle)
            {
                yield return true;
            }

            TioDungeons.Instance.CurHighlightedTile = TioDungeons.Instance.MapManager.PreviousTile;
            TioDungeons.Instance.MapManager.HighlightingTiles = new List<TioDungeonTile>() { TioDungeons.Instance.MapManager.PreviousTile, TioDungeons.Instance.MapManager.CurrentTile };
            TioDungeons.Instance.IfCanMoveToTileThenDo();
        }

        /// <summary>
        /// num is how many random active roster members are affected, and value is the loyalty
        /// change. A bad value logs an error; a bad count does nothing and logs nothing. Each
        /// affected member gets a line of text.
        /// </summary>
        [YarnCommand("AdjustGuildLoyalty")]
        public void AdjustGuildLoyalty(string num, string value)
        {
            int result = 0;
            if (int.TryParse(value, out result))
            {
                if (int.TryParse(num, out int count))
                {
                    foreach (BaseClass character in GuildManager.Instance.GetRandomActiveRoster(count))
                    {
                        InsertTextIntoScriptedEvent(character.CharacterInfo.FirstName + " " + Utility.LoyaltyIcon + " " + Utility.PositiveOrNegativeArrowsWithText(result, true));
                        character.AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, result);
                    }
                }
            }
            else
            {
                Debug.LogError("Tried to AdjustGuildLoyalty but couldn't parse the value " + value);
            }
        }

        /// <summary>
        /// In a dungeon only the alive party is changed; elsewhere the whole roster is. No event
        /// text is added.
        /// </summary>
        [YarnCommand("AdjustPartyLoyalty")]
        public void AdjustPartyLoyalty(string value)
        {
            int result = 0;
            if (int.TryParse(value, out result))
            {
                if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
                {
                    foreach (BaseClass character in PartyManager.Instance.GetCurrentAliveParty(false, true))
                    {
                        character.AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, result);
                    }
                }
                else
                {
                    foreach (BaseClass character in GuildManager.Instance.GetRoster(true))
                    {
                        character.AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, result);
                    }
                }
            }
            else
            {
                Debug.LogError("Tried to AdjustPartyLoyalty but couldn't parse the value " + value);
            }
        }

        [YarnCommand("DeclineQuest")]
        public void DeclineQuest(string questNodeName)
        {
            QuestEngine.Instance.GetQuestByNodeName(questNodeName);
        }

        /// <summary>
        /// Moves at the default speed "1".
        /// </summary>
        [YarnCommand("MoveNpc")]
        public void MoveNpc(string index, string X, string Y, string waitUntilFinished)
        {
            MoveNpc(index, X, Y, waitUntilFinished, "1");
        }

        /// <summary>
        /// Turns cell counts into offsets by multiplying by the cell width and height. MoveNpc
        /// reads the results with int.TryParse, so a product that does not print as a whole number
        /// causes no move.
        /// </summary>
        [YarnCommand("MoveNpcNumHex")]
        public void MoveNpcNumHex(string index, string cellX, string cellY, string waitUntilFinished)
        {
            if (float.TryParse(cellX, out float x) && float.TryParse(cellY, out float y))
            {
                string moveX = (CellGrid.WIDTH_OF_CELL * x).ToString();
                string moveY = (CellGrid.HEIGHT_OF_CELL * y).ToString();
                MoveNpc(index, moveX, moveY, waitUntilFinished, "1");
            }
        }

        /// <summary>
        /// The same conversion from cells to offsets, applied to a party member through MovePlayer.
        /// </summary>
        [YarnCommand("MovePlayerNumHex")]
        public void MovePlayerNumHex(string index, string cellX, string cellY, string waitUntilFinished)
        {
            if (float.TryParse(cellX, out float x) && float.TryParse(cellY, out float y))
            {
                string moveX = (CellGrid.WIDTH_OF_CELL * x).ToString();
                string moveY = (CellGrid.HEIGHT_OF_CELL * y).ToString();
                MovePlayer(index, moveX, moveY, waitUntilFinished, "1");
            }
        }

        /// <summary>
        /// SetFacing(false) turns each alive party member to face left.
        /// </summary>
        [YarnCommand("PartyFaceLeft")]
        public void PartyFaceLeft()
        {
            IList<BaseClass> party = PartyManager.Instance.GetCurrentAliveParty(false, true);
            for (int i = 0; i < party.Count; i++)
            {
                party[i].StageObject.SetFacing(false);
            }
        }

        /// <summary>
        /// SetFacing(true) turns each alive party member to face right.
        /// </summary>
        [YarnCommand("PartyFaceRight")]
        public void PartyFaceRight()
        {
            IList<BaseClass> party = PartyManager.Instance.GetCurrentAliveParty(false, true);
            for (int i = 0; i < party.Count; i++)
            {
                party[i].StageObject.SetFacing(true);
            }
        }

        /// <summary>
        /// index is first matched against SpecialId: the first alive member whose SpecialId
        /// contains the text has its position used instead. A number therefore counts as a position
        /// only when no SpecialId contains it, and unmatched non-numeric text falls back to member
        /// 0. X and Y are whole-number offsets passed to the shared mover at the given speed.
        /// </summary>
        [YarnCommand("MovePlayer")]
        public void MovePlayer(string index, string X, string Y, string waitUntilFinished, string speed)
        {
            IList<BaseClass> party = PartyManager.Instance.GetCurrentAliveParty(false, true);
            for (int i = 0; i < party.Count; i++)
            {
                if (party[i].SpecialId.Contains(index))
                {
                    index = i.ToString();
                    break;
                }
            }

            int playerIndex = 0;
            int x = 0;
            int y = 0;
            if (!int.TryParse(index, out playerIndex))
            {
                playerIndex = 0;
            }

            float moveSpeed = 0f;
            if (float.TryParse(speed, out moveSpeed) && int.TryParse(X, out x) && int.TryParse(Y, out y))
            {
                // Capping at party.Count lets the next check turn down any index past the end,
                // instead of reading outside the list.
                playerIndex = Mathf.Min(playerIndex, party.Count);
                if (playerIndex < party.Count)
                {
                    BaseUnitStageObject stageObject = party[playerIndex].StageObject;
                    // Only "true" in any case, or "1", makes the dialogue wait for the move to
                    // finish.
                    WaitOnCharacterAnimToFinish = waitUntilFinished.ToLowerInvariant() == "true" || waitUntilFinished == "1";
                    ScriptedDialogueSceneManager.Instance.MoveNpc(stageObject, new Vector2(x, y), moveSpeed);
                }
            }
        }

        /// <summary>
        /// Moves a party member to a cell offset from an NPC. The target is the NPC's position plus
        /// the offset in cells, and the mover gets the difference from the player's own position.
        /// For example, with the NPC at x 10, an offset of -1 and a cell width of 2, the target is
        /// 8; a player at x 3 then moves by 5. Speed is fixed at 1, and the wait flag is left
        /// unchanged.
        /// </summary>
        [YarnCommand("MovePlayerToNpcHex")]
        public void MovePlayerToNpcHex(string playerIndex, string npcIndex, string celloffsetX, string celloffsetY)
        {
            if (int.TryParse(playerIndex, out int playerNum) && int.TryParse(npcIndex, out int npcNum) && int.TryParse(celloffsetX, out int offsetX) && int.TryParse(celloffsetY, out int offsetY) && npcNum < ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent.Count)
            {
                IList<BaseClass> party = PartyManager.Instance.GetCurrentAliveParty(false, true);
                if (playerNum < party.Count)
                {
                    BaseUnitStageObject npc = ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent[npcNum].GetComponent<BaseUnitStageObject>();
                    float targetX = npc.transform.position.x + CellGrid.WIDTH_OF_CELL * offsetX;
                    float targetY = npc.transform.position.y + CellGrid.HEIGHT_OF_CELL * offsetY;
                    BaseUnitStageObject player = party[playerNum].StageObject;
                    float moveX = targetX - player.transform.position.x;
                    float moveY = targetY - player.transform.position.y;
                    ScriptedDialogueSceneManager.Instance.MoveNpc(player, new Vector2(moveX, moveY), 1f);
                }
            }
        }

        /// <summary>
        /// Every argument must parse and the NPC index must be below the event's NPC count;
        /// otherwise nothing moves. The offset and speed go to
        /// ScriptedDialogueSceneManager.MoveNpc.
        /// </summary>
        [YarnCommand("MoveNpc")]
        public void MoveNpc(string index, string X, string Y, string waitUntilFinished, string speed)
        {
            int npcIndex = 0;
            int x = 0;
            int y = 0;
            float moveSpeed = 0f;
            if (float.TryParse(speed, out moveSpeed) && int.TryParse(index, out npcIndex) && int.TryParse(X, out x) && int.TryParse(Y, out y) && npcIndex < ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent.Count)
            {
                BaseUnitStageObject stageObject = ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent[npcIndex].GetComponent<BaseUnitStageObject>();
                WaitOnCharacterAnimToFinish = waitUntilFinished.ToLowerInvariant() == "true" || waitUntilFinished == "1";
                ScriptedDialogueSceneManager.Instance.MoveNpc(stageObject, new Vector2(x, y), moveSpeed);
            }
        }

        /// <summary>
        /// Removes the NPC at the given index from the current event. Text that does not parse as
        /// an integer is ignored.
        /// </summary>
        [YarnCommand("RemoveNpc")]
        public void RemoveNpc(string index)
        {
            int npcIndex = 0;
            if (int.TryParse(index, out npcIndex))
            {
                ScriptedDialogueSceneManager.Instance.RemoveNpcFromCurrentEvent(npcIndex);
            }
        }

    }
}
