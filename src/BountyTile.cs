/*
 * Holds a tile object together with a bounty dungeon event as plain data; both public fields start
 * null.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using UnityEngine.UI;
using TMPro;

public class BountyTile {
    public TileObject Tile;
    public BountyDungeonEvent Event;
}
