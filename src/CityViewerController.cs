/*
 * Tracks whether the player is inside a city and manages the in-town hub screen. InitCity records
 * the city and releases the cursor-lock override. FinishedLoading fires the enter-city event and
 * builds a fresh hub screen. ExitCity either shows an advisor warning when fewer than five troops
 * are ready or runs _exitCity, which waits out any script pause, fires the exit event, fades,
 * moves the world-map camera to the city, destroys the hub screen and fades back in. Quest
 * removals refresh the UI while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using TIO;
using TIO.Quests;
using UnityEngine;
using UnityEngine.UI;
using static EventManager;

public class CityViewerController : MonoBehaviour
{
    #region Singleton
    private static CityViewerController _instance;
    public static CityViewerController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(CityViewerController)) as CityViewerController;
            }
            return _instance;
        }
    }
    #endregion

    [SerializeField]
    private GameObject InsideTownHubScreenPrefab = null;

    private InTownHubScreen mInsideTownHubScreen;
    public InTownHubScreen InsideTownHubScreen { get { return mInsideTownHubScreen; } }

    /// <summary>
    /// Set by InitCity; FinishedLoading uses it, so InitCity must run first.
    /// </summary>
    private CityDetails City;

    public bool IsInCity = false;

    public void InitCity(CityDetails city)
    {
        TioInputManager.Instance.CursorLockAllowedOverride = false;

        City = city;
        IsInCity = true;
    }

    public void OnEnable()
    {
        EventManager.Instance.OnRemoveQuest += Instance_OnRemoveQuest;
    }

    private void Instance_OnRemoveQuest(CachedQuest q)
    {
        // Hub notifications are refreshed only while inside a city and on the world map; the world
        // info UI is refreshed on every quest removal.
        if(IsInCity && GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            InsideTownHubScreen.UpdateNotifications();
        }
        WorldInfo.Instance.RefreshUiInfo();
    }

    public void OnDisable()
    {
        EventManager.Instance.OnRemoveQuest -= Instance_OnRemoveQuest;
    }

    public void FinishedLoading()
    {
        // Replaces any hub screen left from an earlier visit so that only one exists at a time.
        if(mInsideTownHubScreen != null)
        {
            Destroy(mInsideTownHubScreen.gameObject);
        }

        EventManager.Instance.TriggerEnterCity(City);

        mInsideTownHubScreen = Instantiate(InsideTownHubScreenPrefab, GameObject.FindGameObjectWithTag("UiTop").transform).GetComponent<InTownHubScreen>();
        mInsideTownHubScreen.EnterCity(City.UniqueId);
        FModSounds.Instance.PlayRegionalSpecificMusic(false);
    }

    public void ExitCity(bool forceExit = false)
    {
        TioInputManager.Instance.CursorLockAllowedOverride = true;

        // With fewer than five roster members and no forceExit, the player gets an advisor message
        // instead of leaving; forceExit skips this check.
        if (GuildManager.Instance.GetRoster(true).Count < 5 && !forceExit)
        {
            QuestAndDialogueLoader.Instance.ShowAdvisorMessage(
                "Suggestion",
                "Low On Troops",
                "We don't, currently, have enough people ready to fill out an entire 5 man squad. Perhaps, before leaving town we should recruit a few more to our company.",
                "Let's head to the Inn and look for potential hires.",
                "headToInn",
                "Exit town.",
                "exitCity");
        }
        else
        {
            StartCoroutine(_exitCity());
        }
    }

    private IEnumerator _exitCity()
    {
        // The city is read from the hub screen before the screen is destroyed further down.
        var cityDetails = mInsideTownHubScreen.City;

        while (QuestAndDialogueLoader.Instance.ForceScriptToPause)
        {
            yield return null;
        }

        EventManager.Instance.TriggerOnExitCity(cityDetails);

        FModSounds.Instance.StopAmbience();
        mInsideTownHubScreen.CityAnimator.SetTrigger("Exit");

        bool canContinue = false;
        // The fade-out callback sets canContinue, and the loop below waits for it before moving
        // the camera.
        Loader.Instance.FadeOut(() => { canContinue = true; }, 0.4f, 0.35f, new Color(190f, 190f, 205f));

        while (!canContinue)
        {
            yield return null;
        }
        
        WorldInfo.Instance.WorldMap.SetCameraPos(cityDetails.stageObject.transform.position);

        CameraAnimManager.Instance.Effects.ZoomIn(0, TinyTween.ScaleFuncs.SineEaseIn, cityDetails.stageObject.transform.position, false, 0.5f);

        RealmSimManager.Instance.ScourgeDragonManager.UpdateDaysRemaining();

        yield return null;  //let the UI update fist

        if (mInsideTownHubScreen != null)
        {
            Destroy(mInsideTownHubScreen.gameObject);
        }

        // The zoom-out and fade-in reveal the world map after the hub screen has been removed.
        CameraAnimManager.Instance.Effects.ZoomOut(0.75f);
        Loader.Instance.FadeIn(null, 0.5f, 0, new Color(190f, 190f, 205f));
        IsInCity = false;
        FModSounds.Instance.PlayRegionalSpecificMusic(false);

        // Fires world-map-load scripted scenes now that the player is back outside the city.
        ScriptedDialogueSceneManager.Instance.TriggerScriptedScene(ScriptedEventTriggers.ON_WORLD_MAP_LOAD, false);
    }

    /// <summary>
    /// Uses InsideTownHubScreen, so it needs a hub screen created by FinishedLoading and not yet
    /// destroyed.
    /// </summary>
    public void ExitCombat()
    {
        CombatEngineTIO.Instance.HidePlayerEnemyTeamStats();
        PartyManager.Instance.ClearCurrentParty();
        InsideTownHubScreen.UpdateNotifications();
        InsideTownHubScreen.CombatFinished();
    }
}
