// Stand-in for the game engine's input package (UnityEngine.InputSystem): keyboard, mouse and gamepad with key
// and button controls, fed by EngineHost.PressKey / MousePosition and by queued state events; one gamepad
// stands, its buttons fed the same way.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem
{
	public enum Key
	{
		None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
		LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu,
		Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete,
		F1 = 94, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}

	public abstract class InputControl
	{
		public string name { get; internal set; }
		public InputDevice device { get; internal set; }
		public string path => "/" + (device?.name ?? "") + "/" + name;
		public override string ToString() => path;
	}

	public abstract class InputControl<TValue> : InputControl where TValue : struct
	{
		public abstract TValue ReadValue();
		/// <summary>Records the value in the event; InputSystem.QueueEvent applies it.</summary>
		public void WriteValueIntoEvent(TValue value, InputEventPtr eventPtr) => eventPtr.Write(this, value);
	}

	public class InputDevice : InputControl
	{
		internal readonly Dictionary<string, InputControl> controls = new Dictionary<string, InputControl>();
		public InputDevice() { device = this; }
		internal T Control<T>(string n) where T : InputControl, new()
		{
			string c = Input.Canon(n);
			if (!controls.TryGetValue(c, out var ctl)) controls[c] = ctl = new T { name = c, device = this };
			return (T)ctl;
		}
		/// <summary>The control of that name ("space", "1", "e", "leftButton"...).</summary>
		public InputControl this[string path] => controls.TryGetValue(Input.Canon(path), out var c) ? c : Control<KeyControl>(path);
	}

	public class Keyboard : InputDevice
	{
		/// <summary>
		/// Never null in this stub, unlike the input package, where current is null when no
		/// keyboard is connected.
		/// </summary>
		static readonly Keyboard keyboard = new Keyboard { name = "Keyboard" };
		public static Keyboard current => keyboard;
		public InputDevice device => this;
		public KeyControl this[Key key] => Control<KeyControl>(key.ToString());
		public AnyKeyControl anyKey => Control<AnyKeyControl>("anyKey");
		public ButtonControl shiftKey => Control<EitherKeyControl>("shift");
		public ButtonControl ctrlKey => Control<EitherKeyControl>("ctrl");
		public KeyControl spaceKey => this[Key.Space];
		public KeyControl enterKey => this[Key.Enter];
		public KeyControl endKey => this[Key.End];
		public KeyControl leftShiftKey => this[Key.LeftShift];
		public KeyControl leftCtrlKey => this[Key.LeftCtrl];
		public KeyControl f5Key => this[Key.F5];
		public KeyControl f6Key => this[Key.F6];
		public KeyControl f10Key => this[Key.F10];
		public KeyControl kKey => this[Key.K];
		public KeyControl xKey => this[Key.X];
		public KeyControl zKey => this[Key.Z];
	}

	public class Pointer : InputDevice
	{
		public Vector2Control position => Control<PointerPositionControl>("position");
	}

	public class Mouse : Pointer
	{
		static readonly Mouse mouse = new Mouse { name = "Mouse" };
		public static Mouse current => mouse;
		public ButtonControl leftButton => Control<ButtonControl>("leftButton");
		public ButtonControl rightButton => Control<ButtonControl>("rightButton");
		/// <summary>
		/// Always zero in this stub, so the mouse never reports any scrolling.
		/// </summary>
		public Vector2Control scroll => Control<ZeroVector2Control>("scroll");
	}

	public class Gamepad : InputDevice
	{
		/// <summary>
		/// Likewise never null here, where the input package gives null with no gamepad connected.
		/// </summary>
		static readonly Gamepad pad = new Gamepad { name = "Gamepad" };
		/// <summary>One pad, its buttons fed by EngineHost.PressKey ("buttonSouth", "rightTrigger"...).</summary>
		public static Gamepad current => pad;
		public ButtonControl aButton => Control<ButtonControl>("buttonSouth");
		public ButtonControl rightTrigger => Control<ButtonControl>("rightTrigger");
	}

	public static class InputSystem
	{
		/// <summary>Applies a state event: each key written with a value of 0.5 or more is held from the next
		/// frame on, each key written lower is released.</summary>
		public static void QueueEvent(InputEventPtr eventPtr)
		{
			foreach (var kv in eventPtr.values) Input.SetSticky(kv.Key.name, kv.Value >= 0.5f);
		}
	}
}

