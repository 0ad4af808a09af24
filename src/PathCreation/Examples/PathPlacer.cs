using UnityEngine;

namespace PathCreation.Examples
{
    // Places a copy of of a given prefab along the path at even distance intervals.
    // This is useful for placing objects such as fencing, lampposts, powerlines, trees, etc.
    [ExecuteInEditMode]
    public class PathPlacer : PathSceneTool
    {

        public GameObject prefab;
        public GameObject holder;
        public float spacing = 3;
        const float minSpacing = .1f;

        // Generate the path
        void Generate()
        {
            // If any reference is missing, nothing happens and previously placed objects stay.
            if (pathCreator != null && prefab != null && holder != null)
            {
                // Destroy any old path holder stuff that exists
                DestroyObjects();

                // Access the path in the path-creator
                VertexPath path = pathCreator.path;

                // Prevent very small spacing, which might lock up unity
                spacing = Mathf.Max(minSpacing, spacing);

                // Track how far along the path we have gone
                float dst = 0;

                // Keep placing prefab until gone beyond end of path
                while (dst < path.length)
                {
                    // Spawn an instance of the prefab at this position on the path
                    Vector3 point = path.GetPointAtDistance(dst);
                    Quaternion rot = path.GetRotationAtDistance(dst);
                    Instantiate(prefab, point, rot, holder.transform);
                    dst += spacing;
                }
            }

        }

        private void DestroyObjects()
        {
            // Iterates backwards because destroying a child shifts the indices of the ones after
            // it. DestroyImmediate is used because this also runs in edit mode.
            for (var i = holder.transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(holder.transform.GetChild(i).gameObject, false);
            }
        }


        protected override void PathUpdated()
        {
            if (pathCreator != null)
            {
                Generate();
            }
        }

    }
}
