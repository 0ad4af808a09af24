// Stand-in for the game engine (UnityEngine.UI): the layout parts as plain components that keep their settings
// (no layout is computed: nothing is drawn).
namespace UnityEngine.UI
{
	public abstract class LayoutGroup : EventSystems.UIBehaviour { }

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
	}

	public class LayoutElement : EventSystems.UIBehaviour
	{
		public float preferredWidth { get; set; } = -1f;
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}
