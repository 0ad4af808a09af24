/*
 * Drives the dungeon map screen: it builds on-screen tiles from the level's TileObject grid,
 * tracks the party's current and previous tile, moves the party between neighbouring tiles while
 * charging dungeon time, and runs camera, scouting and tile in/out animations as coroutines. The
 * grid interleaves tiles with path cells, so a neighbouring tile sits two cells away with a
 * TilePathObject between them; GetTileInDirection, GetNeighborTiles, GetTilePath and TileDistance
 * rely on this layout. DisplayMap fills Tiles and TilesFromObject on its first call and replays
 * AnimateTilesIn once they exist. IsIdle combines the flags these methods set with outside
 * managers to decide when the player may act. SaveData/LoadData and SavePathsData/LoadPathsData
 * use a fixed order, and PostLoad refreshes tile icons afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using PathCreation;

public class DungeonMapManager
{
    /// <summary>
    /// Duration in seconds of the camera tween FocusOnTile plays when moving to a tile; static, so
    /// shared by every instance.
    /// </summary>
    [ES2NonSerializable]
    public static float MoveToTileTimeLength = .5f;
    private static float ANIM_OUT_OFFSET= 2500;

    /// <summary>
    /// Holds a tile together with its position tween and a start delay; AnimateTilesOut creates a
    /// list of these.
    /// </summary>
    private class TweenTileObj
    {
        public float Delay;
        public TinyTween.Vector3Tween Tween = new TinyTween.Vector3Tween();
        public TioDungeonTile Tile;
    }

    /// <summary>
    /// Set only through SetNewCurrentTile; IsIdle and TryMoveToMapTile read it without a null
    /// check.
    /// </summary>
    [ES2NonSerializable]
    public TioDungeonTile CurrentTile { get; private set; }
    /// <summary>
    /// The tile that was current before the latest SetNewCurrentTile call; stays null until a
    /// second tile becomes current.
    /// </summary>
    [ES2NonSerializable]
    public TioDungeonTile PreviousTile { get; private set; }
    /// <summary>
    /// Filled by LoadPathsData; AnimateTilesIn shows every entry, AnimateTilesOut hides them and
    /// SavePathsData writes them back.
    /// </summary>
    [ES2NonSerializable]
    public List<TilePathObject> TilesPaths = new List<TilePathObject>();
    /// <summary>
    /// Cleared while tiles animate in or out and set again when DisplayMap or AnimateTilesIn
    /// finishes; TryMoveToMapTile and IsIdle both require it.
    /// </summary>
    [ES2NonSerializable]
    public bool IsReadyToMove;
    /// <summary>
    /// True from the start of AnimateTilesOut until its grow coroutine has been started, not until
    /// that coroutine ends; also saved and loaded.
    /// </summary>
    [ES2NonSerializable]
    public bool TilesAnimating;
    [ES2NonSerializable]
    public bool ShowingMap;
    [ES2NonSerializable]
    public Transform MapTransform;
    /// <summary>
    /// The path cell checked by the latest TryMoveToMapTile call, kept even when the move was
    /// refused.
    /// </summary>
    [ES2NonSerializable]
    public TilePathObject LastTilePathAccessed;
    /// <summary>
    /// Written from ShowTilePaths' result in SetNewCurrentTile and read by FocusOnTile to decide on
    /// the blocked-path dialogue; saved and restored with the map state.
    /// </summary>
    [ES2NonSerializable]
    private bool CurrentPathBlocked = false;
    [ES2NonSerializable]
    public LevelData LevelData;
    /// <summary>
    /// Static flag that stops the RunScoutingAnimations loop; GetTileInDirection sets it whenever
    /// it looks across a blocked or locked path, including calls made outside scouting.
    /// </summary>
    [ES2NonSerializable]
    public static bool AbortScouting = false;
    /// <summary>
    /// True only when no scripted event runs, the camera and scouting are still, the map is shown,
    /// party visuals and the time display are not animating, and the current tile has no enabled
    /// battle encounter. It dereferences CurrentTile, so a current tile must be set.
    /// _playDungeonIntroAudio and AnimateTilesIn poll it before music and autosave.
    /// </summary>
    [ES2NonSerializable]
    public bool IsIdle { get {
        return (!ScriptedDialogueSceneManager.Instance.IsEventRunning && IsReadyToMove &&  !IsCamAnimating && ShowingMap && !TioDungeons.Instance.PartyTileVisualsShowing && !DungeonTime.IsAnimating && IsScouting == 0 && CurrentTile.TileObject.battleEncounter.Find(d=>d.battleEnabled)==null); } }

    /// <summary>
    /// Every map tile created by DisplayMap, in the order of its occupiedTiles list; an empty list
    /// tells DisplayMap to build the map.
    /// </summary>
    [ES2NonSerializable]
    private List<TioDungeonTile> Tiles = new List<TioDungeonTile>();
    /// <summary>
    /// Lookup from grid object to its map tile, used by GetTileInDirection and GetMapTile; entries
    /// exist only for objects passed to DisplayMap.
    /// </summary>
    [ES2NonSerializable]
    private Dictionary<TileObject, TioDungeonTile> TilesFromObject = new Dictionary<TileObject, TioDungeonTile>();
    /// <summary>
    /// Tiles kept by SetTileVisible; Update clamps the camera to their extent.
    /// </summary>
    [ES2NonSerializable]
    public List<TioDungeonTile> VisibleTiles = new List<TioDungeonTile>();
    [ES2NonSerializable]
    public DungeonTime DungeonTime { get; private set; }
    /// <summary>
    /// Picked as -1 or 1 in the constructor and persisted through SaveData and LoadData.
    /// </summary>
    [ES2NonSerializable]
    public float MapMultiplierX = 1;
    [ES2NonSerializable]
    public float MapMultiplierY = 1;
    /// <summary>
    /// Updated in SetNewCurrentTile: true when the new tile's world x is greater than the old
    /// one's.
    /// </summary>
    [ES2NonSerializable]
    public bool LastMoveToRight = true;
    [ES2NonSerializable]
    public int CurrentTime { get { return DungeonTime.CurrentTime; } }

    /// <summary>
    /// Tiles whose path preview mark ShowPathToTilePreview turned on, so HidePathToTilePreview can
    /// turn them off again.
    /// </summary>
    [ES2NonSerializable]
    public List<TioDungeonTile> HighlightingTiles = new List<TioDungeonTile>();

    public DungeonMapManager(DungeonTime time)
    {
        this.DungeonTime = time;

        // Needs a scene object named "MapGrid"; GameObject.Find returns null when there is none,
        // and reading transform then throws.
        MapTransform = GameObject.Find("MapGrid").transform;

        // Random.Range with int arguments excludes the upper bound, so it yields 0 or 1 and each
        // multiplier is -1 or 1 with even odds.
        MapMultiplierX = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
        MapMultiplierY = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
    }

    /// <summary>
    /// Set to true by FocusOnTile; while true, moves are refused, Update skips camera clamping and
    /// IsIdle is false.
    /// </summary>
    public bool IsCamAnimating;
    [ES2NonSerializable]
    private int IsScouting = 0;

    [ES2NonSerializable]
    private Vector3 FocusOnPosition;

    [ES2NonSerializable]
    public BountyTile BountyEvent { get; protected set; }

    /// <summary>
    /// Always replaces BountyEvent with a new object; Event may be null when the bounties manager
    /// returns none, and then no tile is picked. When a tile is picked, the event's name is written
    /// into that tile's scriptedEventName.
    /// </summary>
    public void SetBountyEvent()
    {
        BountyEvent = new BountyTile();
        BountyEvent.Event = RealmSimManager.Instance.BountiesManager.DoDungeonEventCheck();

        if (BountyEvent.Event != null)
        {
            BountyEvent.Tile = TioDungeons.Instance.GetRandomTile(true);
            if (BountyEvent.Tile != null)
                BountyEvent.Tile.scriptedEventName = BountyEvent.Event.EventName;
        }
    }

    /// <summary>
    /// Does nothing for a tile already scouted, so a scout and time are spent once per tile.
    /// Otherwise it spends a scout, marks the tile and starts the scouting coroutine; the 3-unit
    /// time advance happens at once while the visuals follow after the coroutine's delays.
    /// </summary>
    public void ScoutTile(TioDungeonTile tile)
    {
        if (!tile.BeenScouted)
        {
            PartyManager.Instance.UseScout();
            FModSounds.Instance.PlayOneShot(FModEvents.LightTorch);
            tile.BeenScouted = true;
            tile.RemoveScoutHint();
            SystemsManager.Instance.StartChildCoroutine(NewRunScoutingAnimations(tile));
            DungeonTime.AdvanceTime(TimeActionEnum.Scouting, 3f);
        }
    }

    public void ShowPathToTilePreview(TioDungeonTile tile)
    {
        // Replaces the list without turning off marks from an earlier preview, so
        // HidePathToTilePreview should run between previews.
        HighlightingTiles = new List<TioDungeonTile>();
        var path = GetTilesToDestination(CurrentTile.TileObject, tile.TileObject, false);
        foreach(var p in path)
        {
            // Entries without a map tile come back null from GetMapTile and are skipped, so only
            // tiles on the route get a mark.
            var t = GetMapTile(p);
            if(t != null)
            {
                t.TilePathPreviewMark.SetActive(true);
                HighlightingTiles.Add(t);
            }
        }
    }

    public void HidePathToTilePreview()
    {
        foreach (var t in HighlightingTiles)
        {
            t.TilePathPreviewMark.SetActive(false);
        }
        HighlightingTiles = new List<TioDungeonTile>();
    }

    /// <summary>
    /// Runs the pathfinder in both directions and keeps the shorter result; on a tie the
    /// end-to-start result wins, which lists cells from end to start. Returns an empty list when
    /// either endpoint is null or the pathfinder throws, in which case only the message is logged.
    /// </summary>
    public List<TileObject> GetTilesToDestination(TileObject start, TileObject end, bool stopAtLocksAndBlocks)
    {
        List<TileObject> list = new List<TileObject>();
        try
        {
            if(start != null && end != null)
            {
                var startToEndPath = Utility.Pathfind(TioDungeons.Instance.TileGrid, new Vector2(start.x, start.y), new Vector2(end.x, end.y), stopAtLocksAndBlocks);
                var endToStartPath = Utility.Pathfind(TioDungeons.Instance.TileGrid, new Vector2(end.x, end.y), new Vector2(start.x, start.y), stopAtLocksAndBlocks);

                // Example: results of 5 and 5 cells pick endToStartPath; 4 and 5 pick
                // startToEndPath.
                if (startToEndPath.Count < endToStartPath.Count)
                    return startToEndPath;
                else
                    return endToStartPath;
            }

        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return list;
    }

    /// <summary>
    /// Hiding removes the tile from VisibleTiles; showing adds it once, so duplicates never build
    /// up, and optionally reveals the paths around it.
    /// </summary>
    public void SetTileVisible(TioDungeonTile tile, bool visible, bool showPathsOffTile)
    {
        if (!visible)
            VisibleTiles.Remove(tile);
        else
        {
            if (!VisibleTiles.Contains(tile))
                VisibleTiles.Add(tile);
            if (showPathsOffTile)
                ShowTilePaths(tile);
        }
    }

    /// <summary>
    /// Collects tiles within twice the given range, measured by TileDistance, that carry no
    /// scripted event, dialogue event or battle encounter; the centre tile itself is included when
    /// it meets those conditions. Example: range 1 becomes 2, so tiles up to a TileDistance of 2
    /// qualify.
    /// </summary>
    public List<TioDungeonTile> GetTilesWithinRange(TioDungeonTile tile, int range)
    {
        range *= 2;
        List<TioDungeonTile> list = new List<TioDungeonTile>();
        foreach (var t in Tiles)
        {
            if (TileDistance(t, tile) <= range && t.TileObject.scriptedEventName == "" && t.TileObject.dialogueEventName == "" && t.TileObject.battleEncounter.Count == 0)
                list.Add(t);
        }
        return list;
    }

    public bool TryMoveToMapTile(TioDungeonTile tile)
    {
        // GetTilePath gives the cell beside the target tile on the side facing the current tile,
        // which is the path crossed by a one-step move.
        LastTilePathAccessed = GetTilePath(tile.TileObject, CurrentTile.TileObject);
        if(LastTilePathAccessed != null)
        {
            // A blocked or locked path refuses the move; when the player could otherwise move, it
            // starts the path's scripted NPC event for the active quest.
            if (LastTilePathAccessed.Blocked || LastTilePathAccessed.Locked)
            {
                if (!IsCamAnimating && IsReadyToMove)
                    NpcEventManager.Instance.StartNpcEvent(QuestEngine.Instance.CurrentlyActiveQuest,LastTilePathAccessed.scriptedEventName);
                return false;
            }
        }

        // Only one-step moves are accepted: the target must be among the four neighbours returned
        // by GetNeighborTiles.
        if (tile != null && !IsCamAnimating && IsReadyToMove && GetNeighborTiles(CurrentTile).Contains(tile))
        {
            // An unvisited tile costs 2 time units and a visited one 1; the resetTime shrine
            // reward lowers this to 1 or 0, and a cost of 0 skips AdvanceTime.
            int time = (tile.TileObject.hasPartyVisitedHere ? 1 : 2);
            SetNewCurrentTile(tile);
            if (PartyManager.Instance.HasShrineReward(ShrineReward.resetTime))
                time--;
            if (time > 0)
                DungeonTime.AdvanceTime(TimeActionEnum.MoveTile, time);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares b against the tile reached from a in each direction, trying left, right, up and
    /// down in that order, with up meaning negative y; returns Directions.None when b is not a
    /// direct neighbour.
    /// </summary>
    private Directions GetTileDirection(TioDungeonTile a, TioDungeonTile b)
    {
        var left = GetTileInDirection(a, -1, 0);
        if (left != null && left == b)
            return Directions.Left;
        var right = GetTileInDirection(a, 1, 0);
        if (right != null && right == b)
            return Directions.Right;
        var up = GetTileInDirection(a, 0, -1);
        if (up != null && up == b)
            return Directions.Up;
        var down = GetTileInDirection(a, 0, 1);
        if (down != null && down == b)
            return Directions.Down;
        return Directions.None;
    }

    /// <summary>
    /// Returns the grid cell one step from a towards b, cast to TilePathObject, which is null when
    /// that cell is not a path. The x difference is checked before y, so for a diagonal b only the
    /// horizontal cell is looked at. Example: a at (4,2), b at (2,2) gives the cell at (3,2).
    /// </summary>
    public TilePathObject GetTilePath(TileObject a, TileObject b)
    {
        if (a == b || a == null || b == null)
            return null;

        if (a.x - b.x > 0)
            return TioDungeons.Instance.TileGrid[a.x - 1, a.y] as TilePathObject;
        if (a.x - b.x < 0)
            return TioDungeons.Instance.TileGrid[a.x + 1, a.y] as TilePathObject;
        if (a.y - b.y < 0)
            return TioDungeons.Instance.TileGrid[a.x, a.y + 1] as TilePathObject;
        if (a.y - b.y > 0)
            return TioDungeons.Instance.TileGrid[a.x, a.y - 1] as TilePathObject;
        return null;
    }

    /// <summary>
    /// Holds IsScouting at 1 for about one second: after half a second it toggles scouting mode,
    /// plays the raven sound and animation and refreshes the tile's connections and scout state.
    /// Because it sets rather than counts, overlapping runs clear the flag when the first one ends.
    /// </summary>
    private IEnumerator NewRunScoutingAnimations(TioDungeonTile tile)
    {
        IsScouting = 1;

        yield return new WaitForSeconds(.5f);

        TioDungeons.Instance.ToggleScoutingMode();

        FModSounds.Instance.PlayOneShot(FModEvents.ScoutingRaven);
        PlayScoutingAnim(tile);
        tile.UpdateConnections(true, true);
        tile.ScoutCheck();

        yield return new WaitForSeconds(.5f);

        IsScouting = 0;
    }

    /// <summary>
    /// Scouts outward from the given tile in the direction away from the current tile, one tile
    /// every 0.4 seconds, for up to the guild's scouting distance. At a dead end it turns onto a
    /// side branch only when exactly one exists, otherwise it stops; AbortScouting also stops it.
    /// </summary>
    private IEnumerator RunScoutingAnimations(TioDungeonTile tile)
    {
        if (tile != null)
        {
            yield return new WaitForSeconds(.5f);

            IsScouting++;
            AbortScouting = false;

            // Neighbouring tiles are two cells apart, so a neighbour east gives (2,0), normalised
            // to (1,0); the int casts below turn that into a one-tile step.
            Vector2 dir = new Vector2(tile.TileObject.x - CurrentTile.TileObject.x, tile.TileObject.y - CurrentTile.TileObject.y);
            dir.Normalize();

            List<TioDungeonTile> tilesToScout = new List<TioDungeonTile>();

            FModSounds.Instance.PlayOneShot(FModEvents.ScoutingTile);
            PlayScoutingAnim(tile);
            tilesToScout.Add(tile);
            tile.UpdateConnections(true, true);
            tile.ScoutCheck();
            int numLeftToScout = GuildManager.Instance.Upgrades.GetScoutingDistance();

            List<TioDungeonTile> tilesFromCenter;
            TioDungeonTile previousTile = tile;
            // The post-decrement runs on every pass, so a pass that only turns the direction also
            // uses up a step. Example: distance 3 with one turn scouts at most two further tiles.
            while (numLeftToScout-- > 0 && !AbortScouting)
            {
                TioDungeonTile t = GetTileInDirection(tilesToScout[tilesToScout.Count - 1], (int)dir.x, (int)dir.y);
                if (t == null)
                {
                    // Index order is up, right, down, left, with null for missing neighbours,
                    // which the 0 to 3 checks below rely on; this call can also set AbortScouting.
                    tilesFromCenter = GetNeighborTiles(tilesToScout[tilesToScout.Count - 1]);
                    // dir is x axis
                    if (dir.x != 0)
                    {

                        // check below tile
                        if (tilesFromCenter[0] == null && tilesFromCenter[2] != null)
                        {
                            dir = new Vector2(0, 1);
                        }
                        // check above tile
                        else if (tilesFromCenter[2] == null && tilesFromCenter[0] != null)
                        {
                            dir = new Vector2(0, -1);
                        } else
                        {
                            break;
                        }
                    }
                    // dir is y axis
                    else if (dir.y != 0)
                    {
                        // check right tile
                        if (tilesFromCenter[3] == null && tilesFromCenter[1] != null)
                        {
                            dir = new Vector2(1, 0);
                        }
                        // check left tile
                        else if (tilesFromCenter[1] == null && tilesFromCenter[3] != null)
                        {
                            dir = new Vector2(-1, 0);
                        } else
                        {
                            break;
                        }
                    }
                } else
                {
                    if (t.TileObject.secret != null)
                    {
                        t.TileObject.secret.DoSearch();
                    }

                    FModSounds.Instance.PlayOneShot(FModEvents.ScoutingTile);
                    PlayScoutingAnim(t);
                    t.EventIcon.ShowIcon(t.TileObject, false);
                    t.UpdateConnections(true, true);
                    t.ScoutCheck();
                    tilesToScout.Add(t);

                    // previousTile follows the chain, so this is the path cell between the newly
                    // scouted tile and the one scouted before it.
                    var path = GetTilePath(t.TileObject, previousTile.TileObject);
                    if (path != null)
                    {
                        if (path.Locked && path.LockVisible)
                        {
                            path.LockVisible = true;
                            path.Show(true);
                        }
                    }

                    previousTile = t;

                    yield return new WaitForSeconds(0.4f);
                }
            }
            IsScouting--;
        }


        // After the 2-second pause the counter is forced to 0, whatever other scouting runs are
        // still counting.
        yield return new WaitForSeconds(2f);
        IsScouting = 0;
    }

    private void PlayScoutingAnim(TioDungeonTile tile)
    {

        // Spawns a new instance of the scouting animation prefab at the tile's world position with
        // no rotation and no parent.
        UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/Dungeons/_Exploration/ScoutingAnimation.prefab", BundleEnum.Dungeons), tile.gameObject.transform.position, Quaternion.identity);

    }

    /// <summary>
    /// On the first call, with no current tile, the camera is snapped to the tile so the map opens
    /// there. Otherwise the old tile is unmarked and kept as PreviousTile. The new tile is then
    /// focused by the FocusOnTile coroutine, which marks it current once the camera arrives, and
    /// its neighbouring paths are shown.
    /// </summary>
    public void SetNewCurrentTile(TioDungeonTile tile)
    {
        if (CurrentTile == null)
        {
            CameraAnimManager.Instance.ForceCameraPositionImmediately(tile.CachedWorldPosition);
            SetParticlesEnabled(true);
        }
        if (CurrentTile != null)
        {
            CurrentTile.SetAsCurrent(false);
            PreviousTile = CurrentTile;
            LastMoveToRight = CurrentTile.transform.position.x < tile.transform.position.x;
        }
        CurrentTile = tile;
        if (CurrentTile != null)
        {
            FocusOnPosition = CurrentTile.CachedWorldPosition;
            SystemsManager.Instance.StartChildCoroutine(FocusOnTile(CurrentTile));
            CurrentTile.UpdateConnections(true, true);
            CurrentPathBlocked = ShowTilePaths(CurrentTile);
        }
    }

    /// <summary>
    /// Reads the four orthogonal cells without a bounds check and keeps only those that are
    /// TilePathObjects, in the order right, left, up, down.
    /// </summary>
    public List<TilePathObject> GetNeighborPaths(TileObject tile)
    {
        List<TilePathObject> paths = new List<TilePathObject>()
        {
            TioDungeons.Instance.TileGrid[(int)tile.x + 1, (int)tile.y] as TilePathObject,
            TioDungeons.Instance.TileGrid[(int)tile.x - 1, (int)tile.y] as TilePathObject,
            TioDungeons.Instance.TileGrid[(int)tile.x, (int)tile.y - 1] as TilePathObject,
            TioDungeons.Instance.TileGrid[(int)tile.x, (int)tile.y + 1] as TilePathObject
        };
        paths.RemoveAll(d => d == null);
        return paths;
    }

    /// <summary>
    /// Marks every adjacent path as shown and displays it, then refreshes the neighbouring tiles;
    /// the first UpdateConnections argument is true only when the tile passed in is the current
    /// tile.
    /// </summary>
    public bool ShowTilePaths(TioDungeonTile tile)
    {
        bool hasBlocking = false;
        foreach (var path in GetNeighborPaths(tile.TileObject))
        {
            path.HasShown = true;
            path.Show(true);
        }

        foreach (var t in GetNeighborTiles(tile))
        {
            if (t != null)
                t.UpdateConnections(CurrentTile == tile, true);
        }

        return hasBlocking;
    }

    /// <summary>
    /// Waits for DungeonTime to stop blocking input both before and after moving the camera, so
    /// time animations finish first. A first visit to an entrance snaps the camera instead of
    /// tweening and hides the party figures if the tile has a scripted event; every other case
    /// shows the figures and tweens over MoveToTileTimeLength seconds.
    /// </summary>
    private IEnumerator FocusOnTile(TioDungeonTile tile)
    {
        IsCamAnimating = true;

        while (DungeonTime.IsBlockingInput())
            yield return null;

        TinyTween.Vector3Tween tween = new TinyTween.Vector3Tween();
        tween.Start(CameraAnimManager.Instance.CameraPosition, tile.CachedWorldPosition, MoveToTileTimeLength);
        FocusOnPosition = tile.CachedWorldPosition;

        if (tile.TileObject.isEntrance && !tile.TileObject.hasPartyVisitedHere)
        {
            CameraAnimManager.Instance.CameraPosition = tile.CachedWorldPosition;
            if (tile.TileObject.scriptedEventName != "")
                TioDungeons.Instance.PartyFigures.gameObject.SetActive(false);
        }
        else
        {
            TioDungeons.Instance.PartyFigures.gameObject.SetActive(true);
            while (tween.State == TinyTween.TweenState.Running)
            {
                tween.Update(Time.deltaTime);
                CameraAnimManager.Instance.CameraPosition = tween.CurrentValue;
                yield return 0;
            }
        }

        while (DungeonTime.IsBlockingInput())
            yield return null;



        // Only after the camera settles does the tile become current and neighbouring hazards,
        // traps and locks get revealed.
        tile.SetAsCurrent(true);
        // With a Pathfinder in the party, adjacent hazard and trap icons are revealed and those
        // tiles count as scouted.
        if (PartyManager.Instance.HasJob(CharacterJobEnum.Pathfinder))
        {
            foreach (var n in GetNeighborTiles(tile))
            {
                if (n != null && n.EventIcon != null)
                {
                    if (n.EventIcon.ActualIcon == TileEventIcon.Hazard || n.EventIcon.ActualIcon == TileEventIcon.Trap)
                    {
                        n.BeenScouted = true;
                        n.EventIcon.ShowIcon(n.TileObject, true);
                    }
                }
            }
        }

        foreach (var p in GetNeighborPaths(tile.TileObject))
        {
            if (p != null && p.Locked)
            {
                p.LockVisible = true;
                p.Show(true);
            }
        }

        // The blocked-path dialogue plays only for a tile whose DialoguePlayed is false, spoken by
        // the first member of the current alive party.
        if (CurrentPathBlocked && !CurrentTile.TileObject.DialoguePlayed)
        {
            EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.BLOCKED_PATH_TILE, PartyManager.Instance.GetCurrentAliveParty(false, true)[0]);
            DynamicDialogueManager.Instance.PlayDialogue();
        }
    }

    /// <summary>
    /// Looks one cell over for a path and two cells over for the tile beyond it; returns null when
    /// the first cell is not a path or the second has no map tile. A blocked or locked path still
    /// returns the tile beyond it and only sets AbortScouting.
    /// </summary>
    public TioDungeonTile GetTileInDirection(TioDungeonTile tile, int x, int y)
    {
        TileObject tileObj = tileInDir(tile, x, y);
        if (tileObj is TilePathObject)
        {
            TilePathObject pathObj = tileObj as TilePathObject;
            if (pathObj.Blocked || pathObj.Locked)
            {
                AbortScouting = true;
            }
            TileObject nextObj = tileInDir(tile, x * 2, y * 2);
            TioDungeonTile nextTile;
            if (nextObj != null && TilesFromObject.TryGetValue(nextObj, out nextTile))
                return nextTile;
        }
        return null;
    }

    /// <summary>
    /// Returns the grid cell at the offset, or null when outside the grid; both resulting
    /// coordinates must be greater than 0 and below the grid's length on that axis.
    /// </summary>
    private TileObject tileInDir(TioDungeonTile tile, int x, int y)
    {
        TioDungeons td = TioDungeons.Instance;
        if (tile.TileObject.x + x > 0 && tile.TileObject.x + x < td.TileGrid.GetLength(0) && tile.TileObject.y + y > 0 && tile.TileObject.y + y < td.TileGrid.GetLength(1))
            return td.TileGrid[tile.TileObject.x + x, tile.TileObject.y + y];
        return null;
    }

    /// <summary>
    /// Always returns four entries in the order up, right, down, left, with null where no tile is
    /// reachable; callers index by position and must skip nulls.
    /// </summary>
    public List<TioDungeonTile> GetNeighborTiles(TioDungeonTile tile)
    {
        var list = new List<TioDungeonTile>();

        TioDungeons td = TioDungeons.Instance;
        TioDungeonTile up = GetTileInDirection(tile, 0, -1),
            right = GetTileInDirection(tile, 1, 0),
            down = GetTileInDirection(tile, 0, 1),
            left = GetTileInDirection(tile, -1, 0);

        if (up != null)
            list.Add(up);
        else
            list.Add(null);
        if (right != null)
            list.Add(right);
        else
            list.Add(null);
        if (down != null)
            list.Add(down);
        else
            list.Add(null);
        if (left != null)
            list.Add(left);
        else
            list.Add(null);
        return list;
    }

    /// <summary>
    /// Returns the first tile in Tiles whose isExit is true, or null when none is.
    /// </summary>
    public TioDungeonTile GetExitTile()
    {
        foreach (TioDungeonTile tile in Tiles)
        {
            if (tile.TileObject.isExit.Value)
                return tile;
        }
        return null;
    }

    public TioDungeonTile GetMapTile(TileObject tile)
    {
        TioDungeonTile t = null;
        // TryGetValue leaves t null when the object has no map tile.
        TilesFromObject.TryGetValue(tile, out t);
        return t;
    }

    /// <summary>
    /// While the camera is not tweening, clamps its position to the area covered by visible tiles,
    /// padded on each side by 35% of the screen width or height. The bounds start at plus or minus
    /// 99999, so with no visible tiles the clamp has no practical effect.
    /// </summary>
    public void Update()
    {
        if (!IsCamAnimating)
        {
            float leftBoundary = 99999, rightBoundary = -99999, topBoundary = -99999, bottomBoundary = 99999;
            foreach (TioDungeonTile tile in VisibleTiles)
            {
                if (tile.transform.position.x < leftBoundary)
                    leftBoundary = tile.transform.position.x - Screen.width * 0.35f;
                if (tile.transform.position.x > rightBoundary)
                    rightBoundary = tile.transform.position.x + Screen.width * 0.35f;
                if (tile.transform.position.y < bottomBoundary)
                    bottomBoundary = tile.transform.position.y - Screen.height * 0.35f;
                if (tile.transform.position.y > topBoundary)
                    topBoundary = tile.transform.position.y + Screen.height * 0.35f;

            }

            Vector3 pos = CameraAnimManager.Instance.CameraPosition;

            pos = new Vector3(Mathf.Min(rightBoundary, Mathf.Max(leftBoundary, pos.x)), Mathf.Min(topBoundary, Mathf.Max(bottomBoundary, pos.y)), pos.z);

            CameraAnimManager.Instance.CameraPosition = pos;
        }
    }

    /// <summary>
    /// Builds the map on its first call: creates a tile object for each occupied grid cell, links
    /// them, picks the start tile whose coordinates match curTile, and opens the map. Later calls,
    /// when Tiles already holds tiles, only replay AnimateTilesIn.
    /// </summary>
    public void DisplayMap(List<TileObject> occupiedTiles, TileObject curTile)
    {
        TioDungeons.Instance.READY_TO_TRANSITION_IN = true;

        if (Tiles == null || Tiles.Count == 0)
        {
            Tiles = new List<TioDungeonTile>();
            TilesetDetails details = TileEngineHelper.Instance.GetTilesetDetails(TioDungeons.Instance.GetTileType());
            int x_offset = details.TileSizeOffsetMapX;
            int y_offset = details.TileSizeOffsetMapY;
            Transform folder = GameObject.Find("MapGrid").transform;
            TioDungeonTile firstTile = null;
            GameObject prefab = Loader.Instance.LoadAsset("Prefabs/Dungeons/_Tiles/MapTileNormal.prefab", BundleEnum.Dungeons);
            int woo = 0;
            foreach (TileObject t in occupiedTiles)
            {
                float x = t.x;
                float y = t.y;
                // Grid to screen is a diagonal projection: x+y runs across and x−y runs up, scaled
                // by half the tileset's map offsets. Example: cell (4,2) with offsets 64 and 32
                // gives x 192 and y 32.
                float roundX = Mathf.Round((x + y) * 0.5f * x_offset);
                float roundY = Mathf.Round((x - y) * 0.5f * y_offset);

                GameObject go = UnityEngine.Object.Instantiate(prefab, folder);

                // Depth is half the screen y, so tiles higher on screen sit further back; the
                // example cell gets z 16.
                go.transform.position = new Vector3(
                    Mathf.Floor(roundX),
                    Mathf.Floor(roundY),
                    roundY / 2);
                TioDungeonTile tile = go.GetComponent<TioDungeonTile>();
                tile.TileObject = t;
                tile.CachedWorldPosition = go.transform.position;
                Tiles.Add(tile);
                TilesFromObject[t] = tile;
                tile.Image.SetAsCriticalPath(t.IsCriticalPath, tile);
                // Connections are drawn here with only the tiles created so far; the second pass
                // below refreshes them once all tiles exist.
                tile.UpdateConnections(false);

                if (curTile.x == t.x && curTile.y == t.y)
                {
                    firstTile = tile;
                    // On level "1x1" the pending load event is moved onto the start tile and
                    // cleared in PartyManager so it plays once.
                    if (LevelData.Options.NameIdentifier == "1x1")
                    {
                        firstTile.TileObject.scriptedEventName = PartyManager.Instance.EventToPlayOnLoad;
                        PartyManager.Instance.EventToPlayOnLoad = "";
                    }
                }

                woo++;
            }

            // This pass runs once every tile is in TilesFromObject, so connection and icon updates
            // can find all neighbours; visited and critical-path tiles lose their fog.
            foreach (TileObject t in occupiedTiles)
            {
                TilesFromObject[t].UpdateConnections(true, true);
                TilesFromObject[t].EventIcon.ShowIcon(t, true);
                if (t.hasPartyVisitedHere || t.IsCriticalPath)
                    TilesFromObject[t].ClearFog();
            }


            // firstTile stays null when no occupied tile matches curTile's coordinates.
            SetNewCurrentTile(firstTile);

            TioDungeons.Instance.SetPartyFiguresPosition(firstTile, true);

            SystemsManager.Instance.StartCoroutine(_playDungeonIntroAudio());

            IsReadyToMove = true;
            ShowingMap = true;
            DungeonTime.SetVisible(true);
            if(CodexDatabase.Instance.recentUnlocked.Count > 0)
            {
                TioDungeons.Instance.ShowRecentCodexMessage(null, Vector2.zero);
            }
        }
        else
        {
            SystemsManager.Instance.StartCoroutine(AnimateTilesIn());
        }
    }

    /// <summary>
    /// After half a second, polls every 0.1 seconds until IsIdle or the world leaves the dungeon
    /// state, then plays the floor text sound and regional music only if still in the dungeon.
    /// </summary>
    private IEnumerator _playDungeonIntroAudio()
    {
        yield return new WaitForSeconds(0.5f);

        while (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !IsIdle)
        {
            yield return new WaitForSeconds(0.1f); //this waits until we are free to explore, so we don't play music over entry DDs or scripted events
        }

        if (GameSceneManager.Instance.CurrentWorldState is WorldState.DUNGEON)
        {
            FModSounds.Instance.PlayOneShot(FModEvents.EnterNewFloorTextUi);
            FModSounds.Instance.PlayRegionalSpecificMusic();
        }
    }

    /// <summary>
    /// Restores the map after AnimateTilesOut: scales every tile back to one, undoing the current
    /// tile's growth from ShowCurTileAnimOut, fades in visible tiles and refocuses the camera. It
    /// then shows all paths, re-enables movement, plays the DISPLAY_MAP dialogue and waits for
    /// IsIdle before autosaving; an object tagged ExpeditionSummary cancels the wait and the
    /// autosave.
    /// </summary>
    public IEnumerator AnimateTilesIn()
    {
        IsReadyToMove = false;
        List<TinyTween.Vector3Tween> tweens = new List<TinyTween.Vector3Tween>();
        List<TioDungeonTile> tempTileList = new List<TioDungeonTile>(Tiles);
        for (int a = 0; a < Tiles.Count; a++)
        {
            Tiles[a].transform.localScale = Vector3.one;
            if (Tiles[a].IsVisible)
                Tiles[a].FadeIn();
        }
        TioDungeons.Instance.SetPartyFiguresPosition(CurrentTile, true);
        SystemsManager.Instance.StartCoroutine(FocusOnTile(CurrentTile));
        while (tweens.Count > 0)
        {
            for (int a = 0; a < tweens.Count; a++)
            {
                TinyTween.Vector3Tween tween = tweens[a];
                if (tween.State != TinyTween.TweenState.Running)
                {
                    tweens.RemoveAt(a);
                    tempTileList.RemoveAt(a--);
                    continue;
                }
                if (tempTileList[a] == null)
                    break;
                tween.Update(Time.deltaTime);
                tempTileList[a].transform.position = tween.CurrentValue;
            }
            yield return null;
        }

        foreach (var path in TilesPaths)
        {
            path.Show(true);
        }
        IsReadyToMove = true;

        if (CodexDatabase.Instance.recentUnlocked.Count > 0)
        {
            TioDungeons.Instance.ShowRecentCodexMessage(null, Vector2.zero);
        }

        foreach (var tile in Tiles)
            tile.UpdateConnections(true, true);
        DungeonTime.SetVisible(true);
        ShowingMap = true;

        // Dialogue, autosave and music are skipped when nobody in the party is alive; icon states
        // are still configured below.
        if (PartyManager.Instance.GetCurrentAliveParty().Count > 0)
        {
            EventManager.Instance.TriggerDynamicDialogueEvent(DialogueTriggerEnum.DISPLAY_MAP, PartyManager.Instance.GetCurrentAliveParty()[0]);
            DynamicDialogueManager.Instance.PlayDialogue();
            bool doAutoSave = true;
            while (!IsIdle)
            {
                if (GameObject.FindGameObjectWithTag("ExpeditionSummary") != null)
                {
                    doAutoSave = false;
                    break;
                }
                yield return null;
            }

            // Autosave and music both require that the game is still in a dungeon.
            if (doAutoSave && !TioDungeons.Instance.NotInADungeon)
                SaveLoadManager.Instance.DoAutoSave(false);
            if (!TioDungeons.Instance.NotInADungeon)
            {
                FModSounds.Instance.PlayRegionalSpecificMusic();
            }
        }

        ConfigureAllIconStates();
    }

    /// <summary>
    /// Half the Manhattan distance between grid coordinates, since neighbouring tiles are two cells
    /// apart; integer division truncates. Example: (2,2) to (6,4) gives (2+4)/2 = 3 tile steps.
    /// </summary>
    public int TileDistance(TioDungeonTile t0, TioDungeonTile t1)
    {
        return (Mathf.Abs(t1.TileObject.y - t0.TileObject.y) + Mathf.Abs(t1.TileObject.x - t0.TileObject.x)) / 2;
    }

    private void SetParticlesEnabled(bool enabled)
    {
    }

    /// <summary>
    /// Hides the map and time display, disables movement, hides every path and removes the current
    /// tile's connections. Inside a dungeon it waits half a second before starting
    /// ShowCurTileAnimOut.
    /// </summary>
    public IEnumerator AnimateTilesOut()
    {
        DungeonTime.SetVisible(false);
        ShowingMap = false;
        IsReadyToMove = false;
        TilesAnimating = true;
        foreach (TilePathObject p in TilesPaths)
        {
            p.Show(false);
        }
        List<TweenTileObj> tweens = new List<TweenTileObj>();
        List<TioDungeonTile> tempTileList = new List<TioDungeonTile>(Tiles);

        tempTileList.Remove(CurrentTile);
        CurrentTile.UpdateConnections(false);

        if (!TioDungeons.Instance.NotInADungeon)
            yield return new WaitForSeconds(.5f);

        SystemsManager.Instance.StartChildCoroutine(ShowCurTileAnimOut());
        TilesAnimating = false;
    }

    /// <summary>
    /// Marks a tile's icon finished when the tile was visited and has encounters, or hides scripted
    /// events, and none of its encounters is still enabled; a tile with showScriptedEvents false
    /// and no encounters therefore counts as finished. Ends by refreshing the cached quest, if any.
    /// </summary>
    private void ConfigureAllIconStates()
    {
        foreach (TioDungeonTile t in Tiles)
        {
            if ((t.TileObject.hasPartyVisitedHere && t.TileObject.battleEncounter.Count > 0) || !t.TileObject.showScriptedEvents)
            {
                bool hasEncounterLeft = false;
                foreach (var e in t.TileObject.battleEncounter)
                {
                    if (e.battleEnabled)
                        hasEncounterLeft = true;
                }
                if(!hasEncounterLeft)
                    t.EventIcon.MarkAsFinished(true);
            }
        }
        if(PartyManager.Instance.CurrentCachedQuest != null)
        {
            EventManager.Instance.TriggerUpdateQuest(PartyManager.Instance.CurrentCachedQuest);
        }
    }

    /// <summary>
    /// Grows the current tile's scale by 3 on every axis over one second with sine ease-in, e.g.
    /// from 1 to 4; AnimateTilesIn later resets it to 1. The transform is captured once, so a later
    /// change of CurrentTile does not redirect it.
    /// </summary>
    private IEnumerator ShowCurTileAnimOut()
    {
        Transform transform = CurrentTile.transform;
        TinyTween.Vector3Tween tween = new TinyTween.Vector3Tween();
        tween.Start(transform.localScale, transform.localScale + new Vector3(3, 3, 3), 1f, TinyTween.ScaleFuncs.SineEaseIn);
        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            transform.localScale = tween.CurrentValue;
            yield return null;
        }
    }

    /// <summary>
    /// Write order must match LoadData exactly: level data, both multipliers, dungeon time, then
    /// the three flags. Paths are written separately by SavePathsData.
    /// </summary>
    public void SaveData(ES2Writer writer)
    {
        LevelData.SaveData(writer);
        writer.Write(MapMultiplierX);
        writer.Write(MapMultiplierY);
        DungeonTime.SaveData(writer);
        writer.Write(TilesAnimating);
        writer.Write(ShowingMap);
        writer.Write(CurrentPathBlocked);
    }

    /// <summary>
    /// The count goes first so LoadPathsData knows how many entries to read.
    /// </summary>
    public void SavePathsData(ES2Writer writer)
    {
        writer.Write(TilesPaths.Count);
        foreach (TilePathObject p in TilesPaths)
        {
            p.SaveData(writer);
        }
    }

    /// <summary>
    /// Creates a fresh LevelData before reading into it and reads in SaveData's order; DungeonTime
    /// must already exist, as set by the constructor.
    /// </summary>
    public void LoadData(ES2Reader reader)
    {
        LevelData = new LevelData();
        LevelData.LoadData(reader);
        MapMultiplierX = reader.Read<float>();
        MapMultiplierY = reader.Read<float>();
        DungeonTime.LoadData(reader);
        TilesAnimating = reader.Read<bool>();
        ShowingMap = reader.Read<bool>();
        CurrentPathBlocked = reader.Read<bool>();
    }

    /// <summary>
    /// Every neighbour of a visited or scouted tile gets its connections and icon refreshed, and is
    /// marked visited when it was visited with encounters or hides scripted events;
    /// ConfigureAllIconStates then decides which icons show as finished.
    /// </summary>
    public void PostLoad()
    {
        foreach (TioDungeonTile tile in Tiles)
        {
            if (tile.TileObject.hasPartyVisitedHere || tile.BeenScouted)
            {
                List<TioDungeonTile> list = GetNeighborTiles(tile);
                foreach (TioDungeonTile t in list)
                {
                    if (t != null)
                    {
                        t.UpdateConnections(true, true);
                        t.EventIcon.ShowIcon(t.TileObject, false);
                        if ((t.TileObject.hasPartyVisitedHere && t.TileObject.battleEncounter.Count > 0) || !t.TileObject.showScriptedEvents)
                        {
                            t.EventIcon.MarkAsVisited();
                        }
                    }
                }
            }
        }
        ConfigureAllIconStates();
    }

    /// <summary>
    /// Appends to TilesPaths without clearing it. Each path is linked to the first two non-null
    /// orthogonal cells, checked left, right, up, down, so a horizontal path joins its left and
    /// right tiles. With fewer than two non-null cells, list[1] throws ArgumentOutOfRangeException.
    /// </summary>
    public void LoadPathsData(ES2Reader reader)
    {
        int x = reader.Read<int>();
        for (int a = 0; a < x; a++)
        {
            TilePathObject p = new TilePathObject();
            p.LoadData(reader);
            TilesPaths.Add(p);
        }
        foreach (TilePathObject p in TilesPaths)
        {
            var list = new List<TileObject>();
            list.Add(TioDungeons.Instance.TileGrid[p.x - 1, p.y]);
            list.Add(TioDungeons.Instance.TileGrid[p.x + 1, p.y]);
            list.Add(TioDungeons.Instance.TileGrid[p.x, p.y - 1]);
            list.Add(TioDungeons.Instance.TileGrid[p.x, p.y + 1]);
            list.RemoveAll(d=>d == null);
            TilePathObject t = p;
            t.InitTilePath(list[0],list[1]);
        }
    }
}
