// Stand-in for the game engine's input package (UnityEngine.InputSystem): input actions bound to control paths
// ("<Keyboard>/space", "<Mouse>/leftButton"), answering from the same key state as the devices.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
	public enum InputActionType { Value, Button, PassThrough }
	public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

	public struct InputBinding
	{
		[Flags] public enum DisplayStringOptions { DontUseShortDisplayNames = 1, DontOmitDevice = 2, DontIncludeInteractions = 4, IgnoreBindingOverrides = 8 }
		public string path { get; set; }
		public string overridePath { get; set; }
		public string action { get; set; }
		public string groups { get; set; }
		public string name { get; set; }
		public bool isComposite { get; set; }
		public bool isPartOfComposite { get; set; }
		public string effectivePath => string.IsNullOrEmpty(overridePath) ? path : overridePath;
		public InputBinding(string path, string action = null) : this() { this.path = path; this.action = action; }
		/// <summary>The control's name from the path, first letter upper case ("&lt;Keyboard&gt;/space" gives "Space").</summary>
		public string ToDisplayString(DisplayStringOptions options = 0)
		{
			var p = effectivePath ?? "";
			var n = p.Substring(p.LastIndexOf('/') + 1);
			return n.Length == 0 ? "" : char.ToUpperInvariant(n[0]) + n.Substring(1);
		}
		public override string ToString() => effectivePath;
	}

	public sealed class InputAction
	{
		public struct CallbackContext
		{
			internal InputAction act;
			internal InputActionPhase ph;
			public InputAction action => act;
			public InputActionPhase phase => ph;
			public bool started => ph == InputActionPhase.Started;
			public bool performed => ph == InputActionPhase.Performed;
			public bool canceled => ph == InputActionPhase.Canceled;
			public T ReadValue<T>() where T : struct => act.ReadValue<T>();
			public bool ReadValueAsButton() => act.IsPressed();
		}

		readonly List<InputBinding> bindingList = new List<InputBinding>();
		public string name { get; }
		public InputActionType type { get; }
		public bool enabled { get; private set; }
		public IReadOnlyList<InputBinding> bindings => bindingList;
		public InputActionPhase phase => !enabled ? InputActionPhase.Disabled : IsPressed() ? InputActionPhase.Performed : InputActionPhase.Waiting;
		public bool triggered => WasPressedThisFrame();
		public event Action<CallbackContext> started, performed, canceled;

		public InputAction(string name = null, InputActionType type = InputActionType.Button, string binding = null)
		{
			this.name = name; this.type = type;
			if (!string.IsNullOrEmpty(binding)) AddBinding(binding);
		}
		public void AddBinding(string path) => bindingList.Add(new InputBinding(path, name));
		public void ApplyBindingOverride(int bindingIndex, string path) { var b = bindingList[bindingIndex]; b.overridePath = path; bindingList[bindingIndex] = b; }
		public void RemoveAllBindingOverrides() { for (int i = 0; i < bindingList.Count; i++) { var b = bindingList[i]; b.overridePath = null; bindingList[i] = b; } }
		public void Enable() { if (!enabled) { enabled = true; InputSystem.enabledActions.Add(this); } }
		public void Disable() { if (enabled) { enabled = false; InputSystem.enabledActions.Remove(this); } }

		IEnumerable<ButtonControl> Buttons()
		{
			foreach (var b in bindingList)
			{
				var p = b.effectivePath ?? "";
				int cut = p.LastIndexOf('/');
				if (cut < 0) continue;
				string dev = p.Substring(0, cut).Trim('<', '>', '/').ToLowerInvariant(), ctl = p.Substring(cut + 1);
				if (dev.StartsWith("keyboard")) yield return ctl == "anyKey" ? Keyboard.current.anyKey : (ButtonControl)Keyboard.current[ctl];
				else if (dev.StartsWith("mouse") && !ctl.StartsWith("position")) yield return Mouse.current.Control<ButtonControl>(ctl);
			}
		}
		public bool IsPressed() { if (!enabled) return false; foreach (var b in Buttons()) if (b.isPressed) return true; return false; }
		public bool WasPressedThisFrame() { if (!enabled) return false; foreach (var b in Buttons()) if (b.wasPressedThisFrame) return true; return false; }
		public bool WasReleasedThisFrame() { if (!enabled) return false; foreach (var b in Buttons()) if (b.wasReleasedThisFrame) return true; return false; }
		public T ReadValue<T>() where T : struct
		{
			object v = typeof(T) == typeof(Vector2) ? (object)EngineHost.MousePosition : typeof(T) == typeof(float) ? (IsPressed() ? 1f : 0f) : typeof(T) == typeof(bool) ? (object)IsPressed() : default(T);
			return (T)v;
		}
		internal void FrameUpdate()
		{
			if (WasPressedThisFrame())
			{
				started?.Invoke(new CallbackContext { act = this, ph = InputActionPhase.Started });
				performed?.Invoke(new CallbackContext { act = this, ph = InputActionPhase.Performed });
			}
			if (WasReleasedThisFrame()) canceled?.Invoke(new CallbackContext { act = this, ph = InputActionPhase.Canceled });
		}
		public override string ToString() => name;
	}
}
