/*
 * Shows the dungeon exit control and leads to the expedition summary. While enabled it listens for
 * dungeon completion and for combat start and end, hiding itself during combat. DungeonComplete
 * either exits at once or spawns an exit prefab whose button calls OnExitClicked. The summary
 * starts at most once per instance, waits for advisor messages and scripted events, then prepares
 * the party and spawns the summary prefab. Only IsVisible is saved; loading true replays
 * DungeonComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using TIO;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.EventSystems;
using I2.Loc;

public class ExitDungeonUi : MonoBehaviour
{
    private GameObject ExitAnim;
    public GameObject ExitAnimPrefab;

    [SerializeField] private CanvasGroup Group;

    /// <summary>
    /// Latch that keeps SpawnExpeditionSummary from running twice.
    /// </summary>
    bool AlreadyExitted;
    public bool IsVisible;

    private void OnEnable()
    {
        EventManager.Instance.OnDungeonComplete += DungeonComplete;
        EventManager.Instance.OnCombatStart += Instance_OnCombatStart;
        EventManager.Instance.OnCombatEnd += Instance_OnCombatEnd;
    }

    private void Instance_OnCombatEnd(EndOfCombatReason reason)
    {
        Group.alpha = 1;
        Group.blocksRaycasts = true;
    }

    private void Instance_OnCombatStart()
    {
        // Hides the control and stops it taking clicks during combat; combat end restores both.
        Group.alpha = 0;
        Group.blocksRaycasts = false;
    }

    public void OnDisable()
    {
        EventManager.Instance.OnDungeonComplete -= DungeonComplete;
        EventManager.Instance.OnCombatStart -= Instance_OnCombatStart;
        EventManager.Instance.OnCombatEnd -= Instance_OnCombatEnd;
    }

    private void DungeonComplete(bool exitImmediately)
    {
        if (exitImmediately || TioDungeons.Instance.NotInADungeon)
        {
            OnExitClicked();
        }
        else if (!IsVisible)
        {
            ExitAnim = Instantiate(ExitAnimPrefab, transform);
            ExitAnim.GetComponentInChildren<Button>().onClick.AddListener(OnExitClicked);
        }
        IsVisible = true;
    }
    public void OnExitClicked()
    {
        FModSounds.Instance.PlayOneShot(FModEvents.HeavyDoor);
        SpawnExpeditionSummary();
        if (ExitAnim!=null)
        {
            ExitAnim.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            Destroy(ExitAnim);
        }
    }

    public void SpawnExpeditionSummary()
    {
        if (AlreadyExitted == false)
        {
            AlreadyExitted = true;
            if (ExitAnim != null)
            {
                ExitAnim.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                Destroy(ExitAnim);
            }
            StartCoroutine(_displayExpeditionSummary());
        }
    }

    private IEnumerator _displayExpeditionSummary()
    {
        // Waits one frame before checking the blocking conditions.
        yield return null;

        while (AdvisorMessage.ShowingAdvisorMessage || TIO.Quests.QuestAndDialogueLoader.Instance.IsScriptedEventVisible())
        {
            yield return null;
        }

        PartyManager.Instance.PrepareForEndOfDungeon();
        Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Dungeon/ExpeditionSummary/ExpeditionSummary.prefab"), GameObject.FindGameObjectWithTag("Canvas").transform);
    }


    public void SaveData(ES2Writer writer)
    {
        writer.Write(IsVisible);
    }

    public void LoadData(ES2Reader reader)
    {
        // Replays completion without immediate exit, so the exit button comes back unless the
        // party is no longer in a dungeon.
        if (reader.Read<bool>())
        {
            DungeonComplete(false);
        }
    }
}
