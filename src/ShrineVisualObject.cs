/*
 * Declares an empty MonoBehaviour component that can be attached to GameObjects but defines no
 * fields or behavior.
 */
using PathCreation;
using UnityEngine;

public class ShrineVisualObject : MonoBehaviour
{
}
