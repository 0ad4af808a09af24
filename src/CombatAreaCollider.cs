using UnityEngine;
using TIO;
using static EventManager;
using static Team;
using TilesOfInterest.Misc;

public class CombatAreaCollider : MonoBehaviour
{

}
