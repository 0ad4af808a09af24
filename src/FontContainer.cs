using UnityEngine;

namespace TMPro
{
	/// <summary>
	/// The two font sizes of the game's body text: the large font for players who chose large text
	/// in the options, the small one otherwise.
	/// </summary>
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

		/// <summary>
		/// The body font the options ask for.
		/// </summary>
		public TMP_FontAsset CurrentFont
		{
			get { return GlobalPrefabs.Instance.SystemOptions.UseLargeFonts == 1 ? LargeFont : SmallFont; }
		}

		/// <summary>
		/// Puts every text of the loaded scenes that uses one of the two body fonts on the font the
		/// options ask for, after a scene load or a change of the text size option.
		/// </summary>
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
