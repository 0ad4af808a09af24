/*
 * Holds the known trap events per trap type and the state of the trap being resolved: the party
 * members it targets, those who avoided it, and which tools or approaches the party is using. The
 * Using flags and the current tile's trap difficulty feed the dice rolls for disarming, finding
 * traps and mining accidents. TriggerCurrentTrap damages every target not in the avoided list and
 * writes the result into the running scripted event. Each roll draws 0 to 99 and succeeds at or
 * below the chance, so a chance of 50 wins on 51 rolls of 100.
 */
using System;
using System.Collections.Generic;
using TIO.Quests;
using UnityEngine;

public class TrapManager
{
    /// <summary>
    /// Trap events grouped by type; AddTrap fills it and GetTrap draws from it.
    /// </summary>
    Dictionary<TrapType, List<TrapObject>> Traps = new Dictionary<TrapType, List<TrapObject>>();

    //-------------------------------------------------------------------
    public TrapObject CurrentTrap { get; private set; }
    /// <summary>
    /// Members in both lists are spared by TriggerCurrentTrap; AddFailedCurrentTrap takes a member
    /// back out of the avoided list.
    /// </summary>
    public List<BaseClass> AvoidedCurrentTrap = new List<BaseClass>();
    public List<BaseClass> TargetOfCurrentTrap = new List<BaseClass>();

    public bool HasQueuedTrap;
    public bool UsingTime;
    public bool UsingTools;
    public bool UsingKey;
    public bool UsingMiner;
    public bool UsingBlast;

    //-------------------------------------------------------------------
    public TrapObject GetTrapByName(string name)
    {
        foreach(List<TrapObject> tLL in Traps.Values)
        {
            foreach(TrapObject t in tLL)
            {
                if(t.TrapNodeName == name)
                    return t;
            }
        }

        return null;
    }

    //-------------------------------------------------------------------
    public void AddTrap(TrapObject t)
    {
        if(!Traps.ContainsKey(t.Type))
            Traps[t.Type] = new List<TrapObject>();

        Traps[t.Type].Add(t);
    }

    //-------------------------------------------------------------------
    public void AddTargetOfCurrentTrap(BaseClass bc)
    {
        TargetOfCurrentTrap.Add(bc);
    }

    //-------------------------------------------------------------------
    public void AddAvoidedCurrentTrap(BaseClass bc)
    {
        AvoidedCurrentTrap.Add(bc);
    }

    //-------------------------------------------------------------------
    public void AddFailedCurrentTrap(BaseClass bc)
    {
        AvoidedCurrentTrap.Remove(bc);
    }

    //-------------------------------------------------------------------
    public bool AttemptDodgeTrap()
    {
        // Dodging uses exactly the same roll as disarming.
        return AttemptDisarmTrap();
    }

    //-------------------------------------------------------------------
    public bool AvoidMiningAccident()
    {
        // Bonuses stack, e.g. blasting and tools together give 10 + 20 + 70 = 100, a sure success,
        // and the miner alone gives 95.
        int chanceToAvoid = 10;

        if(UsingBlast)
            chanceToAvoid += 20;

        if(UsingTools)
            chanceToAvoid += 70;

        if(UsingMiner)
            chanceToAvoid += 85;

        return UnityEngine.Random.Range(0, 100) <= chanceToAvoid;
    }

    //-------------------------------------------------------------------
    public bool CheckForTraps(string difficulty)
    {
        // A tile with trapVisited above 1, or one already scouted, reports success without a roll.
        if (TioDungeons.Instance.MapManager.CurrentTile.TileObject.trapVisited > 1 ||
            TioDungeons.Instance.MapManager.CurrentTile.TileObject.wasScouted)
            return true;

        // Hazard events override the difficulty table with 85 if the party has a Picklock and 20
        // if not; this needs a current scripted scene panel.
        bool HasPicklock = PartyManager.Instance.HasJob(CharacterJobEnum.Picklock);

        //Overwrite to this specific instance
        if (QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel().ScriptedEventObject.EventIcon == TileEventIcon.Hazard)
            return UnityEngine.Random.Range(0, 100) <= (HasPicklock ? 85 : 20);

        int chancetodisarm = 50; // Normal difficulty set to 50 unless they have picklock then it is 90.

        // Unknown difficulty strings keep the default 50, e.g. "medium" is not listed here and
        // rolls at 50 even with a Picklock.
        switch (difficulty)
        {
            case "easy":
                chancetodisarm = HasPicklock ? 100 : 70;
                break;
            case "normal":
                chancetodisarm = HasPicklock ? 90 : 50;
                break;
            case "hard":
                chancetodisarm = HasPicklock ? 80 : 40;
                break;
            default: //just handle all unknown cases as a Normal difficulty with no Picklock
                break;

        }

        return UnityEngine.Random.Range(0, 100) <= chancetodisarm;
    }

