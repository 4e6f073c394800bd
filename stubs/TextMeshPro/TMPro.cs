// Stand-in for TextMesh Pro (TMPro): text components holding text, font and sizes; layout computed plainly (advance fontSize/2 per character, fontSize for CJK; a line per '\n' or wrap).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }
    public enum TextAlignmentOptions
    {
        TopLeft = 0x101, Top = 0x102, TopRight = 0x104, TopJustified = 0x108,
        Left = 0x201, Center = 0x202, Right = 0x204, Justified = 0x208,
        BottomLeft = 0x401, Bottom = 0x402, BottomRight = 0x404, BottomJustified = 0x408,
        BaselineLeft = 0x801, Baseline = 0x802, BaselineRight = 0x804,
        MidlineLeft = 0x1001, Midline = 0x1002, MidlineRight = 0x1004,
        CaplineLeft = 0x2001, Capline = 0x2002, CaplineRight = 0x2004,
    }
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }

    public class TMP_FontAsset : ScriptableObject { public Material material; }

    public struct TMP_CharacterInfo
    {
        public char character;
        public int index, lineNumber;
        public bool isVisible;
        public float pointSize;
        public Vector3 bottomLeft, topLeft, topRight, bottomRight;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount, lineCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_TextInfo() { }
        public TMP_TextInfo(TMP_Text text) { textComponent = text; }
    }

    public abstract class TMP_Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_text = "";
        public TMP_FontAsset font;
        public Material fontMaterial, fontSharedMaterial;
        /// <summary>
        /// Only fontSize drives layout here: enableAutoSizing, fontSizeMin, fontSizeMax,
        /// overflowMode and fontStyle are never read, so text never shrinks to fit, is never
        /// truncated and never changes case or weight, unlike TextMesh Pro.
        /// </summary>
        public float fontSize = 36, fontSizeMin = 18, fontSizeMax = 72;
        public bool enableAutoSizing, enableWordWrapping = true, richText = true, isRightToLeftText;
        public FontStyles fontStyle;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public TextOverflowModes overflowMode;
        public float characterSpacing, lineSpacing, wordSpacing, paragraphSpacing;
        public int maxVisibleCharacters = 99999, firstVisibleCharacter;
        public bool havePropertiesChanged;
        TMP_TextInfo m_info;
        Bounds m_bounds;

        public virtual string text { get => m_text; set => SetBaseText(value); }
        protected void SetBaseText(string value) { m_text = value ?? ""; havePropertiesChanged = true; SetLayoutDirty(); }
        public void SetText(string value, bool syncTextInputBox = true) => SetBaseText(value);
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }

        public TMP_TextInfo textInfo { get { ForceMeshUpdate(); return m_info; } }
        public Bounds textBounds { get { ForceMeshUpdate(); return m_bounds; } }

        /// <summary>
        /// Any '&lt;' up to the next '&gt;' is dropped unless a space follows the '&lt;', whatever
        /// the tag name, so "a&lt;foo&gt;b" gives "ab"; TextMesh Pro strips only tags it recognises
        /// and shows the rest as text.
        /// </summary>
        public static string StripTags(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                int e = s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (e > i + 1 && s[i + 1] != ' ') { i = e; continue; }
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public string GetParsedText() => richText ? StripTags(text ?? "") : text ?? "";
        /// <summary>
        /// The advance is fixed rather than taken from the font asset's glyphs: fontSize/2 below
        /// U+2E80 and fontSize from there up, plus the spacing percentages. With fontSize 36, "ab"
        /// is 36 wide and one CJK character is also 36.
        /// </summary>
        float Adv(char c) => fontSize * (c < 0x2E80 ? 0.5f : 1f) + characterSpacing * fontSize * 0.01f + (c == ' ' ? wordSpacing * fontSize * 0.01f : 0);
        float LineHeight => fontSize * (1 + lineSpacing * 0.01f);

        List<List<int>> Lines(string s, float w)
        {
            var lines = new List<List<int>> { new List<int>() };
            float x = 0;
            for (int i = 0; i < s.Length; i++)
            {
                var cur = lines[lines.Count - 1];
                float a = Adv(s[i]);
                if (enableWordWrapping && w > 0 && s[i] != '\n' && cur.Count > 0 && x + a > w + 0.01f) { lines.Add(cur = new List<int>()); x = 0; }
                cur.Add(i); x += a;
                if (s[i] == '\n') { lines.Add(new List<int>()); x = 0; }
            }
            return lines;
        }
        float LineWidth(string s, List<int> line) { float w = 0; foreach (int i in line) if (s[i] != '\n') w += Adv(s[i]); return w; }
        Rect Area { get { var rt = rectTransform; return rt != null ? rt.rect : new Rect(0, 0, 0, 0); } }

        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            string s = GetParsedText();
            Rect r = Area;
            string key = s + "|" + fontSize + "|" + r.x + "," + r.y + "," + r.width + "," + r.height + "|" + alignment + "|" + isRightToLeftText + "|" + characterSpacing + "|" + wordSpacing + "|" + lineSpacing + "|" + maxVisibleCharacters + "|" + firstVisibleCharacter + "|" + enableWordWrapping;
            if (m_info != null && !havePropertiesChanged && key == m_lastKey) return;
            m_lastKey = key; havePropertiesChanged = false;
            var lines = Lines(s, r.width);
            var info = new TMP_TextInfo(this) { characterCount = s.Length, lineCount = s.Length == 0 ? 0 : lines.Count, characterInfo = new TMP_CharacterInfo[s.Length] };
            float lh = LineHeight, total = info.lineCount * lh;
            int h = (int)alignment & 0xFF, v = (int)alignment & 0xFF00;
            // Baseline, Midline and Capline rows are centred like Middle, and Justified columns
            // are placed like Left, neither as TextMesh Pro places them.
            float top = v == 0x100 || r.height <= 0 ? r.yMax : v == 0x400 ? r.yMin + total : (r.yMin + r.yMax + total) * 0.5f;
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue);
            for (int l = 0; l < lines.Count; l++)
            {
                var line = lines[l];
                float lw = LineWidth(s, line), x = h == 4 ? r.xMax - lw : h == 2 ? (r.xMin + r.xMax - lw) * 0.5f : r.xMin;
                if (isRightToLeftText) x += lw;
                float yT = top - l * lh, yB = yT - fontSize;
                foreach (int i in line)
                {
                    float a = s[i] == '\n' ? 0 : Adv(s[i]), x0 = isRightToLeftText ? x - a : x;
                    x += isRightToLeftText ? -a : a;
                    bool vis = !char.IsWhiteSpace(s[i]) && i < maxVisibleCharacters && i >= firstVisibleCharacter;
                    info.characterInfo[i] = new TMP_CharacterInfo
                    {
                        character = s[i], index = i, lineNumber = l, isVisible = vis, pointSize = fontSize,
                        bottomLeft = new Vector3(x0, yB), topLeft = new Vector3(x0, yT), topRight = new Vector3(x0 + a, yT), bottomRight = new Vector3(x0 + a, yB)
                    };
                    if (!vis) continue;
                    min = Vector3.Min(min, new Vector3(x0, yB)); max = Vector3.Max(max, new Vector3(x0 + a, yT));
                }
            }
            m_info = info;
            m_bounds = min.x <= max.x ? new Bounds((min + max) * 0.5f, max - min) : new Bounds(Vector3.zero, Vector3.zero);
        }
        string m_lastKey;

        public virtual float preferredWidth { get { var s = GetParsedText(); float m = 0; foreach (var l in Lines(s, 0)) m = Mathf.Max(m, LineWidth(s, l)); return m; } }
        public virtual float preferredHeight { get { var s = GetParsedText(); return s.Length == 0 ? 0 : Lines(s, Area.width).Count * LineHeight; } }
        public Vector2 GetPreferredValues() => new Vector2(preferredWidth, preferredHeight);
        public virtual float minWidth => 0;
        public virtual float minHeight => 0;
        public virtual float flexibleWidth => -1;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class OptionData
        {
            public string text; public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public TMP_Text captionText;
        public Image captionImage;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int v) => Set(v, false);
        void Set(int v, bool notify)
        {
            v = Mathf.Clamp(v, 0, Mathf.Max(0, m_Options.Count - 1));
            if (v == m_Value) return;
            m_Value = v; RefreshShownValue();
            if (notify) onValueChanged.Invoke(v);
        }
        public void RefreshShownValue()
        {
            var d = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (captionText) captionText.text = d?.text ?? "";
            if (captionImage) captionImage.sprite = d?.image;
        }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { m_Options.AddRange(list); RefreshShownValue(); }
        public void AddOptions(List<string> list) { foreach (var s in list) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
    }
}
