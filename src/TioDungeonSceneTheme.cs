/*
 * On Awake, finds its layout among its children if none was assigned in the inspector.
 */
using UnityEngine;

public class TioDungeonSceneTheme : MonoBehaviour
{
    [SerializeField]
    public TioDungeonSceneLayout Layout;

    public void Awake()
    {
        if (Layout == null)
        {
            Layout = GetComponentInChildren<TioDungeonSceneLayout>();
        }
    }
}
