/*
 * Component that links a scene's layout object to its DungeonTile.
 */
using UnityEngine;

public class TioDungeonSceneLayout : MonoBehaviour
{
    [SerializeField]
    public DungeonTile Scene;
}
