// Stand-in for RTLTMPro: keeps the raw text and shows a shaped form (each line's characters reversed; rich-text tags and digit runs kept whole).
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

namespace RTLTMPro
{
    public class RTLTextMeshPro : TextMeshProUGUI
    {
        [SerializeField] protected string originalText = "";
        public bool Farsi = true, FixTags = true, PreserveNumbers, ForceFix;
        public string OriginalText => originalText;
        public override string text { get => base.text; set { originalText = value ?? ""; UpdateText(); } }
        /// <summary>
        /// Only reverses each line's tokens; letters are not joined into contextual Arabic forms as
        /// RTLTMPro does, and Farsi, PreserveNumbers and ForceFix are never read.
        /// </summary>
        public void UpdateText() => SetBaseText(Fix(originalText));
        protected override void OnEnable() { base.OnEnable(); if (m_text.Length == 0 && originalText.Length > 0) UpdateText(); }

        string Fix(string s)
        {
            var lines = s.Split('\n');
            for (int i = 0; i < lines.Length; i++) lines[i] = FixLine(lines[i]);
            return string.Join("\n", lines);
        }

        string FixLine(string s)
        {
            var toks = new List<string>();
            for (int i = 0; i < s.Length;)
            {
                int e = s[i] == '<' && FixTags ? s.IndexOf('>', i) : -1;
                int j = i + 1;
                if (e > i) j = e + 1;
                else if (char.IsDigit(s[i])) while (j < s.Length && (char.IsDigit(s[j]) || (s[j] == '.' && j + 1 < s.Length && char.IsDigit(s[j + 1])))) j++;
                else if (char.IsHighSurrogate(s[i]) && j < s.Length) j++;
                toks.Add(s.Substring(i, j - i)); i = j;
            }
            toks.Reverse();
            var open = new Stack<int>();
            for (int k = toks.Count - 1; k >= 0; k--)
            {
                var t = toks[k];
                if (t.Length < 3 || t[0] != '<' || t[t.Length - 1] != '>') continue;
                if (t[1] != '/') open.Push(k);
                else if (open.Count > 0 && Name(toks[open.Peek()]) == Name(t)) { int o = open.Pop(); toks[k] = toks[o]; toks[o] = t; }
            }
            var sb = new StringBuilder();
            foreach (var t in toks) sb.Append(t);
            return sb.ToString();
        }

        static string Name(string tag)
        {
            var n = tag.TrimStart('<', '/').TrimEnd('>');
            int e = n.IndexOfAny(new[] { '=', ' ' });
            return (e < 0 ? n : n.Substring(0, e)).ToLowerInvariant();
        }
    }
}
