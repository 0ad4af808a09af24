// Stand-in for TextMesh Pro (TMPro.TMP_Text, TextMeshProUGUI, TMP_FontAsset and the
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
    public enum TextAlignmentOptions { TopLeft = 257, Right = 516, Center = 514, MidlineLeft = 4097 }

    [Flags]
    public enum TMP_VertexDataUpdateFlags { None = 0, All = 255 }

    public class TMP_FontAsset : ScriptableObject { }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
        /// <summary>Corners in the text's local space (fixed-advance layout).</summary>
        public Vector3 bottomLeft, topRight;
    }

    public struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string linkText;

        public string GetLinkText() { return linkText; }
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public int linkCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[] { new TMP_MeshInfo { colors32 = new Color32[0] } };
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

        public string ShownText { get { return StripTags(mText); } }

        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        /// <summary>
        /// Kept but never read by the layout, which always uses fontSize as set; TextMesh Pro with
        /// auto-sizing on changes the size to fit the rectangle.
        /// </summary>
        public bool enableAutoSizing { get; set; }
        /// <summary>
        /// Not read by the layout either, which always starts at the rectangle's top-left corner
        /// whatever the alignment.
        /// </summary>
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public float lineSpacing { get; set; }
        /// <summary>
        /// Not applied here, so every character stays visible, whereas TextMesh Pro hides the
        /// characters past this count.
        /// </summary>
        public int maxVisibleCharacters { get; set; } = 99999;

        public TMP_TextInfo textInfo
        {
            get
            {
                if (mTextInfo == null || mParsedFor != mText) ForceMeshUpdate();
                return mTextInfo;
            }
        }

        private float Advance { get { return fontSize * 0.5f; } }
        private float LineHeight { get { return fontSize * 1.2f + lineSpacing * fontSize / 100f; } }

        /// <summary>
        /// Both arguments are ignored and the whole text is laid out again every time; in TextMesh
        /// Pro they decide whether an inactive object is updated and whether the text is parsed
        /// again.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            var info = new TMP_TextInfo();
            var chars = new List<TMP_CharacterInfo>();
            var links = new List<TMP_LinkInfo>();
            var linkText = new StringBuilder();
            int openLink = -1, line = 0, column = 0, vertex = 0;
            float width = rectTransform != null ? rectTransform.rect.width : 0f;
            string s = mText;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '<')
                {
                    int close = s.IndexOf('>', i);
                    // Any '<' followed by a letter, '/' or '#' up to the next '>' is dropped as a
                    // tag, even a name TextMesh Pro does not know and would show as text; tags
                    // other than link change nothing here.
                    if (close > i + 1 && (char.IsLetter(s[i + 1]) || s[i + 1] == '/' || s[i + 1] == '#'))
                    {
                        string tag = s.Substring(i + 1, close - i - 1);
                        if (tag.StartsWith("link", StringComparison.OrdinalIgnoreCase))
                        {
                            links.Add(new TMP_LinkInfo { linkTextfirstCharacterIndex = chars.Count });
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
                // The line breaks at whichever visible character would pass the width, even
                // mid-word, where TextMesh Pro moves the whole word down.
                if (c == '\n' || (width > 0 && (column + 1) * Advance > width && !char.IsWhiteSpace(c)))
                {
                    line++;
                    column = 0;
                }
                var ci = new TMP_CharacterInfo { isVisible = !char.IsWhiteSpace(c) };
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
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            var colors = new Color32[vertex];
            for (int v = 0; v < vertex; v++) colors[v] = color;
            info.meshInfo = new[] { new TMP_MeshInfo { colors32 = colors } };
            mTextInfo = info;
            mParsedFor = mText;
        }

        /// <summary>Pushes changed vertex data to the mesh; there is no mesh to draw here.</summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
        public void UpdateVertexData() { }

        public float preferredWidth { get { return GetPreferredValues(mText, 0f, 0f).x; } }
        public float preferredHeight { get { return GetPreferredValues(mText, rectTransform != null ? rectTransform.rect.width : 0f, 0f).y; } }

        public Vector2 GetPreferredValues() { return new Vector2(preferredWidth, preferredHeight); }

        private Vector2 GetPreferredValues(string text, float width, float height)
        {
            string visible = StripTags(text ?? "");
            if (visible.Length == 0) return Vector2.zero;
            float longest = 0f;
            int lines = 0;
            foreach (string l in visible.Split('\n'))
            {
                float w = l.Length * Advance;
                if (width > 0f && w > width)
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
            return new Vector2(longest, lines * LineHeight);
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
}
