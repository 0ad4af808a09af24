/*
 * A connecting tile between two map tiles that can be locked or blocked, with its own animated
 * path object. InitTilePath records the two endpoints, spawns and places a random path prefab, and
 * attaches a blocked or locked event if the tile has none. It then calls Show, which only plays
 * animations once HasShown is true. Save and load append the path flags to the base tile record,
 * and loading registers the tile in the dungeon grid.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class TilePathObject : TileObject
{
    public bool Locked = false;

    public bool Blocked = false;

    public bool Unpassable = false;

    public TileObject TileA;

    public TileObject TileB;

    public GameObject TilePath;

    public Animator TilePathAnimator;

    public bool HasShown = false;

    public bool LockVisible = false;

    public override void SaveData(ES2Writer writer)
    {
        base.SaveData(writer);
        writer.Write(HasShown);
        writer.Write(Locked);
        writer.Write(Blocked);
        // Endpoints are written as coordinates, so TileA and TileB must be set; LoadData reads
        // them back but discards them.
        writer.Write(new Vector2(TileA.x, TileA.y));
        writer.Write(new Vector2(TileB.x, TileB.y));

        writer.Write(LockVisible);
    }

    public override void LoadData(ES2Reader reader)
    {
        base.LoadData(reader);

        HasShown = reader.Read<bool>();
        Locked = reader.Read<bool>();
        Blocked = reader.Read<bool>();
        reader.Read<Vector2>();
        reader.Read<Vector2>();
        // LockVisible only exists in saves from DungeonUpdate7001BuildNumber on; older saves keep
        // the false default.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate7001BuildNumber)
        {
            LockVisible = reader.Read<bool>();
        }

        // Add ourselves
        TioDungeons.Instance.TileGrid[x, y] = this;
    }

    public void InitTilePath(TileObject a, TileObject b)
    {
        // Blocked and Locked must already be set before this call, since they decide which event
        // is attached below.
        TileA = a;
        TileB = b;

        TilesetDetails currentTileset = TileEngineHelper.Instance.GetTilesetDetails(TioDungeons.Instance.GetTileType());

        List<GameObject> possiblePaths = currentTileset.TilePathPrefabs;

        // Random.Range with ints excludes the upper bound, so any prefab index from 0 to Count-1
        // can be chosen.
        TilePath = GameObject.Instantiate(possiblePaths[UnityEngine.Random.Range(0, possiblePaths.Count)], TioDungeons.Instance.MapManager.MapTransform);

        TilePathAnimator = TilePath.GetComponent<Animator>();

        int xOffset = currentTileset.TileSizeOffsetMapX;
        int yOffset = currentTileset.TileSizeOffsetMapY;

        // Grid coordinates are projected onto a diagonal layout; e.g. x=3, y=1 with offsets 100
        // and 50 gives position (200, 50) and depth 25.
        var mapPosX = Mathf.Round((x + y) * 0.5f * xOffset);
        var mapPosY = Mathf.Round((x - y) * 0.5f * yOffset);

        if (PartyManager.Instance.HasJob(CharacterJobEnum.Picklock))
        {
            LockVisible = true;
        }
        else
        {
            LockVisible = false;
        }

        TilePath.transform.position = new Vector3(mapPosX, mapPosY, mapPosY / 2);

        // VERT or HORT
        TilePath.transform.GetChild(1).gameObject.SetActive(false);
        TilePath.transform.GetChild(2).gameObject.SetActive(false);


        // Endpoints on different rows enable child 2 and mirror child 3 horizontally; endpoints on
        // the same row enable child 1.
        if (TileA.y != TileB.y)
        {
            TilePath.transform.GetChild(2).gameObject.SetActive(true);
            TilePath.transform.GetChild(3).localScale = new
                Vector3(-1f, 1f, 1f);
        }
        else
        {
            TilePath.transform.GetChild(1).gameObject.SetActive(true);
        }

        // Add scripted events only if no event exists
        if (scriptedEventName == null || scriptedEventName == "")
        {
            // add a scripted event here based on path type
            if (Blocked)
            {
                // A blocked tile discovered with no other event now aquires a Blocked path event
                TrapObject trap = TIO.Quests.QuestAndDialogueLoader.Instance.TrapManager.GetTrap(TrapType.BlockedPath);
                // GetTrap can return null, and then the blocked path gets no event.
                if (trap != null)
                {
                    scriptedEventName = trap.TrapNodeName;
                }
            }
            else if (Locked)
            {
                scriptedEventName = ScriptedDialogueSceneManager.Instance.GetRepeatableDoorEventForDungeon();
            }
        }

        // Show does nothing unless HasShown was already true.
        Show(true);
    }

    public static bool IsPathBlocked(TioDungeonTile a, TioDungeonTile b)
    {
        return false;
    }

    public void SetHighlightBlockedPath(bool mouseOver)
    {
        TilePathAnimator.SetBool("BlockedMouseOver", mouseOver);
    }

    public void Show(bool visible)
    {
        if (HasShown)
        {
            // The coroutine runs through SystemsManager because this class is not a MonoBehaviour
            // and cannot start one itself.
            SystemsManager.Instance.StartChildCoroutine(_show(visible));
        }
    }

    // doesnt seem to be working otherwise
    private IEnumerator _show(bool visible)
    {
        yield return new WaitForEndOfFrame();

        if (TilePathAnimator != null)
        {
            TilePathAnimator.SetBool("Show", visible);

            // Only one trigger fires: Blocked wins over Locked, a lock stays hidden unless
            // LockVisible, and a path that is neither plays Open.
            if (Blocked)
            {
                TilePathAnimator.SetTrigger("Blocked");
            }
            else if (Locked)
            {
                if (LockVisible)
                {
                    TilePathAnimator.SetTrigger("Locked");
                }
            }
            else
            {
                TilePathAnimator.SetTrigger("Open");
            }
        }
    }
}
