using UnityEngine;

namespace Globals
{
	/// <summary>
	/// The game's text colours. The hex ones (0xRRGGBB) go into rich-text colour tags; the others
	/// are engine colours for components.
	/// </summary>
	public static class GlobalStyles
	{
		public static readonly Color MainColor = Utility.HexToColor(0xE6D7B9);
		public const int SecondaryColor = 0xF2C14E;
		public const int LightColor = 0xFFF4DC;
		public const int LightBlueColor = 0x8FD3FF;
		public const int DarkElementColor = 0xB07CFF;
		public static readonly Color CodexLinkColor = Utility.HexToColor(0xF2C14E);
		public static readonly Color32 CodexLinkHoverColor = new Color32(255, 255, 255, 255);

		/// <summary>
		/// The text wrapped in a colour tag of the colour.
		/// </summary>
		public static string ColoredTextWithTags(string text, Color color)
		{
			return "<color=" + Utility.ColorToHex(color) + ">" + text + "</color>";
		}

		public static string ColoredTextWithTags(string text, int color)
		{
			return "<color=#" + (color & 0xFFFFFF).ToString("X6") + ">" + text + "</color>";
		}
	}
}
