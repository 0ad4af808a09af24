// Stand-in for TextMesh Pro (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset and the
// text-info records): text components that keep their text (shown by the start's screen dump) and
// work out its characters, links and a simple fixed-advance layout (half the font size a character,
// 1.2 font sizes a line) for sizes and link hits. No glyphs are drawn. Written from the game's callers.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
        Left = 513, Center = 514, Right = 516, Justified = 520,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196,
    }

    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }

    [Flags]
    public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }

    public class TMP_FontAsset : ScriptableObject { }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public bool isVisible;
        public int lineNumber;
        public int materialReferenceIndex;
        public int vertexIndex;
        /// <summary>Corners in the text's local space (fixed-advance layout).</summary>
        public Vector3 bottomLeft, topRight;
    }

    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int hashCode;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string linkId;
        internal string linkText;

        public string GetLinkID() { return linkId; }
        public string GetLinkText() { return linkText; }
    }

    public struct TMP_MeshInfo
    {
        public int vertexCount;
        public Color32[] colors32;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int lineCount;
        public int linkCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[] { new TMP_MeshInfo { colors32 = new Color32[0] } };

        public TMP_TextInfo(TMP_Text textComponent) { this.textComponent = textComponent; }
    }

    public abstract class TMP_Text : MaskableGraphic, IShownText
    {
        private string mText = "";
        private TMP_TextInfo mTextInfo;
        private string mParsedFor;

        public virtual string text
        {
            get { return mText; }
            set { mText = value ?? ""; }
        }

        public void SetText(string sourceText) { text = sourceText; }
        public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }
        public void SetText(StringBuilder sourceText) { text = sourceText == null ? "" : sourceText.ToString(); }

        /// <summary>TMP's format: {0}, {1:2} ... are replaced by the numbers (":n" = decimals).</summary>
        public void SetText(string sourceText, float arg0) { SetText(sourceText, new[] { arg0 }); }
        public void SetText(string sourceText, float arg0, float arg1) { SetText(sourceText, new[] { arg0, arg1 }); }
        public void SetText(string sourceText, float arg0, float arg1, float arg2) { SetText(sourceText, new[] { arg0, arg1, arg2 }); }

        private void SetText(string format, float[] args)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                int close = format[i] == '{' ? format.IndexOf('}', i) : -1;
                if (close > i)
                {
                    string[] spec = format.Substring(i + 1, close - i - 1).Split(':');
                    int idx, decimals = 0;
                    if (int.TryParse(spec[0], out idx) && idx < args.Length && (spec.Length == 1 || int.TryParse(spec[1], out decimals)))
                    {
                        sb.Append(args[idx].ToString("F" + decimals, System.Globalization.CultureInfo.InvariantCulture));
                        i = close;
                        continue;
                    }
                }
                sb.Append(format[i]);
            }
            text = sb.ToString();
        }

        /// <summary>The text as shown: rich-text tags left out.</summary>
        public string ShownText { get { return richText ? StripTags(mText) : mText; } }

        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableAutoSizing { get; set; }
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public float lineSpacing { get; set; }
        public float characterSpacing { get; set; }
        public bool richText { get; set; } = true;
        public bool enableWordWrapping { get; set; } = true;
        public TextOverflowModes overflowMode { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public Vector4 margin { get; set; }

        public Color32 faceColor { get { return color; } set { color = value; } }

        public TMP_TextInfo textInfo
        {
            get
            {
                if (mTextInfo == null || mParsedFor != mText) ForceMeshUpdate();
                return mTextInfo;
            }
        }

        private float Advance { get { return fontSize * 0.5f + characterSpacing * fontSize / 100f; } }
        private float LineHeight { get { return fontSize * 1.2f + lineSpacing * fontSize / 100f; } }

        /// <summary>Re-reads the text: rich-text tags are left out, links recorded, characters laid out.</summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            var info = new TMP_TextInfo(this);
            var chars = new List<TMP_CharacterInfo>();
            var links = new List<TMP_LinkInfo>();
            var linkText = new StringBuilder();
            int openLink = -1, line = 0, column = 0, vertex = 0;
            float width = rectTransform != null && enableWordWrapping ? rectTransform.rect.width : 0f;
            string s = mText;
            for (int i = 0; i < s.Length; i++)
            {
                if (richText && s[i] == '<')
                {
                    int close = s.IndexOf('>', i);
                    if (close > i + 1 && (char.IsLetter(s[i + 1]) || s[i + 1] == '/' || s[i + 1] == '#'))
                    {
                        string tag = s.Substring(i + 1, close - i - 1);
                        if (tag.StartsWith("link", StringComparison.OrdinalIgnoreCase))
                        {
                            int eq = tag.IndexOf('=');
                            string id = eq < 0 ? "" : tag.Substring(eq + 1).Trim().Trim('"', '\'');
                            links.Add(new TMP_LinkInfo { textComponent = this, linkId = id, linkIdLength = id.Length, linkIdFirstCharacterIndex = i + 6, linkTextfirstCharacterIndex = chars.Count, hashCode = id.GetHashCode() });
                            openLink = links.Count - 1;
                            linkText.Clear();
                        }
                        else if (tag.Equals("/link", StringComparison.OrdinalIgnoreCase) && openLink >= 0)
                        {
                            TMP_LinkInfo li = links[openLink];
                            li.linkTextLength = chars.Count - li.linkTextfirstCharacterIndex;
                            li.linkText = linkText.ToString();
                            links[openLink] = li;
                            openLink = -1;
                        }
                        i = close;
                        continue;
                    }
                }
                char c = s[i];
                if (c == '\n' || (width > 0 && (column + 1) * Advance > width && !char.IsWhiteSpace(c)))
                {
                    line++;
                    column = 0;
                }
                var ci = new TMP_CharacterInfo { character = c, index = i, lineNumber = line, isVisible = !char.IsWhiteSpace(c) };
                ci.bottomLeft = new Vector3(column * Advance, -(line + 1) * LineHeight, 0f);
                ci.topRight = new Vector3((column + 1) * Advance, -line * LineHeight, 0f);
                if (ci.isVisible) { ci.vertexIndex = vertex; vertex += 4; }
                if (c != '\n') column++;
                chars.Add(ci);
                if (openLink >= 0) linkText.Append(c);
            }
            if (openLink >= 0)
            {
                TMP_LinkInfo li = links[openLink];
                li.linkTextLength = chars.Count - li.linkTextfirstCharacterIndex;
                li.linkText = linkText.ToString();
                links[openLink] = li;
            }
            info.characterInfo = chars.ToArray();
            info.characterCount = chars.Count;
            info.lineCount = chars.Count == 0 ? 0 : line + 1;
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            var colors = new Color32[vertex];
            for (int v = 0; v < vertex; v++) colors[v] = color;
            info.meshInfo = new[] { new TMP_MeshInfo { vertexCount = vertex, colors32 = colors } };
            mTextInfo = info;
            mParsedFor = mText;
        }

        /// <summary>Pushes changed vertex data to the mesh; there is no mesh to draw here.</summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
        public void UpdateVertexData() { }

        public float preferredWidth { get { return GetPreferredValues(mText, 0f, 0f).x; } }
        public float preferredHeight { get { return GetPreferredValues(mText, rectTransform != null ? rectTransform.rect.width : 0f, 0f).y; } }

        public Vector2 GetPreferredValues() { return new Vector2(preferredWidth, preferredHeight); }
        public Vector2 GetPreferredValues(string text) { return GetPreferredValues(text, 0f, 0f); }
        public Vector2 GetPreferredValues(float width, float height) { return GetPreferredValues(mText, width, height); }

        /// <summary>Width of the longest line and height of all lines, wrapped at width when one is given.</summary>
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            string visible = richText ? StripTags(text ?? "") : (text ?? "");
            if (visible.Length == 0) return Vector2.zero;
            float longest = 0f;
            int lines = 0;
            foreach (string l in visible.Split('\n'))
            {
                float w = l.Length * Advance;
                if (enableWordWrapping && width > 0f && w > width)
                {
                    lines += (int)Math.Ceiling(w / width);
                    longest = Math.Max(longest, width);
                }
                else
                {
                    lines++;
                    longest = Math.Max(longest, w);
                }
            }
            return new Vector2(longest + margin.x + margin.z, lines * LineHeight + margin.y + margin.w);
        }

        private static string StripTags(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '<')
                {
                    int close = s.IndexOf('>', i);
                    if (close > i + 1 && (char.IsLetter(s[i + 1]) || s[i + 1] == '/' || s[i + 1] == '#')) { i = close; continue; }
                }
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The text component for world space (not on a canvas).</summary>
    public class TextMeshPro : TMP_Text { }
}
