/*
 * Holds shared UI colours as 0xRRGGBB integer constants and turns them into Unity colours or
 * rich-text colour tags for labels.
 */
using UnityEngine;

public static class Globals
{
	public static class GlobalStyles
	{
		public const int MainColorHex = 0xE8DCC0;
		public const int SecondaryColor = 0xD9A441;
		public const int LightColor = 0xF4EEDD;
		public const int LightBlueColor = 0x7FC8F8;
		public const int DarkElementColor = 0x8C6A3F;

		public static Color MainColor { get { return Utility.HexToColor(MainColorHex); } }
		public static Color CodexLinkColor { get { return Utility.HexToColor(LightBlueColor); } }
		public static Color32 CodexLinkHoverColor { get { return Utility.HexToColor(SecondaryColor); } }

		public static string ColoredTextWithTags(string text, int color)
		{
			// X6 pads the value to six upper-case hex digits after the hash, so 255 yields 0000FF.
			return "<color=#" + color.ToString("X6") + ">" + text + "</color>";
		}

		public static string ColoredTextWithTags(string text, Color color)
		{
			return "<color=" + Utility.ColorToHex(color) + ">" + text + "</color>";
		}
	}
}
