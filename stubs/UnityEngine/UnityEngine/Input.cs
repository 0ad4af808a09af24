// Stand-in for the game engine (UnityEngine): the legacy Input class, fed by EngineHost.PressKey (a key is down
// for the frame after the press and released the frame after that) and EngineHost.MousePosition.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<string> queued = new HashSet<string>();
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

		/// <summary>One name per key: letters, digits, "space", "enter", "escape", "f1".., "leftShift",
		/// "leftCtrl", "upArrow"..; mouse "leftButton", "rightButton", "middleButton"; pad "buttonSouth"...</summary>
		internal static string Canon(string name)
		{
			string n = name.Trim().ToLowerInvariant().Replace(" ", "").Replace("_", "");
			switch (n)
			{
				case "return": case "enter": case "numpadenter": return "enter";
				case "esc": return "escape";
				case "mouse0": case "leftmouse": case "leftclick": case "click": return "leftbutton";
				case "mouse1": case "rightmouse": case "rightclick": return "rightbutton";
				case "mouse2": return "middlebutton";
				case "leftcontrol": return "leftctrl";
				case "rightcontrol": return "rightctrl";
				case "a button": case "abutton": case "south": return "buttonsouth";
				case "bbutton": case "east": return "buttoneast";
				case "xbutton": case "west": return "buttonwest";
				case "ybutton": case "north": return "buttonnorth";
			}
			if (n.StartsWith("alpha") && n.Length == 6) return n.Substring(5);
			if (n.StartsWith("digit") && n.Length == 6) return n.Substring(5);
			if (n.EndsWith("key") && n.Length > 3) n = n.Substring(0, n.Length - 3);
			return n;
		}
		internal static void Queue(string name) => queued.Add(Canon(name));
		/// <summary>Keys held by input events (InputSystem.QueueEvent) until an event releases them.</summary>
		static readonly HashSet<string> sticky = new HashSet<string>();
		internal static void SetSticky(string canon, bool pressed) { if (pressed) sticky.Add(canon); else sticky.Remove(canon); }
		internal static void BeginFrame()
		{
			var prev = held;
			held = new HashSet<string>(queued); held.UnionWith(sticky);
			down = new HashSet<string>(queued);
			foreach (var k in sticky) if (!prev.Contains(k)) down.Add(k);
			up = prev; up.ExceptWith(held);
			queued.Clear();
			InputSystem.InputSystem.FrameUpdate();
		}
		internal static void ResetState() { sticky.Clear(); queued.Clear(); held.Clear(); down.Clear(); up.Clear(); }
		internal static bool IsHeld(string canon) => held.Contains(canon);
		internal static bool IsDown(string canon) => down.Contains(canon);
		internal static bool IsUp(string canon) => up.Contains(canon);
		internal static bool AnyKeyDown(Func<string, bool> filter) { foreach (var k in down) if (filter(k)) return true; return false; }
		internal static bool AnyKeyHeld(Func<string, bool> filter) { foreach (var k in held) if (filter(k)) return true; return false; }
		internal static bool IsMouse(string k) => k == "leftbutton" || k == "rightbutton" || k == "middlebutton";
		internal static bool IsPad(string k) => k.StartsWith("button") || k.EndsWith("trigger") || k.EndsWith("shoulder") || k.StartsWith("dpad");

		static string Key(KeyCode k) => Canon(k.ToString());
		public static bool GetKeyDown(KeyCode key) => IsDown(Key(key));
		public static bool GetKey(KeyCode key) => IsHeld(Key(key));
		public static bool GetKeyUp(KeyCode key) => IsUp(Key(key));
		public static bool GetKeyDown(string name) => IsDown(Canon(name));
		public static bool GetKey(string name) => IsHeld(Canon(name));
		public static bool GetMouseButtonDown(int button) => IsDown(Canon("mouse" + button));
		public static bool GetMouseButton(int button) => IsHeld(Canon("mouse" + button));
		public static bool GetMouseButtonUp(int button) => IsUp(Canon("mouse" + button));
		public static bool anyKeyDown => down.Count > 0;
		public static bool anyKey => held.Count > 0;
		public static Vector3 mousePosition => EngineHost.MousePosition;
		public static Vector2 mouseScrollDelta => Vector2.zero;
		public static float GetAxis(string axisName) => 0f;
		public static float GetAxisRaw(string axisName) => 0f;
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => new Touch();
	}
}
