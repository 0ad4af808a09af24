/*
 * Runs the in-game options menu: Awake fills the version label, and OnEnable registers a Cancel
 * handler that destroys the menu, hides the save button in blocked states and destroys any
 * difficulty screen left from OnCustomize. Each button handler passes its work to a singleton
 * manager: save, load, bug feedback, settings, difficulty and quit. The menu closes only by
 * destroying its own game object, through OnResume.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TIO.Quests;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class OptionsMenu : InputHandlerBase {
    [SerializeField]
    GameObject SaveButton;

    [SerializeField]
    private TextMeshProUGUI VersionNumber;

    [SerializeField]
    GameObject DifficultyText;

    /// <summary>
    /// Set by OnCustomize. OnEnable destroys it if it is still present, so a re-enabled menu does
    /// not keep an old difficulty screen open.
    /// </summary>
    GameObject DifficultyScreen = null;

    public void Awake() {
        Hints = new List<HintObject>();

        // Demo builds show a fixed chapter label instead of the loader's version string.
        if (Boot.DEMO_MODE)
        {
            VersionNumber.SetText("Prologue Chapter");
        }
        else
        {
            VersionNumber.SetText(Loader.Instance.GetVersionDisplay());
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        AddCloseOnCancel();
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));

        // We want to make sure you can't save the game if you're in a combat encounter on the world map or an 
        // active quest scene
        bool disableSave=false;
        // Saving is blocked in four cases: in a city or in active combat while on the world map,
        // while a scripted scene panel is open, or while any object tagged UiBlocker exists.
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.WORLD_MAP)
        {
            if ((CityViewerController.Instance.IsInCity) || CombatEngineTIO.Instance.IsCombatActive)
                disableSave = true;
        }

        if (TIO.Quests.QuestAndDialogueLoader.Instance.GetCurrentScriptedSceneUiPanel() != null)
        {
            disableSave = true;
        }

        if (GameObject.FindGameObjectWithTag("UiBlocker") != null)
        {
            disableSave = true;
        }

        // The button is only ever hidden here and never re-shown, so it stays hidden for the life
        // of this menu instance.
        if (disableSave)
        {
            SaveButton.SetActive(false);
        }

        HasSoloFocus = true;

        if (DifficultyScreen != null)
            Destroy(DifficultyScreen);
    }

    public void OnResume()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns true only for a pressed Cancel, which destroys the menu; every other action or a
    /// released Cancel returns false.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue) {
        bool handled = false;

        if (!handled && action == "Cancel" && inputValue.AsBool) {
            handled = true;
            OnResume();
        }

        return handled;
    }

    public void OnSave()
    {
        SaveLoadManager.Instance.SaveData();
    }

    public void OnLoad()
    {
        SaveLoadManager.Instance.StartLoadDataFlow(null);
    }

    public void OnCredits()
    {
    }

    public void OnCustomize() {

        // Iron Man mode is checked before combat, so it gets its own popup even during combat.
        if (SystemsManager.Instance.DifficultyOptions.IronManMode != IronManMode.OFF)
        {
            GenPop pop = PopupManager.Instance.SpawnGenPop("Iron Man", "Cannot change difficulty in Iron Man mode.");
            pop.AddOkButton();
            pop.Show(true);
            return;
        }

        if (GameSceneManager.Instance.CurrentWorldState== WorldState.WORLD_MAP && CombatEngineTIO.Instance.IsCombatActive)
        {
            GenPop pop = PopupManager.Instance.SpawnGenPop("Action Unavailable", "Cannot change difficulty during combat.");
            pop.AddOkButton();
            pop.Show(true);
            return;
        }

        // The prefab is parented to the object tagged Canvas with worldPositionStays false,
        // centred, and switched to its customize variant.
        DifficultyScreen = Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Screens/DifficultyOptionsScreen.prefab",BundleEnum.Prefabs), Vector3.zero, Quaternion.identity);
        DifficultyScreen.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);
        DifficultyScreen.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        DifficultyScreen.GetComponent<DifficultyOptionsScreen>().SetAsCustomizeVariant();
    }  

    public void OnReportBug() {
        GlobalPrefabs.Instance.Feedback.Show();
        // The feedback window is shown before this menu destroys itself.
        OnResume();
    }

    public void OnSettings()
    {
        // Found by object name, not by tag as in OnCustomize, and this menu stays open beneath the
        // settings screen.
        GameObject settingsScreen = Instantiate(SystemsManager.Instance.SettingsScreenPrefab, Vector3.zero, Quaternion.identity, GameObject.Find("Canvas").transform);
        RectTransform rt = settingsScreen.GetComponent<RectTransform>();
        rt.anchoredPosition = Vector2.zero;
    }


    public void OnQuit() {

        GenPop popup=PopupManager.Instance.SpawnGenPopWithHeader("Exit","", 550);
        popup.AddCancelButton();
        // Only the main-menu choice shuts the popup itself; the desktop choice just calls
        // QuitGame.
        popup.AddButton("Quit to Main Menu",() => {
            GameSceneManager.Instance.LoadMainMenu();
            popup.Shutdown();
        });
        popup.AddButton("Quit To Desktop",() => {
            GameSceneManager.Instance.QuitGame();
        });

        popup.Show(true);
    }
}
