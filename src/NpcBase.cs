/*
 * A component with no members; an object carrying it can only be found by its type.
 */
using UnityEngine;

public class NpcBase : MonoBehaviour
{
}
