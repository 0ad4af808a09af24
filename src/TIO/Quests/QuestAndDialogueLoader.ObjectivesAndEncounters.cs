/*
 * Implements the Yarn dialogue commands that a running script calls by name with string arguments,
 * and turns each one into calls on the game's singleton managers. Many commands read the current
 * scripted scene panel for its involved characters or its associated quest, and do nothing when
 * that panel or quest is absent. Shorter overloads forward to the fullest version of the same
 * command, filling in default values, and Yarn picks an overload by argument count. Quest
 * objective updates find their quest from the command, the dungeon's running quest, or the scene
 * panel. Encounter commands queue enemies through AddNPC and then adjust the current NPC event.
 * Floor explosions, dungeon tile moves and lighting changes run as coroutines, so they finish
 * after the command has returned.
 */
namespace TIO.Quests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Steamworks;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using Yarn.Unity;
    using Pathfinding;

    public partial class QuestAndDialogueLoader : DialogueUIBehaviour
    {
        /// <summary>
        /// The index is a zero-based position in the scene's CharactersInvolved list; text that is
        /// not a number does nothing.
        /// </summary>
        [YarnCommand("RecruitCharacter")]
        public void RecruitCharacter(string index)
        {
            int toRecruitIndex = 0;
            if(int.TryParse(index, out toRecruitIndex))
            {
                // Without an active scripted scene panel there is no character list, so the
                // command is ignored.
                var currentScriptedSceneUi = GetCurrentScriptedSceneUiPanel();
                if(currentScriptedSceneUi != null)
                {
                    // This bounds check stops an out-of-range index, for example index 2 when two
                    // characters are involved, from reaching the list.
                    if (toRecruitIndex >= currentScriptedSceneUi.ScriptedEventObject.CharactersInvolved.Count)
                    {
                        return;
                    }
                    GuildManager.Instance.ShowNewRecruitNegotiationsScreen(currentScriptedSceneUi.ScriptedEventObject.CharactersInvolved[toRecruitIndex]);
                }
            }
        }

        [YarnCommand("SkipDeployment")]
        public void SkipDeployment()
        {
            // Only clears the deployment flag on the combat engine; nothing in this file sets it
            // back.
            CombatEngineTIO.Instance.DeploymentEnabled = false;
        }

        [YarnCommand("CameraFocus")]
        public void CameraFocus(string character,string waitUntilFinished)
        {
            // The wait flag is set only for "true" in any letter case or for "1"; any other text,
            // such as "yes", clears it. It is stored before the focus call so that it is already
            // in place when focusing begins.
            WaitOnCameraFocusToFinish = waitUntilFinished.ToLowerInvariant() == "true" || waitUntilFinished == "1";
            ScriptedDialogueSceneManager.Instance.FocusCameraOnCharacter(character);
        }

        [YarnCommand("SetFacingRight")]
        public void SetFacingRight(string character)
        {
            BaseUnitStageObject selectedCharacter = ScriptedDialogueSceneManager.Instance.GetCharacter(character);
            // SetFacing(true) turns the stage character to face right, and SetFacingLeft below
            // passes false.
            selectedCharacter.SetFacing(true);
        }

        [YarnCommand("SetFacingLeft")]
        public void SetFacingLeft(string character)
        {
            BaseUnitStageObject selectedCharacter = ScriptedDialogueSceneManager.Instance.GetCharacter(character);
            selectedCharacter.SetFacing(false);
        }

        [YarnCommand("AssignQuestToCity")]
        public void AssignQuestToCity(string city, string quest)
        {
            // Puts the named quest into the city under the Citizen quest-giver slot.
            RealmSimManager.Instance.GetCityDetails(city).ForceQuestIntoCity(QuestGiverLoc.Citizen,quest);
        }

        [YarnCommand("EnterDragateRuinsRoute")]
        public void EnterDragateRuinsRoute(string quest)
        {
            // The quest is assigned to the party before the dungeon entry flow starts with the
            // same quest id, and it is then set to turn in on exit without a results screen.
            AssignQuestToParty(quest);
            SystemsManager.Instance.StartEnterDungeonScreenFlow(quest, true);
            TurnInCurrentQuestOnExitSkipResults();
        }

        [YarnCommand("PlayEffectTempestStrike")]
        public void PlayEffectTempestStrike(string character, string trigger)
        {
            BaseUnitStageObject selectedCharacter = ScriptedDialogueSceneManager.Instance.GetCharacter(character);

            // The effect is placed at the character's feet. The two one-shot sounds and the
            // animation trigger fire in the same frame, and AddPause is given "0.3" as a string,
            // just as a script argument would be.
            ScriptedDialogueSceneManager.Instance.PlayAnimationEffect("Tempest", selectedCharacter.StageObjectFeet.transform.position);
            FModSounds.Instance.PlayOneShot(FModEvents.StormcallerTempestStrike);
            FModSounds.Instance.PlayOneShot(FModEvents.StormcallerTempestHitLanded);
            ScriptedDialogueSceneManager.Instance.SetAnimTrigger(character, trigger);
            AddPause("0.3");
        }

        [YarnCommand("PlayEffectInfernalPillar")]
        public void PlayEffectInfernalPillar(string character, string hexDirection)
        {
            BaseUnitStageObject selectedCharacter = ScriptedDialogueSceneManager.Instance.GetCharacter(character);
            // The pillar direction becomes a one-cell offset on the hex grid. RIGHT and LEFT move
            // a full cell width along x, and each diagonal moves half a cell width and half a cell
            // height. A parsed value outside these six cases leaves the offset at zero, so both
            // explosions play at the feet.
            HexDirection parsedHexDirection = Utility.GetEnumFromString<HexDirection>(hexDirection);
            Vector3 parsedHexDirectionVector = Vector3.zero;
            switch(parsedHexDirection)
            {
                case HexDirection.RIGHT:
                    parsedHexDirectionVector = new Vector3(CellGrid.WIDTH_OF_CELL,0,0);
                    break;
                case HexDirection.DOWN_RIGHT:
                    parsedHexDirectionVector = new Vector3(CellGrid.WIDTH_OF_CELL * 0.5f, -CellGrid.HEIGHT_OF_CELL * 0.5f, 0);
                    break;
                case HexDirection.UP_RIGHT:
                    parsedHexDirectionVector = new Vector3(CellGrid.WIDTH_OF_CELL * 0.5f, CellGrid.HEIGHT_OF_CELL * 0.5f, 0);
                    break;
                case HexDirection.LEFT:
                    parsedHexDirectionVector = new Vector3(-CellGrid.WIDTH_OF_CELL, 0, 0);
                    break;
                case HexDirection.DOWN_LEFT:
                    parsedHexDirectionVector = new Vector3(-CellGrid.WIDTH_OF_CELL * 0.5f, -CellGrid.HEIGHT_OF_CELL * 0.5f, 0);
                    break;
                case HexDirection.UP_LEFT:
                    parsedHexDirectionVector = new Vector3(-CellGrid.WIDTH_OF_CELL * 0.5f, CellGrid.HEIGHT_OF_CELL * 0.5f, 0);
                    break;
            }
            // Runs as a coroutine, so the half-second gap between the explosions does not hold up
            // the command.
            this.StartCoroutine(this._doFloorExplosionAnim(selectedCharacter.StageObjectFeet.transform.position,parsedHexDirectionVector));
        }

        /// <summary>
        /// Plays two explosions in a line from the character. With the RIGHT offset (W,0,0), the
        /// first appears at feet+W and the second, half a second later, at feet+2W.
        /// </summary>
        private IEnumerator _doFloorExplosionAnim(Vector3 pos,Vector3 offset)
        {
            ScriptedDialogueSceneManager.Instance.PlayAnimationEffect("FloorExplosion", pos+offset);
            FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerPillarExplosion);
            // WaitForSeconds uses scaled time, so a changed Time.timeScale alters this gap.
            yield return new WaitForSeconds(0.5f);
            ScriptedDialogueSceneManager.Instance.PlayAnimationEffect("FloorExplosion", pos + (offset*2f));
            FModSounds.Instance.PlayOneShot(FModEvents.PyrolancerPillarExplosion);
        }

        [YarnCommand("Talk")]
        public void Talk(string character, string text)
        {
            // Wraps the single line in a one-element array, because the catalyst takes a list of
            // lines, and then prepares it for playback.
            DynamicDialogueObjectCatalyst catalyst = new DynamicDialogueObjectCatalyst(new string[]{text});
            
            DynamicDialogueObjectPrepared preppedDialogue = new DynamicDialogueObjectPrepared(catalyst);

            BaseUnitStageObject selectedCharacter = ScriptedDialogueSceneManager.Instance.GetCharacter(character);

            // If the character name does not resolve, the line is dropped without an error.
            if(selectedCharacter != null)
            {
                ConversationManager.Instance.StartDynamicDialogue(preppedDialogue, selectedCharacter);
            }
        }

        [YarnCommand("NewGameIntroFinishedLoading")]
        public void NewGameIntroFinishedLoading()
        {
            // The intro loading flag is cleared before the screen fades in over 2 seconds.
            Loader.Instance.DoingIntroLoadingFlow = false;
            Loader.Instance.FadeIn(null, 2f, 0f);
        }


        [YarnCommand("StartTutorial")]
        public void StartTutorial(string uniqueId,string tooltip)
        {
            // Forwards with an empty type and empty data. These match neither named case in the
            // four-argument version, so they always take the plain tooltip branch.
            StartTutorial(uniqueId, "", "", tooltip);
        }

        [YarnCommand("StartCampingFlow")]
        public void StartCampingFlow()
        {
            // Opens the pre-camping popup only while at least one camp remains; otherwise the
            // command does nothing.
            if(PartyManager.Instance.GetNumTimesWeCanCamp() > 0)
            {
                RestingManager.Instance.ShowPreCampingPopup();
            }
        }

        [YarnCommand("ResetCompanyCharges")]
        public void ResetCompanyCharges()
        {
            var allChars = GuildManager.Instance.GetRoster(true);
            for(int i = 0; i < allChars.Count;i++)
            {
                // Calls the fatigue-ended handler on every character that GetRoster(true) returns.
                allChars[i].OnFatigueEnded();
            }
        }

        [YarnCommand("StartTutorial")]
        public void StartTutorial(string uniqueId,string tutorialType,string data,string tooltip)
        {
            // Tutorials run once per uniqueId. An id that is already completed skips the whole
            // switch, and any branch that runs marks the id done at the end, so a repeated command
            // does nothing.
            if(GuildManager.Instance.TutorialsCompleted.Contains(uniqueId) == false)
            {
                switch(tutorialType)
                {
                    case "RequireTravelTo":
                        // For this type, data holds a single destination id. The tooltip is played
                        // as forced dialogue, and the allowed-travel list is replaced with a new
                        // list that holds only that destination.
                        string url = data;
                        DynamicDialogueManager.Instance.ForcePlayDialogue(tooltip);
                        WorldMap map = WorldInfo.Instance.WorldMap;
                        map.DestinationsAllowedTravel = new List<string>();
                        map.DestinationsAllowedTravel.Add(url);
                        break;
                    case "EndPrologue":
                        // Quests in the current city and repeatable hub quests are refreshed. The
                        // allowed-travel list is then replaced with a new empty list, so the
                        // single destination set by RequireTravelTo is dropped.
                        GuildManager.Instance.GetCurrentCity().PrepareToPopulateWithNewQuests();
                        RealmSimManager.Instance.RepopulateRepeatableQuestInHubs(true);
                        WorldInfo.Instance.WorldMap.DestinationsAllowedTravel = new List<string>();
                        break;
                    default:
                        // Any other type shows a tooltip titled "Tutorial", tagged with the
                        // uniqueId.
                        TutorialTooltip.CreateTutorialTooltip(tooltip,"Tutorial", null, false, uniqueId);
                        break;
                }

                GuildManager.Instance.MarkTutorialDone(uniqueId);
            }
        }

        [YarnCommand("ShowAdvisorMessage")]
        public void ShowAdvisorMessage(string title, string subTitle, string message,string button0Text)
        {
            // The four-argument form gives button 0 the "close" action and leaves buttons 1 and 2
            // as empty strings.
            ShowAdvisorMessage(title,subTitle,message,button0Text,"close","","","","");
        }

        [YarnCommand("ShowAdvisorMessage")]
        public void ShowAdvisorMessage(string title, string subTitle, string message, string button0Text, string button0Action)
        {
            // Adds an explicit action for button 0, with buttons 1 and 2 left empty.
            ShowAdvisorMessage(title, subTitle, message, button0Text, button0Action, "", "", "", "");
        }

        [YarnCommand("ShowAdvisorMessage")]
        public void ShowAdvisorMessage(string title, string subTitle, string message, string button0Text, string button0Action, string button1Text, string button1Action)
        {
            // Two buttons are given; the third is passed as empty text and an empty action.
            ShowAdvisorMessage(title, subTitle, message, button0Text, button0Action, button1Text, button1Action, "", "");
        }

        [YarnCommand("ShowAdvisorMessage")]
        public void ShowAdvisorMessage(string title, string subTitle, string message, string button0Text, string button0Action, string button1Text, string button1Action, string button2Text, string button2Action)
        {
            // Every ShowAdvisorMessage overload ends here, so the actual creation of the message
            // happens only in this method.
            AdvisorMessage.CreateAdvisorMessage(title, subTitle, message, button0Text, button0Action, button1Text, button1Action,button2Text,button2Action);
        }

        [YarnCommand("ShowTutorialMessage")]
        public void ShowTutorialMessage(string title, string message)
        {
            // Unlike the default StartTutorial tooltip, these pass true as the fourth argument.
            // This form has no id.
            TutorialTooltip.CreateTutorialTooltip(message,title, null,true);
        }

        [YarnCommand("ShowTutorialMessage")]
        public void ShowTutorialMessage(string id, string title, string message)
        {
            // Same as the two-argument form, but tags the tooltip with the given id.
            TutorialTooltip.CreateTutorialTooltip(message,title,null,true, id);
        }

        [YarnCommand("SetPrimaryQuestObjectiveComplete")]
        public void SetPrimaryQuestObjectiveComplete()
        {
            // The shorthand commands below all pass an empty quest name, so the quest is found
            // from context, and they use "primary" as the objective id unless one is given.
            UpdateQuestObjective("","primary","success","");
        }

        [YarnCommand("SetPrimaryQuestObjectiveComplete")]
        public void SetPrimaryQuestObjectiveComplete(string description)
        {
            UpdateQuestObjective("", "primary", "success", description);
        }

        [YarnCommand("UpdateQuestObjectiveText")]
        public void UpdateQuestObjectiveText(string text)
        {
            // Sets the primary objective back to active while replacing its text.
            UpdateQuestObjective("", "primary", "active", text);
        }

        [YarnCommand("UpdateQuestObjective")]
        public void UpdateQuestObjective(string status)
        {
            // Updates only the status of the primary objective and leaves its text to the prefix
            // rules.
            UpdateQuestObjective("", "primary", status, "");
        }

        [YarnCommand("UpdateQuestObjective")]
        public void UpdateQuestObjective(string idName, string status)
        {
            // Targets a named objective; the quest still comes from context.
            UpdateQuestObjective("", idName, status, "");
        }

        [YarnCommand("UpdateQuestObjective")]
        public void UpdateQuestObjective(string idName, string status, string description)
        {
            // With a non-empty description, this form can also create the objective when it does
            // not exist.
            UpdateQuestObjective("",idName,status,description);
        }

        [YarnCommand("UpdateQuestObjective")]
        public void UpdateQuestObjective(string questName, string idName, string status, string description)
        {
            Debug.Log("UpdateQuestObjective " + questName + " | " + idName + " | " + status + " | " + description);
            status = status.ToLowerInvariant();
            // An empty quest name is resolved first from the dungeon's running quest and then from
            // the scene panel's quest node name. If both are empty, the lookup still runs with an
            // empty name.
            if(questName == "")
            {
                Debug.Log("Updating a quest status but couldnt find a quest so looking elsewhere for it");
                if(GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
                {
                    questName = PartyManager.Instance.CurrentlActiveQuestBeingRun;
                }
                if(questName == "" && GetCurrentScriptedSceneUiPanel() != null && GetCurrentScriptedSceneUiPanel().AssociatedQuest != null)
                {
                    questName = GetCurrentScriptedSceneUiPanel().AssociatedQuest.Quest.NodeName;
                }
                Debug.Log("using " + questName + " as the quest");
            }
            var quest = GuildManager.Instance.GetActiveOrFinishedQuestByNodeName(questName);
            // When no quest is found, nothing changes and no update event is raised.
            if(quest != null)
            {
                Debug.Log("Found a quest to update the objective for");
                bool foundObjectiveInQuest = false;
                // Starts at ACTIVE, so a status that matches none of the three names, such as
                // "done", is treated as active.
                QuestObjectiveStatus newStatus = QuestObjectiveStatus.ACTIVE;
                if(status == QuestObjectiveStatus.ACTIVE.ToString().ToLowerInvariant())
                {
                    newStatus = QuestObjectiveStatus.ACTIVE;
                } 
                else if(status == QuestObjectiveStatus.FAILED.ToString().ToLowerInvariant())
                {
                    newStatus = QuestObjectiveStatus.FAILED;
                }
                else if(status == QuestObjectiveStatus.SUCCESS.ToString().ToLowerInvariant())
                {
                    newStatus = QuestObjectiveStatus.SUCCESS;
                }
                Debug.Log("updating the objective to " + newStatus.ToString());

                // Only the first objective whose UniqueId matches is changed; the break leaves any
                // later duplicates as they are.
                for(int i = 0; i<quest.Objectives.Count;i++)
                {
                    if(quest.Objectives[i].UniqueId == idName)
                    {
                        foundObjectiveInQuest = true;
                        // For a quest that needs manual turn-in, the primary objective moving to
                        // success or failure from a different status marks the quest complete but
                        // still active. This must run before the status is overwritten, because
                        // afterwards Status always equals newStatus.
                        if(idName == "primary" && newStatus != QuestObjectiveStatus.ACTIVE && quest.Objectives[i].Status != newStatus && quest.Quest.TurnInType == QuestTurnInType.REQUIRES_MANUAL_TURN_IN)
                        {
                            quest.CurrentQuestState = QuestState.COMPLETE_BUT_STILL_ACTIVE;
                        }

                        quest.Objectives[i].Status = newStatus;
                        // A given description replaces the text outright. An empty one adds a
                        // "[Complete] " or "[Failed] " prefix only when that tag is not already
                        // present. For example, "Find the relic" becomes "[Complete] Find the
                        // relic", and a second success leaves it unchanged.
                        if (description != "")
                        {
                            quest.Objectives[i].ShortDescription = description;
                        }
                        else
                        {
                            if(newStatus == QuestObjectiveStatus.SUCCESS)
                            {
                                if (quest.Objectives[i].ShortDescription.Contains("[Complete]") == false)
                                {
                                    quest.Objectives[i].ShortDescription = "[Complete] " + quest.Objectives[i].ShortDescription;
                                }
                            }
                            else if(newStatus == QuestObjectiveStatus.FAILED)
                            {
                                if (quest.Objectives[i].ShortDescription.Contains("[Failed]") == false)
                                {
                                    quest.Objectives[i].ShortDescription = "[Failed] " + quest.Objectives[i].ShortDescription;
                                }
                            }
                        }

                        break;
                    }
                }
                // A new objective is added only when no match exists and both the id and the
                // description are non-empty. Otherwise the unknown id is ignored, and the update
                // event still fires.
                if(foundObjectiveInQuest == false && description != "" && idName != "")
                {
                    QuestObjective newObjective = new QuestObjective();
                    newObjective.ShortDescription = description;
                    newObjective.Status = newStatus;
                    newObjective.UniqueId = idName;
                    quest.AddObjective(newObjective);
                }
                // Fires whenever the quest was found, even if no objective changed.
                EventManager.Instance.TriggerUpdateQuest(quest);
            }
        }

        [YarnCommand("ExitCity")]
        public void ExitCity()
        {
            CityViewerController.Instance.ExitCity();
        }


        [YarnCommand("GivePillageRewards")]
        public void GivePillageRewards()
        {
            // Reads the $PillagedFrom value that PillageCity stores. Unity's integer Random.Range
            // excludes its maximum, so civilians give 750–999 gold, nobles 1000–1499, and any
            // other value, such as "all", 1500–1999.
            var pillagedFrom = GetVariable("$PillagedFrom");

            int amount = 0;
            if(pillagedFrom == "civilians")
            {
                amount = UnityEngine.Random.Range(750, 1000);
            }
            else if(pillagedFrom == "nobles")
            {
                amount = UnityEngine.Random.Range(1000, 1500);
            }
            else
            {
                amount = UnityEngine.Random.Range(1500, 2000);
            }
            GuildManager.Instance.ModifyGold(amount, GuildManager.GoldOriginType.Stolen);
            // Writes the stolen amount into the scripted event text, followed by the coin
            // abbreviation.
            InsertTextIntoScriptedEvent("Stole " + amount + Utility.CoinAbbrev);
            
        }


        [YarnCommand("PillageCity")]
        public void PillageCity(string args)
        {
            // "none" records the choice and returns early, without opinion penalties and without
            // setting $WasFound.
            if(args.ToLowerInvariant() == "none")
            {
                VariableStorage.SetValue("$PillagedFrom", new Yarn.Value("none"));
                return;
            }
            // The detection chance is 70 minus half the sum of the two upgrade bonuses. For
            // example, bonuses of 10 and 10 give 60, civilians lower it to 45, and any other
            // target raises it to 72.
            float detectionChance = 70 - ((GuildManager.Instance.Upgrades.GetScoutingPerceptionBonus() + GuildManager.Instance.Upgrades.GetDetectAmbushBonus()) * 0.5f);
            // Arguments are compared without regard to case, but the stored value is always the
            // canonical lowercase word. Unrecognised text falls through to the "all" branch.
            if (args.ToLowerInvariant() == "civilians")
            {
                AddCitizenToGuildOpinion(GuildManager.Instance.GetCurrentCity().UniqueId, "-30");
                VariableStorage.SetValue("$PillagedFrom", new Yarn.Value("civilians"));
                detectionChance = detectionChance * 0.75f;
            }
            else if (args.ToLowerInvariant() == "nobles")
            {
                AddHouseToGuildOpinion(GuildManager.Instance.GetCurrentCity().Ruler.UNIQUE_ID, "-30");
                VariableStorage.SetValue("$PillagedFrom", new Yarn.Value("nobles"));
            }
            else
            {
                // Pillaging everyone costs opinion with both the citizens and the ruling house,
                // and it raises the detection chance by 20%.
                AddCitizenToGuildOpinion(GuildManager.Instance.GetCurrentCity().UniqueId, "-30");
                AddHouseToGuildOpinion(GuildManager.Instance.GetCurrentCity().Ruler.UNIQUE_ID, "-30");
                detectionChance = detectionChance * 1.2f;
                VariableStorage.SetValue("$PillagedFrom", new Yarn.Value("all"));
            }
            
            // Random.Range(0,100) returns 0–99, and the roll is compared with <=. A chance of 60
            // therefore succeeds on 61 of the 100 values.
            if(UnityEngine.Random.Range(0,100) <= detectionChance)
            {
                // $WasFound holds the strings "true" or "false", not a Yarn boolean.
                VariableStorage.SetValue("$WasFound", new Yarn.Value("true"));
            }
            else
            {
                VariableStorage.SetValue("$WasFound", new Yarn.Value("false"));
            }
        }

        // $PillagedFrom and $WasFound quest variables



        [YarnCommand("ForceAmbushed")]
        public void ForceAmbushed()
        {
            // The ambush state is a plain string marker. "WasAmbushed" means the party was
            // ambushed, and ForceAmbushingEnemy below sets "WeAmbushed".
            CombatEngineTIO.Instance.ForcingAmbush = "WasAmbushed";
        }

        [YarnCommand("ForceAmbushingEnemy")]
        public void ForceAmbushingEnemy()
        {
            CombatEngineTIO.Instance.ForcingAmbush = "WeAmbushed";
        }

        [YarnCommand("StartCombat")]
        public void StartCombat(string whoAmbushed)
        {
            // Only these two exact, case-sensitive strings change ForcingAmbush. Any other
            // argument leaves an ambush set earlier in place and just starts combat.
            if(whoAmbushed == "WasAmbushed" || whoAmbushed == "WeAmbushed")
            {
                CombatEngineTIO.Instance.ForcingAmbush = whoAmbushed;
                if(whoAmbushed == "WeAmbushed")
                {
                    // When the party ambushes, the current dungeon tile is also marked as scouted.
                    TioDungeons.Instance.MapManager.CurrentTile.BeenScouted = true;
                }
            }
            StartCombat();
        }

        [YarnCommand("StartDebugCombatEncounter")]
        public void StartDebugCombatEncounter()
        {
            // Uses the encounter group that is set from the debug console.
            CreateBattleEncounter(ConsoleInitializer.DebugBattleEncounter);
        }

        [YarnCommand("StartCombat")]
        public void StartCombat()
        {
            // Any open camp is closed first, and whether one was open is recorded. The encounter
            // then comes from the running quest's enemy group.
            RestingManager.Instance.WereWeCamping = RestingManager.Instance.CloseCampIfUp();
            CreateBattleEncounter(QuestEngine.Instance.CurrentlyActiveQuest.EnemyCategoryGroup);
        }

        [YarnCommand("CreateBattlEncounter")]
        public void CreateBattlEncounter(string combatGrouping)
        {
            // Forwards to CreateBattleEncounter, so scripts that use either command name build the
            // same encounter.
            CreateBattleEncounter(combatGrouping);
        }

        [YarnCommand("AddEnemyDebuffToStartOfCombat")]
        public void AddEnemyDebuffToStartOfCombat(string debuff)
        {
            CombatEngineTIO.Instance.StartOfCombatDebuffsForEnemies.Add(debuff);
        }

        [YarnCommand("CreateBattleEncounter")]
        public void CreateBattleEncounter(string combatGrouping)
        {
            // The false passed to GetEncounter is the non-boss choice; CreateBossEncounter passes
            // true. Each enemy id is queued through AddNPC with the same fixed arguments.
            CombatEncounter.AllowDifficultyAdjusting = true;
            var encounter = CombatEncounterManager.Instance.GetEncounter(combatGrouping, false);
            var enemies = CombatEncounterManager.Instance.GetEnemyIdsFromDataForBattle(encounter);
            for(int i = 0; i < enemies.Count; i++)
            {
                AddNPC(enemies[i].ToString(), "true", "0", "0", "", "false");
            }
            // When an NPC event is running, the encounter's loot replaces the event's loot, and
            // both the event-defined enemy and location flags are cleared.
            if (NpcEventManager.Instance.CurrentEvent != null)
            {
                NpcEventManager.Instance.CurrentEvent.loot = encounter.loot;
                NpcEventManager.Instance.CurrentEvent.UseEventDefinedEnemies = false;
                NpcEventManager.Instance.CurrentEvent.SpecifiedLocations = false;
            }
        }

        [YarnCommand("AddNumToEncounter")]
        public void AddNumToEncounter(string extra)
        {
            int extraAmount = 0;
            // Text that is not a number counts as 0. The value is assigned rather than added, so a
            // later call replaces an earlier one.
            if(int.TryParse(extra,out extraAmount) == false)
            {
                extraAmount = 0;
            }
            CombatEncounter.ExtraUnits = extraAmount;

        }

        [YarnCommand("CreateBossEncounter")]
        public void CreateBossEncounter(string combatGrouping)
        {
            // Builds the boss encounter the same way as a normal battle. It also sets the boss
            // theme music and stores the encounter data on the current event.
            CombatEncounter.AllowDifficultyAdjusting = true;
            var encounter = CombatEncounterManager.Instance.GetEncounter(combatGrouping, true);
            var enemies = CombatEncounterManager.Instance.GetEnemyIdsFromDataForBattle(encounter);
            for (int i = 0; i < enemies.Count; i++)
            {
                AddNPC(enemies[i].ToString(), "true", "0", "0", "", "false");
            }
            if (NpcEventManager.Instance.CurrentEvent != null)
            {
                NpcEventManager.Instance.CurrentEvent.SetMusicForBattle(FModEvents.BossTheme);
                NpcEventManager.Instance.CurrentEvent.loot = encounter.loot;
                NpcEventManager.Instance.CurrentEvent.SpecifiedLocations = false;
                NpcEventManager.Instance.CurrentEvent.UseEventDefinedEnemies = false;
                NpcEventManager.Instance.CurrentEvent.EnemyEncounterData = encounter;
            }
        }

        [YarnCommand("CreateBossEncounter")]
        public void CreateBossEncounter()
        {
            // With no running quest there is no group to draw from, so only an error is logged and
            // no enemies are queued.
            if(QuestEngine.Instance.CurrentlyActiveQuest != null)
            {
                CreateBossEncounter(QuestEngine.Instance.CurrentlyActiveQuest.EnemyCategoryGroup);
            } else
            {
                Debug.LogError("Tried to start a boss encounter but couldn't find a group");
            }
        }

        [YarnCommand("GoToNextEvent")]
        public void GoToNextEvent(string eventToPlay)
        {
            // The tile move runs as a coroutine, because it has to wait for the dungeon map to
            // become idle.
            StartCoroutine(this._gotoNextTile(eventToPlay));
            
        }

        [YarnCommand("PrepForTeamChange")]
        public void PrepForTeamChange()
        {
            // Force-exit-after-combat is cleared and the team-change flag is set before combat is
            // ended, so both are already in place when the combat ending runs.
            PartyManager.Instance.ForceExitAfterCombat = false;
            PreppedForTeamChange = true;
            ForceEndToCombat();
        }

        private IEnumerator _gotoNextTile(string eventToPlay)
        {
            PartyManager.Instance.ForceExitAfterCombat = false;
            // Game time runs ten times faster while waiting for the map to settle. The loop yields
            // once per frame, so the wait itself does not depend on the time scale.
            Time.timeScale = 10f;

            //wait for everything to be set
            while(true)
            {
                if(TioDungeons.Instance.MapManager.IsIdle)
                {
                    break;
                }
                yield return null;
            }

            // Normal speed is restored before the next tile is picked.
            Time.timeScale = 1f;

            TioDungeonTile currentScoutingTile = TioDungeons.Instance.MapManager.CurrentTile;
            TioDungeonTile tileToGoTo = null;

            // The first non-null neighbour that the party has not visited gets the scripted event,
            // and only that tile is chosen. If every neighbour has been visited, the party does
            // not move.
            foreach (var cell in TioDungeons.Instance.MapManager.GetNeighborTiles(currentScoutingTile))
            {
                if(cell != null && cell.TileObject.hasPartyVisitedHere == false)
                {
                    tileToGoTo = cell;
                    tileToGoTo.TileObject.showScriptedEvents = true;
                    tileToGoTo.TileObject.scriptedEventName = eventToPlay;
                    TioDungeons.Instance.CurHighlightedTile = tileToGoTo;
                    // The highlight list holds both the target tile and the current tile before
                    // the move is attempted.
                    TioDungeons.Instance.MapManager.HighlightingTiles = new List<TioDungeonTile> { TioDungeons.Instance.CurHighlightedTile ,TioDungeons.Instance.MapManager.CurrentTile};
                    TioDungeons.Instance.IfCanMoveToTileThenDo();
                    break;
                }

            }

            // Force-exit-after-combat is turned back on whether or not a tile was found.
            PartyManager.Instance.ForceExitAfterCombat = true;
        }

        [YarnCommand("UpdateTurnInLocation")]
        public void UpdateTurnInLocation(string location)
        {
            var currentScriptedSceneUi = GetCurrentScriptedSceneUiPanel();
            if (currentScriptedSceneUi != null && currentScriptedSceneUi.AssociatedQuest != null)
            {
                // "origin" maps to the id of the quest's associated city. Any other text is stored
                // as given.
                if(location == "origin")
                {
                    location = currentScriptedSceneUi.AssociatedQuest.CityAssociatedWithQuest.UniqueId;
                }
                currentScriptedSceneUi.AssociatedQuest.TurnInLocation = location;
            }
        }

        [YarnCommand("ForceScourge")]
        public void ForceScourge(string place)
        {
            RealmSimManager.Instance.ScourgeDragonManager.ForceScourge(place);
        }

        [YarnCommand("ForceScourge")]
        public void ForceScourge()
        {
            RealmSimManager.Instance.ScourgeDragonManager.ForceScourge();
        }

        [YarnCommand("LockoutTownQuests")]
        public void LockoutTownQuests(string val)
        {
            // Only the exact lowercase "true" locks town quests; any other value unlocks them.
            QuestEngine.Instance.LockoutTownQuests = val == "true";
        }

        [YarnCommand("IncreaseGoldReward")]
        public void IncreaseGoldReward(string amount)
        {
            float multAmount = 0f;

            // The amount is a multiplier, not a bonus. For example, a 500 gold reward with "1.5"
            // becomes 750 after rounding. Text that does not parse leaves the reward unchanged.
            if(float.TryParse(amount,out multAmount))
            {
                var currentScriptedSceneUi = GetCurrentScriptedSceneUiPanel();

                if (currentScriptedSceneUi != null && currentScriptedSceneUi.AssociatedQuest != null)
                {
                    currentScriptedSceneUi.AssociatedQuest.Rewards.goldReward = Utility.RoundToInt(currentScriptedSceneUi.AssociatedQuest.Rewards.goldReward * multAmount);
                }
            }
        }

        [YarnCommand("SkipContractResults")]
        public void SkipContractResults()
        {
            var currentScriptedSceneUi = GetCurrentScriptedSceneUiPanel();

            if (currentScriptedSceneUi != null && currentScriptedSceneUi.AssociatedQuest != null)
            {
                // Marks the panel quest's rewards to skip the results screen; without an
                // associated quest nothing happens.
                currentScriptedSceneUi.AssociatedQuest.Rewards.skipResults = true;
            }
        }

        [YarnCommand("LeaveCompanyBadTerms")]
        public void LeaveCompanyBadTerms(string index)
        {
            int toRecruitIndex = 0;
            if (int.TryParse(index, out toRecruitIndex))
            {
                var currentScriptedSceneUi = GetCurrentScriptedSceneUiPanel();
                if (currentScriptedSceneUi != null)
                {
                    // This uses the same zero-based index and upper-bound check as
                    // RecruitCharacter.
                    if (toRecruitIndex >= currentScriptedSceneUi.ScriptedEventObject.CharactersInvolved.Count)
                    {
                        return;
                    }
                    // The departure text is inserted before LeaveGuild runs, while the character's
                    // name is read from the scene list.
                    InsertTextIntoScriptedEvent(currentScriptedSceneUi.ScriptedEventObject.CharactersInvolved[toRecruitIndex].CharacterInfo.FirstName + " has left " + GuildManager.Instance.GuildName);
                    currentScriptedSceneUi.ScriptedEventObject.CharactersInvolved[toRecruitIndex].LeaveGuild(RetiredState.LEFT_GUILD_BAD_TERMS);
                }
            }
        }
        
        [YarnCommand("SetTimeOfDayNoon")]
        public void SetTimeOfDayNoon()
        {
            // With no argument, the lighting resets after the event; only the exact text "true"
            // enables that reset.
            SetTimeOfDayNoon("true");
        }

        [YarnCommand("SetTimeOfDayNoon")]
        public void SetTimeOfDayNoon(string resetAfterEvent)
        {
            bool resetBool = resetAfterEvent == "true";
            // Noon animates the global light toward 1, evening toward 0.6 and night toward 0.25.
            StartCoroutine(this._animateGlobalLights(1f, resetBool));
        }

        [YarnCommand("SetTimeOfDayEvening")]
        public void SetTimeOfDayEvening()
        {
            SetTimeOfDayEvening("true");
        }

        [YarnCommand("SetTimeOfDayEvening")]
        public void SetTimeOfDayEvening(string resetAfterEvent)
        {
            bool resetBool = resetAfterEvent == "true";
            StartCoroutine(this._animateGlobalLights(0.6f, resetBool));
        }

        [YarnCommand("SetTimeOfDayNight")]
        public void SetTimeOfDayNight()
        {
            SetTimeOfDayNight("true");
        }

        [YarnCommand("SetTimeOfDayNight")]
        public void SetTimeOfDayNight(string resetAfterEvent)
        {
            bool resetBool = resetAfterEvent == "true";
            StartCoroutine(this._animateGlobalLights(0.25f, resetBool));
        }

        [YarnCommand("TriggerGameOver")]
        public void TriggerGameOver()
        {
            // The default game-over message includes the guild's name.
            TriggerGameOver("Your oath has been severed, and with it the end to your time as the leader of " + GuildManager.Instance.GuildName+".");
        }

        [YarnCommand("TriggerGameOver")]
        public void TriggerGameOver(string message)
        {
            GameSceneManager.Instance.LoadGameOverScene(message);
        }

        [YarnCommand("EndRegionalEvent")]
        public void EndRegionalEvent(string eventId)
        {
            RegionalWorldEventEnum enumToRemove = Utility.GetEnumFromString<RegionalWorldEventEnum>(eventId);
            var city = GuildManager.Instance.GetCurrentCity().UniqueId;
            // The city defaults to the guild's current city and is replaced by the quest's
            // associated city only when the panel, the quest and the city are all present.
            if(GetCurrentScriptedSceneUiPanel() != null && GetCurrentScriptedSceneUiPanel().AssociatedQuest != null && GetCurrentScriptedSceneUiPanel().AssociatedQuest.CityAssociatedWithQuest != null)
            {
                city = GetCurrentScriptedSceneUiPanel().AssociatedQuest.CityAssociatedWithQuest.UniqueId;
            }
            var events = WorldInfo.Instance.GetActiveRegionalEvents(city);
            for(int i = 0; i < events.Count;i++)
            {
                // Only the first active event with a matching id is ended.
                if(events[i].EventData.EventId == enumToRemove)
                {
                    WorldInfo.Instance.EndWorldEvent(events[i]);
                    break;
                }
            }
        }

        [YarnCommand("AddWorldEventsBetweenCities")]
        public void AddWorldEventsBetweenCities(string startCity,string endCity,string events,string id,string metaData)
        {
            if(GetCurrentScriptedSceneUiPanel() != null)
            {
                // The quest, id and metadata are kept on fields, because FoundOurPath, the path
                // callback, runs after this method and uses them.
                cachedQuestForCommand = GetCurrentScriptedSceneUiPanel().AssociatedQuest;
            } else
            {
                cachedEventsForCommand = null;
            }
            //Get the cities
            idForCommand = id;
            metaDataForCommand = metaData;
            // "origin", "here" or "closest" mean the current city, and "questTown" or "questCity"
            // mean the cached quest's city. Any other text is used directly as a city id.
            if(startCity == "origin" || startCity == "here" || startCity == "closest")
            {
                startCity = GuildManager.Instance.GetCurrentCity().UniqueId;
            } else if (startCity == "questTown" || startCity == "questCity")
            {
                startCity = cachedQuestForCommand.CityAssociatedWithQuest.UniqueId;
            }


            if (endCity == "origin" || endCity == "here" || endCity == "closest")
            {
                endCity = GuildManager.Instance.GetCurrentCity().UniqueId;
            } else if (endCity == "nearby" || endCity == "shortDistance")
            {
                // The end city also accepts "nearby" or "shortDistance", meaning a city within
                // distance 1 of the current one, and "destinationCity", meaning the city at the
                // cached quest's turn-in location.
                endCity = CityDetails.GetCityWithinDistanceOfX(GuildManager.Instance.GetCurrentCity(),1).UniqueId;
            } else if (endCity == "questTown" || endCity == "questCity")
            {
                endCity = cachedQuestForCommand.CityAssociatedWithQuest.UniqueId;
            } else if (endCity == "destinationCity")
            {
                endCity = RealmSimManager.Instance.GetCityDetails(cachedQuestForCommand.TurnInLocation).UniqueId;
            }

            var startCityStageObject = RealmSimManager.Instance.GetCityDetails(startCity).stageObject;
            var endCityStageObject = RealmSimManager.Instance.GetCityDetails(endCity).stageObject;

            // Events are separated by commas. Only the whole string is trimmed, so "a, b" keeps a
            // leading space on " b".
            cachedEventsForCommand = new List<string>(events.Trim().Split(','));


            // In a dungeon, the world map's parent is switched on and the map is moved to the
            // origin, with its global light off, before the path search between the two cities'
            // stage objects runs.
            if(GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
            {
                WorldInfo.Instance.WorldMap.GlobalLight.gameObject.SetActive(false);
                WorldInfo.Instance.WorldMap.transform.parent.gameObject.SetActive(true);
                WorldInfo.Instance.WorldMap.transform.position = new Vector3(0, 0,0);
            }
            // The path result is handed to FoundOurPath, which depends on the fields set above;
            // they must be assigned before this call.
            CityStageObject.FindPathBetweenTwoCities(startCityStageObject,endCityStageObject,FoundOurPath, oldParentListForCommand);
        }
    }

}
