/*
 * Runs the dialogue commands that scripted events call, plus a path callback that places quest
 * events on the world map. FoundOurPath handles OnPathfindingComplete and unsubscribes itself, so
 * each subscription fires it once. It reads the command fields oldParentListForCommand,
 * metaDataForCommand, cachedEventsForCommand and idForCommand, which this file never assigns. Most
 * commands receive their arguments as strings: some skip quietly when parsing fails, while those
 * using int.Parse or float.Parse throw. SimulateDays, FadeOutScreen, FadeInScreen and
 * ReInitializeStage set ForceScriptToPause (the fades also set WaitOnPauseToFinish), and only
 * _runSimForDays and DoneDoingFade clear them here.
 */
using Pathfinding;
using System;
using System.Collections;
using System.Collections.Generic;
using TinyTween;
using UnityEngine;
using Yarn.Unity;

namespace TIO.Quests
{
    public partial class QuestAndDialogueLoader : DialogueUIBehaviour
    {
        /// <summary>
        /// Puts travel destinations back under their old parents and returns _SEA to the path node
        /// parent. It then collects every TravelPathNode on the marker's walked path that cannot be
        /// clicked to travel to, and turns cached events into world-map destinations at those
        /// spots. Metadata chooses between fixed-fraction placement and shuffled placement.
        /// </summary>
        void FoundOurPath()
        {
            // Parents are restored by position, so oldParentListForCommand needs one entry per
            // object found here, in the same order this call returns them.
            var allDungeons = FindObjectsOfType<TravelDestinationObj>();
            for (int i = 0; i < allDungeons.Length; i++)
            {
                if (allDungeons[i] != this)
                {
                    allDungeons[i].transform.SetParent(oldParentListForCommand[i]);
                }
            }

            // GameObject.Find returns null when no active object named _SEA exists, and the
            // SetParent call would then throw.
            GameObject.Find("_SEA").transform.SetParent(WorldInfo.Instance.WorldMap.PathNodesParent);
            EventManager.Instance.OnPathfindingComplete -= FoundOurPath;
            var walkedPath = RealmSimManager.Instance.InvisibleDistanceMarker.CurrentNodePath;
            List<TravelPathNode> nodesToPutEventsTo = new List<TravelPathNode>();
            for (int i = 0; i < walkedPath.Count; i++)
            {
                // Every walked path entry is treated as a PointNode. A node becomes a candidate
                // spot only if its object has a TravelPathNode with CanClickToTravelTo set to
                // false.
                var node = walkedPath[i] as PointNode;
                if(node.gameObject != null)
                {
                    var tpNode = node.gameObject.GetComponent<TravelPathNode>();
                    if (tpNode != null && !tpNode.CanClickToTravelTo)
                        nodesToPutEventsTo.Add(tpNode);
                }
            }

            // When no candidate nodes exist, no destination is created and cachedEventsForCommand
            // keeps all its events.
            if (nodesToPutEventsTo.Count > 0)
            {
                // Destinations are created as one-off unless the metadata contains
                // dontDestroyOnArrival. The same flag and metadata go to every destination this
                // call creates.
                bool isOneOffUnavailable = !metaDataForCommand.Contains("dontDestroyOnArrival");
                // closeToStart is only checked inside this branch, so it has an effect only when
                // combined with middle.
                if (metaDataForCommand.Contains("middle") || metaDataForCommand.Contains("closeToEnd"))
                {
                    // The divisor sets how far along the remaining candidates each event lands.
                    // With 10 nodes: middle (2) gives index 5, closeToEnd (1.35) gives 10/1.35 =
                    // 7.41, which rounds to 7, and closeToStart (3.5) gives 2.86, which rounds to
                    // 3.
                    float valueToAdd = 2;

                    if (metaDataForCommand.Contains("closeToEnd"))
                    {
                        valueToAdd = 1.35f;
                    }
                    else if (metaDataForCommand.Contains("closeToStart"))
                    {
                        valueToAdd = 3.5f;
                    }

                    for (int i = 0; i < cachedEventsForCommand.Count; i++)
                    {
                        // The index is recomputed from the shrinking list for each event and
                        // capped at the last valid index. With closeToEnd and 10 nodes, event 0
                        // lands on index 7 and 7 nodes are dropped, leaving 3. Event 1 gets 3/1.35
                        // = 2.22, so index 2, leaving 1. Event 2 gets min(1, 0) = 0 and takes the
                        // fallback branch.
                        int indexToTakeFrom = Mathf.Min(Utility.RoundToInt(nodesToPutEventsTo.Count / valueToAdd), nodesToPutEventsTo.Count - 1);
                        if (indexToTakeFrom == 0)
                        {
                            Debug.LogError("Trying to populate the world with events but we dont have anywhere to put this one!");

                            if (nodesToPutEventsTo.Count > 2)
                            {
                                WorldInfo.Instance.WorldMap.CreateDestination(nodesToPutEventsTo[2].transform.position, cachedEventsForCommand[i], idForCommand + i.ToString(), isOneOffUnavailable, metaDataForCommand); //autocreate a node with the next event in the list
                                nodesToPutEventsTo.RemoveRange(2, indexToTakeFrom);
                            }
                            else
                            {
                                // The fallback places the event 150 units along both x and y from
                                // the first remaining node rather than on the node itself, after
                                // logging an error.
                                WorldInfo.Instance.WorldMap.CreateDestination(nodesToPutEventsTo[0].transform.position + new Vector3(150, 150, 0), cachedEventsForCommand[i], idForCommand + i.ToString(), isOneOffUnavailable, metaDataForCommand); //autocreate a node with the next event in the list
                                nodesToPutEventsTo.RemoveRange(0, indexToTakeFrom);
                            }
                        }
                        else
                        {
                            // Each id is idForCommand followed by the event index, so "q" with
                            // event 1 gives "q1". RemoveRange drops only the nodes before the
                            // chosen one, so the chosen node moves to index 0 and later events
                            // land further along the path.
                            WorldInfo.Instance.WorldMap.CreateDestination(nodesToPutEventsTo[indexToTakeFrom].transform.position, cachedEventsForCommand[i], idForCommand + i.ToString(), isOneOffUnavailable, metaDataForCommand); //autocreate a node with the next event in the list

                            nodesToPutEventsTo.RemoveRange(0, indexToTakeFrom);
                        }
                    }
                }
                else //Do the more random placement
                {
                    // Trimming the ends keeps shuffled events off the path's start and end. For
                    // example, 7 candidates become 3 and 4 become 2, while 1 or 2 candidates are
                    // left as they are.
                    if (nodesToPutEventsTo.Count > 4)
                    {
                        //Remove the first two and last two to ensure variety
                        nodesToPutEventsTo.RemoveAt(0);
                        nodesToPutEventsTo.RemoveAt(0);

                        nodesToPutEventsTo.RemoveAt(nodesToPutEventsTo.Count - 1);
                        nodesToPutEventsTo.RemoveAt(nodesToPutEventsTo.Count - 1);
                    }
                    else if (nodesToPutEventsTo.Count > 2)
                    {
                        //Remove the first and last to ensure variety
                        nodesToPutEventsTo.RemoveAt(0);

                        nodesToPutEventsTo.RemoveAt(nodesToPutEventsTo.Count - 1);
                    }

                    // After the shuffle, each node takes the next cached event, which is removed
                    // once placed. Placement stops when either events or nodes run out, and any
                    // leftover events stay cached. Ids here use the node's loop index.
                    Utility.Shuffle(nodesToPutEventsTo);

                    for (int i = 0; i < nodesToPutEventsTo.Count; i++)
                    {
                        if (cachedEventsForCommand.Count == 0)
                            break;
                        WorldInfo.Instance.WorldMap.CreateDestination(nodesToPutEventsTo[i].transform.position, cachedEventsForCommand[0], idForCommand + i.ToString(), isOneOffUnavailable, metaDataForCommand); //autocreate a node with the next event in the list
                        cachedEventsForCommand.RemoveAt(0);
                    }
                }
            }

            // Hides the world map again once placement is done, when the search showed it from a
            // dungeon.
            if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
            {
                WorldInfo.Instance.WorldMap.transform.parent.gameObject.SetActive(false);
                // Besides hiding the map, this moves it back to the origin and turns the global
                // light object back on.
                WorldInfo.Instance.WorldMap.transform.position = new Vector3(0, 0, 0);
                WorldInfo.Instance.WorldMap.GlobalLight.gameObject.SetActive(true);
            }
        }
        