    //-------------------------------------------------------------------
    public bool AttemptDisarmTrap()
    {
        int rand = UnityEngine.Random.Range(0, 100);

        int chanceToDisarm = 50;

        bool HasPicklock = PartyManager.Instance.HasJob(CharacterJobEnum.Picklock);

        // An empty difficulty is written back to the tile as hazard, so later rolls on this tile
        // also use the hazard row.
        if (TioDungeons.Instance.MapManager.CurrentTile.TileObject.trapDifficulty == "")
        {   // If no trap difficulty is set, assume it is a quest hazard and set the difficulty to hazard instead.
            TioDungeons.Instance.MapManager.CurrentTile.TileObject.trapDifficulty = "hazard";
        }


        // Tools give 100 at any difficulty; otherwise UsingTime matters only for hazards, raising
        // 30 to 90, or 85 to 100 with a Picklock.
        if (UsingTools)
        {
            chanceToDisarm = 100;
        }
        else
        {
            switch (TioDungeons.Instance.MapManager.CurrentTile.TileObject.trapDifficulty)
            {
                case "hazard":
                    chanceToDisarm = UsingTime ? (HasPicklock ? 100 : 90) : (HasPicklock ? 85 : 30);
                    break;
                case "easy":
                    chanceToDisarm = HasPicklock ? 100 : 50; // Just incase Easy Traps can be avoided at 100% I'm not sure if this works or not since it goes through DodgeTrap
                    break;
                case "medium":
                    chanceToDisarm = HasPicklock ? 90 : 30; // Medium Traps are at 30 unless they have Picklock
                    break;
                case "hard":
                    chanceToDisarm = HasPicklock ? 90 : 30; // Hard Traps are at 30 unless they have Picklock
                    break;
                default:
                    break;
            }
        }

        // A ProblemSolver among the living party adds 15 once, however many members have the
        // trait, so 90 becomes 105.
        foreach (BaseClass b in PartyManager.Instance.GetCurrentAliveParty(false, true))
        {
            if (b.HasTrait(CharacterTrait.ProblemSolver))
            {
                chanceToDisarm += 15;
                break;
            }
        }

        Debug.Log("In order to disarm we need to roll under " + chanceToDisarm + " and we rolled a " + rand);
        return rand <= chanceToDisarm;
    }

    //-------------------------------------------------------------------
    public string GetDisarmReactionCurrentTrap()
    {
        return "";
    }

    //-------------------------------------------------------------------
    private BaseClass CachedCharacterToDoDisarm;
    /// <summary>
    /// Picks the first member of TargetOfCurrentTrap, caches it, and gives the dialogue its index
    /// among the event's involved characters and its first name as Yarn variables; with no targets
    /// it returns null and sets no variables.
    /// </summary>
    public BaseClass GetCharacterBestChanceToDisarmCurTrap()
    {
        BaseClass b = null; //getcharacterbestchanceatdisarmingthetrap
        
        foreach(BaseClass bc in TargetOfCurrentTrap)
        {
            if(b == null)
                b = bc;
        }

        ScriptedSceneUiPanel curScreen = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();

        CachedCharacterToDoDisarm = b;

        if (b != null)
        {
            // If the character is not among CharactersInvolved, $CharacterWithAttribute keeps its
            // previous value.
            for (int j = 0; j < curScreen.ScriptedEventObject.CharactersInvolved.Count; j++)
            {
                if (curScreen.ScriptedEventObject.CharactersInvolved[j] == CachedCharacterToDoDisarm)
                {
                    QuestAndDialogueLoader.Instance.SetVariable("$CharacterWithAttribute", new Yarn.Value(j));
                    break;
                }
            }

            QuestAndDialogueLoader.Instance.SetVariable("$CharacterWithAttributeName", new Yarn.Value(CachedCharacterToDoDisarm.CharacterInfo.FirstName));
            QuestAndDialogueLoader.Instance.SetVariable("$DisarmCharacter", new Yarn.Value(CachedCharacterToDoDisarm.CharacterInfo.FirstName));
        }

        return b;
    }

