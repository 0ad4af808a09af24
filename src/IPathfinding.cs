using System.Collections.Generic;

public abstract class IPathfinding
{
	/// <summary>
	/// Returns the path from the destination back towards the origin, the origin left out; empty
	/// when the destination cannot be reached.
	/// </summary>
	public abstract List<T> FindPath<T>(Dictionary<T, Dictionary<T, int>> edges, T originNode, T destinationNode) where T : IGraphNode;

	protected List<T> GetNeigbours<T>(Dictionary<T, Dictionary<T, int>> edges, T node) where T : IGraphNode
	{
		Dictionary<T, int> neighbours;
		if (!edges.TryGetValue(node, out neighbours))
		{
			return new List<T>();
		}
		return new List<T>(neighbours.Keys);
	}
}
