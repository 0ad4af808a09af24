// Stand-in for the game engine (UnityEngine): the hooks through which the start (Program) and the tests drive the
// engine: scene setups, prefab builders, the frame loop, input and a text dump of what the screen shows.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>Anything that shows text on screen (UI Text, the text mesh components); DumpScreen lists them.</summary>
	public interface IShownText
	{
		string ShownText { get; }
	}

	public static class EngineHost
	{
		/// <summary>Seconds of game time per frame (Time.deltaTime at time scale 1).</summary>
		public static float FrameStep { get; set; } = 1f / 30f;
		/// <summary>The pointer's place on the screen: where it was set, or on the object of the world that Point moved it onto,
		/// where the main camera shows it (it stays on the object as the camera moves).</summary>
		public static Vector2 MousePosition
		{
			get
			{
				var cam = Camera.main;
				if (pointed != null && cam != null) mouse = cam.WorldToScreenPoint(pointed.transform.position);
				return mouse;
			}
			set { mouse = value; pointed = null; }
		}
		static Vector2 mouse;
		static GameObject pointed;

		public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
		/// <summary>Registers a builder for a prefab path (matched case-blind on the path's end); without one a
		/// prefab is a blank object carrying the game component of the file's name.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			string p = Engine.Norm(path).TrimStart('/');
			Engine.prefabBuilders.RemoveAll(x => x.path == p);
			Engine.prefabBuilders.Add((p, build));
		}
		/// <summary>Registers what an animation clip calls, as the engine's clip events do: when an Animator whose
		/// object carries a T gets the trigger (or plays the state) of that name, the call is made on that T the given
		/// frames later.</summary>
		public static void RegisterClipEvent<T>(string triggerOrState, int frames, Action<T> call) where T : Component
		{
			Engine.clipEvents.Add((typeof(T), triggerOrState, frames, c => call((T)c)));
		}
		public static void RunFrame() => Engine.RunFrame();
		public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Engine.RunFrame(); }
		public static bool QuitRequested => Engine.quit;

		/// <summary>Clicks the active object at the path ("Root/Child/Button", or a name; "Name#2" is the second active
		/// sibling of that name, as the screen lists print it): the pointer moves onto it (Point) and enters it, then
		/// pointer down, up and click go to the first object from there upwards that handles them. False if nothing took it.</summary>
		public static bool Click(string path)
		{
			var go = Engine.FindByName(path);
			if (go == null) { Debug.LogWarning("Click: no active object at '" + path + "'"); return false; }
			Point(go);
			return EventSystems.EventSystem.SendClick(go);
		}
		/// <summary>Moves the pointer onto the active object at the path where it is an object of the world (on no canvas), and
		/// keeps it there, so that a ray-cast from the pointer finds its collider. False if nothing is there.</summary>
		public static bool Point(string path)
		{
			var go = Engine.FindByName(path);
			if (go == null) { Debug.LogWarning("Point: no active object at '" + path + "'"); return false; }
			Point(go);
			return true;
		}
		static void Point(GameObject go)
		{
			if (go.GetComponentInParent<Canvas>() == null) pointed = go;
		}
		/// <summary>Types text into the input field at the path (or under it), as a player does: the field takes the
		/// focus, each character goes in (the field's onValueChanged sees every step), then editing ends (onEndEdit).
		/// False if no active input field is there.</summary>
		public static bool Type(string path, string text)
		{
			var go = Engine.FindByName(path);
			var field = go == null ? null : go.GetComponentInChildren<UI.InputField>();
			if (field == null) { Debug.LogWarning("Type: no active input field at '" + path + "'"); return false; }
			field.ActivateInputField();
			field.text = "";
			foreach (char ch in text) field.text += ch;
			field.DeactivateInputField();
			field.onEndEdit.Invoke(field.text);
			return true;
		}
		public static void PressKey(string name) { foreach (string key in name.Split('+')) Input.Queue(key); }

		/// <summary>The text of every active text component that is not hidden (by a disabled canvas or a canvas
		/// group at alpha 0), one line each: "path: text".</summary>
		public static string DumpScreen()
		{
			var sb = new StringBuilder();
			foreach (var g in Engine.LiveObjects())
			{
				if (!g.activeInHierarchy || Hidden(g)) continue;
				foreach (var c in g.components)
					if (c is IShownText t && !c.destroyed && (!(c is Behaviour b) || b.enabled))
					{
						string s = t.ShownText;
						if (!string.IsNullOrEmpty(s)) sb.Append(Engine.ShownPath(g.transform)).Append(": ").Append(s.Replace("\n", " / ")).Append('\n');
					}
			}
			return sb.ToString();
		}

		static bool Hidden(GameObject g)
		{
			for (var t = g.transform; t != null; t = t.parent)
			{
				var c = t.GetComponent<Canvas>();
				if (c != null && !c.enabled) return true;
				var cg = t.GetComponent<CanvasGroup>();
				if (cg != null && cg.enabled && cg.alpha <= 0.001f) return true;
				if (cg != null && cg.enabled && cg.ignoreParentGroups) break;
			}
			return false;
		}
		/// <summary>The paths of the active, shown objects that take clicks (buttons, toggles, pointer click or press handlers).</summary>
		public static List<string> Clickables()
		{
			var l = new List<string>();
			foreach (var g in Engine.LiveObjects())
				if (g.activeInHierarchy && !Hidden(g) && (g.GetComponent<EventSystems.IPointerClickHandler>() != null || g.GetComponent<EventSystems.IPointerDownHandler>() != null)) l.Add(Engine.ShownPath(g.transform));
			return l;
		}
		/// <summary>Destroys every object (kept ones too), stops coroutines and clears time, input and scene state.</summary>
		public static void Reset() => Engine.Reset();
	}
}