    //-------------------------------------------------------------------
    public void TriggerCurrentTrap(int dmg)
    {
        string DamageString = "";

        bool DeadlyContraptions = TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.DEADLY_CONTRAPTIONS);
        bool InjuryProne = TioDungeons.Instance.MapManager.DungeonTime.HasTimeMod(TimePartyModEnum.INJURY_PRONE);

        // With no chosen targets, the whole living party is hit and earlier avoidances are
        // discarded.
        if (TargetOfCurrentTrap.Count == 0)
        {
            TargetOfCurrentTrap = new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false, false));
            AvoidedCurrentTrap = new List<BaseClass>();
        }

        float injuryModifier = 1.0f;
        if(PartyManager.Instance.HasDungeonMod(DungeonModsEnum.DeadlyTraps))
            injuryModifier = PartyManager.Instance.GetDungeonMod(DungeonModsEnum.DeadlyTraps).Value;

        for (int i = 0; i < TargetOfCurrentTrap.Count; i++)
        {
            if (!AvoidedCurrentTrap.Contains(TargetOfCurrentTrap[i]))
            {
                // Damage is worked out per target: e.g. dmg 10 with a DeadlyTraps value of 1.5
                // rounds to 15, then DEADLY_CONTRAPTIONS doubles it to 30.
                int damage = Mathf.RoundToInt((float)dmg * injuryModifier);     // Potential amplification of damage due to traps mod
                // Injury chance is 30, or 80 with INJURY_PRONE, rolled separately for each target.
                int chanceToInjure = 30;

                if (DeadlyContraptions) damage *= 2;
                if (InjuryProne) chanceToInjure += 50;

                if (UnityEngine.Random.Range(0, 100) <= chanceToInjure)
                {
                    TargetOfCurrentTrap[i].ApplyRandomInjuryToBodyPart(false);
                    if (PartyManager.Instance.HasJob(CharacterJobEnum.FieldMedic))
                    {   // Advanced Trap Handling - if the party has a Field Medic, injured targets receive bandages.
                        TargetOfCurrentTrap[i].ApplyBandage(false);
                    }
                }

                float actDmgDone = TargetOfCurrentTrap[i].ModifyHP(-damage, false);

                CombatEngineTIO.Instance.GetPlayerStatsUI(TargetOfCurrentTrap[i])?.OnTakeDamage();
                CombatEngineTIO.Instance.UpdatePlayerStatsUI(TargetOfCurrentTrap[i]);

                // Only targets whose ModifyHP result is above zero get a line in the text.
                if (actDmgDone > 0f)
                {
                    DamageString += TargetOfCurrentTrap[i].CharacterInfo.FirstLastName + " lost " + actDmgDone + "HP";

                    if (i < TargetOfCurrentTrap.Count - 1)
                        DamageString += "\n";
                }
            }
        }

        // The text is inserted even when empty, e.g. when every target avoided the trap.
        QuestAndDialogueLoader.Instance.InsertTextIntoScriptedEvent(DamageString);
    }

    //-------------------------------------------------------------------
    public TrapObject GetTrap(TrapType type)
    {
        // The type must have been added through AddTrap, or the dictionary lookup throws; temp is
        // the stored list itself, so unusable events are removed from Traps for good.
        List<TrapObject> temp = Traps[type];
        for (int i = 0; i < temp.Count; i++)
        {
            if (!ScriptedDialogueSceneManager.Instance.CheckIfEventIsUsable(ScriptedDialogueSceneManager.Instance.GetScriptedEventInfo(temp[i].TrapNodeName)))
            {
                // i-- keeps the index on the element that slid into the removed slot.
                temp.RemoveAt(i--);
            }
        }

        if (temp.Count > 0)
        {
            // Returns one usable event at random, or null when none remain.
            return temp[UnityEngine.Random.Range(0, temp.Count)];
        }

        return null;
    }
}