        /// <summary>
        /// Captures the current global light intensity and waits one frame. It turns city lights on
        /// when the target is below 1, then tweens the intensity linearly to the target over 2
        /// seconds of frame time. If resetBackAfterEvent is set, it checks every half second until
        /// the game leaves the ScriptedEvent state, then tweens back to the captured start and sets
        /// city lights from that start. Example: start 1, target 0.3 turns city lights on, and
        /// after the event intensity returns to 1 and city lights go off.
        /// </summary>
        IEnumerator _animateGlobalLights(float newVal, bool resetBackAfterEvent)
        {
            float startIntensity = WorldInfo.Instance.WorldMap.GlobalLight.intensity;
            yield return null;
            WorldInfo.Instance.WorldMap.SetCityLights(newVal < 1);
            var tween = new FloatTween();
            tween.Start(startIntensity, newVal, 2, ScaleFuncs.Linear);
            while (tween.State == TinyTween.TweenState.Running)
            {
                tween.Update(Time.deltaTime);
                WorldInfo.Instance.WorldMap.GlobalLight.intensity = tween.CurrentValue;
                yield return null;
            }

            if (resetBackAfterEvent)
            {
                while (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                tween = new FloatTween();
                tween.Start(WorldInfo.Instance.WorldMap.GlobalLight.intensity, startIntensity, 2, ScaleFuncs.Linear);
                while (tween.State == TinyTween.TweenState.Running)
                {
                    tween.Update(Time.deltaTime);
                    WorldInfo.Instance.WorldMap.GlobalLight.intensity = tween.CurrentValue;
                    yield return null;
                }

                WorldInfo.Instance.WorldMap.SetCityLights(startIntensity < 1);
            }
        }

        /// <summary>
        /// A numeric argument picks a character by position in the open scripted event's
        /// CharactersInvolved. If no panel is open or the index is too high, nothing happens.
        /// Non-numeric text is used as an id for GuildManager.GetSpecialCharacter, with no message
        /// inserted. The message uses the first name and guild name and is inserted before
        /// LeaveGuild runs.
        /// </summary>
        [YarnCommand("LeaveCompanyGoodTerms")]
        public void LeaveCompanyGoodTerms(string index)
        {
            int integerIndex = 0;
            if(int.TryParse(index, out integerIndex))
            {
                ScriptedSceneUiPanel currentSceneEvent = GetCurrentScriptedSceneUiPanel();

                if (currentSceneEvent != null)
                {
                    if (integerIndex >= currentSceneEvent.ScriptedEventObject.CharactersInvolved.Count)
                    {
                        return;
                    }

                    InsertTextIntoScriptedEvent(currentSceneEvent.ScriptedEventObject.CharactersInvolved[integerIndex].CharacterInfo.FirstName + " has left " + GuildManager.Instance.GuildName);
                    currentSceneEvent.ScriptedEventObject.CharactersInvolved[integerIndex].LeaveGuild(RetiredState.LEFT_GUILD_GOOD_TERMS);
                }
            }
            else
            {
                GuildManager.Instance.GetSpecialCharacter(index).LeaveGuild(RetiredState.LEFT_GUILD_GOOD_TERMS);
            }
        }

        /// <summary>
        /// Needs both the value and the index to parse; otherwise it does nothing. The stat name is
        /// converted to a CharacterSubStats value and its base value is raised by the amount, which
        /// may be negative. A value of -2 reports "lost 2 to &lt;stat name&gt;", and 0 still calls
        /// IncreaseBaseValue but inserts no text.
        /// </summary>
        [YarnCommand("BoostStat")]
        public void BoostStat(string index, string s, string value)
        {
            int valueInt = 0;
            int integerIndex = 0;
            if (int.TryParse(value, out valueInt))
            {
                if (!int.TryParse(index, out integerIndex))
                {
                    return;
                }

                CharacterEnums.CharacterSubStats enumVersion = Utility.GetEnumFromString<CharacterEnums.CharacterSubStats>(s);

                ScriptedSceneUiPanel currentSceneEvent = GetCurrentScriptedSceneUiPanel();

                if (currentSceneEvent != null)
                {
                    if (integerIndex >= currentSceneEvent.ScriptedEventObject.CharactersInvolved.Count)
                    {
                        return;
                    }
                    var subStat = currentSceneEvent.ScriptedEventObject.CharactersInvolved[integerIndex].GetSubStat(enumVersion);
                    subStat.IncreaseBaseValue(valueInt);

                    if(valueInt > 0)
                    {
                        InsertTextIntoScriptedEvent(currentSceneEvent.ScriptedEventObject.CharactersInvolved[integerIndex].CharacterInfo.FirstName + " gained " + valueInt + " to " + subStat.Name);
                    }
                    else if(valueInt < 0)
                    {
                        InsertTextIntoScriptedEvent(currentSceneEvent.ScriptedEventObject.CharactersInvolved[integerIndex].CharacterInfo.FirstName + " lost " + (-1 * valueInt) + " to " + subStat.Name);
                    }
                }
            }
        }

        /// <summary>
        /// An index containing CharacterWithTrait takes the character position from the
        /// $CharacterWithTrait dialogue variable instead of the argument. It returns if that
        /// variable's text is not an integer.
        /// </summary>
        [YarnCommand("AdjustCharacterLoyalty")]
        public void AdjustCharacterLoyalty(string index, string value)
        {
            int valueInt = 0;
            int integerIndex = 0;
            if (int.TryParse(value, out valueInt))
            {
                if(index.Contains("CharacterWithTrait"))
                {
                    if (!int.TryParse(GetVariable("$CharacterWithTrait"), out integerIndex))
                    {
                        return;
                    }
                }
                else if (!int.TryParse(index, out integerIndex))
                {
                    return;
                }

                ScriptedSceneUiPanel currentSceneEvent = GetCurrentScriptedSceneUiPanel();

                if (currentSceneEvent != null)
                {
                    if (integerIndex >= currentSceneEvent.ScriptedEventObject.CharactersInvolved.Count)
                    {
                        return;
                    }

                    // The message is inserted before the loyalty change. A value of 0 still calls
                    // AdjustLoyalty but adds no text.
                    if (valueInt > 0)
                    {
                        InsertTextIntoScriptedEvent("Gained " + Utility.LoyaltyIcon + " with " + currentSceneEvent.ScriptedEventObject.CharactersInvolved[integerIndex].CharacterInfo.FirstName);
                    }
                    else if (valueInt < 0)
                    {
                        InsertTextIntoScriptedEvent("Lost " + Utility.LoyaltyIcon + " with " + currentSceneEvent.ScriptedEventObject.CharactersInvolved[integerIndex].CharacterInfo.FirstName);
                    }

                    currentSceneEvent.ScriptedEventObject.CharactersInvolved[integerIndex].AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, valueInt);
                }
            }
        }

