/*
 * Exposes game actions to Yarn dialogue scripts: each method tagged YarnCommand runs when a
 * dialogue node calls it by name, and it changes quest, trap, encounter, party, inventory or
 * Yarn-variable state through the game's singleton managers. A single loader is found lazily
 * through Instance, and Awake wires up the DialogueRunner and variable storage on the same
 * GameObject before scheduling Initialize. Many commands act on the scripted event panel currently
 * shown, through its AssociatedQuest and CharactersInvolved, so commands such as InitTrap or
 * AssignQuest set state that later commands in the same node read. Arguments arrive as strings and
 * each command parses them itself; several strip double quotes, and some accept special forms such
 * as Random:min-max. The trap commands share TrapManager's current target and avoided lists.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TIO.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Yarn.Unity;

namespace TIO.Quests
{
    public partial class QuestAndDialogueLoader : DialogueUIBehaviour
    {
        /// <summary>
        /// Cached singleton reference; stays null until Instance is first read.
        /// </summary>
        private static QuestAndDialogueLoader _instance;
        /// <summary>
        /// Searches the scene with FindObjectOfType only while the cache is null. Unity's null
        /// check treats a destroyed object as null, so a destroyed loader is looked up again on the
        /// next read.
        /// </summary>
        public static QuestAndDialogueLoader Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(QuestAndDialogueLoader)) as QuestAndDialogueLoader;
                }
                return _instance;
            }
        }

        /// <summary>
        /// Clearing dialogueContainer means SetImage and AssignQuest see no open event until one is
        /// assigned. The DialogueRunner and variable storage are read from this same GameObject, so
        /// both components must sit beside the loader. The ExitCity blocker and the tileset
        /// override are reset each time the component wakes.
        /// </summary>
        private void Awake()
        {
            dialogueContainer = null;
            Dialogue = GetComponent<DialogueRunner>();
            VariableStorage = GetComponent<TIOQuestAndDialogueVariableStorage>();
            FeatureEnabled[FeatureNameEnum.ExitCity] = new FeatureBlocker(FeatureNameEnum.ExitCity);
            ForceTilesetType = TileSetType.none;
            // Initialize runs by name through Unity's Invoke after a 0.1 second delay rather than
            // inside Awake. Because the name is a string, the compiler will not catch a rename of
            // that method.
            Invoke("Initialize", .1f);
        }

        /// <summary>
        /// Writes straight through to the Yarn variable storage. Names are passed as given, so
        /// callers must include the prefix the scripts use, as in "$TrapDisarmed".
        /// </summary>
        public void SetVariable(string variable, Yarn.Value value)
        {
            VariableStorage.SetValue(variable, value);
        }

        /// <summary>
        /// Reads a Yarn variable and converts it with AsString, so numbers and booleans come back
        /// as their text form.
        /// </summary>
        public string GetVariable(string variable)
        {
            return VariableStorage.GetValue(variable).AsString;
        }

        /// <summary>
        /// The scripted event object whose ScriptedSceneUiPanel component SetImage and AssignQuest
        /// read; null when no event is in use.
        /// </summary>
        public GameObject dialogueContainer;
        public Text lineText;
        public GameObject continuePrompt;
        private Yarn.OptionChooser SetSelectedOption;
        [Tooltip("How quickly to show the text, in seconds per character")]
        public float textSpeed;
        public List<Button> optionButtons;
        public DialogueRunner Dialogue;
        public TIOQuestAndDialogueVariableStorage VariableStorage;
        public bool ForceTo1x1Dungeon;
        /// <summary>
        /// Raised by the AllowMultipleTeamsNextBattle command; nothing in these commands lowers it
        /// again.
        /// </summary>
        public bool NextDungeonAllowMultipleTeams;
        /// <summary>
        /// Set by CacheInjuredCharacter to the first matching roster member, or null when none
        /// matches.
        /// </summary>
        public BaseClass CachedInjuredCharacter;
        /// <summary>
        /// Raised by ForceOverrideDontUseCustomPosition; nothing in these commands resets it.
        /// </summary>
        public bool OverrideDontUseCustomPosition;
        public TilesetToChoose TilesetToLoadInto;
        private float mWaitTime;

        //if the Yarn node has a "?" at any point use this to block the room encounter
        public bool EventHasEnemies;
        private GuildCouncilMemberBase tempGuildCouncilMember;
        public bool WaitOnAnimToFinish;
        public bool WaitOnCharacterAnimToFinish;
        public bool WaitOnPauseToFinish;
        public bool WaitOnCharacterAttackAnimToFinish;
        private BaseUnitStageObject arrowTarget0;
        private BaseUnitStageObject arrowTarget1;
        public CachedQuest CurrentQuestCached;
        public bool WaitOnCameraFocusToFinish;
        /// <summary>
        /// Cleared by ChangeToTeam just before the party switches teams.
        /// </summary>
        public bool PreppedForTeamChange;
        public CachedQuest cachedQuestForCommand;
        public bool ForceScriptToPause;
        public bool RealmPopulatedWithDefaultData;


        #region Yarn Commands
        /// <summary>
        /// Scans the guild roster in order and stops at the first member with any injury at or
        /// above the given tier; "2" caches the first member holding an injury of tier 2 or more.
        /// The cache is cleared first, so a non-numeric argument or no match leaves it null rather
        /// than holding a character from an earlier call.
        /// </summary>
        [YarnCommand("CacheInjuredCharacter")]
        public void CacheInjuredCharacter(string injuryTier)
        {
            CachedInjuredCharacter = null;
            int injuryTierNumber = 0;
            if (int.TryParse(injuryTier, out injuryTierNumber))
            {
                foreach(BaseClass member in GuildManager.Instance.GetRoster(true))
                {
                    foreach(BodyPartInjuryTier tier in member.GetInjuries())
                    {
                        if (tier.InjuryTier >= injuryTierNumber)
                        {
                            CachedInjuredCharacter = member;
                            return;
                        }
                    }
                }
            }
        }

        [YarnCommand("AllowMultipleTeamsNextBattle")]
        public void AllowMultipleTeamsNextDungeon()
        {
            NextDungeonAllowMultipleTeams = true;
        }

        //For dragon flyover, need to change the layer panel is previously on
        [YarnCommand("MoveEventPanelToTop")]
        public void MoveEventPanelToTop()
        {
            // Moves the open event panel under the object named TopParentCanvasHolder; with no
            // panel open the command does nothing.
            ScriptedSceneUiPanel panel = GetCurrentScriptedSceneUiPanel();
            if (panel != null)
            {
                panel.transform.SetParent(GameObject.Find("TopParentCanvasHolder").transform);
            }
        }

        [YarnCommand("ChangeToTeam")]
        public void ChangeToTeam(string teamNum)
        {
            // PreppedForTeamChange is cleared before the switch. The team is parsed with
            // int.Parse, so the argument must be a plain integer such as "2".
            PreppedForTeamChange = false;
            PartyManager.Instance.ChangeTeam(int.Parse(teamNum));
        }

        [YarnCommand("ClearPartyInjuries")]
        public void ClearPartyInjuries()
        {
            // Removes every injury from each alive party member that GetCurrentAliveParty(false,
            // true) returns, then refreshes that member's stats display right away so the UI
            // matches.
            foreach(BaseClass member in PartyManager.Instance.GetCurrentAliveParty(false, true))
            {
                member.RemoveAllInjuries();
                CombatEngineTIO.Instance.UpdatePlayerStatsUI(member);
            }
        }

        /// <summary>
        /// The four encounter setters here share one pattern. The argument is parsed, and the value
        /// is stored on the current NPC event only when parsing succeeds and an event is active;
        /// otherwise the call is ignored. For example, "0.75" stores 0.75 as the encounter point
        /// percentage.
        /// </summary>
        [YarnCommand("SetEncounterPointPercent")]
        public void SetEncounterPointPercent(string value)
        {
            float percentage = 0;
            if (float.TryParse(value, out percentage))
            {
                if (NpcEventManager.Instance.CurrentEvent != null)
                {
                    NpcEventManager.Instance.CurrentEvent.EncounterPointPercentage = percentage;
                }
            }
        }

        [YarnCommand("SetEncounterMaxUnitsAtStart")]
        public void SetEncounterMaxUnitsAtStart(string value)
        {
            // For example, "3" stores 3 in UpFrontOverride.
            int maxUnits = 0;
            if (int.TryParse(value, out maxUnits))
            {
                if (NpcEventManager.Instance.CurrentEvent != null)
                {
                    NpcEventManager.Instance.CurrentEvent.UpFrontOverride = maxUnits;
                }
            }
        }

        [YarnCommand("SetEncounterAllowReinforcements")]
        public void SetEncounterAllowReinforcements(string value)
        {
            bool allowReinforcements = true;
            // bool.TryParse accepts "true" or "false" in any letter case; any other text leaves
            // the event untouched.
            if (bool.TryParse(value, out allowReinforcements))
            {
                if (NpcEventManager.Instance.CurrentEvent != null)
                {
                    NpcEventManager.Instance.CurrentEvent.AllowReinforcements = allowReinforcements;
                }
            }
        }

        [YarnCommand("SetExtraEncounterPoints")]
        public void ExtraEncounterPoints(string value)
        {
            int extraPoints = 0;
            if (int.TryParse(value, out extraPoints))
            {
                if (NpcEventManager.Instance.CurrentEvent != null)
                {
                    NpcEventManager.Instance.CurrentEvent.ExtraEncounterPoints = extraPoints;
                }
            }
        }

        [YarnCommand("ForceOverrideDontUseCustomPosition")]
        public void ForceOverrideDontUseCustomPosition()
        {
            OverrideDontUseCustomPosition = true;
        }

        /// <summary>
        /// Retargets where the open event's quest dungeon is found. The art marker name is
        /// converted to MissionLocationEnum and the search qualifiers come from
        /// Quest.SetWhereToFindDungeon. Then the old map marker is switched off by node name,
        /// HasLocation is cleared, and the quest is handed back to SetDungeonActive. Nothing
        /// happens unless a panel with an associated quest is open.
        /// </summary>
        [YarnCommand("UpdateDungeonLocation")]
        public void UpdateDungeonLocation(string type, string dungeonArtMarkerType)
        {
            ScriptedSceneUiPanel panel = GetCurrentScriptedSceneUiPanel();
            if (panel != null && panel.AssociatedQuest != null)
            {
                panel.AssociatedQuest.DungeonLocationArtType = Utility.GetEnumFromString<MissionLocationEnum>(dungeonArtMarkerType);
                panel.AssociatedQuest.FindDungeonQualifiers = Quest.SetWhereToFindDungeon(type);
                WorldInfo.Instance.WorldMap.SetDungeonInactive(panel.AssociatedQuest.Quest.NodeName);
                panel.AssociatedQuest.HasLocation = false;
                WorldInfo.Instance.WorldMap.SetDungeonActive(panel.AssociatedQuest);
            }
        }

        [YarnCommand("DisarmTrap")]
        public void DisarmTrap()
        {
            bool successDisarm = TrapManager.AttemptDisarmTrap();
            VariableStorage.SetValue("$TrapDisarmed", new Yarn.Value(successDisarm)); //we want to store the value of if we passed the disarm check for yarn, call AttemptDisarmTrap to get the value
            if (successDisarm)// it is a little odd that the trap manager handles the call for yarn node, but it seems like the way it currently works
            {
                // Only characters that InitTrap placed in TargetOfCurrentTrap can be marked here,
                // so InitTrap must run earlier in the node.
                IList<BaseClass> OriginalTargetOfTrap = TrapManager.TargetOfCurrentTrap;
                for (int i = 0; i < OriginalTargetOfTrap.Count; i++)
                {
                    TrapManager.AddAvoidedCurrentTrap(OriginalTargetOfTrap[i]);//warning, this assumes an unmodified trap manager for the number of active people because active party does not check if they are unconscious
                }
            }
        }

        /// <summary>
        /// Rolls the dodge check and stores the result in $TrapDodged for the node to branch on.
        /// </summary>
        [YarnCommand("DodgeTrap")]
        public void DodgeTrap()
        {
            VariableStorage.SetValue("$TrapDodged", new Yarn.Value(TrapManager.AttemptDodgeTrap()));//we want to store the value of if we passed the dodge check for yarn
        }

        /// <summary>
        /// Same roll and same $TrapDodged variable as DodgeTrap, under a second command name.
        /// </summary>
        [YarnCommand("AvoidTrap")]
        public void AvoidTrap()
        {
            VariableStorage.SetValue("$TrapDodged", new Yarn.Value(TrapManager.AttemptDodgeTrap()));
        }

        /// <summary>
        /// Chooses the trap tier from the current dungeon difficulty. Difficulty 2 or less gives
        /// the simple tier, 3 or 4 gives the advanced tier, and 5 or more gives the deadly tier.
        /// </summary>
        [YarnCommand("TriggerTrap")]
        public void TriggerTrap()
        {
            if (PartyManager.Instance.CurrentDungeonDifficulty <= 2)
            {
                TriggerTrapSimple();
            }
            else if (PartyManager.Instance.CurrentDungeonDifficulty < 5)
            {
                TriggerTrapAdvanced();
            }
            else
            {
                TriggerTrapDeadly();
            }
        }

        /// <summary>
        /// Picks the tier from an explicit name. The match is exact and case-sensitive, so "deadly"
        /// or any unknown word falls through to the simple tier.
        /// </summary>
        [YarnCommand("TriggerTrap")]
        public void TriggerTrap(string type)
        {
            if(type == "Deadly")
            {
                TriggerTrapDeadly();
            }
            else if(type == "Advanced")
            {
                TriggerTrapAdvanced();
            }
            else
            {
                TriggerTrapSimple();
            }
        }

        /// <summary>
        /// The three tiers differ only in the value passed to TriggerCurrentTrap: 50, 100 or 150.
        /// </summary>
        [YarnCommand("TriggerTrapSimple")]
        public void TriggerTrapSimple()
        {
            TrapManager.TriggerCurrentTrap(50);
        }

        [YarnCommand("TriggerTrapAdvanced")]
        public void TriggerTrapAdvanced()
        {
            TrapManager.TriggerCurrentTrap(100);
        }

        [YarnCommand("TriggerTrapDeadly")]
        public void TriggerTrapDeadly()
        {
            TrapManager.TriggerCurrentTrap(150);
        }

        [YarnCommand("DisarmSuccess")]
        public void DisarmSuccess()
        {
        }

        /// <summary>
        /// A failed disarm fires the trap at the tier set by dungeon difficulty, the same way
        /// TriggerTrap with no argument does.
        /// </summary>
        [YarnCommand("DisarmFailed")]
        public void DisarmFailed()
        {
            TriggerTrap();
        }

        /// <summary>
        /// Prepares a trap encounter in three steps. It counts a visit on the current dungeon tile
        /// and makes every currently alive party member a target. It then lists those same members
        /// as the open event's involved characters, so index-based commands such as AssignSpecialId
        /// can address them.
        /// </summary>
        [YarnCommand("InitTrap")]
        public void InitTrap()
        {
            TioDungeons.Instance.MapManager.CurrentTile.TileObject.trapVisited++;
            // New lists, not cleared ones, so targets and avoids from an earlier trap are never
            // carried over.
            TrapManager.TargetOfCurrentTrap = new List<BaseClass>();
            TrapManager.AvoidedCurrentTrap = new List<BaseClass>();
            IList<BaseClass> baseTargets = PartyManager.Instance.GetCurrentAliveParty(false, false);
            for (int i = 0; i < baseTargets.Count; i++)
            {
                TrapManager.AddTargetOfCurrentTrap(baseTargets[i]);
            }
            // Builds a separate new list from a second call rather than sharing TrapManager's
            // target list.
            GetCurrentScriptedSceneUiPanel().ScriptedEventObject.CharactersInvolved = new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false, false));//don't think we want to check for active only
        }

        /// <summary>
        /// Shows a named image on the open event's panel. A container without a
        /// ScriptedSceneUiPanel is skipped silently; only a missing container is logged.
        /// </summary>
        [YarnCommand("SetImage")]
        public void SetImage(string image)
        {
            if (dialogueContainer != null)
            {
                ScriptedSceneUiPanel panel = dialogueContainer.GetComponent<ScriptedSceneUiPanel>();
                if (panel != null)
                {
                    panel.SetImage(image);
                }
            }else
            {
                Debug.LogWarning("Tried setting an image (" + image + ") but we have no scripted event container in use");
            }
        }

        [YarnCommand("ForcePopulateCurrentTownWithQuests")]
        public void ForcePopulateCurrentTownWithQuests()
        {
            CityDetails city = GuildManager.Instance.GetCurrentCity();
            // Population runs at least once, even when the city already offers citizen quests. The
            // loop stops as soon as the citizen list is non-empty, and after ten empty attempts it
            // gives up without reporting.
            for (int i = 0; i < 10; i++)//try up to 10 times to get a quest in the city
            {
                city.PopulateWithRepeatableQuests(QuestGiverLoc.Citizen);

                if (city.QuestByLoc[QuestGiverLoc.Citizen].Count > 0)
                {
                    break;
                }
            }
        }

        [YarnCommand("AddQuestToTown")]
        public void AddQuestToTown(string questName)
        {
            // Looks the quest up by node name and appends it to the current city's list for that
            // quest's own giver location.
            Quest quest = QuestEngine.Instance.GetQuestByNodeName(questName);
            GuildManager.Instance.GetCurrentCity().QuestByLoc[quest.QuestGiverLocation].Add(quest);
        }

        [YarnCommand("AssignQuest")]
        public void AssignQuestToParty(string questNodeName)
        {
            // If the open event carries the legendaryQuest tag, the guild's LegendaryShowingBonus
            // is reset to 0 before the quest is assigned.
            if (GetCurrentScriptedSceneUiPanel() != null)
            {
                ScriptedSceneUiPanel panel = GetCurrentScriptedSceneUiPanel();
                if (panel.ScriptedEventObject != null && panel.ScriptedEventObject.TriggerReqTags.Contains("legendaryQuest"))
                {
                    GuildManager.Instance.LegendaryShowingBonus = 0;//reset the bonus
                }
            }
            if (dialogueContainer != null && dialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest != null && questNodeName == dialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest.Quest.NodeName)//check if we are trying to assign the same quest that is already given
            {
                // Reusing the panel's own CachedQuest keeps any state already set on it, such as
                // variables written by ModifyQuestVar, instead of creating a fresh copy.
                CachedQuest cached = dialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest;
                GuildManager.Instance.AddActiveQuest(cached);
            }
            else
            {
                // Otherwise the quest is added by ID. When that succeeds and a panel is open, the
                // last entry of the active quest list is taken as the one just added and linked to
                // the panel, so later commands in the node act on it.
                Quest quest = QuestEngine.Instance.GetQuestByNodeName(questNodeName);
                bool success = GuildManager.Instance.AddActiveQuest(quest.ID);
                QuestEngine.DEBUG_QUEST_ID = quest.ID;
                if (success && GetCurrentScriptedSceneUiPanel() != null)
                {
                    var parties = GuildManager.Instance.GetAllActiveQuests();
                    GetCurrentScriptedSceneUiPanel().AssociatedQuest = parties[parties.Count - 1];
                }
            }

            // The counter is refreshed only while the player is inside a city and the town hub
            // screen exists.
            if (CityViewerController.Instance.IsInCity && CityViewerController.Instance.InsideTownHubScreen != null)
            {
                CityViewerController.Instance.InsideTownHubScreen.UpdateNotifications();//update the number of active quests in the town
            }
        }

        [YarnCommand("ModifyQuestVar")]
        public void ModifyQuestVar(string questNodeName, string varName, string val)
        {
            // Double quotes are stripped from all three arguments, so a quoted name and a bare
            // name match the same quest. An active or finished quest is preferred. Otherwise the
            // open panel's quest is used if its node name matches; with no match at all, the value
            // is dropped.
            questNodeName = questNodeName.Replace("\"", "");
            varName = varName.Replace("\"", "");
            val = val.Replace("\"", "");
            CachedQuest quest = GuildManager.Instance.GetActiveOrFinishedQuestByNodeName(questNodeName);
            if(quest == null)
            {
                CachedQuest cached = Instance.GetCurrentScriptedSceneUiPanel().AssociatedQuest;
                if(cached != null && cached.Quest.NodeName == questNodeName)
                {
                    quest = cached;
                }
            }
            // A value of the form Random:min-max becomes a random integer from min up to max minus
            // one, because Unity's integer Random.Range excludes the upper bound. Random:3-7
            // yields 3, 4, 5 or 6, and a bound that fails to parse counts as 0.
            if(val.Contains("Random:"))
            {

                string[] ranges = val.Split(':')[1].Split('-');
                int min = 0;
                int.TryParse(ranges[0], out min);
                int max = 0;
                int.TryParse(ranges[1], out max);
                val = UnityEngine.Random.Range(min, max).ToString();
            }
            if(quest != null)
            {
                quest.Vars[varName] = val;
            }
        }

        [YarnCommand("SetCityNameFromVar")]
        public void SetCityNameFromVar(string varName, string newVarName)
        {
            // Reads a city id from one Yarn variable and writes that city's display name into
            // another, so dialogue can print a city chosen earlier by ModifyGlobalVar.
            string cityId = VariableStorage.GetValue(varName).AsString;
            VariableStorage.SetValue(newVarName, new Yarn.Value(RealmSimManager.Instance.GetCityDetails(cityId).CityNameDisplay));
        }

        [YarnCommand("SetPartySizeLimit")]
        public void SetPartySizeLimit(string num)
        {
            // The override comes from int.Parse, so the argument must be plain integer text.
            PartyManager.Instance.PartyLimitOverride = int.Parse(num);
        }

        [YarnCommand("ModifyGlobalVar")]
        public void ModifyGlobalVar(string varName, string val)
        {
            // Resolves special values before storing them in the Yarn variable. The checks use
            // Contains in this order, so the first matching token wins and anything unmatched is
            // stored as literal text. Random:min-max works as in ModifyQuestVar.
            if (val.Contains("Random:"))
            {
                string[] ranges = val.Split(':')[1].Split('-');
                int min = 0;
                int.TryParse(ranges[0], out min);
                int max = 0;
                int.TryParse(ranges[1], out max);
                val = UnityEngine.Random.Range(min, max).ToString();
            }
            else if (val.Contains("RandomNorthernHoldCity"))
            {
                // Each kingdom token picks a random city id from that kingdom, skipping cities
                // whose status is not NORMAL and the city the dragon is besieging. If that empties
                // the list, the full kingdom list is used instead, so an id is still chosen when
                // every city is excluded.
                List<CityDetails> availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("NorthernHold").counties);
                availableCities.RemoveAll(c => c.Status != CityStatus.NORMAL || (c == RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege));
                if(availableCities.Count == 0)
                {
                    availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("NorthernHold").counties);
                }
                val = availableCities[UnityEngine.Random.Range(0, availableCities.Count)].UniqueId;
            }
            else if (val.Contains("RandomRedlandsCity"))
            {
                List<CityDetails> availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("Redlands").counties);
                availableCities.RemoveAll(c => c.Status != CityStatus.NORMAL || (c == RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege));
                if (availableCities.Count == 0)
                {
                    availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("Redlands").counties);
                }
                val = availableCities[UnityEngine.Random.Range(0, availableCities.Count)].UniqueId;
            }
            else if (val.Contains("RandomWestmireCity"))
            {
                List<CityDetails> availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("Westmire").counties);
                availableCities.RemoveAll(c => c.Status != CityStatus.NORMAL || (c == RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege));
                if (availableCities.Count == 0)
                {
                    availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("Westmire").counties);
                }
                val = availableCities[UnityEngine.Random.Range(0, availableCities.Count)].UniqueId;
            }
            else if (val.Contains("RandomMidlandCity"))
            {
                List<CityDetails> availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("Midland").counties);
                availableCities.RemoveAll(c => c.Status != CityStatus.NORMAL || (c == RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege));
                if (availableCities.Count == 0)
                {
                    availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("Midland").counties);
                }
                val = availableCities[UnityEngine.Random.Range(0, availableCities.Count)].UniqueId;
            }
            else if (val.Contains("RandomDragateCity"))
            {
                List<CityDetails> availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("Dragate").counties);
                availableCities.RemoveAll(c => c.Status != CityStatus.NORMAL || (c == RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege));
                if (availableCities.Count == 0)
                {
                    availableCities = new List<CityDetails>(RealmSimManager.Instance.GetKingdom("Dragate").counties);
                }
                val = availableCities[UnityEngine.Random.Range(0, availableCities.Count)].UniqueId;
            }
            else if (val.Contains("Origin"))
            {
                // Origin stores the unique id of the city tied to the open event's quest.
                val = GetCurrentScriptedSceneUiPanel().AssociatedQuest.CityAssociatedWithQuest.UniqueId;
            }
            VariableStorage.SetValue(varName, new Yarn.Value(val));
        }

        [YarnCommand("AddCombatRewardEnchantment")]
        public void AddCombatRewardEnchantment()
        {
            // Queues a random enchantment into the next encounter's loot, but only while the world
            // state is Normal. The Rare variant below differs only by passing true.
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.Normal)
            {
                EnchantmentEquipmentItem enchantment = DynamicDataManager.Instance.LootManager.GetRandomEnchantment(false);
                PartyManager.Instance.AddToNextEncounterLoot(enchantment.uniqueID);
            }
        }

        [YarnCommand("AddCombatRewardRareEnchantment")]
        public void AddCombatRewardRareEnchantment()
        {
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.Normal)
            {
                EnchantmentEquipmentItem enchantment = DynamicDataManager.Instance.LootManager.GetRandomEnchantment(true);
                PartyManager.Instance.AddToNextEncounterLoot(enchantment.uniqueID);
            }
        }

        [YarnCommand("AddCombatReward")]
        public void AddCombatReward(string item)
        {
            // The one-argument form queues a single copy.
            AddCombatReward(item, "1");
        }

        [YarnCommand("AddCombatReward")]
        public void AddCombatReward(string item, string amount)
        {
            // Outside the Normal world state this does nothing. A numeric amount queues that many
            // copies, and 0 or a negative number queues none. The word difficulty queues one copy
            // per point of dungeon difficulty, so difficulty 3 gives 3 copies; any other text
            // queues nothing.
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.Normal)
            {
                int amountInt = 1;
                if (int.TryParse(amount, out amountInt))
                {
                    for (int i = 0; i < amountInt; i++)
                    {
                        PartyManager.Instance.AddToNextEncounterLoot(item);
                    }
                }
                else
                {
                    if (amount == "difficulty")
                    {
                        for (int i = 0; i < PartyManager.Instance.CurrentDungeonDifficulty; i++)
                        {
                            PartyManager.Instance.AddToNextEncounterLoot(item);
                        }
                    }
                }
            }
        }

        [YarnCommand("AddQuestNote")]
        public void AddQuestNote(string questNodeName, string note)
        {
            // Appends a note to an active or finished quest. Unlike ModifyQuestVar, the name keeps
            // its quotes and there is no fallback to the open panel, so an unknown name is
            // ignored.
            CachedQuest quest = GuildManager.Instance.GetActiveOrFinishedQuestByNodeName(questNodeName);
            if (quest != null)
            {
                quest.QuestNotes.Add(note);
            }
        }


        [YarnCommand("CreateItem")]
        public void CreateItem(string uniqueId, string displayName, string description, string cost, string image)
        {
            // The CreateItem overloads chain down to the seven-argument form, filling in defaults:
            // sellsAtCost false, image generic, tags empty.
            CreateItem(uniqueId, displayName, description, cost, image, "false");
        }

        [YarnCommand("CreateItem")]
        public void CreateItem(string uniqueId, string displayName, string description, string cost)
        {
            // Legacy form: when the third argument is "tools", the fourth argument becomes the
            // description and the cost becomes 250. For example, (id, name, tools, A rope) creates
            // an item described as A rope that costs 250.
            if (description == "tools")
            {
                Debug.LogWarning("Used a hack to fix a CreateItem call for older yarn nodes. Need to fix this node!");
                description = cost;
                cost = "250";
            }
            CreateItem(uniqueId, displayName, description, cost, "generic", "false");
        }

        [YarnCommand("CreateItem")]
        public void CreateItem(string uniqueId, string displayName, string description, string cost, string image, string sellsAtCost)
        {
            CreateItem(uniqueId, displayName, description, cost, image, sellsAtCost, "");
        }

        [YarnCommand("CreateItem")]
        public void CreateItem(string uniqueId, string displayName, string description, string cost, string image, string sellsAtCost, string tags)
        {
            // Cost forms: itemCost:40 gives 40, and questRewardMult:1.5 with a quest gold reward
            // of 200 gives 300 after rounding. A bad number or no open quest falls back to 100.
            // Any other text must be a plain integer for int.Parse.
            int costNumber = 0;
            if (cost.Contains("itemCost:"))
            {
                if (!int.TryParse(cost.Split(':')[1], out costNumber))
                {
                    costNumber = 100;
                }
            }
            else if (cost.Contains("questRewardMult:"))
            {
                CachedQuest quest = GetCurrentScriptedSceneUiPanel().AssociatedQuest;
                if (quest != null)
                {
                    float mult = 0;
                    if (float.TryParse(cost.Split(':')[1], out mult))
                    {
                        costNumber = Utility.RoundToInt(quest.Rewards.goldReward * mult);
                    }
                    else
                    {
                        costNumber = 100;
                    }
                }
                else
                {
                    costNumber = 100;
                }
            }
            else
            {
                costNumber = int.Parse(cost);
            }
            // Builds a common, non-discardable resource item of quantity 1 and registers it with
            // the loot manager; it is not put into the guild inventory here. Tags are
            // comma-separated, and an empty tag string still splits into one empty tag.
            Item item = new Item(displayName, description, image, 1, ItemType.Resource, new List<ItemAttribute>(), uniqueId, RarityTier.Common, tags.Split(','), 0f, false);
            // Only the exact lowercase string true turns on onlySellsAtCost.
            if (sellsAtCost == "true")
            {
                item.onlySellsAtCost = true;
            }
            item.SetCost(costNumber);
            item.CanDiscard = false;
            DynamicDataManager.Instance.LootManager.AddItem(item);
        }

        [YarnCommand("SellItem")]
        public void SellItem(string uniqueName, string costMultiplier)
        {
            float mult = 0f;
            // An unparsable multiplier leaves mult at 0 when the sale is made.
            float.TryParse(costMultiplier, out mult);
            GuildManager.Instance.SellItem(GuildManager.Instance.GetItemFromGuildInventory(uniqueName), mult);
        }

        [YarnCommand("RemoveItem")]
        public void RemoveItem(string uniqueName)
        {
            // Strips double quotes from the name, then removes one matching item from the guild
            // inventory without selling it.
            uniqueName = uniqueName.Replace("\"", "");
            GuildManager.Instance.RemoveItemFromGuildInventory(uniqueName, false);
        }

        [YarnCommand("RemoveAllOfItem")]
        public void RemoveAllOfItem(string uniqueName)
        {
            // Removes every copy without selling; the sell percent of 1 is passed only to fill the
            // parameter.
            RemoveAllOfItem(uniqueName, "false", "1");
        }

        [YarnCommand("RemoveAllOfItem")]
        public void RemoveAllOfItem(string uniqueName, string isSelling, string sellPercent)
        {
            // isSelling is true only for the exact string true. sellPercent goes through
            // float.Parse, so it must be numeric text.
            GuildManager.Instance.RemoveAllOfItemFromGuildInventory(uniqueName, isSelling == "true", float.Parse(sellPercent));
        }

        [YarnCommand("RemoveAmountOfItem")]
        public void RemoveAmountOfItem(string uniqueName, string amount, string isSelling, string sellPercent)
        {
            // Removes one copy per pass, count times, using the same selling flag and percent each
            // time.
            int count = int.Parse(amount);
            for (int i = 0; i < count; i++)
            {
                GuildManager.Instance.RemoveItemFromGuildInventory(uniqueName, isSelling == "true", false, float.Parse(sellPercent));
            }
        }

        [YarnCommand("RemoveItem")]
        public void RemoveItem()
        {
            // Loses one random guild item. If an item was lost, a localized line naming it is
            // added to the event text; with nothing to lose, the event text is unchanged.
            Item lostItem = GuildManager.Instance.LoseRandomItem();
            if (lostItem != null)
            {
                InsertTextIntoScriptedEvent(LocalizationManager.GetTranslation("tio_LoseItemX", lostItem.DisplayName, true, 0, true, false, null, null));
            }
        }

        [YarnCommand("RevealGoalTile")]
        public void RevealGoalTile()
        {
            TioDungeons.Instance.RevealExit();
        }

        [YarnCommand("AssignSpecialId")]
        public void AssignSpecialId(string index, string newId)
        {
            // The index is zero-based into the event's CharactersInvolved list, so after InitTrap,
            // 0 is the first alive party member. The id is added to that character's SpecialId
            // collection.
            GetCurrentScriptedSceneUiPanel().ScriptedEventObject.CharactersInvolved[int.Parse(index)].SpecialId.Add(newId);
        }

        [YarnCommand("RemoveFromNextDungeon")]
        public void RemoveFromNextDungeon(string index)
        {
            // Benches the character at that zero-based CharactersInvolved index for the next
            // dungeon only.
            GuildManager.Instance.RemoveFromActiveRosterTemporarily(GetCurrentScriptedSceneUiPanel().ScriptedEventObject.CharactersInvolved[int.Parse(index)]);
        }

        [YarnCommand("RemoveFromNextDungeonById")]
        public void RemoveFromNextDungeonById(string specialId)
        {
            // Finds the character to bench by special id rather than by position in the event.
            GuildManager.Instance.RemoveFromActiveRosterTemporarily(GuildManager.Instance.GetSpecialCharacter(specialId));
        }

        /// <summary>
        /// Registered as ForceToTeamById even though it shares its method name with the
        /// one-argument overload. It puts the character with this special id onto the given team
        /// number.
        /// </summary>
        [YarnCommand("ForceToTeamById")]
        public void RemoveFromNextDungeonById(string specialId, string team)
        {
            GuildManager.Instance.ForceToTeam(GuildManager.Instance.GetSpecialCharacter(specialId), int.Parse(team));
        }

        [YarnCommand("AddBenchedCharactersToEvent")]
        public void AddBenchedCharactersToEvent()
        {
            // Replaces the event's involved characters with the guild's temporarily benched list,
            // so index-based commands then address benched characters.
            GetCurrentScriptedSceneUiPanel().ScriptedEventObject.CharactersInvolved = GuildManager.Instance.TempBenchedCharacters;
        }

        [YarnCommand("GiveWeaponOrArmor")]
        public void GiveWeaponOrArmor()
        {
            // Rolls 0 to 99: a roll of 50 or more gives a random weapon and anything below gives
            // random armor, an even split.
            int presChance = UnityEngine.Random.Range(0, 100);
            if(presChance >= 50){
                GiveWeaponByType("random");
            }
            else
            {
                GiveArmorByType("random");
            }
        }

        [YarnCommand("GiveEnchantment")]
        public void GiveEnchantment()
        {
            // Draws an enchantment for the current dungeon difficulty and adds it to the guild
            // inventory. If an event panel is open, the enchantment is also listed there; a failed
            // draw is only logged.
            EnchantmentEquipmentItem enchantment = DynamicDataManager.Instance.LootManager.GetRandomEnchantment(PartyManager.Instance.CurrentDungeonDifficulty);
            if (enchantment != null)
            {
                GuildManager.Instance.AddNewItemToGuildInventory(enchantment);
                ScriptedSceneUiPanel panel = GetCurrentScriptedSceneUiPanel();
                if (panel != null)
                {
                    panel.AddItem(enchantment, 1);
                }
            }
            else
            {
                Debug.LogError("Tried to give an enchantment to the player but it couldnt be found in the database.");
            }
        }

        [YarnCommand("GiveArmorByType")]
        public void GiveArmorByType(string itemType)
        {
            itemType = itemType.Replace("\"", "");
            ArmorTypeEnum enumType = ArmorTypeEnum.TOTAL;
            // random, in any letter case, picks one of the first three ArmorTypeEnum values,
            // because Range excludes 3; other text is converted by name. The item goes to the
            // guild inventory and is shown on the open panel, and an error is logged when no item
            // is found.
            if (itemType.ToLowerInvariant() == "random")
            {
                enumType = (ArmorTypeEnum)UnityEngine.Random.Range(0, 3);
            }
            else
            {
                enumType = Utility.GetEnumFromString<ArmorTypeEnum>(itemType);
            }
            ArmorEquipment item = DynamicDataManager.Instance.LootManager.GetArmorByType(enumType);
            if (item != null)
            {
                GuildManager.Instance.AddNewItemToGuildInventory(item);
                ScriptedSceneUiPanel panel = GetCurrentScriptedSceneUiPanel();
                if (panel != null)
                {
                    panel.AddItem(item, 1);
                }
            }
            else
            {
                Debug.LogError("Tried to give an item to the player but it couldnt be found in the database.");
            }
        }

        [YarnCommand("GiveWeaponByType")]
        public void GiveWeaponByType(string itemType)
        {
            GiveWeaponByType(itemType, "");
        }

        [YarnCommand("GiveWeaponByType")]
        public void GiveWeaponByType(string itemType, string forcedTier)
        {
            itemType = itemType.Replace("\"", "");
            forcedTier = forcedTier.Replace("\"", "");
            WeaponTypeEnum enumType = WeaponTypeEnum.TOTAL;
            // random picks uniformly among the six listed weapon types; other text is converted by
            // name.
            if (itemType.ToLowerInvariant() == "random")
            {
                WeaponTypeEnum[] possibleWeapons = new WeaponTypeEnum[]{ WeaponTypeEnum.bow, WeaponTypeEnum.fistWeapon, WeaponTypeEnum.polearm, WeaponTypeEnum.staff, WeaponTypeEnum.sword, WeaponTypeEnum.wand};
                enumType = possibleWeapons[UnityEngine.Random.Range(0, possibleWeapons.Length)];//remove anything that isn't default to make this bypass region restr.
            }
            else
            {
                enumType = Utility.GetEnumFromString<WeaponTypeEnum>(itemType);
            }
            int intTier;
            // An empty or non-numeric forcedTier becomes -1 before the lookup.
            if (!int.TryParse(forcedTier, out intTier))
            {
                intTier = -1;
            }
            WeaponEquipment item = DynamicDataManager.Instance.LootManager.GetWeaponByType(enumType, intTier);
            if (item != null)
            {
                GuildManager.Instance.AddNewItemToGuildInventory(item);
                ScriptedSceneUiPanel panel = GetCurrentScriptedSceneUiPanel();
                if (panel != null)
                {
                    panel.AddItem(item, 1);
                }
            }
            else
            {
                Debug.LogError("Tried to give an item to the player but it couldnt be found in the database.");
            }
        }

        [YarnCommand("GiveResourceMaterial")]
        public void GiveResourceMaterials()
        {
            // Picks one regional resource of the current city at random and passes its id to
            // GiveItem; with no regional resources, nothing is given.
            List<Item> resources = new List<Item>(DynamicDataManager.Instance.LootManager.GetRegionalResources(GuildManager.Instance.GetCurrentCity(), true));
            
            if(resources.Count > 0)
            {
                GiveItem(resources[UnityEngine.Random.Range(0, resources.Count)].uniqueID);
            }
        }
        #endregion
    }
}
