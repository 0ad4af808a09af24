/*
 * Describes a secret: its type, its scripted event name and the tilesets it may appear in, keeping
 * the constructor's list reference.
 */
using System.Collections.Generic;
using TIO.Quests;

public class SecretEvent
{
    public SecretTypeEnum Type;

    public string ScriptedEventName = "";
    public List<TileSetType> TilesetsAllowed = new List<TileSetType>();


    public SecretEvent(string scriptedEvent, List<TileSetType> tilesetList, SecretTypeEnum type)
    {
        TilesetsAllowed = tilesetList;
        ScriptedEventName = scriptedEvent;
        Type = type;
    }
}
