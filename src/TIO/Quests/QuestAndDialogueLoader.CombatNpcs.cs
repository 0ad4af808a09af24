/*
 * Yarn Spinner commands, registered through YarnCommand attributes, let dialogue scripts drive
 * battles and the world around them: music, post-battle events, enemy spawns, boss overrides,
 * event NPCs, temporary party members, map points of interest, scourge and campaign scores, and
 * dungeon completion. Most handlers parse string arguments and forward them to singleton managers,
 * so a malformed argument usually ends in a parse exception or a skipped entry. Some state is kept
 * on this loader for other code to read: wait flags for animations and timed pauses, forced boss
 * name and traits, the EventHasEnemies flag, and the last generated guild council candidate. Each
 * Employ command reads the candidate that its matching CreateAndShow command stored, so the two
 * must run in that order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Yarn;
using Yarn.Unity;
using TMPro;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TIO.Quests
{
    public partial class QuestAndDialogueLoader : Yarn.Unity.DialogueUIBehaviour {

        /// <summary>
        /// Switches the current NPC event's battle music to the named sound event.
        /// </summary>
        [YarnCommand("SetBattleMusic")]
        public void SetBattleMusic(string music)
        {

            // Enum.Parse is case-sensitive here and throws ArgumentException when the script names
            // a value that FModEvents doesn't define.
            FModEvents musicToUse = (FModEvents)Enum.Parse(typeof(FModEvents), music);
            NpcEventManager.Instance.CurrentEvent.SetMusicForBattle(musicToUse);
        }

        /// <summary>
        /// Only raises a flag on GuildManager; the faction entry itself happens wherever that flag
        /// is read on world map load.
        /// </summary>
        [YarnCommand("EnterClosestFactionOnWorldMapLoad")]
        public void EnterClosestFactionOnWorldMapLoad()
        {
            GuildManager.Instance.EnterClosestFactionOnWorldMapLoad = true;
        }

        /// <summary>
        /// Writes the post-battle event onto the combat encounter that is already running, while
        /// SetPostBattleEvent below sets it on the current NPC event instead.
        /// </summary>
        [YarnCommand("ModifyPostCombatEvent")]
        public void ModifyPostCombatEvent(string eventName)
        {
            CombatEngineTIO.Instance.CurrentCombatEncounter.PostBattleEvent = eventName;
        }

        /// <summary>
        /// Sets the event that plays after a won battle on the current NPC event;
        /// SetPostBattleLostEvent covers the losing case.
        /// </summary>
        [YarnCommand("SetPostBattleEvent")]
        public void SetPostBattleEvent(string eventToPlay)
        {
            NpcEventManager.Instance.CurrentEvent.SetPostBattleEvent(eventToPlay);
        }

        [YarnCommand("SetPostBattleLostEvent")]
        public void SetPostBattleLostEvent(string eventName)
        {
            NpcEventManager.Instance.CurrentEvent.SetPostBattleLossEvent(eventName);
        }

        /// <summary>
        /// Forwards the event name as given, quotes included, to the scene manager.
        /// </summary>
        [YarnCommand("RemoveEventFromFutureUse")]
        public void RemoveEventFromFutureUse(string eventName)
        {
            ScriptedDialogueSceneManager.Instance.RemoveEventFromFutureUse(eventName);
        }

        /// <summary>
        /// Plays a named effect at the feet of a party member written as [playerN] or an event NPC
        /// written as [npcN], where N is a zero-based index. waitUntilFinished accepts "true" in
        /// any case or "1"; any other value clears the wait flag.
        /// </summary>
        [YarnCommand("PlayEffect")]
        public void PlayEffect(string effect, string person, string waitUntilFinished)
        {
            // The flag is set before the target is looked up, so it changes even when the lookup
            // fails and no effect is played.
            WaitOnCharacterAnimToFinish = waitUntilFinished.ToLowerInvariant() == "true"
                || waitUntilFinished == "1";

            Transform characterToDoThePlaying = null;
            // Example: "[player2]" loses its first seven characters to leave "2]", then its
            // closing bracket to leave "2", which selects the third alive party member.
            if (person.Contains("[player"))
            {
                string cleanedValue = person.Remove(0, "[player".Length).Replace("]", "");
                int personNum = 0;
                // An unreadable player index aborts the whole command, unlike the NPC branch
                // below, which falls back to index 0.
                if (!int.TryParse(cleanedValue, out personNum))
                {
                    Debug.LogWarning("Tried to play an anim but couldnt find the player requested");
                    return;
                }

                var currentAlivePartyMembers = PartyManager.Instance.GetCurrentAliveParty();
                // Indexes past the end are clamped to the last alive member, so "[player9]" with
                // three alive members plays on the member at index 2.
                if (personNum >= currentAlivePartyMembers.Count)
                {
                    personNum = currentAlivePartyMembers.Count - 1;
                }

                characterToDoThePlaying = currentAlivePartyMembers[personNum].StageObject.transform;
            }
            else if (person.Contains("[npc"))
            {
                string cleanedValue = person.Remove(0, "[npc".Length).Replace("]", "");
                int personNum = 0;
                // A malformed NPC index logs a warning and uses the first NPC of the event rather
                // than giving up.
                if (!int.TryParse(cleanedValue, out personNum))
                {
                    Debug.LogWarning("Tried getting someone to talk but the portrait set was in the wrong format");
                    personNum = 0;
                }

                // Same clamping as the player branch, using the NPC list of the current scripted
                // event.
                if (personNum >= ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent.Count)
                {
                    personNum = ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent.Count - 1;
                }
                characterToDoThePlaying = ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent[personNum].transform;
            }

            // A person string matching neither tag leaves the transform null, so the command does
            // nothing.
            if (characterToDoThePlaying != null)
            {
                // The effect is placed at the StageObjectFeet position of the BaseUnitStageObject
                // on the chosen character, not at the character's own transform.
                ScriptedDialogueSceneManager.Instance.PlayAnimationEffect(effect, characterToDoThePlaying.GetComponent<BaseUnitStageObject>().StageObjectFeet.transform.position);
            }
        }

        /// <summary>
        /// Starts a timed pause: WaitOnPauseToFinish stays true for the given seconds and is then
        /// cleared by DoWaitTimer. A non-numeric argument only logs a message and sets no pause.
        /// </summary>
        [YarnCommand("AddPause")]
        public void AddPause(string seconds)
        {
            float parseSeconds = 0;
            if (float.TryParse(seconds, out parseSeconds))
            {
                mWaitTime = parseSeconds;
                WaitOnPauseToFinish = true;
                // StartCoroutine runs DoWaitTimer up to its first yield immediately, so the
                // WaitForSeconds is built from the mWaitTime set just above.
                StartCoroutine(DoWaitTimer());
            }
            else
            {
                Debug.Log("Tried to pause but couldn't determine how long to wait for.  param0=" + seconds);
            }
        }

        /// <summary>
        /// Coroutine that ends a pause: after the delay it clears the pause flag and resets
        /// mWaitTime to 0.
        /// </summary>
        IEnumerator DoWaitTimer()
        {
            yield return new WaitForSeconds(mWaitTime);
            WaitOnPauseToFinish = false;
            mWaitTime = 0;
        }

        /// <summary>
        /// Adds to the planned reinforcement count instead of replacing it, so "3" then "2" leaves
        /// 5 more than before and a negative number lowers it. Int32.Parse throws on text that
        /// isn't an integer.
        /// </summary>
        [YarnCommand("UpdateExtraReinforcementsPlanned")]
        public void UpdateExtraReinforcementsPlanned(string num)
        {
            int moreReinforcements = Int32.Parse(num);

            CombatEngineTIO.Instance.ExtrReinforcements += moreReinforcements;
        }

        /// <summary>
        /// Resets the planned reinforcements that UpdateExtraReinforcementsPlanned accumulates.
        /// </summary>
        [YarnCommand("ClearExtraReinforcementsPlanned")]
        public void ClearExtraReinforcementsPlanned()
        {
            CombatEngineTIO.Instance.ExtrReinforcements = 0;
        }

        [YarnCommand("SetPortrait")]
        public void SetPortrait(string portraitName)
        {
            Debug.LogError("Tried calling SetPortrait but we don't set the portrait like this anymore!");
        }

        [YarnCommand("SetSpeaker")]
        public void SetSpeaker(string portraitName, string speaker)
        {
            SetSpeaker(portraitName, speaker, "");
        }

        [YarnCommand("SetSpeaker")]
        public void SetSpeaker(string portraitName)
        {
            SetSpeaker(portraitName, "", "");
        }

        [YarnCommand("SetSpeaker")]
        public void SetSpeaker(string portraitName, string speaker, string side)
        {
        }

        /// <summary>
        /// Queues a mid-combat event for the given round number; Int32.Parse throws if rounds isn't
        /// an integer.
        /// </summary>
        [YarnCommand("SetCombatEventForRound")]
        public void SetCombatEventForRound(string rounds, string eventName)
        {
            MidCombatEvent mce = new MidCombatEvent();
            mce.round = Int32.Parse(rounds);
            mce.eventName = eventName;
            CombatEngineTIO.Instance.AddMidCombatEvent(mce);
        }

        /// <summary>
        /// Two-argument form with no traits; the empty string goes through the same trait parsing
        /// as the three-argument form.
        /// </summary>
        [YarnCommand("AddNpcDuringCombat")]
        public void AddNpcDuringCombat(string prefabName, string side)
        {
            AddNpcDuringCombat(prefabName, side, "");
        }

        /// <summary>
        /// Spawns an elite enemy straight into the current encounter. spawnPoint is the name of a
        /// scene object found with GameObject.Find, and the enemy goes on the grid cell closest to
        /// that object's position.
        /// </summary>
        [YarnCommand("AddEliteNpcDuringCombatImmediately")]
        public void AddEliteNpcDuringCombatImmediately(string prefabName, string spawnPoint)
        {
            // Marks the event as having enemies before the spawn call is made.
            EventHasEnemies = true;
            CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(Utility.GetEnumFromString<EnemyIds>(prefabName),
             CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(GameObject.Find(spawnPoint).transform.position),
             true, new List<CharacterTrait>(), EnemyVariantType.Elite);
        }

        /// <summary>
        /// Same as the two-argument elite spawn, but with a comma-separated trait list such as
        /// "\"Fast,Strong\"".
        /// </summary>
        [YarnCommand("AddEliteNpcDuringCombatImmediately")]
        public void AddEliteNpcDuringCombatImmediately(string prefabName, string spawnPoint, string traits)
        {
            // Quotes are stripped and the outer whitespace trimmed; the text is then split on
            // commas only, so spaces after a comma remain on the following entry.
            traits = traits.Replace("\"", "");
            traits = traits.Trim();
            string[] traitsList = traits.Split(',');
            List<CharacterTrait> newTraits = new List<CharacterTrait>();
            // Each entry is parsed separately, and any entry whose parse throws is skipped, so one
            // bad name doesn't discard the rest of the list.
            foreach (var trait in traitsList)
            {
                try
                {
                    CharacterTrait parsedTrait = Utility.GetEnumFromString<CharacterTrait>(trait);
                    newTraits.Add(parsedTrait);
                }
                catch (Exception e)
                {
                    continue;
                }
            }

            EventHasEnemies = true;
            CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(Utility.GetEnumFromString<EnemyIds>(prefabName),
            CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(GameObject.Find(spawnPoint).transform.position),
             true, newTraits, EnemyVariantType.Elite);
        }

        /// <summary>
        /// Normal-variant counterpart of AddEliteNpcDuringCombatImmediately with no traits;
        /// _SpawnEnemiesInCombat also uses it, passing a cell's object name as the spawn point.
        /// </summary>
        [YarnCommand("AddNpcDuringCombatImmediately")]
        public void AddNpcDuringCombatImmediately(string prefabName, string spawnPoint)
        {
            EventHasEnemies = true;
            CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(Utility.GetEnumFromString<EnemyIds>(prefabName),
            CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(GameObject.Find(spawnPoint).transform.position),
             true, new List<CharacterTrait>(), EnemyVariantType.Normal);
        }

        /// <summary>
        /// Normal-variant counterpart of the elite spawn with traits; the trait parsing matches it
        /// step for step.
        /// </summary>
        [YarnCommand("AddNpcDuringCombatImmediately")]
        public void AddNpcDuringCombatImmediately(string prefabName, string spawnPoint, string traits)
        {
            traits = traits.Replace("\"", "");
            traits = traits.Trim();
            string[] traitsList = traits.Split(',');
            List<CharacterTrait> newTraits = new List<CharacterTrait>();
            foreach (var trait in traitsList)
            {
                try
                {
                    CharacterTrait parsedTrait = Utility.GetEnumFromString<CharacterTrait>(trait);
                    newTraits.Add(parsedTrait);
                }
                catch (Exception)
                {
                    continue;
                }
            }

            EventHasEnemies = true;
            CombatEngineTIO.Instance.AddEnemyToCurrentEncounter(Utility.GetEnumFromString<EnemyIds>(prefabName),
            CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(GameObject.Find(spawnPoint).transform.position),
             true, newTraits, EnemyVariantType.Normal);
        }

        /// <summary>
        /// Stores the location text on the running encounter as given, without any parsing.
        /// </summary>
        [YarnCommand("SetEncounterReinforcementLocation")]
        public void SetReinforcementLocations(string locations)
        {
            CombatEngineTIO.Instance.CurrentCombatEncounter.ForcedReinforcementLocation = locations;
        }

        /// <summary>
        /// The city is looked up by its lowercased name. bool.Parse accepts "true" or "false" in
        /// any case and throws on anything else, including "1".
        /// </summary>
        [YarnCommand("SetCanTravelTo")]
        public void SetCanTravelTo(string location, string canTravel)
        {
            CityDetails details = RealmSimManager.Instance.GetCityDetails(location.ToLowerInvariant());
            details.CanTravelTo = bool.Parse(canTravel);
        }

        /// <summary>
        /// Elite spawn from a map side after a delay; see _SpawnEnemiesInCombat.
        /// </summary>
        [YarnCommand("AddEliteNpcDuringCombat")]
        public void AddEliteNpcDuringCombat(string prefabName, string side, string traits)
        {
            _SpawnEnemiesInCombat(prefabName, side, traits, EnemyVariantType.Elite);
        }

        /// <summary>
        /// Passes addRightNow as true, so the enemy goes through the immediate spawn path instead
        /// of the delayed one.
        /// </summary>
        [YarnCommand("AddEliteNpcDuringCombatNow")]
        public void AddEliteNpcDuringCombatNow(string prefabName, string side, string traits)
        {
            _SpawnEnemiesInCombat(prefabName, side, traits, EnemyVariantType.Elite, true);
        }

        [YarnCommand("AddEliteNpcDuringCombat")]
        public void AddEliteNpcDuringCombat(string prefabName, string side)
        {
            _SpawnEnemiesInCombat(prefabName, side, "", EnemyVariantType.Elite);
        }

        /// <summary>
        /// Normal-variant delayed spawn from a map side, with traits.
        /// </summary>
        [YarnCommand("AddNpcDuringCombat")]
        public void AddNpcDuringCombat(string prefabName, string side, string traits)
        {
            _SpawnEnemiesInCombat(prefabName, side, traits);
        }

        /// <summary>
        /// Spawns an enemy from a random edge of the current combat tile. prefabName may carry a
        /// global NPC id after a pipe, and side may list several edges separated by commas. The
        /// delayed path queues the enemy through the combat engine and then starts a two-second
        /// pause; the immediate path hands over to AddNpcDuringCombatImmediately.
        /// </summary>
        private void _SpawnEnemiesInCombat(string prefabName, string side, string traits, EnemyVariantType variantType = EnemyVariantType.Normal, bool addRightNow = false)
        {
            prefabName = prefabName.Replace("\"", "");
            string[] possibleSidesList = side.Trim().Split(',');
            EventNpcData globalNpc = null;

            //We allow for a specific global npc to be used
            if (prefabName.Contains("|"))
            {
                // Example: "Bandit|captain" spawns the Bandit enemy and attaches the global NPC
                // registered under "captain"; text after a second pipe is ignored.
                string[] split = prefabName.Split('|');
                prefabName = split[0];
                globalNpc = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(split[1]);
            }

            // Random.Range with ints excludes its upper bound, so every listed edge has an equal
            // chance; "left,up" picks each half of the time.
            string sideToUse = possibleSidesList[UnityEngine.Random.Range(0, possibleSidesList.Length)];

            // Starts at the tile centre: half the width to the right of the tile's origin and half
            // the height below it.
            Vector3 spawnPosition = new Vector3(TioDungeons.Instance.CurrentCombatTile.transform.position.x
            + TioDungeons.Instance.CurrentCombatTile.TileWidth / 2f,
        TioDungeons.Instance.CurrentCombatTile.transform.position.y
            - TioDungeons.Instance.CurrentCombatTile.TileHeight / 2f,
        0);
            // Moves 3000 units toward the chosen edge. Sides are matched after lowercasing, but
            // not trimmed, so " up" from "left, up" matches no case and the enemy spawns from the
            // centre.
            switch (sideToUse.ToLowerInvariant())
            {
                case "left":
                    spawnPosition += new Vector3(-3000, 0, 0);
                    break;

                case "up":
                    spawnPosition += new Vector3(0, 3000, 0);
                    break;

                case "down":
                    spawnPosition += new Vector3(0, -3000, 0);
                    break;

                case "right":
                    spawnPosition += new Vector3(3000, 0, 0);
                    break;
            }

            // Unlike the other trait parsers, quotes aren't stripped here; only the prefab name
            // had them removed.
            traits = traits.Trim();
            string[] traitsList = traits.Split(',');
            List<CharacterTrait> newTraits = new List<CharacterTrait>();
            foreach (var trait in traitsList)
            {
                try
                {
                    CharacterTrait parsedTrait = Utility.GetEnumFromString<CharacterTrait>(trait);
                    newTraits.Add(parsedTrait);
                }
                catch (Exception e)
                {
                    continue;
                }
            }

            // The offset point can lie outside the grid; the nearest cell to it becomes the spawn
            // cell.
            Cell cellToSpawnOn = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(spawnPosition, true);
            if (addRightNow)
            {
                // The cell is passed by its GameObject name, so the immediate overload finds it
                // again with GameObject.Find and snaps to the closest cell.
                AddNpcDuringCombatImmediately(prefabName, cellToSpawnOn.gameObject.name);
                return;
            }

            // Queues the enemy with a round count of 1, along with the parsed traits, the variant
            // and the global NPC found from the pipe suffix, if any.
            CombatEngineTIO.Instance.AddEnemyToCurrentEncounterInNumRounds(Utility.GetEnumFromString<EnemyIds>(prefabName), cellToSpawnOn, 1, newTraits, variantType, "", -1, globalNpc);
            // Sets a two-second pause through the same wait flag as the AddPause command.
            AddPause("2");
        }

        /// <summary>
        /// Sets the name used for the next boss. Quotes are removed first, then ParseText resolves
        /// text against the party's current cached quest, and Utility.ReplaceTags runs on that
        /// result.
        /// </summary>
        [YarnCommand("ModifyBossName")]
        public void ModifyBossName(string name)
        {
            name = name.Replace("\"", "");
            name = ScriptedSceneUiPanel.ParseText(name, PartyManager.Instance.CurrentCachedQuest);
            name = Utility.ReplaceTags(name);
            ForcedBossName = name;
        }

        /// <summary>
        /// Sets ForceDisableEliteBoss; EnableEliteBossesForNextFight clears it again.
        /// </summary>
        [YarnCommand("DisableEliteBossesForNextFight")]
        public void DisableEliteBossesForNextFight()
        {
            ForceDisableEliteBoss = true;
        }

        [YarnCommand("EnableEliteBossesForNextFight")]
        public void EnableEliteBossesForNextFight()
        {
            ForceDisableEliteBoss = false;
        }

        /// <summary>
        /// Builds a new ForcedBossTraits list on each call, so traits from earlier calls don't
        /// carry over. Entries that fail to parse are skipped, which can leave the list empty.
        /// </summary>
        [YarnCommand("ModifyBossTraits")]
        public void ModifyBossTraits(string traits)
        {
            traits = traits.Replace("\"", "");
            traits = traits.Trim();
            string[] traitsList = traits.Split(',');
            ForcedBossTraits = new List<CharacterTrait>();
            foreach (var trait in traitsList)
            {
                try
                {
                    CharacterTrait parsedTrait = Utility.GetEnumFromString<CharacterTrait>(trait);
                    ForcedBossTraits.Add(parsedTrait);
                }
                catch (Exception e)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Shortest AddNpc form: position 0 around the hex, 0 hexes from the centre, no global NPC
        /// id.
        /// </summary>
        [YarnCommand("AddNpc")]
        public void AddNPC(string prefabName, string combatEnabled)
        {
            AddNPC(prefabName, combatEnabled, "0", "0", "");
        }

        /// <summary>
        /// Same defaults as above, but also registers the spawned NPC under a global NPC id.
        /// </summary>
        [YarnCommand("AddNpc")]
        public void AddNPC(string prefabName, string combatEnabled, string globalNpcId)
        {
            AddNPC(prefabName, combatEnabled, "0", "0", globalNpcId);
        }

        /// <summary>
        /// Registers a global event NPC from text such as
        /// "id:guard1,name:Tom,lastName:Hale,img:guardFace". Only an entry with a non-empty id is
        /// added.
        /// </summary>
        [YarnCommand("CreateNpc")]
        public void CreateNpc(string text)
        {
            string id = "";
            string name = "";
            string lastName = "";
            string image = "";

            text = text.Replace("\"", "");
            string[] splitString = text.Split(',');
            // Keys are found by case-sensitive substring, checked in the order id, name, lastName,
            // img, and the value is the text between the first and second colon. "lastName"
            // doesn't contain lowercase "name", so it reaches its own branch.
            for (int i = 0; i < splitString.Length; i++)
            {
                if (splitString[i].Contains("id"))
                {
                    id = splitString[i].Split(':')[1];
                }
                else if (splitString[i].Contains("name"))
                {
                    name = splitString[i].Split(':')[1];
                }
                else if (splitString[i].Contains("lastName"))
                {
                    lastName = splitString[i].Split(':')[1];
                }
                else if (splitString[i].Contains("img"))
                {
                    image = splitString[i].Split(':')[1];
                }
            }

            if (id != "")
            {
                EventNpcData newData = new EventNpcData(id, name, lastName, image);
                ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(newData);
            }
        }

        /// <summary>
        /// Removes every alive enemy and then moves combat to the next turn with a delay of 0.
        /// </summary>
        [YarnCommand("ForceEndToCombat")]
        public void ForceEndToCombat()
        {
            RemoveEnemiesFromCombat();
            CombatEngineTIO.Instance.GoToNextTurn(0f);
        }

        /// <summary>
        /// Sets each alive enemy's base HP to 0 and removes it from the stage; enemies that are
        /// already dead are left alone.
        /// </summary>
        public void RemoveEnemiesFromCombat()
        {
            // Loops over a copy of the engine's enemy list, so removals made during the loop don't
            // change the list being walked.
            var enemies = new List<BaseEnemy>(CombatEngineTIO.Instance.GetEnemies());
            for (int i = 0; i < enemies.Count; i++)
            {
                BaseEnemy enemy = enemies[i];
                if (enemy.IsAlive)
                {
                    enemy.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue = 0;
                    enemy.RemoveSelfFromStage();
                }
            }
        }

        /// <summary>
        /// Five-argument form; the NPC starts visible.
        /// </summary>
        [YarnCommand("AddNpc")]
        public void AddNPC(string prefabName, string combatEnabled, string posAroundHex, string posRemovedFromCenter, string globalNpcId)
        {
            AddNPC(prefabName, combatEnabled, posAroundHex, posRemovedFromCenter, globalNpcId, "true");
        }

        /// <summary>
        /// Adds an NPC to the current NPC event. int.TryParse leaves hex or hexUnits at 0 when its
        /// text isn't a number. combatEnabled is true for "1" or "true" in any case, and
        /// startVisible for "true" in any case.
        /// </summary>
        [YarnCommand("AddNpc")]
        public void AddNPC(string prefabName, string combatEnabled, string posAroundHex, string posRemovedFromCenter, string globalNpcId, string startVisible)
        {
            Debug.Log("QAD::AddNpc " + prefabName);
            int hex;
            int hexUnits = 0;
            int.TryParse(posAroundHex, out hex);
            int.TryParse(posRemovedFromCenter, out hexUnits);
            // Nothing is added unless a dialogue container is set; otherwise only a warning is
            // logged.
            if (dialogueContainer != null)
            {
                var result = NpcEventManager.Instance.CurrentEvent.AddNPC(prefabName, (combatEnabled == "1" || combatEnabled.ToLowerInvariant() == "true"), hex, hexUnits, startVisible.ToLowerInvariant() == "true");

                // The global entry starts with empty name, last name and image. It gets the
                // spawned character's class only when AddNPC returned a result.
                if (globalNpcId != "")
                {
                    EventNpcData newData = new EventNpcData(globalNpcId, "", "", "");
                    if (result != null)
                    {
                        newData.Character = result.CharacterClass;
                    }
                    ScriptedDialogueSceneManager.Instance.AddGlobalEventNpc(newData);
                }
                // Marks the event so that it uses the enemies it defined itself.
                if (NpcEventManager.Instance.CurrentEvent != null)
                {
                    NpcEventManager.Instance.CurrentEvent.UseEventDefinedEnemies = true;
                }
            }
            else
            {
                Debug.LogWarning("Couldn't find any dialogue container for an event");
            }
        }

        /// <summary>
        /// Resolves the quest node from the current scripted scene panel and delegates; without a
        /// panel or an associated quest nothing is removed.
        /// </summary>
        [YarnCommand("RemoveTempAlliesFromThisQuest")]
        public void RemoveTempAlliesFromThisQuest()
        {
            var SceneUI = GetCurrentScriptedSceneUiPanel();
            if (SceneUI != null && SceneUI.AssociatedQuest != null) {
                RemoveTempAlliesFromThisQuest(SceneUI.AssociatedQuest.Quest.NodeName);
            }
        }

        /// <summary>
        /// Clears temporary NPCs tied to the given quest node from the guild and then clears
        /// temporary members from the party.
        /// </summary>
        [YarnCommand("RemoveTempAlliesFromThisQuest")]
        public void RemoveTempAlliesFromThisQuest(string questNode)
        {
            GuildManager.Instance.RemoveTempNpcsForQuest(questNode);
            PartyManager.Instance.RemoveTempNpcs();
        }

        /// <summary>
        /// Changes only the first character involved in the current scripted event; the trait name
        /// must parse as a CharacterTrait.
        /// </summary>
        [YarnCommand("RemoveTrait")]
        public void RemoveTrait(string trait)
        {
            var SceneUI = GetCurrentScriptedSceneUiPanel();
            if (SceneUI != null)
            {
                SceneUI.ScriptedEventObject.CharactersInvolved[0].RemoveTrait(Utility.GetEnumFromString<CharacterTrait>(trait));
            }
        }

        /// <summary>
        /// Adds the trait to the same first involved character that RemoveTrait changes.
        /// </summary>
        [YarnCommand("AddTrait")]
        public void AddTrait(string trait)
        {
            var SceneUI = GetCurrentScriptedSceneUiPanel();
            if (SceneUI != null)
            {
                SceneUI.ScriptedEventObject.CharactersInvolved[0].AddTrait(Utility.GetEnumFromString<CharacterTrait>(trait));
            }
        }

        /// <summary>
        /// Four-argument form; uses "caravan" as the custom art.
        /// </summary>
        [YarnCommand("SpawnPointOfInterest")]
        public void SpawnPointOfInterest(string scriptedEvent, string spawnLocation, string daysToLast, string label)
        {
            SpawnPointOfInterest(scriptedEvent, spawnLocation, daysToLast, label, "caravan");
        }

        /// <summary>
        /// Reveals every icon of the Mission type on the dungeon map.
        /// </summary>
        [YarnCommand("RevealAllMissionIcons")]
        public void RevealAllMissionIcons()
        {
            TioDungeons.Instance.RevealAllOfIcon(TileEventIcon.Mission);
        }

        /// <summary>
        /// Fills in the quest id from the current scene panel's associated quest. Any exception
        /// during that lookup is logged, and the point is still spawned with an empty quest id.
        /// </summary>
        [YarnCommand("SpawnPointOfInterest")]
        public void SpawnPointOfInterest(string scriptedEvent, string spawnLocation, string daysToLast, string label, string customArt)
        {
            string questId = "";
            try {
                if (GetCurrentScriptedSceneUiPanel() != null && GetCurrentScriptedSceneUiPanel().AssociatedQuest != null)
                {
                    questId = GetCurrentScriptedSceneUiPanel().AssociatedQuest.Quest.NodeName;
                }
            }
            catch (Exception ex) { 
                Debug.LogError("SPOI : " + ex.Message); 
            }
            SpawnPointOfInterest(scriptedEvent, spawnLocation, daysToLast, label, customArt, questId);
        }

        /// <summary>
        /// Removes quotes from the label and art, clears the cached quest for commands on the
        /// loader Instance, then spawns the point. The location must parse as FindDungeonLocation,
        /// and Int32.Parse throws if daysToLast isn't an integer.
        /// </summary>
        [YarnCommand("SpawnPointOfInterest")]
        public void SpawnPointOfInterest(string scriptedEvent, string spawnLocation, string daysToLast, string label, string customArt, string questId)
        {
            label = label.Replace("\"", "");
            customArt = customArt.Replace("\"", "");

            Instance.cachedQuestForCommand = null;

            FindDungeonLocation location = Utility.GetEnumFromString<FindDungeonLocation>(spawnLocation);
            WorldInfo.Instance.WorldMap.SpawnPointOfInterest(scriptedEvent, location, Int32.Parse(daysToLast), label, customArt, questId);
        }

        /// <summary>
        /// Destroys every dynamic destination whose Id matches after quotes are removed, so
        /// duplicate ids are all removed.
        /// </summary>
        [YarnCommand("RemovePointOfInterest")]
        public void RemovePointOfInterest(string id)
        {
            id = id.Replace("\"", "");
            // The loop runs over a separate list built by FindAll rather than the map's own
            // collection.
            List<DynamicTravelDestinationObj> matchingNodes = WorldInfo.Instance.WorldMap.DynamicTravelDestinationNodes.FindAll(d => d != null && d.Id == id);
            foreach (var destination in matchingNodes)
            {
                if (destination != null)
                {
                    destination.DestroyNode();
                }
            }
        }

        /// <summary>
        /// Rolls for mining loot. Each tool in use adds to the chance: blast 35, tools 90, miner
        /// 95. After a first success, two more rolls at 80% and 50% of the chance can each give one
        /// more batch of materials.
        /// </summary>
        [YarnCommand("DoMining")]
        public void DoMining()
        {
            int chance = 0;
            if (TrapManager.UsingBlast)
            {
                chance += 35;
            }

            if (TrapManager.UsingTools)
            {
                chance += 90;
            }

            if (TrapManager.UsingMiner)
            {
                chance += 95;
            }
            // Random.Range(0, 100) returns 0 to 99, so <= chance succeeds chance+1 times in 100.
            // With blast alone that is 36 in 100, then 29 for the second roll (threshold 28) and
            // 18 for the third (threshold 17.5). Tools plus miner give 185, which passes the first
            // two rolls every time and the third 93 times in 100.
            if (UnityEngine.Random.Range(0, 100) <= chance)
            {
                this.GiveResourceMaterials();
                if (UnityEngine.Random.Range(0, 100) <= chance * 0.8f)
                {
                    this.GiveResourceMaterials();
                }
                if (UnityEngine.Random.Range(0, 100) <= chance * 0.5f)
                {
                    this.GiveResourceMaterials();
                }
            }
            else
            {
                // The failure text is inserted only when the first roll fails.
                this.InsertTextIntoScriptedEvent("Sadly, you were unable to find any materials of value.");
            }
        }

        /// <summary>
        /// Adds a temporary party member without a custom name.
        /// </summary>
        [YarnCommand("AddTempPartyMember")]
        public void AddTempPartyMember(string characterClass, string uniqueId)
        {
            AddTempPartyMember(characterClass, uniqueId, "");
        }

        /// <summary>
        /// Creates a temporary party member of the named class, tagged with the unique id and the
        /// current quest node if there is one. It is added to the guild every time, and to the
        /// active party only when not on the world map.
        /// </summary>
        [YarnCommand("AddTempPartyMember")]
        public void AddTempPartyMember(string characterClass, string uniqueId, string name)
        {
            TempPartyMember tempPartyMember = new TempPartyMember();
            tempPartyMember.UniqueId = uniqueId;

            ScriptedSceneUiPanel SceneUI = GetCurrentScriptedSceneUiPanel();
            if (SceneUI != null && SceneUI.AssociatedQuest != null)
            {
                tempPartyMember.QuestNodeId = SceneUI.AssociatedQuest.Quest.NodeName;
            }

            // Type.GetType needs a name it can resolve, such as a namespace-qualified name of a
            // type in the calling assembly. It returns null for a name it can't find, and
            // CreateInstance then throws.
            BaseClass characterClassObj = (BaseClass)System.Activator.CreateInstance(Type.GetType(characterClass));
            characterClassObj.Init(false);
            characterClassObj.SpecialId.Add(uniqueId);

            tempPartyMember.CharacterClass = characterClassObj;

            if (name != "")
            {
                // A name of the form "npcName:<id>" is replaced by that global NPC's Name; if no
                // NPC is registered under the id, the raw string is kept and parsed as text.
                if (name.StartsWith("npcName:"))
                {
                    string npcId = name.Split(':')[1];
                    EventNpcData data = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(npcId);
                    if (data != null)
                    {
                        name = data.Name;
                    }
                }

                // ParseText is applied to every non-empty name, looked up or literal, before it
                // becomes the character's first name.
                name = ScriptedSceneUiPanel.ParseText(name, PartyManager.Instance.CurrentCachedQuest);
                characterClassObj.CharacterInfo.FirstName = name;
            }

            GuildManager.Instance.AddTempPartyMember(tempPartyMember);

            if (GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP)
            {
                PartyManager.Instance.AddTempCharacter(characterClassObj);
            }
        }

        /// <summary>
        /// Moves the Yarn variable $curDefenseWave up by one wave. The stored number is truncated
        /// to an int, so 2.7 becomes 3.
        /// </summary>
        [YarnCommand("WonScourgeDefenseBattle")]
        public void WonScourgeDefenseBattle()
        {
            int wave = (int)VariableStorage.GetValue("$curDefenseWave").AsNumber;
            wave += 1;
            VariableStorage.SetValue("$curDefenseWave", new Value(wave));
        }

        /// <summary>
        /// Reports the scourge defense as finished and successful; FailedScourgeDefense reports the
        /// failure.
        /// </summary>
        [YarnCommand("SuccessfulScourgeDefense")]
        public void SuccessfulScourgeDefense()
        {
            RealmSimManager.Instance.ScourgeDragonManager.ScourgeDefenseFinished(true);
        }

        [YarnCommand("FailedScourgeDefense")]
        public void FailedScourgeDefense()
        {
            RealmSimManager.Instance.ScourgeDragonManager.ScourgeDefenseFinished(false);
        }

        /// <summary>
        /// Forwards the parsed integer change to the scourge score; Int32.Parse throws on
        /// non-integer text.
        /// </summary>
        [YarnCommand("ModifyScourgeScore")]
        public void ModifyScourgeScore(string val)
        {
            RealmSimManager.Instance.ScourgeDragonManager.ModifyScourgeScore(Int32.Parse(val));
        }

        /// <summary>
        /// Adds the integer to the Yarn variable $CampaignSabotagePhaseScore, after truncating the
        /// stored value to an int, and logs the new total.
        /// </summary>
        [YarnCommand("ModifyCampaignSabotagePhaseScore")]
        public void ModifyCampaignSabotagePhaseScore(string val)
        {
            int addVal = Int32.Parse(val);
            int score = (int)VariableStorage.GetValue("$CampaignSabotagePhaseScore").AsNumber;
            score += addVal;
            VariableStorage.SetValue("$CampaignSabotagePhaseScore", new Value(score));
            Debug.Log("New $CampaignSabotagePhaseScore = " + VariableStorage.GetValue("$CampaignSabotagePhaseScore").AsNumber);
        }

        /// <summary>
        /// Only flags the quest to be turned in; the turn-in happens when PartyManager acts on the
        /// flag on exit.
        /// </summary>
        [YarnCommand("TurnInCurrentQuestOnExit")]
        public void TurnInCurrentQuestOnExit()
        {
            PartyManager.Instance.TurnInQuestOnExit = true;
        }

        /// <summary>
        /// Sets the same turn-in flag, plus a second flag for skipping the results.
        /// </summary>
        [YarnCommand("TurnInCurrentQuestOnExitSkipResults")]
        public void TurnInCurrentQuestOnExitSkipResults()
        {
            PartyManager.Instance.TurnInQuestOnExit = true;
            PartyManager.Instance.TurnInQuestOnExitAndSkipResults = true;
        }

        /// <summary>
        /// Marks the dungeon complete at once. With exitNow exactly "true" or "1" (case-sensitive
        /// here) and an open dialogue container, it also waits for the dialogue to finish before
        /// spawning the expedition summary.
        /// </summary>
        [YarnCommand("TriggerDungeonComplete")]
        public void TriggerDungeonComplete(string exitNow)
        {
            var exitAfterDialogue = exitNow == "true" || exitNow == "1";
            EventManager.Instance.TriggerDungeonComplete(false);
            if (exitAfterDialogue && dialogueContainer != null)
            {
                //Exit after Dialogue completes
                if (dialogueContainer != null)
                {
                    // Subscribes a handler that shows the summary once OnDialogueFinished fires.
                    EventManager.Instance.OnDialogueFinished += ExitDungeonAfterDialogueClosed;
                }
                else
                {
                    TioDungeons.Instance.ExitDungeonUi.SpawnExpeditionSummary();
                }
            }
        }

        /// <summary>
        /// Runs once after dialogue closes: it unsubscribes itself before spawning the summary, so
        /// later dialogues don't spawn it again.
        /// </summary>
        private void ExitDungeonAfterDialogueClosed(DynamicDialogueObjectPrepared obj)
        {
            EventManager.Instance.OnDialogueFinished -= ExitDungeonAfterDialogueClosed;
            TioDungeons.Instance.ExitDungeonUi.SpawnExpeditionSummary();
        }

        /// <summary>
        /// Marks the dungeon complete with no exit handling.
        /// </summary>
        [YarnCommand("TriggerDungeonComplete")]
        public void TriggerDungeonComplete()
        {
            EventManager.Instance.TriggerDungeonComplete(false);
        }

        /// <summary>
        /// In demo mode, shows the demo splash instead of completing the dungeon; otherwise behaves
        /// like TriggerDungeonComplete.
        /// </summary>
        [YarnCommand("TriggerEndOfDemo")]
        public void TriggerEndOfDemo()
        {
            if (Boot.DEMO_MODE)
            {
                var splash = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Debug/DemoSplash.prefab"), Vector3.zero, Quaternion.identity);
                // Parents the splash to the object named "Canvas". Passing false keeps its local
                // layout values, and the anchored position is then set to zero.
                splash.transform.SetParent(GameObject.Find("Canvas").transform, false);
                splash.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
            else
            {
                TriggerDungeonComplete();
            }
        }

        /// <summary>
        /// Debug-only. Generates a battlemaster candidate at a random cost level, shows it on the
        /// scene panel, and stores it for EmployLastCreatedBattlemaster.
        /// </summary>
        [YarnCommand("CreateAndShowRandomBattlemasterInfo")]
        public void CreateAndShowRandomBattlemasterInfo()
        {
            if (ConsoleInitializer.mDebugEnabled)
            {
                // Random.Range with ints excludes 5, so the cost level is 0 to 4.
                int randomGenerationCostLevel = UnityEngine.Random.Range(0, 5);
                var battlemasterTemp = GuildCouncil.CreatePotentialBattlemaster(null, randomGenerationCostLevel);
                dialogueContainer.GetComponent<ScriptedSceneUiPanel>().ShowBattlemasterDetails(battlemasterTemp);
                TempName = battlemasterTemp.FirstLastName;
                tempGuildCouncilMember = battlemasterTemp;
            }
        }

        /// <summary>
        /// Debug-only. Installs the candidate stored by CreateAndShowRandomBattlemasterInfo and
        /// clears TempName.
        /// </summary>
        [YarnCommand("EmployLastCreatedBattlemaster")]
        public void EmployLastCreatedBattlemaster()
        {
            if (ConsoleInitializer.mDebugEnabled)
            {
                // The as cast gives null when the stored candidate is another council role, for
                // example after CreateAndShowRandomEmissaryInfo ran last.
                GuildManager.Instance.ReplaceBattlemaster(tempGuildCouncilMember as GuildCouncilBattlemaster);
                TempName = "";
            }
        }

        /// <summary>
        /// Debug-only emissary version of the battlemaster pair; it overwrites the same stored
        /// candidate.
        /// </summary>
        [YarnCommand("CreateAndShowRandomEmissaryInfo")]
        public void CreateAndShowRandomEmissaryInfo()
        {
            if (ConsoleInitializer.mDebugEnabled)
            {
                int randomGenerationCostLevel = UnityEngine.Random.Range(0, 5);
                var emissaryTemp = GuildCouncil.CreatePotentialEmissary(null, randomGenerationCostLevel);
                dialogueContainer.GetComponent<ScriptedSceneUiPanel>().ShowEmissaryDetails(emissaryTemp);
                TempName = emissaryTemp.FirstLastName;
                tempGuildCouncilMember = emissaryTemp;
            }
        }

        /// <summary>
        /// Debug-only. Installs the stored candidate as emissary; another role's candidate casts to
        /// null.
        /// </summary>
        [YarnCommand("EmployLastCreatedEmissary")]
        public void EmployLastCreatedEmissary()
        {
            if (ConsoleInitializer.mDebugEnabled)
            {
                GuildManager.Instance.ReplaceEmissary(tempGuildCouncilMember as GuildCouncilEmissary);
                TempName = "";
            }
        }

        /// <summary>
        /// Debug-only spymaster version; it also overwrites the shared stored candidate and
        /// TempName.
        /// </summary>
        [YarnCommand("CreateAndShowRandomSpymasterInfo")]
        public void CreateAndShowRandomSpymasterInfo()
        {
            if (ConsoleInitializer.mDebugEnabled)
            {
                int randomGenerationCostLevel = UnityEngine.Random.Range(0, 5);
                var spymasterTemp = GuildCouncil.CreatePotentialSpymaster(null, randomGenerationCostLevel);
                dialogueContainer.GetComponent<ScriptedSceneUiPanel>().ShowSpymasterDetails(spymasterTemp);
                TempName = spymasterTemp.FirstLastName;
                tempGuildCouncilMember = spymasterTemp;
            }
        }

        /// <summary>
        /// Debug-only. Installs the stored candidate as spymaster after an as cast to
        /// GuildCouncilSpymaster.
        /// </summary>
        [YarnCommand("EmployLastCreatedSpymaster")]
        public void EmployLastCreatedSpymaster()
        {
            if (ConsoleInitializer.mDebugEnabled)
            {
                GuildManager.Instance.ReplaceSpymaster(tempGuildCouncilMember as GuildCouncilSpymaster);
                TempName = "";
            }
        }

        /// <summary>
        /// Adds the named item to the loot of the next encounter.
        /// </summary>
        [YarnCommand("AddLootToNextBattle")]
        public void AddLootToNextBattle(string itemName)
        {
            // The literal item name "[bounty]" is ignored and adds no loot.
            if (itemName == "[bounty]")
            {
                return;
            }

            PartyManager.Instance.AddToNextEncounterLoot(itemName);
        }

        /// <summary>
        /// Sets the animation wait flag in the same way as PlayEffect, then passes the character
        /// string and trigger on to the scene manager unchanged.
        /// </summary>
        [YarnCommand("SetAnimTrigger")]
        public void SetAnimTrigger(string character, string trigger, string waitUntilFinished)
        {
            WaitOnCharacterAnimToFinish = waitUntilFinished.ToLowerInvariant() == "true"
                || waitUntilFinished == "1";

            ScriptedDialogueSceneManager.Instance.SetAnimTrigger(character, trigger);
        }
    }
}
