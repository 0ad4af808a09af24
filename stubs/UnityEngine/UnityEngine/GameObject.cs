// Stand-in for the game engine (UnityEngine): GameObject, the holder of components, with active state,
// tags, layers and look-ups by name and tag. Written from the game's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keptOnLoad;
		RectTransform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = Engine.assetMode > 0;
			tr = new RectTransform();
			tr.go = this;
			this.components.Add(tr);
			tr.awoken = true;
			Engine.Register(this);
			if (components != null) foreach (var t in components) AddComponent(t);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; (object)t != null; t = t.parentT)
					if (!t.go.activeFlag) return false;
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			Engine.ChangeActivation(this, () => activeFlag = value);
		}

		public bool CompareTag(string t) => tag == t;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Engine.AddComponent(this, type);

		public T GetComponent<T>()
		{
			foreach (var c in components) if (!c.destroyed && c is T t) return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && !o); }
		public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (var c in components) if (!c.destroyed && c is T t) results.Add(t);
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var l = new List<T>(); GetComponentsInChildren(includeInactive, l, true);
			return l.Count > 0 ? l[0] : default;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); GetComponentsInChildren(includeInactive, results, false); }
		/// <summary>The object it is called on is always searched; its children only when active, or includeInactive.</summary>
		bool GetComponentsInChildren<T>(bool includeInactive, List<T> results, bool firstOnly)
		{
			foreach (var c in components)
				if (!c.destroyed && c is T t) { results.Add(t); if (firstOnly) return true; }
			foreach (var child in tr.children.ToArray())
				if ((includeInactive || child.go.activeInHierarchy) && child.go.GetComponentsInChildren(includeInactive, results, firstOnly) && firstOnly) return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; (object)t != null; t = t.parentT)
				if (t.go.activeInHierarchy || ReferenceEquals(t, tr)) { var c = t.go.GetComponent<T>(); if (c != null && !(c is Object o && !o)) return c; }
			return default;
		}

		public static GameObject Find(string name) => Engine.FindByName(name);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		/// <summary>
		/// A tag that is not defined gives null here (and an empty array from
		/// FindGameObjectsWithTag), where Unity throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (var g in Engine.LiveObjects()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var g in Engine.LiveObjects()) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
	}
}
