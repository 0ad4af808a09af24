/*
 * Builds and runs a scrolling dialogue panel for scripted events. Each SetText call parses one
 * line's tags, picks a speaker, spawns a list item stacked under the previous one and grows the
 * content area to fit. SetChoices then appends numbered choices, and OnOptionSelected greys the
 * old lines and disables the choices. The panel fades in through a coroutine that waits for the
 * dungeon time animation and for popups, which are tracked in PopupsTakingFocusFromThis through
 * EventManager events. Registered actions, a held space key and mouse raycasts switch between
 * auto-advance and chunk-by-chunk display through the public DisplayChunksAtATime and CanProceed
 * flags. The static ParseText overloads replace bracketed tags with quest, bounty, world and Yarn
 * variable values.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.InputSystem;
using UnityEngine;
using UnityEngine.UI;
using TIO;
using TIO.Quests;

//this script generates out a dialogue panel that is used to present data to the user
public class ScriptedSceneUiPanel : InputHandlerBase
{
    # region SerializedField

    //editor support
    [SerializeField]
    private GameObject DivPrefab;
    /// <summary>
    /// SetText instantiates this prefab once per line of body text and reads its EventTextListItem
    /// component with GetComponent, so the prefab must carry one. DivPrefab, just above, is
    /// instantiated the same way whenever NextTextAddDiv is set.
    /// </summary>
    [SerializeField]
    private GameObject TextListPrefab;

    /// <summary>
    /// Parent of every spawned line, divider and choice. ClearTextElements destroys all its
    /// children, and _animateWindowSize tweens its RectTransform height so the stacked items fit.
    /// </summary>
    [SerializeField]
    private Transform ListContentTransform;
    /// <summary>
    /// The vertical scrollbar is forced to 0 after items are added and after choices are selected.
    /// IsAnimating treats a nonzero scrollbar value as motion still in progress.
    /// </summary>
    [SerializeField]
    public TioScrollRect List;
    /// <summary>
    /// SetText writes to this on every call, either the event id when the debug option is on or an
    /// empty string, so it must be assigned.
    /// </summary>
    [SerializeField]
    private TMPro.TextMeshProUGUI DebugText;
    /// <summary>
    /// Update switches this every frame: it is active only while Screen.width is above 1500 pixels.
    /// </summary>
    [SerializeField]
    private GameObject FancyBorders;

    #endregion

    //Private members    
    protected BaseClass mCharacterTalking;                                              //the character entityEngaging in communication with the party
    /// <summary>
    /// Recomputed at the end of every Update as true exactly when PopupsTakingFocusFromThis is
    /// empty. The key, hold and click handlers ignore input while it is false.
    /// </summary>
    private bool mHasFullFocusAndShown;

    /// <summary>
    /// Assigning through the AssociatedQuest property also pushes EnemyCategoryGroup into Yarn.
    /// Writing this public field directly skips that step.
    /// </summary>
    public CachedQuest mAssociatedQuest;                                                //a link to the quest object that may have spawned this dialogue interface
    /// <summary>
    /// SetText reads this for the debug id and for tag replacement, and AddNewListItem reads its
    /// CharactersInvolved. AddNewListItem uses it without a null check whenever a player or
    /// hasTrait tag is present, so it must be set before such lines arrive.
    /// </summary>
    public ScriptedEventObject ScriptedEventObject;                                     //a link to the event object that may have spawned this dialogue interface

    protected bool mShowingPortrait;
    protected float mTimeCounter;
    protected bool mDoneTypingOutText;                                                  //is the dialogue text box completely presented to the user?
    /// <summary>
    /// Awake assigns it from the child named Content and sets its height to 510 while keeping its
    /// width.
    /// </summary>
    protected RectTransform mPanelRect;                                                 //the dialogue text panel
    /// <summary>
    /// Holds the raw, unparsed text of the last SetText call whose line was accepted. Lines that
    /// AddNewListItem rejects return before this is written.
    /// </summary>
    private string BodyText;

    public TMPro.TextMeshProUGUI HeaderText;                                            //the text that resides in the top of the dialogue panel 
                                                                                        //indiciating the name of the character speaking.
    public RectTransform ChoicesPanel;                                                  //the presenter of choices within dialogue.
    /// <summary>
    /// Awake overwrites any inspector value with the CanvasGroup on this object. Its alpha is the
    /// only visibility state: IsVisible and IsAnimating read it, and _ShowPanel and FadeOut tween
    /// it.
    /// </summary>
    public CanvasGroup canvasGroup;
    /// <summary>
    /// Awake hides it, and SetText hides it again for an empty line. The council detail cards are
    /// placed 15 units below its anchored y.
    /// </summary>
    public RectTransform DivBottom;
    /// <summary>
    /// Awake disables both images only when they are assigned. SetImage enables BackgroundImage
    /// without that check, so a panel that calls SetImage needs it assigned.
    /// </summary>
    public Image Portrait, BackgroundImage;
    /// <summary>
    /// Choices of the current prompt in display order. Index i answers the Option(i+1) input and
    /// shows the number i+1. SetChoices and ClearTextElements both replace it with a new list.
    /// </summary>
    protected List<ScriptedEventTextChoice> mChoices = new List<ScriptedEventTextChoice>();
    /// <summary>
    /// Every spawned line, item row and choice, in stacking order. SetItemPosition places each new
    /// element under the last element of this list, so the list order must match the visual order.
    /// </summary>
    private List<ScriptedEventTextBase> TextItems = new List<ScriptedEventTextBase>();

    /// <summary>
    /// When true, DoZoomOut undoes the camera blur. OnDisable always calls DoZoomOut, so this
    /// decides whether closing the panel unblurs.
    /// </summary>
    public bool UnBlurOnExit = true;
    protected bool mAdvanceAutomatically = true;
    protected float mAutoAdvanceTime = 3;
    /// <summary>
    /// Copied onto each scripted choice that SetChoices creates. The fallback "Continue" choice is
    /// always created with false.
    /// </summary>
    public bool ShowReactions = true;
    /// <summary>
    /// Index of the highlighted choice, with -1 meaning none. Update snaps it to 0 while a
    /// controller is in use, and SetObjectIndex keeps it within the choice count.
    /// </summary>
    public int CurIndex = -1;
    /// <summary>
    /// Written by the three council detail methods as the distance from the card top to the bottom
    /// of the Skills text, plus 20.
    /// </summary>
    private float mMiscSizeHeight;
    /// <summary>
    /// OnEnable builds all four hints. SetText and OnDisplayAsChunks restore the two next-line
    /// hints, SetChoices swaps them for SelectOptionHint, and AutoTextHint is listed only in chunk
    /// mode.
    /// </summary>
    private HintObject NextLineHint, NextLineHint2, SelectOptionHint, AutoTextHint;

    /// <summary>
    /// Static, so it is shared by every panel. When set, the next DoZoomOut skips the dungeon
    /// tilt-shift and zoom-out and then clears the flag, so it covers exactly one exit.
    /// </summary>
    public static bool DontZoomOutHack;

    /// <summary>
    /// Holds the popups announced through OnMakePrimaryPopupFocus; OnClosePrimaryPopup removes
    /// them. While the list is not empty, _ShowPanel waits and HasFullFocusAndShown is false.
    /// List.Remove drops one entry per call, so a popup announced twice must close twice.
    /// </summary>
    private List<InputHandlerBase> PopupsTakingFocusFromThis = new List<InputHandlerBase>();

    /// <summary>
    /// Set only in Update, so after a popup opens or closes it can lag by up to one frame.
    /// </summary>
    public bool HasFullFocusAndShown { get { return mHasFullFocusAndShown; } }

    /// <summary>
    /// False means auto-scroll mode. OnDisplayAsChunks sets it true and OnResumeAuto clears it.
    /// While it is true, SetText adds the AutoTextHint at the front of the hints.
    /// </summary>
    public bool DisplayChunksAtATime;
    /// <summary>
    /// Public advance flag. SetText and OnResumeAuto clear it. A second OnDisplayAsChunks press, an
    /// advance click and OnOptionSelected set it true.
    /// </summary>
    public bool CanProceed = true;
    private bool NextTextAddDiv;

    /// <summary>
    /// The setter keeps the Yarn $EnemyCategoryGroup variable in step with the quest. Assigning
    /// null leaves whatever value Yarn already held.
    /// </summary>
    public CachedQuest AssociatedQuest
    {
        get { return mAssociatedQuest; }
        set
        {
            mAssociatedQuest = value;
            if ( mAssociatedQuest != null ) {
                // Dialogue scripts can read the quest's enemy group through this variable once the
                // quest is assigned.
                QuestAndDialogueLoader.Instance.SetVariable( "$EnemyCategoryGroup" , new Yarn.Value( mAssociatedQuest.EnemyCategoryGroup ) );
            }
        }
    }

    protected virtual float SizeOffsetOfChoices { get { return 110; } }
    protected virtual float ChoiceWidth { get { return 910; } }

    /// <summary>
    /// True as soon as a fade-in lifts alpha above 0, so handlers that check IsVisible already act
    /// during the fade.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return canvasGroup.alpha > 0;
        }
    }
    /// <summary>
    /// True while _ShowPanel runs; HidePanel clears it. Instance_OnClosePrimaryPopup checks it so
    /// that a closing popup does not start a second fade-in on top of a running one.
    /// </summary>
    private bool FadingIn;

    /// <summary>
    /// Sets up the hidden starting state. It raises the open event and turns off the trap options,
    /// finds the Content rect and zeroes alpha. It then hides the portrait, background and bottom
    /// divider, plays the open sound and readies the dungeon transition when not on the world map.
    /// </summary>
    protected virtual void Awake()
    {
        // The open event fires before any setup here. OnDisable raises the matching close event
        // unless the game is shutting down.
        EventManager.Instance.TriggerScriptedSceneUiPanelOpen();

        // disable the trap mechanics while the panel is open.
        QuestAndDialogueLoader.Instance.TrapManager.UsingTime = false;
        QuestAndDialogueLoader.Instance.TrapManager.UsingTools = false;
        QuestAndDialogueLoader.Instance.TrapManager.UsingKey = false;
        QuestAndDialogueLoader.Instance.TrapManager.UsingMiner = false;
        QuestAndDialogueLoader.Instance.TrapManager.UsingBlast = false;

        // Needs a child named exactly Content that has a RectTransform. Find returns null
        // otherwise, and the GetComponent call then fails.
        mPanelRect = transform.Find("Content").GetComponent<RectTransform>();
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        // The panel starts fully transparent. It only appears once ShowPanel runs, either directly
        // or through SetText with showPanel set to true.
        canvasGroup.alpha = 0;

        mPanelRect.sizeDelta = new Vector2(mPanelRect.sizeDelta.x, 510);

        if (Portrait != null)
        {
            Portrait.enabled = false;
        }

        if (BackgroundImage != null)
        {
            BackgroundImage.enabled = false;
        }

        // SetText hides DivBottom again for empty lines. Nothing in this class shows it again.
        DivBottom.gameObject.SetActive(false);
        FModSounds.Instance.PlayOneShot(FModEvents.ShowScriptedEvent);

        //put the popup above some other stuff that may be displayed cause this script object
        //is generated via a trigger instead of being instantiated into an existing menu scene like stash.cs is.
        if (GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP)
        {
            TioDungeons.Instance.READY_TO_TRANSITION_IN = true;
        }
    }

    /// <summary>
    /// Registers the inputs and event handlers and builds the default hints. It also seeds two Yarn
    /// variables that the dialogue text depends on.
    /// </summary>
    public override void OnEnable()
    {
        // Resets the sentinel to -1 so that the first [CoinOfferingValue] parsed in this panel
        // sets the default of 160 in _parseGenericTags.
        QuestAndDialogueLoader.Instance.SetVariable( "$CoinOfferingValue" , new Yarn.Value( -1 ) );
        base.OnEnable();
        TioInputManager.Instance.SetReticleVisible(true);
        // Adds a ForceToLastSiblingIndex component that pushes this object to the last sibling
        // index once, so the panel draws above its siblings. A new component is added on every
        // enable.
        ForceToLastSiblingIndex f = this.gameObject.AddComponent<ForceToLastSiblingIndex>();
        f.PushToLastIndex = true;
        f.OnlyDoItOnce = true;
        // Every action goes to HandleInput. The returned handles are stored in the inherited
        // Inputs list.
        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveAlt", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("SpeedUp", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm Action", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Option1", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Option2", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Option3", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Option4", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Option5", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));

        // The three handlers below match hints by their Input string. OnDisable removes each of
        // these subscriptions.
        EventManager.Instance.OnHintObjectInteractionClick += Instance_OnHintObjectInteractionClick;
        EventManager.Instance.OnHintObjectInteractionHoverOver += Instance_OnHintObjectInteractionHoverOver;
        EventManager.Instance.OnHintObjectInteractionHoverExit += Instance_OnHintObjectInteractionHoverExit;

        // Created here but not added to Hints; it joins the list only when chunk mode starts.
        AutoTextHint = new HintObject( "Confirm Action", "Resume Auto Scroll" );
        SelectOptionHint = new HintObject("Click", "Select");

        // These two events keep PopupsTakingFocusFromThis up to date, and that list gates both the
        // fade-in and input handling.
        EventManager.Instance.OnMakePrimaryPopupFocus += Instance_OnMakePrimaryPopupFocus;
        EventManager.Instance.OnClosePrimaryPopup += Instance_OnClosePrimaryPopup;
        HasSoloFocus = true;

        // Starting hint order: Move, then NextLineHint2, then NextLineHint. SetText and
        // OnDisplayAsChunks insert NextLineHint2 at NextLineHint's index, which keeps that pair in
        // this order.
        Hints.Add(new HintObject("Move", "Select"));
        NextLineHint = new HintObject("SpeedUp", "Next Line (Hold to Skip)");
        NextLineHint2 = new HintObject("Click", " /");
        Hints.Add(NextLineHint2);
        Hints.Add(NextLineHint);

        var scourgeStrength = "";
        // Outside the PostScourge state, a strength of 1 to 5 becomes a word; for example, 4 gives
        // "high". In PostScourge the variable is left as an empty string.
        if (RealmSimManager.Instance.ScourgeDragonManager.WorldState != ScourgeWorldState.PostScourge)
        {
            float power = RealmSimManager.Instance.ScourgeDragonManager.GetScourgeStrengthForYarn();
            // Exact float equality: a strength of 2.5 matches none of the branches and leaves scourgeStrength
            // empty.
            if(5f.Equals(power))
                scourgeStrength = "veryHigh";
            else if(4f.Equals(power))
                scourgeStrength = "high";
            else if(3f.Equals(power))
                scourgeStrength = "moderate";
            else if(2f.Equals(power))
                scourgeStrength = "low";
            else if(1f.Equals(power))
                scourgeStrength = "veryLow";
        }
        // Written on every enable, so a value left by an earlier panel is replaced even when the
        // new value is empty.
        QuestAndDialogueLoader.Instance.SetVariable("$scourgeCityStrength", new Yarn.Value(scourgeStrength));
    }

    /// <summary>
    /// Restores the normal hint text color, but only for the SpeedUp and Confirm Action hints,
    /// which are the two that react to clicks.
    /// </summary>
    private void Instance_OnHintObjectInteractionHoverExit( UiHintObject hint )
    {
        if (hint.Input == "SpeedUp" || hint.Input == "Confirm Action")
        {
            hint.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = Utility.HexToColor( 0x9F9583 );
        }
    }

    /// <summary>
    /// Lightens those two hints to a 0.7 grey while the pointer is over them.
    /// </summary>
    private void Instance_OnHintObjectInteractionHoverOver( UiHintObject hint )
    {
        if(hint.Input == "SpeedUp" || hint.Input == "Confirm Action")
        {
            hint.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = new Color( 0.7f, 0.7f, 0.7f );
        }
    }

    /// <summary>
    /// Clicking a hint runs the same handler as the matching key: SpeedUp goes to OnDisplayAsChunks
    /// and Confirm Action goes to OnResumeAuto.
    /// </summary>
    private void Instance_OnHintObjectInteractionClick( UiHintObject hint )
    {
        if (hint.Input == "SpeedUp")
        {
            OnDisplayAsChunks();
        }
        else if(hint.Input == "Confirm Action")
        {
            OnResumeAuto();
        }
    }

    /// <summary>
    /// Once the last focus-taking popup closes, the panel fades back in, unless a fade-in is
    /// already running and waiting on the popup list. Closing a popup that was never added still
    /// reaches the count check.
    /// </summary>
    private void Instance_OnClosePrimaryPopup( InputHandlerBase go )
    {
        PopupsTakingFocusFromThis.Remove(go);
        if (PopupsTakingFocusFromThis.Count == 0 && FadingIn == false)
        {
            ShowPanel();
        }
    }

    /// <summary>
    /// Adds without checking for duplicates; each entry needs its own close event.
    /// </summary>
    private void Instance_OnMakePrimaryPopupFocus( InputHandlerBase go )
    {
        PopupsTakingFocusFromThis.Add(go);
    }

    /// <summary>
    /// Undoes OnEnable: it plays the close sound, unblocks input, raises the close event,
    /// unsubscribes every handler and restores the camera. It also refreshes the dungeon UI text.
    /// </summary>
    protected override void OnDisable()
    {
        // During shutdown only the base cleanup runs; the sound, events and camera calls are
        // skipped.
        if (Boot.IsShuttingDown)
        {
            base.OnDisable();
            return;
        }
        FModSounds.Instance.PlayOneShot(FModEvents.CloseScriptedEvent);
        // Clears the global static input block whenever the panel closes.
        TioInputManager.BlockInput = false;
        TioInputManager.Instance.SetReticleVisible(true);
        EventManager.Instance.TriggerScriptedSceneUiPanelClose();
        EventManager.Instance.OnMakePrimaryPopupFocus -= Instance_OnMakePrimaryPopupFocus;
        EventManager.Instance.OnClosePrimaryPopup -= Instance_OnClosePrimaryPopup;
        EventManager.Instance.OnHintObjectInteractionClick -= Instance_OnHintObjectInteractionClick;
        EventManager.Instance.OnHintObjectInteractionHoverOver -= Instance_OnHintObjectInteractionHoverOver;
        EventManager.Instance.OnHintObjectInteractionHoverExit -= Instance_OnHintObjectInteractionHoverExit;
        // DoZoomOut also consumes the static DontZoomOutHack flag.
        DoZoomOut();

        //update the dungeon ui incase they got some gold
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON 
            && TioDungeons.Instance != null 
            && TioDungeons.Instance.DungeonUi != null
            )
        {
            TioDungeons.Instance.DungeonUi.UpdateText();
        }
        base.OnDisable();
    }

    /// <summary>
    /// Adds an item row from the tooltip prefab under the last element with the normal 20-unit gap.
    /// The row is added to TextItems, so later lines and choices stack below it.
    /// </summary>
    public void AddItem(Item item, int amount)
    {
        GameObject itemPrefab = Loader.Instance.LoadAsset("Prefabs/UI/Inventory/ItemTextWithTooltip.prefab", BundleEnum.Prefabs);
        ItemTextWithTooltip text = GameObject.Instantiate(itemPrefab, ListContentTransform).GetComponent<ItemTextWithTooltip>();
        text.SetItem(item, amount);
        SetItemPosition(text, 0);
        TextItems.Add(text);
    }

    /// <summary>
    /// Undoes the blur if UnBlurOnExit is set. In a dungeon it also turns off tilt-shift and zooms
    /// out over 0.4, unless DontZoomOutHack is set. It always resets that flag afterward.
    /// </summary>
    public void DoZoomOut()
    {
        if (UnBlurOnExit)
        {
            CameraAnimManager.Instance.Effects.UnDoBlur();
        }

        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON && !DontZoomOutHack)
        {
            CameraAnimManager.Instance.Effects.TiltShiftOff();
            CameraAnimManager.Instance.Effects.ZoomOut(0.4f);
        }
        DontZoomOutHack = false;
    }
    /// <summary>
    /// Returns to auto-scroll mode: it clears DisplayChunksAtATime and CanProceed and removes the
    /// AutoTextHint. Nothing happens while the panel is hidden or another popup holds focus.
    /// </summary>
    private void OnResumeAuto()
    {
        if (!IsVisible || !HasFullFocusAndShown)
            return;
        DisplayChunksAtATime = false;
        CanProceed = false;
        RemoveHint(AutoTextHint.Input);
        UpdateHints();
    }
    /// <summary>
    /// One press first finishes any running text reveal. If choices are showing, that is all it
    /// does. In auto mode the press switches to chunk mode with CanProceed false and restores the
    /// hints. In chunk mode it only sets CanProceed true, which asks for the next chunk.
    /// </summary>
    public void OnDisplayAsChunks()
    {
        if (!IsVisible || !HasFullFocusAndShown)
            return;

        // Skipping the reveal first means every press completes the current line, even when the
        // press does nothing else.
        if (IsAnimating())
        {
            SkipAnimations();
        }

        // While choices are up, the mode stays as it is, so skipping cannot carry past a choice.
        if (MakingChoice == true )
            return;

        if (DisplayChunksAtATime == true)
        {
            CanProceed = true;
            return;
        }
        CanProceed = false;
        DisplayChunksAtATime = true;
        // The hint steps here mirror those in SetText, and UpdateHints runs only when the list
        // actually changed.
        bool addedHint = false;
        if (!Hints.Contains(AutoTextHint))
        {
            Hints.Insert(0, AutoTextHint);
            addedHint = true;
        }
        if (!Hints.Contains(NextLineHint2))
        {
            // Puts NextLineHint2 just before NextLineHint, or at the end if NextLineHint is
            // missing, to keep the two in their starting order.
            int idx = Hints.IndexOf(NextLineHint);
            if (idx != -1)
            {
                Hints.Insert(idx, NextLineHint2);
            }
            else
            {
                Hints.Add(NextLineHint2);
            }
            addedHint = true;
        }
        if (!Hints.Contains(NextLineHint))
        {
            Hints.Add(NextLineHint);
            addedHint = true;
        }
        if (addedHint)
        {
            UpdateHints();
        }
    }

    /// <summary>
    /// Returns true only when it consumed the action. Cancel and Confirm Action always return
    /// false, even after they act. An Option key returns true only when a choice exists at its
    /// index.
    /// </summary>
    public bool HandleInput( string action, HandledInputObject inputValue )
    {
        int optionIdx = -1;
        switch ( action )
        {
            case "Cancel":
                if ( inputValue.AsBool )
                {
                    SystemsManager.Instance.ShowEscapeOptions();
                }
                break;
            case "MoveAlt":
                // Down (negative y) moves to the next choice; SetObjectIndex clamps the index at
                // the last choice.
                if ( inputValue.AsVector2.y < 0 )
                {
                    SetObjectIndex( CurIndex + 1 );
                    return true;
                }
                else if ( inputValue.AsVector2.y > 0 )
                {
                    // Moving up from -1, where nothing is highlighted, goes to 0 instead of -2.
                    SetObjectIndex( CurIndex == -1 ? 0 : CurIndex - 1 );
                    return true;
                }
                break;
            case "Confirm Action":
                if ( inputValue.AsBool )
                {
                    OnResumeAuto();
                }
                break;
            case "SpeedUp":
                if ( inputValue.AsBool )
                {
                    OnDisplayAsChunks();
                    return true;
                }
                break;
            // Option1 to Option5 map to indices 0 to 4. They are applied after the switch so that
            // all five share a single bounds check.
            case "Option1":
                if ( inputValue.AsBool )
                {
                    optionIdx = 0;
                }
                break;
            case "Option2":
                if ( inputValue.AsBool )
                {
                    optionIdx = 1;
                }
                break;
            case "Option3":
                if ( inputValue.AsBool )
                {
                    optionIdx = 2;
                }
                break;
            case "Option4":
                if ( inputValue.AsBool )
                {
                    optionIdx = 3;
                }
                break;
            case "Option5":
                if ( inputValue.AsBool )
                {
                    optionIdx = 4;
                }
                break;
        }

        // For example, Option3 with two choices gives index 2, which is not below 2, so nothing is
        // selected and the method returns false.
        if (optionIdx != -1)
        {
            if ( optionIdx < mChoices.Count )
            {
                mChoices[optionIdx].SelectOption();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Looks the command up in DialogueEventMessages and ignores unknown names. Only
    /// OPEN_INSIDECITY is acted on: the metadata is compared without regard to case against tavern,
    /// bountyboard and merchant, and any other value does nothing.
    /// </summary>
    public void RunCommand(string command, string metadata)
    {
        Debug.Log("RunCommand - " + command + " | Sent To ScriptedSceneUiPanel");
        if (DialogueEventMessages.Instance.EventNames.ContainsKey(command))
        {
            DialogueEventEnum dialogueEvent = DialogueEventMessages.Instance.EventNames[command];
            switch (dialogueEvent)
            {
                case DialogueEventEnum.OPEN_INSIDECITY:
                    if (metadata.ToLowerInvariant() == "tavern")
                    {
                        CityViewerController.Instance.InsideTownHubScreen.OnTavernButtonClicked();
                    }
                    else if (metadata.ToLowerInvariant() == "bountyboard")
                    {
                        CityViewerController.Instance.InsideTownHubScreen.OnBountyButtonClicked();
                    }
                    else if (metadata.ToLowerInvariant() == "merchant")
                    {
                        CityViewerController.Instance.InsideTownHubScreen.OnMerchantButtonClicked();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Does nothing when no header text component is assigned.
    /// </summary>
    public void SetHeader(string text)
    {
        if (HeaderText != null)
        {
            HeaderText.SetText(text);
        }
    }
    /// <summary>
    /// Turns star markup into TextMeshPro color tags. First the whole text is wrapped in LightColor
    /// tags. Each "**" then alternates between an opening LightBlueColor tag and a closing tag, so
    /// "a **b** c" becomes "a &lt;color=#…&gt;b&lt;/color&gt; c".
    /// </summary>
    public static string UpdateTextColors(string text)
    {
        int curColor = Globals.GlobalStyles.LightBlueColor;
        text = Globals.GlobalStyles.ColoredTextWithTags(text, Globals.GlobalStyles.LightColor);

        bool openTag = true;
        int asterisk = 0;
        while ((asterisk = text.IndexOf("**")) != -1)
        {
            text = text.Remove(asterisk, 2);
            if (openTag)
            {
                // The color is written as an uppercase hex string of the integer value from
                // GlobalStyles.
                text = text.Insert(asterisk, "<color=#" + curColor.ToString("X") + ">");
            }
            else
            {
                text = text.Insert(asterisk, "</color>");
            }
            openTag = !openTag;
        }

        int curColorStart = 0;
        // A marker is "*color:", six hex digits and one more character, 14 in all, and "*color*"
        // closes it. For example, "*color:FF0000*red*color*" becomes "<color=#FF0000>red</color>".
        while ((curColorStart = text.IndexOf("*color:")) != -1)
        {
            //find ending tag
            Color color;
            if (ColorUtility.TryParseHtmlString("#" + text.Substring(curColorStart + 7, 6), out color))
            {
                text = text.Remove(curColorStart, 14);
                text = text.Insert(curColorStart, "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">");
            }
            else
            {
                // If the six characters do not parse as a color, only the "*color:" part of the
                // marker is removed and the six characters stay in the text.
                text = text.Remove(curColorStart, 7);
            }
            // Replaces every "*color*" closer in the text on each pass. The loop condition only
            // looks for "*color:", so the closers never keep the loop going.
            text = text.Replace("*color*", "</color>");
        }

        return text;
    }

    /// <summary>
    /// Shorthand that shows the panel and animates the text.
    /// </summary>
    public void SetText( string text )
    {
        SetText( text , true , true );
    }

    /// <summary>
    /// Adds one dialogue line. It clears CanProceed and syncs the hints, adds a divider if one is
    /// pending, then parses the text. If AddNewListItem accepts the line, it shows the panel,
    /// scrolls to the bottom and applies the dungeon tilt-shift zoom.
    /// </summary>
    public void SetText(string text, bool showPanel, bool animateText)
    {
        // Each new line waits for another advance request before CanProceed is set again.
        CanProceed = false;
        if (GlobalPrefabs.Instance.SystemOptions.DEBUG_ShowEventId && this.ScriptedEventObject != null)
        {
            DebugText.SetText(this.ScriptedEventObject.EventNameId);
        }
        else
        {
            DebugText.SetText("");
        }

        bool addedHint = false;
        // The AutoTextHint appears only in chunk mode. The two next-line hints come back here
        // because SetChoices removed them.
        if (DisplayChunksAtATime && !Hints.Contains(AutoTextHint))
        {
            Hints.Insert(0, AutoTextHint);
            addedHint = true;
        }

        if (!Hints.Contains(NextLineHint2))
        {
            int idx = Hints.IndexOf(NextLineHint);
            if (idx != -1)
            {
                Hints.Insert(idx, NextLineHint2);
            }
            else
            {
                Hints.Add(NextLineHint2);
            }
            addedHint = true;
        }
        if (!Hints.Contains(NextLineHint))
        {
            Hints.Add(NextLineHint);
            addedHint = true;
        }
        if (addedHint)
        {
            UpdateHints();
        }


        bool wasDivAdded = false;

        // The divider goes 30 units below the bottom of the last element. For example, if the last
        // line is at y -200 with height 80, the divider sits at -310, and the line's extra offset
        // of 30 then places it at -200 - 80 - 20 - 30 = -330.
        if (NextTextAddDiv)
        {
            var divObject = Instantiate(DivPrefab, ListContentTransform);

            var divRt = divObject.GetComponent<RectTransform>();
            divRt.anchoredPosition = new Vector2(0, TextItems.Count == 0 ?
                0 : ((TextItems[TextItems.Count - 1].RT.anchoredPosition.y - TextItems[TextItems.Count - 1].GetHeight()) - 30));
            NextTextAddDiv = false;
            wasDivAdded = true;
        }

        // The list item is created before parsing so AddNewListItem can fill it; a rejected line
        // destroys it again.
        var listObject = Instantiate(TextListPrefab, ListContentTransform);
        var listComponent = listObject.GetComponent<EventTextListItem>();
        Debug.Log("Setting event Text = " + text);
        mTimeCounter = 0;

        // Parsing order: quest and generic bracket tags, then scripted-event tags, then color
        // markers. Curly speaker tags are removed afterwards by AddNewListItem.
        string desiredOrigText = ParseText(text, AssociatedQuest);
        desiredOrigText = Utility.ReplaceTagsInStringForScriptedEvents(desiredOrigText, ScriptedEventObject);
        desiredOrigText = UpdateTextColors(desiredOrigText);
        bool spawnedNewListItem = AddNewListItem(desiredOrigText, listComponent, animateText, wasDivAdded);
        // A rejected line exits before BodyText, the panel and the camera are touched. A divider
        // added for it stays, and NextTextAddDiv is already cleared.
        if (!spawnedNewListItem)
        {
            Destroy(listComponent.gameObject);
            return;
        }

        BodyText = text;

        //If there's no body text, than just box the options
        if (text == "")
        {
            // Hidden again so that an empty line leaves only the choices boxed.
            DivBottom.gameObject.SetActive(false);
        }

        if (showPanel)
        {
            ShowPanel();
        }

        // Forces a canvas layout pass so the new item's size is final before the view scrolls.
        Canvas.ForceUpdateCanvases();
        // Zero is the bottom of a vertical ScrollRect, which keeps the newest line in view.
        List.verticalNormalizedPosition = 0;

        // Outside the world map, and only while the dungeon map is showing, the camera turns on
        // tilt-shift and zooms in. TioDungeons.Instance is used here without a null check.
        if (GameSceneManager.Instance.CurrentWorldState != WorldState.WORLD_MAP && TioDungeons.Instance.MapManager.ShowingMap)
        {
            CameraAnimManager.Instance.Effects.TiltShiftOn(CameraEffects.TiltShiftType.ScriptedEvent);
            CameraAnimManager.Instance.Effects.ZoomIn(0.75f, TinyTween.ScaleFuncs.Linear, Camera.main.transform.position, false);
        }
    }

    /// <summary>
    /// Starts the fade-in coroutine. Each call starts another coroutine, and each one waits on the
    /// same popup list.
    /// </summary>
    public void ShowPanel()
    {
        if (gameObject != null)
        {
            StartCoroutine(_ShowPanel());
        }
        else
        {
            Debug.LogError("Scripted event panel seems to be null but we're trying to show an event with it");
        }
    }

    /// <summary>
    /// Destroys the tracked items and then every child of the list content, which also removes
    /// untracked dividers and detail rows. The new empty lists make the next item start again at y
    /// 0.
    /// </summary>
    public void ClearTextElements()
    {
        for (int i = 0; i < TextItems.Count; i++)
        {
            if (TextItems[i] != null)
            {
                Destroy(TextItems[i].gameObject);
            }
        }

        mChoices = new List<ScriptedEventTextChoice>();
        TextItems = new List<ScriptedEventTextBase>();

        foreach (Transform child in ListContentTransform)
        {
            Destroy(child.gameObject);
        }
    }

    //this method makes sure the current text element object that is meant to display the current line
    //indeed has the proper amount of text display amount, etc.
    protected bool AddNewListItem(string text, EventTextListItem listItem, bool animate, bool wasDivAdded)
    {
        // Removes each {…} block from the text and reads its comma-separated tags to choose a
        // speaker: a game character, a custom name with a portrait, or plain narration. It then
        // positions the item and adds it to TextItems. It returns false to reject the line when a
        // player index is out of range or no character has a required trait.
        BaseClass characterSpeaking = null;
        string customName = "", customImage = "";
        string traitUsedInLine = "";
        // The first '{' is paired with the first '}' in the text, and the loop ends when either is
        // missing. For example, "{npc:Bob}Hi" gives aStr "npc:Bob" and leaves "Hi".
        while (true)
        {
            int a = text.IndexOf('{');
            if (a == -1)
                break;

            int b = text.IndexOf('}');
            if (b == -1)
                break;

            string aStr = text.Substring(a + 1, b - a - 1);
            text = text.Remove(a, b - a + 1);
            string[] tags = aStr.Split(',');
            for (int i = 0; i < tags.Length; i++)
            {
                // Tags are tested with Contains in this order. "npcName:X" therefore takes this
                // branch, and the inner check then inserts the name into the text instead of using
                // it as the speaker.
                if (tags[i].Contains("npc"))
                {
                    string npcName = tags[i].Split(':')[1];

                    EventNpcData eventNpc = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(npcName);
                    if (eventNpc != null)
                    {
                        if (tags[i].Contains("npcName"))
                        {
                            text = text.Insert(a, eventNpc.Name);
                        }
                        else
                        {
                            customName = eventNpc.Name;
                            customImage = eventNpc.PortraitImage;
                        }
                        if (eventNpc.Character != null)
                        {
                            characterSpeaking = eventNpc.Character;
                        }
                        // Once a known npc is found, the rest of the block's tags are skipped. An
                        // unknown npc falls through to the next tag.
                        break;
                    }
                }
                else if (tags[i].Contains("player"))
                {
                    // The value after the colon is either a party index or a $ variable that
                    // resolves to one.
                    string memberlessValue = tags[i].Split(':')[1];
                    int memberIndex = 0;
                    bool trackPartyMember = false;

                    bool isVariableString = memberlessValue.StartsWith("$");
                    if (isVariableString)
                    {

                        if (memberlessValue.StartsWith("$CharacterWithTrait"))
                        {
                            //In this case we want to actually show the trait name that was searched for instead of just Green or Yellow,
                            //as the yarn scripts only looks up a character with a specific trait one way
                            traitUsedInLine = QuestAndDialogueLoader.Instance.GetVariable("$CharacterTraitSearched").ToString();
                            traitUsedInLine = CharacterTraitObject.GetTraitDisplayName(Utility.GetEnumFromString<CharacterTrait>(traitUsedInLine));

                            // The variable's value is expected to be a party index string.
                            memberlessValue = QuestAndDialogueLoader.Instance.GetVariable(memberlessValue);
                        }
                        else if (memberlessValue.StartsWith("$CharacterWithJob"))
                        {
                            // This variable holds a unique id, which is turned into a position in
                            // the alive party. If no member matches, the value stays as the
                            // variable name, TryParse fails and the tag is ignored.
                            trackPartyMember = true;
                            string characterId = QuestAndDialogueLoader.Instance.GetVariable(memberlessValue);
                            int partyPosition = 0;
                            foreach (var partyMember in PartyManager.Instance.GetCurrentAliveParty(false, true))
                            {
                                if (partyMember.UNIQUE_ID.Value == characterId)
                                {
                                    memberlessValue = partyPosition.ToString();
                                    break;
                                }
                                partyPosition++;
                            }
                        }
                        else
                        {
                            memberlessValue = QuestAndDialogueLoader.Instance.GetVariable(memberlessValue);
                        }
                    }

                    // A value that is not a number skips the tag without rejecting the line.
                    if (int.TryParse(memberlessValue, out memberIndex))
                    {
                        // Indices found through $CharacterWithJob come from the alive party and
                        // are read here from the alive party as well.
                        IList<BaseClass> partyMembers = (ScriptedEventObject.CharactersInvolved.Count == 0 || trackPartyMember) ? 
                            PartyManager.Instance.GetCurrentAliveParty(false, true) : ScriptedEventObject.CharactersInvolved;

                        // An index past the end rejects the whole line. For example, index 3 in a
                        // three-member party returns false.
                        if (memberIndex < partyMembers.Count)
                        {
                            characterSpeaking = partyMembers[memberIndex];
                            break;
                        }
                        //the index isnt valid, so we can't actually speak for this character index
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (tags[i].Contains("hasTrait"))
                {
                    // Splits the whole block rather than this tag, because the trait list itself
                    // contains commas. "{hasTrait:Brave,Greedy}" yields the traits Brave and
                    // Greedy.
                    string[] param = aStr.Split(':')[1].Split(',');

                    List<BaseClass> traitCharacters = (ScriptedEventObject.CharactersInvolved.Count == 0) ?
                        new List<BaseClass>(PartyManager.Instance.GetCurrentAliveParty(false, true)) : new List<BaseClass>(ScriptedEventObject.CharactersInvolved);

                    // hasTraitIgnore0 leaves out the first character, but only when more than one
                    // candidate remains.
                    if (traitCharacters.Count > 1 && aStr.Contains("hasTraitIgnore0"))
                    {
                        traitCharacters.RemoveAt(0);
                    }

                    //We're supporting multiple traits at once to allow more abstract dialogue without losing person-specific
                    //color, so we need to check if each character has one of the traits from the list
                    List<CharacterTrait> traitsUsed = new List<CharacterTrait>();
                    for (int j = 0; j < param.Length; ++j)
                    {
                        CharacterTrait trait = Utility.GetEnumFromString<CharacterTrait>(param[j]);
                        traitsUsed.Add(trait);
                    }
                    // Shuffling changes which qualifying character speaks each time.
                    Utility.Shuffle(traitCharacters);

                    //Go down the list of characters until finding someone with one of the traits
                    for (int partyIndex = 0; partyIndex < traitCharacters.Count; partyIndex++)
                    {
                        foreach (var trait in traitsUsed)
                        {
                            if (traitCharacters[partyIndex].HasTrait(trait))
                            {
                                characterSpeaking = traitCharacters[partyIndex];
                                traitUsedInLine = CharacterTraitObject.GetTraitDisplayName(trait);
                                break;
                            }
                        }
                        if (characterSpeaking != null)
                            break;
                    }


                    //No character with any of the provided traits, so cancel printing dialogue and 
                    //allow the event to just provide different dialogue
                    if (characterSpeaking == null)
                    {
                        return false;
                    }
                }
                else if (tags[i].Contains("mainChar0"))
                {
                    //In this case, we're overwriting the character speaking
                    characterSpeaking = GuildManager.Instance.GetSpecialCharacter(tags[i]);
                    // continue keeps scanning the block, so later name or img tags still apply. A
                    // speaking character still takes priority over them.
                    continue;
                }
                else if (tags[i].Contains("mainChar1"))
                {
                    // Here the whole tag text is used as the npc id.
                    EventNpcData eventNpc = ScriptedDialogueSceneManager.Instance.GetGlobalNpc(tags[i]);
                    customName = eventNpc.Name;
                    customImage = eventNpc.PortraitImage;
                    continue;
                }
                else if (tags[i].Contains("advisor"))
                {
                    // Advisor and merchant tags use fixed npc ids and set only the name and
                    // portrait.
                    EventNpcData npcData = ScriptedDialogueSceneManager.Instance.GetGlobalNpc("CompanyAdvisor");
                    customName = npcData.Name;
                    customImage = npcData.PortraitImage;
                    continue;
                }
                else if (tags[i].Contains("companyMerchant"))
                {
                    EventNpcData npcData = ScriptedDialogueSceneManager.Instance.GetGlobalNpc("CompanyMerchant");
                    customName = npcData.Name;
                    customImage = npcData.PortraitImage;
                    continue;
                }
                else if (tags[i].Contains("mainAnt"))
                {
                    // Only the suffixes 0 to 3 are recognized; any other mainAnt tag changes
                    // nothing.
                    if (tags[i].Contains("mainAnt0"))
                    {
                        EventNpcData npcData = ScriptedDialogueSceneManager.Instance.GetGlobalNpc("mainAnt0");
                        customName = npcData.Name;
                        customImage = npcData.PortraitImage;
                        continue;
                    }
                    else if (tags[i].Contains("mainAnt1"))
                    {
                        EventNpcData npcData = ScriptedDialogueSceneManager.Instance.GetGlobalNpc("mainAnt1");
                        customName = npcData.Name;
                        customImage = npcData.PortraitImage;
                        continue;
                    }
                    else if (tags[i].Contains("mainAnt2"))
                    {
                        EventNpcData npcData = ScriptedDialogueSceneManager.Instance.GetGlobalNpc("mainAnt2");
                        customName = npcData.Name;
                        customImage = npcData.PortraitImage;
                        continue;
                    }
                    else if (tags[i].Contains("mainAnt3"))
                    {
                        EventNpcData npcData = ScriptedDialogueSceneManager.Instance.GetGlobalNpc("mainAnt3");
                        customName = npcData.Name;
                        customImage = npcData.PortraitImage;
                        continue;
                    }
                }
                else if (tags[i].Contains("name"))
                {
                    // Free-form speaker name and image. The earlier npc check catches "npcName"
                    // before it reaches this one.
                    customName = tags[i].Split(':')[1];
                }
                else if (tags[i].Contains("img"))
                {
                    customImage = tags[i].Split(':')[1];
                }
            }
        }

        // Speaker priority: a game character, then a custom name with an optional image, then
        // narration.
        if (characterSpeaking != null)
        {
            listItem.SetData(characterSpeaking, text, animate);
        }
        else if (customName != "")
        {
            listItem.SetData(customImage, customName, text, animate);
        }
        else
        {
            listItem.SetData(text, animate);
        }

        if (traitUsedInLine != "")
        {
            listItem.FlashText(traitUsedInLine);
        }

        // A preceding divider takes 30 more units of gap.
        int offsetAmount = wasDivAdded ? 30 : 0;
        SetItemPosition(listItem, offsetAmount);
        TextItems.Add(listItem);
        return true;
    }

    /// <summary>
    /// The new y is the previous element's y, minus its height, minus 20, minus extraYPos. For
    /// example, previous y -100 with height 60 and no extra gives -180. The content height is then
    /// tweened to -y plus the item's height plus 5, so an item 40 high makes it 225.
    /// </summary>
    private void SetItemPosition(ScriptedEventTextBase listItem, float extraYPos)
    {
        float yPos = (TextItems.Count == 0 ?
               0 : (TextItems[TextItems.Count - 1].RT.anchoredPosition.y - TextItems[TextItems.Count - 1].GetHeight() - 20 - extraYPos));
        listItem.RT.anchoredPosition = new Vector2(0, Mathf.Round(yPos));

        StartCoroutine(_animateWindowSize(Mathf.Round(yPos * -1 + listItem.GetHeight() + 5)));
    }
    /// <summary>
    /// One tween shared by every _animateWindowSize coroutine, so a newer call restarts the tween
    /// that running coroutines also advance.
    /// </summary>
    TinyTween.Vector2Tween WindowSizeTween = new TinyTween.Vector2Tween();
    /// <summary>
    /// The tween lasts 0.02 s per unit of growth but advances at 5× speed. Growing by 100 units
    /// gives a 2 s tween that finishes in about 0.4 s. Shrinking or no change uses 0.01 s.
    /// </summary>
    IEnumerator _animateWindowSize(float finalSize)
    {
        RectTransform contentRect = ListContentTransform.GetComponent<RectTransform>();
        float timeToTake = (finalSize - contentRect.sizeDelta.y) * 0.02f;
        if(timeToTake <= 0)
        {
            timeToTake = 0.01f;
        }
        WindowSizeTween.Start(contentRect.sizeDelta, new Vector2(contentRect.sizeDelta.x, finalSize), timeToTake, TinyTween.ScaleFuncs.SineEaseInOut);

        // When FORCE_SKIP_DIALOGUE is set, the loop is skipped and the height jumps to its end
        // value.
        if (!MainMenu.FORCE_SKIP_DIALOGUE)
        {
            while (WindowSizeTween.State == TinyTween.TweenState.Running)
            {
                float speed = 5;

                WindowSizeTween.Update(Time.deltaTime * speed);
                contentRect.sizeDelta = WindowSizeTween.CurrentValue;
                // The scrollbar is pinned to 0 on every frame of growth so the view keeps
                // following the newest line.
                List.verticalScrollbar.value = 0f;

                yield return null;
            }
        }
        contentRect.sizeDelta = WindowSizeTween.EndValue;
        List.verticalScrollbar.value = 0f;


        // Clears the flag set by SkipAnimations, which turns IsAnimating's scrollbar check back
        // on.
        skippingAnim = false;
    }

    /// <summary>
    /// Waits one frame, then for the dungeon to exist with its time animation finished, then for
    /// every focus-taking popup to close. Only after that does it fade alpha from its current value
    /// to 1 over 0.5 s.
    /// </summary>
    private IEnumerator _ShowPanel()
    {
        FadingIn = true;
        yield return null;

        // Wait for the dungeon to be ready and its time animation to finish
        if (GameSceneManager.Instance.CurrentWorldState == WorldState.DUNGEON)
        {
            while (TioDungeons.Instance == null || TioDungeons.Instance.MapManager.DungeonTime.IsAnimating)
            {
                yield return null;
            }
        }

        while (PopupsTakingFocusFromThis.Count > 0)
        {
            yield return null;
        }

        TinyTween.FloatTween tween = new TinyTween.FloatTween();
        tween.Start(canvasGroup.alpha, 1, 0.5f, TinyTween.ScaleFuncs.Linear);

        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            canvasGroup.alpha = tween.CurrentValue;
            yield return null;
        }
        canvasGroup.alpha = 1;

        FadingIn = false;
    }

    /// <summary>
    /// Fades alpha to 0 over 0.5 s. The object stays enabled, so OnDisable and its cleanup do not
    /// run.
    /// </summary>
    public void HidePanel()
    {
        FadingIn = false;
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        TinyTween.FloatTween tween = new TinyTween.FloatTween();
        tween.Start(canvasGroup.alpha, 0, 0.5f, TinyTween.ScaleFuncs.Linear);

        while (tween.State == TinyTween.TweenState.Running)
        {
            tween.Update(Time.deltaTime);
            canvasGroup.alpha = tween.CurrentValue;
            yield return null;
        }
        canvasGroup.alpha = 0;
    }

    /// <summary>
    /// Loads DATA_FOLDER/UI/EventImages/&lt;image&gt;.png. The catch only covers exceptions thrown
    /// while the load call runs, and it turns the image back off.
    /// </summary>
    public virtual void SetImage(string image)
    {
        BackgroundImage.enabled = true;
        try
        {
            Loader.Instance.LoadDynamicImage(GlobalPrefabs.Instance.DATA_FOLDER + "UI/EventImages/" + image + ".png", _doneLoadingBgImage);
        }
        catch (Exception)
        {
            BackgroundImage.enabled = false;
        }
    }

    /// <summary>
    /// Load callback: applies the sprite as an override and activates the image's parent object.
    /// </summary>
    private void _doneLoadingBgImage(Sprite sprite, string[] meta, GameObject[] objects)
    {
        if (BackgroundImage != null)
        {
            BackgroundImage.overrideSprite = sprite;
            BackgroundImage.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Replaces the next-line hints with SelectOptionHint, parses each option with the quest tags
    /// and adds a numbered choice. With no options, a single "Continue" choice is added. The first
    /// choice is then highlighted.
    /// </summary>
    public virtual void SetChoices(Yarn.Options optionsCollection)
    {
        mChoices.Clear();
        mChoices = new List<ScriptedEventTextChoice>();

        RemoveHint(NextLineHint2.Input);
        RemoveHint(NextLineHint.Input);
        RemoveHint(AutoTextHint.Input);
        RemoveHint(SelectOptionHint.Input);
        Hints.Add(SelectOptionHint);
        UpdateHints();

        if (optionsCollection.options != null && optionsCollection.options.Count > 0)
        {
            int iCnt = 0;
            for (int i = 0; i < optionsCollection.options.Count; i++)
            {
                string text = optionsCollection.options[i];
                text = ParseText(text, AssociatedQuest);
                // After parsing, an option containing "[Disarm:" gets " Disarm trap." appended,
                // and the tag text stays in place.
                if (text.Contains("[Disarm:"))
                {
                    text += " Disarm trap.";
                }
                // The choice shows the number iCnt + 1, which matches the Option key that selects
                // it.
                AddDialogueChoice("TextChoice" + i, text, iCnt, ShowReactions);
                ++iCnt;
            }
        }
        else
        {
            AddDialogueChoice("ContinueText", "Continue", 0, false);
        }
        SetObjectIndex(0);
    }

    /// <summary>
    /// Found lazily on the first mouse click and cached for later clicks.
    /// </summary>
    private UnityEngine.EventSystems.EventSystem eventSystem;
    private GraphicRaycaster graphicsRaycaster;
    /// <summary>
    /// -1 means the space key is not being held. LastSkip limits how often repeated skips can fire.
    /// </summary>
    private float SkipTextHoldTimer = -1f;
    private float LastSkip = -1f;

    /// <summary>
    /// Runs controller highlighting, the hold-space fast skip and click-to-advance raycasts,
    /// refreshes the focus flag and switches the borders by screen width.
    /// </summary>
    public void Update()
    {
        // With a controller, a highlight is always forced onto the first choice. With no choices
        // the clamp gives -1, so this repeats every frame.
        if (TioInputManager.UsingController && CurIndex == -1)
        {
            SetObjectIndex(0);
        }
        if (IsVisible && HasFullFocusAndShown)
        {
            // Reads the space key directly from the keyboard, separately from the SpeedUp action
            // binding.
            bool holdingInput = Keyboard.current.spaceKey.isPressed;

            if (holdingInput)
            {
                if (SkipTextHoldTimer == -1)
                {
                    SkipTextHoldTimer = Time.time;
                }
                else
                {
                    // After space has been held 0.7 s, OnDisplayAsChunks fires at most once every
                    // 0.1 s. A one-second hold skips at about 0.7, 0.8, 0.9 and 1.0 s, depending
                    // on frame timing. A lone choice such as "Continue" is selected automatically.
                    if (Time.time >= SkipTextHoldTimer + 0.7f)
                    {
                        if (Time.time - LastSkip > 0.1f)
                        {
                            LastSkip = Time.time;
                            OnDisplayAsChunks();
                            if (mChoices != null && mChoices.Count == 1)
                            {
                                SelectOption(0);
                            }
                        }
                    }
                }
            }
            else
            {
                SkipTextHoldTimer = -1;
            }

            // A left click is raycast against this canvas's GraphicRaycaster. Only hits on an
            // object named exactly "advance_usedIncode" advance the dialogue.
            if (Mouse.current.leftButton.wasPressedThisFrame)
            {
                if (eventSystem == null)
                {
                    eventSystem = GameObject.FindGameObjectWithTag("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>();
                }

                if (eventSystem != null)
                {
                    UnityEngine.EventSystems.PointerEventData pointerEventData = new UnityEngine.EventSystems.PointerEventData(eventSystem);
                    pointerEventData.position = Mouse.current.position.ReadValue();
                    List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();

                    if (graphicsRaycaster == null)
                    {
                        graphicsRaycaster = GetComponentInParent<GraphicRaycaster>();
                    }

                    if (graphicsRaycaster != null)
                    {
                        graphicsRaycaster.Raycast(pointerEventData, results);
                    }

                    for (int i = 0; i < results.Count; i++)
                    {
                        if (results[i].gameObject.name == "advance_usedIncode")
                        {
                            OnDisplayAsChunks();
                            // In auto mode, OnDisplayAsChunks enters chunk mode with CanProceed
                            // false, and this line then sets it true. So one click both enters
                            // chunk mode and advances, unlike the SpeedUp key.
                            CanProceed = true;
                        }
                    }
                }
            }
        }
        // Refreshed every frame whether or not the panel is visible.
        mHasFullFocusAndShown = PopupsTakingFocusFromThis.Count == 0;

        if (Screen.width > 1500)
        {
            FancyBorders.SetActive(true);
        }
        else
        {
            FancyBorders.SetActive(false);
        }
    }

    private bool skippingAnim;
    /// <summary>
    /// Only EventTextListItem elements can skip their text reveal. Setting skippingAnim stops
    /// IsAnimating from reporting scrollbar motion until the next resize finishes.
    /// </summary>
    private void SkipAnimations()
    {
        foreach (ScriptedEventTextBase element in TextItems)
        {
            if (element.IsAnimating && element is EventTextListItem)
            {
                (element as EventTextListItem).SkipAnimatingText();
            }
        }
        skippingAnim = true;
    }
    /// <summary>
    /// Finds the choice by reference and highlights it. An object that is not among the current
    /// choices is ignored.
    /// </summary>
    public void SetHighlightedObject(ScriptedEventTextChoice textObject)
    {
        for (int i = 0; i < mChoices.Count; ++i)
        {
            if (mChoices[i] == textObject)
            {
                SetObjectIndex(i);
                return;
            }
        }
    }

    /// <summary>
    /// Clamps to the valid range. With no choices, index 0 fails the upper check and becomes Count
    /// - 1 = -1.
    /// </summary>
    private void SetObjectIndex(int index)
    {
        if (index < 0)
        {
            index = 0;
        }
        else if (index >= mChoices.Count)
        {
            index = mChoices.Count - 1;
        }

        CurIndex = index;

        for (int i = 0; i < mChoices.Count; ++i)
        {
            if (i == index)
            {
                mChoices[i].SetHighlighted(true);
            }
            else
            {
                mChoices[i].SetHighlighted(false);
            }
        }
    }

    /// <summary>
    /// Marks every line under the list as old, disables the choices, scrolls to the bottom, sets
    /// CanProceed and ends choice mode so OnDisplayAsChunks can work again.
    /// </summary>
    public void OnOptionSelected(int index)
    {
        EventTextListItem[] itemsInList = ListContentTransform.GetComponentsInChildren<EventTextListItem>();
        foreach (EventTextListItem item in itemsInList)
        {
            item.MarkAsOld();
        }

        DisableChoices();
        List.verticalScrollbar.value = 0;
        CanProceed = true;
        MakingChoice = false;
        RemoveHint(SelectOptionHint.Input);
        UpdateHints();
    }


    /// <summary>
    /// The index must be less than mChoices.Count; only an empty list is checked here.
    /// </summary>
    public void SelectOption(int index)
    {
        if (mChoices.Count > 0)
        {
            mChoices[index].SelectOption();
            List.verticalScrollbar.value = 0f;
        }
    }
    /// <summary>
    /// AddDialogueChoice sets it and OnOptionSelected clears it. While it is true,
    /// OnDisplayAsChunks only skips animations.
    /// </summary>
    private bool MakingChoice;
    /// <summary>
    /// Creates a choice from the prefab and numbers it choiceIndex + 1. The first choice gets an
    /// extra 10 units, a 30-unit gap, and later ones get -10, a 10-unit gap, so choices stack
    /// tighter than lines.
    /// </summary>
    protected void AddDialogueChoice(string gameObjectName, string text,
                                     int choiceIndex, bool showReactions)
    {
        MakingChoice = true;
        GameObject textObject = GameObject.Instantiate(Loader.Instance.LoadAsset("Prefabs/UI/Dialogue/ScriptedEvents/ScriptedEventTextChoice.prefab"), ListContentTransform);
        textObject.name = gameObjectName;

        ScriptedEventTextChoice reference = textObject.GetComponent<ScriptedEventTextChoice>();
        reference.ShowReactions = showReactions;
        reference.SetText(text, choiceIndex + 1);

        ScriptedEventTextChoice eventTextObject = textObject.GetComponent<ScriptedEventTextChoice>();
        SetItemPosition(eventTextObject, (choiceIndex == 0) ? 10 : -10);
        mChoices.Add(eventTextObject);
        TextItems.Add(eventTextObject);
    }

    /// <summary>
    /// Builds a detail card under Content with name, description and skills, each placed 10 units
    /// below the preferred height of the one above. The card sits at x 60, 15 units under
    /// DivBottom. For example, an XpRate of 0.25 prints "+25Xp Rate".
    /// </summary>
    public void ShowBattlemasterDetails(GuildCouncilBattlemaster maa)
    {
        GameObject abilityPrefab = Loader.Instance.LoadAsset("Prefabs/UI/Dialogue/ScriptedEvents/GuildCouncilDetails.prefab");

        //Insert gameobject for battlemaster
        GameObject extraDetails = GameObject.Instantiate(abilityPrefab, Vector3.zero, Quaternion.identity);
        extraDetails.transform.SetParent(this.transform.Find("Content"), false);

        TMPro.TextMeshProUGUI extraDetailsName = extraDetails.transform.Find("Name").GetComponent<TMPro.TextMeshProUGUI>();
        extraDetailsName.SetText(maa.FirstLastName);

        TMPro.TextMeshProUGUI extraDetailsDescription = extraDetails.transform.Find("Description").GetComponent<TMPro.TextMeshProUGUI>();
        extraDetailsDescription.SetText(maa.Description);

        TMPro.TextMeshProUGUI extraDetailsSkills = extraDetails.transform.Find("Skills").GetComponent<TMPro.TextMeshProUGUI>();
        string skillString = "+" + (maa.XpRate * 100) + "Xp Rate";
        skillString += "\n" + maa.ExtraTraitsToRevealFromRecruits + " traits revealed from new recruits";

        extraDetailsSkills.SetText(skillString);

        extraDetailsDescription.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,
            Mathf.Round(extraDetailsName.GetComponent<RectTransform>().anchoredPosition.y - extraDetailsName.preferredHeight - 10));
        extraDetailsSkills.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,
            Mathf.Round(extraDetailsDescription.GetComponent<RectTransform>().anchoredPosition.y - extraDetailsDescription.preferredHeight - 10));
        mMiscSizeHeight = Mathf.Round(-extraDetailsSkills.GetComponent<RectTransform>().anchoredPosition.y + extraDetailsSkills.preferredHeight + 20);

        RectTransform extraDetailsRT = extraDetails.GetComponent<RectTransform>();
        extraDetailsRT.anchoredPosition = new Vector2(60, DivBottom.anchoredPosition.y - 15);

        ExtraDetailsTransform = extraDetailsRT;
    }

    /// <summary>
    /// Same card layout as the battlemaster. The bonuses are scaled by 100 into percentages, so 0.1
    /// prints "+10% Faction Rep Gain Bonus".
    /// </summary>
    public void ShowEmissaryDetails(GuildCouncilEmissary emissary)
    {
        GameObject abilityPrefab = Loader.Instance.LoadAsset("Prefabs/UI/Dialogue/ScriptedEvents/GuildCouncilDetails.prefab");

        //Insert gameobject for emissary
        GameObject extraDetails = GameObject.Instantiate(abilityPrefab, Vector3.zero, Quaternion.identity);
        extraDetails.transform.SetParent(this.transform.Find("Content"), false);

        TMPro.TextMeshProUGUI extraDetailsName = extraDetails.transform.Find("Name").GetComponent<TMPro.TextMeshProUGUI>();
        extraDetailsName.SetText(emissary.FirstLastName);

        TMPro.TextMeshProUGUI extraDetailsDescription = extraDetails.transform.Find("Description").GetComponent<TMPro.TextMeshProUGUI>();
        extraDetailsDescription.SetText(emissary.Description);

        TMPro.TextMeshProUGUI extraDetailsSkills = extraDetails.transform.Find("Skills").GetComponent<TMPro.TextMeshProUGUI>();
        string skillString = "Cost Per Month : " + emissary.CostPerMonth + Utility.CoinAbbrev;
        skillString += "\n+" + (emissary.FactionRepGainBonus * 100) + "% Faction Rep Gain Bonus";
        skillString += "\n+" + (emissary.GoldQuestBonusRate * 100) + "% Quest Gold Bonus";

        extraDetailsSkills.SetText(skillString);

        extraDetailsDescription.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,
            Mathf.Round(extraDetailsName.GetComponent<RectTransform>().anchoredPosition.y - extraDetailsName.preferredHeight - 10));
        extraDetailsSkills.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,
            Mathf.Round(extraDetailsDescription.GetComponent<RectTransform>().anchoredPosition.y - extraDetailsDescription.preferredHeight - 10));
        mMiscSizeHeight = Mathf.Round(-extraDetailsSkills.GetComponent<RectTransform>().anchoredPosition.y + extraDetailsSkills.preferredHeight + 20);

        RectTransform extraDetailsRT = extraDetails.GetComponent<RectTransform>();
        extraDetailsRT.anchoredPosition = new Vector2(60, DivBottom.anchoredPosition.y - 15);

        ExtraDetailsTransform = extraDetailsRT;
    }
    /// <summary>
    /// Same card layout, with only the monthly cost in the skills text.
    /// </summary>
    public void ShowSpymasterDetails(GuildCouncilSpymaster moi)
    {
        GameObject abilityPrefab = Loader.Instance.LoadAsset("Prefabs/UI/Dialogue/ScriptedEvents/GuildCouncilDetails.prefab");

        //Insert gameobject for spymaster
        GameObject extraDetails = GameObject.Instantiate(abilityPrefab, Vector3.zero, Quaternion.identity);
        extraDetails.transform.SetParent(this.transform.Find("Content"), false);

        TMPro.TextMeshProUGUI extraDetailsName = extraDetails.transform.Find("Name").GetComponent<TMPro.TextMeshProUGUI>();
        extraDetailsName.SetText(moi.FirstLastName);

        TMPro.TextMeshProUGUI extraDetailsDescription = extraDetails.transform.Find("Description").GetComponent<TMPro.TextMeshProUGUI>();
        extraDetailsDescription.SetText(moi.Description);

        TMPro.TextMeshProUGUI extraDetailsSkills = extraDetails.transform.Find("Skills").GetComponent<TMPro.TextMeshProUGUI>();
        string skillString = "Cost Per Month : " + moi.CostPerMonth + Utility.CoinAbbrev;

        extraDetailsSkills.SetText(skillString);

        extraDetailsDescription.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,
            Mathf.Round(extraDetailsName.GetComponent<RectTransform>().anchoredPosition.y - extraDetailsName.preferredHeight - 10));
        extraDetailsSkills.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,
            Mathf.Round(extraDetailsDescription.GetComponent<RectTransform>().anchoredPosition.y - extraDetailsDescription.preferredHeight - 10));
        mMiscSizeHeight = Mathf.Round(-extraDetailsSkills.GetComponent<RectTransform>().anchoredPosition.y + extraDetailsSkills.preferredHeight + 20);

        RectTransform extraDetailsRT = extraDetails.GetComponent<RectTransform>();
        extraDetailsRT.anchoredPosition = new Vector2(60, DivBottom.anchoredPosition.y - 15);

        ExtraDetailsTransform = extraDetailsRT;
    }

    /// <summary>
    /// Holds the most recent detail card only; each show call overwrites it, and earlier cards stay
    /// in the hierarchy.
    /// </summary>
    private RectTransform ExtraDetailsTransform;

    /// <summary>
    /// False while fully transparent. Otherwise it is true while any item is animating, or while an
    /// active scrollbar is off 0 and no skip is in progress. A value outside 0 to 1 is reset to 0
    /// and counts as not animating.
    /// </summary>
    public bool IsAnimating()
    {
        if (canvasGroup.alpha == 0)
        {
            return false;
        }
        foreach (ScriptedEventTextBase element in TextItems)
        {
            if (element.IsAnimating)
            {
                return true;
            }
        }

        if (List.verticalScrollbar.gameObject.activeInHierarchy && List.verticalScrollbar.value != 0f && !skippingAnim)
        {
            if (List.verticalScrollbar.value < 0f || List.verticalScrollbar.value > 1f)
            {
                Debug.LogWarning("Scrollbar was a weird number");
                List.verticalScrollbar.value = 0f;
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces quest tags. A null quest is logged and the text is returned unchanged. Without a
    /// city, [questTown] and [questCity] fall back to "origin" and [tilesetName] to "location".
    /// </summary>
    private static string _questRelatedParsedText(string text, CachedQuest quest)
    {
        if (quest == null)
        {
            Debug.LogError("tried to parse some text about a quest but quest was null");
            return text;
        }

        if (text.Contains("[questTown]"))
        {
            text = text.Replace("[questTown]",
                quest.CityAssociatedWithQuest != null ? quest.CityAssociatedWithQuest.CityNameDisplay : "origin");
        }
        if (text.Contains("[questCity]"))
        {
            text = text.Replace("[questCity]",
                quest.CityAssociatedWithQuest != null ? quest.CityAssociatedWithQuest.CityNameDisplay : "origin");
        }
        if (text.Contains("[tilesetName]"))
        {
            text = text.Replace("[tilesetName]",
                quest.CityAssociatedWithQuest != null ? TileEngineHelper.Instance.GetTilesetDetails(quest.TileSet).Name : "location");
        }

        if( text.Contains( "[DungeonLocationName]" ) )
            text = text.Replace( "[DungeonLocationName]" , quest.DungeonLocationName );

        // House and kingdom tags are left in the text when the quest has no matching object.
        if (text.Contains("[otherHouse]") && quest.HouseNegativelyAssociatedWithQuest != null)
        {
            text = text.Replace("[otherHouse]", quest.HouseNegativelyAssociatedWithQuest.HouseNameDisplay);
        }
        if (text.Contains("[questHouse]") && quest.HouseAssociatedWithQuest != null)
        {
            text = text.Replace("[questHouse]", quest.HouseAssociatedWithQuest.HouseNameDisplay);
        }
        if (text.Contains("[questKingdom]") && quest.KingdomAssociatedWithQuest != null)
        {
            text = text.Replace("[questKingdom]", quest.KingdomAssociatedWithQuest.Name);
        }
        if (text.Contains("[destinationCity]"))
        {
            text = text.Replace("[destinationCity]", RealmSimManager.Instance.GetCityDetails(quest.TurnInLocation).CityNameDisplay);
        }
        if (text.Contains("[localDiety]"))
        {
            text = text.Replace("[localDiety]",
                ReligionDataManager.Instance.ReligionsDictionary[RealmSimManager.Instance.GetCityDetails(quest.TurnInLocation).MajorReligion.UniqueId].DietyName);
        }
        if (text.Contains("[goldReward]"))
        {
            text = text.Replace("[goldReward]", quest.Rewards.goldReward + Utility.CoinAbbrev);
        }
        if (text.Contains("[creature]"))
        {
            text = text.Replace("[creature]", CombatEncounterManager.Instance.GetCombatGroupnameDescriptor(quest.EnemyCategoryGroup));
        }
        if (text.Contains("[creature]"))
        {
            text = text.Replace("[creature]", CombatEncounterManager.Instance.GetCombatGroupnameDescriptor(quest.EnemyCategoryGroup));
        }

        //Quest Reward Multiplier for Helpers
        if (text.Contains("[questRewardMult:"))
        {
            // For example, "[questRewardMult:1.5]" with a gold reward of 200 becomes "300". The
            // tag is removed even when the number does not parse.
            int a = text.IndexOf("[questRewardMult:");
            int b = text.IndexOf("]", a);

            string tagString = text.Substring(a, b - a);
            string numbStr = tagString.Split(':')[1];
            text = text.Remove(a, b - a + 1);

            float number;
            if (float.TryParse(numbStr, out number))
            {
                text = text.Insert(a, Utility.RoundToInt(quest.Rewards.goldReward * number).ToString());
            }
        }
        return text;
    }

    /// <summary>
    /// Replaces generic tags in order: fixed world tags, then ((a/b)) random picks, bracket colors,
    /// [$var] Yarn values, item tags, codex links, grammar fixes and finally escaped newlines.
    /// </summary>
    private static string _parseGenericTags(string text)
    {
        if (text.Contains("[currentKingdom]"))
        {
            text = text.Replace("[currentKingdom]", GuildManager.Instance.GetCurrentKingdom().Name);
        }
        if (text.Contains("[InjuredCharacterName]"))
        {
            text = text.Replace("[InjuredCharacterName]", QuestAndDialogueLoader.Instance.CachedInjuredCharacter.CharacterInfo.FirstLastName);
        }
        if (text.Contains("[TrapTarget]"))
        {
            text = text.Replace("[TrapTarget]", QuestAndDialogueLoader.Instance.TrapManager.TargetOfCurrentTrap[0].CharacterInfo.FirstName);
        }
        if (text.Contains("[BloodOfferingValue]"))
        {
            text = text.Replace("[BloodOfferingValue]", "80");
        }
        if (text.Contains("[currentCity]"))
        {
            text = text.Replace("[currentCity]", GuildManager.Instance.GetCurrentCity().CityNameDisplay);
        }
        if (text.Contains("[CompanyName]") || text.Contains("[companyName]"))
        {
            text = text.Replace("[CompanyName]", GuildManager.Instance.GuildName);
            text = text.Replace("[companyName]", GuildManager.Instance.GuildName);
        }
        if (text.Contains("[myTitle]"))
        {
            text = text.Replace("[myTitle]", GuildManager.Instance.YourTitle);
        }
        if (text.Contains("[scourgeCity]") && RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege != null)
        {
            text = text.Replace("[scourgeCity]", RealmSimManager.Instance.ScourgeDragonManager.CityUnderSiege.CityNameDisplay);
        }
        if (text.Contains("[scourgeCrisisTimer]"))
        {
            text = text.Replace("[scourgeCrisisTimer]", (RealmSimManager.Instance.ScourgeDragonManager.DaysLeftUntilHordeAttack - WorldInfo.Instance.CurrentDaySinceStartOfTime).ToString());
        }
        if (text.Contains("[antCompany]"))
        {
            text = text.Replace("[antCompany]", "Black Skull");
        }
        if (text.Contains("[currentHouse]"))
        {
            text = text.Replace("[currentHouse]", GuildManager.Instance.GetCurrentCity().Ruler.HouseNameDisplay);
        }
        if (text.Contains("[atWarWithLocalHouse]"))
        {
            var atWarWithHouse = RealmSimManager.Instance.GetWarOpponent(GuildManager.Instance.GetCurrentCity().Ruler);
            if (atWarWithHouse == null)
            {
                atWarWithHouse = GuildManager.Instance.GetCurrentCity().Ruler.GetHouseWithLowestRep(true).Faction;
            }
            text = text.Replace("[atWarWithLocalHouse]", atWarWithHouse.Liege.HouseNameDisplay);
        }
        if (text.Contains("[rulerTitle]"))
        {
            text = text.Replace("[rulerTitle]", "King");
        }
        if (text.Contains("[rulerLName]"))
        {
            text = text.Replace("[rulerLName]", GuildManager.Instance.GetCurrentCity().RulerLastName);
        }
        if (text.Contains("[factionRulerTitle]"))
        {
            text = text.Replace("[factionRulerTitle]", "King");
        }
        if (text.Contains("[factionRulerLName]"))
        {
            text = text.Replace("[factionRulerLName]", GuildManager.Instance.GetCurrentCity().Ruler.Faction.Liege.PersonInCharge.LastName);
        }
        if (text.Contains("[bribeAmount]"))
        {
            BountyTile bounty = TioDungeons.Instance.MapManager.BountyEvent;
            if (bounty != null)
            {
                text = text.Replace("[bribeAmount]", bounty.Event.Bounty.GetBribeAmount() + Utility.CoinAbbrev);
            }
        }
        if (text.Contains("[CoinOfferingValue]"))
        {
            // The -1 sentinel set in OnEnable is replaced by 160 once; later lines reuse the
            // stored value.
            if(QuestAndDialogueLoader.Instance.GetVariable("$CoinOfferingValue").ToString() == "-1" )
                QuestAndDialogueLoader.Instance.SetVariable("$CoinOfferingValue", new Yarn.Value(160));
            text = text.Replace("[CoinOfferingValue]", QuestAndDialogueLoader.Instance.GetVariable("$CoinOfferingValue").ToString());
        }

        // Picks one option at random. "Hi ((there/friend))" becomes "Hi there" or "Hi friend":
        // with "((" at sep and "))" ending at enp, the text between is split on '/'.
        while (text.Contains("(("))
        {
            int sep = text.IndexOf("((");
            int enp = text.IndexOf("))") + 1;
            string[] response = text.Substring(sep + 2, enp - sep - 3).Split('/');

            text = text.Remove(sep, enp - sep + 1);
            text = text.Insert(sep, response[UnityEngine.Random.Range(0, response.Length)]);
        }

        // Square-bracket color markup becomes TextMeshPro rich-text tags.
        text = text.Replace("[color=#", "<color=#");
        text = text.Replace("[/color]", "</color>");
        // "[$gold]" is replaced by the value of the Yarn variable "$gold"; the name includes the
        // $. A tag with no ']' runs to the end of the text.
        while (text.Contains("[$"))
        {
            int a = text.IndexOf("[$");
            int b = a + 1;
            while (b < text.Length && text[b] != ']')
            {
                ++b;
            }
            string variableName = text.Substring(a + 1, b - a - 1);
            text = text.Remove(a, b - a + 1);
            text = text.Insert(a, QuestAndDialogueLoader.Instance.GetVariable(variableName));
        }
        // The offset 10 is the length of "[itemName:". The text after it names the item whose
        // display name is inserted.
        while (text.Contains("[itemName:"))
        {
            int a = text.IndexOf("[itemName:");
            int b = a + 1;
            while (b < text.Length && text[b] != ']')
            {
                ++b;
            }
            string fileName = text.Substring(a + 10, b - a - 10);
            text = text.Remove(a, b - a + 1);

            text = text.Insert(a, DynamicDataManager.Instance.LootManager.GetCopyOfItem(fileName).DisplayName);
        }
        // Offset 15 is the length of "[itemNameLower:". When the item is not found, the tag is
        // simply removed.
        while (text.Contains("[itemNameLower:"))
        {
            int a = text.IndexOf("[itemNameLower:");
            int b = a + 1;
            while (b < text.Length && text[b] != ']')
            {
                ++b;
            }
            string fileName = text.Substring(a + 15, b - a - 15);
            text = text.Remove(a, b - a + 1);

            Item item = DynamicDataManager.Instance.LootManager.GetCopyOfItem(fileName);
            if (item != null)
            {
                text = text.Insert(a, item.DisplayName.ToLowerInvariant());
            }
        }
        // Inserts the item's cost from GetCost(true, true), or removes the tag when the item is
        // not found.
        while (text.Contains("[itemCost:"))
        {
            int a = text.IndexOf("[itemCost:");
            int b = a + 1;
            while (b < text.Length && text[b] != ']')
            {
                ++b;
            }
            string itemName = text.Substring(a + 10, b - a - 10);
            text = text.Remove(a, b - a + 1);

            Item item = DynamicDataManager.Instance.LootManager.GetCopyOfItem(itemName);
            if (item != null)
            {
                text = text.Insert(a, item.GetCost(true, true).ToString());
            }
        }
        // Codex links are added after every substitution, so names inserted above can also get
        // links.
        text = CodexDatabase.Instance.AddLinkTagsToText(text);
        // Cleans up text produced by substitution, for example "James's" becomes "James'" and "the
        // the" becomes "the". It applies to the whole text.
        text = text.Replace("s's", "s'");
        text = text.Replace("they is", "they are");
        text = text.Replace("They is", "They are");
        text = text.Replace("they was", "they were");
        text = text.Replace("They was", "They were");
        text = text.Replace("the The", "the");
        text = text.Replace("The The", "The");
        text = text.Replace("the the", "the");

        // Turns the two-character sequence backslash-n from scripts into a real newline.
        text = text.Replace("\\n", "\n");
        return text;
    }

    /// <summary>
    /// Generic tags only, with no quest context.
    /// </summary>
    public static string ParseText(string text)
    {
        text = _parseGenericTags(text);
        return text;
    }

    /// <summary>
    /// Quest tags are replaced before generic ones, so values inserted by the quest pass can still
    /// be matched by the generic pass.
    /// </summary>
    public static string ParseText(string text, CachedQuest quest)
    {
        if (quest != null)
        {
            text = _questRelatedParsedText(text, quest);
        }

        text = _parseGenericTags(text);
        return text;
    }

    /// <summary>
    /// Bounty version of the quest pass, with "somewhere" as the fallback town name.
    /// </summary>
    private static string _bountyRelatedParsedText(string text, CachedBounty quest)
    {
        if (text.Contains("[questTown]"))
        {
            text = text.Replace("[questTown]",
                quest.CityAssociatedWithQuest != null ? quest.CityAssociatedWithQuest.CityNameDisplay : "somewhere");
        }
        if (text.Contains("[questHouse]"))
        {
            text = text.Replace("[questHouse]", quest.HouseAssociatedWithQuest.HouseNameDisplay);
        }
        if (text.Contains("[questKingdom]"))
        {
            text = text.Replace("[questKingdom]", quest.CityAssociatedWithQuest.kingdom.Name);
        }
        if (text.Contains("[destinationCity]"))
        {
            text = text.Replace("[destinationCity]", RealmSimManager.Instance.GetCityDetails(quest.TurnInLocation).CityNameDisplay);
        }
        if (text.Contains("[localDiety]"))
        {
            text = text.Replace("[localDiety]",
                ReligionDataManager.Instance.ReligionsDictionary[RealmSimManager.Instance.GetCityDetails(quest.TurnInLocation).MajorReligion.UniqueId].DietyName);
        }
        return text;
    }

    /// <summary>
    /// Bounty tags run first, then the generic tags, just as in the quest overload.
    /// </summary>
    public static string ParseText(string text, CachedBounty quest)
    {
        if (quest != null)
        {
            text = _bountyRelatedParsedText(text, quest);
        }

        text = _parseGenericTags(text);
        return text;
    }

    /// <summary>
    /// Disables every current choice; OnOptionSelected calls this after a pick.
    /// </summary>
    public void DisableChoices()
    {
        foreach (ScriptedEventTextChoice choice in mChoices)
        {
            choice.SetAsDisabled();
        }
    }
}
