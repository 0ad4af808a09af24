/*
 * Moves the world map icon along an A* path: TrySearchPath asks for a route from the icon to the
 * object named "TargetPos", OnPathComplete stores it and restarts at its first point, and Update
 * steps toward one point at a time while canMove is set. Passing the last point clears canMove
 * and, for the player's own icon, tells the world map it has arrived.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AIPath2DWorldMapPlayer : MonoBehaviour
{
	public const float BaseSpeed = 35f;

	public TravelDestinationObj Destination;
	public bool canMove;
	public float maxSpeed = BaseSpeed;
	public Path path = new Path();
	private int mNextPoint;

	public List<Vector3> CurrentPath => new List<Vector3>(path.vectorPath);

	public List<GraphNode> CurrentNodePath => new List<GraphNode>(path.path);

	public void TrySearchPath()
	{
		var astarObject = GameObject.Find("AStar");
		var astar = astarObject != null ? astarObject.GetComponent<AstarPath>() : null;
		// Falls back to the active AstarPath when there is no "AStar" object or it has no
		// AstarPath component.
		if (astar == null)
			astar = AstarPath.active;
		var target = GameObject.Find("TargetPos").transform.position;
		astar.StartPath(ABPath.Construct(transform.position, target, OnPathComplete));
	}

	private void OnPathComplete(Path p)
	{
		path = p;
		mNextPoint = 0;
		EventManager.Instance.TriggerPathfindingComplete();
	}

	public void Update()
	{
		if (!canMove || path.vectorPath.Count == 0)
			return;
		if (mNextPoint >= path.vectorPath.Count)
		{
			canMove = false;
			if (WorldInfo.Instance != null && WorldInfo.Instance.PlayerMapIconTransform == transform)
				WorldInfo.Instance.WorldMap.ArrivedAtDestination();
			return;
		}
		var target = path.vectorPath[mNextPoint];
		// The icon's own z is kept so only x and y move, and the 0.01 arrival check is done in 2D.
		target.z = transform.position.z;
		transform.position = Vector3.MoveTowards(transform.position, target, maxSpeed * Time.deltaTime);
		if (Vector2.Distance(transform.position, target) < 0.01f)
			mNextPoint++;
	}
}
