/// <summary>
/// Callback signatures for pathfinding events: per node, per graph, per path, scan and progress.
/// </summary>
public delegate void NodeDelegate(Pathfinding.GraphNode node);

public delegate void OnGraphDelegate(Pathfinding.NavGraph graph);

public delegate void OnPathDelegate(Pathfinding.Path p);

public delegate void OnScanDelegate(AstarPath script);

public delegate void OnScanStatus(Pathfinding.Progress progress);
