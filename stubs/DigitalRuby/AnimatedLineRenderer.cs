// Stand-in for DigitalRuby's AnimatedLineRenderer: a line whose points are queued and drawn one after
// another, each taking SecondsPerLine to reach. Nothing is drawn here. Written from the game's callers.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.AnimatedLineRenderer
{
    public class AnimatedLineRenderer : MonoBehaviour
    {
        public float SecondsPerLine = 0.1f;

        private readonly Queue<Vector3> queue = new Queue<Vector3>();
        private readonly List<Vector3> points = new List<Vector3>();
        private float elapsed;

        public void Enqueue(Vector3 pos)
        {
            if (points.Count == 0) points.Add(pos);
            else queue.Enqueue(pos);
        }

        public void Reset()
        {
            queue.Clear();
            points.Clear();
            elapsed = 0;
            moving = false;
        }

        private void Update()
        {
            if (queue.Count == 0) return;
            if (moving) points.RemoveAt(points.Count - 1);
            Vector3 start = points[points.Count - 1];
            elapsed += Time.deltaTime;
            if (SecondsPerLine <= 0 || elapsed >= SecondsPerLine)
            {
                points.Add(queue.Dequeue());
                elapsed = 0;
                moving = false;
            }
            else
            {
                points.Add(Vector3.Lerp(start, queue.Peek(), elapsed / SecondsPerLine));
                moving = true;
            }
        }

        private bool moving;
    }
}
