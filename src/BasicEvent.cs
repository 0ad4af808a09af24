/*
 * Stages a scripted dialogue event's NPCs on the combat grid. When the dialogue panel closes, it
 * either turns the in-combat NPCs into a battle or tears the scene down and returns to the dungeon
 * tile view. AddNPC spawns each NPC onto a cell and appends it to NPCs, while
 * NPCIndexesNotInCombat lists the indexes of NPCs left out of any fight, so the two lists must
 * stay aligned by index. StartEncounter subscribes DialogueClosed, which runs _startCombat when at
 * least one NPC is in combat. _startCombat builds a BattleEncounter and a CombatEncounter from
 * those NPCs plus the events and music stored by the setters. DelayUntilCombatStart then moves the
 * real enemies onto the placeholder NPCs' cells and destroys the placeholders.
 */
#pragma warning disable 414
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TIO.Quests;
using UnityEngine;

using Random = UnityEngine.Random;

public class BasicEvent : MonoBehaviour
{
    public GameObject[] Characters;

    /// <summary>
    /// Every spawned NPC, in spawn order. Entries are destroyed but never removed, so an index
    /// keeps naming the same NPC, and the Unity null check is how later loops skip destroyed ones.
    /// </summary>
    protected List<GameObject>  NPCs = new List<GameObject>();
    /// <summary>
    /// Indexes into NPCs of NPCs that take no part in the fight. SetNpcInCombat keeps it free of
    /// duplicates, which DialogueClosed relies on when it compares its count with NPCs.Count.
    /// </summary>
    protected List<int>         NPCIndexesNotInCombat = new List<int>();

    public bool UpdateCamera;

    public string ScriptedEventToRun = "";

    public bool UseEventDefinedEnemies;
    public int  UpFrontOverride;
    public int  ExtraEncounterPoints; 
    public CombatGroupEnemyData EnemyEncounterData;

    /// <summary>
    /// FModEvents.Count marks that no battle music was chosen; _startCombat calls SetMusic only
    /// when some other value was set.
    /// </summary>
    private FModEvents mMusicForBattle = FModEvents.Count;

    /// <summary>
    /// Event names stored by the setters below and copied onto the CombatEncounter when
    /// _startCombat builds it; they stay empty strings when never set.
    /// </summary>
    private string mPostBattleEventToRun = "";
    private string mPostBattleLossEventToRun = "";
    private string mOnLastEnemyKilledEvent = "";

    /// <summary>
    /// Adds or removes the index from the not-in-combat list, so calling it twice with the same
    /// flag changes nothing.
    /// </summary>
    public void SetNpcInCombat(int index, bool isEnabled)
    {
        if(isEnabled)
        {
            if (NPCIndexesNotInCombat.Contains(index))
            {
                NPCIndexesNotInCombat.Remove(index);
            }
        }
        else
        {
            if (!NPCIndexesNotInCombat.Contains(index))
            {
                NPCIndexesNotInCombat.Add(index);
            }
        }
    }

    public Vector3  CameraPosition   = Vector3.zero;
    public float    EncounterPointPercentage = 1.0f;
    public bool     AllowReinforcements = true;

    public bool     SpecifiedLocations;
    /// <summary>
    /// Static flag raised while _startCombat sets up a battle; in this class it is lowered only in
    /// DelayUntilCombatStart's specified-locations branch.
    /// </summary>
    public static bool IsEventSettingUpCombat;

    /// <summary>
    /// Used for the battle only when EnemyEncounterData is null, and then handed to the encounter
    /// as the same list rather than a copy.
    /// </summary>
    public List<string> loot = new List<string>();


