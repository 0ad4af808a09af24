/*
 * Shows a modal advisor popup with a header, optional subheader, body text and up to three action
 * buttons. CreateAdvisorMessage stops the simulation, instantiates the prefab, fills it through
 * SetMessage and parents it under a new UI blocker. While enabled, the popup switches the game to
 * ScriptedEvent, remembering the prior state, and listens for Confirm and Cancel. A button press
 * runs DoAction, which maps its action string to a game call and then calls ClosePopup. ClosePopup
 * destroys the blocker, and with it the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TIO.Quests;

public class AdvisorMessage : InputHandlerBase
{
    private List<GameObject> Buttons = new List<GameObject>();
    private RectTransform RT;
    public TextMeshProUGUI mText;
    public TextMeshProUGUI mHeader;
    public TextMeshProUGUI mSubHeader;
    public GameObject Button0;
    public GameObject Button1;
    public GameObject Button2;
    public GameObject CloseButton;

    /// <summary>
    /// Cleared by SetMessage when button 0 carries the dungeon-escape action, so Cancel can no
    /// longer dismiss the popup.
    /// </summary>
    private bool CanEscapeToClose = true;

    public string Button0Action;
    public string Button1Action;
    public string Button2Action;

    [SerializeField]
    private CanvasGroup CanvasGroup;

    private GameState PrevGameState;

    /// <summary>
    /// Static, so it is one flag shared by every instance; OnEnable sets it and OnDisable clears
    /// it.
    /// </summary>
    public static bool ShowingAdvisorMessage = false;

    public void Awake()
    {
        RT = GetComponent<RectTransform>();
    }

    public override void OnEnable()
    {
        Debug.Log("AdvisorMessage OnEnable");
        base.OnEnable();
        // Captured before the switch so that OnDisable can put the game back into this state.
        PrevGameState = SystemsManager.Instance.StateManager.CurrentGameState;
        SystemsManager.Instance.StateManager.ChangeGameState(GameState.ScriptedEvent);
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        ShowingAdvisorMessage = true;
    }

    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        // Only presses count, since AsBool false falls through to false. Confirm is reported as
        // handled without doing anything. Cancel closes the popup only while CanEscapeToClose
        // holds.
        switch (action)
        {
            case "Cancel":
                if (inputValue.AsBool && CanEscapeToClose)
                {
                    ClosePopup();
                    return true;
                }
                break;
            case "Confirm":
                if (inputValue.AsBool)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    protected override void OnDisable()
    {
        // Restores the saved state only if nothing else has moved the game out of ScriptedEvent,
        // such as an action like exiting the city.
        if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.ScriptedEvent)
        {
            SystemsManager.Instance.StateManager.ChangeGameState(PrevGameState);
        }
        ShowingAdvisorMessage = false;
        base.OnDisable();
    }


    public void OnButton0Pressed()
    {
        DoAction(Button0Action);
    }
    public void OnButton1Pressed()
    {
        DoAction(Button1Action);
    }
    public void OnButton2Pressed()
    {
        DoAction(Button2Action);
    }

    public void OnButton0HL()
    {
        // Highlighting shows the button's "Seal" child at full alpha; the matching Exit handler
        // sets alpha back to 0.
        Button0.transform.Find("Seal").GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }

    public void OnButton1HL()
    {
        Button1.transform.Find("Seal").GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }

    public void OnButton2HL()
    {
        Button2.transform.Find("Seal").GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }

    public void OnButton0Exit()
    {
        Button0.transform.Find("Seal").GetComponent<Image>().color = new Color(1, 1, 1, 0);
    }

    public void OnButton1Exit()
    {
        Button1.transform.Find("Seal").GetComponent<Image>().color = new Color(1, 1, 1, 0);
    }

    public void OnButton2Exit()
    {
        Button2.transform.Find("Seal").GetComponent<Image>().color = new Color(1, 1, 1, 0);
    }


    private void DoAction(string action)
    {
        // Matching ignores case, so "ExitCity" hits "exitcity" and calls ExitCity(true). "close"
        // and any unknown string run no game call. Every path ends in ClosePopup.
        switch (action.ToLowerInvariant())
        {
            case "companyupgrades":
                SystemsManager.Instance.ShowHideGuildManagementUpgradeScreen();
                break;
            case "headtoinn":
                CityViewerController.Instance.InsideTownHubScreen.OnTavernButtonClicked();
                break;
            case "exitcity":
                CityViewerController.Instance.ExitCity(true);
                break;
            case "escapedungeondeaveloot":
                SystemsManager.Instance.ForceExitDungeonAndLeaveLoot(true);
                break;
            case "close":
                break;
        }
        ClosePopup();
    }


    public void SetMessage(string title, string subTitle, string text, string button0Text, string button0Action, string button1Text, string button1Action, string button2Text, string button2Action)
    {
        // Only the body goes through parsing and tag replacement; title, subtitle and button
        // labels are shown as given.
        text = ScriptedSceneUiPanel.ParseText(text);
        text = Utility.ReplaceTagsInStringForDialogue(text);

        mHeader.SetText(title);
        mSubHeader.SetText(subTitle);
        // An empty subtitle hides its text object rather than leaving a blank line.
        if (subTitle == "")
        {
            mSubHeader.gameObject.SetActive(false);
        }
        mText.SetText(text);
        mText.ForceMeshUpdate();
        RT.transform.position = Vector2.zero;
        Button0.GetComponentInChildren<TextMeshProUGUI>().SetText(button0Text);
        Button1.GetComponentInChildren<TextMeshProUGUI>().SetText(button1Text);
        Button2.GetComponentInChildren<TextMeshProUGUI>().SetText(button2Text);
        Button0Action = button0Action;
        Button1Action = button1Action;
        Button2Action = button2Action;

        // With the escape action on button 0, both the close button and Cancel are turned off, so
        // the player must pick a button.
        if (Button0Action.ToLowerInvariant() == "escapedungeondeaveloot")
        {
            CloseButton.SetActive(false);
            CanEscapeToClose = false;
        }

        Buttons.Add(Button0);
        // An empty button1Text hides buttons 1 and 2 even if button2Text is set. For example,
        // ("OK", "", "", "Later") shows only OK.
        if (button1Text == "")
        {
            Button1.gameObject.SetActive(false);
            Button2.gameObject.SetActive(false);
        }
        else if (button2Text == "")
        {
            Buttons.Add(Button1);  
            Button2.gameObject.SetActive(false);
        }
        else
        {
            Buttons.Add(Button1);
            Buttons.Add(Button2);
        }
    }

    public void ClosePopup()
    {
        EventManager.Instance.TriggerAdviserPopClose();
        FModSounds.Instance.PlayOneShot(FModEvents.ClickButton);
        // The parent is the UI blocker created in CreateAdvisorMessage, so the blocker and this
        // popup go together, and OnDisable runs as they are torn down.
        Destroy(transform.parent.gameObject);
    }

    public static GameObject CreateAdvisorMessage(string title, string subTitle, string message, string button0Text, string button0Action = "close", string button1Text = "", string button1Action = "", string button2Text = "", string button2Action = "")
    {
        WorldInfo.Instance.StopSim();
        EventManager.Instance.TriggerOnTutorialTooltipShown();
        var g = UnityEngine.Object.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/TextInteraction/AdvisorMessage.prefab"));
        var ap = g.GetComponent<AdvisorMessage>();
        ap.SetMessage(title, subTitle, message, button0Text, button0Action, button1Text, button1Action, button2Text, button2Action);
        var ui = GlobalPrefabs.Instance.CreateUiBlocker();

        // Passing false keeps local values, and the anchored position is then zeroed so the popup
        // sits centred in the blocker.
        ap.transform.SetParent(ui, false);
        ap.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        // The blocker is pushed to the last sibling index once, so it draws above the other UI
        // under the same parent.
        ForceToLastSiblingIndex fl = ui.gameObject.AddComponent<ForceToLastSiblingIndex>();
        fl.PushToLastIndex = true;
        fl.OnlyDoItOnce = true;
        return g;
    }
}
