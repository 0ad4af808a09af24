// Stand-in for Path Creator (PathCreation: PathCreator, BezierPath, VertexPath, PathSpace,
// EndOfPathInstruction), as far as the bundled examples call it: a path through anchor points,
// walked by distance. The curve is the polyline through the anchors. Written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    public enum PathSpace { xyz, xy, xz }

    public enum EndOfPathInstruction { Loop, Reverse, Stop }

    public class BezierPath
    {
        internal readonly List<Vector3> anchors = new List<Vector3>();
        internal readonly bool IsClosed;

        public BezierPath(IEnumerable<Transform> transforms, bool isClosed = false, PathSpace space = PathSpace.xy)
        {
            foreach (Transform t in transforms) anchors.Add(Flatten(t.position, space));
            IsClosed = isClosed;
        }

        private static Vector3 Flatten(Vector3 p, PathSpace space)
        {
            if (space == PathSpace.xy) p.z = 0;
            else if (space == PathSpace.xz) p.y = 0;
            return p;
        }
    }

    public class VertexPath
    {
        private readonly Vector3[] localPoints;
        private readonly float[] cumulativeLengthAtEachVertex;
        public float length { get { return cumulativeLengthAtEachVertex.Length == 0 ? 0 : cumulativeLengthAtEachVertex[cumulativeLengthAtEachVertex.Length - 1]; } }

        public VertexPath(BezierPath bezierPath)
        {
            var pts = new List<Vector3>(bezierPath.anchors);
            if (bezierPath.IsClosed && pts.Count > 1) pts.Add(pts[0]);
            localPoints = pts.ToArray();
            cumulativeLengthAtEachVertex = new float[localPoints.Length];
            for (int i = 1; i < localPoints.Length; i++)
                cumulativeLengthAtEachVertex[i] = cumulativeLengthAtEachVertex[i - 1] + Vector3.Distance(localPoints[i - 1], localPoints[i]);
        }

        private float Wrap(float dst, EndOfPathInstruction end)
        {
            float len = length;
            if (len <= 0) return 0;
            switch (end)
            {
                case EndOfPathInstruction.Loop:
                    dst %= len;
                    return dst < 0 ? dst + len : dst;
                case EndOfPathInstruction.Reverse:
                    float t = Math.Abs(dst) % (2 * len);
                    return t > len ? 2 * len - t : t;
                default:
                    return Mathf.Clamp(dst, 0, len);
            }
        }

        private int Segment(float dst, out float along)
        {
            int i = 1;
            while (i < localPoints.Length - 1 && cumulativeLengthAtEachVertex[i] < dst) i++;
            float segLen = cumulativeLengthAtEachVertex[i] - cumulativeLengthAtEachVertex[i - 1];
            along = segLen <= 0 ? 0 : (dst - cumulativeLengthAtEachVertex[i - 1]) / segLen;
            return i;
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            if (localPoints.Length == 0) return Vector3.zero;
            if (localPoints.Length == 1) return localPoints[0];
            float along;
            int i = Segment(Wrap(dst, endOfPathInstruction), out along);
            return Vector3.LerpUnclamped(localPoints[i - 1], localPoints[i], along);
        }

        private Vector3 GetDirectionAtDistance(float dst, EndOfPathInstruction endOfPathInstruction)
        {
            if (localPoints.Length < 2) return Vector3.forward;
            float along;
            int i = Segment(Wrap(dst, endOfPathInstruction), out along);
            return (localPoints[i] - localPoints[i - 1]).normalized;
        }

        /// <summary>
        /// The rotation looks along the straight segment at that distance, with world up as its up.
        /// So it turns in a sudden step at each anchor. Path Creator instead blends the tangents
        /// between vertices and uses the path's normal as up.
        /// </summary>
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            Vector3 dir = GetDirectionAtDistance(dst, endOfPathInstruction);
            return dir == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(dir);
        }

        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            if (localPoints.Length < 2) return 0;
            float best = 0, bestSq = float.MaxValue;
            for (int i = 1; i < localPoints.Length; i++)
            {
                Vector3 a = localPoints[i - 1], ab = localPoints[i] - a;
                float segSq = ab.sqrMagnitude;
                float t = segSq <= 0 ? 0 : Mathf.Clamp01(Vector3.Dot(worldPoint - a, ab) / segSq);
                float dSq = (a + ab * t - worldPoint).sqrMagnitude;
                if (dSq < bestSq)
                {
                    bestSq = dSq;
                    best = cumulativeLengthAtEachVertex[i - 1] + t * (cumulativeLengthAtEachVertex[i] - cumulativeLengthAtEachVertex[i - 1]);
                }
            }
            return best;
        }
    }

    public class PathCreator : MonoBehaviour
    {
        private BezierPath mBezierPath;
        private VertexPath mVertexPath;

        public event Action pathUpdated;

        public BezierPath bezierPath
        {
            get
            {
                if (mBezierPath == null) mBezierPath = new BezierPath(new[] { transform }, false, PathSpace.xy);
                return mBezierPath;
            }
            set
            {
                mBezierPath = value;
                mVertexPath = null;
                if (pathUpdated != null) pathUpdated();
            }
        }

        public VertexPath path
        {
            get
            {
                if (mVertexPath == null) mVertexPath = new VertexPath(bezierPath);
                return mVertexPath;
            }
        }
    }
}
