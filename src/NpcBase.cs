using UnityEngine;

/// <summary>
/// Base of the non-player characters placed in town and world scenes.
/// </summary>
public class NpcBase : MonoBehaviour
{
}
