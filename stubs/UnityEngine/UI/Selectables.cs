// Stand-in for the game engine (UnityEngine.UI): the interactive UI parts (Selectable, Button, Toggle,
// ToggleGroup, Slider, Scrollbar, ScrollRect, InputField, Dropdown). A click (EngineHost.Click) reaches them
// through the pointer interfaces: a Button invokes onClick, a Toggle flips.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
		public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color selectedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }
		public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white, disabledColor = Color.gray, colorMultiplier = 1f, fadeDuration = 0.1f };
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		bool isInteractable = true;
		public bool interactable { get => isInteractable; set => isInteractable = value; }
		public Graphic targetGraphic { get; set; }
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
		public Navigation navigation { get; set; } = Navigation.defaultNavigation;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public Transition transition { get; set; } = Transition.ColorTint;
		public Animator animator => GetComponent<Animator>();
		/// <summary>Interactable here and in every CanvasGroup above.</summary>
		public virtual bool IsInteractable()
		{
			if (!isInteractable) return false;
			for (var t = transform; t != null; t = t.parent)
			{
				foreach (var g in t.GetComponents<CanvasGroup>()) { if (g.enabled && !g.interactable) return false; if (g.ignoreParentGroups) return true; }
			}
			return true;
		}
		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
		public Selectable FindSelectableOnUp() => navigation.selectOnUp;
		public Selectable FindSelectableOnDown() => navigation.selectOnDown;
		public Selectable FindSelectableOnLeft() => navigation.selectOnLeft;
		public Selectable FindSelectableOnRight() => navigation.selectOnRight;
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public enum ToggleTransition { None, Fade }
		bool on;
		ToggleGroup grp;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public Graphic graphic { get; set; }
		public ToggleTransition toggleTransition { get; set; }
		public ToggleGroup group
		{
			get => grp;
			set { grp?.Unregister(this); grp = value; grp?.Register(this); if (on) grp?.NotifyOn(this); }
		}
		public bool isOn { get => on; set => Set(value, true); }
		public void SetIsOnWithoutNotify(bool value) => Set(value, false);
		void Set(bool value, bool notify)
		{
			if (on == value) return;
			if (!value && grp != null && !grp.allowSwitchOff && grp.OnlyOn(this)) return;
			on = value;
			if (on) grp?.NotifyOn(this);
			if (graphic != null) graphic.enabled = on;
			if (notify) onValueChanged.Invoke(on);
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }
		List<Toggle> toggles { get { var l = new List<Toggle>(); foreach (var t in FindObjectsOfType<Toggle>(true)) if (t.group == this) l.Add(t); return l; } }
		internal void Register(Toggle t) { }
		internal void Unregister(Toggle t) { }
		internal void NotifyOn(Toggle t) { foreach (var o in toggles.ToArray()) if (o != t && o.isOn) o.isOn = false; }
		internal bool OnlyOn(Toggle t) { foreach (var o in toggles) if (o != t && o.isOn) return false; return true; }
		public bool AnyTogglesOn() { foreach (var o in toggles) if (o.isOn) return true; return false; }
		public IEnumerable<Toggle> ActiveToggles() { foreach (var o in toggles.ToArray()) if (o.isOn) yield return o; }
		public void SetAllTogglesOff() { foreach (var o in toggles.ToArray()) o.SetIsOnWithoutNotify(false); }
		public void SetAllTogglesOff(bool sendCallback) { foreach (var o in toggles.ToArray()) if (sendCallback) { bool a = allowSwitchOff; allowSwitchOff = true; o.isOn = false; allowSwitchOff = a; } else o.SetIsOnWithoutNotify(false); }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		float val, min, max = 1f;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public bool wholeNumbers { get; set; }
		public Direction direction { get; set; }
		public RectTransform fillRect { get; set; }
		public RectTransform handleRect { get; set; }
		public float minValue { get => min; set { min = value; Set(val, true); } }
		public float maxValue { get => max; set { max = value; Set(val, true); } }
		public float value { get => val; set => Set(value, true); }
		public float normalizedValue { get => Mathf.Approximately(min, max) ? 0f : Mathf.InverseLerp(min, max, val); set => this.value = Mathf.Lerp(min, max, value); }
		public void SetValueWithoutNotify(float input) => Set(input, false);
		void Set(float v, bool notify)
		{
			v = Mathf.Clamp(v, Mathf.Min(min, max), Mathf.Max(min, max));
			if (wholeNumbers) v = Mathf.Round(v);
			if (val == v) return;
			val = v;
			if (notify) onValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		float val;
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float value { get => val; set { float v = Mathf.Clamp01(value); if (v == val) return; val = v; onValueChanged.Invoke(v); } }
		public float size { get; set; } = 0.2f;
		public int numberOfSteps { get; set; }
		public Direction direction { get; set; }
		public void SetValueWithoutNotify(float input) => val = Mathf.Clamp01(input);
	}

	public class ScrollRect : UIBehaviour, IScrollHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
		Vector2 normalized = new Vector2(0f, 1f);
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public bool inertia { get; set; } = true;
		public float scrollSensitivity { get; set; } = 1f;
		public Vector2 velocity { get; set; }
		public Scrollbar horizontalScrollbar { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		public Vector2 normalizedPosition { get => normalized; set { normalized = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); onValueChanged.Invoke(normalized); } }
		public float horizontalNormalizedPosition { get => normalized.x; set => normalizedPosition = new Vector2(value, normalized.y); }
		public float verticalNormalizedPosition { get => normalized.y; set => normalizedPosition = new Vector2(normalized.x, value); }
		public void StopMovement() => velocity = Vector2.zero;
		public virtual void OnScroll(PointerEventData data) { if (vertical) verticalNormalizedPosition += data.scrollDelta.y * 0.1f; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	public class InputField : Selectable, ISubmitHandler
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		string txt = "";
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
		Text textComp;
		/// <summary>The text child that shows the input; the editor wires one, so one is made when none is set.</summary>
		public Text textComponent
		{
			get { if (textComp == null) { var g = new GameObject("Text"); g.transform.SetParent(transform, false); textComp = g.AddComponent<Text>(); textComp.text = txt; } return textComp; }
			set => textComp = value;
		}
		public Graphic placeholder { get; set; }
		public int characterLimit { get; set; }
		public ContentType contentType { get; set; }
		public bool isFocused { get; private set; }
		public string text
		{
			get => txt;
			set { string v = value ?? ""; if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit); if (v == txt) return; txt = v; textComponent.text = v; onValueChanged.Invoke(v); }
		}
		public void SetTextWithoutNotify(string input) { txt = input ?? ""; textComponent.text = txt; }
		public void ActivateInputField() => isFocused = true;
		public void DeactivateInputField() { if (isFocused) { isFocused = false; onEndEdit.Invoke(txt); } }
		public virtual void OnSubmit(BaseEventData eventData) { onSubmit.Invoke(txt); DeactivateInputField(); }
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text { get; set; }
			public Sprite image { get; set; }
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		int val;
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public Text captionText { get; set; }
		public int value { get => val; set => Set(value, true); }
		public void SetValueWithoutNotify(int input) => Set(input, false);
		void Set(int v, bool notify)
		{
			v = options.Count == 0 ? 0 : Mathf.Clamp(v, 0, options.Count - 1);
			if (v == val) return;
			val = v; RefreshShownValue();
			if (notify) onValueChanged.Invoke(v);
		}
		public void RefreshShownValue() { if (captionText != null) captionText.text = val < options.Count ? options[val].text : ""; }
		public void ClearOptions() { options.Clear(); val = 0; RefreshShownValue(); }
		public void AddOptions(List<string> opts) { foreach (var o in opts) options.Add(new OptionData(o)); RefreshShownValue(); }
		public void AddOptions(List<OptionData> opts) { options.AddRange(opts); RefreshShownValue(); }
		public void AddOptions(List<Sprite> opts) { foreach (var o in opts) options.Add(new OptionData(o)); RefreshShownValue(); }
	}
}
