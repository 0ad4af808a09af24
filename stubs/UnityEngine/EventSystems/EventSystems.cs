// Stand-in for the game engine (UnityEngine.EventSystems): the event system, pointer event data and the pointer
// handler interfaces. Pointer events come from EngineHost.Click; there is no ray casting against the screen.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { currentInputModule = null; }
		public BaseInputModule currentInputModule { get; }
		public GameObject selectedObject { get => EventSystem.current.currentSelectedGameObject; set => EventSystem.current.SetSelectedGameObject(value); }
		public bool used { get; private set; }
		public void Use() => used = true;
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public float distance;
		public int index;
		public Vector3 worldPosition;
		public Vector2 screenPosition;
		public bool isValid => gameObject != null;
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 scrollDelta { get; set; }
		public int clickCount { get; set; } = 1;
		public float clickTime { get; set; }
		public int pointerId { get; set; }
		public bool dragging { get; set; }
		public bool eligibleForClick { get; set; } = true;
		public GameObject pointerEnter { get; set; }
		public Camera pressEventCamera { get; set; }
		public Camera enterEventCamera { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerClick { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered { get; } = new List<GameObject>();
	}

	public abstract class BaseInputModule : UIBehaviour { }
	public class StandaloneInputModule : BaseInputModule { }
	public abstract class BaseRaycaster : UIBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem cur;
		/// <summary>The enabled event system; one is made (kept across scenes) when the game asks and none is there.</summary>
		public static EventSystem current
		{
			get
			{
				if (cur != null && cur.isActiveAndEnabled) return cur;
				cur = Object.FindObjectOfType<EventSystem>();
				if (cur == null)
				{
					var g = new GameObject("EventSystem");
					Object.DontDestroyOnLoad(g);
					cur = g.AddComponent<EventSystem>();
				}
				return cur;
			}
			set => cur = value;
		}
		GameObject selected;
		public GameObject currentSelectedGameObject => selected != null ? selected : null;
		public GameObject firstSelectedGameObject { get; set; }
		public bool sendNavigationEvents { get; set; } = true;
		public bool alreadySelecting => false;
		public void SetSelectedGameObject(GameObject selected)
		{
			var old = this.selected;
			if (old == selected) return;
			this.selected = selected;
			if (old != null) foreach (var h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(new BaseEventData(this));
			if (selected != null) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(new BaseEventData(this));
		}
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => SetSelectedGameObject(selected);
		/// <summary>The pointer is over a UI object when the last EngineHost.Click hit one in this frame.</summary>
		public bool IsPointerOverGameObject() => lastClickFrame == Time.frameCount;
		public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			if (eventData.pointerCurrentRaycast.gameObject != null) raycastResults.Add(eventData.pointerCurrentRaycast);
		}
		protected override void OnEnable() { if (cur == null || !cur.isActiveAndEnabled) cur = this; }

		static int lastClickFrame = -1;
		internal static bool SendClick(GameObject target)
		{
			var es = current;
			lastClickFrame = Time.frameCount;
			var data = new PointerEventData(es) { position = EngineHost.MousePosition, pointerCurrentRaycast = new RaycastResult { gameObject = target }, pointerEnter = target };
			bool handled = false;
			var downGo = Handler<IPointerDownHandler>(target);
			if (downGo != null) { data.pointerPress = downGo; foreach (var h in downGo.GetComponents<IPointerDownHandler>()) if (Live(h)) { Run(() => h.OnPointerDown(data)); handled = true; } }
			var upGo = Handler<IPointerUpHandler>(target);
			if (upGo != null) foreach (var h in upGo.GetComponents<IPointerUpHandler>()) if (Live(h)) { Run(() => h.OnPointerUp(data)); handled = true; }
			var clickGo = Handler<IPointerClickHandler>(target);
			if (clickGo != null)
			{
				data.pointerPress = data.pointerClick = clickGo;
				foreach (var h in clickGo.GetComponents<IPointerClickHandler>()) if (Live(h)) { Run(() => h.OnPointerClick(data)); handled = true; }
			}
			return handled;
		}
		/// <summary>A handler's exception is logged, as the engine's event system does, and the click goes on.</summary>
		static void Run(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
		static bool Live(object h) => !(h is Behaviour b) || b.isActiveAndEnabled;
		static GameObject Handler<T>(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parent)
				foreach (var c in t.gameObject.GetComponents<T>()) if (Live(c)) return t.gameObject;
			return null;
		}
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
	{
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers { get; set; } = new List<Entry>();
		void Execute(EventTriggerType id, BaseEventData data) { foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback?.Invoke(data); }
		public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
		public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
		public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
		public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
		public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
	}
}
