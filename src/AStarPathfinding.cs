/*
 * Finds a least-cost route through a weighted adjacency map with A*. Nodes enter the frontier
 * ranked by accumulated edge cost plus GetDistance to the destination, and the route is rebuilt
 * from recorded predecessors.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

internal class AStarPathfinding : IPathfinding
{

	public override List<T> FindPath<T>(Dictionary<T, Dictionary<T, int>> edges, T originNode, T destinationNode)
	{
		IPriorityQueue<T> frontier = new HeapPriorityQueue<T>();
		frontier.Enqueue(originNode, 0);
		Dictionary<T, T> comeFrom = new Dictionary<T, T>();
		comeFrom.Add(originNode, default(T));
		Dictionary<T, int> costSoFar = new Dictionary<T, int>();
		costSoFar.Add(originNode, 0);

		while (frontier.Count != 0)
		{
			T current = frontier.Dequeue();

			if (current.Equals(destinationNode)) break;

			List<T> neigbours = GetNeigbours(edges, current);
			foreach (T next in neigbours)
			{
				// The weight is read from edges[current][next], so each neighbour must appear in
				// current's inner map. A cheaper total replaces both the stored cost and the
				// predecessor.
				int newCost = costSoFar[current] + edges[current][next];
				if (!costSoFar.ContainsKey(next) || newCost < costSoFar[next])
				{
					costSoFar[next] = newCost;
					comeFrom[next] = current;
					// Example: a cost of 5 so far plus an estimate of 3 gives priority 8.
					int priority = newCost + Heuristic(destinationNode, next);
					frontier.Enqueue(next, priority);
				}
			}
		}

		List<T> path = new List<T>();
		if (!comeFrom.ContainsKey(destinationNode)) return path;
		path.Add(destinationNode);
		T cameFrom = destinationNode;
		// The result runs destination first and stops before the origin. An unreachable
		// destination returns an empty list.
		while (comeFrom[cameFrom] != null && !comeFrom[cameFrom].Equals(originNode))
		{
			T c = comeFrom[cameFrom];
			path.Add(c);
			cameFrom = c;
		}
		return path;
	}

	private int Heuristic<T>(T a, T b) where  T : IGraphNode
	{
		return (int)a.GetDistance(b);
	}
}
