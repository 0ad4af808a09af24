/*
 * Keeps a large and a small font and picks one by the UseLargeFonts option, where 1 means large.
 * ForceUpdateFontAssets swaps the chosen font onto every TextMeshProUGUI found that uses either of
 * the two, leaving other fonts alone. When the chosen font is unset, nothing changes.
 */
using UnityEngine;

namespace TMPro
{
	public class FontContainer : MonoBehaviour
	{
		private static FontContainer _instance;

		public static FontContainer Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<FontContainer>();
					if (_instance == null)
					{
						GameObject go = new GameObject("FontContainer");
						DontDestroyOnLoad(go);
						_instance = go.AddComponent<FontContainer>();
					}
				}
				return _instance;
			}
		}

		public TMP_FontAsset LargeFont;
		public TMP_FontAsset SmallFont;

		public TMP_FontAsset CurrentFont
		{
			get { return GlobalPrefabs.Instance.SystemOptions.UseLargeFonts == 1 ? LargeFont : SmallFont; }
		}

		public void ForceUpdateFontAssets()
		{
			TMP_FontAsset font = CurrentFont;
			if (font == null)
			{
				return;
			}
			foreach (TextMeshProUGUI text in FindObjectsOfType<TextMeshProUGUI>())
			{
				if (text.font != null && text.font != font && (text.font == LargeFont || text.font == SmallFont))
				{
					text.font = font;
				}
			}
		}
	}
}
