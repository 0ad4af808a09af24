/*
 * Walks a city NPC along a looping chain of patrol nodes and removes it from the scene for the
 * length of a combat. OnEnable subscribes to combat start and launches the patrol coroutine.
 * Combat start deactivates the object, which stops the coroutine and runs OnDisable. Combat end
 * reactivates it, so OnEnable runs again and restarts the patrol from the first node.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CityNpcBase : NpcBase
{
	public CityNpcPatrolNode[] PatrolRoutes;
	bool RunningPatrol = true;

	public void OnEnable()
	{
		EventManager.Instance.OnCombatStart += Instance_OnCombatStart;
		if (PatrolRoutes.Length > 0)
		{
			RunningPatrol = true;
			StartCoroutine(_runPatrol());
		}
		else
		{
			RunningPatrol = false;
		}
	}

	IEnumerator _runPatrol()
	{
		// Snaps to the first node on x and y, keeping the NPC's own depth.
		transform.position = new Vector3(PatrolRoutes[0].transform.position.x, PatrolRoutes[0].transform.position.y, transform.position.z);
		int curPatrolIndex = 0;
		while (RunningPatrol)
		{
			float remainingPauseTimer = 0f;
			if (PatrolRoutes[curPatrolIndex].PauseTimer > 0f)
			{
				GetComponentInChildren<Animator>().SetFloat("Speed", 0f);
				remainingPauseTimer = PatrolRoutes[curPatrolIndex].PauseTimer;
			}

			Vector2 lastNode = PatrolRoutes[curPatrolIndex].transform.position;

			// Move to next patrol point
			if (++curPatrolIndex >= PatrolRoutes.Length) { curPatrolIndex = 0; }

			// Facing compares the next node with the node just left: nodes at x 0, 100 and 50 give
			// right, then left, then left again on the wrap back to 0.
			if (PatrolRoutes[curPatrolIndex].transform.position.x >= lastNode.x)
			{
				transform.localScale = new Vector3(1, 1, 1);
			}
			else
			{
				transform.localScale = new Vector3(-1, 1, 1);
			}

			if (remainingPauseTimer > 0f)
			{
				yield return new WaitForSeconds(remainingPauseTimer);
			}

			// Walk towards the point, with a max threshold
			GetComponentInChildren<Animator>().SetFloat("Speed", 1f);
			// Moves at 200 units per second and stops within 5 units, so the next leg starts near
			// the node rather than exactly on it.
			while (Vector2.Distance(PatrolRoutes[curPatrolIndex].transform.position, transform.position) > 5f && RunningPatrol)
			{
				Vector2 newNpcPos = Vector2.MoveTowards(transform.position, PatrolRoutes[curPatrolIndex].transform.position, Time.deltaTime * 200f);
				transform.position = new Vector3(newNpcPos.x, newNpcPos.y, transform.position.z);
				yield return null;
			}

			yield return null;
		}

		GetComponentInChildren<Animator>().SetFloat("Speed", 0);
	}


	private void Instance_OnCombatStart()
	{
		RunningPatrol = false;
		EventManager.Instance.OnCombatEnd += Instance_OnCombatEnd;
		gameObject.SetActive(false);
	}

	private void Instance_OnCombatEnd(EndOfCombatReason reason)
	{
		EventManager.Instance.OnCombatEnd -= Instance_OnCombatEnd;
		gameObject.SetActive(true);
	}

	public void OnDisable()
	{
		EventManager.Instance.OnCombatStart -= Instance_OnCombatStart;
	}
}
