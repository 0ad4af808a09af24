/*
 * A save popup with an input field for a save name. The chosen name is written to the difficulty
 * options, and then the callback set by SetCreateSaveCallback is invoked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class SavePop : GenPop
{
    [SerializeField]
    private GameObject InputContainer;
    [SerializeField]
    private TextInput TextInput;

    public string TempNameForInputText = "";

    private PopupManager.PopupButtonCallback CreateSaveCallback;

    /// <summary>
    /// Seeds the input with TempNameForInputText and gives it focus.
    /// </summary>
    public void ShowInput()
    {
        InputContainer.SetActive(true);
        TextInput.SetDisplayText(TempNameForInputText);
        TextInput.ForceToCurrentInput();
    }

    public void CloseInput()
    {
        // The name is stored before the callback runs so the callback can use it.
        // SetCreateSaveCallback must have been called first.
        SystemsManager.Instance.DifficultyOptions.CustomFileDisplayName = TextInput.GetDisplayText();
        CreateSaveCallback();

        InputContainer.SetActive(false);
    }

    /// <summary>
    /// Hides the input without storing a name or calling the save callback.
    /// </summary>
    public void CloseButtonClicked()
    {
        InputContainer.SetActive(false);
    }

    public void SetCreateSaveCallback(PopupManager.PopupButtonCallback callback)
    {
        CreateSaveCallback = callback;
    }
}