        /// <summary>
        /// Parses the value as a float and applies it to each character from GetRoster(true), then
        /// inserts a single summary line. No scripted panel or character index is involved.
        /// </summary>
        [YarnCommand("AdjustCompanyLoyalty")]
        public void AdjustCompanyLoyalty(string value)
        {
            float valueInt = 0;
            if (float.TryParse(value, out valueInt))
            {
                var roster = GuildManager.Instance.GetRoster(true);
                foreach (var character in roster)
                {
                    character.AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, valueInt);
                }

                if (valueInt > 0)
                {
                    InsertTextIntoScriptedEvent("Everyones loyalty increased by " + Utility.LoyaltyIcon + valueInt);
                }
                else
                {
                    InsertTextIntoScriptedEvent("Everyones loyalty decreased by " + Utility.LoyaltyIcon + (valueInt * -1));
                }
            }
        }

        /// <summary>
        /// Three SimulateDays overloads share this command name and differ only in argument count.
        /// This one passes an empty message.
        /// </summary>
        [YarnCommand("SimulateDays")]
        public void SimulateDays(string days)
        {
            SimulateDays(days, "");
        }

        [YarnCommand("SimulateDays")]
        public void SimulateDays(string days, string message)
        {
            int daysPassed = 0;
            // When days is not an integer, the script is not paused and no simulation starts.
            if (int.TryParse(days, out daysPassed))
            {
                // The script is paused before the coroutine starts, and _runSimForDays clears the
                // pause once the day animation object is gone.
                ForceScriptToPause = true;
                InsertTextIntoScriptedEvent(message);
                StartCoroutine(_runSimForDays(daysPassed, false));
            }
        }
        
