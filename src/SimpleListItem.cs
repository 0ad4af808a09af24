/*
 * Base list item with a TextMeshPro label and an untyped Data slot; SetText applies the alignment,
 * centred by default, before the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SimpleListItem : GridListItem
{
    /// <summary>
    /// The display text for this element
    /// </summary>
    [SerializeField]
    protected TextMeshProUGUI Text;

    public object Data;
    
    public virtual void SetText(string text, TextAlignmentOptions align = TextAlignmentOptions.Center)
    {
        Text.alignment = align;
        Text.SetText(text);
    }
}
