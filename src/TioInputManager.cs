/*
 * Turns keyboard and mouse state into named game actions and delivers each pressed action to the
 * screens that registered for it. Bindings start as a copy of a default table of control paths per
 * action. Each frame, LateUpdate reads every registered action once, caches that value for the
 * frame, and offers it to registrations newest first until a handler returns true. Solo focus
 * limits delivery to the most recent active focus owner, with one Cancel exception. BlockInput and
 * ActionsUsedThisFrame suppress actions, and polling code reads the same per-frame cache through
 * HandleInput.
 */
using System;
using System.Collections.Generic;
using Game.Input;
using UnityEngine;
using UnityEngine.InputSystem;

public class TioInputManager : MonoBehaviour
{
	/// <summary>
	/// Returning true consumes the action, so older registrations for it don't receive it.
	/// </summary>
	public delegate bool InputHandler(string action, HandledInputObject inputValue);

	/// <summary>
	/// Mirrors the ControllerEnabled system option and is rechecked in every LateUpdate.
	/// </summary>
	public static bool UsingController = false;
	/// <summary>
	/// While set, LateUpdate dispatches nothing and HandleInput returns neutral values.
	/// </summary>
	public static bool BlockInput = false;
	/// <summary>
	/// Invoked after ResetAllBindings has rebuilt the bindings.
	/// </summary>
	public static Action rebindComplete;

	/// <summary>
	/// Rebuilt from the current bindings on every reset and shared as a static, so hints read
	/// whichever manager reset last.
	/// </summary>
	public static TioInputActions InputActions;

	private static TioInputManager _instance;

