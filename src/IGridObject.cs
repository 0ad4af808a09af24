using UnityEngine;

/// <summary>
/// Base of the objects that can occupy a grid cell (units, obstacles, pick-ups), so that a cell's
/// occupant can be handed around as one engine object.
/// </summary>
public abstract class IGridObject : MonoBehaviour
{
}