    /// <summary>
    /// Spawns the named NPC, places it on a cell near the spawn point and gives it an enemy or
    /// character class. Returns its stage object, or null when NpcEventManager could not create it.
    /// posAroundHexNum picks one of five spots around the anchor cell and pushes further out for
    /// every five, and posRemovedFromCenterNum adds to that distance.
    /// </summary>
    public BaseUnitStageObject AddNPC(string npc, bool isActiveInCombat, int posAroundHexNum, int posRemovedFromCenterNum, bool startVisible=true)
    {
        Debug.Log("AddNPC" + npc);
        GameObject ae = NpcEventManager.Instance.CreateNpc(npc);
        if (ae!=null)
        {
            ae.transform.SetParent(GameObject.FindGameObjectWithTag("DungeonFloor").transform, false);

            if (!isActiveInCombat)
            {
                // Recorded before the Add, so NPCs.Count is exactly the index the new NPC is about
                // to take.
                NPCIndexesNotInCombat.Add(NPCs.Count);
            }
            NPCs.Add(ae);
            ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent.Add(ae);
            Vector3 pos = Vector3.zero;
            // A child named NPC0, NPC1 and so on under the tile's spawn location fixes that NPC's
            // anchor; finding one also marks the whole event as using specified locations.
            Transform sl = TioDungeons.Instance.CurrentCombatTile.SpawnLocation.Find("NPC"+(NPCs.Count-1).ToString());
            float multiplier = 1.0f;
            if (sl != null)
            {
                SpecifiedLocations = true;
                pos = sl.position;
            }
            else
            {
                // Without a named spot the anchor depends on which side combat starts on, and
                // multiplier mirrors every x offset below for the other side.
                multiplier = CombatEngineTIO.Instance.StartCombatOnLeft ? 1 : -1;
                pos = (CombatEngineTIO.Instance.StartCombatOnLeft ? TioDungeons.Instance.CurrentCombatTile.SpawnLocationAlt.position : TioDungeons.Instance.CurrentCombatTile.SpawnLocation.position);
            }

            // The anchor is snapped to a cell first, so the offsets below are measured in cell
            // widths from a real cell centre.
            Cell cell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(pos, false);
            pos = cell.transform.position;
            // Lets spread 5 npcs around the hex
            int spotAroundHex = posAroundHexNum % 5;
            // Example: posAroundHexNum 7 with posRemovedFromCenterNum 1 gives spot 2 and distance
            // 1 + 7/5 = 2, so case 2 adds (W·m, W), where W is the cell width and m the
            // multiplier.
            int distFromCenter = posRemovedFromCenterNum + (posAroundHexNum / 5);
            switch (spotAroundHex)
            {
                case 0:
                    pos += new Vector3((CellGrid.WIDTH_OF_CELL * 0.5f) * distFromCenter * multiplier, -(CellGrid.WIDTH_OF_CELL * 0.5f) * distFromCenter, 0);
                    break;

                case 1:
                    pos += new Vector3((CellGrid.WIDTH_OF_CELL) * distFromCenter * multiplier, 0.0f, 0);
                    break;
        
                case 2:
                    pos += new Vector3((CellGrid.WIDTH_OF_CELL * 0.5f) * distFromCenter * multiplier, (CellGrid.WIDTH_OF_CELL * 0.5f) * distFromCenter, 0);
                    break;

                case 3:
                    pos += new Vector3(-(CellGrid.WIDTH_OF_CELL * 0.5f) * distFromCenter * multiplier, (CellGrid.WIDTH_OF_CELL * 0.5f) * distFromCenter, 0);
                    break;

                case 4:
                    pos += new Vector3(-CellGrid.WIDTH_OF_CELL    * distFromCenter * multiplier, 0.0f, 0);
                    break;

                case 5:
                    pos += new Vector3(-(CellGrid.WIDTH_OF_CELL * 0.5f) * distFromCenter * multiplier, -(CellGrid.WIDTH_OF_CELL * 0.5f) * distFromCenter, 0);
                    break;

            }
            // The offset point is snapped again, so the NPC ends on a grid cell and is registered
            // as that cell's occupant.
            Cell slCell = CombatEngineTIO.Instance.CellGrid.GetClosestCellToPosition(pos);

            BaseUnitStageObject so = ae.GetComponent<BaseUnitStageObject>();
            slCell.SetOccupiedObject(so);
            so.Cell = slCell;
            if (startVisible)
            {
                so.transform.position = slCell.transform.position + new Vector3(0, 1, 0);
            }
            else
            {
                // Hidden NPCs are parked far off-screen but still hold their cell, which
                // _startCombat relies on when it adds extra enemies this way.
                so.transform.position = new Vector3(-9999, -9999, 0);
            }
            // The flag is true when the party leader stands at a greater x than the NPC.
            so.SetFacing((PartyManager.Instance.GetLeader().StageObject.transform.position.x > so.transform.position.x));

            if (so is BaseEnemyStageObject)
            {
                BaseEnemy be = Utility.AddEnemyToObject(so, (so as BaseEnemyStageObject).EnemyId, true, EnemyVariantType.Normal, false);

                // An asterisk anywhere in the name marks the enemy as Elite; the name is passed to
                // CreateNpc unchanged.
                if (npc.Contains("*"))
                {
                    be.Variant = EnemyVariantType.Elite;
                }

            }
            else
            { 
                Utility.AddCharacterToObject(so, npc);
            }

            return so;
        }

        Debug.LogWarning("Tried making an npc but it didnt work | " + npc);
        return null;
    }

