/*
 * Extends the skill bar with show and hide fading, fixed hotkeys per slot, keyboard or gamepad
 * navigation across slots, and an info bar of translated prompts. Selecting a good-guy character
 * registers the navigation inputs and starts a fade-in that waits until IsActive is true; any
 * other character, or the combat-end event, unregisters them and hides the bar. CurIndex tracks
 * the slot the navigation keys have highlighted, with -1 meaning none, and HandleInput moves it
 * between a lower row of slots 0-4 and an upper row of 5-10. Slots are looked up as children named
 * Ability followed by their index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillbarUI : SkillbarBase
{
    /// <summary>
    /// Gate for fade-in: Fader(false) idles until this becomes true. Awake sets it false and
    /// nothing else here sets it.
    /// </summary>
    public bool IsActive 
    { 
        get { return isActive; } 
        set { isActive = value; }
    }

    private Transform mAbilityHighlightSmall;
    private bool isActive;

    private CanvasGroup CanvasGroup;

    /// <summary>
    /// Slot index highlighted by navigation keys; -1 after each character selection means nothing
    /// is highlighted yet.
    /// </summary>
    private int CurIndex;

    /// <summary>
    /// Running fade, kept so the next selection can stop it before starting another.
    /// </summary>
    private Coroutine FadeRoutine;

    [SerializeField]
    private GameObject InfoBar;
    [SerializeField]
    private TMPro.TextMeshProUGUI InfoBarText;
    [SerializeField]
    private RectTransform InfoBarBG;

    [SerializeField] public RectTransform LegendaryItemAbilityContainer;

    /// <summary>
    /// Hover marker for the legendary slot, index 11, shown instead of the small highlight.
    /// </summary>
    [SerializeField]
    private GameObject LegendaryHover;

    /// <summary>
    /// The small highlight is found before base.Awake because base.Awake calls the overridden
    /// HideHighlight, which tints it. The bar starts invisible until a fade-in runs.
    /// </summary>
    public override void Awake()
    {
        mAbilityHighlightSmall = transform.Find("AbilityHighlightSmall");
        CanvasGroup = GetComponent<CanvasGroup>();
        CanvasGroup.alpha = 0.0f;
        IsActive = false;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Subscribed each time the component is enabled.
        EventManager.Instance.OnCombatEnd += OnCombatEnd;
    }

    /// <summary>
    /// Hides the bar at once rather than through Fader, and drops all registered navigation inputs.
    /// </summary>
    private void OnCombatEnd(EndOfCombatReason r)
    {
        if (CanvasGroup != null)
        {
            CanvasGroup.alpha = 0f;
        }
        SetupInputs(false);
    }

    /// <summary>
    /// The base call fills the slots first; navigation then restarts with no slot highlighted.
    /// </summary>
    public override void SetCurrentlySelectedCharacter(BaseClass character)
    {
        base.SetCurrentlySelectedCharacter(character);
        CurIndex = -1;
        if (character.IsGoodGuy)
        {
            SetupInputs(true);
            // Each call stops the previous fade before starting a new one, so fade-in and
            // fade-out never run together.
            if (FadeRoutine != null) StopCoroutine(FadeRoutine);
            FadeRoutine = StartCoroutine(Fader(false));
        }
        else
        {
            SetupInputs(false);
            if (FadeRoutine != null) StopCoroutine(FadeRoutine);
            FadeRoutine = StartCoroutine(Fader(true));
        }
    }

    /// <summary>
    /// Returns null when no child has that name, for example index -1 from a failed IndexOf in
    /// ShowSelection.
    /// </summary>
    public SkillUI GetSkill(int index)
    {
        Transform t = transform.Find($"Ability{index}");
        if (t != null)
        {
            return t.GetComponent<SkillUI>();
        }
        return null;
    }

    /// <summary>
    /// Searches only direct children and returns the first whose assigned skill IdName matches;
    /// slots with no skill are passed over.
    /// </summary>
    public SkillUI GetSkill(string uniqueId)
    {
        foreach (Transform t in transform)
        {
            if (t.gameObject.TryGetComponent<SkillUI>(out var skillUI))
            {
                if (skillUI.Skill != null && skillUI.Skill.IdName == uniqueId)
                {
                    return skillUI;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Hotkeys fire only in combat, at start of turn or while choosing a target. The else-if chain
    /// lets at most one hotkey act per frame, the earliest listed winning if several are pressed.
    /// Each maps to a fixed slot 0 to 10 and uses GetSkill's result directly, so those children
    /// must exist; slot 11 has no hotkey.
    /// </summary>
    public void Update()
    {
        if (SystemsManager.Instance.StateManager.CurrentGameState == GameState.Combat)
        {
            if (CombatEngineTIO.Instance.CurrentCombatState == CombatState.START_OF_TURN || CombatEngineTIO.Instance.CurrentCombatState == CombatState.CHOOSE_TARGET)
            {
                if (TioInputManager.Instance.HandleInput("BasicAttack").AsBool)
                {
                    GetSkill(0).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("Ability 1").AsBool)
                {
                    GetSkill(1).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("Ability 2").AsBool)
                {
                    GetSkill(2).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("Ability 3").AsBool)
                {
                    GetSkill(3).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("Ability 4").AsBool)
                {
                    GetSkill(4).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("MoveAbility").AsBool)
                {
                    GetSkill(5).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("UndoMovement").AsBool)
                {
                    GetSkill(6).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("Open Item In Combat").AsBool || TioInputManager.Instance.HandleInput("Open Inventory").AsBool)
                {
                    GetSkill(7).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("Escape From Combat").AsBool)
                {
                    GetSkill(8).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("Guard Ability").AsBool)
                {
                    GetSkill(9).UseAbility();
                }
                else if (TioInputManager.Instance.HandleInput("Wait").AsBool)
                {
                    GetSkill(10).UseAbility();
                }
            }
        }
    }

    /// <summary>
    /// Alpha moves at 5 per second, so a full fade takes about 0.2 s: at 60 fps each frame steps
    /// about 0.083 and reaches 1 in 12 frames. The loop can overshoot, so alpha is set exactly
    /// afterwards.
    /// </summary>
    private IEnumerator Fader(bool fadeOut)
    {
        if (fadeOut)
        {
            while (CanvasGroup.alpha > 0.0f)
            {
                CanvasGroup.alpha -= 5f * Time.deltaTime;
                yield return null;
            }
            CanvasGroup.alpha = 0f;
        }
        else
        {
            // Fade-in waits here with alpha unchanged until IsActive is set; a new selection
            // stopping this routine also ends the wait.
            while (!IsActive)
            {
                yield return null;
            }

            while (CanvasGroup.alpha < 1.0f)
            {
                CanvasGroup.alpha += 5f * Time.deltaTime;
                yield return null;
            }
            CanvasGroup.alpha = 1f;
        }
        yield return null;
    }

    /// <summary>
    /// Also hides the small marker and the legendary hover, so one call clears every hover mark.
    /// </summary>
    public override void HideHighlight()
    {
        base.HideHighlight();
        mAbilityHighlightSmall.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

        if (LegendaryHover != null)
        {
            LegendaryHover.SetActive(false);
        }
    }

    public override void HideSelection()
    {
        base.HideSelection();
    }

    /// <summary>
    /// Maps the skill to its slot through its position in the character's combat-active list. The
    /// previous selection is hidden first; only slots using the large highlight get the selection
    /// marker, placed exactly on the slot.
    /// </summary>
    public override void ShowSelection(BaseSkill skill)
    {
        if(CurrentlySelectedCharacter != null)
        {
            SkillUI skillUI = GetSkill(CurrentlySelectedCharacter.GetCombatActiveSkills().IndexOf(skill));
            HideSelection();

            if (skillUI != null)
            {
                if (skillUI.UseLargeHighlight)
                {
                    mAbilitySelect.GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 1f);
                    mAbilitySelect.transform.position = skillUI.transform.position;
                }                
            }
        }        
    }

    /// <summary>
    /// Clears both markers, then shows one: the large one placed on large slots, the legendary
    /// hover for slot 11, otherwise the small one shifted 4 units left and down. This replaces the
    /// base 16-unit offset.
    /// </summary>
    public override void HighlightAbility(SkillUI t)
    {
        if (LegendaryHover != null)
        {
            LegendaryHover.SetActive(false);
        }

        mAbilityHighlight.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        mAbilityHighlightSmall.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

        if (t.UseLargeHighlight)
        {
            mAbilityHighlight.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            mAbilityHighlight.transform.position = t.transform.position;
        }
        else
        {
            if (t.AbilityIndex == 11) // legendary
            {
                LegendaryHover.SetActive(true);
            }
            else
            {
                mAbilityHighlightSmall.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                mAbilityHighlightSmall.transform.position = t.transform.position - new Vector3(4f, 4f, 0f);
            }
        }
    }

    /// <summary>
    /// Always unregisters first and starts a fresh list, so repeated calls never stack
    /// registrations, and with active false the bar ends up with no inputs. All six inputs route to
    /// HandleInput, which has no case for Move, so Move returns false.
    /// </summary>
    private void SetupInputs(bool active)
    {
        RemoveRegisteredInputs();

        Inputs = new List<TioInputRegister>();


        if (active)
        {
            Inputs.Add(TioInputManager.Instance.RegisterInput("HotbarLeft", HandleInput, this));
            Inputs.Add(TioInputManager.Instance.RegisterInput("HotbarRight", HandleInput, this));
            Inputs.Add(TioInputManager.Instance.RegisterInput("HotbarUp", HandleInput, this));
            Inputs.Add(TioInputManager.Instance.RegisterInput("HotbarDown", HandleInput, this));
            Inputs.Add(TioInputManager.Instance.RegisterInput("Move", HandleInput, this));

            Inputs.Add(TioInputManager.Instance.RegisterInput("Confirm", HandleInput, this));
        }
    }

    /// <summary>
    /// Each non-None value shows the bar with the translation for its key; None and any other value
    /// hide it.
    /// </summary>
    public void UpdateInfoBar(InfoBarDetailEnum details)
    {
        switch (details)
        {
            case InfoBarDetailEnum.SelectTarget:
                InfoBar.SetActive(true);
                InfoBarText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_SelectTarget"));
                break;
            case InfoBarDetailEnum.SelectSecondTarget:
                InfoBar.SetActive(true);
                InfoBarText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_SelectSecondTarget"));
                break;
            case InfoBarDetailEnum.Select2ndAlly:
                InfoBar.SetActive(true);
                InfoBarText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_Select2ndAlly"));
                break;
            case InfoBarDetailEnum.SelectEmptyCell:
                InfoBar.SetActive(true);
                InfoBarText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_SelectEmptyCell"));
                break;
            case InfoBarDetailEnum.NoValidTarget:
                InfoBar.SetActive(true);
                InfoBarText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_NoTargetAvailable"));
                break;
            case InfoBarDetailEnum.SelectAlly:
                InfoBar.SetActive(true);
                InfoBarText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_SelectAlly"));
                break;
            case InfoBarDetailEnum.SelectDestination:
                InfoBar.SetActive(true);
                InfoBarText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_SelectDestination"));
                break;
            case InfoBarDetailEnum.SelectDirection:
                InfoBar.SetActive(true);
                InfoBarText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_SelectDirection"));
                break;
            case InfoBarDetailEnum.SelectLocation:
                InfoBar.SetActive(true);
                InfoBarText.SetText(I2.Loc.LocalizationManager.GetTranslation("tio_SelectLocation"));
                break;
            case InfoBarDetailEnum.None:
            default:
                InfoBar.SetActive(false);
                break;
        }
        // Background width follows the text plus 40 of padding, so a preferredWidth of 200 gives
        // 240. It is recomputed even when the bar is hidden.
        InfoBarBG.sizeDelta = new Vector2(InfoBarText.preferredWidth + 40, InfoBarBG.sizeDelta.y);
    }
    /// <summary>
    /// Returns true only for Confirm on a highlighted slot, any HotbarLeft event and a HotbarRight
    /// release. Every other path, a null value included, returns false.
    /// </summary>
    private bool HandleInput(string action, HandledInputObject inputValue)
    {
        if (inputValue == null)
        {
            return false;
        }

        switch (action)
        {
            case "HotbarUp":
                if (inputValue.AsBool)
                {
                    TioInputManager.Instance.SetReticleVisible(true);
                    SkillUI next = null;
                    // From the lower row, Up maps 0-3 to 5-8 and 4 to 10. From -1 Up does
                    // nothing.
                    if (CurIndex >= 0 && CurIndex < 5)
                    {
                        HideHighlight();
                        switch (CurIndex)
                        {
                            case 0:
                                CurIndex = 5;
                                break;
                            case 1:
                                CurIndex = 6;
                                break;
                            case 2:
                                CurIndex = 7;
                                break;
                            case 3:
                                CurIndex = 8;
                                break;
                            case 4:
                                CurIndex = 10;
                                break;
                        }
                        // The switch covers every value 0 to 4, so the lookup always uses a real
                        // slot index.
                        next = gameObject.transform.Find($"Ability{CurIndex}").GetComponent<SkillUI>();
                        HighlightAbility(next);
                        // Moves the virtual pointer, if the scene has one, 30 units right and up
                        // from the slot so the pointer follows the highlight.
                        var m = FindObjectOfType<UnityEngine.InputSystem.UI.VirtualMouseInput>();
                        if (m != null)
                        {
                            m.ForceMouseToPosition((Vector2)((next.transform as RectTransform).position + new Vector3(30f, 30f)));
                        }
                    }
                }
                else
                {
                    return false;
                }
                break;

            case "HotbarDown":
                if (inputValue.AsBool)
                {
                    TioInputManager.Instance.SetReticleVisible(true);
                    SkillUI previous = null;
                    // Down acts only from the upper row: 5-9 go to 0-4 and 10 goes to 5, and
                    // CurIndex then takes the found slot's AbilityIndex. HideHighlight runs before
                    // the lookup, so an unmatched index or a missing child leaves no highlight.
                    if (CurIndex >= 5)
                    {
                        HideHighlight();
                        switch (CurIndex)
                        {
                            case 5:
                                previous = GetSkill(0);
                                break;
                            case 6:
                                previous = GetSkill(1);
                                break;
                            case 7:
                                previous = GetSkill(2);
                                break;
                            case 8:
                                previous = GetSkill(3);
                                break;
                            case 9:
                                previous = GetSkill(4);
                                break;
                            case 10:
                                previous = GetSkill(5);
                                break;
                        }
                        if (previous != null)
                        {
                            CurIndex = previous.AbilityIndex;
                            HighlightAbility(previous);
                            var m = FindObjectOfType<UnityEngine.InputSystem.UI.VirtualMouseInput>();
                            if (m != null)
                            {
                                m.ForceMouseToPosition((Vector2)((previous.transform as RectTransform).position + new Vector3(30f, 30f)));
                            }
                        }
                    } 
                }
                else
                {
                    return false;
                }
                break;

            case "HotbarLeft":
                if (inputValue.AsBool)
                {
                    TioInputManager.Instance.SetReticleVisible(true);
                    // Left wraps within each row: 5 goes to 10 and 0 goes to 4. From -1 the
                    // decrement gives -2, which also lands on 4.
                    if (CurIndex == 5)
                    {
                        CurIndex = 10;
                    }
                    else
                    {
                        CurIndex--;
                        if (CurIndex < 0)
                        {
                            CurIndex = 4;
                        }
                    }
                    SkillUI next = gameObject.transform.Find($"Ability{CurIndex}").GetComponent<SkillUI>();
                    HideHighlight();
                    HighlightAbility(next);
                    var m = FindObjectOfType<UnityEngine.InputSystem.UI.VirtualMouseInput>();
                    if (m != null)
                    {
                        m.ForceMouseToPosition((Vector2)((next.transform as RectTransform).position + new Vector3(30f, 30f)));
                    }
                }
                return true;

            case "HotbarRight":
                if (inputValue.AsBool)
                {
                    TioInputManager.Instance.SetReticleVisible(true);
                    SkillUI next = null;
                    // Right from -1 starts at 0, and 4 steps into the upper row at 5. Past 10 it
                    // wraps back to 5, so once in the upper row Right stays there.
                    CurIndex++;
                    if (CurIndex > 10)
                    {
                        CurIndex = 5;
                    }
                    next = gameObject.transform.Find($"Ability{CurIndex}").GetComponent<SkillUI>();
                    HideHighlight();
                    HighlightAbility(next);
                    var m = FindObjectOfType<UnityEngine.InputSystem.UI.VirtualMouseInput>();
                    if (m != null)
                    {
                        m.ForceMouseToPosition((Vector2)((next.transform as RectTransform).position + new Vector3(30f, 30f)));
                    }
                }
                else
                {
                    return true;
                }
                break;

            case "Confirm":
                // Ignored until navigation has highlighted a slot.
                if (inputValue.AsBool && CurIndex != -1)
                {
                    Transform t = gameObject.transform.Find($"Ability{CurIndex}");
                    SkillUI skillUI = t.GetComponent<SkillUI>();
                    skillUI.UseAbility();
                    TioInputManager.Instance.SetReticleVisible(true);
                    return true;
                }
                else
                {
                    return false;
                }
        }
        return false;
    }
}
