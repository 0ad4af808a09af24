using System;
using UnityEngine;

namespace PathCreation.Examples
{
    // Base class for any example scripts that naturally exist within the scene (as opposed to spawned objects).
    [ExecuteInEditMode]
    public abstract class PathSceneTool : MonoBehaviour
    {
        public PathCreator pathCreator;
        public bool autoUpdate = true;
        public event Action onDestroyed;

        protected VertexPath path
        {
            get
            {
                // Throws if pathCreator is null; subclasses check it before use.
                return pathCreator.path;
            }
        }

        /// <summary>
        /// Public entry point so other code can force a regenerate without calling the protected
        /// PathUpdated.
        /// </summary>
        public void TriggerUpdate()
        {
            PathUpdated();
        }

        protected virtual void OnDestroy()
        {
            // Lets listeners clean up when this tool is removed.
            if (onDestroyed != null)
            {
                onDestroyed();
            }
        }
        
        protected abstract void PathUpdated();
    }
}