	public static TioInputManager Instance
	{
		get
		{
			// Looks for a manager already in the scene first, and makes a new one that survives
			// scene loads only when none is found.
			if (_instance == null)
			{
				_instance = FindObjectOfType<TioInputManager>();
				if (_instance == null)
				{
					GameObject go = new GameObject("TioInputManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<TioInputManager>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// For code that runs while objects are torn down, where Instance would make a new manager.
	/// </summary>
	public static bool HasInstance
	{
		get { return _instance != null; }
	}

	/// <summary>
	/// A direction action lists up, down, left and right in that order. The HUD's tooltips name the
	/// keys of its screens ([G] company, [O] codex, [R] reputation, ...); actions whose key no text
	/// names take keys that are free.
	/// </summary>
	private static readonly Dictionary<string, string[]> DefaultBindings = new Dictionary<string, string[]>
	{
		{ "Confirm", new[] { "<Keyboard>/enter" } },
		{ "Cancel", new[] { "<Keyboard>/escape" } },
		{ "OpenMenu", new[] { "<Keyboard>/escape" } },
		{ "Click", new[] { "<Mouse>/leftButton" } },
		{ "AltConfirm", new[] { "<Mouse>/rightButton" } },
		{ "Confirm Action", new[] { "<Keyboard>/f" } },
		{ "SpeedUp", new[] { "<Keyboard>/space" } },
		{ "Move", new[] { "<Keyboard>/upArrow", "<Keyboard>/downArrow", "<Keyboard>/leftArrow", "<Keyboard>/rightArrow" } },
		{ "MoveAlt", new[] { "<Keyboard>/upArrow", "<Keyboard>/downArrow", "<Keyboard>/leftArrow", "<Keyboard>/rightArrow" } },
		{ "Move Camera", new[] { "<Keyboard>/w", "<Keyboard>/s", "<Keyboard>/a", "<Keyboard>/d" } },
		{ "MoveVert", new[] { "<Keyboard>/upArrow", "<Keyboard>/downArrow" } },
		{ "MoveHoriz", new[] { "<Keyboard>/leftArrow", "<Keyboard>/rightArrow" } },
		{ "ScrollListVert", new[] { "<Keyboard>/pageUp", "<Keyboard>/pageDown" } },
		{ "ScrollWheel", new[] { "<Mouse>/scroll" } },
		{ "Zoom", new[] { "<Mouse>/scroll" } },
		{ "Sort", new[] { "<Keyboard>/t" } },
		{ "PrevTab", new[] { "<Keyboard>/q" } },
		{ "NextTab", new[] { "<Keyboard>/e" } },
		{ "PrevCharacter", new[] { "<Keyboard>/z" } },
		{ "NextCharacter", new[] { "<Keyboard>/x" } },
		{ "PrevGuildCategory", new[] { "<Keyboard>/home" } },
		{ "NextGuildCategory", new[] { "<Keyboard>/end" } },
		{ "Customize", new[] { "<Keyboard>/c" } },
		{ "ScoutDungeon", new[] { "<Keyboard>/k" } },
		{ "Repair Item", new[] { "<Keyboard>/p" } },
		{ "Repair With Coin", new[] { "<Keyboard>/y" } },
		{ "Open Inventory", new[] { "<Keyboard>/i" } },
		{ "Open Company Management", new[] { "<Keyboard>/g" } },
		{ "Open Quest Journal", new[] { "<Keyboard>/j" } },
		{ "OpenCodex", new[] { "<Keyboard>/o" } },
		{ "Open History", new[] { "<Keyboard>/h" } },
		{ "Open Upgrades", new[] { "<Keyboard>/u" } },
		{ "Open Reputation", new[] { "<Keyboard>/r" } },
		{ "Show Map", new[] { "<Keyboard>/m" } },
		{ "Show Legend", new[] { "<Keyboard>/l" } },
		{ "Begin Camping", new[] { "<Keyboard>/v" } },
		{ "ToggleBorders", new[] { "<Keyboard>/b" } },
		{ "StopSim", new[] { "<Keyboard>/n" } },
		{ "AugmentButton", new[] { "<Keyboard>/leftCtrl" } },
		{ "Draw Movement Path", new[] { "<Keyboard>/leftShift" } },
		{ "Details Button", new[] { "<Keyboard>/leftAlt" } },
		{ "Option1", new[] { "<Keyboard>/1" } },
		{ "Option2", new[] { "<Keyboard>/2" } },
		{ "Option3", new[] { "<Keyboard>/3" } },
		{ "Option4", new[] { "<Keyboard>/4" } },
		{ "Option5", new[] { "<Keyboard>/5" } },
		{ "BasicAttack", new[] { "<Keyboard>/1" } },
		{ "Ability 1", new[] { "<Keyboard>/2" } },
		{ "Ability 2", new[] { "<Keyboard>/3" } },
		{ "Ability 3", new[] { "<Keyboard>/4" } },
		{ "Ability 4", new[] { "<Keyboard>/5" } },
		{ "MoveAbility", new[] { "<Keyboard>/6" } },
		{ "UndoMovement", new[] { "<Keyboard>/backspace" } },
		{ "Open Item In Combat", new[] { "<Keyboard>/7" } },
		{ "Escape From Combat", new[] { "<Keyboard>/8" } },
		{ "Guard Ability", new[] { "<Keyboard>/9" } },
		{ "Wait", new[] { "<Keyboard>/0" } },
		{ "ShortCut_12", new[] { "<Keyboard>/minus" } },
		{ "ShortCut_13", new[] { "<Keyboard>/equals" } },
		{ "ShortCut_14", new string[0] },
		{ "HotbarLeft", new string[0] },
		{ "HotbarRight", new string[0] },
		{ "HotbarUp", new string[0] },
		{ "HotbarDown", new string[0] },
	};

	/// <summary>
	/// They fire every frame they are held, not only on the press.
	/// </summary>
	private static readonly HashSet<string> VectorActions = new HashSet<string>
	{
		"Move", "MoveAlt", "Move Camera", "MoveVert", "MoveHoriz", "ScrollListVert", "ScrollWheel", "Zoom"
	};

	/// <summary>
	/// The skill bar slots in order; a slot's AbilityIndex picks its shortcut action.
	/// </summary>
	private static readonly string[] ShortcutActions = new string[]
	{
		TioInputAction.SHORTCUT_1, TioInputAction.SHORTCUT_2, TioInputAction.SHORTCUT_3, TioInputAction.SHORTCUT_4,
		TioInputAction.SHORTCUT_5, TioInputAction.SHORTCUT_6, TioInputAction.SHORTCUT_7, TioInputAction.SHORTCUT_8,
		TioInputAction.SHORTCUT_9, TioInputAction.SHORTCUT_10, TioInputAction.SHORTCUT_11, TioInputAction.SHORTCUT_12,
		TioInputAction.SHORTCUT_13, TioInputAction.SHORTCUT_14
	};

	/// <summary>
	/// Maps each action name to its control paths; it starts as a copy of DefaultBindings.
	/// </summary>
	private Dictionary<string, string[]> mBindings;
	private readonly List<TioInputRegister> mRegistered = new List<TioInputRegister>();
	/// <summary>
	/// A stack of focus owners, where the newest active entry wins.
	/// </summary>
	private readonly List<InputHandlerBase> mSoloFocus = new List<InputHandlerBase>();
	/// <summary>
	/// Each action's value is read once per frame and reused by both dispatch and polling, so every
	/// caller sees the same press in that frame.
	/// </summary>
	private readonly Dictionary<string, HandledInputObject> mFrameValues = new Dictionary<string, HandledInputObject>();
	/// <summary>
	/// The frame the cache belongs to; it starts at -1 so the first read always clears the cache.
	/// </summary>
	private int mFrameValuesFrame = -1;

	/// <summary>
	/// Spent by an object click: they reach no handler until the next frame.
	/// </summary>
	public HashSet<string> ActionsUsedThisFrame = new HashSet<string>();

	/// <summary>
	/// Only InitCursor sets this, once the bindings and actions exist.
	/// </summary>
	public bool IsFullyLoaded { get; private set; }
	public bool ReticleVisible { get; private set; } = true;
	public bool CursorLockAllowedOverride = true;

	public void Awake()
	{
		// A second manager removes its own component and leaves the first one in charge.
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this;
		// Bindings are built only once; a later Awake keeps any that already exist.
		if (mBindings == null)
		{
			ResetBindings();
		}
	}

	public Vector3 CursorPosition
	{
		get
		{
			// Without a mouse the position is the origin; z is 0 in every case.
			if (Mouse.current == null)
			{
				return Vector3.zero;
			}
			Vector2 p = Mouse.current.position.ReadValue();
			return new Vector3(p.x, p.y, 0f);
		}
	}

	public bool DetailsButtonHeld
	{
		// Reads held state directly and bypasses the per-frame cache, which stores
		// pressed-this-frame values.
		get { return ReadAction(TioInputAction.DETAILS_BUTTON, true).AsBool; }
	}

	public TioInputRegister RegisterInput(string action, InputHandler handler, InputHandlerBase owner)
	{
		// Registrations are appended, and dispatch walks them from the end, so the newest
		// registration for an action is offered it first.
		TioInputRegister reg = new TioInputRegister(action, handler, owner);
		mRegistered.Add(reg);
		return reg;
	}

	public void UnregisterInput(TioInputRegister reg)
	{
		mRegistered.Remove(reg);
	}

	/// <summary>
	/// The latest screen to take solo focus is the one that gets input.
	/// </summary>
	public void TakeSoloFocus(InputHandlerBase owner)
	{
		// Removing first moves an owner that is already on the stack to the top instead of listing
		// it twice.
		mSoloFocus.Remove(owner);
		mSoloFocus.Add(owner);
	}

	public void ReleaseSoloFocus(InputHandlerBase owner)
	{
		mSoloFocus.Remove(owner);
	}

	public InputHandlerBase SoloFocusOwner
	{
		get
		{
			// Walks from the newest entry. Destroyed owners, which compare equal to null in Unity,
			// are pruned along the way, while inactive owners are skipped but kept.
			for (int i = mSoloFocus.Count - 1; i >= 0; i--)
			{
				InputHandlerBase h = mSoloFocus[i];
				if (h == null)
				{
					mSoloFocus.RemoveAt(i);
					continue;
				}
				if (h.isActiveAndEnabled)
				{
					return h;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// For code that polls instead of registering.
	/// </summary>
	public HandledInputObject HandleInput(string action)
	{
		if (BlockInput || ActionsUsedThisFrame.Contains(action))
		{
			// Blocked or consumed actions read as a zero vector or false, to match the action's
			// kind.
			return VectorActions.Contains(action) ? new HandledInputObject(Vector2.zero) : new HandledInputObject(false);
		}
		return GetFrameValue(action);
	}

	public void LateUpdate()
	{
		// A missing link anywhere in the options chain counts as controller off.
		bool controller = GlobalPrefabs.Instance != null && GlobalPrefabs.Instance.SystemOptions != null && GlobalPrefabs.Instance.SystemOptions.ControllerEnabled;
		if (controller != UsingController)
		{
			UsingController = controller;
			// The event argument is true when mouse and keyboard are in use.
			EventManager.Instance.TriggerControlModeChanged(!UsingController);
		}

		if (!BlockInput)
		{
			DispatchInputs();
		}
		// Cleared even while input is blocked, so a consumption never carries into the next frame.
		ActionsUsedThisFrame.Clear();
	}

	private void DispatchInputs()
	{
		InputHandlerBase focus = SoloFocusOwner;
		// Distinct actions in order of first registration, so each action is read and dispatched
		// once however many screens registered it.
		List<string> actions = new List<string>();
		foreach (TioInputRegister reg in mRegistered)
		{
			if (!actions.Contains(reg.Action))
			{
				actions.Add(reg.Action);
			}
		}

		// A copy, since handlers open and close screens that register and unregister: a screen opened by this
		// frame's input (the pause menu on escape's OpenMenu) does not take the same press as its Cancel.
		List<TioInputRegister> regs = new List<TioInputRegister>(mRegistered);
		foreach (string action in actions)
		{
			// A handler can mark a later action as used while this loop is still running, and that
			// action is then skipped.
			if (ActionsUsedThisFrame.Contains(action))
			{
				continue;
			}
			HandledInputObject value = GetFrameValue(action);
			// An action that reads false this frame reaches no handler.
			if (!value.AsBool)
			{
				continue;
			}
			for (int i = regs.Count - 1; i >= 0; i--)
			{
				TioInputRegister reg = regs[i];
				// Skips registrations that an earlier handler removed during this frame; the
				// copied list alone would still contain them.
				if (reg.Action != action || !mRegistered.Contains(reg))
				{
					continue;
				}
				// Registrations whose owner was destroyed or disabled stay registered but get
				// nothing.
				if (reg.Owner == null || !reg.Owner.isActiveAndEnabled)
				{
					continue;
				}
				// While a focus owner exists, other owners receive input only in the Cancel case
				// that ReachesPastFocus allows.
				if (focus != null && reg.Owner != focus && !ReachesPastFocus(focus, reg))
				{
					continue;
				}
				// True stops this action here; false passes it on to older registrations.
				if (reg.Handler(action, value))
				{
					break;
				}
			}
			// A handler that sets BlockInput stops the remaining actions for this frame.
			if (BlockInput)
			{
				return;
			}
		}
	}

	/// <summary>
	/// The company's screens leave their Cancel to the world map's canvas, which closes them.
	/// </summary>
	private bool ReachesPastFocus(InputHandlerBase focus, TioInputRegister reg)
	{
		// Lets through only Cancel, only to owners that don't hold solo focus themselves, and only
		// when the focus owner registered no Cancel of its own.
		return reg.Action == "Cancel" && !reg.Owner.HasSoloFocus && !mRegistered.Exists(r => r.Owner == focus && r.Action == reg.Action);
	}

	private HandledInputObject GetFrameValue(string action)
	{
		// The first read in a new frame empties the cache.
		if (mFrameValuesFrame != Time.frameCount)
		{
			mFrameValues.Clear();
			mFrameValuesFrame = Time.frameCount;
		}
		HandledInputObject value;
		if (!mFrameValues.TryGetValue(action, out value))
		{
			// The cache stores pressed-this-frame values, with held false, and never held state.
			value = ReadAction(action, false);
			mFrameValues[action] = value;
		}
		return value;
	}

	private HandledInputObject ReadAction(string action, bool held)
	{
		string[] paths;
		if (mBindings == null || !mBindings.TryGetValue(action, out paths))
		{
			// Actions with no binding read as neutral instead of throwing.
			return VectorActions.Contains(action) ? new HandledInputObject(Vector2.zero) : new HandledInputObject(false);
		}

		if (VectorActions.Contains(action))
		{
			// A lone scroll binding reads the wheel delta directly; without a mouse it reads as
			// zero.
			if (paths.Length == 1 && paths[0] == "<Mouse>/scroll")
			{
				return new HandledInputObject(Mouse.current != null ? Mouse.current.scroll.ReadValue() : Vector2.zero);
			}
			Vector2 v = Vector2.zero;
			if (paths.Length == 2)
			{
				bool horizontal = action == TioInputAction.MOVE_HORIZ;
				float a = IsControlHeld(paths[0]) ? 1f : 0f;
				float b = IsControlHeld(paths[1]) ? 1f : 0f;
				// With two paths, MoveHoriz gives right minus left on x, and any other two-path
				// action gives first minus second on y. Example: up held alone gives (0, 1). Path
				// counts other than one, two or four give a zero vector.
				v = horizontal ? new Vector2(b - a, 0f) : new Vector2(0f, a - b);
			}
			else if (paths.Length == 4)
			{
				// Four paths are read in up, down, left, right order, and opposite keys cancel
				// out. Example: up plus right gives (1, 1), and up plus down gives a y of 0.
				v.y = (IsControlHeld(paths[0]) ? 1f : 0f) - (IsControlHeld(paths[1]) ? 1f : 0f);
				v.x = (IsControlHeld(paths[3]) ? 1f : 0f) - (IsControlHeld(paths[2]) ? 1f : 0f);
			}
			return new HandledInputObject(v);
		}

		// A button action is true if any bound path is held, or pressed this frame; an empty
		// binding list reads false.
		foreach (string path in paths)
		{
			if (held ? IsControlHeld(path) : WasControlPressed(path))
			{
				return new HandledInputObject(true);
			}
		}
		return new HandledInputObject(false);
	}

	private static bool IsControlHeld(string path)
	{
		// The two mouse buttons are matched by exact path, and every other path is treated as a
		// keyboard path.
		if (path == "<Mouse>/leftButton")
		{
			return Mouse.current != null && Mouse.current.leftButton.isPressed;
		}
		if (path == "<Mouse>/rightButton")
		{
			return Mouse.current != null && Mouse.current.rightButton.isPressed;
		}
		Key key;
		if (Keyboard.current == null || !TryGetKey(path, out key))
		{
			return false;
		}
		return Keyboard.current[key].isPressed;
	}

	private static bool WasControlPressed(string path)
	{
		if (path == "<Mouse>/leftButton")
		{
			return Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame;
		}
		if (path == "<Mouse>/rightButton")
		{
			return Mouse.current != null && Mouse.current.rightButton.wasPressedThisFrame;
		}
		Key key;
		if (Keyboard.current == null || !TryGetKey(path, out key))
		{
			return false;
		}
		return Keyboard.current[key].wasPressedThisFrame;
	}

	/// <summary>
	/// "&lt;Keyboard&gt;/upArrow" names Key.UpArrow and "&lt;Keyboard&gt;/1" names Key.Digit1.
	/// </summary>
	private static bool TryGetKey(string path, out Key key)
	{
		key = default(Key);
		const string prefix = "<Keyboard>/";
		// Paths from any other device don't name a key.
		if (!path.StartsWith(prefix))
		{
			return false;
		}
		string name = path.Substring(prefix.Length);
		if (name.Length == 0)
		{
			return false;
		}
		if (char.IsDigit(name[0]))
		{
			name = "Digit" + name;
		}
		// Parsing ignores case, so leftCtrl parses to Key.LeftCtrl and enter parses to Key.Enter.
		return Enum.TryParse(name, true, out key);
	}

	private string GetBindingDisplay(string action)
	{
		string[] paths;
		if (mBindings == null || !mBindings.TryGetValue(action, out paths) || paths.Length == 0)
		{
			return "";
		}
		// Uses only the first bound path. The device part is cut off, the first letter is
		// capitalised, and a space goes before each later capital. Example: leftShift becomes Left
		// Shift and minus becomes Minus. An unbound action, or one with no paths, gives an empty
		// string.
		string control = paths[0].Substring(paths[0].IndexOf('/') + 1);
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < control.Length; i++)
		{
			char c = control[i];
			if (i == 0)
			{
				sb.Append(char.ToUpperInvariant(c));
			}
			else
			{
				if (char.IsUpper(c))
				{
					sb.Append(' ');
				}
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	public string GetShortCutKey(SkillUI skill)
	{
		// A missing skill or an out-of-range index gives an empty string rather than an index
		// error.
		if (skill == null || skill.AbilityIndex < 0 || skill.AbilityIndex >= ShortcutActions.Length)
		{
			return "";
		}
		return GetBindingDisplay(ShortcutActions[skill.AbilityIndex]);
	}

	/// <summary>
	/// Mouse and keyboard play shows no icon, so hints fall back to the key text.
	/// </summary>
	public Sprite GetControllerIcon(InputAction action)
	{
		if (!UsingController || action == null)
		{
			return null;
		}
		// Only gamepad bindings count. The control name after the gamepad prefix is matched,
		// ignoring case, against the names of the loaded icon sprites, and the first match wins.
		foreach (InputBinding binding in action.bindings)
		{
			string path = binding.effectivePath;
			if (path == null || !path.StartsWith("<Gamepad>/"))
			{
				continue;
			}
			string control = path.Substring("<Gamepad>/".Length);
			foreach (Sprite s in Loader.Instance.LoadAllControllerIcons())
			{
				if (s != null && string.Equals(s.name, control, StringComparison.OrdinalIgnoreCase))
				{
					return s;
				}
			}
		}
		return null;
	}

	public void SetCursor(CursorType type)
	{
	}

	/// <summary>
	/// The reticle is the pointer drawn by the game; the system cursor shows while it does not.
	/// </summary>
	public void SetReticleVisible(bool isVisible)
	{
		ReticleVisible = isVisible;
	}

	/// <summary>
	/// Loading counts as finished once the bindings are in place.
	/// </summary>
	public void InitCursor()
	{
		// Both are set by ResetBindings, which Awake runs, so calling this earlier leaves loading
		// unfinished.
		if (mBindings == null || InputActions == null)
		{
			return;
		}
		SetCursor(CursorType.HAND);
		SetReticleVisible(true);
		IsFullyLoaded = true;
	}

	public void ResetAllBindings()
	{
		ResetBindings();
		if (rebindComplete != null)
		{
			rebindComplete();
		}
	}

	private void ResetBindings()
	{
		mBindings = new Dictionary<string, string[]>();
		foreach (KeyValuePair<string, string[]> kv in DefaultBindings)
		{
			// Each path array is cloned, so a change to one binding never reaches DefaultBindings.
			mBindings[kv.Key] = (string[])kv.Value.Clone();
		}
		// InputActions is rebuilt from the new copy so hint lookups match the current bindings.
		InputActions = new TioInputActions(mBindings);
	}
}