    public void Update()
    {
    }


    public void SetMusicForBattle(FModEvents music)
    {
        mMusicForBattle = music;
        // Any music whose enum name contains boss, in any letter case, flags the encounter as a
        // boss fight; every other value clears the flag.
        if (mMusicForBattle.ToString().ToLowerInvariant().Contains("boss"))
        {
            CombatEngineTIO.Instance.IsBossEncounter = true;
        }
        else
        {
            CombatEngineTIO.Instance.IsBossEncounter = false;
        }
    }
    public void SetPostBattleEvent(string eventName)
    {
        mPostBattleEventToRun = eventName;
    }
    
    public void SetPostBattleLossEvent(string eventName)
    {
        mPostBattleLossEventToRun = eventName;
    }

    /// <summary>
    /// Stored for the encounter _startCombat will build, and also pushed straight away to an
    /// encounter that is already running.
    /// </summary>
    public void SetOnLastEnemyKilledEvent(string eventName)
    {
        mOnLastEnemyKilledEvent = eventName;

        if (CombatEngineTIO.Instance.CurrentCombatEncounter != null)
        {
            CombatEngineTIO.Instance.CurrentCombatEncounter.OnLastEnemyKilled = eventName;
        }
    }

	/// <summary>
	/// Hooks DialogueClosed to the scripted scene panel closing, stops the alive party's movement
	/// animation by zeroing Speed, and starts ReadyToShow.
	/// </summary>
	public void StartEncounter(CachedQuest quest)
    {
        EventManager.Instance.OnScriptedSceneUiPanelClose += DialogueClosed;
        IList<BaseClass> party = PartyManager.Instance.GetCurrentAliveParty(false, true);
        for (int i = 0; i < party.Count; i++)
        {
            party[i].SetAnimFloat("Speed", 0);
        }
        SystemsManager.Instance.StartChildCoroutine(ReadyToShow());
    }


    /// <summary>
    /// Coroutine that waits for the combat tile, its stage object and a finished cell grid, then
    /// builds and triggers the battle.
    /// </summary>
    private IEnumerator _startCombat()
    {
        IsEventSettingUpCombat = true;
        while (TioDungeons.Instance.CurrentCombatTile == null || TioDungeons.Instance.CurrentCombatTile.gameObject == null)
        {
            yield return null;
        }

        while (TioDungeons.Instance.MapManager.CurrentTile.TileObject.stageObject == null)
        {
            yield return null;
        }

        if (CombatEngineTIO.Instance.CellGrid.IsSettingUpGrid)
        {
            while (!CombatEngineTIO.Instance.CellGrid.IsCellGridSetup)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }

        // Polls every 0.05 seconds until the cell grid reports it is set up.
        while (!CombatEngineTIO.Instance.CellGrid.IsCellGridSetup)
        {
            yield return new WaitForSeconds(0.05f);
        }
        
        bool onLeftSide = CombatEngineTIO.Instance.StartCombatOnLeft;

		BattleEncounter ec = new BattleEncounter();
        // Loot is copied from EnemyEncounterData when present; otherwise the event's own list is
        // shared.
        if(EnemyEncounterData != null)
        {
            ec.loot = new List<string>(EnemyEncounterData.loot);
        }
        else if (loot != null)
        {
            ec.loot = loot;
        }
        // In-combat NPCs become enemy ids in NPC order, and each must carry a
        // BaseEnemyStageObject. NPCs left out of combat are destroyed here.
        for (int i = 0; i < NPCs.Count; i++)
		{
            if(NPCs[i] != null)
            {
                if (!NPCIndexesNotInCombat.Contains(i))
                {
                    BaseEnemy be = NPCs[i].GetComponent<BaseEnemyStageObject>().CharacterClass as BaseEnemy;
                    EnemyIds eId = NPCs[i].GetComponent<BaseEnemyStageObject>().EnemyId;
                    ec.AddEnemyId(eId, be.Variant);
                }
                else
                {
                    Destroy(NPCs[i]);
                }
            }
		}
        // Registers the battle on the current combat tile's object.
        TioDungeons.Instance.CurrentCombatTile.mTileObject.battleEncounter.Add(ec);

        GameObject combatGo = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/CodeObjects/CombatEncounter.prefab"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        combatGo.transform.parent = GameObject.Find("CombatEncounters").transform;


		CombatEncounter encounter = combatGo.GetComponent<CombatEncounter>();
        encounter.EncounterPointPercentage = EncounterPointPercentage;
        encounter.AllowReinforcements = AllowReinforcements;
        encounter.UpFrontOverride = UpFrontOverride;
        encounter.ExtraEncounterPoints = ExtraEncounterPoints;
        if (mMusicForBattle != FModEvents.Count)
        {
            encounter.SetMusic(mMusicForBattle);
        }
        encounter.OnLastEnemyKilled = mOnLastEnemyKilledEvent;
        encounter.PostBattleEvent = mPostBattleEventToRun;
        encounter.PostBattleLossEvent = mPostBattleLossEventToRun;

        // The override is consumed and reset here, so it affects only this one encounter.
        encounter.CustomEnemyPositions = !QuestAndDialogueLoader.Instance.OverrideDontUseCustomPosition;
        QuestAndDialogueLoader.Instance.OverrideDontUseCustomPosition = false;

        // SetBattle takes ec by reference and may append enemies. Each appended id gets a hidden,
        // in-combat NPC at distance 1, so NPCs gains one entry per extra enemy. Example: 3 ids
        // before and 5 after adds NPCs for ids 3 and 4.
        int origEnemyCount = ec.EnemyIds.Count;
        encounter.SetBattle(ref ec, UseEventDefinedEnemies);
        for (int i = origEnemyCount; i < ec.EnemyIds.Count; i++)
        {
            AddNPC(ec.EnemyIds[i].ToString(), true, 0, 1, false);
        }
        
        // Frees every placeholder's cell so the real enemies can occupy those cells later.
        for (int i = 0; i < NPCs.Count; i++)
		{
            if (NPCs[i] != null)
            {
                NPCs[i].GetComponent<BaseUnitStageObject>().Cell.SetOccupiedObject(null);
            }
        }

        foreach (BaseEnemy enemy in encounter.mEnemies)
        {
            enemy.SkipAwakeningSound = true;
        }

        // Combat starts on the side read before the encounter was built; DelayUntilCombatStart
        // then swaps the enemies onto the placeholders.
        encounter.ManuallyTriggerCombat(onLeftSide, true, true);
        SystemsManager.Instance.StartChildCoroutine(DelayUntilCombatStart(encounter));
    }

