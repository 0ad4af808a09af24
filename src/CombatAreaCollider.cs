/*
 * Declares a MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using TIO;
using static EventManager;

public class CombatAreaCollider : MonoBehaviour
{

}
