using UnityEngine;

namespace PathCreation.Examples
{
    // Example of creating a path at runtime from a set of points. (see also GeneratePathExample2D)
    [RequireComponent(typeof(PathCreator))]
    public class GeneratePathExample : MonoBehaviour
    {
        public Transform[] waypoints;
        public bool closedLoop = true;

        void Start()
        {
            // Create a new bezier path from the waypoints.
            if (waypoints.Length > 0)
            {
                BezierPath bezierPath = new BezierPath(waypoints, closedLoop, PathSpace.xyz);
                GetComponent<PathCreator>().bezierPath = bezierPath;
            }
        }
    }
}
