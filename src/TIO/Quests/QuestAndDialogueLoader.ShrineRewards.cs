/*
 * Handles Yarn dialogue commands and option prompts for shrine visits, party changes, named gear
 * rewards, quest variables about noble houses and scripted-scene effects. Shrine flow:
 * _addShrineRewards sets WaitOnPauseToFinish, fills potentialBuffs and shows an option set whose
 * callback passes the chosen entry to GiveShrineReward, which clears the flag again. The rune flow
 * works the same way: _addShrine_createRuneToucherList lists the alive party, SelectRuneToucher
 * stores the choice in $RuneToucher, and ResetAllPointsRune later reads that index back. Several
 * commands write their results into VariableStorage so later dialogue can read them as
 * $-variables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TinyTween;
using Yarn;
using Yarn.Unity;


namespace TIO.Quests
{
    public partial class QuestAndDialogueLoader : DialogueUIBehaviour {

        #region QuestCommandHandlers
        //separateMembers $param  //Separate a party of all member by index
        [YarnCommand("SeparateUnits")]
        public void SeparateUnits(string param)
        {
            // Keeps only the member at the given index in the active set; for example, index 1 in
            // a three-member party adds members 0 and 2 to TempExcludedPartyMembers. A non-numeric
            // param makes int.Parse throw before anything is changed.
            int index = int.Parse(param);
            var party = PartyManager.Instance.GetCurrentAliveParty();
            for (var i = 0; i < party.Count; i++)
            {
                if (i != index)
                {
                    PartyManager.Instance.TempExcludedPartyMembers.Add(party[i]);
                }
            }
        }


        /// <summary>
        /// Forwards straight to the world map with no arguments.
        /// </summary>
        [YarnCommand("RevealDragate")]
        public void RevealDragate()
        {
            WorldInfo.Instance.WorldMap.RevealDragate();
        }


        /// <summary>
        /// Refunds every unlocked upgrade and all attribute points of the character picked earlier
        /// by SelectRuneToucher.
        /// </summary>
        [YarnCommand("ResetAllPointsRune")]
        public void ResetAllPointsRune()
        {
            // $RuneToucher holds a list index stored by SelectRuneToucher; it is read here against
            // the alive party list that also includes temp members.
            var rt = (int)VariableStorage.GetValue("$RuneToucher").AsNumber;
            var runeTou = PartyManager.Instance.GetCurrentAliveParty(alsoGetTempMembers: true)[rt] as PlayerBaseClass;
            foreach (var skill in runeTou.GetPlayerSkills())
            {
                //Remove the ability
                foreach (var upgrade in skill.UpgradeData.AllUpgrades)
                {
                    // Each unlocked upgrade is relocked and refunded one-for-one, so a skill with
                    // 3 unlocked upgrades returns 3 AbilityUpgradePoints.
                    if (upgrade.Value.IsUnlocked)
                    {
                        upgrade.Value.IsUnlocked = false;
                        runeTou.AbilityUpgradePoints++;
                    }
                }
                // Raises the upgrade data's change notification after the relocking for this
                // skill.
                skill.UpgradeData.StatusChanged();
                // The attribute reset sits inside the skill loop, so it runs once per skill and
                // the total restarts at zero each time.
                var ptotal = 0;
                //Reset all attributes
                for (var at = CharacterEnums.CharacterSubStats.HP; at < CharacterEnums.CharacterSubStats.NUM_STATS; at++)
                {
                    var stats = runeTou.GetSubStat(at);
                    // ResetPoints returns the points taken from that sub-stat, and they are summed
                    // so they can be handed back in one step. The loop covers sub-stats from HP up
                    // to, but not including, NUM_STATS.
                    ptotal += stats.ResetPoints();
                }//Return the point
                runeTou.AttributePointsAvailable += ptotal;
            }
            // The stats UI is refreshed once, after every skill and attribute has been reset.
            CombatEngineTIO.Instance.UpdatePlayerStatsUI(runeTou);
        }


        /// <summary>
        /// Shows a choice of which alive member touches the rune, followed by a decline option, and
        /// blocks the script until SelectRuneToucher clears the wait flag.
        /// </summary>
        private IEnumerator _addShrine_createRuneToucherList()
        {
            Instance.WaitOnPauseToFinish =true;
            var list = new List<string>();
            foreach (var member in PartyManager.Instance.GetCurrentAliveParty())
            {
                // Each option starts with a RuneCharacter tag carrying the member's UNIQUE_ID,
                // followed by the full name.
                list.Add( "[RuneCharacter:"+ member.UNIQUE_ID+"]           "+member.CharacterInfo.FirstLastName);
            }
            // The decline option is added last, so its index equals the party count;
            // SelectRuneToucher relies on this.
            list.Add("Maybe we'll come back to this later.");
            var optionSetContent = new Yarn.Dialogue.OptionSetResult(list,SelectRuneToucher);
            yield return StartCoroutine(RunOptions(optionSetContent.options,optionSetContent.setSelectedOptionDelegate));
        }


        /// <summary>
        /// Receives the index of the option chosen from _addShrine_createRuneToucherList.
        /// </summary>
        private void SelectRuneToucher(int selectedOptionIndex)
        {
            var party = PartyManager.Instance.GetCurrentAliveParty();
            // Any index at or past the party size is the decline option; the dialogue is stopped
            // only while a scripted scene panel is open.
            if (selectedOptionIndex >= party.Count)
            {
                if (GetCurrentScriptedSceneUiPanel() != null)
                {
                    Dialogue.Stop();
                }
            }
            else
            {
                var character = party[selectedOptionIndex];
                VariableStorage.SetValue("$RuneToucherName", new Value(character.CharacterInfo.FirstName));
                // The index is saved so ResetAllPointsRune can find the same character later.
                VariableStorage.SetValue("$RuneToucher", new Value(selectedOptionIndex));
                FModSounds.Instance.PlayOneShot(FModEvents.ShrineApplyBuffPositive);
            }
            // Runs on both branches, releasing the pause set when the option list was built.
            Instance.WaitOnPauseToFinish = false;
        }


        /// <summary>
        /// Builds three shrine blessings: the visited shrine's own effect first, then two random
        /// others, and lets the player choose one.
        /// </summary>
        private IEnumerator _addShrineRewards(string typeOfShrine)
        {
            Instance.WaitOnPauseToFinish = true;
            // potentialBuffs is a field because the selection callbacks index into it after the
            // options are shown.
            potentialBuffs = new List<ShrineData>();
            potentialBuffs.Add(DynamicDataManager.Instance.ShrineData[typeOfShrine]);
            AchievementManager.Instance.VisitShrine(typeOfShrine);
            // The random pool excludes the visited shrine, inactive entries and any type
            // containing "Dymos".
            var pool = new List<ShrineData>(DynamicDataManager.Instance.ShrineData.Values);
            pool.RemoveAll(d => d.Type == typeOfShrine || d.IsActive == false || d.Type.Contains("Dymos"));
            // Also drops every effect already in ActiveShrineEffects, which GiveShrineReward
            // fills, so a blessing already received is not offered again.
            for (var i = 0; i < PartyManager.Instance.ActiveShrineEffects.Count; i++)
            {
                pool.RemoveAll(d => d.Type == PartyManager.Instance.ActiveShrineEffects[i]||
                                    d.IsActive == false || d.Type.Contains("Dymos"));
            }


            // After shuffling, the first two pool entries become options 1 and 2.
            Utility.Shuffle(pool);
            potentialBuffs.Add(pool[0]);
            potentialBuffs.Add(pool[1]);
            // With a Theologian in the party all three descriptions are visible and
            // SelectShrineReward is used.
            if (PartyManager.Instance.HasJob(CharacterJobEnum.Theologian))
            {
                var optionSetContent = new Yarn.Dialogue.OptionSetResult(
                    new List<string> { potentialBuffs[0].Description, potentialBuffs[1].Description, potentialBuffs[2].Description },SelectShrineReward);
                yield return StartCoroutine(RunOptions(optionSetContent.options,optionSetContent.setSelectedOptionDelegate));
            }
            else
            {
                // Otherwise only the visited shrine's effect is described, and the callback prints
                // the chosen description afterwards so a hidden pick is revealed.
                var optionSetContent = new Yarn.Dialogue.OptionSetResult(
                    new List<string> { potentialBuffs[0].Description, "????", "????" },SelectShrineRewardWithDescriptionShown);
                yield return StartCoroutine(RunOptions(optionSetContent.options,optionSetContent.setSelectedOptionDelegate));
            }

        }

        /// <summary>
        /// Used when two options were hidden; shows the picked blessing's description before
        /// applying it.
        /// </summary>
        private void SelectShrineRewardWithDescriptionShown(int selectedOptionIndex)
        {
            var sd = potentialBuffs[selectedOptionIndex];
            InsertTextIntoScriptedEvent("Shrine effect received\n" + sd.Description);
            GiveShrineReward(sd);
        }


        /// <summary>
        /// Used when every option was already described, so it applies the blessing without extra
        /// text.
        /// </summary>
        private void SelectShrineReward(int selectedOptionIndex)
        {
            var sd = potentialBuffs[selectedOptionIndex];
            GiveShrineReward(sd);
        }


        /// <summary>
        /// Records the blessing, applies its effect, announces it, then ends the wait set by
        /// _addShrineRewards and refreshes every alive member's stats UI; printbuff adds a line
        /// with the description.
        /// </summary>
        public void GiveShrineReward(ShrineData shrineData, bool printbuff = false)
        {
            // Recording the type first makes _addShrineRewards exclude it from later random pools.
            PartyManager.Instance.ActiveShrineEffects.Add(shrineData.Type);
            // Handle gained effect
            var reward = shrineData.Reward;
            switch (reward)
            {
                case ShrineReward.doubleProvisions:
                    // Only consumables in the unequipped inventory are doubled; a stack of 3
                    // becomes 6.
                    foreach (var provisions in PartyManager.Instance.InventoryItemsNotEquipped)
                    {
                        if (provisions is ConsumableEquipment)
                        {
                            (provisions as ConsumableEquipment).itenCount *= 2;
                        }
                    }

                    break;

                case ShrineReward.gainRandomResistance:
                    // Lists the nine resist types that can be granted.
                    var pool = new List<ResistType>(new[]
                    {
                        ResistType.CRUSHING, ResistType.DARK, ResistType.EARTH, ResistType.FIRE, ResistType.FROST,
                        ResistType.HOLY,
                        ResistType.LIGHTNING, ResistType.PIERCING, ResistType.SLASHING
                    });
                    // Removes types the party already has, so a repeat grant always gives a new
                    // one.
                    for (var i = 0; i < PartyManager.Instance.PartyTempResist.Count; i++)
                    {
                        pool.RemoveAll(d => d == PartyManager.Instance.PartyTempResist[i]);
                    }

                    // When all nine are already held, nothing is added and no resistance text is
                    // shown.
                    if (pool.Count > 0)
                    {
                        // Unity's integer Random.Range excludes the upper bound, so any remaining
                        // index from 0 to Count-1 can be picked.
                        var resist = pool[UnityEngine.Random.Range(0, pool.Count)];
                        PartyManager.Instance.PartyTempResist.Add(resist);
                        InsertTextIntoScriptedEvent(Resist.GetNameFromEnum(resist)+ " Resistance added");
                    }
                    break;

                case ShrineReward.gainXp:
                    // The XP amount is looked up once and given to every alive member, temp
                    // members included.
                    var xp = (int)PartyManager.Instance.ShrineRewardValue(ShrineReward.gainXp);
                    foreach (var member in PartyManager.Instance.GetCurrentAliveParty(alsoGetTempMembers: true))
                    {
                        member.AddXp(xp, true);
                    }

                    // Also uncovers the dungeon's Reading tiles.
                    TioDungeons.Instance.UncoverTilesByType(TileEventIcon.Reading);
                    break;

                case ShrineReward.healInjuries:
                    foreach (var member in PartyManager.Instance.GetCurrentAliveParty())
                    {
                        member.RemoveAllInjuries();
                        CombatEngineTIO.Instance.UpdatePlayerStatsUI(member);
                    }

                    break;

                case ShrineReward.multiCoin:
                    // The coin on hand is multiplied by the configured value and rounded; for
                    // example 150 coins with a value of 1.5 become 225.
                    var newCoin = Mathf.RoundToInt(
                        PartyManager.Instance.CoinOnHand * PartyManager.Instance.ShrineRewardValue(ShrineReward.multiCoin));
                    PartyManager.Instance.CoinOnHand = newCoin;
                    TioDungeons.Instance.DungeonUi.UpdateText();
                    break;

                case ShrineReward.newEnemies:
                    TioDungeons.Instance.AddRandomNewEncounter(PartyManager.Instance.ShrineRewardValueString(ShrineReward.newEnemies));

                    break;

                case ShrineReward.resetTime:
                    TioDungeons.Instance.MapManager.DungeonTime.ForceSetTime();
                    break;

                case ShrineReward.restoreCharge:
                    // Each currently activated skill of every member, temp members included, gets
                    // one use back.
                    foreach (var member in PartyManager.Instance.GetCurrentAliveParty(alsoGetTempMembers: true))
                    {
                        foreach (var ps in (member as PlayerBaseClass).GetPlayerSkillsCurrentlyActivated())
                        {
                            ps.UpgradeData.GiveNumUses(1);
                        }
                    }

                    break;

                case ShrineReward.restoreHp:
                    foreach (var member in PartyManager.Instance.GetCurrentAliveParty(alsoGetTempMembers: true))
                    {
                        member.HealSelf((int)PartyManager.Instance.ShrineRewardValue(ShrineReward.restoreHp));
                    }

                    break;

                case ShrineReward.restoreMorale:
                    foreach (var member in PartyManager.Instance.GetCurrentAliveParty(alsoGetTempMembers: true))
                    {
                        member.ModifySpirit((int)PartyManager.Instance.ShrineRewardValue(ShrineReward.restoreMorale));
                    }

                    break;

                case ShrineReward.revealLoot:
                    TioDungeons.Instance.UncoverTilesByType(TileEventIcon.Loot);
                    TioDungeons.Instance.UncoverTilesByType(TileEventIcon.WeakLoot);
                    TioDungeons.Instance.UncoverTilesByType(TileEventIcon.LootLocked);
                    break;
            }
            // Runs for every reward type, including one that matches no case above.
            InsertTextIntoScriptedEvent("Received a blessing from " + shrineData.Name + ".");
            if (printbuff)
            {
                InsertTextIntoScriptedEvent("Blessing received : "+shrineData.Description);
            }

            FModSounds.Instance.PlayOneShot(FModEvents.ShrineApplyBuffPositive);
            // Clearing this lets the paused script continue after the reward is applied.
            Instance.WaitOnPauseToFinish = false;
            foreach (var member in PartyManager.Instance.GetCurrentAliveParty())
            {
                CombatEngineTIO.Instance.UpdatePlayerStatsUI(member);
            }
        }
        /// <summary>
        /// Same time reset as the resetTime shrine reward, available as a standalone dialogue
        /// command.
        /// </summary>
        [YarnCommand("ResetDungeonTime")]
        public void ResetDungeonTime()
        {
            TioDungeons.Instance.MapManager.DungeonTime.ForceSetTime();
        }


        /// <summary>
        /// Re-enables the collider on each combat grid obstacle that has one, then lets the script
        /// resume after one frame.
        /// </summary>
        private IEnumerator _reinitstage()
        {
            foreach (var t in FindObjectsOfType<CombatGridObstacle>())
            {
                if (t.collider2D != null)
                {
                    t.collider2D.enabled = true;
                    // Each enabled obstacle is also moved 0.1 units along x.
                    t.transform.position += new Vector3(0.1f, 0, 0);
                }
            }

            // Waiting one frame means ForceScriptToPause is cleared only after the obstacle
            // changes above have been made.
            yield return null;
            ForceScriptToPause = false;
        }

        /// <summary>
        /// Shakes the camera around its starting position for length seconds, or until the scripted
        /// scene panel closes.
        /// </summary>
        private IEnumerator _shakeScreen(float length, float intensity)
        {
            var startTime = Time.time;
            Vector2 camPos = CameraAnimManager.Instance.CameraPosition;

            // Both conditions are checked only between shakes, so the tween already running is
            // finished first.
            while (Time.time - startTime < length&&GetCurrentScriptedSceneUiPanel()!=null)
            {
                // Each target is the start position offset by up to intensity on each axis, so the
                // shake never drifts from where it began.
                var endPos = camPos - new Vector2(
                    UnityEngine.Random.Range(-intensity,
                        intensity), UnityEngine.Random.Range(-intensity, intensity));

                var tw = new Vector3Tween();
                // The duration is proportional to the move distance, 0.005 seconds per unit; a
                // 2-unit move takes 0.01 seconds.
                tw.Start(CameraAnimManager.Instance.CameraPosition, endPos,
                    Vector2.Distance(endPos,camPos)*0.005f, ScaleFuncs.Linear);
                while (tw.State == TweenState.Running)
                {
                    tw.Update(Time.deltaTime);
                    // Tween values are written to the current NPC event's camera position, keeping
                    // the camera's current z.
                    NpcEventManager.Instance.CurrentEvent.CameraPosition =
                        new Vector3(tw.CurrentValue.x, tw.CurrentValue.y, CameraAnimManager.Instance.CameraPosition.z);
                    yield return null;
                }

                // After each tween, CameraAnimManager's position is set to the end value, so the
                // next tween starts from there.
                CameraAnimManager.Instance.CameraPosition = tw.EndValue;
                yield return new WaitForSeconds(0.0075f);
            }
        }

        /// <summary>
        /// Gets named gear of the given tier with an empty type, adds it to the guild inventory and
        /// shows it in the scripted event.
        /// </summary>
        [YarnCommand("GiveNamedGear")]
        public void GiveNamedGear(string tier)
        {
            var item = DynamicDataManager.Instance.LootManager.GetNamedGear(null, "", int.Parse(tier));
            GuildManager.Instance.AddNewItemToGuildInventory(item);
            InsertItemIntoScriptedEvent(item, 1);
        }

        /// <summary>
        /// Same as the one-argument form, but passes the requested type to the loot lookup.
        /// </summary>
        [YarnCommand("GiveNamedGear")]
        public void GiveNamedGear(string tier, string type)
        {
            var item = DynamicDataManager.Instance.LootManager.GetNamedGear(null, type, int.Parse(tier));
            GuildManager.Instance.AddNewItemToGuildInventory(item);
            InsertItemIntoScriptedEvent(item, 1);
        }

        /// <summary>
        /// Picks a non-capital city tied to a visible high-reputation ruler and stores its house,
        /// city, kingdom capital and the capital ruler's house name in dialogue variables.
        /// </summary>
        [YarnCommand("CacheHouseWithHighRepExcludeCapital")]
        public void CacheHouseWithHighRepExcludeCapital(string varId,string varName)
        {
            // Quotes are stripped so the names can be used as Yarn variable names after a "$"
            // prefix.
            varId = varId.Replace("\"", "");
            varName = varName.Replace("\"", "");
            string houseid = "";
            string houseName = "";
            // -9999 acts as the starting minimum so the first visible city's ruler is accepted.
            float highestrep = -9999f;
            string cityid = "";

            CityDetails highrepCity = null;
            var cities = RealmSimManager.Instance.GetCities();

            for (var i = 0; i < cities.Count; i++)
            {
                var cd = cities[i];
                // Uses >=, so on equal reputation a later city replaces the earlier choice.
                if (cd.kingdom.IsVisible && cd.Ruler.GuildReputation.Reputation >= highestrep)
                {
                    highestrep = cd.Ruler.GuildReputation.Reputation;
                    // Within that ruler's faction, the non-capital city with the highest citizen
                    // reputation of the guild is chosen; this starting value is reset for each
                    // qualifying ruler, so the last qualifying ruler's pick wins.
                    var cdHighRep = -9999f;
                    var cities2 = cd.Ruler.Faction.GetCitiesInFaction();
                    foreach (var cd2 in cities2)
                    {
                        if (cd2.kingdom.Capital != cd2)
                        {
                            if (cd2.CitizenReputationOfGuild.Reputation > cdHighRep)
                            {
                                cdHighRep = cd2.CitizenReputationOfGuild.Reputation;
                                highrepCity = cd2;
                            }
                        }
                    }
                }
            }

            // If no faction city qualified, falls back to the first visible city that is not its
            // kingdom's capital.
            if (highrepCity == null)
            {
                foreach (var cd in RealmSimManager.Instance.GetCities())
                {
                    if (cd.kingdom.IsVisible)
                    {
                        if (cd.kingdom.Capital != cd)
                        {
                            highrepCity = cd;
                            break;
                        }
                    }
                }
            }
            
            // The stored values all come from the chosen city, and highestrep is replaced by that
            // city's ruler's reputation.
            highestrep = highrepCity.Ruler.GuildReputation.Reputation;
            houseid = highrepCity.Ruler.UniqueHouseId;
            houseName = highrepCity.Ruler.HouseNameDisplay;
            cityid = highrepCity.UniqueId;

            // The first two names come from the caller; the others are fixed names that other
            // dialogue reads.
            VariableStorage.SetValue("$"+varId,new Value(houseid));
            VariableStorage.SetValue("$"+varName,new Value(houseName));
            VariableStorage.SetValue("$_CityForQuest",new Value(cityid));
            // The capital entries come from the chosen city's kingdom, not from the city itself.
            VariableStorage.SetValue("$_CityForQuestCapital",new Value(highrepCity.kingdom.Capital.UniqueId));
            VariableStorage.SetValue("$CampaignBSWarHouseHighRepCapitalName",new Value(highrepCity.kingdom.Capital.CityNameDisplay));
            VariableStorage.SetValue("$CampaignBSWarHouseHighRepName",new Value(highrepCity.kingdom.Capital.Ruler.HouseNameDisplay));
        }
        /// <summary>
        /// Stores the house ID, house name and city ID of the visible city whose ruler has the
        /// highest guild reputation.
        /// </summary>
        [YarnCommand("CacheHouseWithHighRep")]
        public void CacheHouseWithHighRep(string varId,string varName)
        {
            varId = varId.Replace("\"", "");
            varName = varName.Replace("\"", "");
            string houseid = "";
            string houseName = "";
            float highestrep = -9999f;
            string cityid = "";

            // Uses a strict comparison, so on a tie the earlier city stays; with no visible city
            // the three variables get empty strings.
            foreach (var cd in RealmSimManager.Instance.GetCities())
            {
                if (cd.kingdom.IsVisible)
                {
                    // The comparison and the value stored as highest both use the ruler's guild
                    // reputation.
                    if (cd.Ruler.GuildReputation.Reputation >highestrep)
                    {
                        highestrep = cd.Ruler.GuildReputation.Reputation;
                        houseid = cd.Ruler.UniqueHouseId;
                        houseName = cd.Ruler.HouseNameDisplay;
                        cityid = cd.UniqueId;
                    }
                }
            }

            // The names passed in become "$"-prefixed variables; the city always goes to
            // $_CityForQuest.
            VariableStorage.SetValue("$"+varId,new Value(houseid));
            VariableStorage.SetValue("$"+varName,new Value(houseName));
            VariableStorage.SetValue("$_CityForQuest",new Value(cityid));
        }

        /// <summary>
        /// Rebuilds the characters involved in the open scripted scene from the guild roster and a
        /// comma-separated list of job requests.
        /// </summary>
        [YarnCommand("UpdateConvTalkers")]
        public void UpdateConvTalkers(string properties)
        {
            properties = properties.Replace("\"", "");
            var currentscene = GetCurrentScriptedSceneUiPanel();

            // Does nothing when no scripted scene panel is open.
            if (currentscene != null)
            {
                // Only entries starting with "!" are used; the rest of each such entry is parsed
                // as a job name, for example "!Theologian".
                var _params = properties.Split(',');
                var roster = GuildManager.Instance.GetRoster(true);
                var npcs = new List<BaseClass>();
                foreach (var param in _params)
                {
                    // Entries without "!" are ignored.
                    if (param.StartsWith("!"))
                    {
                        var job = Utility.GetEnumFromString<CharacterJobEnum>(param.Substring(1, param.Length - 1));
                        for (var j = 0; j < roster.Count; j++)
                        {
                            if (roster[j].Job == job)
                            {
                                npcs.Add(roster[j]);
                                // The first roster member with that job is moved to the npc list,
                                // so a repeated job request picks a different member.
                                roster.Remove(roster[j]);
                                break;
                            }
                        }
                    }
                }

                // Remaining roster members come first and the job-matched members are added after
                // them.
                currentscene.ScriptedEventObject.CharactersInvolved = new List<BaseClass>();
                currentscene.ScriptedEventObject.CharactersInvolved.AddRange(roster);
                currentscene.ScriptedEventObject.CharactersInvolved.AddRange(npcs);
            }
        }

        #endregion


        /// <summary>
        /// Starts the InitWhenReady coroutine on this behaviour.
        /// </summary>
        private void Initialize()
        {
            StartCoroutine(InitWhenReady());
        }
    }
}
