/*
 * Marks a patrol waypoint and how long an NPC waits there.
 */
using UnityEngine;

public class CityNpcPatrolNode : MonoBehaviour
{
	public float PauseTimer = 0.0f;
}
