// Stand-in for the game engine (UnityEngine): 2D colliders and bodies as plain components, and the 2D ray and
// line casts, tested against the enabled 2D colliders' shapes (boxes, circles, polygons) on active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct LayerMask
	{
		public int value { get; set; }
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) => names.IndexOf(layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int i = NameToLayer(n); if (i >= 0) m |= 1 << i; } return m; }
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Rigidbody2D : Component
	{
		public RigidbodyType2D bodyType { get; set; }
		public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public bool freezeRotation { get; set; }
		public bool simulated { get; set; } = true;
		public Vector2 position { get => transform.position; set => transform.position = value; }
		public void MovePosition(Vector2 p) => position = p;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public void AddForce(Vector3 force) { }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		internal virtual bool HitSegment(Vector2 a, Vector2 b, out float t) { t = 0; return false; }
		internal virtual bool Contains(Vector2 p) => false;
		public bool OverlapPoint(Vector2 point) => Contains(point);
		public Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
		protected Vector2 ToLocal(Vector2 p)
		{
			var l = (Vector2)transform.InverseTransformPoint(p);
			return l - offset;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override bool Contains(Vector2 p) { var l = ToLocal(p); return Math.Abs(l.x) <= size.x / 2f && Math.Abs(l.y) <= size.y / 2f; }
		internal override bool HitSegment(Vector2 a, Vector2 b, out float t)
		{
			Vector2 la = ToLocal(a), lb = ToLocal(b), d = lb - la;
			float t0 = 0f, t1 = 1f;
			for (int i = 0; i < 2; i++)
			{
				float s = i == 0 ? size.x / 2f : size.y / 2f, p = i == 0 ? la.x : la.y, dd = i == 0 ? d.x : d.y;
				if (Math.Abs(dd) < 1e-9f) { if (p < -s || p > s) { t = 0; return false; } continue; }
				float u0 = (-s - p) / dd, u1 = (s - p) / dd;
				if (u0 > u1) { var tmp = u0; u0 = u1; u1 = tmp; }
				t0 = Math.Max(t0, u0); t1 = Math.Min(t1, u1);
				if (t0 > t1) { t = 0; return false; }
			}
			t = t0; return true;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override bool Contains(Vector2 p) => ToLocal(p).magnitude <= radius;
		internal override bool HitSegment(Vector2 a, Vector2 b, out float t)
		{
			Vector2 la = ToLocal(a), d = ToLocal(b) - la;
			float A = Vector2.Dot(d, d), B = 2f * Vector2.Dot(la, d), C = Vector2.Dot(la, la) - radius * radius;
			t = 0;
			if (C <= 0f) return true;
			if (A < 1e-12f) return false;
			float disc = B * B - 4f * A * C;
			if (disc < 0f) return false;
			t = (-B - Mathf.Sqrt(disc)) / (2f * A);
			return t >= 0f && t <= 1f;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];
		public int pathCount => 1;
		public Vector2[] GetPath(int index) => points;
		public void SetPath(int index, Vector2[] pts) => points = pts;
		internal override bool Contains(Vector2 p)
		{
			var l = ToLocal(p); bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
				if ((points[i].y > l.y) != (points[j].y > l.y) && l.x < (points[j].x - points[i].x) * (l.y - points[i].y) / (points[j].y - points[i].y) + points[i].x) inside = !inside;
			return inside;
		}
		internal override bool HitSegment(Vector2 a, Vector2 b, out float t)
		{
			t = 0;
			if (Contains(a)) return true;
			Vector2 la = ToLocal(a), lb = ToLocal(b); float best = float.MaxValue;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
				if (Physics2D.SegSeg(la, lb, points[j], points[i], out float u) && u < best) best = u;
			if (best == float.MaxValue) return false;
			t = best; return true;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public float fraction { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody2D rigidbody => collider != null ? collider.GetComponent<Rigidbody2D>() : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		public static bool queriesHitTriggers { get; set; } = true;

		static List<RaycastHit2D> Cast(Vector2 a, Vector2 b, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			float len = (b - a).magnitude;
			foreach (var c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
				if (c.HitSegment(a, b, out float t))
					hits.Add(new RaycastHit2D { collider = c, fraction = t, distance = t * len, point = a + (b - a) * t });
			}
			hits.Sort((x, y) => x.fraction.CompareTo(y.fraction));
			return hits;
		}
		internal static bool SegSeg(Vector2 p, Vector2 p2, Vector2 q, Vector2 q2, out float t)
		{
			Vector2 r = p2 - p, s = q2 - q; float den = r.x * s.y - r.y * s.x; t = 0;
			if (Math.Abs(den) < 1e-12f) return false;
			Vector2 qp = q - p;
			t = (qp.x * s.y - qp.y * s.x) / den; float u = (qp.x * r.y - qp.y * r.x) / den;
			return t >= 0 && t <= 1 && u >= 0 && u <= 1;
		}
		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) => Cast(start, end, DefaultRaycastLayers).ToArray();
		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask) => Cast(start, end, layerMask).ToArray();
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { var h = Cast(start, end, DefaultRaycastLayers); return h.Count > 0 ? h[0] : default; }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, 100000f, DefaultRaycastLayers);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var h = Cast(origin, origin + direction.normalized * distance, layerMask);
			return h.Count > 0 ? h[0] : default;
		}
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => Cast(origin, origin + direction.normalized * 100000f, DefaultRaycastLayers).ToArray();
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (var c in Object.FindObjectsOfType<Collider2D>()) if (c.enabled && c.Contains(point)) return c;
			return null;
		}
	}
}