        [YarnCommand("SimulateDays")]
        public void SimulateDays(string days, string message, string showLoadingScreen)
        {
            int daysPassed = 0;
            if (int.TryParse(days, out daysPassed))
            {
                ForceScriptToPause = true;
                InsertTextIntoScriptedEvent(message);
                // Only the exact text "true" turns the loading screen on; "True" or "yes" leave it
                // off.
                StartCoroutine(_runSimForDays(daysPassed, showLoadingScreen == "true"));
            }
        }

        /// <summary>
        /// If a scripted panel is open, waits, checking each end of frame, until it stops
        /// animating. Then it creates the days-pass animation under the object tagged Canvas,
        /// centres it, and starts the day simulation. It polls each frame until Unity reports the
        /// object as destroyed, and only then releases ForceScriptToPause, so the script stays
        /// paused for as long as the animation object exists.
        /// </summary>
        IEnumerator _runSimForDays(int days, bool showLoadingscreen)
        {
            var startOfTime = WorldInfo.Instance.CurrentDaySinceStartOfTime;
            if (GetCurrentScriptedSceneUiPanel() != null)
            {
                while (GetCurrentScriptedSceneUiPanel().IsAnimating())
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            var go = Instantiate(Loader.Instance.LoadAsset($"Prefabs/UI/WorldMap/DaysPassAnim/DaysPassAnim.prefab", BundleEnum.Prefabs), Vector3.zero, Quaternion.identity);

            go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);

            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

            go.GetComponent<DaysPassAnim>().ShowAnimAndSimDays(days);
            go.GetComponent<DaysPassAnim>().FadeOutToLoadingScreen = showLoadingscreen;

            while (go != null)
            {
                yield return null;
            }

            ForceScriptToPause = false;
        }

