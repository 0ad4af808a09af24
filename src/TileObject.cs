/*
 * Holds the saved state of one dungeon map cell: position, visit and scouting flags, events, trap,
 * secret and battle encounters. SaveData and LoadData stream these fields in one fixed order, with
 * presence flags before the optional trap and secret and a count before the encounters. Derived
 * classes such as TilePathObject append their own fields after the base record. SetEventFinished
 * links a tile to its map icon through TioDungeons.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileObject
{
    //serialize the variables below

    public bool occupied;
    public int x;
    public int y;
    public bool isEntrance;
    public GameObject stageObject;
    public bool hasPartyVisitedHere;
    public bool possibleKeyLocation;

    public bool DialoguePlayed = false;

    /// <summary>
    /// Set true by DungeonTileEventIcon.ShowIcon for fortified tiles when a Survivalist is in the
    /// party, and saved and restored with the tile.
    /// </summary>
    public bool wasScouted = false;

    public bool IsEmpty
    {
        get
        {
            // isExit is nullable: a null value fails the == false test, so a tile with a null
            // isExit never counts as empty.
            return (this.scriptedEventName == "" && this.dialogueEventName == "" &&
                this.isEntrance == false && this.isExit == false && this.battleEncounter.Count == 0);
        }
    }

    public bool? isExit = false;
    public bool showScriptedEvents = true;

    public string tilePrefabName = "";

    public TileVisual Visual = TileVisual.LargeHallway;

    public TileTypeClassification tileTypeClassification;

    public TrapObject trap;

    public bool TrapDiscovered = false;

    public List<string> combatRewards = new List<string>();
    public List<BattleEncounter> battleEncounter = new List<BattleEncounter>();

    public string scriptedEventName = "";
    public string dialogueEventName = "";

    public string trapDifficulty = "";

    public TioDungeonSecrets secret;

    public bool isPotentialBattleEncounter;

    public bool potentialShrine;

    public bool isFortified;

    public TileSetType changeTileset = TileSetType.none;

    public bool IsCriticalPath = false;

    public int trapVisited = 0;

    public void SetEventFinished()
    {
        showScriptedEvents = false;
        // Looks up the displayed map tile for this object and marks every active icon on it as
        // finished.
        TioDungeons.Instance.MapManager.GetMapTile(this).EventIcon.MarkAsFinished();
    }

    public virtual void SaveData(ES2Writer writer)
    {
        //save all data in this class below here
        writer.Write(occupied);
        writer.Write(x);
        writer.Write(y);
        writer.Write(isEntrance);
        // .Value throws InvalidOperationException when isExit is null, so isExit must be set
        // before saving.
        writer.Write(isExit.Value);
        writer.Write(possibleKeyLocation);
        writer.Write(hasPartyVisitedHere);
        writer.Write(tilePrefabName);
        writer.Write(Visual);
        writer.Write(DialoguePlayed);
        writer.Write(tileTypeClassification);

        writer.Write(battleEncounter.Count);

        for (int i = 0; i < battleEncounter.Count; i++)
        {
            battleEncounter[i].SaveData(writer);
        }

        writer.Write(scriptedEventName);
        writer.Write(dialogueEventName);

        // The trap is stored by node name, after a flag saying whether one follows, and is
        // resolved again through TrapManager on load.
        writer.Write(trap != null);

        if (trap != null)
        {
            writer.Write(trap.TrapNodeName);
        }

        writer.Write(TrapDiscovered);

        // The secret writes its own fields; LoadData must read the same flag before calling
        // secret.LoadData.
        writer.Write(secret != null);
        if (secret != null)
        {
            secret.SaveData(writer);
        }

        writer.Write(isPotentialBattleEncounter);

        writer.Write(potentialShrine);

        writer.Write(showScriptedEvents);

        writer.Write(wasScouted);

        /**** START DUNGEON 7.0 ****/

        writer.Write(IsCriticalPath);

        writer.Write(isFortified);

        writer.Write(trapVisited);

        writer.Write(trapDifficulty);

        /**** END DUNGEON 7.0 ****/
    }

    public virtual void LoadData(ES2Reader reader)
    {
        //load all data in this class below here
        occupied = reader.Read<bool>();
        x = reader.Read<int>();
        y = reader.Read<int>();
        isEntrance = reader.Read<bool>();
        isExit = reader.Read<bool>();
        possibleKeyLocation = reader.Read<bool>();
        hasPartyVisitedHere = reader.Read<bool>();
        tilePrefabName = reader.Read<string>();
        Visual = reader.Read<TileVisual>();
        DialoguePlayed = reader.Read<bool>();
        tileTypeClassification = reader.Read<TileTypeClassification>();

        int count = reader.Read<int>();

        for (int i = 0; i < count; i++)
        {
            // Each encounter reads its own record, including its own version checks, and is
            // appended to the existing list.
            BattleEncounter tempBattleEncounter = new BattleEncounter();
            tempBattleEncounter.LoadData(reader);
            battleEncounter.Add(tempBattleEncounter);
        }

        scriptedEventName = reader.Read<string>();
        dialogueEventName = reader.Read<string>();

        bool hasTrap = reader.Read<bool>();

        if (hasTrap)
        {
            trap = TIO.Quests.QuestAndDialogueLoader.Instance.TrapManager.GetTrapByName(reader.Read<string>());
        }

        TrapDiscovered = reader.Read<bool>();

        bool hasSecret = reader.Read<bool>();

        if (hasSecret)
        {
            secret = new TioDungeonSecrets();
            
            secret.LoadData(reader);
        }

        isPotentialBattleEncounter = reader.Read<bool>();

        potentialShrine = reader.Read<bool>();

        showScriptedEvents = reader.Read<bool>();

        wasScouted = reader.Read<bool>();

        // Saves older than DungeonUpdate700BuildNumber lack these four fields, so they keep their
        // defaults: false, false, 0 and an empty string.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate700BuildNumber)
        {
            /**** START DUNGEON 7.0 ****/

            IsCriticalPath = reader.Read<bool>();

            isFortified = reader.Read<bool>();

            trapVisited = reader.Read<int>();

            trapDifficulty = reader.Read<string>();

            /**** END DUNGEON 7.0 ****/
        }

        // Any one-character scripted event name turns scripted events off, overriding the value
        // just read.
        if (scriptedEventName != null && scriptedEventName.Length == 1)
        {
            showScriptedEvents = false;
        }
    }
}
