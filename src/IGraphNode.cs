/// <summary>
/// A node that the path finders can search; the distance is their estimate of the remaining cost.
/// </summary>
public interface IGraphNode
{
	int GetDistance(IGraphNode other);
}
