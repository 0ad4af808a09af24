/*
 * Shows a text message on its object, adding a text component when none is assigned, and destroys
 * the whole object on Shutdown.
 */
using TMPro;
using UnityEngine;

public class MessageDisplayedInScene : MonoBehaviour
{
    public TextMeshProUGUI Text;

    public void SetMessage(string text)
    {
        if (Text == null)
        {
            Text = gameObject.AddComponent<TextMeshProUGUI>();
        }
        Text.SetText(text);
    }

    public void Shutdown()
    {
        Destroy(gameObject);
    }
}
