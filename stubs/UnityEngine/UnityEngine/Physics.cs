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
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		/// <summary>The project's layer settings are not here: a name not met before takes the next free layer.</summary>
		public static int NameToLayer(string layerName)
		{
			// An empty name finds the blank slot at index 3 and gives 3, and an unknown name is
			// handed a free layer, where Unity returns -1 for both.
			int i = names.IndexOf(layerName);
			if (i >= 0 || string.IsNullOrEmpty(layerName)) return i;
			i = names.IndexOf("", 6);
			if (i < 0) { if (names.Count >= 32) return -1; names.Add(layerName); return names.Count - 1; }
			names[i] = layerName;
			return i;
		}
	}

	public enum RigidbodyType2D { Dynamic, Kinematic }

	public class Rigidbody2D : Component
	{
		public RigidbodyType2D bodyType { get; set; }
		public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		public Vector2 velocity { get; set; }
		public bool freezeRotation { get; set; }
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Does nothing here; Unity's AddForce pushes the body in its physics step.
		/// </summary>
		public void AddForce(Vector3 force) { }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		internal virtual bool HitSegment(Vector2 a, Vector2 b, out float t) { t = 0; return false; }
		internal virtual bool Contains(Vector2 p) => false;
		/// <summary>
		/// A point here: zero size at the position plus the unscaled offset, while Unity's bounds
		/// enclose the collider's shape.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
		/// <summary>A collider that is disabled or deactivated leaves its contacts (the other side is told it exited);
		/// enabled again, it enters anew.</summary>
		void OnDisable() => Contacts.Drop(this);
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
		public float fraction { get; set; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		public static bool queriesHitTriggers { get; set; } = true;

		static List<RaycastHit2D> Cast(Vector2 a, Vector2 b, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			foreach (var c in Engine.ActiveColliders())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
				if (c.HitSegment(a, b, out float t))
					hits.Add(new RaycastHit2D { collider = c, fraction = t });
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
		/// <summary>
		/// The distance is capped at 100000 units, where Unity's default distance is unlimited.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, 100000f, DefaultRaycastLayers);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var h = Cast(origin, origin + direction.normalized * distance, layerMask);
			return h.Count > 0 ? h[0] : default;
		}
	}
}

namespace UnityEngine
{
	/// <summary>The stand-in's per-frame contact work: trigger enter/stay/exit between 2D colliders (one a trigger,
	/// one with a body, shapes overlapping as circles and boxes) and the mouse messages (OnMouseEnter, Over,
	/// Exit, Down, Up) for the collider under the pointer as the main camera sees it.</summary>
	internal static class Contacts
	{
		struct Shape { public bool circle; public Vector2 c, min, max; public float r; }
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static Collider2D over, pressed;

		static Shape ShapeOf(Collider2D col)
		{
			var t = col.transform; var s = t.lossyScale;
			switch (col)
			{
				case CircleCollider2D cc:
					return new Shape { circle = true, c = t.TransformPoint(cc.offset), r = cc.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) };
				case BoxCollider2D bc:
				{
					// The box takes the object's scale but not its rotation, so a turned box
					// overlaps as if upright, unlike Unity.
					Vector2 c = t.TransformPoint(bc.offset), h = new Vector2(Mathf.Abs(bc.size.x * s.x), Mathf.Abs(bc.size.y * s.y)) / 2f;
					return new Shape { c = c, min = c - h, max = c + h };
				}
				// A polygon overlaps as its world bounding box, so shapes near a concave or
				// slanted edge count as touching, unlike Unity.
				case PolygonCollider2D pc when pc.points.Length > 0:
				{
					Vector2 mn = new Vector2(float.MaxValue, float.MaxValue), mx = -mn;
					foreach (var p in pc.points) { Vector2 w = t.TransformPoint(p + pc.offset); mn = Vector2.Min(mn, w); mx = Vector2.Max(mx, w); }
					return new Shape { c = (mn + mx) / 2f, min = mn, max = mx };
				}
				default:
				{
					Vector2 c = t.position;
					return new Shape { c = c, min = c, max = c };
				}
			}
		}

