/*
 * Each public method here is a Yarn dialogue command: a script calls it by name with string
 * arguments, the method parses and checks those strings, swaps tokens such as "[questTown]" or
 * "[questHouse]" for the matching data from the current scene's quest, and then hands the result
 * to the game's singleton managers. Most bad input is logged or ignored, so the script carries on.
 * Three pieces of state persist between calls. CurrentQuestCached is set by CacheQuest, or by
 * AddBounty when it is empty. FireArrowFromNpcToNpc stores two characters that ShootTarget later
 * fires between. WaitOnCharacterAttackAnimToFinish is set by the attack and arrow commands.
 * FillMinimumRosterSize and ForceAddClass build new recruits for scripted fights, and RecruitNpc
 * opens a recruiting screen.
 */
using PathCreation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Yarn.Unity;

namespace TIO.Quests
{
    public partial class QuestAndDialogueLoader : DialogueUIBehaviour
    {
        #region Yarn Read Routines

        /// <summary>
        /// Short form for scripts that don't name a city: it applies the change to the city the
        /// guild is in now, using that city's UniqueId.
        /// </summary>
        [YarnCommand("ModifyCityStatus")]
        public void ModifyCityStatus(string status, string revertDays)
        {
            ModifyCityStatus(GuildManager.Instance.GetCurrentCity().UniqueId, status, revertDays);
        }

        [YarnCommand("ModifyCityStatus")]
        public void ModifyCityStatus(string city, string status, string revertDays)
        {
            // The status comes in as text and is turned into a CityStatus value before it is
            // compared.
            var statusEnum = Utility.GetEnumFromString<CityStatus>(status);
            var cityDetails = RealmSimManager.Instance.GetCityDetails(city);

            // Only a change from DESTROYED back to NORMAL swaps the Razed regional event for a
            // Rebuilding one. Any other change only updates the status below.
            if(statusEnum == CityStatus.NORMAL && cityDetails.Status == CityStatus.DESTROYED)
            {
                WorldInfo.Instance.RemoveRegionalEvent(RegionalWorldEventEnum.Razed, cityDetails);
                WorldInfo.Instance.AddRegionalEvent(RegionalWorldEventEnum.Rebuilding, cityDetails);
                // This compares the city id exactly and is case-sensitive.
                if(city == "wealden")
                {
                    AchievementManager.Instance.DoAchievementCheck(TioAchievement.ACH_RETAKE_WEALDEN);
                }
            }

            // revertDays must be an integer string, because int.Parse throws on anything else. The
            // status change comes after the regional event swap above.
            cityDetails.ChangeCityStatus(statusEnum, int.Parse(revertDays));
        }

        [YarnCommand("SetWeather")]
        public void SetWeather(string weather)
        {
            // The argument is a comma-separated list. For example "A, B" splits into "A" and " B",
            // and each piece is trimmed before it is converted.
            var strings = weather.Split(',');

            var weathers = new List<WeatherConditions>();

            // If one piece fails to convert, the exception ends the loop. Conditions converted
            // before that piece stay in the list and are still applied below.
            try
            {
                foreach (var S in strings)
                {
                    weathers.Add(Utility.GetEnumFromString<WeatherConditions>(S.Trim()));
                }
            }
            catch(Exception e)
            {
                Debug.Log(e.Message);
            }

            // This runs even when the list is empty or holds only some of the requested
            // conditions.
            TioDungeons.Instance.Weather.SetWeather(weathers);
        }

        /// <summary>
        /// The wait flag is raised before the animation trigger is set. The other two attack
        /// commands work the same way with "Attack1" and "Attack2".
        /// </summary>
        [YarnCommand("PlayAttackAnim0")]
        public void PlayAttackAnim0(string character)
        {
            WaitOnCharacterAttackAnimToFinish = true;
            ScriptedDialogueSceneManager.Instance.SetAnimTrigger(character, "Attack0");
        }

        [YarnCommand("PlayAttackAnim1")]
        public void PlayAttackAnim1(string character)
        {
            WaitOnCharacterAttackAnimToFinish = true;
            ScriptedDialogueSceneManager.Instance.SetAnimTrigger(character, "Attack1");
        }
        [YarnCommand("PlayAttackAnim2")]
        public void PlayAttackAnim2(string character)
        {
            WaitOnCharacterAttackAnimToFinish = true;
            ScriptedDialogueSceneManager.Instance.SetAnimTrigger(character, "Attack2");
        }

        /// <summary>
        /// The shooter plays Attack0, and both characters are stored. No arrow is made here:
        /// ShootTarget later fires one from the first stored character to the second.
        /// </summary>
        [YarnCommand("FireArrowFromNpcToNpc")]
        public void FireArrowFromNpcToNpc(string character, string character2)
        {
            WaitOnCharacterAttackAnimToFinish = true;
            ScriptedDialogueSceneManager.Instance.SetAnimTrigger(character, "Attack0");
            arrowTarget0 = ScriptedDialogueSceneManager.Instance.GetCharacter(character);
            arrowTarget1 = ScriptedDialogueSceneManager.Instance.GetCharacter(character2);
        }

