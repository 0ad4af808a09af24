using UnityEngine;

/// <summary>
/// The item tooltip panel of the inventory windows (tagged "Tooltip").
/// </summary>
public class Tooltip : MonoBehaviour
{
    /// <summary>
    /// Hides the tooltip panel.
    /// </summary>
    public void deactivateTooltip()
    {
        gameObject.SetActive(false);
    }
}
