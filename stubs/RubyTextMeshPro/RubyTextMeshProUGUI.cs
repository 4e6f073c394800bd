// Stand-in for RubyTextMeshPro (jp-netsis): UnditedText keeps the raw text with <r=reading>base</r> / <ruby=reading>base</ruby> tags; .text holds it as TMP rich text.
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public class RubyTextMeshProUGUI : TextMeshProUGUI
    {
        static readonly Regex Tag = new Regex("<r(?:uby)?=\"?([^\">]*)\"?>(.*?)</r(?:uby)?>", RegexOptions.Singleline);
        [SerializeField] string m_uneditedText = "";
        public string rubyVerticalOffset = "1em";
        public float rubyScale = 0.5f;

        public string UnditedText
        {
            get => m_uneditedText;
            set { m_uneditedText = value ?? ""; text = ReplaceRubyTags(m_uneditedText); }
        }

        protected override void OnEnable() { base.OnEnable(); if (m_text.Length == 0 && m_uneditedText.Length > 0) UnditedText = m_uneditedText; }

        /// <summary>
        /// The reading simply follows its base, raised and scaled (rubyScale 0.5 gives size=50%);
        /// the library also adds spacing that places it over the base.
        /// </summary>
        public string ReplaceRubyTags(string s) => Tag.Replace(s, m =>
            m.Groups[2].Value + "<voffset=" + rubyVerticalOffset + "><size=" + Mathf.RoundToInt(rubyScale * 100) + "%>" + m.Groups[1].Value + "</size></voffset>");
    }
}
