using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Moves a world map marker along travel paths. TrySearchPath finds the path from the marker to
/// the "TargetPos" object over the scene's A* graph and announces it through
/// EventManager.TriggerPathfindingComplete. While canMove is set the marker walks the path at
/// maxSpeed units a second; the player's marker arrives at its Destination at the end.
/// </summary>
public class AIPath2DWorldMapPlayer : MonoBehaviour
{
	public const float BaseSpeed = 35f;

	public TravelDestinationObj Destination;
	public bool canMove;
	public float maxSpeed = BaseSpeed;
	public Path path = new Path();
	private int mNextPoint;

	/// <summary>
	/// A copy of the points of the current path, start first.
	/// </summary>
	public List<Vector3> CurrentPath => new List<Vector3>(path.vectorPath);

	public List<GraphNode> CurrentNodePath => new List<GraphNode>(path.path);

	public void TrySearchPath()
	{
		var astarObject = GameObject.Find("AStar");
		var astar = astarObject != null ? astarObject.GetComponent<AstarPath>() : null;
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
		target.z = transform.position.z;
		transform.position = Vector3.MoveTowards(transform.position, target, maxSpeed * Time.deltaTime);
		if (Vector2.Distance(transform.position, target) < 0.01f)
			mNextPoint++;
	}
}
