/*
 * Wraps a Unity InputField with a label and placeholder, filtering the field to letters, digits,
 * spaces and , . ! ' before notifying a caller-supplied callback. On Steam Deck, selecting it
 * opens Steam's gamepad text keyboard, and the dismissal handler copies submitted text into the
 * field before disposing its callback handle. It also reports focus, sets or reads the displayed
 * text, and greys the label and text when disabled.
 */
using System.Text.RegularExpressions;
using TIO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Steamworks;

public class TextInput : MonoBehaviour
{
    [SerializeField]
    private Text Text;
    [SerializeField]
    private TextMeshProUGUI Label;
    [SerializeField]
    private Text PlaceholderText;
    [SerializeField]
    private InputField InputField;
    
    protected Callback<GamepadTextInputDismissed_t> m_GamepadTextInputDismissed;

    public void ForceToCurrentInput()
    {
        InputField.ActivateInputField();
    }

    public delegate void CallbackInputChanged();

    public void SetLabel(string label, string placeholder, CallbackInputChanged cb)
    {
        Label.SetText(label);
        PlaceholderText.text = placeholder;
        // The filter is attached only when a callback is given, and each call adds another
        // listener.
        if (cb != null)
        {
            InputField.onValueChanged.AddListener((string a) =>
            {
                // Strips every character outside the allowed set, e.g. "Hi@you" becomes "Hiyou",
                // then calls cb.
                InputField.text = Regex.Replace(InputField.text, "[^a-zA-Z0-9 ,.!']", "");
                cb?.Invoke();
            });
        }
    }
    
    public void SetAsSelected()
    {
        Debug.Log("TextInput::SetAsSelected");
        if (Loader.Instance.IsOnSteamDeck())
        {
            // we intentionally dont use the returned value here, Caller identifies as whether or not the function call posted a message back, not whether or not the message will get back based on events.
            SteamUtils.ShowGamepadTextInput(EGamepadTextInputMode.k_EGamepadTextInputModeNormal, EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine, Label.text, (uint) InputField.characterLimit, InputField.text);
            // The handle is created after the keyboard is requested and disposed in the handler,
            // so each selection registers a fresh one.
            m_GamepadTextInputDismissed = Callback<GamepadTextInputDismissed_t>.Create(OnGamepadTextInputDismissed);
        }
    }
    
    private void OnGamepadTextInputDismissed(GamepadTextInputDismissed_t pCallback)
    {
        Debug.Log("[" + GamepadTextInputDismissed_t.k_iCallback + " - GamepadTextInputDismissed] - " + pCallback.m_bSubmitted + " -- " + pCallback.m_unSubmittedText);

        if (pCallback.m_bSubmitted)
        {
            uint textLength = SteamUtils.GetEnteredGamepadTextLength();
            Debug.Log("SteamUtils.GetEnteredGamepadTextLength() - " + textLength);
            
            // The submitted length plus one is passed as the buffer size, leaving room for the
            // string terminator.
            bool success = SteamUtils.GetEnteredGamepadTextInput(out string text, pCallback.m_unSubmittedText + 1);
            Debug.Log("SteamUtils.GetEnteredGamepadTextInput(out Text, pCallback.m_unSubmittedText + 1) - " + success + " -- " + text);

            InputField.text = text;
        }

        // Disposed whether or not text was submitted, ending this handle's subscription.
        m_GamepadTextInputDismissed.Dispose();
    }

    /// <summary>
    /// Returns true if the user is currently typing in this text box.
    /// </summary>
    public bool HasFocus => InputField.isFocused;

    public void SetDisplayText(string text)
    {
        InputField.text = text;
    }

    public string GetDisplayText()
    {
        // Reads the text component's text rather than InputField.text.
        InputField.textComponent.SetAllDirty();
        return InputField.textComponent.text;
    }

    public void SetEnabled(bool enabled)
    {
        if (enabled)
        {
            Label.color = Utility.HexToColor(0xe0dbca);
            Text.color = Utility.HexToColor(0x9f9583);
        }
        else
        {
            Label.color = Color.gray;
            Text.color = Color.gray;
        }
    }
}
