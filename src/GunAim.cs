/*
 * Stores border margins and caches the nearest parent Camera in Start, exposing the private
 * isOutOfBounds flag through GetIsOutOfBounds.
 */
using UnityEngine;

public class GunAim : MonoBehaviour
{
    public int borderLeft;
    public int borderRight;
    public int borderTop;
    public int borderBottom;
    private Camera parentCamera;

    private bool isOutOfBounds;

    // Start is called before the first frame update
    void Start()
    {
        parentCamera = GetComponentInParent<Camera>();
    }

    public bool GetIsOutOfBounds()
    {
        return isOutOfBounds;
    }

}
