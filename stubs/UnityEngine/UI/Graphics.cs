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
		public Canvas canvas => GetComponentInParent<Canvas>();
		public RectTransform rectTransform => (RectTransform)transform;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = col; c.a = alpha; col = c; }
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => col = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, col.a);
		public virtual void SetAllDirty() { }
		public virtual void SetNativeSize() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetMaterialDirty() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get => overrideSpr ?? sprite; set => overrideSpr = value; }
		Sprite overrideSpr;
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
		float fill = 1f;
		public bool fillClockwise { get; set; } = true;
		public int fillOrigin { get; set; }
		public bool preserveAspect { get; set; }
		public float pixelsPerUnitMultiplier { get; set; } = 1f;
		public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
		public float preferredWidth => sprite != null ? sprite.rect.width : 0f;
		public float preferredHeight => sprite != null ? sprite.rect.height : 0f;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Text : MaskableGraphic, IShownText
	{
		string txt = "";
		public virtual string text { get => txt; set => txt = value ?? ""; }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public float preferredWidth => txt.Length * fontSize * 0.5f;
		public float preferredHeight => fontSize * (1 + txt.Split('\n').Length - 1);
		public string ShownText => txt;
	}

	public abstract class BaseMeshEffect : UIBehaviour { }

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
		public bool useGraphicAlpha { get; set; } = true;
	}

	public class Outline : Shadow { }

	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic { get; set; } = true;
	}

	public class RectMask2D : UIBehaviour { }

	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
		public ScaleMode uiScaleMode { get; set; }
		public ScreenMatchMode screenMatchMode { get; set; }
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
		public float matchWidthOrHeight { get; set; }
		public float scaleFactor { get; set; } = 1f;
	}

	public class GraphicRaycaster : BaseRaycaster
	{
		public bool ignoreReversedGraphics { get; set; } = true;
		public void Raycast(PointerEventData eventData, System.Collections.Generic.List<RaycastResult> resultAppendList) { }
	}
}

namespace UnityEngine
{
	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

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
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p);
			return rect.rect.Contains(p);
		}
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;
	}
}
