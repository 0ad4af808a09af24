/*
 * Lets the player type a new guild name and applies it through GuildManager when OnNameUpdate
 * runs; the only input it acts on is Cancel, which closes the screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsChangeMiscScreen : InputHandlerBase
{
    [SerializeField]
    TextInput InputField;
    float inputFocusTime = 0;


    public void Awake()
    {
        Hints = new List<HintObject>();

        Hints.Add(new HintObject("Cancel", "Close"));
        InputField.SetDisplayText("");
    }

    protected override void OnCloseButton()
    {
        Destroy(gameObject);
    }

    public void Update()
    {
        if (InputField.HasFocus)
            inputFocusTime = Time.time;
    }

    /// <summary>
    /// Whitespace-only input is ignored, but a non-blank name is stored untrimmed, so "  Ravens "
    /// keeps its spaces.
    /// </summary>
    public void OnNameUpdate()
    {
        string Text = InputField.GetDisplayText();
        if ((Text.Trim().Length > 0) && (Text.Trim().Length > 0))
        {
            GuildManager.Instance.SetGuildName(Text);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        Inputs.Add(TioInputManager.Instance.RegisterInput("MoveVert", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Move", HandleInput, this));
        Inputs.Add(TioInputManager.Instance.RegisterInput("Cancel", HandleInput, this));
        HasSoloFocus = true;
        UpdateHints();
        TioInputManager.Instance.SetReticleVisible(true);
    }

    public void ItemSelected(Item item, bool equipItem)
    {

    }

    /// <summary>
    /// Destroys the screen when Cancel is pressed but still returns false, so the input is not
    /// reported as consumed.
    /// </summary>
    bool HandleInput(string action, HandledInputObject inputValue)
    {
        bool ret = false;

        if ((action == "Cancel") && inputValue.AsBool)
        {
            OnCloseButton();
        }
        return ret;
    }



}