    /// <summary>
    /// Unsubscribes itself first, so it runs once per StartEncounter. It does nothing during
    /// shutdown or save loading, and any exception is logged by message only.
    /// </summary>
    protected void DialogueClosed()
    {
        try
        {
            EventManager.Instance.OnScriptedSceneUiPanelClose -= DialogueClosed;
            if (!Boot.IsShuttingDown)
            {
                if (!SaveLoadManager.ARE_WE_LOADING)
                {
                    UpdateCamera = false;

                    // The counts differ only when at least one NPC is in combat; otherwise the
                    // scene is torn down with no battle.
                    if (NPCs.Count != NPCIndexesNotInCombat.Count)
                    {
                        StartCoroutine(_startCombat());
                    }
                    else
                    {
                        DestroyNPCObjects();
                        // When the event has enemies, only the flag is cleared and the return to
                        // the tile view is skipped.
                        if (QuestAndDialogueLoader.Instance.EventHasEnemies)
                        {
                            QuestAndDialogueLoader.Instance.EventHasEnemies = false;
                        }
                        else if (!TioDungeons.Instance.AnimatingInDungeonVisuals)
                        {
                            SystemsManager.Instance.StateManager.ChangeGameState(GameState.DungeonTileView);

                            // Returning to the tile view hides every grid cell and marks the grid
                            // as not set up, so the next _startCombat waits for it to be rebuilt.
                            if (CombatEngineTIO.Instance != null && CombatEngineTIO.Instance.CellGrid != null && CombatEngineTIO.Instance.CellGrid.Cells != null)
                            {
                                CombatEngineTIO.Instance.CellGrid.IsCellGridSetup = false;
                                foreach (Cell c in CombatEngineTIO.Instance.CellGrid.Cells)
                                {
                                    c.gameObject.SetActive(false);
                                }
                            }
                            if (TioDungeons.Instance != null)
                            {
                                if (TioDungeons.Instance.MapManager != null)
                                {
                                    // The tile view is shown only when no map is open and no team
                                    // change is prepared.
                                    if (!TioDungeons.Instance.MapManager.ShowingMap)
                                    {
                                        if (!QuestAndDialogueLoader.Instance.PreppedForTeamChange)
                                        {
                                            TioDungeons.Instance.ShowTileView();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// Waits until the game is in Combat or the grid is in its deployment phase, then until grid
    /// setup and tile animation stop, before moving enemies onto the placeholders.
    /// </summary>
    protected IEnumerator DelayUntilCombatStart(CombatEncounter encounter)
    {
        while (SystemsManager.Instance.StateManager.CurrentGameState != GameState.Combat)
        {
            if (CombatEngineTIO.Instance.CellGrid.CellGridState is CellGridStateDeploymentPhase)
            {
                break;
            }
            yield return null;
        }

        while (CombatEngineTIO.Instance.CellGrid.IsSettingUpGrid || TioDungeons.Instance.MapManager.TilesAnimating)
        {
            yield return null;
        }

        // index advances only for NPCs that pass the null check and is used as the enemy index in
        // the encounter.
        int index = 0;
        for (int i = 0; i < NPCs.Count; i++)
        {
            // Skip never used to be combat enemies
            if (NPCs[i] != null)
            {
                Transform t = NPCs[i].GetComponent<BaseUnitStageObject>().transform;
                encounter.SetEnemyPosition(index, t.transform.position);
                BaseClass e = encounter.GetEnemyByIndex(index);
                if (e == null)
                {
                    // Stops at the first index with no enemy, leaving any later NPCs unmatched.
                    break;
                }

                // The enemy gives up whatever cell it held before being moved.
                e.StageObject.Cell?.SetOccupiedObject(null);
                e.StageObject.GetAnimator().Play("Idle");
                // Without specified locations the enemy is only moved to the placeholder cell's
                // position without occupying it. With them, it takes over the cell, occupies it
                // and raises the enter-cell event.
                if (!SpecifiedLocations)
                {
                    e.StageObject.transform.position = NPCs[i].GetComponent<BaseUnitStageObject>().Cell.transform.position;
                }
                else
                {
                    e.StageObject.Cell = NPCs[i].GetComponent<BaseUnitStageObject>().Cell;
                    e.StageObject.transform.position = e.StageObject.Cell.transform.position;
                    e.StageObject.Cell.SetOccupiedObject(e.StageObject);
                    EventManager.Instance.TriggerOnEnterCombatCellEvent(e.StageObject.Cell, e);
                }

                e.StageObject.Initialize();

                index++;
            }
        }

        for (int i = 0; i < NPCs.Count; i++)
        {
            if (NPCs[i] != null)
            {
                // Each placeholder's first child is moved far away so it vanishes at once, since
                // Unity's Destroy takes effect only at the end of the frame.
                NPCs[i].transform.GetChild(0).position = new Vector3(9999, 9999, 99999);
            }
        }
        DestroyNPCObjects();
        CombatEngineTIO.Instance.SetAllCharactersFacingToClosest();
        // Row bounds are recalculated only after tile animation stops. Enemies then walk to their
        // cells, or with specified locations the setup flag is cleared, since they already stand
        // on their cells.
        while (TioDungeons.Instance.MapManager.TilesAnimating)
        {
            yield return null;
        }
        CombatEngineTIO.Instance.CellGrid.RecalculateTopAndBottomY();
        if (!SpecifiedLocations)
        {
            encounter.MakeEnemiesWalkToTheirCells();
        }
        else
        {
            IsEventSettingUpCombat = false;
        }
        CombatEngineTIO.Instance.SetAllCharactersFacingToClosest();
    }

    /// <summary>
    /// Destroys every remaining NPC and the current NPC event's object, then clears the manager's
    /// reference; the NPCs list keeps its destroyed entries.
    /// </summary>
    private void DestroyNPCObjects()
    {
        for (int i = 0; i < NPCs.Count; i++)
        {
            if (NPCs[i] != null)
            {
                Destroy(NPCs[i]);
            }
        }
        if (NpcEventManager.Instance != null && NpcEventManager.Instance.CurrentEvent != null && NpcEventManager.Instance.CurrentEvent.gameObject != null)
        {
            Destroy(NpcEventManager.Instance.CurrentEvent.gameObject);
            NpcEventManager.Instance.CurrentEvent = null;
        }
    }

    /// <summary>
    /// Checks once per frame and sets UpdateCamera as soon as QuestAndDialogueLoader stops waiting
    /// on an animation.
    /// </summary>
    private IEnumerator ReadyToShow()
    {
        while (QuestAndDialogueLoader.Instance.WaitOnAnimToFinish)
        {
            yield return null;
        }
        UpdateCamera = true;
    }
}
