using UnityEngine;

/// <summary>
/// Base of the world objects the pointer can hover (characters on the stage).
/// </summary>
public class BaseMouseOverObject : MonoBehaviour
{
}
