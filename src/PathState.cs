/// <summary>
/// The current state of the path.
/// See Pathfinding.Path.state
/// </summary>
public enum PathState {
	/// <summary>
	/// Members follow a path's lifecycle order; Created is zero and the default.
	/// </summary>
	Created,
	PathQueue,
	Processing,
	ReturnQueue,
	Returned
}
