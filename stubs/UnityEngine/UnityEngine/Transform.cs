// Stand-in for the game engine (UnityEngine): Transform (the parent/children tree with names, sibling order,
// positions, rotations and scales) and RectTransform (the UI rectangle). Written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root { get { var t = this; while ((object)t.parentT != null) t = t.parentT; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == parentT) return;
			for (var t = p; (object)t != null; t = t.parentT) if (ReferenceEquals(t, this)) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			Engine.ChangeActivation(go, () =>
			{
				parentT?.children.Remove(this);
				parentT = p;
				p?.children.Add(this);
			});
			if (worldPositionStays)
			{
				rotation = wr; position = wp;
				Vector3 ps = (object)parentT != null ? parentT.lossyScale : Vector3.one;
				localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
		}

		static float Div(float a, float b) => b == 0f ? a : a / b;
		public void SetSiblingIndex(int index)
		{
			// A transform without a parent keeps its place here, whereas Unity's SetSiblingIndex
			// also reorders root objects among the other roots of their scene.
			if ((object)parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public bool IsChildOf(Transform p) { for (var t = this; (object)t != null; t = t.parentT) if (ReferenceEquals(t, p)) return true; return false; }

		public Transform Find(string n)
		{
			Transform cur = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in cur.children) if (c.go.name == part && !c.destroyed) { next = c; break; }
				if ((object)next == null) return null;
				cur = next;
			}
			return cur;
		}

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }
		public Vector3 localScale { get => localScl; set => localScl = value; }
		public Vector3 position
		{
			get => (object)parentT == null ? localPos : parentT.TransformPoint(localPos);
			set => localPos = (object)parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => (object)parentT == null ? localRot : parentT.rotation * localRot;
			set => localRot = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale
		{
			// Local scales are multiplied axis by axis, ignoring the rotations between levels.
			// Unity derives lossyScale from the world matrix, so under a rotated parent with
			// unequal axis scales the two give different values.
			get { var s = localScl; for (var t = parentT; (object)t != null; t = t.parentT) s = Vector3.Scale(s, t.localScl); return s; }
		}

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

		public Vector3 TransformPoint(Vector3 p)
		{
			for (var t = this; (object)t != null; t = t.parentT) p = t.localRot * Vector3.Scale(p, t.localScl) + t.localPos;
			return p;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var chain = new List<Transform>();
			for (var t = this; (object)t != null; t = t.parentT) chain.Add(t);
			for (int i = chain.Count - 1; i >= 0; i--)
			{
				var t = chain[i];
				p = Quaternion.Inverse(t.localRot) * (p - t.localPos);
				p = new Vector3(Div(p.x, t.localScl.x), Div(p.y, t.localScl.y), Div(p.z, t.localScl.z));
			}
			return p;
		}

		public void LookAt(Vector3 worldPosition) { var d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		/// <summary>
		/// The anchored position is read and written as localPosition's x and y, with no offset for
		/// the anchors or the parent's rectangle. In Unity the two agree only when the anchor point
		/// lies on the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
			set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}

		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
			set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
		/// <summary>The rectangle in local space; its size is the size delta (anchors are not stretched here).</summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
	}
}
