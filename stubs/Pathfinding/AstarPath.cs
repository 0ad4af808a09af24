// Stand-in for the A* path-finding component (AstarPath): holds the graphs of the scene, scans them
// and answers path requests at once. Written from the game's callers.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    /// <summary>The last AstarPath that woke up.</summary>
    public static AstarPath active;

    public List<NavGraph> graphs = new List<NavGraph>();

    private void Awake()
    {
        active = this;
    }

    public void Scan()
    {
        foreach (NavGraph graph in graphs)
        {
            graph.Scan();
        }
    }

    /// <summary>The walkable node nearest the position over all graphs, or null.</summary>
    public GraphNode GetNearest(Vector3 position)
    {
        GraphNode best = null;
        float bestDist = float.MaxValue;
        foreach (NavGraph g in graphs)
        {
            GraphNode n = g.GetNearest(position);
            if (n == null) continue;
            float d = (n.position - position).sqrMagnitude;
            if (d < bestDist) { bestDist = d; best = n; }
        }
        return best;
    }

    /// <summary>Searches at once: from the node nearest the start to the node nearest the end, then calls the path's callback.
    /// The points walked begin at the start point itself, then go from node to node.</summary>
    public void StartPath(ABPath p)
    {
        p.startNode = GetNearest(p.startPoint);
        p.endNode = GetNearest(p.endPoint);
        p.path.Clear();
        p.vectorPath.Clear();
        List<GraphNode> chain = p.startNode == null || p.endNode == null ? null : AStarSearch.Find(p.startNode, p.endNode);
        if (chain != null)
        {
            p.path.AddRange(chain);
            if (p.startPoint != chain[0].position) p.vectorPath.Add(p.startPoint);
            foreach (GraphNode n in chain) p.vectorPath.Add(n.position);
        }
        if (p.callback != null) p.callback(p);
    }
}
