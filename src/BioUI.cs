/*
 * Shows the active party character's origin description, then sets the text rect's height to the
 * text's preferred height, caching the RectTransform on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class BioUI : MonoBehaviour
{
    public Text BackgroundText;

    private RectTransform textRect;

    public void UpdateText()
    {
        BackgroundText.text = PartyManager.Instance.GetCurrentlyActiveCharacter().CharacterInfo.PlainTextOriginDescription;


        if (textRect == null)
        {
            textRect = BackgroundText.GetComponent<RectTransform>();
        }

        textRect.sizeDelta = new Vector2(textRect.sizeDelta.x, BackgroundText.preferredHeight);
    }
}
