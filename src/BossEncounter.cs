/*
 * Runs a scripted boss fight on the current combat tile. StartEncounter spawns the prefabs in
 * Characters as children and hands them to the scripted dialogue manager. It then plays the
 * quest's BossEvent, or ScriptedEventToRun if that is empty, and starts a grid-setup coroutine
 * that calls the virtual SetNpcPositions. When the scripted panel closes, DialogueClosed builds a
 * battle from the spawned NPCs' enemy ids and triggers combat. DelayUntilCombatStart then puts
 * each combat enemy where its NPC stands and hides the NPCs. NPCs, NpcCells and the battle's enemy
 * list are matched by index.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using TIO;
using UnityEngine;
using UnityEngine.UI;
using static EventManager;
using static TIO.Quests.QuestAndDialogueLoader;

public class BossEncounter : MonoBehaviour
{
    /// <summary>
    /// Spawned character instances, in the same order as Characters.
    /// </summary>
    protected List<GameObject> NPCs = new List<GameObject>();

    //define where these guys will appear on the combat grid here
    protected List<Cell> NpcCells = new List<Cell>();

    public GameObject[] Characters;

    public string ScriptedEventToRun = "";

    public void StartEncounter(CachedQuest quest)
    {
        // Held false until FindValidPositionsOnTile has finished placing the NPCs, which sets it
        // back to true.
        TioDungeons.Instance.READY_TO_TRANSITION_IN = false;

        for (int i = 0; i < Characters.Length; i++)
        {
            var app = Instantiate(Characters[i], new Vector3(0, 0, 0), Quaternion.identity);
            app.transform.SetParent(transform, false);
            NPCs.Add(app);
        }

        ScriptedDialogueSceneManager.Instance.NpcCharactersForCurrentEvent.AddRange(NPCs);
        
        //In your quest csv, you can add the first Event script node to kick everything off instead of doing it normally
        if(quest.Quest.BossEvent != "")
        {
            ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(quest.Quest.BossEvent);
        }
        else if(ScriptedEventToRun != "")
        {
            ScriptedDialogueSceneManager.Instance.ShowScriptedEvent(ScriptedEventToRun);
        }

        // The battle starts only from this callback, so the fight waits until the scripted scene's
        // panel closes.
        EventManager.Instance.OnScriptedSceneUiPanelClose += DialogueClosed;

        StartCoroutine(FindValidPositionsOnTile());
    }

    protected void DialogueClosed()
    {
        // While shutting down it returns before unsubscribing or building any battle.
        if (Boot.IsShuttingDown)
        {
            return;
        }

        // Unsubscribes first so that a later panel close cannot start a second battle.
        EventManager.Instance.OnScriptedSceneUiPanelClose -= DialogueClosed;

        BattleEncounter encounter = new BattleEncounter();

        // Enemies are added in NPC order, so enemy index i in the encounter matches NPCs[i] and
        // NpcCells[i] later on.
        for (int i = 0; i < NPCs.Count; i++)
        {
            EnemyIds enemy = NPCs[i].GetComponent<BaseEnemyStageObject>().EnemyId;
            encounter.AddEnemyId(enemy, EnemyVariantType.Normal);

            var mobile = Utility.AddEnemyToObject(null, enemy, true);
            mobile.SetStageObject(NPCs[i].GetComponent<BaseUnitStageObject>());
        }

        TioDungeons.Instance.CurrentCombatTile.mTileObject.battleEncounter.Add(encounter);

        var obj = (GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/CodeObjects/CombatEncounter.prefab"), new Vector3(0, 0, 0), Quaternion.identity));
        obj.transform.parent = GameObject.Find("CombatEncounters").transform;
        CombatEncounter combatEncounter = obj.GetComponent<CombatEncounter>();
        // Set before SetBattle; the enemies are positioned by DelayUntilCombatStart from the NPCs'
        // own transforms.
        combatEncounter.CustomEnemyPositions = true;
        combatEncounter.SetBattle(ref encounter, false);

        combatEncounter.ManuallyTriggerCombat(true);
        StartCoroutine(DelayUntilCombatStart(combatEncounter));
    }

    protected IEnumerator DelayUntilCombatStart(CombatEncounter encounter)
    {
        // Polls once per frame until the game state reports Combat, then places the enemies.
        while(true)
        {
            if(SystemsManager.Instance.StateManager.CurrentGameState == GameState.Combat)
            {
                break;
            }
            yield return null;
        }

        for (int i = 0; i < NPCs.Count; i++)
        {
            Transform trans = NPCs[i].transform;
            encounter.SetEnemyPosition(i, trans.transform.position);

            // Enemy i is the one built from NPCs[i] in DialogueClosed, so it takes over that NPC's
            // cell and on-screen position.
            BaseClass c = encounter.GetEnemyByIndex(i);
            NpcCells[i].SetOccupiedObject(c.StageObject);
            c.StageObject.Cell = NpcCells[i];
            c.StageObject.Initialize();
            EventManager.Instance.TriggerOnEnterCombatCellEvent(NpcCells[i], c);

            // Copies the facing that SetNpcPositions gave the NPC onto the combat enemy.
            c.StageObject.SetFacing(trans.GetComponent<BaseClass>().StageObject.IsFacingRight);
        }

        DestroyNPCObjects();
    }

    /// <summary>
    /// The NPC objects are only deactivated, not destroyed, and stay in the list.
    /// </summary>
    private void DestroyNPCObjects()
    {
        for (int i = 0; i < NPCs.Count; i++)
        {
            NPCs[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The grid has to be initialised and set up before SetNpcPositions can look up cells;
    /// afterwards it is hidden again until combat.
    /// </summary>
    private IEnumerator FindValidPositionsOnTile()
    {
        CombatEngineTIO.Instance.PositionCellGrid();
        yield return CombatEngineTIO.Instance.CellGrid.Initialize();
        CombatEngineTIO.Instance.CellGrid.gameObject.SetActive(true);

        while (!CombatEngineTIO.Instance.CellGrid.IsCellGridSetup)
        {
            yield return CombatEngineTIO.Instance.CellGrid.CheckIfGridSetup();
        }
        CombatEngineTIO.Instance.CellGrid.PostInit();

        SetNpcPositions();

        CombatEngineTIO.Instance.CellGrid.gameObject.SetActive(false);
        TioDungeons.Instance.READY_TO_TRANSITION_IN = true;
    }

    /// <summary>
    /// Base version places nothing; subclasses must add one cell to NpcCells for each NPC and
    /// position the NPCs there.
    /// </summary>
    protected virtual void SetNpcPositions()
    {
    }
}
