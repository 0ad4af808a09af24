// Stand-in for the game engine (UnityEngine.EventSystems): the event system, pointer event data and the pointer
// handler interfaces. Pointer events come from EngineHost.Click (the pointer enters the object, then presses,
// releases and clicks); there is no ray casting against the screen.
using System;
using System.Collections.Generic;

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

	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public InputButton button { get; set; }
		public Vector2 position { get; set; }
		public GameObject pointerEnter { get; set; }
		public Camera pressEventCamera { get; set; }
	}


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
		protected override void OnEnable() { if (cur == null || !cur.isActiveAndEnabled) cur = this; }

		internal static bool SendClick(GameObject target)
		{
			var es = current;
			var data = new PointerEventData(es) { position = EngineHost.MousePosition, pointerEnter = target };
			bool handled = false;
			Hover(target, data);
			var downGo = Handler<IPointerDownHandler>(target);
			if (downGo != null) foreach (var h in downGo.GetComponents<IPointerDownHandler>()) if (Live(h)) { Run(() => h.OnPointerDown(data)); handled = true; }
			var upGo = Handler<IPointerUpHandler>(target);
			if (upGo != null) foreach (var h in upGo.GetComponents<IPointerUpHandler>()) if (Live(h)) { Run(() => h.OnPointerUp(data)); handled = true; }
			var clickGo = Handler<IPointerClickHandler>(target);
			if (clickGo != null) foreach (var h in clickGo.GetComponents<IPointerClickHandler>()) if (Live(h)) { Run(() => h.OnPointerClick(data)); handled = true; }
			return handled;
		}
		static GameObject hovered;
		/// <summary>The pointer moves onto the target, as a mouse does before it clicks: the objects it leaves (from the
		/// one it was over up to the first parent the two share) get pointer-exit, those it enters pointer-enter.</summary>
		static void Hover(GameObject target, PointerEventData data)
		{
			if (hovered == target) return;
			var left = new List<GameObject>(); var entered = new List<GameObject>();
			for (var t = hovered ? hovered.transform : null; t != null; t = t.parent) left.Add(t.gameObject);
			for (var t = target.transform; t != null; t = t.parent) entered.Add(t.gameObject);
			hovered = target;
			foreach (var g in left) if (!entered.Contains(g)) foreach (var h in g.GetComponents<IPointerExitHandler>()) if (Live(h)) Run(() => h.OnPointerExit(data));
			foreach (var g in entered) if (!left.Contains(g)) foreach (var h in g.GetComponents<IPointerEnterHandler>()) if (Live(h)) Run(() => h.OnPointerEnter(data));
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

	/// <summary>Named by the game's using directives only; no trigger entries are set up here.</summary>
	public class EventTrigger : MonoBehaviour { }
}
