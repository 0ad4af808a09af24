/*
 * Finds a route with the fewest edges by breadth-first search over the adjacency map, then
 * rebuilds it from recorded predecessors, destination first and origin excluded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

internal class BreadthFirstSearch : IPathfinding
{
	public override List<T> FindPath<T>(Dictionary<T, Dictionary<T, int>> edges, T originNode, T destinationNode)
	{
		Queue<T> frontier = new Queue<T>();
		frontier.Enqueue(originNode);
		Dictionary<T, T> comeFrom = new Dictionary<T, T>();
		comeFrom.Add(originNode, default(T));
		T current;

		while (frontier.Count != 0)
		{
			current = frontier.Dequeue();

			if (current.Equals(destinationNode)) break;

			List<T> neigbours = GetNeigbours(edges, current);
			foreach (T next in neigbours)
			{
				// Only the first discovery sets a predecessor, so each node keeps its shortest hop
				// count; edge weights are never read.
				if (!comeFrom.ContainsKey(next))
				{
					comeFrom.Add(next, current);
					frontier.Enqueue(next);
				}
			}
		}

		List<T> path = new List<T>();
		// An unreachable destination never gets a predecessor entry, so it yields an empty list.
		if (!comeFrom.ContainsKey(destinationNode)) return path;
		path.Add(destinationNode);
		T cameFrom = destinationNode;
		while (comeFrom[cameFrom] != null && !comeFrom[cameFrom].Equals(originNode))
		{
			T c = comeFrom[cameFrom];
			path.Add(c);
			cameFrom = c;
		}
		return path;
	}
}
