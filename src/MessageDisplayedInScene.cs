using TMPro;
using UnityEngine;

/// <summary>
/// A short message shown on screen (see ConversationManager.ShowMessage) until it is shut down.
/// </summary>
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

    /// <summary>
    /// Removes the message from the scene.
    /// </summary>
    public void Shutdown()
    {
        Destroy(gameObject);
    }
}
