/*
 * Turns the compiled Yarn program into quest, bounty and scripted-event objects at load time, then
 * acts as the dialogue UI that shows those nodes' lines and choices in a panel. InitWhenReady
 * waits for the program and dynamic data, sorts enabled nodes by tag, runs each quest or event
 * node with fresh variables, and reads the `$` variables it set into objects handed to QuestEngine
 * and ScriptedDialogueSceneManager. PlayScriptedEvent creates the panel, stores it in
 * dialogueContainer and starts the node; the runner then calls RunLine, RunOptions and
 * DialogueComplete, which all reach the panel through dialogueContainer. currentYarnNodeType, set
 * by PlayScriptedEvent and reset by DialogueComplete, picks how RunLine shows each line. SetOption
 * completes the handshake that RunOptions waits on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TIO;
using UnityEngine;
using UnityEngine.UI;
using Yarn;
using Yarn.Unity;
using Object = UnityEngine.Object;

namespace TIO.Quests
{
    public partial class QuestAndDialogueLoader : DialogueUIBehaviour
    {
        /// <summary>
        /// Selects the RunLine branch; PlayScriptedEvent sets it to EVENT and DialogueComplete
        /// returns it to NONE, so lines that arrive outside those two calls only log a warning.
        /// </summary>
        public YarnNodeType currentYarnNodeType = YarnNodeType.NONE;

        /// <summary>
        /// Its ExitCity entry is read by SaveData and LoadData, so that key must be present before
        /// either is called or the dictionary lookup throws.
        /// </summary>
        public Dictionary<FeatureNameEnum, FeatureBlocker> FeatureEnabled = new Dictionary<FeatureNameEnum, FeatureBlocker>();

        public TrapManager TrapManager = new TrapManager();
        public SecretManager SecretManager = new SecretManager();
        public List<TileSpecificHazard> SpecialHazards = new List<TileSpecificHazard>();

        public TileSetType ForceTilesetType = TileSetType.none;
        public string ForcedBossName = "";
        public List<CharacterTrait> ForcedBossTraits = new List<CharacterTrait>();

        public bool ForceDisableEliteBoss = true;

        List<Transform> oldParentListForCommand = new List<Transform>();
        List<string> cachedEventsForCommand = new List<string>();
        string metaDataForCommand = "";
        string idForCommand = "";

        List<ShrineData> potentialBuffs = new List<ShrineData>();
        
        /// <summary>
        /// Coroutine that must run before any quest or event can be played; IS_FULLY_LOADED is
        /// false for its whole run until the input manager is ready.
        /// </summary>
        IEnumerator InitWhenReady()
        {
            IS_FULLY_LOADED = false;
            
            // The node table cannot be read until the Yarn program exists, and quest fields such
            // as tilesets depend on the dynamic data, so this polls once per frame for both.
            while (Dialogue.dialogue.program == null || !DynamicDataManager.Instance.FinishedLoading)
            {
                yield return null;
            }
            
            List<string> scriptedEventNodes = new List<string>();
            List<string> questNodes = new List<string>();
            List<string> investigationNodes = new List<string>();
            List<string> dynamicDialogueNodes = new List<string>();
            
            // Disabled nodes are skipped. The checks are ordered, so each node lands in at most
            // one bucket: a node tagged both Quest and Cutscene becomes a scripted event only, and
            // Investigation counts only on a node also tagged Quest.
            foreach (var node in Dialogue.dialogue.program.nodes.Keys)
            {
                if(!Dialogue.dialogue.program.nodes[node].isEnabled)
                    continue;
                
                if(Dialogue.dialogue.program.nodes[node].tags.Contains("ScriptedEvent") || Dialogue.dialogue.program.nodes[node].tags.Contains("Cutscene") || Dialogue.dialogue.program.nodes[node].tags.Contains("Secrets"))
                {
                    //this means it's a scripted event
                    scriptedEventNodes.Add(Dialogue.dialogue.program.nodes[node].name);
                }
                else if (Dialogue.dialogue.program.nodes[node].tags.Contains("Quest"))
                {
                    //this means it's a quest
                    questNodes.Add(Dialogue.dialogue.program.nodes[node].name);
                    if (Dialogue.dialogue.program.nodes[node].tags.Contains("Investigation"))
                    {
                        investigationNodes.Add(Dialogue.dialogue.program.nodes[node].name);
                    }
                }
                else if (Dialogue.dialogue.program.nodes[node].tags.Contains("DynamicDialogue"))
                {
                    dynamicDialogueNodes.Add(Dialogue.dialogue.program.nodes[node].name);
                }
                else if (Dialogue.dialogue.program.nodes[node].tags.Count > 0 && Dialogue.dialogue.program.nodes[node].tags[0].Length > 5)
                {
                    // Untagged nodes and nodes whose first tag is five characters or fewer pass
                    // silently; any other unmatched node is logged as a likely typo.
                    Debug.LogError("Possibly a bad tag in an event | " + Dialogue.dialogue.program.nodes[node].name + " | tag = " + Dialogue.dialogue.program.nodes[node].tags[0]);
                }
            }
            
            for (var i = 0; i < questNodes.Count; i++)
            {
                // Reset before every node so a variable that this node never sets reads its
                // default rather than the value left by the previous quest.
                VariableStorage.ResetToDefaults();
                // The results are drained by the empty loop below; walking them is what runs the
                // node's statements and sets the `$` variables read afterwards.
                var thisNodesResults = Dialogue.dialogue.Run(Dialogue.dialogue.program.AllNodes[questNodes[i]].name);
                Quest quest = null;
                // The Bounty tag alone decides the quest type, which in turn decides below whether
                // it goes to AddBounty or AddQuest.
                if (Dialogue.dialogue.program.AllNodes[questNodes[i]].tags.Contains("Bounty"))
                {
                    quest = new BountyQuest();
                }
                else
                {
                    quest = new Quest();
                }

                quest.NodeName = questNodes[i];
                foreach (var line in thisNodesResults)
                {
                    //just run information about the quest like rewards etc
                    //don't need to parse dialogue here.
                }
                QuestRewards rewards = new QuestRewards();
                // Yarn numbers are floating point, so these casts truncate, e.g. 12.7 becomes 12.
                rewards.xpReward = (int)VariableStorage.GetValue("$XpReward").AsNumber;
                rewards.goldReward = (int)VariableStorage.GetValue("$GoldReward").AsNumber;
                quest.Name = VariableStorage.GetValue("$QuestName").AsString;
                quest.Description = VariableStorage.GetValue("$QuestDescription").AsString;
                quest.ShortDescription = VariableStorage.GetValue("$ShortDescription").AsString;
                // The tileset variable may list several names separated by commas, all passed
                // together.
                quest.Tileset = TilesetDetails.GetTilesetFromString(VariableStorage.GetValue("$Tileset").AsString.Split(','));
                quest.SetQuestItem(VariableStorage.GetValue("$QuestItem").AsString);
                quest.EnemyCategoryGroup = VariableStorage.GetValue("$EnemyCategoryGroup").AsString;
                quest.MetaData = VariableStorage.GetValue("$MetaData").AsString;
                quest.SetTurnInSpot(VariableStorage.GetValue("$TurnInSpot").AsString, VariableStorage.GetValue("$QuestCity").AsString);
                quest.SetExpiration((int)VariableStorage.GetValue("$Expiration").AsNumber);
                quest.MinDaysBeforeRepeat = (int)VariableStorage.GetValue("$MinDaysBeforeRepeat").AsNumber;
                quest.SetRequiredRegionalEvents(VariableStorage.GetValue("$RequiredEvents").stringValue);
                quest.SetRewards(rewards);
                quest.SetQuestGiverLocation(VariableStorage.GetValue("$QuestGiverLocation").AsString);
                quest.GoalMetEvent = VariableStorage.GetValue("$GoalMetEvent").AsString;
                quest.ForcedDifficulty = (int)VariableStorage.GetValue("$Difficulty").AsNumber;
                quest.RequiredMinDifficulty = (int)VariableStorage.GetValue("$RequiredMinDifficulty").AsNumber;
                // Only the ends of the whole string are trimmed, so "cave, forest" yields "cave"
                // and " forest" with its space; empty pieces are dropped, and an empty variable
                // adds nothing.
                foreach (var element in VariableStorage.GetValue("$DungeonTags").AsString.Trim().Split(','))
                {
                    if(element != "")
                        quest.DungeonTags.Add(element);
                }
                // Every quest gets the "generic" tag, even when no tags were listed.
                quest.DungeonTags.Add("generic");
                var forcedMods = VariableStorage.GetValue("$DungeonMods").AsString;
                if (forcedMods.Length > 0 && forcedMods != null)
                {
                    // Format is "mods|TIMEMODS|timeMods", e.g. "A,B|TIMEMODS|C" gives dungeon mods
                    // A and B and time mod C; any further segments are also read as time mods.
                    var modAndTimeMods = new List<string>(forcedMods.Split(new string[]{"|TIMEMODS|"}, StringSplitOptions.None));
                    for (var index = 0; index < modAndTimeMods.Count; index++)
                    {
                        if (index == 0)//We are reading the DungeonMods now
                        {
                            var listOfForcedMods = modAndTimeMods[index].Trim().Split(',');
                            for (int p = 0; p < listOfForcedMods.Length; p++)
                            {
                                if (listOfForcedMods[p] != "")
                                {
                                    quest.ForcedMods.Add(Utility.GetEnumFromString<DungeonModsEnum>(listOfForcedMods[p]));
                                }
                            }
                        }
                        else//We are on the time mod now.
                        {
                            var listOfForcedMods = modAndTimeMods[index].Trim().Split(',');
                            for (int p = 0; p < listOfForcedMods.Length; p++)
                            {
                                if (listOfForcedMods[p] != "")
                                {
                                    quest.ForcedTimeMod.Add(Utility.GetEnumFromString<TimePartyModEnum>(listOfForcedMods[p]));
                                }
                            }
                        }
                    }
                }

                // Bounties take only their three extra fields and skip all dungeon setup in the
                // else branch.
                if (quest is BountyQuest)
                {
                    var bounty = (quest as BountyQuest);
                    bounty.SetDespawnTime((int)VariableStorage.GetValue("$DespawnTimer").AsNumber);
                    bounty.SetBountyItem(VariableStorage.GetValue("$BountyItem").AsString);
                    bounty.BountyCompletionText = VariableStorage.GetValue("$CompletionText").AsString;
                    QuestEngine.Instance.AddBounty(bounty);
                }
                else
                {
                    quest.FindDungeonQualifiers = Quest.SetWhereToFindDungeon(VariableStorage.GetValue("$DungeonLocation").AsString);
                    quest.StartDungeonAutomatically = VariableStorage.GetValue("$StartDungeonImmediately").AsBool;
                    quest.SetDungeonStartScenario(VariableStorage.GetValue("$DungeonStart").AsString);
                    quest.TurnInEventNode = VariableStorage.GetValue("$QuestTurnInEventNode").AsString;
                    quest.TurnInEventNodeOnFail = VariableStorage.GetValue("$QuestTurnInEventNodeOnFail").AsString;
                    quest.DungeonLocationNameDescriptor = VariableStorage.GetValue("$DungeonLocName").AsString;
                    quest.BossEncounter = VariableStorage.GetValue("$BossEncounter").AsString;
                    quest.BossEvent = VariableStorage.GetValue("$BossScriptedEvent").AsString;
                    quest.SetRequirements(VariableStorage.GetValue("$Requirements").AsString);
                    quest.SetPartyRequirements(VariableStorage.GetValue("$PartyRequirements").AsString);
                    quest.QuestIntro = VariableStorage.GetValue("$QuestIntro").AsString;
                    quest.IntroEvent = VariableStorage.GetValue("$IntroEvent").AsString;
                    quest.ExpirationEvent = VariableStorage.GetValue("$ExpirationEvent").AsString;
                    quest.DungeonMarkerCustomArt = VariableStorage.GetValue("$DungeonMarkerCustomArt").AsString;
                    quest.MaxTimesUsed = (int)VariableStorage.GetValue("$MaxTimesUsed").AsNumber;
                    var wipeType = VariableStorage.GetValue("$OnPartyWipe").AsString;
                    // The wipe type is parsed with no empty check, unlike length and marker type
                    // below.
                    quest.OnPartyWipe = Utility.GetEnumFromString<OnPartyWipeType>(wipeType);
                    var length = VariableStorage.GetValue("$DungeonLength").AsString;
                    var dungeonMarkerValue = VariableStorage.GetValue("$DungeonMarkerType").AsString;
                    quest.Theme = VariableStorage.GetValue("$Theme").AsString;
                    // An empty length leaves the quest's own default length in place.
                    if (length != "")
                    {
                        quest.Length = Utility.GetEnumFromString<DungeonLength>(length);
                    }

                    // With no marker type set, the marker art falls back to BasedOnTileset.
                    if (dungeonMarkerValue != "")
                    {
                        quest.DungeonLocationArtType = Utility.GetEnumFromString<MissionLocationEnum>(dungeonMarkerValue);
                    }
                    else
                    {
                        quest.DungeonLocationArtType = MissionLocationEnum.BasedOnTileset;
                    }

                    var campingEvents = VariableStorage.GetValue("$CampingEvents").AsString;
                    if (campingEvents != null && campingEvents != "")
                    {
                        // Trimmed only at the ends, so entries keep any spaces next to their
                        // commas.
                        quest.CampingEvents = new List<string>(campingEvents.Trim().Split(','));
                    }

                    var questGiverDetails = VariableStorage.GetValue("$QuestGiverDetails").AsString;
                    if (questGiverDetails.Length > 0)
                    {
                        // Space-separated "gender first last", e.g. "female Ann Lee" sets female,
                        // Ann, Lee; any first word other than "female" counts as male, and missing
                        // names leave those fields as they were.
                        var details = questGiverDetails.Split(' ');
                        quest.questGiverIsMale = details[0] != "female";
                        if (details.Length > 1)
                            quest.questGiverFirstName = details[1];
                        if (details.Length > 2)
                            quest.questGiverLastName = details[2];
                    }

                    var dungeonEvents = VariableStorage.GetValue("$DungeonEvents").AsString;
                    
                    if (dungeonEvents != null && dungeonEvents != "")
                    {
                        // Floors are split by '|' and events by ','; each floor's list is reversed
                        // and emptied of blanks, so "a,b|c" becomes [[b,a],[c]].
                        var eventsPerFloor = dungeonEvents.Trim().Split('|');
                        quest.DungeonEvents = new List<List<string>>();
                        for (int p = 0; p < eventsPerFloor.Length; p++)
                        {
                            var eventsThisFloor = new List<string>(eventsPerFloor[p].Split(','));
                            eventsThisFloor.Reverse();
                            eventsThisFloor.RemoveAll(e => e == "");
                            quest.DungeonEvents.Add(eventsThisFloor);
                        }
                    }
                
                    var optionalDungeonEvents = VariableStorage.GetValue("$OptionalDungeonEvents").AsString;
                    if (optionalDungeonEvents != null && optionalDungeonEvents != "")
                    {
                        // Same layout as the required events; removing blanks before reversing
                        // gives the same result as the other order, e.g. "x,,y" becomes [y,x].
                        var eventsPerFloor = optionalDungeonEvents.Trim().Split('|');
                        quest.OptionalDungeonEvents = new List<List<string>>();
                        for (int p = 0; p < eventsPerFloor.Length; p++)
                        {
                            var eventsThisFloor = new List<string>(eventsPerFloor[p].Split(','));
                            eventsThisFloor.RemoveAll(e => e == "");
                            eventsThisFloor.Reverse();
                            quest.OptionalDungeonEvents.Add(eventsThisFloor);
                        }
                    }
                
                    quest.Shrine = VariableStorage.GetValue("$Shrine").AsString;
                    
                    var repeatableStats = VariableStorage.GetValue("$RepeatableDetails").AsString;
                    if (repeatableStats != "")
                    {
                        // Format "loc1|loc2,question[,answers]", e.g. "Inn|Docks,Who?,Yes" gives
                        // two locations, the question and "Yes"; without a third part the answers
                        // are an empty string.
                        var splitStats = repeatableStats.Split(',');
                        var locations = splitStats[0].Split('|');
                        var question = splitStats[1];
                        var answers = splitStats.Length > 2 ? splitStats[2] : "";
                        quest.RepeatableDetails = new RepeatableQuestDetails(locations, question, answers);
                    }
                    
                    // The goal is set last, just before the quest is registered with the engine.
                    quest.SetQuestGoal(VariableStorage.GetValue("$QuestGoal").AsString);
                    QuestEngine.Instance.AddQuest(quest);
                }
            }
            // Investigation node names are handed over only after every quest has been added, then
            // the repeatable pool is shuffled once.
            QuestEngine.Instance.AddInvestigations(investigationNodes);
            QuestEngine.Instance.ShuffleRepeatableQuests();
            
            
            for (int i = 0; i < scriptedEventNodes.Count; i++)
            {
                // Same pattern as quests: reset the variables, then fully enumerate the run so the
                // node's values are set before they are read.
                VariableStorage.ResetToDefaults();
                var node = Dialogue.dialogue.program.AllNodes[scriptedEventNodes[i]];
                var thisNodesResults = Dialogue.dialogue.Run(node.name);
                foreach (var line in thisNodesResults) { }
                
                var name = scriptedEventNodes[i];
                var eventTrigger = VariableStorage.GetValue("$EventTrigger").AsString;
                var priority = (int)VariableStorage.GetValue("$Priority").AsNumber;
                var daysUntilRepeat = (int)VariableStorage.GetValue("$DaysUntilRepeat").AsNumber;
                var tags = VariableStorage.GetValue("$TriggerTags").AsString;
                var title = VariableStorage.GetValue("$EventTitle").AsString;
                var questId = VariableStorage.GetValue("$CheckForActiveQuest").AsString;
                
                var completedQuestId = VariableStorage.GetValue("$CheckForCompletedQuest").AsString;
                var metaData = VariableStorage.GetValue("$EventTriggerMetaData").AsString;
                var reactionsEnabled = VariableStorage.GetValue("$ReactionsEnabled").AsBool;
                var prevNode = VariableStorage.GetValue("$PrevNode").AsString;
                var disqualifyingNodes = VariableStorage.GetValue("$DisqualifyingNodes").AsString;
                var lastDungeonRequiredActions = VariableStorage.GetValue("$LastDungeonRequiredActions").AsString;
                var requirementsLeft = VariableStorage.GetValue("$Requirements").AsString;
                var randomChance = (int)VariableStorage.GetValue("$RandomChanceToTrigger").AsNumber;
                var isEnabled = VariableStorage.GetValue("$IsEnabled").AsBool;
                var questName = VariableStorage.GetValue("$QuestName").AsString;
                var requiredLocations = VariableStorage.GetValue("$RequiredLocation").AsString;
                var tileset = VariableStorage.GetValue("$Tileset").AsString;
                 var icon = VariableStorage.GetValue("$Icon").AsString;
                var requiredMinDifficultyToTrigger = (int)VariableStorage.GetValue("$RequiredMinDifficulty").AsNumber;
                // The terrain is parsed even when the variable is empty; the result depends on how
                // GetEnumFromString handles an empty name.
                var terrain = Utility.GetEnumFromString<WorldMapTerrainType>(VariableStorage.GetValue("$RequiredTerrain").AsString);
                var classificationType = EventClassificationEnum.Unknown;
                // Substring checks on the whole tag string, taken in order, so text holding both
                // "positive" and "negative" counts as Positive; with none of the three it stays
                // Unknown.
                if (tags.Contains("positive"))
                {
                    classificationType = EventClassificationEnum.Positive;
                }
                else if(tags.Contains("negative"))
                {
                    classificationType = EventClassificationEnum.Negative;
                }
                else if (tags.Contains("neutral"))
                {
                    classificationType = EventClassificationEnum.Neutral;
                }

                // These name checks are independent, so one event can register both as a bounty
                // event and as a camping event while still being added as a normal event below.
                if (name.Contains("BountyDungeon"))
                {
                    RealmSimManager.Instance.BountiesManager.AddBountyEvent(name);
                }
                
                if (name.Contains("CampingEvents."))
                {
                    RestingManager.Instance.AddCampingEvent(name, tags);
                }

                // Cutscene status comes from the node's own tags, not from the `$TriggerTags`
                // variable.
                var isCutscene = false;
                if (Dialogue.dialogue.program.AllNodes[scriptedEventNodes[i]].tags.Contains("Cutscene"))
                {
                    isCutscene = true;
                }

                var variableCheck = VariableStorage.GetValue("$VarCheck").AsString;
                var trigger = Utility.GetEnumFromString<ScriptedEventTriggers>(eventTrigger);
                var result = new ScriptedEventObject(name, trigger, priority,daysUntilRepeat,
                    tags, title, isCutscene, questId, metaData, reactionsEnabled, prevNode, lastDungeonRequiredActions,
                    randomChance, disqualifyingNodes, requirementsLeft, isEnabled, questName, requiredLocations,
                    completedQuestId, tileset, icon);
                result.SetRequiredRegionalEvents(VariableStorage.GetValue("$RequiredEvents").stringValue);
                result.GroupName = node.GroupName;
                result.StopWorldTravel = VariableStorage.GetValue("$StopWorldTravel").AsBool;
                result.EventClassification = classificationType;
                result.RequiredMinDifficulty = requiredMinDifficultyToTrigger;
                result.TerrainType = terrain;
                // An empty variable still yields a one-element list holding "".
                result.VariableCheck = new List<string>(variableCheck.Split(','));
                ScriptedDialogueSceneManager.Instance.AddEvent(result);
            }

            // Order is randomized once, after all events are added.
            ScriptedDialogueSceneManager.Instance.RandomizeEventOrder();
            
            // InitCursor is retried every frame until the input manager reports itself fully
            // loaded.
            while (!TioInputManager.Instance.IsFullyLoaded)
            {
                TioInputManager.Instance.InitCursor();
                yield return null;
            }
            
            // Marked loaded once quests, events and input are ready, before the world map has
            // finished loading.
            IS_FULLY_LOADED = true;
            
            while(!RealmSimManager.Instance.WorldFinishedLoading)
                yield return null;

            // Managers are told loading is done only after the world is loaded;
            // RealmPopulatedWithDefaultData is set last.
            ScriptedDialogueSceneManager.Instance.FinishedLoading();
            QuestEngine.Instance.FinishedLoading();
            CameraAnimManager.Instance.Effects.UpdateBloom();
            RealmPopulatedWithDefaultData = true;
        }

        /// <summary>
        ///     Show a line of dialogue, gradually
        /// </summary>
        /// <remarks>
        ///     This method shows a line of dialogue, gradually. It
        ///     returns an IEnumerator, meaning that it should be called
        ///     as a coroutine. This is done by the DialogueRunner. </remarks>
        /// <param name="line">The line.</param>
        /// <returns>An IEnumerator that can be run as a coroutine.</returns>
        public override IEnumerator RunLine(Line line)
        {
            Debug.Log("RunLine " + line.text);
            // Everything from the first "//" on is dropped, e.g. "Hello // note" shows as "Hello "
            // with its trailing space.
            var index = line.text.IndexOf("//");
            if (index != -1)
            {
                line.text = line.text.Substring(0, index);
            }
            
            switch (currentYarnNodeType)
            {
                case YarnNodeType.EVENT:
                    var panel = dialogueContainer.GetComponent<ScriptedSceneUiPanel>();
                    // Each frame it polls until the panel stops animating and the pause flag
                    // clears, so text never lands mid-transition.
                    while (panel.IsAnimating() || ForceScriptToPause) //wait for animations from the choice button / scene closing to finish
                    {
                        yield return null;
                    }

                    var showText = true;
                    
                    //need to do this before calling insert text because multiple commands can come at once but we only wait for 1 frame per line
                    if (line.text.StartsWith("["))
                    {
                        // For "[ashton]hello", endIndex is 7, startString is "ashton" and the text
                        // becomes "hello"; the bracket part is removed even when the line ends up
                        // hidden.
                        var endIndex = line.text.IndexOf("]");
                        var startString = line.text.Substring(1, endIndex - 1);
                        line.text = line.text.Remove(0, endIndex + 1);
                        // On the world map the bracketed traits must match a party member or the
                        // line is hidden; when no branch finds a match, the line is also hidden.
                        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
                        {
                            if (!PartyManager.Instance.ParseTraitsAndFindCharacter(startString, -1))
                            {
                                showText = false;
                            }
                        }
                        else if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
                        {
                            if (!GuildManager.Instance.ParseTraitsAndFindCharacter(startString, -1))
                            {
                                showText = false;
                            }
                        }
                        else
                        {
                            showText = false;
                        }
                    }

                    var doWeNeedToMakeSureWereVisible = false;
                    if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
                    { 
                        // While the panel lacks focus its alpha is held at 0, and the flag records
                        // that it was hidden here.
                        while (!panel.HasFullFocusAndShown)
                        {
                            doWeNeedToMakeSureWereVisible = true;
                            panel.canvasGroup.alpha = 0f;
                            yield return null;
                        }
                    }

                    if (doWeNeedToMakeSureWereVisible)
                    {
                        // Fades back in over half a second with a linear tween, then snaps alpha
                        // to exactly 1 in case the tween stopped short.
                        if (panel.canvasGroup.alpha < 1f)
                        {
                            var tween = new TinyTween.FloatTween();
                            tween.Start(panel.canvasGroup.alpha, 1f, 0.5f, TinyTween.ScaleFuncs.Linear);
                            while (tween.State == TinyTween.TweenState.Running)
                            {
                                tween.Update(Time.deltaTime);
                                panel.canvasGroup.alpha = tween.CurrentValue;
                                yield return null;
                            }

                            panel.canvasGroup.alpha = 1f;
                        }
                    }
                    
                    //imagine we have this complicated line '[ashton]"hello" "bye"' and panel.CanProceed doesn't impact
                    //does it matter if the command actually goes through? Our initial solution is to just let it continue in the background
                    //so the cost is that the pauses are going to occur whenever you get to "hello" followed by another pause when you get to "bye"
                    //it'll be fine 99% of the time but let's keep this in mind.
                    if (panel.IsVisible)
                    {
                        // When the panel shows text in chunks, the next line waits until the
                        // current chunk allows it.
                        while (panel.DisplayChunksAtATime && !panel.CanProceed)
                        {
                            yield return null;
                        }
                    }

                    // Empty lines and lines whose bracket check failed leave the panel text
                    // unchanged.
                    if (!string.IsNullOrEmpty(line.text) && showText)
                    {
                        panel.SetText(line.text); 
                    }
                    break;
                case YarnNodeType.DYNAMIC_DIALOGUE:
                    // The auto-advance time comes from the same variable storage, so the running
                    // node must set it before this line.
                    var autoAdvanceTimer = VariableStorage.GetValue("$DialogueAutoAdvance").AsNumber;
                    FModSounds.Instance.PlayOneShot(FModEvents.OnDynamicDialogue);
                    dialogueContainer.GetComponent<DynamicDialogueUiPanel>().SetText(line.text, autoAdvanceTimer);
                    // Polls every 0.1 seconds instead of every frame until the panel allows the
                    // next line.
                    while (!dialogueContainer.GetComponent<DynamicDialogueUiPanel>().CanProceed)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    break;
                case YarnNodeType.QUEST:
                    Debug.LogWarning("Trying to display quest type from Yarn which shouldn't happen from here.");
                    break;
                case YarnNodeType.NONE:
                    Debug.LogWarning("Trying to display some text but not sure what type of Yarn Node we're on");
                    break;
                
            }
            // Every path ends with one more frame before the runner sends the next line.
            yield return null;
        }

        public override IEnumerator RunOptions(Options optionsCollection, OptionChooser optionChooser)
        {
            //we may need to wait for animations to finish before we add the choice buttons
            //this will stop us displaying the buttons mid scene close (I think when we're trying to close it and buttons appear over the dialogue panel?)
            var panel = dialogueContainer.GetComponent<ScriptedSceneUiPanel>();
            // Choices are not added until the panel is visible, not animating and not paused, so
            // buttons never appear while the scene is closing.
            while (panel.IsAnimating() || ForceScriptToPause || !panel.IsVisible)
            {
                yield return null;
            }

            if (panel.IsVisible)
            {
                // Same chunk wait as RunLine, so choices follow the last chunk of text.
                while (panel.DisplayChunksAtATime && !panel.CanProceed)
                {
                    yield return null;
                }
            }
            
            dialogueContainer.GetComponent<ScriptedSceneUiPanel>().SetChoices(optionsCollection);
            
            
            // The chooser is kept until FadeOutPanelAndSelectButton invokes it and clears it; that
            // clearing is what ends the wait below.
            this.SetSelectedOption = optionChooser;
            while(this.SetSelectedOption != null) {
                yield return null; // wait until an option is selected
            }
            // optionButtons are hidden only after a choice is made.
            foreach(var b in optionButtons)
            {
                b.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Called by UI Button presses to select an option.
        /// </summary>
        /// <param name="selectedOption">The index of the option that was selected by this buttom</param>
        public void SetOption(int selectedOption) {
            // Must only be called while RunOptions is waiting, because the coroutine invokes
            // SetSelectedOption without a null check.
            dialogueContainer.GetComponent<ScriptedSceneUiPanel>().OnOptionSelected(selectedOption);
            StartCoroutine(FadeOutPanelAndSelectButton(selectedOption));
        }
        
        IEnumerator FadeOutPanelAndSelectButton(int index)
        {
            // call the delegate to tell the dialogue system that we've
            // selected an option
            this.SetSelectedOption.Invoke(index);

            this.SetSelectedOption = null;
            yield return null;
        }

        public override IEnumerator RunCommand(Yarn.Command command)
        {
            // Commands are only logged, and the coroutine ends without waiting.
            Debug.Log("Command: " + command.text);
            yield break;
        }

        /// <summary>
        ///     Called when the dialogue system has started running.
        /// </summary>
        /// <remarks>
        ///     This method returns an IEnumerator, allowing you to run coroutines when the dialogue
        ///     system starts. This method blocks further dialogue from running until the IEnumerator
        ///     has finished.
        /// </remarks>
        /// <returns>An <see langword="IEnumerator"/> that can be used to run coroutines.</returns>
        public override IEnumerator DialogueStarted()
        {
            Debug.Log("Dialogue starting!");
            // A missing container is allowed; nothing is activated then.
            if (this.dialogueContainer != null)
            {
                this.dialogueContainer.SetActive(true);
            }
            yield break;
        }

        /// <summary>
        /// Called when the dialogue system has finished running.
        /// </summary>
        /// <remarks>
        /// This method returns an IEnumerator, allowing you to run coroutines when the dialogue
        /// system ends. This method blocks further dialogue from running until the IEnumerator
        /// has finished.
        /// </remarks>
        /// <returns>An <see langword="IEnumerator"/> that can be used to run coroutines.</returns>
        public override IEnumerator DialogueComplete()
        {
            // Teardown waits for character animation, pauses and camera focus to end, polling each
            // frame.
            while (WaitOnCharacterAnimToFinish || WaitOnPauseToFinish || WaitOnCameraFocusToFinish)
            {
                yield return null;
            }
            if (this.dialogueContainer != null)
            {
                try
                {
                    // A failure in Destroy is logged instead of stopping the coroutine, so the
                    // field reset and node type reset below still run.
                    Object.Destroy(dialogueContainer);
                }
                catch (Exception e)
                {
                    Debug.LogError("! " + e.Message);
                }

                dialogueContainer = null;
            }
            currentYarnNodeType = YarnNodeType.NONE;
        }
        
        /// <summary>
        /// Replaces any open event panel with a new one and starts the named node; the panel must
        /// be in place before StartDialogue, since RunLine finds it through dialogueContainer.
        /// </summary>
        public void PlayScriptedEvent(ScriptedEventObject scriptedEvent, CachedQuest questAssociated)
        {
            Debug.Log("PlayScriptedEvent " + scriptedEvent.EventNameId);
            currentYarnNodeType = YarnNodeType.EVENT;
            //create new dialogue panel
            var loaded = Loader.Instance.LoadAsset("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventUi.prefab");
            // The new panel is parented to the object tagged "Canvas".
            var newDialogueContainer = Object.Instantiate(loaded, GameObject.FindGameObjectWithTag("Canvas").transform);
            Debug.Log("dialogue panel created");
            // The active-quest check wins over the completed-quest check, e.g. "" and "QuestX"
            // gives "QuestX"; on the world map with neither set, the party's current quest is
            // used.
            var questName = scriptedEvent.QuestToCheckFor != "" ? scriptedEvent.QuestToCheckFor : scriptedEvent.CompletedQuestToCheckFor;
            if (questName == "" && GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
            {
                //if we've not been given a quest to check for then use whatever the global contains
                questName = PartyManager.Instance.CurrentlActiveQuestBeingRun;
            }
            // A quest passed in by the caller takes priority; otherwise the guild is searched by
            // the chosen node name.
            newDialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest = questAssociated != null ? questAssociated : GuildManager.Instance.GetActiveOrFinishedQuestByNodeName(questName != "" ? questName : scriptedEvent.QuestToCheckFor);
            newDialogueContainer.GetComponent<ScriptedSceneUiPanel>().SetHeader(scriptedEvent.EventTitle);
            newDialogueContainer.GetComponent<ScriptedSceneUiPanel>().ShowReactions = scriptedEvent.ReactionsEnabled;
            newDialogueContainer.GetComponent<ScriptedSceneUiPanel>().ScriptedEventObject = scriptedEvent;
            // The old panel is destroyed only after the new one is set up, and any conversation is
            // ended before this event's node starts.
            if (dialogueContainer != null)
            {
                Destroy(dialogueContainer);
                dialogueContainer = null;
            }
            ConversationManager.Instance.EndDialogue();
            dialogueContainer = newDialogueContainer;
            Dialogue.StartDialogue(scriptedEvent.EventNameId);
            // Usage is counted on every play, right after the node is started.
            scriptedEvent.IncrementUsage();
        }

        public void InsertItemIntoScriptedEvent(Item item, int amount)
        {
            // Does nothing when no event panel is open.
            var panel = GetCurrentScriptedSceneUiPanel();
            if (panel != null)
            {
                panel.AddItem(item, amount);
            } 
        }
        
        public void InsertTextIntoScriptedEvent(string text)
        {
            StartCoroutine(_insertTextIntoScriptedEvent(text));
        }

        IEnumerator _insertTextIntoScriptedEvent(string text)
        {
            var uiPanel = GetCurrentScriptedSceneUiPanel();
            if (uiPanel != null)
            {
                // Waits for panel animations so the text is not set during a transition; empty
                // text is ignored.
                while (uiPanel.IsAnimating()) //wait for animations from the choice button / scene closing to finish
                {
                    yield return null;
                }
                if (!string.IsNullOrEmpty(text))
                {
                    uiPanel.SetText(text); 
                } 
            }
        }

        public ScriptedSceneUiPanel GetCurrentScriptedSceneUiPanel()
        {
            // Returns null when no event is open, and callers check for that.
            if (dialogueContainer != null)
            {
                return dialogueContainer.GetComponent<ScriptedSceneUiPanel>();
            }
            return null;
        }

        public void ContinueDialogue()
        {
            
        }

        public bool IsScriptedEventVisible()
        {
            var panel = GetCurrentScriptedSceneUiPanel();
            // True only while the game is in the ScriptedEvent state with a panel that exists and
            // is visible.
            return (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent && panel != null && panel.IsVisible);
        }

        public void SaveData(ES2Writer writer)
        {
            // Writes the ExitCity blocker and then the variable storage; LoadData reads them in
            // the same order, so both must change together.
            FeatureEnabled[FeatureNameEnum.ExitCity].SaveData(writer);
            VariableStorage.SaveData(writer);
        }

        public void LoadData(ES2Reader reader)
        {
            FeatureEnabled[FeatureNameEnum.ExitCity].LoadData(reader);
            VariableStorage.LoadData(reader);
        }

        public static string TempName = "";
        /// <summary>
        /// Shared by every instance; InitWhenReady sets it false on entry and true once input is
        /// ready.
        /// </summary>
        public static bool IS_FULLY_LOADED = false;
    }
}
