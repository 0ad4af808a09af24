using System.Collections.Generic;
using TMPro;
using TIO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List item script for attribute view which includes both description text and a bonus amount
/// </summary>
public class LevelUpAttributeListItem : SimpleListItem
{
    [SerializeField]
    private UiElementWithTooltip Tooltip1;

    [SerializeField]
    private UiElementWithTooltip Tooltip2;

    [SerializeField]
    private TextMeshProUGUI Value;

    [SerializeField]
    private Button UndoButton;

    // For the pick attributes view
    private LevelUpScreen Screen;
    private CharacterEnums.CharacterStats Stat;

    /// <summary>
    /// Each time the item is enabled it starts with no undo available.
    /// </summary>
    private void OnEnable()
    {
        UndoButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the name of the attribute
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text, string value, CharacterEnums.CharacterStats stat, LevelUpScreen screen)
    {
        BaseClass character = screen.GetCurrentCharacter();

        Text.SetText(text);
        Value.SetText(value);
        Stat = stat;
        Screen = screen;
    }

    public void OnUndo()
    {
         UndoButton.gameObject.SetActive(false);
        Screen.UndoPointToAttribute(Stat);
    }

    public void OnAddPointButton()
    {
        // Points are only added while the screen still has some to spend; undo becomes available
        // once a point goes in.
        if (Screen.RemainingPoints() > 0)
        {
             UndoButton.gameObject.SetActive(true);
            Screen.AddPointToAttribute(Stat);
        }
    }
}
