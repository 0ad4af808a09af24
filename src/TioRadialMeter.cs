using UnityEngine;

/// <summary>
/// The round meter on a camping incense button (its image is wired in the button's prefab).
/// </summary>
public class TioRadialMeter : MonoBehaviour
{
}