        /// <summary>
        /// Does nothing unless FireArrowFromNpcToNpc has stored both characters. The arrow flies
        /// from the centre of the shooter to the centre of the target. The stored pair is not
        /// cleared afterwards, so calling this again fires between the same two characters.
        /// </summary>
        public void ShootTarget()
        {
            if(arrowTarget0 != null && arrowTarget1 != null)
            {
                // The flag is set on the shared Instance, not on this object.
                Instance.WaitOnCharacterAttackAnimToFinish = true;
                Utility.ShootArrowAtTargetAnimForCutscenes(arrowTarget0.GetCenterOfCharacterWorldPos(), arrowTarget1.GetCenterOfCharacterWorldPos(), 1f);
            }
        }

        [YarnCommand("AddCharacterTrait")]
        public void AddCharacterTrait(string character, string trait, string length)
        {
            try
            {
                // Only arguments that contain "[player" are handled. Any other character name is
                // skipped without a log.
                if(character.Contains("[player"))
                {
                    // "[player" has seven characters, so "[player2]" becomes "2]" and then "2".
                    // The check uses Contains, not a start match, so text before "[player" gives a
                    // piece that fails to parse and hits the warning below.
                    var characterIndex = character.Substring(7).Replace("]", "");

                    int index = 0;

                    if(!int.TryParse(characterIndex, out index))
                    {
                        Debug.LogWarning("Tried to add a trait but something is wrong in yarn.");
                        return;
                    }

                    var traitEnum = Utility.GetEnumFromString<CharacterTrait>(trait);

                    // A length that doesn't parse becomes -1. That value is passed on to AddTrait
                    // unchanged.
                    int lengthInt = -1;

                    if(!int.TryParse(length, out lengthInt))
                    {
                        lengthInt = -1;
                    }

                    var inParty = PartyManager.Instance.GetCurrentAliveParty(false, true);

                    // Indexes that are too high are clamped to the last alive member. For example
                    // "[player5]" with three alive members becomes index 2. An empty party gives
                    // -1, and a negative index is not clamped; both throw on the line below and
                    // end up in the catch.
                    if (index >= inParty.Count)
                        index = inParty.Count - 1;

                    inParty[index].AddTrait(traitEnum, lengthInt);
                }
            }
            catch(Exception e)
            {
                Debug.LogWarning("Tried to add a trait but something is wrong in yarn. " + e.Message);
            }
        }

        [YarnCommand("ChangeTileset")]
        public void ChangeTileset(string tileset)
        {
            TioDungeons.Instance.ChangeTilesetMidDungeon(Utility.GetEnumFromString<TileSetType>(tileset));
        }

        [YarnCommand("KillCharacter")]
        public void KillCharacter(string character)
        {
            // The short form always shows the death message.
            KillCharacter(character, "true");
        }

        [YarnCommand("KillCharacter")]
        public void KillCharacter(string character, string showMsg)
        {
            try
            {
                // The character argument must be a numeric index. Non-numeric values are ignored
                // without a log.
                var characterIndex = int.TryParse(character, out var charIndex);
                if (characterIndex)
                {
                    var scene = GetCurrentScriptedSceneUiPanel();

                    // If the scene's event lists no involved characters, the index counts into the
                    // current alive party instead.
                    var involvedCharacters = scene.ScriptedEventObject.CharactersInvolved.Count == 0 ?
                        PartyManager.Instance.GetCurrentAliveParty(false, true) :
                        scene.ScriptedEventObject.CharactersInvolved;

                    // An index past the end is skipped without a log. A negative index passes this
                    // check, throws on the line below, and is logged by the catch.
                    if(charIndex < involvedCharacters.Count)
                    {
                        var guy = involvedCharacters[charIndex];
                        guy.ForceDeath();

                        // Only "true" in any letter case shows the death line. Any other value
                        // kills the character with no message.
                        if(showMsg.ToLowerInvariant() == "true")
                            InsertTextIntoScriptedEvent(guy.CharacterInfo.FirstLastName + " has died.");
                    }
                }
            }
            catch(Exception e)
            {
                Debug.LogWarning("Tried to kill a character but couldnt parse out which one, " + e.Message);
            }
        }

        [YarnCommand("UpdateCodexEntry")]
        public void UpdateCodexEntry(string entryName, string newText)
        {
            // A null text leaves the entry alone. An empty string is still passed on.
            if(newText != null)
            {
                CodexDatabase.Instance.UpdateCodexEntry(entryName, newText);
            }
        }

        [YarnCommand("ChangeCityLoc")]
        public void ChangeCityLocation(string location)
        {
            // The location match ignores case. "townhub" is accepted but does nothing, and any
            // unknown name only logs a warning.
            if(location.ToLowerInvariant() == "tavern")
            {
                CityViewerController.Instance.InsideTownHubScreen.OnTavernButtonClicked();
            }
            else if (location.ToLowerInvariant() == "bountyboard")
            {
                CityViewerController.Instance.InsideTownHubScreen.OnBountyButtonClicked();
            }
            else if (location.ToLowerInvariant() == "merchant")
            {
                CityViewerController.Instance.InsideTownHubScreen.OnMerchantButtonClicked();
            }
            else if (location.ToLowerInvariant() == "townhub")
            {

            }
            else
            {
                Debug.LogWarning("Tried to change locations through a script to a location we don't know about. Check out QuestLoader.cs");
            }

        }

