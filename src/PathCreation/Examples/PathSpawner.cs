using UnityEngine;

namespace PathCreation.Examples
{
    // Spawns a copy of a given path prefab for each of the given spawn points.
    // For an example of how to procedurally generate a path during runtime, see the GeneratePathExample script.
    public class PathSpawner : MonoBehaviour
    {
        public PathCreator pathPrefab;
        public PathFollower followerPrefab;
        public Transform[] spawnPoints;

        void Start()
        {
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                // Each spawn point gets its own path copy, so changes to one path don't move the
                // other followers.
                PathCreator path = Instantiate(pathPrefab, spawnPoints[i].position, spawnPoints[i].rotation);
                PathFollower follower = Instantiate(followerPrefab);
                // Assigning this right after Instantiate works because the follower's Start, which
                // subscribes to path updates, runs later.
                follower.pathCreator = path;
                // Parenting after instantiation keeps the world position and rotation it was
                // spawned with.
                path.transform.parent = spawnPoints[i];
            }
        }
    }
}
