/*
 * Starts a boss fight for a quest. StartBossEncounter loads the prefab named by the quest's
 * BossEncounter from the boss-encounter folder, parents it under the current combat tile and calls
 * its BossEncounter.StartEncounter. An empty name does nothing.
 */
using UnityEngine;
using TIO;
using static EventManager;
using UnityEngine.UI;
using TIO.Quests;

public class BossManager : MonoBehaviour
{
    private static BossManager _instance;
    public static BossManager Instance
    {
        get
        {
            // Looked up in the scene on first use and cached afterwards.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(BossManager)) as BossManager;
            }
            return _instance;
        }
    }

    public void StartBossEncounter(CachedQuest quest)
    {
        if(quest.Quest.BossEncounter != "")
        {
            var boss = Instantiate(Loader.Instance.LoadAsset("Prefabs/NpcEvents/BossEncounters/" + quest.Quest.BossEncounter), new Vector3(0, 0, 0), Quaternion.identity);
            boss.transform.SetParent(TioDungeons.Instance.CurrentCombatTile.transform, false);
            boss.GetComponent<BossEncounter>().StartEncounter(quest);
        }
    }
}