        [YarnCommand("QueueScriptedEvent")]
        public void QueueScriptedEvent(string eventName, string whenToPlay)
        {
            int waitDays = 0;
            // whenToPlay is a number of days. A value that doesn't parse means the event is not
            // queued, with no log.
            if (int.TryParse(whenToPlay, out waitDays))
            {
                ScriptedDialogueSceneManager.Instance.QueueEvent(eventName, waitDays);
            }
        }

        [YarnCommand("ModifyCitySize")]
        public void ModifyCitySize(string townName, string sizeChange)
        {
            // The token is replaced with the quest's turn-in location from the panel on
            // dialogueContainer. If there is no quest, the literal token is passed to the city
            // lookup.
            if(townName == "[questTown]")
            {
                var thisQuest = this.dialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest;
                if(thisQuest != null)
                {
                    townName = thisQuest.TurnInLocation;
                }
            }

            var city = RealmSimManager.Instance.GetCityDetails(townName);
            if(city != null)
            {
                int change = 0;
                // The size change can be negative. A missing city or an unparsed number changes
                // nothing.
                if (int.TryParse(sizeChange, out change))
                {
                    city.ModifySize(change);
                }
            }
        }
        
        [YarnCommand("AddBounty")]
        public void AddBounty(string sourceLoc, string kingdoms, string description, string sourceName, string severity)
        {
            // The short form passes an empty string as the event to run after the bounty expires.
            AddBounty(sourceLoc, kingdoms, description, sourceName, severity, "");
        }

        [YarnCommand("AddBounty")]
        public void AddBounty(string sourceLoc, string kingdoms, string description, string sourceName, string severity, string eventAfterExpiring)
        {
            // The cached quest is filled from the current scene only when it is empty. A quest
            // stored earlier, by CacheQuest or by a previous AddBounty, takes priority over this
            // scene's quest.
            if (CurrentQuestCached == null)
            {
                CurrentQuestCached = GetCurrentScriptedSceneUiPanel().AssociatedQuest;
            }

            var sourceEnum = BountySource.OTHER;
            // An unrecognised source keeps the OTHER value.
            switch (sourceLoc.ToLowerInvariant())
            {
                case "individual":
                    sourceEnum = BountySource.INDIVIDUAL;
                    break;

                case "realm":
                    sourceEnum = BountySource.REALM;
                    break;

                case "religion":
                    sourceEnum = BountySource.RELIGION;
                    break;

                case "merchant":
                    sourceEnum = BountySource.MERCHANT;
                    break;

            }

            List<BaseClass> targets = new List<BaseClass>();

            var roster = GuildManager.Instance.GetRoster(true);

            if(roster.Count > 0)
            {
                // Random.Range with whole numbers excludes the upper bound, so between 1 and 3
                // targets are picked.
                int maxTargetCount = UnityEngine.Random.Range(1, 4);

                for (int i = 0; i < maxTargetCount; i++)
                {
                    if (roster.Count == 0)
                        break;

                    // Removing each pick from the list stops the same member from being chosen
                    // twice. For example, a roster of 2 with a draw of 3 gives 2 targets, because
                    // the loop stops when the list runs out. An empty roster gives no targets.
                    int randIndex = UnityEngine.Random.Range(0, roster.Count);
                    targets.Add(roster[randIndex]);
                    roster.RemoveAt(randIndex);
                }
            }

            // Any unknown severity falls back to LIGHT, the same as "low".
            var severityEnum = BountySeverity.LIGHT;
            switch(severity.ToLowerInvariant())
            {
                case "low":
                    severityEnum = BountySeverity.LIGHT;
                    break;
                case "medium":
                    severityEnum = BountySeverity.MEDIUM;
                    break;
                case "high":
                    severityEnum = BountySeverity.HIGH;
                    break;
                case "severe":
                    severityEnum = BountySeverity.SEVERE; 
                    break;
            }

            List<Kingdom> applyTo = new List<Kingdom>();

            // The whole string is lowercased, which is why the token cases below are lowercase.
            // Only the whole string is trimmed, not each piece, so "this, neighbors" yields "
            // neighbors", which falls to the default case and adds the current kingdom. Duplicate
            // kingdoms are not removed.
            var split = kingdoms.Trim().ToLowerInvariant().Split(',');
            foreach(var s in split)
            {
                switch (s)
                {
                    case "this":
                        applyTo.Add(GuildManager.Instance.GetCurrentKingdom());
                        break;
                    case "neighbors":
                        foreach (var k in GuildManager.Instance.GetCurrentKingdom().Neighbors)
                        {
                            applyTo.Add(k);
                        }
                        break;

                    case "[questkingdom]":
                        // With no cached quest this token adds no kingdom; it only logs an error.
                        if (CurrentQuestCached == null)
                        {
                            Debug.LogError("Tried to make a bounty based on a quest but we dont have one cached. maybe called CacheQuest first in script");
                            break;
                        }
                        applyTo.Add(CurrentQuestCached.KingdomAssociatedWithQuest);
                        break;

                    case "[questkingdomneighbors]":
                        if (CurrentQuestCached == null)
                        {
                            Debug.LogError("Tried to make a bounty based on a quest but we dont have one cached. maybe called CacheQuest first in script");
                            break;
                        }
                        foreach (var n in CurrentQuestCached.KingdomAssociatedWithQuest.Neighbors)
                        {
                            applyTo.Add(n);
                        }
                        break;

                    case "local":
                    default:
                        applyTo.Add(GuildManager.Instance.GetCurrentKingdom());
                        break;
                }
            }

            // This comparison is case-sensitive. If no quest is cached, the literal token stays as
            // the source name.
            if (sourceName == "[questGiverName]")
            {
                if(CurrentQuestCached == null)
                {
                    Debug.LogError("Tried to make a bounty based on a quest but we dont have one cached. maybe called CacheQuest first in script");

                }
                else
                {
                    sourceName = CurrentQuestCached.QuestGiverFirstLastName;
                }
            }

            RealmSimManager.Instance.BountiesManager.AddBounty(targets, sourceEnum, severityEnum, applyTo, description, sourceName, eventAfterExpiring);
        }

