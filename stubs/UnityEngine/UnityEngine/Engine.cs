// Stand-in for the game engine (UnityEngine): the engine's core that the game's objects run on. It keeps the
// live objects, runs the life cycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), the
// frame loop with coroutines and Invoke, deferred Destroy, Instantiate (cloning a tree and remapping
// references into it), scene loads, asset placeholders and the blank children for the empty fields that the
// editor would have wired. No rendering, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static int assetMode, suspend, fillMode, placeholder;
		internal static bool inFrame, endPhase;
		internal static int frameCount;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> behaviours = new List<Component>();
		static readonly List<Component> pending = new List<Component>();
		static readonly HashSet<Component> pendingSet = new HashSet<Component>();
		static readonly List<Component> fillList = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float time)> toDestroy = new List<(Object, float)>();
		internal static readonly List<(Type receiver, string name, int frames, Action<Component> call)> clipEvents = new List<(Type, string, int, Action<Component>)>();
		static readonly List<(Animator anim, Type receiver, int frame, Action<Component> call)> dueClipEvents = new List<(Animator, Type, int, Action<Component>)>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		internal static readonly List<(string path, Func<GameObject> build)> prefabBuilders = new List<(string, Func<GameObject>)>();
		static readonly Dictionary<string, Object> assetCache = new Dictionary<string, Object>();
		static readonly List<(string name, AsyncOperation op)> sceneQueue = new List<(string, AsyncOperation)>();
		internal static string activeScene = "";
		internal static bool quit;
		internal static void RequestQuit()
		{
			if (quit) return;
			quit = true;
			foreach (var c in behaviours.ToArray()) if (!c.destroyed && c is MonoBehaviour) CallByName(c, "OnApplicationQuit");
		}

		// ---------- registry ----------
		internal static void Register(GameObject g) { if (!g.isAsset) objects.Add(g); }
		/// <summary>The scene's 2D colliders in FindObjectsOfType's order (objects as made, then each one's components),
		/// so that the casts and contacts of every frame need not go through every object.</summary>
		static readonly List<Collider2D> colliders = new List<Collider2D>();
		static void AddCollider(Collider2D c)
		{
			int i = colliders.Count;
			while (i > 0 && colliders[i - 1].go.GetInstanceID() > c.go.GetInstanceID()) i--;
			colliders.Insert(i, c);
		}

		internal static List<Collider2D> ActiveColliders()
		{
			colliders.RemoveAll(c => c.destroyed);
			return colliders.FindAll(c => c.go.activeInHierarchy);
		}
		static bool compact;
		internal static IEnumerable<GameObject> LiveObjects()
		{
			if (compact) { objects.RemoveAll(x => x.destroyed); behaviours.RemoveAll(x => x.destroyed); compact = false; }
			foreach (var g in objects.ToArray()) if (!g.destroyed) yield return g;
		}

		internal static List<GameObject> Subtree(GameObject g)
		{
			var l = new List<GameObject> { g };
			for (int i = 0; i < l.Count; i++) foreach (var c in l[i].transform.children) l.Add(c.go);
			return l;
		}

		internal static List<Object> FindObjects(Type type, bool includeInactive, bool firstOnly)
		{
			var l = new List<Object>();
			foreach (var g in LiveObjects())
			{
				if (!includeInactive && !g.activeInHierarchy) continue;
				if (type == typeof(GameObject)) { l.Add(g); if (firstOnly) break; continue; }
				foreach (var c in g.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) { l.Add(c); if (firstOnly) return l; }
			}
			return l;
		}

		internal static GameObject FindByName(string name)
		{
			// A name segment ending in "#" and a number picks that active object among those with
			// the same name here, and makes the first segment match roots only. Unity's
			// GameObject.Find reads '#' as a plain character of the name and has no such
			// selection.
			if (name.Contains("/") || name.Contains("#"))
			{
				bool rooted = name.StartsWith("/");
				var parts = name.TrimStart('/');
				int cut = parts.IndexOf('/');
				string first = cut < 0 ? parts : parts.Substring(0, cut), rest = cut < 0 ? "" : parts.Substring(cut + 1);
				// "Name#2" first: the second active root of that name.
				int hash = first.LastIndexOf('#'), nth = 0;
				if (hash > 0 && int.TryParse(first.Substring(hash + 1), out nth)) { first = first.Substring(0, hash); rooted = true; }
				foreach (var g in LiveObjects())
				{
					if (g.name != first || !g.activeInHierarchy || (rooted && (object)g.transform.parentT != null) || (nth > 0 && --nth > 0)) continue;
					var t = rest.Length == 0 ? g.transform : FindActive(g.transform, rest);
					if ((object)t != null && t.go.activeInHierarchy) return t.go;
					if (hash > 0) return null;
				}
				return null;
			}
			foreach (var g in LiveObjects()) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		/// <summary>The first active object at the path below t: of several children of one name, each is tried
		/// ("Name#2" takes only the second active child of that name).</summary>
		static Transform FindActive(Transform t, string path)
		{
			int cut = path.IndexOf('/');
			string first = cut < 0 ? path : path.Substring(0, cut);
			int hash = first.LastIndexOf('#'), nth = 0;
			if (hash > 0 && int.TryParse(first.Substring(hash + 1), out nth)) first = first.Substring(0, hash);
			foreach (var c in t.children)
			{
				if (c.go.name != first || !c.go.activeInHierarchy || (nth > 0 && --nth > 0)) continue;
				var found = cut < 0 ? c : FindActive(c, path.Substring(cut + 1));
				if ((object)found != null || hash > 0) return found;
			}
			return null;
		}

		/// <summary>The path that the screen lists print and a click takes: a name that active siblings (or roots)
		/// share gets its place among them ("Name#2").</summary>
		internal static string ShownPath(Transform t)
		{
			IEnumerable<Transform> siblings = (object)t.parentT != null ? t.parentT.children
				: objects.Where(g => !g.destroyed && (object)g.transform.parentT == null).Select(g => g.transform);
			int count = 0, place = 0;
			foreach (var s in siblings)
				if (s.go.name == t.go.name && s.go.activeInHierarchy) { count++; if (ReferenceEquals(s, t)) place = count; }
			string name = count > 1 ? t.go.name + "#" + place : t.go.name;
			return (object)t.parentT == null ? name : ShownPath(t.parentT) + "/" + name;
		}

		// ---------- reflection helpers ----------
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		/// <summary>The most derived instance method of that name taking no argument, or (withArg) one argument
		/// when there is no such method without.</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool withArg = false)
		{
			if (methods.TryGetValue((type, name, withArg), out var m)) return m;
			for (var t = type; t != null && t != typeof(object) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && !x.IsGenericMethodDefinition && (x.GetParameters().Length == 0 || (withArg && x.GetParameters().Length == 1)))
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[(type, name, withArg)] = m;
			return m;
		}

		internal static void CallByName(Component c, string name, object arg = null)
		{
			var m = FindMethod(c.GetType(), name, arg != null);
			if (m == null) return;
			try
			{
				var r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
		}

		// ---------- components and life cycle ----------
		internal static Component AddComponent(GameObject g, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type.Name); return null; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (rt != null && g.GetComponent(rt) == null && !rt.IsAbstract) AddComponent(g, rt);
			var c = CreateComponent(g, type);
			if (fillMode > 0 && !IsStubType(type)) fillList.Add(c);
			Activate(c);
			return c;
		}

		internal static Component CreateComponent(GameObject g, Type type)
		{
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); c = (Component)RuntimeHelpers.GetUninitializedObject(type); }
			c.go = g;
			c.isAsset = g.isAsset;
			g.components.Add(c);
			if (!g.isAsset && c is Behaviour) behaviours.Add(c);
			if (!g.isAsset && c is Collider2D col) AddCollider(col);
			return c;
		}

		internal static bool IsStubType(Type t) => t.Assembly == typeof(Engine).Assembly;

		internal static void Activate(Component c)
		{
			if (c.isAsset || c.destroyed) return;
			if (suspend > 0) { if (pendingSet.Add(c)) pending.Add(c); return; }
			if (!c.go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; CallByName(c, "Awake"); }
			if (c is Behaviour b && b.isEnabled && !c.enableCalled && !c.destroyed && c.go.activeInHierarchy) { c.enableCalled = true; CallByName(c, "OnEnable"); }
		}

		static void Deactivate(Component c)
		{
			if (c.enableCalled) { c.enableCalled = false; CallByName(c, "OnDisable"); }
		}

		internal static void FlushPending()
		{
			while (suspend == 0 && pending.Count > 0)
			{
				var l = pending.ToArray(); pending.Clear(); pendingSet.Clear();
				foreach (var c in l) Activate(c);
			}
		}

		internal static void ChangeActivation(GameObject g, Action change)
		{
			if (g.isAsset) { change(); return; }
			var sub = Subtree(g);
			var before = sub.Select(x => x.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < sub.Count; i++)
			{
				bool now = sub[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (var c in sub[i].components.ToArray())
				{
					if (now) Activate(c);
					else { Deactivate(c); if (c is MonoBehaviour mb) StopCoroutines(mb); }
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if ((object)b.go == null || b.isAsset || b.destroyed) return;
			if (b.isEnabled) Activate(b); else Deactivate(b);
		}

		// ---------- destroy ----------
		internal static void ScheduleDestroy(Object o, float t) => toDestroy.Add((o, Time.time + t));
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var sub = Subtree(g);
				foreach (var x in sub) foreach (var c in x.components.ToArray()) { if (!x.isAsset) Deactivate(c); if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvokes(mb); } }
				foreach (var x in sub) foreach (var c in x.components.ToArray()) { if (c.awoken && !x.isAsset) CallByName(c, "OnDestroy"); c.destroyed = true; }
				foreach (var x in sub) x.destroyed = true;
				g.transform.parentT?.children.Remove(g.transform);
				g.transform.parentT = null;
				compact = true;
			}
			else if (o is Component c)
			{
				if (c is Transform) { DestroyNow(c.go); return; }
				Deactivate(c);
				if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvokes(mb); }
				if (c.awoken) CallByName(c, "OnDestroy");
				c.destroyed = true;
				c.go?.components.Remove(c);
				compact = true;
			}
			else o.destroyed = true;
		}

		// ---------- instantiate ----------
		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
		{
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if ((object)src == null)
			{
				var copy = original is Material mat ? new Material(mat) : (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			suspend++;
			GameObject root;
			try
			{
				root = CloneGo(src, null, map);
				root.name = src.name + "(Clone)";
				if ((object)parent != null)
				{
					root.transform.parentT = parent;
					parent.children.Add(root.transform);
				}
				if (pos.HasValue) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
				else if (worldSpace || (object)parent == null) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
				foreach (var kv in map.ToArray())
					if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map, IsStubType(sc.GetType()));
				if (root.isAsset) foreach (var kv in map) ((Object)kv.Value).isAsset = true;
			}
			finally { suspend--; }
			FlushPending();
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneGo(GameObject src, GameObject parentClone, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.activeFlag = src.activeFlag;
			map[src] = g; map[src.transform] = g.transform;
			var st = (RectTransform)src.transform; var dt = (RectTransform)g.transform;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax; dt.pivot = st.pivot; dt.sizeDelta = st.sizeDelta;
			if ((object)parentClone != null) { dt.parentT = parentClone.transform; parentClone.transform.children.Add(dt); }
			foreach (var c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				var nc = CreateComponent(g, c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).isEnabled = b.isEnabled;
				map[c] = nc;
				Activate(nc);
			}
			foreach (var child in src.transform.children.ToArray()) if (!child.destroyed) CloneGo(child.go, g, map);
			return g;
		}

		static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();
		/// <summary>The fields a clone takes over: of the game's classes those the engine serializes (public or
		/// [SerializeField], of a serializable type); of the stand-in's own classes every field (gameOnly: none).</summary>
		internal static FieldInfo[] SerializedFields(Type type, bool gameOnly)
		{
			if (fieldCache.TryGetValue((type, gameOnly), out var fs)) return fs;
			var l = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool stub = IsStubType(t);
				if (stub && gameOnly) continue;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					if (stub) { l.Add(f); continue; }
					if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					if (IsSerializable(f.FieldType)) l.Add(f);
				}
			}
			return fieldCache[(type, gameOnly)] = l.ToArray();
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return !t.IsPointer;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all, int depth = 0)
		{
			foreach (var f in SerializedFields(src.GetType(), false))
			{
				var v = f.GetValue(src);
				bool stub = IsStubType(f.DeclaringType);
				if (stub && v != null && !Copyable(v.GetType())) continue;
				f.SetValue(dst, CopyValue(v, map, stub, depth));
			}
		}
		/// <summary>For the stand-in's own components: what a clone takes over (values, text, engine objects,
		/// lists, arrays and serializable records); other objects (run-time listeners, caches) stay the clone's own.</summary>
		static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
			|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Events.UnityEventBase).IsAssignableFrom(t));
		static object CopyValue(object v, Dictionary<object, object> map, bool shallow, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, shallow, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) nl.Add(CopyValue(x, map, shallow, depth + 1));
				return nl;
			}
			if (depth > 7 || !t.IsDefined(typeof(SerializableAttribute), false)) return shallow ? v : null;
			object n;
			try { n = Activator.CreateInstance(t, true); } catch (Exception) { n = RuntimeHelpers.GetUninitializedObject(t); }
			CopyFields(v, n, map, shallow, depth + 1);
			return n;
		}

		// ---------- fields the editor would have wired ----------
		/// <summary>Runs a scene or prefab setup: life-cycle calls wait until it is done, then the empty serialized
		/// fields of the game's components that it made are filled (a child of the field's name; a blank for an engine
		/// type; null for a game class, except in placeholders), then Awake/OnEnable run.</summary>
		internal static T RunBuild<T>(Func<T> build)
		{
			T result = default;
			suspend++; fillMode++;
			int from = fillList.Count;
			try { result = build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally
			{
				fillMode--;
				var made = fillList.Skip(from).ToArray();
				fillList.RemoveRange(from, fillList.Count - from);
				foreach (var c in made) if (!c.destroyed) Fill(c, 0);
				suspend--;
			}
			FlushPending();
			return result;
		}

		/// <summary>
		/// Unity leaves an object reference field that the scene never assigned as null. This stub
		/// can fill such a field instead: with a same-named child, the scene's single instance, or
		/// a newly made blank object and component, as the branches below choose.
		/// </summary>
		internal static void Fill(object c, int depth)
		{
			var tr = (c as Component)?.transform;
			foreach (var f in SerializedFields(c.GetType(), true))
			{
				if (f.GetValue(c) != null) continue;
				var t = f.FieldType;
				object v = null;
				if (t == typeof(string)) v = "";
				else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
				else if (typeof(Object).IsAssignableFrom(t))
				{
					if ((object)tr == null || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))) continue;
					var ct = ConcreteType(t);
					if (ct == null) continue;
					if (!IsStubType(ct) && IsSingleton(ct))
					{
						var existing = FindObjects(ct, true, true);
						if (existing.Count > 0) { f.SetValue(c, existing[0]); continue; }
					}
					var named = (object)tr == null ? null : tr.children.Find(x => x.go.name == f.Name && !x.go.destroyed);
					if ((object)named != null)
					{
						// A child that the scene's setup made under the field's name is what the editor wired; if the
						// setup gave it no such component, it is a placeholder: the component is added, blank throughout.
						object wired = ct == typeof(GameObject) ? named.go : (object)named.go.GetComponent(ct);
						if (wired == null)
						{
							placeholder++;
							var made = AddComponent(named.go, ct);
							if (made != null && !IsStubType(ct) && depth < 2) Fill(made, depth + 1);
							placeholder--;
							wired = made;
						}
						f.SetValue(c, wired);
						continue;
					}
					bool detached = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
					// A field of one of the game's classes that the start's setup left unwired stays null, as in the
					// engine; only a placeholder prefab (one without a builder) is blank throughout.
					if (!detached && !IsStubType(ct) && placeholder == 0) continue;
					if (detached) assetMode++;
					var g = new GameObject(f.Name.TrimStart('_', 'm').Length > 0 ? f.Name : "Blank");
					if (!detached) { g.transform.parentT = tr; tr.children.Add(g.transform); }
					if (ct == typeof(GameObject)) v = g;
					else
					{
						if (detached) placeholder++;
						var comp = AddComponent(g, ct);
						v = comp;
						if (!IsStubType(ct) && depth < 2 && comp != null) Fill(comp, depth + 1);
						if (detached) placeholder--;
					}
					if (detached) assetMode--;
				}
				else if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null && depth < 4)
				{
					v = Activator.CreateInstance(t);
					Fill(v, depth + 1);
				}
				if (v != null) f.SetValue(c, v);
			}
		}
		/// <summary>A class that keeps a static reference to an instance of itself (the game's "Instance"):
		/// a field of that type is wired to the one in the scene rather than to a second blank one.</summary>
		static bool IsSingleton(Type t)
		{
			for (var b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
			{
				foreach (var f in b.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) if (f.FieldType.IsAssignableFrom(t) && f.FieldType != typeof(object) && !IsStubType(f.FieldType)) return true;
				foreach (var p in b.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) if (p.PropertyType.IsAssignableFrom(t) && p.PropertyType != typeof(object) && !IsStubType(p.PropertyType)) return true;
			}
			return false;
		}

		static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();
		static Type ConcreteType(Type t)
		{
			if (!t.IsAbstract) return t;
			if (concrete.TryGetValue(t, out var c)) return c;
			c = t.Assembly.GetTypes().FirstOrDefault(x => !x.IsAbstract && t.IsAssignableFrom(x) && x.GetConstructor(Type.EmptyTypes) != null);
			return concrete[t] = c;
		}

		// ---------- assets ----------
		static Dictionary<string, Type> gameTypes;
		static int asmCount;
		internal static Type FindGameType(string name)
		{
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			if (gameTypes == null || (!gameTypes.ContainsKey(name.ToLowerInvariant()) && asms.Length != asmCount))
			{
				asmCount = asms.Length;
				gameTypes = new Dictionary<string, Type>();
				foreach (var a in asms)
				{
					if (a.IsDynamic || a == typeof(Engine).Assembly || a.FullName.StartsWith("System") || a.FullName.StartsWith("Microsoft")) continue;
					Type[] ts;
					try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
					foreach (var t in ts)
						if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) gameTypes.TryAdd(t.Name.ToLowerInvariant(), t);
				}
			}
			return gameTypes.TryGetValue(name.ToLowerInvariant(), out var r) ? r : null;
		}

		internal static string Norm(string p) => p.Replace('\\', '/').ToLowerInvariant();
		/// <summary>Loads an asset by path: prefabs are placeholder objects (or what a registered builder makes),
		/// other assets are blank objects of the asked type, named after the file.</summary>
		internal static Object LoadAsset(string path, Type type)
		{
			string file = System.IO.Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
			bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || (type == typeof(Object) && (path.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) || System.IO.Path.GetExtension(path) == ""));
			string key = Norm(path) + "|" + (prefab ? "prefab" : type.FullName);
			// A path with no asset behind it still yields something here. It is a placeholder
			// prefab (holding the game class named like the file, if one exists) or a blank object
			// of the asked type. The engine's loaders return null for such a path.
			if (assetCache.TryGetValue(key, out var cached) && !cached.destroyed)
				return !prefab || type == typeof(GameObject) || type == typeof(Object) ? cached : ((GameObject)cached).GetComponent(type);
			Object result;
			if (prefab)
			{
				var g = LoadPrefab(path, file);
				assetCache[key] = g;
				return type == typeof(GameObject) || type == typeof(Object) ? g : (Object)g.GetComponent(type);
			}
			else
			{
				var t = type == typeof(Object) ? GuessAssetType(path) : type;
				if (t.IsAbstract) return null;
				result = (Object)Activator.CreateInstance(t, true);
				result.name = file;
				result.isAsset = true;
			}
			if ((object)result != null) assetCache[key] = result;
			return result;
		}

		static Type GuessAssetType(string path)
		{
			switch (System.IO.Path.GetExtension(path).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".psd": case ".tga": return typeof(Sprite);
				case ".mat": return typeof(Material);
				case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
				case ".mp4": case ".webm": case ".mov": return typeof(Video.VideoClip);
				case ".txt": case ".json": case ".bytes": case ".xml": case ".csv": return typeof(TextAsset);
				default: return typeof(Object);
			}
		}

		static GameObject LoadPrefab(string path, string file)
		{
			string n = Norm(path);
			foreach (var (p, build) in prefabBuilders)
				if (n == p || n.EndsWith("/" + p) || n.EndsWith(p))
				{
					assetMode++;
					try { var g = RunBuild(build); if ((object)g != null) return g; }
					finally { assetMode--; }
				}
			assetMode++; placeholder++;
			try
			{
				return RunBuild(() =>
				{
					var type = FindGameType(file);
					var g = new GameObject(type != null ? type.Name : file);
					if (type != null) AddComponent(g, type);
					return g;
				});
			}
			finally { assetMode--; placeholder--; }
		}

		// ---------- coroutines and Invoke ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
			// A prefab asset's component is in no scene: as the engine, it runs no coroutine.
			if (owner.destroyed || owner.isAsset || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; break; }
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; break; }
				if (co.done) break;
				if (!moved) { co.stack.Pop(); continue; }
				var cur = top.Current;
				if (cur is IEnumerator ie) { co.stack.Push(ie); continue; }
				co.wait = cur;
				co.yieldFrame = frameCount;
				co.endFrame = inFrame && !endPhase ? frameCount : frameCount + 1;
				if (cur is WaitForSeconds ws) co.until = Time.time + ws.seconds;
				else if (cur is WaitForSecondsRealtime wr) co.until = Time.realtimeSinceStartup + wr.waitTime;
				return;
			}
			coroutines.Remove(co);
		}

		static bool Ready(Coroutine co, bool end)
		{
			var w = co.wait;
			if (w is WaitForEndOfFrame) return end && frameCount >= co.endFrame;
			if (end) return false;
			if (frameCount <= co.yieldFrame) return false;
			switch (w)
			{
				case WaitForSeconds _: return Time.time >= co.until - 1e-5f;
				case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.until - 1e-5f;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				default: return true;
			}
		}

		static void RunCoroutines(bool end)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				// A coroutine ends with the object or component that runs it.
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co, end)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine c)
		{
			foreach (var co in coroutines)
				if (ReferenceEquals(co.owner, owner) && ReferenceEquals(co, c)) co.done = true;
			coroutines.RemoveAll(x => x.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
			coroutines.RemoveAll(x => x.done);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));
		internal static void CancelInvokes(MonoBehaviour owner) => invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (Time.time < inv.time - 1e-5f || !inv.owner.go.activeInHierarchy) continue;
				if (!invokes.Remove(inv)) continue;
				// A method name that the owner does not have is skipped silently here. Unity logs
				// an error that the invoked method couldn't be called.
				CallByName(inv.owner, inv.method);
			}
		}

		// ---------- animation clip events ----------
		/// <summary>A clip starts: its registered events fall due the given frames later; a clip started over another
		/// cuts off the events of the one it replaces.</summary>
		internal static void StartClip(Animator anim, string name)
		{
			if (anim.isAsset || anim.destroyed || !clipEvents.Exists(e => e.name == name)) return;
			dueClipEvents.RemoveAll(e => ReferenceEquals(e.anim, anim));
			foreach (var e in clipEvents)
				if (e.name == name && anim.GetComponent(e.receiver) != null) dueClipEvents.Add((anim, e.receiver, frameCount + e.frames, e.call));
		}

		/// <summary>Clip events due this frame call their receiver on the animator's object; an animator that is off
		/// does not play on, so its events wait.</summary>
		static void RunClipEvents()
		{
			foreach (var e in dueClipEvents.ToArray())
			{
				if (e.anim.destroyed) { dueClipEvents.Remove(e); continue; }
				if (e.frame > frameCount || !e.anim.isActiveAndEnabled || !dueClipEvents.Remove(e)) continue;
				var receiver = e.anim.GetComponent(e.receiver);
				if (receiver == null) continue;
				try { e.call(receiver); }
				catch (Exception ex) { Debug.LogException(ex); }
			}
		}

		// ---------- scenes ----------
		internal static void LoadScene(string name, AsyncOperation op, bool additive)
		{
			// Outside a frame the load runs at once, and inside a frame it runs at the end of that
			// frame. Unity's non-async LoadScene completes only in the next frame.
			if (inFrame || op != null) { sceneQueue.Add((additive ? "+" + name : name, op)); return; }
			DoLoadScene(name, additive);
		}

		static void DoLoadScene(string name, bool additive)
		{
			if (!additive)
			{
				foreach (var g in LiveObjects().ToArray())
					if ((object)g.transform.parentT == null && !g.keptOnLoad && !g.destroyed) DestroyNow(g);
				toDestroy.RemoveAll(d => d.obj.destroyed);
				activeScene = name;
			}
			// The old scene's roots are already destroyed above even when no setup is registered
			// under the name, so the result is an empty scene. Unity logs an error for a scene it
			// cannot load and keeps the current one.
			if (scenes.TryGetValue(name, out var build)) RunBuild<object>(() => { build(); return null; });
			else Debug.LogWarning("No scene setup registered for scene '" + name + "'");
			SceneManagement.SceneManager.RaiseLoaded(name, additive);
		}

		// ---------- the frame ----------
		internal static void RunFrame()
		{
			inFrame = true; endPhase = false;
			try { Frame(); }
			finally { inFrame = false; endPhase = false; }
		}

		static void Frame()
		{
			frameCount++;
			Time.Advance();
			Input.BeginFrame();
			foreach (var c in behaviours.ToArray())
				if (!c.started && c.awoken && !c.destroyed && ((Behaviour)c).isActiveAndEnabled) { c.started = true; CallByName(c, "Start"); }
			// FixedUpdate runs exactly once per frame here, whatever time has passed. Unity runs
			// it zero or more times per frame, according to the fixed timestep.
			foreach (var c in behaviours.ToArray())
				if (c.started && !c.destroyed && ((Behaviour)c).isActiveAndEnabled) CallByName(c, "FixedUpdate");
			Contacts.Step();
			Contacts.Mouse();
			foreach (var c in behaviours.ToArray())
				if (c.started && !c.destroyed && ((Behaviour)c).isActiveAndEnabled) CallByName(c, "Update");
			RunCoroutines(false);
			RunInvokes();
			RunClipEvents();
			foreach (var c in behaviours.ToArray())
				if (c.started && !c.destroyed && ((Behaviour)c).isActiveAndEnabled) CallByName(c, "LateUpdate");
			endPhase = true;
			RunCoroutines(true);
			foreach (var d in toDestroy.ToArray())
				if (Time.time >= d.time - 1e-5f) { toDestroy.Remove(d); DestroyNow(d.obj); }
			foreach (var s in sceneQueue.ToArray())
			{
				if (s.op != null && !s.op.allowSceneActivation) { s.op.progress = 0.9f; continue; }
				sceneQueue.Remove(s);
				bool add = s.name.StartsWith("+");
				DoLoadScene(add ? s.name.Substring(1) : s.name, add);
				if (s.op != null) s.op.Finish();
			}
		}

		internal static void Reset()
		{
			// What a component makes while it is torn down (an OnDisable that asks for a manager) is torn down too.
			for (int i = 0; i < 5 && objects.Exists(g => !g.destroyed && (object)g.transform.parentT == null); i++)
				foreach (var g in objects.ToArray()) if (!g.destroyed && (object)g.transform.parentT == null) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); colliders.Clear(); pending.Clear(); pendingSet.Clear(); fillList.Clear();
			coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); dueClipEvents.Clear(); clipEvents.Clear(); sceneQueue.Clear(); assetCache.Clear();
			assetMode = suspend = fillMode = 0; frameCount = 0; activeScene = ""; quit = false; inFrame = false;
			Time.ResetClock();
			Input.ResetState();
			Contacts.Reset();
		}
	}
}
