// Stand-in for the game engine (UnityEngine.UI): the interactive UI parts (Selectable, Button, Toggle, Slider,
// Scrollbar, ScrollRect, InputField). A click (EngineHost.Click) reaches them through the pointer interfaces:
// a Button invokes onClick, a Toggle flips.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		bool isInteractable = true;
		public bool interactable { get => isInteractable; set => isInteractable = value; }
		public virtual bool IsInteractable()
		{
			if (!isInteractable) return false;
			for (var t = transform; t != null; t = t.parent)
			{
				foreach (var g in t.GetComponents<CanvasGroup>()) { if (g.enabled && !g.interactable) return false; if (g.ignoreParentGroups) return true; }
			}
			return true;
		}

		/// <summary>
		/// These handlers are empty here, so a press or hover changes no selection state; Unity's
		/// Selectable updates its transition state on these events.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn
		{
			get => on;
			set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float val, min, max = 1f;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get => min; set { min = value; Set(val); } }
		public float maxValue { get => max; set { max = value; Set(val); } }
		public float value { get => val; set => Set(value); }
		void Set(float v)
		{
			v = Mathf.Clamp(v, Mathf.Min(min, max), Mathf.Max(min, max));
			if (val == v) return;
			val = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		float val;
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float value { get => val; set { float v = Mathf.Clamp01(value); if (v == val) return; val = v; onValueChanged.Invoke(v); } }
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		Vector2 normalized = new Vector2(0f, 1f);
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		/// <summary>
		/// In this stub, setting the position only stores it, clamped to 0..1, and raises
		/// onValueChanged at once, even when the value is unchanged. Unity instead moves the
		/// content and raises the event from its late update once the content has moved.
		/// </summary>
		public float verticalNormalizedPosition { get => normalized.y; set { normalized = new Vector2(normalized.x, Mathf.Clamp01(value)); onValueChanged.Invoke(normalized); } }
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		string txt = "";
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		/// <summary>Sent when typing ends (EngineHost.Type), with the text.</summary>
		public OnChangeEvent onEndEdit { get; set; } = new OnChangeEvent();
		Text textComp;
		/// <summary>The text child that shows the input; the editor wires one, so one is made when none is set.</summary>
		public Text textComponent
		{
			// In Unity an unassigned textComponent stays null; this stub instead builds a Text
			// child on first access and fills it with the current text.
			get { if (textComp == null) { var g = new GameObject("Text"); g.transform.SetParent(transform, false); textComp = g.AddComponent<Text>(); textComp.text = txt; } return textComp; }
			set => textComp = value;
		}
		public int characterLimit { get; set; }
		public bool isFocused { get; private set; }
		public string text
		{
			get => txt;
			set { string v = value ?? ""; if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit); if (v == txt) return; txt = v; textComponent.text = v; onValueChanged.Invoke(v); }
		}

		public void ActivateInputField() => isFocused = true;
		public void DeactivateInputField() => isFocused = false;
	}
}