        [YarnCommand("CacheQuest")]
        public void CacheQuest(string nameOfQuest)
        {
            // Quests are found by their dialogue node name. If none is found, the quest cached
            // earlier stays in place.
            var findQuest =  GuildManager.Instance.GetActiveOrFinishedQuestByNodeName(nameOfQuest);

            if(findQuest != null)
            {
                CurrentQuestCached = findQuest;
            }
            else
            {
                Debug.LogError("Tried to cache quest data but we couldnt find any active or finished quests by the name of " + nameOfQuest);
            }
        }

        [YarnCommand("SetCombatEnabled")]
        public void SetCombatEnabled(string npcIndex, string isEnabled)
        {
            int index = -1;
            // An index that doesn't parse means nothing happens. Only "1" or "true" in any case
            // turns combat on; any other value turns it off.
            if(int.TryParse(npcIndex, out index))
            {
                if(isEnabled == "1" || isEnabled.ToLowerInvariant() == "true")
                {
                    NpcEventManager.Instance.AllowNpcInCombatInCurrentEvent(index, true);
                }
                else
                {
                    NpcEventManager.Instance.AllowNpcInCombatInCurrentEvent(index, false);
                }
            }
        }

        [YarnCommand("ModifyGold")]
        public void ModifyGold(string amount)
        {
            // Quote marks are removed, so a quoted number such as "\"50\"" still parses.
            amount = amount.Replace("\"", "");

            int parseResult = -1;

            if(int.TryParse(amount, out parseResult))
            {
                // Positive amounts play the coin sound and count as income, and negative ones
                // count as expenses. Zero changes nothing.
                if(parseResult > 0)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.Coins);

                    GuildManager.Instance.ModifyGold(parseResult, GuildManager.GoldOriginType.MiscIncome);
                }
                else if(parseResult < 0)
                {
                    GuildManager.Instance.ModifyGold(parseResult, GuildManager.GoldOriginType.MiscExpenses);
                }
            }
            else
            {
                // Text that isn't a number is checked against tokens. This token is case-sensitive
                // and takes the bribe of the current bounty event tile from the guild's gold. If
                // there is no such tile, nothing happens.
                if(amount == "[bribeAmount]")
                {
                    var tile = TioDungeons.Instance.MapManager.BountyEvent;

                    if(tile != null)
                    {
                        int bribeAmount = tile.Event.Bounty.GetBribeAmount();
                        GuildManager.Instance.ModifyGold(-bribeAmount, GuildManager.GoldOriginType.PayBountyBribe);
                    }
                    
                }
                else if(amount.Contains("questRewardMult:"))
                {
                    // The form is "questRewardMult:<factor>". For example, a quest gold reward of
                    // 200 with "questRewardMult:1.5" gives 300. The text after the first colon is
                    // read by float.TryParse, which uses the current culture. If there is no quest
                    // or the factor doesn't parse, the amount is 100.
                    var thisQuest = GetCurrentScriptedSceneUiPanel().AssociatedQuest;

                    if(thisQuest != null)
                    {
                        float mult = 0;
                        if(float.TryParse(amount.Split(':')[1], out mult))
                        {
                            parseResult = Utility.RoundToInt(thisQuest.Rewards.goldReward * mult);
                        }
                        else
                        {
                            parseResult = 100;
                        }
                    }
                    else
                    {
                        parseResult = 100;
                    }

                    // The coin sound plays only for a positive result. The amount is recorded with
                    // the MiscExpenses origin, whatever its sign.
                    if (parseResult > 0)
                    {
                        FModSounds.Instance.PlayOneShot(FModEvents.Coins);
                    }

                    GuildManager.Instance.ModifyGold(parseResult, GuildManager.GoldOriginType.MiscExpenses);
                }
            }
        }

        [YarnCommand("AddCitizenToRulerOpinion")]
        public void AddCitizenToRulerOpinion(string town, string opinionChangeStr, string lengthStr)
        {
            // The short form sends no notification text.
            AddCitizenToRulerOpinion(town, opinionChangeStr, lengthStr, "");
        }

        [YarnCommand("AddCitizenToRulerOpinion")]
        public void AddCitizenToRulerOpinion(string town, string opinionChangeStr, string lengthStr, string notificationText)
        {
            int opinionChange = -1;
            int length = -1;
            // An opinion value that doesn't parse stops the command. A length that doesn't parse
            // is replaced by 240 days.
            if (!int.TryParse(opinionChangeStr, out opinionChange))
            {
                Debug.LogWarning("Tried to call AddCitizenToRulerOpinion but couldn't parse the opinion modifer amount");
                return;
            }
            if(!int.TryParse(lengthStr, out length))
            {
                Debug.LogWarning("Tried to call AddCitizenToRulerOpinion but couldn't parse the length amount, defaulting to 2 years.");
                length = 240;
            }

            if (town == "[questTown]")
            {
                // This uses the same "[questTown]" replacement as ModifyCitySize.
                var thisQuest = this.dialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest;
                if (thisQuest != null)
                {
                    town = thisQuest.TurnInLocation;
                }
            }

            var c = RealmSimManager.Instance.GetCityDetails(town);
            if(c != null)
            {
                // A new GeneralCivilianOpinion modifier is added and then filled in. It lasts
                // until today plus the length: for example, day 1000 plus 240 gives a last day of
                // 1240.
                var mod = c.ReputationWithRulers.AddOpinionMod(OpinionModifierEnum.GeneralCivilianOpinion);
                mod.CurrentValue = opinionChange;
                mod.LastDay = WorldInfo.Instance.CurrentDaySinceStartOfTime + length;
                mod.SpecialNotificationMessage = notificationText;
            }
        }

        [YarnCommand("PlaySound")]
        public void PlaySound(string soundToPlay)
        {
            try
            {
                // Any exception, such as an unknown sound name, is swallowed without a log, and no
                // sound plays.
                var soundEnum = Utility.GetEnumFromString<FModEvents>(soundToPlay);
                StartCoroutine(_playSoundWhenReady(soundEnum));
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Holds the sound back while the scene shows its text in chunks and cannot yet move on,
        /// checking once per frame. Without a scene panel the sound plays at once.
        /// </summary>
        IEnumerator _playSoundWhenReady(FModEvents sound)
        {
            var panel = GetCurrentScriptedSceneUiPanel();
            if(panel != null)
            {
                while(panel.DisplayChunksAtATime && !panel.CanProceed)
                {
                    yield return null;
                }
            }

            FModSounds.Instance.PlayOneShot(sound);

            yield break;
        }

        [YarnCommand("MarkBlockedTilesAsUnpassable")]
        public void MarkBlockedTilesAsUnpassable()
        {
            // Only paths next to the current tile are checked. Each blocked path is also made
            // unpassable; paths that aren't blocked are left as they are.
            TioDungeons.Instance.MapManager.GetNeighborPaths(TioDungeons.Instance.MapManager.CurrentTile.TileObject)
                .Where(x => x.Blocked).ToList().ForEach(x =>
                {
                    if(x.Blocked)
                        x.Unpassable = true;
                });
        }

        [YarnCommand("ClearPath")]
        public void ClearPath()
        {
            // This acts on the path the map manager last accessed. If there is no such path,
            // nothing happens.
            var pathToClear = TioDungeons.Instance.MapManager.LastTilePathAccessed;

            if(pathToClear != null)
            {
                // The lock-pick sound plays only if the path was locked. The path is unlocked,
                // unblocked and animated open either way.
                if (pathToClear.Locked)
                {
                    FModSounds.Instance.PlayOneShot(FModEvents.PickLockOpenDoor);
                }

                pathToClear.Locked = false;
                pathToClear.Blocked = false;
                pathToClear.TilePathAnimator.SetTrigger("Open");
            }
        }

        [YarnCommand("AddCitizenToGuildOpinion")]
        public void AddCitizenToGuildOpinion(string town, string opinionChangeStr)
        {
            int opinionChange = -1;
            if (!int.TryParse(opinionChangeStr, out opinionChange))
            {
                Debug.LogWarning("Tried to call AddCitizenToRulerOpinion but couldn't parse the opinion modifer amount");
                return;
            }

            // The town can be given several ways. "closest" and "current" ignore case and resolve
            // to a city's UniqueId. "[questTown]" uses the quest's turn-in location. Any text
            // containing "$" is read as a Yarn variable and its value is used as a string.
            // Anything else is treated as a city id.
            if(town.ToLowerInvariant() == "closest")
            {
                town = RealmSimManager.Instance.GetClosestCity(GuildManager.Instance.GuildWorldMapLocation, new List<CityStatus>(), false).UniqueId;
            }
            else if(town.ToLowerInvariant() == "current")
            {
                town = GuildManager.Instance.GetCurrentCity().UniqueId;
            }
            else if(town == "[questTown]")
            {
                var thisQuest = this.dialogueContainer.GetComponent<ScriptedSceneUiPanel>()?.AssociatedQuest;
                if (thisQuest != null)
                {
                    town = thisQuest.TurnInLocation;
                }
            }
            else if (town.Contains("$"))
            {
                town = VariableStorage.GetValue(town).AsString;
            }

            var c = RealmSimManager.Instance.GetCityDetails(town);
            if (c != null)
            {
                // The change, including a negative one, is also added to the quest's
                // ReputationGainedOnQuest total.
                CachedQuest cq = this.dialogueContainer.GetComponent<ScriptedSceneUiPanel>()?.AssociatedQuest;

                if(cq != null)
                {
                    cq.ReputationGainedOnQuest += opinionChange;
                }

                c.CitizenReputationOfGuild.ModifyReputation(opinionChange);

                // The event is fired after the reputation has changed.
                EventManager.Instance.TriggerCityRepModiedEvent(c);


                // Only gains record the day of last assistance. Zero goes to the else branch and
                // prints "0" as a change.
                if(opinionChange > 0)
                {
                    InsertTextIntoScriptedEvent($"Gained {opinionChange} {Utility.ReputationIcon} with the citizens of {c.CityNameDisplay}");
                    c.CitizenReputationOfGuild.DayOfLastAssistance = WorldInfo.Instance.CurrentDaySinceStartOfTime;
                }
                else
                {
                    InsertTextIntoScriptedEvent($"{opinionChange} {Utility.ReputationIcon} with the citizens of {c.CityNameDisplay}");
                }
            }
        }


        [YarnCommand("AddHouseToGuildOpinion")]
        public void AddHouseToGuildOpinion(string house, string opinionChangeStr)
        {
            int opinionChange = -1;
            if (!int.TryParse(opinionChangeStr, out opinionChange))
            {
                Debug.LogWarning("Tried to call AddCitizenToRulerOpinion but couldn't parse the opinion modifer amount");
                return;
            }

            SimRulingHouse ruler = null;

            // Searches every active war for a battle equal to the guild's destination node. The
            // break leaves only the battle loop, so later wars are still searched and a later
            // match replaces the earlier one.
            if(house == "[BattleWinner]" || house == "[BattleLoser]")
            {
                for (int i = 0; i < RealmSimManager.Instance.ActiveWars.Count; i++)
                {
                    foreach (var b in RealmSimManager.Instance.ActiveWars[i].Battles)
                    {
                        if (b == GuildManager.Instance.DestinationNode)
                        {
                            if(house == "[BattleWinner]")
                            {
                                // The attacker is the away team and the area's ruler is the home
                                // team. For example, AWAY_TEAM_WIN makes the attacker the winner
                                // and the ruler the loser. Any other result names the ruler as the
                                // winner.
                                ruler = b.Result == BattleResult.AWAY_TEAM_WIN ? b.AttackingHouseLeader : b.BattleArea.Data.Ruler;
                            }
                            else
                            {
                                ruler = b.Result == BattleResult.HOME_TEAM_WIN ? b.AttackingHouseLeader : b.BattleArea.Data.Ruler;
                            }
                            break;
                        }
                    }
                }
            }
            else if(house == "[questHouse]" || house == "[thisHouse]")
            {
                var thisQuest = this.dialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest;

                if (thisQuest != null)
                {
                    ruler = thisQuest.HouseAssociatedWithQuest;
                }
            }
            else if(house == "[otherHouse]" || house == "[atWarWithLocalHouse]")
            {
                var thisQuest = this.dialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest;

                if (thisQuest != null)
                {
                    ruler = thisQuest.HouseNegativelyAssociatedWithQuest;
                }
            }
            else if(house == "[closestHouse]")
            {
                // The current city may be null, and then no ruler is found.
                ruler = GuildManager.Instance.GetCurrentCity()?.Ruler;
            }
            else
            {
                ruler = RealmSimManager.Instance.GetHouse(house);
            }

            if(ruler != null)
            {
                ruler.GuildReputation.ModifyReputation(opinionChange);
               
                // A change of zero shows no message, unlike the citizen version, which prints one.
                if(opinionChange > 0)
                {
                    InsertTextIntoScriptedEvent($"Gained {opinionChange}{Utility.ReputationIcon} with the nobles of {ruler.HouseNameDisplay}");
                    ruler.GuildReputation.DayOfLastAssistance = WorldInfo.Instance.CurrentDaySinceStartOfTime;
                }
                else if(opinionChange < 0)
                {
                    InsertTextIntoScriptedEvent($"{opinionChange} {Utility.ReputationIcon} with the nobles of {ruler.HouseNameDisplay}");
                }
            }
        }

        [YarnCommand("ModifyWarEffort")]
        public void ModifyWarEffort(string house, string effortVal)
        {
            if(int.TryParse(effortVal, out var effortAmount))
            {
                SimRulingHouse ruler = null;

                // These house tokens are resolved the same way as in AddHouseToGuildOpinion,
                // without the battle tokens.
                if (house == "[questHouse]" || house == "[thisHouse]")
                {
                    var thisQuest = this.dialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest;

                    if (thisQuest != null)
                    {
                        ruler = thisQuest.HouseAssociatedWithQuest;
                    }
                }
                else if (house == "[otherHouse]" || house == "[atWarWithLocalHouse]")
                {
                    var thisQuest = this.dialogueContainer.GetComponent<ScriptedSceneUiPanel>().AssociatedQuest;

                    if (thisQuest != null)
                    {
                        ruler = thisQuest.HouseNegativelyAssociatedWithQuest;
                    }
                }
                else if (house == "[closestHouse]")
                {
                    ruler = GuildManager.Instance.GetCurrentCity()?.Ruler;
                }
                else
                {
                    ruler = RealmSimManager.Instance.GetHouse(house);
                }

                // The effort applies only to a house that is at war and has an active war record.
                // The side is taken from whether the house is on the attacker side.
                if(ruler != null && ruler.AreWeInAWar())
                {
                    var war = RealmSimManager.Instance.GetActiveWar(ruler);

                    if(war != null)
                    {
                        var attacking = war.AttackerSide.Contains(ruler);

                        war.ModifyWarscore(attacking, effortAmount);

                        // This message is shown whatever the sign of the effort.
                        InsertTextIntoScriptedEvent($"You have significantly aided the war effort for House {ruler.HouseNameDisplay}.");
                    }
                }
            }
        }


        [YarnCommand("ModifyFactionRep")]
        public void ModifyFactionRep(string faction, string opinionChangeStr)
        {
            int opinionChange = -1;
            // A bad number, or a faction name that isn't a key in WorldFactions, ends the command
            // with no log.
            if (!int.TryParse(opinionChangeStr, out opinionChange))
            {
                return;
            }

            if (DynamicDataManager.Instance.WorldFactions.ContainsKey(faction))
            {
                float valueToGive = opinionChange;

                if(valueToGive > 0)
                {
                    // Only gains get the emissary bonus. For example, 10 with a bonus of 0.33
                    // gives 13.3, which rounds to 13. Losses are applied unchanged.
                    valueToGive *= 1 + GuildManager.Instance.GuildCouncil.Emissary.FactionRepGainBonus;
                }

                valueToGive = Utility.RoundToInt(valueToGive);

                DynamicDataManager.Instance.WorldFactions[faction].ReputationWithGuild.ModifyReputation(valueToGive);

                InsertTextIntoScriptedEvent($"Gained {valueToGive}{Utility.ReputationIcon} with {DynamicDataManager.Instance.WorldFactions[faction].DisplayName}");
            }
        }

        [YarnCommand("AddOptionalQuest")]
        public void AddOptionalQuest(string tempQuestName, string description)
        {
            TioDungeons.Instance.AddOptionalQuest(tempQuestName, description);
        }

        [YarnCommand("EndOptionalQuest")]
        public void EndOptionalQuest(string tempQuestName, string successString)
        {
            // Success is "true" in any case or "1". Any other value counts as failure.
            bool success = successString.ToLowerInvariant() == "true" || successString == "1";
            TioDungeons.Instance.EndOptionalQuest(tempQuestName, success);
        }

        [YarnCommand("AllowOnlyEventsFromQuest")]
        public void AllowOnlyEventsFromQuest(string questName)
        {
            // A name of four characters or fewer is replaced with an empty string before it is
            // passed on.
            if(questName.Length <= 4)
            {
                questName = "";
            }
            ScriptedDialogueSceneManager.Instance.SetAllowOnlyEventsFromThisQuest(questName);
        }

        [YarnCommand("SetDaysRemainingForTrigger")]
        public void SetDaysRemainingForTrigger(string trigger, string days)
        {
            int daysInt = 0;

            // The trigger name becomes a ScriptedEventTriggers value. If days doesn't parse,
            // nothing is set.
            if(int.TryParse(days, out daysInt))
            {
                ScriptedDialogueSceneManager.Instance.SetDaysRemainingForTrigger(Utility.GetEnumFromString<ScriptedEventTriggers>(trigger), daysInt);
            }
        }

        [YarnCommand("StopMusic")]
        public void StopMusic()
        {
            FModSounds.Instance.StopMusic();
        }

        [YarnCommand("PlayBattleMusic")]
        public void PlayBattleMusic()
        {
            FModSounds.Instance.PlayRegionalSpecificBattleMusic();
        }

        [YarnCommand("PlayRegionalTownMusic")]
        public void PlayRegionalTownMusic()
        {
            FModSounds.Instance.PlayRegionalSpecificMusic(true);
        }

        [YarnCommand("PlayRegionalMusic")]
        public void PlayRegionalMusic()
        {
            FModSounds.Instance.PlayRegionalSpecificMusic(false);
        }

        [YarnCommand("PlayMusic")]
        public void PlayMusic(string name)
        {
            try
            {
                // Only the exact name "Battle" plays regional battle music. Other names are read
                // as an FModEvents value. Any exception is swallowed, and then no new music plays.
                if(name == "Battle")
                {
                    FModSounds.Instance.PlayRegionalSpecificBattleMusic();
                }
                else
                {
                    var musicEnum = Utility.GetEnumFromString<FModEvents>(name);
                    FModSounds.Instance.PlayMusic(musicEnum);
                }
            }
            catch(Exception e)
            {

            }
        }

        #endregion

        /// <summary>
        /// Fills out a guild roster to a min size.
        /// Used for scripted combats that take place with a given roster of characters. Can't have too many chars in the roster with this new method.
        /// </summary>
        [YarnCommand("FillMinimumRosterSize")]
        public void FillMinimumRosterSize(string numString)
        {
            // Each pass rebuilds the list of class names and adds one recruit: the first missing
            // class among Guardian, Pugilist, Stormcaller and Valkyrie, or a Pyrolancer once all
            // four are present. For example, a roster of one Guardian with a minimum of 4 gets a
            // Pugilist, a Stormcaller and a Valkyrie. A number that doesn't parse, or a roster
            // already large enough, adds no one.
            if(int.TryParse(numString, out var minimumSize))
            {
                while(GuildManager.Instance.GetRoster(true).Count < minimumSize)
                {
                    var charNames = new List<string>();
                    foreach(var c in GuildManager.Instance.GetRoster(true))
                    {
                        charNames.Add(c.ClassName);
                    }

                    //The hope is that the guild always runs with as many different character types as possible, so we fill it back in that way.
                    if(!charNames.Contains("Guardian"))
                    {
                        ForceAddClass("Guardian", 1);
                        continue;
                    }
                    if (!charNames.Contains("Pugilist"))
                    {
                        ForceAddClass("Pugilist", 1);
                        continue;
                    }
                    if (!charNames.Contains("Stormcaller"))
                    {
                        ForceAddClass("Stormcaller", 1);
                        continue;
                    }
                    if (!charNames.Contains("Valkyrie"))
                    {
                        ForceAddClass("Valkyrie", 1);
                        continue;
                    }

                    // ForceAddClass has no Pyrolancer case, so this recruit is built here at level
                    // 1 with the same contract terms.
                    var c_pyro = new Pyrolancer();
                    c_pyro.Init(false);
                    // The contract start day is set back by 15 to 79 days. For example, on day 500
                    // it falls between 421 and 485.
                    var contract_pyro = new CharacterContract(4, CharacterContract.CalculateBaseSalary(c_pyro), WorldInfo.Instance.CurrentDaySinceStartOfTime - UnityEngine.Random.Range(15, 80));
                    GuildManager.Instance.AddNewRecruit(c_pyro, contract_pyro);

                    continue;
                }
            }
        }

        /// <summary>
        /// Only the four exact, case-sensitive names listed are handled; any other name adds
        /// nothing. The Valkyrie also gets a common weapon and medium armour, each added to the
        /// guild inventory and equipped before the recruit joins.
        /// </summary>
        public void ForceAddClass(string character, int level)
        {
            PlayerBaseClass spawnedChar = null;

            switch (character)
            {
                case ("Guardian"):
                    var c = new Guardian();
                    c.Init(false);
                    var contract = new CharacterContract(4, CharacterContract.CalculateBaseSalary(c), WorldInfo.Instance.CurrentDaySinceStartOfTime - UnityEngine.Random.Range(15, 80));
                    GuildManager.Instance.AddNewRecruit(c, contract);
                    spawnedChar = c;
                    break;
                case ("Pugilist"):
                    var c2 = new Pugilist();
                    c2.Init(false);
                    var contract2 = new CharacterContract(4, CharacterContract.CalculateBaseSalary(c2), WorldInfo.Instance.CurrentDaySinceStartOfTime - UnityEngine.Random.Range(15, 80));
                    GuildManager.Instance.AddNewRecruit(c2, contract2);
                    spawnedChar = c2;
                    break;
                case ("Stormcaller"):
                    var c3 = new Stormcaller();
                    c3.Init(false);
                    var contract3 = new CharacterContract(4, CharacterContract.CalculateBaseSalary(c3), WorldInfo.Instance.CurrentDaySinceStartOfTime - UnityEngine.Random.Range(15, 80));
                    GuildManager.Instance.AddNewRecruit(c3, contract3);
                    spawnedChar = c3;
                    break;
                case ("Valkyrie"):
                    var c_val = new Valkyrie();
                    c_val.Init(false);
                    var contract_val = new CharacterContract(4, CharacterContract.CalculateBaseSalary(c_val), WorldInfo.Instance.CurrentDaySinceStartOfTime - UnityEngine.Random.Range(15, 80));
                    var mainhand = DynamicDataManager.Instance.LootManager.GetWeaponForClass(c_val.ClassName, RarityTier.Common);
                    GuildManager.Instance.AddItemToGuildInventory(mainhand);
                    c_val.EquipItem(mainhand);

                    var armor = DynamicDataManager.Instance.LootManager.GetArmorForClass(ArmorTypeEnum.medium, RarityTier.Common);
                    GuildManager.Instance.AddItemToGuildInventory(armor);
                    c_val.EquipItem(armor);

                    GuildManager.Instance.AddNewRecruit(c_val, contract_val);
                    spawnedChar = c_val;
                    break;

            }

            if (spawnedChar != null)
            {
                // ForceLevelUp runs level minus one times, after the recruit has been added. For
                // example, level 3 gives two level-ups, and level 1 or lower gives none.
                for (int i = 1; i < level; i++)
                {
                    spawnedChar.ForceLevelUp();
                }
            }
        }

        [YarnCommand("RecruitNpc")]
        public void RecruitNpc(string npc)
        {
            var npcObj = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(npc);

            // An NPC with no character gets a new Guardian named after it. The Guardian is stored
            // on the NPC, so later calls use the same one.
            if(npcObj != null && npcObj.Character == null)
            {
                npcObj.Character = new Guardian();
                npcObj.Character.Init(false, npcObj.Name, npcObj.LastName);
            }

            if (npcObj != null && npcObj.Character != null)
            {
                // This opens the negotiation screen; the NPC is not added to the guild here.
                GuildManager.Instance.ShowNewRecruitNegotiationsScreen(npcObj.Character);
            }
            else
            {
                Debug.LogError("Tried to recruit an npc but couldn't find any by that name");
            }
        }
    }
}
