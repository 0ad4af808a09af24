// Stand-in for TinyTween: tweens a float, Vector2, Vector3 or Color from a start to an end value
// over a duration, advanced by Update(elapsed seconds), shaped by an easing function.
// Written from the game's callers.
using System;
using UnityEngine;

namespace TinyTween
{
    public delegate float ScaleFunc(float progress);

    public enum TweenState { Running, Stopped }

    public enum StopBehavior { AsIs, ForceComplete }

    public static class ScaleFuncs
    {
        public static readonly ScaleFunc Linear = p => p;
        public static readonly ScaleFunc QuadraticEaseOut = p => -p * (p - 2f);
        public static readonly ScaleFunc CubicEaseIn = p => p * p * p;
        public static readonly ScaleFunc CubicEaseInOut = p =>
        {
            if (p < 0.5f) return 4f * p * p * p;
            float f = 2f * p - 2f;
            return 0.5f * f * f * f + 1f;
        };
        public static readonly ScaleFunc SineEaseIn = p => (float)Math.Sin((p - 1f) * Math.PI / 2) + 1f;
        public static readonly ScaleFunc SineEaseOut = p => (float)Math.Sin(p * Math.PI / 2);
        public static readonly ScaleFunc SineEaseInOut = p => (float)(0.5 * (1 - Math.Cos(p * Math.PI)));
    }

    public abstract class Tween<T>
    {
        private T StartValue;
        public T EndValue { get; private set; }
        public T CurrentValue { get; private set; }
        public float Duration { get; private set; }
        public float CurrentTime { get; private set; }
        public TweenState State { get; private set; }
        private ScaleFunc scaleFunc;

        protected Tween() { State = TweenState.Stopped; }

        protected abstract T Lerp(T start, T end, float progress);

        public void Start(T start, T end, float duration, ScaleFunc scaleFunc = null)
        {
            if (duration < 0f) throw new ArgumentException("duration must not be negative", nameof(duration));
            StartValue = start;
            EndValue = end;
            Duration = duration;
            this.scaleFunc = scaleFunc ?? ScaleFuncs.Linear;
            CurrentTime = 0f;
            CurrentValue = start;
            State = TweenState.Running;
        }

        public void Stop(StopBehavior stopBehavior = StopBehavior.AsIs)
        {
            if (State == TweenState.Stopped) return;
            State = TweenState.Stopped;
            if (stopBehavior == StopBehavior.ForceComplete)
            {
                CurrentTime = Duration;
                CurrentValue = EndValue;
            }
        }

        public void Update(float elapsedTime)
        {
            if (State != TweenState.Running) return;
            CurrentTime += elapsedTime;
            if (CurrentTime >= Duration)
            {
                CurrentTime = Duration;
                CurrentValue = EndValue;
                State = TweenState.Stopped;
                return;
            }
            CurrentValue = Lerp(StartValue, EndValue, scaleFunc(CurrentTime / Duration));
        }
    }

    public class FloatTween : Tween<float>
    {
        protected override float Lerp(float a, float b, float p) { return a + (b - a) * p; }
    }

    public class Vector2Tween : Tween<Vector2>
    {
        protected override Vector2 Lerp(Vector2 a, Vector2 b, float p) { return new Vector2(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p); }
    }

    public class Vector3Tween : Tween<Vector3>
    {
        protected override Vector3 Lerp(Vector3 a, Vector3 b, float p) { return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p); }
    }

    public class ColorTween : Tween<Color>
    {
        protected override Color Lerp(Color a, Color b, float p) { return new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p); }
    }
}
