using UnityEngine;
using TIO;
using static EventManager;
using static Team;

public class CombatAreaCollider : MonoBehaviour
{

}