namespace UnityEngine.InputSystem.Controls
{
	public class AxisControl : InputControl<float>
	{
		/// <summary>
		/// Always 0 in this stub, whereas in the input package an axis reads its control's current
		/// state.
		/// </summary>
		public override float ReadValue() => 0f;
	}

	public class ButtonControl : AxisControl
	{
		public virtual bool isPressed => Input.IsHeld(name);
		public virtual bool wasPressedThisFrame => Input.IsDown(name);
		public virtual bool wasReleasedThisFrame => Input.IsUp(name);
		public override float ReadValue() => isPressed ? 1f : 0f;
	}

	public class KeyControl : ButtonControl
	{
	}

	public class AnyKeyControl : ButtonControl
	{
		public override bool isPressed => Input.AnyKeyHeld(k => !Input.IsMouse(k) && !Input.IsPad(k));
		public override bool wasPressedThisFrame => Input.AnyKeyDown(k => !Input.IsMouse(k) && !Input.IsPad(k));
		/// <summary>
		/// Always false in this stub, whereas in the input package it is true in the frame the
		/// control goes from pressed to released.
		/// </summary>
		public override bool wasReleasedThisFrame => false;
	}

	/// <summary>The left or right key of a pair (shift, ctrl, alt), or the pair's plain name.</summary>
	internal class EitherKeyControl : ButtonControl
	{
		public override bool isPressed => Input.IsHeld(name) || Input.IsHeld("left" + name) || Input.IsHeld("right" + name);
		public override bool wasPressedThisFrame => Input.IsDown(name) || Input.IsDown("left" + name) || Input.IsDown("right" + name);
		public override bool wasReleasedThisFrame => Input.IsUp(name) || Input.IsUp("left" + name) || Input.IsUp("right" + name);
	}

	public class Vector2Control : InputControl<Vector2>
	{
		internal Func<Vector2> source = () => Vector2.zero;
		public AxisControl x => new FuncAxis(() => ReadValue().x) { name = "x", device = device };
		public AxisControl y => new FuncAxis(() => ReadValue().y) { name = "y", device = device };
		public override Vector2 ReadValue() => source();
		sealed class FuncAxis : AxisControl
		{
			readonly Func<float> f;
			public FuncAxis(Func<float> f) { this.f = f; }
			public override float ReadValue() => f();
		}
	}

	internal class PointerPositionControl : Vector2Control
	{
		public PointerPositionControl() { source = () => EngineHost.MousePosition; }
	}

	internal class ZeroVector2Control : Vector2Control { }
}

namespace UnityEngine.InputSystem.LowLevel
{
	/// <summary>A state event being written: the values set on controls, applied by InputSystem.QueueEvent.</summary>
	public class InputEventPtr
	{
		internal readonly Dictionary<InputControl, float> values = new Dictionary<InputControl, float>();
		internal void Write<T>(InputControl control, T value) => values[control] = value is float f ? f : value is bool b ? (b ? 1f : 0f) : 1f;
	}

	public static class StateEvent
	{
		/// <summary>
		/// The device is ignored and disposing the result does nothing, whereas the input package
		/// builds the event from the device's state and frees that memory on dispose.
		/// </summary>
		public static IDisposable From(InputDevice device, out InputEventPtr eventPtr)
		{
			eventPtr = new InputEventPtr();
			return new Nothing();
		}

		sealed class Nothing : IDisposable { public void Dispose() { } }
	}
}

namespace UnityEngine.InputSystem.UI
{
	/// <summary>The on-screen cursor driven by a pad: moving it moves the pointer position.</summary>
	public class VirtualMouseInput : MonoBehaviour
	{
		public void ForceMouseToPosition(Vector2 position) => EngineHost.MousePosition = position;
	}
}