		static bool Overlap(Shape a, Shape b)
		{
			if (a.circle && b.circle) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
			if (a.circle || b.circle)
			{
				var ci = a.circle ? a : b; var bx = a.circle ? b : a;
				var q = new Vector2(Mathf.Clamp(ci.c.x, bx.min.x, bx.max.x), Mathf.Clamp(ci.c.y, bx.min.y, bx.max.y));
				return (q - ci.c).sqrMagnitude <= ci.r * ci.r;
			}
			return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
		}

		static void Send(Component target, string message, object arg)
		{
			if (target == null) return;
			foreach (var c in target.gameObject.components.ToArray())
				if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Engine.CallByName(mb, message, arg);
		}

		/// <summary>A trigger message goes to the collider's object and, if the collider's body is on another
		/// object above it, to that one too.</summary>
		static void SendTrigger(Collider2D col, string message, Collider2D other)
		{
			Send(col, message, other);
			var body = col.GetComponentInParent<Rigidbody2D>();
			if (body != null && body.gameObject != col.gameObject) Send(body, message, other);
		}

		static void Pair((Collider2D, Collider2D) p, string message)
		{
			SendTrigger(p.Item1, message, p.Item2);
			SendTrigger(p.Item2, message, p.Item1);
		}

		internal static void Drop(Collider2D col)
		{
			foreach (var p in new List<(Collider2D, Collider2D)>(touching))
				if (p.Item1 == col || p.Item2 == col) { touching.Remove(p); Pair(p, "OnTriggerExit2D"); }
		}

		internal static void Step()
		{
			var cols = new List<Collider2D>();
			foreach (var c in Engine.ActiveColliders()) if (c.enabled) cols.Add(c);
			if (cols.Count == 0 && touching.Count == 0) return;
			var shapes = new Dictionary<Collider2D, Shape>();
			foreach (var c in cols) shapes[c] = ShapeOf(c);
			var now = new HashSet<(Collider2D, Collider2D)>();
			foreach (var m in cols)
			{
				var body = m.GetComponentInParent<Rigidbody2D>();
				if (body == null) continue;
				foreach (var o in cols)
				{
					// A pair with no trigger raises nothing here, where Unity sends
					// OnCollisionEnter2D, Stay and Exit.
					if (o == m || !(m.isTrigger || o.isTrigger) || o.GetComponentInParent<Rigidbody2D>() == body) continue;
					if (!Overlap(shapes[m], shapes[o])) continue;
					var key = m.GetInstanceID() < o.GetInstanceID() ? (m, o) : (o, m);
					now.Add(key);
				}
			}
			var before = new HashSet<(Collider2D, Collider2D)>(touching);
			touching.Clear();
			touching.UnionWith(now);
			foreach (var p in before)
				if (!now.Contains(p) && p.Item1 && p.Item2) Pair(p, "OnTriggerExit2D");
			foreach (var p in now)
				Pair(p, before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
		}

		internal static void Mouse()
		{
			var cam = Camera.main;
			Vector2 world = cam != null ? (Vector2)cam.ScreenToWorldPoint(EngineHost.MousePosition) : EngineHost.MousePosition;
			Collider2D hit = null; float bestZ = float.MaxValue;
			foreach (var c in Engine.ActiveColliders())
			{
				// Colliders on the Ignore Raycast layer are picked too, though Unity sends them no
				// mouse messages.
				if (!c.enabled || !c.Contains(world)) continue;
				float z = c.transform.position.z;
				if (z < bestZ) { bestZ = z; hit = c; }
			}
			if (over != hit)
			{
				if (over) Send(over, "OnMouseExit", null);
				over = hit;
				if (hit != null) Send(hit, "OnMouseEnter", null);
			}
			if (hit != null) Send(hit, "OnMouseOver", null);
			if (Input.IsDown("leftbutton") && hit != null) { pressed = hit; Send(hit, "OnMouseDown", null); }
			if (Input.IsUp("leftbutton") && pressed)
			{
				Send(pressed, "OnMouseUp", null);
				if (pressed == hit) Send(pressed, "OnMouseUpAsButton", null);
				pressed = null;
			}
		}

		internal static void Reset() { touching.Clear(); over = pressed = null; }
	}
}
