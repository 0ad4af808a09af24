/*
 * A lazily created singleton, not a component, that switches scenes and tracks the current world
 * state. Most loads chain callbacks: a loading screen callback starts _loadScene, which records
 * the scene name, waits a frame, shows the loading screen again, and then loads the scene and
 * refreshes fonts and cursor. Having no MonoBehaviour of its own, it runs its coroutines on
 * SystemsManager or GlobalPrefabs. IsChangingScenes is raised by the dungeon and world map loads
 * and lowered when the final load finishes; only the world state is saved and loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using TIO.Quests;

public class GameSceneManager
{
    private static GameSceneManager _instance;

    /// <summary>
    /// True once Instance has been read at least once; reading isActive itself never creates the
    /// singleton.
    /// </summary>
    public static bool isActive { get { return _instance != null; } }
    public static GameSceneManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameSceneManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Shared by the load chain: whichever _loadScene ran last decides the scene that
    /// _doFinalSceneLoad loads.
    /// </summary>
    string cachedSceneToLoad = "";
    WorldState mCurrentWorldState = WorldState.BOOTFLOW;
    public bool IsChangingScenes;

    public WorldState CurrentWorldState { 
        get 
        { 
            return mCurrentWorldState; 
        }
        set 
        {
            mCurrentWorldState = value;
        } 
    }

    //-------------------------------------------------------------------
    public void LoadDungeon(string questNodeName, string scriptToPlayOnLoad = "")
    {
        // The quest node and script go to PartyManager before anything loads, and the state
        // becomes DUNGEON here rather than once the scene exists.
        IsChangingScenes = true;
        PartyManager.Instance.SetCurretlyActiveQuestWeOnPlaying(questNodeName, scriptToPlayOnLoad);
        GlobalPrefabs.Instance.ShowLoadingScreen(_ReadyToLoadDungeon);

        mCurrentWorldState = WorldState.DUNGEON;

        WorldInfo.Instance.StopSim();
        FModSounds.Instance.StopMusic();
    }

    //-------------------------------------------------------------------
    private void _ReadyToLoadDungeon()
    {
        SystemsManager.Instance.StartChildCoroutine(_loadScene("Dungeon"));
    }

    //-------------------------------------------------------------------
    IEnumerator _loadScene(string scene)
    {
        cachedSceneToLoad = scene;

        // A one frame delay is necessary before loading new scene.
        yield return new WaitForEndOfFrame();

        // The loading screen is shown a second time, and its callback _doFinalLoadScene starts the
        // actual load.
        GlobalPrefabs.Instance.ShowLoadingScreen(_doFinalLoadScene);
    }

    //-------------------------------------------------------------------
    void _doFinalLoadScene()
    {
        GlobalPrefabs.Instance.StartCoroutine(_doFinalSceneLoad());
    }

    //-------------------------------------------------------------------
    IEnumerator _doFinalSceneLoad()
    {
        // Cut any ambient sounds before loading the scene.
        FModSounds.Instance.StopAmbience();

        // Unity does not finish LoadScene immediately, so fonts and cursor are refreshed only
        // after a one-frame wait, and IsChangingScenes is cleared last.
        SceneManager.LoadScene(cachedSceneToLoad);
        yield return new WaitForEndOfFrame();
        TMPro.FontContainer.Instance.ForceUpdateFontAssets();
        TioInputManager.Instance.InitCursor();

        IsChangingScenes = false;
    }

    //-------------------------------------------------------------------
    public void LoadGameOverScene(string message)
    {
        CameraAnimManager.Instance.enabled = false;
        SystemsManager.Instance.StartChildCoroutine(_gameOver(message));
    }

    //-------------------------------------------------------------------
    IEnumerator _gameOver(string message)
    {
        // Tags and markup in the message are processed once, before any waiting.
        message = Utility.ReplaceTagsInStringForDialogue(ScriptedSceneUiPanel.ParseText(message));

        yield return new WaitForSeconds(1.0f);

        bool canContinue = false;
        // The coroutine polls a flag set by the fade callback, so the scene loads only after the
        // screen has fully faded out.
        Loader.Instance.FadeOut(() => { canContinue = true; });
        while (!canContinue)
            yield return null;

        SceneManager.LoadScene("GameOver");
        // One frame is yielded so the GameOver scene's MainText and ContinueText objects can be
        // found.
        yield return null;

        GameObject.Find("MainText").GetComponent<TextMeshProUGUI>().SetText(message);
        GameObject.Find("ContinueText").GetComponent<TextMeshProUGUI>().SetText("Press any key to continue...");

        canContinue = false;
        Loader.Instance.FadeIn(() => { canContinue = true; }, 3.0f, 0.5f);
        while (!canContinue)
            yield return null;

        CanvasGroup cg = GameObject.Find("ContinueText").GetComponent<CanvasGroup>();

        // ContinueText fades from alpha 0 to 1 over 2 seconds, stepped once per frame by
        // deltaTime.
        TinyTween.FloatTween t = new TinyTween.FloatTween();
        t.Start(0f, 1f, 2f, TinyTween.ScaleFuncs.Linear);

        while(t.State == TinyTween.TweenState.Running)
        {
            t.Update(Time.deltaTime);
            cg.alpha = t.CurrentValue;
            yield return null;
        }
    }

    // QUICK SCENE LOADING
    #region For Quick Scene Loads without saves
    //-------------------------------------------------------------------
    public void LoadRegionalSpecificOutdoorTileset(string scriptedEvent)
    {
        // Follows the same path as LoadDungeon, but stores an event to play after loading instead
        // of a quest node, and leaves IsChangingScenes untouched.
        PartyManager.Instance.EventToPlayOnLoad = scriptedEvent;
        GlobalPrefabs.Instance.ShowLoadingScreen(_ReadyToLoadOutdoors);

        mCurrentWorldState = WorldState.DUNGEON;

        WorldInfo.Instance.StopSim();
        FModSounds.Instance.StopMusic();
    }

    //-------------------------------------------------------------------
    private void _ReadyToLoadOutdoors()
    {
        SystemsManager.Instance.StartChildCoroutine(_loadScene("Dungeon"));
    }

    //-------------------------------------------------------------------
    public void LoadWorldMap()
    {
        // Leaving a dungeon allows an autosave at once.
        if (mCurrentWorldState == WorldState.DUNGEON)
            SaveLoadManager.Instance.AllowAutosaveImmediately();

        WorldInfo.Instance.WorldMap.IsLoaded = false;
        IsChangingScenes = true;

        FModSounds.Instance.StopMusic();
        PartyManager.Instance.SetCurretlyActiveQuestWeOnPlaying("", "");

        mCurrentWorldState = WorldState.WORLD_MAP;

        // Unlike the dungeon loads, this skips the first loading screen step and goes straight to
        // _loadScene.
        SystemsManager.Instance.StartChildCoroutine(_loadScene("WorldMap"));
    }

    //-------------------------------------------------------------------
    public void LoadTown(CityDetails city)
    {
        SystemsManager.Instance.StartChildCoroutine(_enterCity(city));
    }

    //-------------------------------------------------------------------
    IEnumerator _enterCity(CityDetails city)
    {
        // The camera centres on the city and zooms toward it while the screen fades out; only
        // after the fade ends is the zoom reset and the city viewer set up, with no scene load at
        // all.
        WorldInfo.Instance.WorldMap.SetCameraPos(city.stageObject.transform.position);

        CameraAnimManager.Instance.Effects.ZoomIn(0.5f, TinyTween.ScaleFuncs.SineEaseIn, city.stageObject.transform.position, false, 0.5f);

        bool canContinue = false;
        Loader.Instance.FadeOut(() => { canContinue = true; }, 0.25f, 0.25f, new Color(190f, 190f, 205f));
        while (!canContinue)
            yield return null;

        CameraAnimManager.Instance.Effects.ZoomOut(0f);
        Loader.Instance.FadeIn(null, 0.3f, 0f, new Color(190f, 190f, 205f));


        CityViewerController.Instance.InitCity(city);
        WorldInfo.Instance.StopSim();
        CityViewerController.Instance.FinishedLoading();
    }
    #endregion For Quick Scene Loads without saves

    //-------------------------------------------------------------------
    public void LoadMainMenu()
    {
        FModSounds.Instance.StopMusic();
        // Null-checked here, unlike in the dungeon and world map loads.
        if(PartyManager.Instance != null)
            PartyManager.Instance.SetCurretlyActiveQuestWeOnPlaying("", "");

        mCurrentWorldState = WorldState.BOOTFLOW;
        GlobalPrefabs.Instance.StartCoroutine(_loadScene("MainMenu"));
    }

    //-------------------------------------------------------------------
    public void LoadSaveLoadScene()
    {
        // Outside BOOTFLOW, a running scripted scene has its dialogue coroutines stopped and its
        // panel destroyed before the fade to black starts.
        if (Instance.CurrentWorldState != WorldState.BOOTFLOW)
        {
            ScriptedSceneUiPanel curScreen = QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel();

            if (curScreen != null)
            {
                // Stop any dialogue that is going.
                QuestAndDialogueLoader.Instance.Dialogue.StopAllCoroutines();
                QuestAndDialogueLoader.Instance.StopAllCoroutines();

                // Destroy any dialog screens that are visible.
                GameObject.Destroy(curScreen.gameObject);
            }
        }

        // The actual scene change happens in _doSaveLoadPrep once the one-second fade to black
        // completes.
        Loader.Instance.FadeOut(_doSaveLoadPrep, 1f, Color.black);
    }

    void _doSaveLoadPrep()
    {
        FModSounds.Instance.StopMusic();
        if (PartyManager.Instance != null)
            PartyManager.Instance.SetCurretlyActiveQuestWeOnPlaying("", "");

        mCurrentWorldState = WorldState.BOOTFLOW;
        GlobalPrefabs.Instance.StartCoroutine(_loadScene("SaveLoad"));
    }

    //-------------------------------------------------------------------
    public void QuitGame()
    {
        SystemsManager.Instance.QuitGame();
    }

    //-------------------------------------------------------------------
    public void SaveData(ES2Writer writer)
    {
        // The world state is the only value written; LoadData must read it back at the same
        // position in the stream.
        writer.Write(CurrentWorldState);
    }

    //-------------------------------------------------------------------

    public void LoadData(ES2Reader reader)
    {
        CurrentWorldState = reader.Read<WorldState>();
    }
}
