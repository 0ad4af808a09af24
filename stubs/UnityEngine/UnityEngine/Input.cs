// Stand-in for the game engine (UnityEngine): the legacy Input class, fed by EngineHost.PressKey (a key is down
// for the frame after the press and released the frame after that) and EngineHost.MousePosition.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only E is defined in this stub, unlike Unity's KeyCode, which lists every keyboard key,
	/// mouse button and joystick button.
	/// </summary>
	public enum KeyCode { E = 101 }

	/// <summary>
	/// Publicly this stub gives only GetKeyDown and mousePosition, unlike Unity's Input, which also
	/// has GetKey, GetKeyUp, GetAxis, GetButton and more.
	/// </summary>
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
		public static Vector3 mousePosition => EngineHost.MousePosition;
	}
}