        /// <summary>
        /// Changes loyalty for every roster member, except the target, whose relationship status
        /// with the target compares at or above FRIENDS. The target is the character at the given
        /// position in the open event. Both arguments must parse, and no text is inserted.
        /// </summary>
        [YarnCommand("AdjustLoyaltyBasedOnFondnessFor")]
        public void AdjustLoyaltyBasedOnFondnessFor(string index, string value)
        {
            int valueInt = 0;
            int integerIndex = 0;
            if (int.TryParse(value, out valueInt))
            {
                
                if (int.TryParse(index, out integerIndex))
                {
                    ScriptedSceneUiPanel currentSceneEvent = GetCurrentScriptedSceneUiPanel();

                    if (currentSceneEvent != null)
                    {
                        if (integerIndex >= currentSceneEvent.ScriptedEventObject.CharactersInvolved.Count)
                        {
                            return;
                        }

                        var baddie = currentSceneEvent.ScriptedEventObject.CharactersInvolved[integerIndex];
                        var roster = GuildManager.Instance.GetRoster(true);
                        foreach (var character in roster)
                        {
                            if (character == baddie)
                                continue;

                            var fondness = character.GetRelationShip(baddie.UNIQUE_ID);
                            if (fondness.Status >= RelationshipStatus.FRIENDS)
                            {
                                character.AdjustLoyalty(LoyaltyEvents.UniqueScriptedEvent, valueInt);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-enables scripted events on the tile object of the current combat tile, but only while
        /// a scripted panel is open.
        /// </summary>
        [YarnCommand("AllowDungeonEventToTriggerAgain")]
        public void AllowDungeonEventToTriggerAgain()
        {
            ScriptedSceneUiPanel currentSceneEvent = GetCurrentScriptedSceneUiPanel();

            if (currentSceneEvent != null)
            {
                 string nameId = currentSceneEvent.ScriptedEventObject.EventNameId;

                TioDungeons.Instance.CurrentCombatTile.mTileObject.showScriptedEvents = true;
            }
        }

        /// <summary>
        /// Sets a variable using int withing a range
        /// </summary>
        /// <param name="variableName">Will be added to the start</param>
        [YarnCommand("SetVariableRandomNumber")]
        public void SetVariableRandomNumber(string variableName, string low, string high)
        {
            // Both bounds must be integers or no variable is set.
            int lowInt = 0;
            int highInt = 0;
            if (!int.TryParse(low, out lowInt))
            {
                return;
            }
            if (!int.TryParse(high, out highInt))
            {
                return;
            }
            // Unity's integer Random.Range excludes the upper bound, so low 1 and high 6 yield 1
            // to 5. Equal bounds yield that one value.
            int randomNumberChosen = UnityEngine.Random.Range(lowInt, highInt);
            VariableStorage.SetValue("$" + variableName, new Yarn.Value(randomNumberChosen));
        }


        [YarnCommand("HealParty")]
        public void HealParty(string amount)
        {
            int amountInt = 0;
            if (int.TryParse(amount, out amountInt))
            {
                // Heals each member returned by GetCurrentAliveParty(false, true) by the same
                // parsed amount. Non-integer text does nothing.
                var party = PartyManager.Instance.GetCurrentAliveParty(false, true);
                foreach (var pm in party)
                {
                    pm.HealSelf(amountInt);
                }
            }
        }

        [YarnCommand("DamageParty")]
        public void DamageParty(string amount)
        {
            int amountInt = 0;
            if (int.TryParse(amount, out amountInt))
            {
                var party = PartyManager.Instance.GetCurrentAliveParty(false, true);
                foreach (var pm in party)
                {
                    // Damage is passed to ModifyHP as a negative change, and each member's stats
                    // UI is refreshed straight after.
                    pm.ModifyHP(-amountInt, false);
                    CombatEngineTIO.Instance.UpdatePlayerStatsUI(pm);
                }
            }
        }

        [YarnCommand("SetEventFinished")]
        public void SetEventFinished()
        {
            // Marks the event on the dungeon tile the party currently stands on as finished.
            TioDungeons.Instance.MapManager.CurrentTile.TileObject.SetEventFinished();
        }

        [YarnCommand("ChangeLighting")]
        public void ChangeLighting(string light)
        {
            // float.Parse reads the text with the current culture and throws on text it cannot
            // read, so a bad argument raises an exception instead of being skipped.
            TioDungeons.Instance.ChangeLighting(float.Parse(light));
        }

        [YarnCommand("SetCodexEntryVisible")]
        public void SetCodexEntryVisible(string id)
        {
            // Quote characters are stripped so a quoted id from the script matches the codex id.
            id = id.Replace("\"", "");
            CodexDatabase.Instance.SetEntryVisible(id);
        }

        [YarnCommand("ShowLetter")]
        public void ShowLetter(string name, string description)
        {
            name = name.Replace("\"", "");
            description = description.Replace("\"", "");
            CodexDatabase.ShowLetter(name, description);
        }

        [YarnCommand("GiveRandomJournal")]
        public void GiveRandomJournal()
        {
            // Asks for a new journal entry for the current city's kingdom. Only when one is
            // returned does it become visible and JournalUnlockBonus reset to 0.
            var selectedKingdomName = GuildManager.Instance.GetCurrentCity().kingdom.IdName;
            var redEntry = CodexDatabase.Instance.GetNewJournalEntry(selectedKingdomName);
            if (redEntry != null)
            {
                CodexDatabase.Instance.SetEntryVisible(redEntry.ID);
                GuildManager.Instance.JournalUnlockBonus = 0;
            }
        }

        /// <summary>
        /// Looks up a temporary party member by id and does nothing if none is found. It multiplies
        /// both MaxStat and BaseValue of the named stat, so 1.5 on base 10 and max 20 gives 15 and
        /// 30. float.Parse throws on unreadable text.
        /// </summary>
        [YarnCommand("ModifyAllyStat")]
        public void ModifyAllyStat(string id, string stat, string multiplier)
        {
            //Change stat by multiplying it.
            var partyM = PartyManager.Instance.GetTempPartyMember(id);
            if (partyM != null)
            {
                var statEnum = Utility.GetEnumFromString<CharacterEnums.CharacterSubStats>(stat);
                var multiplierValue = float.Parse(multiplier);
                partyM.GetSubStat(statEnum).MaxStat *= multiplierValue;
                partyM.GetSubStat(statEnum).BaseValue *= multiplierValue;
            }
        }

        [YarnCommand("RevealMapTiles")]
        public void RevealMapTiles(string num)
        {
            // Quotes are stripped before parsing. A count of 0, a negative count or non-integer
            // text uncovers no tiles.
            num = num.Replace("\"", "");
            int numInt = 0;
            if (int.TryParse(num, out numInt))
            {
                
                for (int i = 0; i < numInt; i++)
                {
                    TioDungeons.Instance.UncoverRandomTile(true);
                }
            }
        }

        [YarnCommand("RevealCombatTile")]
        public void RevealCombatTile()
        {
            // Finds the closest occupied tile that has battle encounters, has not been visited and
            // has not been scouted. Ties keep the tile found first, because only a strictly
            // smaller distance replaces it. The null check lets the first match win whatever its
            // distance, so the 9999 start value is never a limit.
            Vector2 partyPosition = new Vector2(TioDungeons.Instance.MapManager.CurrentTile.TileObject.x, TioDungeons.Instance.MapManager.CurrentTile.TileObject.y);
            TileObject closestCombatTile = null;
            int closestCombatTileDistance = 9999;
            foreach (TileObject tile in TioDungeons.Instance.OccupiedTiles)
            {
                if (tile.battleEncounter.Count > 0 && !tile.hasPartyVisitedHere && !tile.wasScouted)
                {
                    int distance = TioDungeons.Instance.TileDistance(tile, TioDungeons.Instance.MapManager.CurrentTile.TileObject);
                    if (closestCombatTile == null || distance < closestCombatTileDistance)
                    {
                        closestCombatTileDistance = distance;
                        closestCombatTile = tile;
                    }
                }
            }

            if (closestCombatTile != null)
            {
                // Marking the tile as scouted means the next call picks a different combat tile.
                closestCombatTile.wasScouted = true;
                var foundTile = TioDungeons.Instance.MapManager.GetMapTile(closestCombatTile);
                foundTile.EventIcon.ShowIcon(closestCombatTile, true);
                foundTile.FlashIcon();
            }
        }

        [YarnCommand("ShakeScreen")]
        public void ShakeScreen(string length, string intensity)
        {
            // Shaking happens only while an NPC event is current and both length and intensity
            // parse as floats.
            if (NpcEventManager.Instance.CurrentEvent != null)
            {
                float parsedLength = 0;
                float parsedIntensity = 0;

                if(float.TryParse(length, out parsedLength) && float.TryParse(intensity, out parsedIntensity))
                {
                    StartCoroutine(_shakeScreen(parsedLength, parsedIntensity));
                }
            }
        }

        [YarnCommand("FadeOutScreen")]
        public void FadeOutScreen()
        {
            // Both flags stay set until the loader finishes the fade and calls DoneDoingFade.
            WaitOnPauseToFinish = true;
            ForceScriptToPause = true;
            Loader.Instance.FadeOut(DoneDoingFade);
        }

        [YarnCommand("FadeInScreen")]
        public void FadeInScreen()
        {
            WaitOnPauseToFinish = true;
            ForceScriptToPause = true;
            Loader.Instance.FadeIn(DoneDoingFade);
        }

        /// <summary>
        /// Fade callback that clears both pause flags so the dialogue can continue.
        /// </summary>
        void DoneDoingFade()
        {
            WaitOnPauseToFinish = false;
            ForceScriptToPause = false;
        }

        [YarnCommand("ReInitializeStage")]
        public void ReInitializeStage()
        {
            // Pauses the script before the stage coroutine starts.
            ForceScriptToPause = true;
            StartCoroutine(_reinitstage());
        }

        [YarnCommand("GivePartyXP")]
        public void GivePartyXP(string amount, string multiplyByDungeonDifficulty)
        {
            // int.Parse throws on non-integer text. Multiplying by difficulty only happens for the
            // exact text "true".
            float totalXp = int.Parse(amount);
            if(multiplyByDungeonDifficulty == "true")
            {
                // Difficulties 1 to 5 scale XP by 1 to 2.6 in steps of 0.4, and any other
                // difficulty keeps the base amount. Example: 100 at difficulty 3 gives 180.
                switch (TioDungeons.Instance.DungeonDifficulty)
                {
                    case 1:
                        totalXp *= 1f;
                        break;
                    case 2:
                        totalXp *= 1.4f;
                        break;
                    case 3:
                        totalXp *= 1.8f;
                        break;
                    case 4:
                        totalXp *= 2.2f;
                        break;
                    case 5:
                        totalXp *= 2.6f;
                        break;
                }
            }

            // The cast truncates, so 7 XP at difficulty 2 is 9.8 and grants 9.
            PartyManager.Instance.AddXp((int)totalXp);
        }

        [YarnCommand("MakeHealthOffering")]
        public void MakeHealthOffering(string isPrimary)
        {
            // A primary offering ("true" in any letter case) is accepted. Otherwise Range(0, 100)
            // yields 0 to 99, and values above 35 reject it, so 36 of 100 rolls accept.
            var cultistFailToAccept = isPrimary.ToLowerInvariant() == "true" ? false : UnityEngine.Random.Range(0, 100) > 35;
            // The result is stored as the string "true" or "false", not as a boolean.
            Instance.SetVariable("$shrineOfferAccepted", new Yarn.Value(cultistFailToAccept ? "false" : "true"));
            string hpLostString = "";
            // Every living party member loses 80 HP whether or not the offering was accepted. Only
            // members whose ModifyHP result is above 0 add a line to the inserted text.
            var party = PartyManager.Instance.GetCurrentAliveParty(false, true);
            for (int i = 0; i < party.Count; i++)
            {
                int multipliedDamage = Mathf.RoundToInt(80);
                var adjustment = party[i].ModifyHP(-multipliedDamage, false);

                CombatEngineTIO.Instance.GetPlayerStatsUI(party[i])?.OnTakeDamage();
                CombatEngineTIO.Instance.UpdatePlayerStatsUI(party[i]);

                if(adjustment > 0)
                {
                    hpLostString += party[i].CharacterInfo.FirstLastName + " lost " + adjustment + "HP";

                    if (i < party.Count - 1)
                    {
                        hpLostString += "\n";
                    }
                }
            }
            Instance.InsertTextIntoScriptedEvent(hpLostString);
            FModSounds.Instance.PlayOneShot(FModEvents.ShrineSacrificeHealth);
            
        }

        [YarnCommand("MakeCoinOffering")]
        public void MakeCoinOffering(string isPrimary)
        {
            var cultistFailToAccept = isPrimary.ToLowerInvariant() == "true" ? false : UnityEngine.Random.Range(0, 100) > 35;
            Instance.SetVariable("$shrineOfferAccepted", new Yarn.Value(cultistFailToAccept ? "false" : "true"));
            // The variable's text must be an integer for int.Parse, or this throws. The gold is
            // deducted whether or not the offering was accepted.
            var goldToLose = GetVariable("$CoinOfferingValue").ToString();
            GuildManager.Instance.ModifyGold(-int.Parse(goldToLose), GuildManager.GoldOriginType.MiscExpenses, false);
            FModSounds.Instance.PlayOneShot(FModEvents.ShrineOfferCoin);
        }

        [YarnCommand("MakeIdolOffering")]
        public void MakeIdolOffering(string isPrimary)
        {
            var cultistFailToAccept = isPrimary.ToLowerInvariant() == "true" ? false : UnityEngine.Random.Range(0, 100) > 35;
            Instance.SetVariable("$shrineOfferAccepted", new Yarn.Value(cultistFailToAccept ? "false" : "true"));
            // Removes the idol item from the guild inventory whether or not the offering was
            // accepted.
            GuildManager.Instance.RemoveItemFromGuildInventory("tio_Idol", false, false);
            FModSounds.Instance.PlayOneShot(FModEvents.ShrineSacrificeIdol);
        }

        /// <summary>
        /// Plays a sound after a delay in seconds, counted by WaitForSeconds in scaled time.
        /// </summary>
        public void PlaySoundOnDelay(FModEvents f, float delay)
        {
            StartCoroutine(_playSoundOnDelay(f, delay));
        }

        IEnumerator _playSoundOnDelay(FModEvents f, float delay)
        {
            yield return new WaitForSeconds(delay);
            FModSounds.Instance.PlayOneShot(f);
        }

        /// <summary>
        /// Copies all shrine data, shuffles it, and removes every shrine whose type is already
        /// among the party's active shrine effects. A random remaining shrine is then given.
        /// </summary>
        [YarnCommand("GiveRandomShrineReward")]
        public void GiveRandomShrineReward()
        {
            //Just pick a random number to trigger
            List<ShrineData> possibleShrines = new List<ShrineData>(DynamicDataManager.Instance.ShrineData.Values);
            Utility.Shuffle(possibleShrines);

            for (int i = 0; i < PartyManager.Instance.ActiveShrineEffects.Count; i++)
            {
                // RemoveAll runs the lambda straight away, so reading the loop variable i inside
                // it uses the current index.
                possibleShrines.RemoveAll((d) => d.Type == PartyManager.Instance.ActiveShrineEffects[i]);
            }

            GiveShrineReward(possibleShrines[UnityEngine.Random.Range(0, possibleShrines.Count)], true);
        }

        [YarnCommand("AddShrineRewards")]
        public void AddShrineRewards(string typeOfShrine)
        {
            // Starts the shrine reward coroutine for the given shrine type and returns at once.
            StartCoroutine(_addShrineRewards(typeOfShrine));
        }

        [YarnCommand("ForceGiveShrineReward")]
        public void ForceGiveShrineReward(string shrine)
        {
            // Uses the dictionary indexer, so an unknown shrine key throws KeyNotFoundException.
            GiveShrineReward(DynamicDataManager.Instance.ShrineData[shrine], false);
        }

        [YarnCommand("UnlockJob")]
        public void UnlockJob(string job)
        {
            // Unlocking only happens the first time, and a job that is already unlocked does
            // nothing. The dialogue event is raised with the first roster member, so the roster
            // must not be empty.
            var jobEnum = Utility.GetEnumFromString<CharacterJobEnum>(job);

            if(!GuildManager.Instance.UnlockedJobs.Contains(jobEnum))
            {
                GuildManager.Instance.JobUnlockBonus = 0;
                GuildManager.Instance.UnlockedJobs.Add(jobEnum);
                EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.JOB_UNLOCKED, GuildManager.Instance.GetRoster()[0]);
                DynamicDialogueManager.Instance.PlayDialogue();

                AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_ALL_JOBS);
            }
        }

        //////////DESTROY SHRINE////////////
        [YarnCommand("DestroyShrine")]
        public void DestroyShrine(string shrineDestroyed)
        {
            // Integer Random.Range(0, 2) yields 0 or 1, giving an even split between the morale
            // reward and the coin reward.
            var selection = UnityEngine.Random.Range(0, 2);
            switch (selection)
            {
                case 0:
                    //morale
                    PartyManager.Instance.AllGenerateSpirit(30);
                    InsertTextIntoScriptedEvent("You destroyed the shrine and everyone gained 30 morale.");
                    break;
                case 1:
                    //gold
                    GuildManager.Instance.ModifyGold(100, GuildManager.GoldOriginType.Looted);
                    InsertTextIntoScriptedEvent("You destroyed the shrine and found 100 coin.");
                    break;
            }
        }

        ////////SACRIFICE////////////
        [YarnCommand("CreateRuneToucherList")]
        public void CreateRuneToucherList()
        {
            // Starts the coroutine that builds the rune toucher list and returns at once.
            StartCoroutine(_addShrine_createRuneToucherList());
        }

        [YarnCommand("RepairGearRune")]
        public void RepairGearRune()
        {

            // $RuneToucher is a position in the current living party. The cast from the stored
            // number truncates any fraction, and a position outside the party list throws. Only
            // equipped items that are Equipment are repaired.
            int characterResult = (int)VariableStorage.GetValue("$RuneToucher").AsNumber;
            var itemsToRepair = (PartyManager.Instance.GetCurrentAliveParty(false, true)[characterResult] as PlayerBaseClass).GetEquippedItems();
            foreach (var item in itemsToRepair)
            {
                if(item is Equipment)
                {
                    (item as Equipment).RepairItem();
                }
            }
            FModSounds.Instance.PlayOneShot(FModEvents.RepairItem);
        }

        [YarnCommand("GiveAttributePoint")]
        public void GiveAttributePoint(string pts)
        {
            // Quotes are stripped before int.Parse, which throws on non-integer text. The points
            // go to the party member at the $RuneToucher position.
            pts = pts.Replace("\"", "");
            int skillPoints = int.Parse(pts);
            int characterResult = (int)VariableStorage.GetValue("$RuneToucher").AsNumber;
            var character = (PartyManager.Instance.GetCurrentAliveParty(false, true)[characterResult] as PlayerBaseClass);

            character.AttributePointsAvailable += skillPoints;
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(character);
        }

        [YarnCommand("GiveLevel")]
        public void GiveLevel()
        {
            int characterResult = (int)VariableStorage.GetValue("$RuneToucher").AsNumber;
            var character = (PartyManager.Instance.GetCurrentAliveParty(false, true)[characterResult] as PlayerBaseClass);
            // Forces one level up on the $RuneToucher party member and refreshes that member's
            // stats UI.
            character.ForceLevelUp(false);
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(character);
        }

        [YarnCommand("GiveAbilityPoint")]
        public void GiveAbilityPoint(string pts)
        {
            pts = pts.Replace("\"", "");
            // Same lookup as GiveAttributePoint, but the points are added to AbilityUpgradePoints.
            int skillPoints = int.Parse(pts);
            int characterResult = (int)VariableStorage.GetValue("$RuneToucher").AsNumber;
            var character = (PartyManager.Instance.GetCurrentAliveParty(false, true)[characterResult] as PlayerBaseClass);

            character.AbilityUpgradePoints += skillPoints;
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(character);
        }

        /// <summary>
        /// Enters GuildManager's current destination node when it is a dungeon; no nearest dungeon
        /// is searched for. The is check already rules out null.
        /// </summary>
        [YarnCommand("EnterClosestDungeon")]
        public void EnterClosestDungeon()
        {
            //GuildManager.Instance.DestinationNode is Hack to check if there is an travel objective
            if (GuildManager.Instance.DestinationNode != null && GuildManager.Instance.DestinationNode is DungeonTravelDestinationObj)
            {
                (GuildManager.Instance.DestinationNode as DungeonTravelDestinationObj).AttemptToEnter();
            }
        }

        /// <summary>
        /// Same as EnterClosestDungeon, but enters through the path that skips the arrival event.
        /// </summary>
        [YarnCommand("EnterClosestDungeonSkipArrivalEvent")]
        public void EnterClosestDungeonSkipArrivalEvent()
        {
            //GuildManager.Instance.DestinationNode is Hack to check if there is an travel objective
            if (GuildManager.Instance.DestinationNode != null && GuildManager.Instance.DestinationNode is DungeonTravelDestinationObj)
            {
                (GuildManager.Instance.DestinationNode as DungeonTravelDestinationObj).AttemptToEnterSkipArrivalEvent();
            }
        }

        /// <summary>
        /// Changes the level layout. This event will end so it is up to the narrator to start the next section
        /// </summary>
        [YarnCommand("MoveToNewFloor")]
        public void MoveToNewFloor(string tileset, string levelLayout, string locationName, string newEnemyGroup)
        {
            // Passes empty length and camping arguments, which keep the previous floor length and
            // leave the campsite as it is.
            MoveToNewFloor(tileset, levelLayout, locationName, newEnemyGroup, "", "");
        }

        [YarnCommand("ActivateTimeMod")]
        public void ActivateTimeMod(string s)
        {
            // Force-sets the dungeon time first, then forces the time modifier named by the
            // string.
            TioDungeons.Instance.MapManager.DungeonTime.ForceSetTime();
            TioDungeons.Instance.MapManager.DungeonTime.ForceSpecificTimeMod(Utility.GetEnumFromString<TimePartyModEnum>(s));
        }

        /// <summary>
        /// lengthOfFloor = medium, short, long.If empty string then keep last length.
        /// resetCamping, resets campsitePosition: "true" or "false"
        /// </summary>
        [YarnCommand("MoveToNewFloor")]
        public void MoveToNewFloor(string tileset, string levelLayout, string locationName, string newEnemyGroup, string lengthOfFloor, string resetCamping)
        {
            // Quotes are stripped from every argument so script text such as "Forest" matches enum
            // names and the empty-string checks below.
            tileset = tileset.Replace("\"", "");
            levelLayout = levelLayout.Replace("\"", "");
            locationName = locationName.Replace("\"", "");
            newEnemyGroup = newEnemyGroup.Replace("\"", "");
            lengthOfFloor = lengthOfFloor.Replace("\"", "");
            resetCamping = resetCamping.Replace("\"", "");
            
            TileSetType tileSetEnum = Utility.GetEnumFromString<TileSetType>(tileset);
            // An empty enemy group keeps the cached quest's current enemy category.
            if (newEnemyGroup == "")
            {
                newEnemyGroup = PartyManager.Instance.CurrentCachedQuest.EnemyCategoryGroup;
            }

            //Transitions are taken care of in the floors/chests
            if (lengthOfFloor != "")
            {
                // The length is written to the cached quest before SetTimeModsForQuest and floor
                // generation read that quest.
                PartyManager.Instance.CurrentCachedQuest.DungeonLength = Utility.GetEnumFromString<DungeonLength>(lengthOfFloor);
            }

            //this is being done in floor 2 else, because if it returns outside and comes back in, there should be no resetting of campsite, and it works better this way for progression.

            if (resetCamping == "true")
            {
                // Takes the campsite item out of the guild inventory and puts a fresh copy into
                // the party inventory. This happens only for the exact text "true".
                GuildManager.Instance.RemoveItemFromGuildInventory("tio_campsite", false, false);
                PartyManager.Instance.AddItemToInventory(DynamicDataManager.Instance.LootManager.GetCopyOfItem("tio_campsite"), true);
            }

            CachedQuest.SetTimeModsForQuest(PartyManager.Instance.CurrentCachedQuest);
            // Active time modifiers are cleared before the new floor is generated, and the time is
            // force-set.
            TioDungeons.Instance.MapManager.DungeonTime.ActiveTimeMods = new List<TimePartyModifierCached>();
            TioDungeons.Instance.MapManager.DungeonTime.ForceSetTime();
            TioDungeons.Instance.GenerateNewFloorAndGoToIt(tileSetEnum, levelLayout, locationName, newEnemyGroup);
            AddPause("1");
            // Needs an open scripted panel, because both calls use the panel returned here without
            // a null check.
            GetCurrentScriptedSceneUiPanel().HidePanel();
            GetCurrentScriptedSceneUiPanel().DoZoomOut();
            StartCoroutine(_focusOnPosInDungeon());
        }

        IEnumerator _focusOnPosInDungeon()
        {
            // Waits one second after the floor change, then centres the camera on the tile the
            // party now stands on.
            yield return new WaitForSeconds(1);
            CameraAnimManager.Instance.CameraPosition = TioDungeons.Instance.MapManager.CurrentTile.transform.position;
        }
    }
}
