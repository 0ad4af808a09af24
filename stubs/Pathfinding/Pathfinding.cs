// Stand-in for the A* path-finding types the world map uses (AstarPath, NavGraph, PointGraph,
// GraphNode, PointNode, Path, ABPath, Progress): a point graph built from scene objects and an A*
// search over it. Written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>How far a scan is.</summary>
    public struct Progress
    {
    }

    public abstract class GraphNode
    {
        public Vector3 position;
        public bool Walkable = true;
        /// <summary>Neighbours with the cost of the step to each.</summary>
        public readonly Dictionary<GraphNode, float> connections = new Dictionary<GraphNode, float>();

        public void AddConnection(GraphNode node, float cost) { connections[node] = cost; }
    }

    /// <summary>A node standing for a scene object.</summary>
    public class PointNode : GraphNode
    {
        public GameObject gameObject;
    }

    public abstract class NavGraph
    {
        public abstract void GetNodes(Action<GraphNode> action);
        public abstract void Scan();

        /// <summary>The walkable node closest to the position, or null.</summary>
        public GraphNode GetNearest(Vector3 position)
        {
            GraphNode best = null;
            float bestDist = float.MaxValue;
            GetNodes(n =>
            {
                if (!n.Walkable) return;
                float d = (n.position - position).sqrMagnitude;
                if (d < bestDist) { bestDist = d; best = n; }
            });
            return best;
        }
    }

    /// <summary>
    /// One node for each active object under root (all depths) or, without a root, each object with
    /// searchTag; nodes closer than maxDistance (0: any distance) are joined both ways, the step
    /// costing the distance.
    /// </summary>
    public class PointGraph : NavGraph
    {
        public Transform root;
        public string searchTag;
        public float maxDistance;
        public PointNode[] nodes = new PointNode[0];

        public override void GetNodes(Action<GraphNode> action) { foreach (PointNode n in nodes) action(n); }

        public override void Scan()
        {
            var objects = new List<GameObject>();
            if (root != null) AddChildren(root, objects);
            else if (!string.IsNullOrEmpty(searchTag)) objects.AddRange(GameObject.FindGameObjectsWithTag(searchTag));
            nodes = new PointNode[objects.Count];
            for (int i = 0; i < objects.Count; i++)
                nodes[i] = new PointNode { gameObject = objects[i], position = objects[i].transform.position };
            for (int i = 0; i < nodes.Length; i++)
                for (int j = i + 1; j < nodes.Length; j++)
                {
                    float d = Vector3.Distance(nodes[i].position, nodes[j].position);
                    if (maxDistance > 0 && d > maxDistance) continue;
                    nodes[i].AddConnection(nodes[j], d);
                    nodes[j].AddConnection(nodes[i], d);
                }
        }

        private static void AddChildren(Transform t, List<GameObject> into)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (!c.gameObject.activeSelf) continue;
                into.Add(c.gameObject);
                AddChildren(c, into);
            }
        }
    }

    public class Path
    {
        /// <summary>The nodes walked, start first.</summary>
        public List<GraphNode> path = new List<GraphNode>();
        /// <summary>The points walked: the start point, then the nodes' positions.</summary>
        public List<Vector3> vectorPath = new List<Vector3>();
        /// <summary>Told when the search is done; both lists are empty when no path was found.</summary>
        public Action<Path> callback;
    }

    /// <summary>A path from one point to another.</summary>
    public class ABPath : Path
    {
        public Vector3 startPoint, endPoint;
        public GraphNode startNode, endNode;

        public static ABPath Construct(Vector3 start, Vector3 end, Action<Path> callback = null)
        {
            return new ABPath { startPoint = start, endPoint = end, callback = callback };
        }
    }

    public static class AStarSearch
    {
        /// <summary>Cheapest walkable node chain from start to end (both included), or null.</summary>
        public static List<GraphNode> Find(GraphNode start, GraphNode end)
        {
            var open = new SortedSet<(float f, int order, GraphNode node)>(Comparer<(float f, int order, GraphNode node)>.Create((a, b) => a.f != b.f ? a.f.CompareTo(b.f) : a.order.CompareTo(b.order)));
            var cost = new Dictionary<GraphNode, float> { { start, 0f } };
            var from = new Dictionary<GraphNode, GraphNode>();
            int order = 0;
            open.Add((Vector3.Distance(start.position, end.position), order++, start));
            var closed = new HashSet<GraphNode>();
            while (open.Count > 0)
            {
                var top = open.Min;
                open.Remove(top);
                GraphNode cur = top.node;
                if (!closed.Add(cur)) continue;
                if (cur == end)
                {
                    var chain = new List<GraphNode> { end };
                    while (from.TryGetValue(chain[chain.Count - 1], out GraphNode prev)) chain.Add(prev);
                    chain.Reverse();
                    return chain;
                }
                foreach (var kv in cur.connections)
                {
                    GraphNode next = kv.Key;
                    if (!next.Walkable || closed.Contains(next)) continue;
                    float c = cost[cur] + kv.Value;
                    if (cost.TryGetValue(next, out float old) && old <= c) continue;
                    cost[next] = c;
                    from[next] = cur;
                    open.Add((c + Vector3.Distance(next.position, end.position), order++, next));
                }
            }
            return null;
        }
    }
}
