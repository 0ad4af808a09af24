using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI component for the input hint bar. It displays what buttons do various things in this screen.
/// </summary>
public class HintBar : MonoBehaviour
{
    [SerializeField]
    private GameObject HintPrefab;

    private List<UiHintObject> Hints = new List<UiHintObject>();

    /// <summary>
    /// Adds a new hint to the hint bar with the given input and text
    /// </summary>
    /// <param name="input"></param>
    /// <param name="text"></param>
    public void AddHint(string input, string text)
    {
        // creat the new hint from the prefab and add it to the list of hints
        GameObject hint = Instantiate(HintPrefab, this.transform);
        // Calls GetComponent twice; both calls return the same component.
        hint.GetComponent<UiHintObject>().SetHint(input, text);
        UiHintObject obj = hint.GetComponent<UiHintObject>();
        Hints.Add(obj);
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Removes any hints with the given input name
    /// </summary>
    /// <param name="input"></param>
    public void RemoveHint(string input)
    {
        for (var i = 0; i < Hints.Count; i++)
        {
            if (Hints[i] != null && Hints[i].Action.name == input)
            {
                Destroy(Hints[i].gameObject);
                // Decrementing i makes the loop check the element that shifts into the removed
                // slot.
                Hints.RemoveAt(i--);
            }
        }
    }

    public void ClearHints()
    {
        // The list is not emptied here, so its destroyed entries stay in it and are skipped later
        // by the null checks.
        for (var i = 0; i < Hints.Count; i++)
        {
            if (Hints[i] != null)
            {
                Destroy(Hints[i].gameObject);
            }
        }
    }
}
