// Stand-in for the game engine (UnityEngine.UI): the drawn UI parts (Graphic, Image, RawImage, Text) as plain
// components that keep what the game sets; Text keeps its text so the start can show it.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color col = Color.white;
		public virtual Color color { get => col; set => col = value; }
		public virtual bool raycastTarget { get; set; } = true;
		public virtual Material material { get; set; }
		public RectTransform rectTransform => (RectTransform)transform;
		public virtual void SetAllDirty() { }
		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get => overrideSpr ?? sprite; set => overrideSpr = value; }
		Sprite overrideSpr;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
		float fill = 1f;
		public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
		public float preferredWidth => sprite != null ? sprite.rect.width : 0f;
	}

	public class RawImage : MaskableGraphic
	{
	}

	public class Text : MaskableGraphic, IShownText
	{
		string txt = "";
		public virtual string text { get => txt; set => txt = value ?? ""; }
		public int fontSize { get; set; } = 14;
		public float preferredWidth => txt.Length * fontSize * 0.5f;
		public float preferredHeight => fontSize * (1 + txt.Split('\n').Length - 1);
		public string ShownText => txt;
	}

	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ScaleWithScreenSize }
		public ScaleMode uiScaleMode { get; set; }
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}

	public class GraphicRaycaster : UIBehaviour
	{
		/// <summary>Nothing is drawn, so no graphic lies under a screen point: nothing is added.</summary>
		public void Raycast(PointerEventData eventData, System.Collections.Generic.List<RaycastResult> resultAppendList) { }
	}
}

namespace UnityEngine
{
	public enum TextAlignment { Left, Center, Right }

	public static class RectTransformUtility
	{
		/// <summary>Screen point to the rectangle's local point, through the camera's orthographic mapping
		/// (no camera: screen space is world space).</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p);
			return rect.rect.Contains(p);
		}
	}
}
